/*
 * After the base reader has committed its assets, calls Next on resPhase with null arguments to
 * move the game on.
 */
using Jalnera.Game;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_3
{
    public class PicBookGame_fs_3_ResReader : GameSourceReader
    {
        public PicBookGame_fs_3_ResPhase resPhase;

        protected override void CommitAssets()
        {
            base.CommitAssets();
            resPhase.Next(null, null);
        }
    }
}
