/*
 * Source reader that calls Next on its resource phase after the base asset commit, so the game
 * moves past the resource phase.
 */
using Jalnera.Game;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_5
{
    public class PicBookGame_fs_5_ResReader : GameSourceReader
    {
        public PicBookGame_fs_5_ResPhase resPhase;
        
        protected override void CommitAssets()
        {
            base.CommitAssets();
            resPhase.Next();
        }
    }
}
