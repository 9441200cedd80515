using UnityEngine.Events;

namespace Jalnera.Game
{
    /// <summary>
    /// 视频平面切换效果（全屏、小窗口、绘本）：绑定视频游戏数据并在切换完成时回调
    /// </summary>
    public interface IVideoGameViewEffect
    {
        /// <summary>
        /// 设置视频平面切换完成的回调（只保留一个）
        /// </summary>
        void AddCompleteEvent(UnityAction handler);

        /// <summary>
        /// 绑定视频游戏管理器定义
        /// </summary>
        void SetVideoGameFullScreenDef(ref VideoGameManagerDef target);
    }
}
