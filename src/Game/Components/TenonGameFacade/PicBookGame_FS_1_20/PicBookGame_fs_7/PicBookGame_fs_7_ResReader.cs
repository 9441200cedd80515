/*
 * Ends resource loading: once the base has committed the assets, it moves the resource phase on to
 * the next phase.
 */
using Jalnera.Game;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_7
{
    public class PicBookGame_fs_7_ResReader:GameSourceReader
    {
        public PicBookGame_fs_7_ResPhase resPhase;
        protected override void CommitAssets()
        {
            base.CommitAssets();
            resPhase.Next();
        }
    }
}
