/*
 * Sends all debug output of the full-screen picture book games through one call, so their logging
 * can be changed in one place.
 */
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20
{
    /// <summary>
    /// 全屏绘本游戏的调试日志
    /// </summary>
    public static class OLDLog
    {
        public static void Log(object message)
        {
            Debug.Log(message);
        }
    }
}
