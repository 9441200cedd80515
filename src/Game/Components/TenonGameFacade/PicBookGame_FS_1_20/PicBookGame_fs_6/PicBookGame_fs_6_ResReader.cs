/*
 * Asset reader that advances its resource phase after the base commit, so the game moves on only
 * once assets are in place.
 */
using Jalnera.Game;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_6
{
    public class PicBookGame_fs_6_ResReader : GameSourceReader
    {
        public PicBookGame_fs_6_ResPhase resPhase;

        protected override void CommitAssets()
        {
            base.CommitAssets();
            resPhase.Next();
        }
    }
}
