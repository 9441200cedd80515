/*
 * After the base reader commits its assets, moves resPhase to the next phase, so play starts only
 * once the assets are committed.
 */
using Jalnera.Game;
using UnityEngine;


namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_2
{
    public class PicBookGame_fs_2_ResReader : GameSourceReader
    {
        public PicBookGame_fs_2_ResPhase resPhase;

        protected override void CommitAssets()
        {
            base.CommitAssets();
            //开始下一个相位
            resPhase.Next();
        }
    }
}
