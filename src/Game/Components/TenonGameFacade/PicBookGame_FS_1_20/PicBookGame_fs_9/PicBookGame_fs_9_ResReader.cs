/*
 * Reader that, after the base class commits assets, moves its resource phase on by calling Next.
 */
using Jalnera.Game;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_9
{
    public class PicBookGame_fs_9_ResReader : GameSourceReader
    {
        public PicBookGame_fs_9_ResPhase resPhase;

        protected override void CommitAssets()
        {
            base.CommitAssets();
            resPhase.Next();
        }
    }
}
