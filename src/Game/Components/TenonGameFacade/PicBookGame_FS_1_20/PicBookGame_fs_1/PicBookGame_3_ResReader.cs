/*
 * Resource reader that, after the base class commits the assets, advances resPhase to the next
 * phase.
 */
using Jalnera.Game;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_1
{
    public class PicBookGame_3_ResReader : GameSourceReader
    {
        public PicBookGame_3_ResPhase resPhase;
       

        protected override void CommitAssets()
        {
            base.CommitAssets();
            resPhase.Next();
        }
    }
}
