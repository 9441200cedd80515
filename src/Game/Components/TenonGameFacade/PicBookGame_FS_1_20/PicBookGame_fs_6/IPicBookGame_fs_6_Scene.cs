/*
 * Scenes of this game implement it, so the phase can forward raw InputData without knowing which
 * scene is current.
 */
using Jalnera.Framework.Cores.Interacters;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_6
{
    /// <summary>
    /// 绘本游戏的一个场景：切换到该场景时 Init，点击和拖动由游戏阶段转给当前场景
    /// </summary>
    public interface IPicBookGame_fs_6_Scene
    {
        void Init();

        void Click(InputData arg0);

        void Drag(InputData arg0);

        void DragEnd(InputData arg0);
    }
}
