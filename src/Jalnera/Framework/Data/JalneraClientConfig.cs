/*
 * Keeps client settings as a Unity ScriptableObject asset, with a serializable set of debug
 * switches beside it. ResetValues forwards to DebugInfos, which returns null here, so the reset
 * reaches a debug config only when a derived class supplies one.
 */
using UnityEngine;

namespace Jalnera.Framework.Data
{
    /// <summary>
    /// 公共的客户端配置类(可以保存起来)，使用ScriptableObject存储
    /// </summary>
    [System.Serializable]
    public class JalneraClientConfig : ScriptableObject,IJalneraClientConfig
    {
        public void ResetValues()
        {
            if (DebugInfos != null) DebugInfos.ResetValues();
        }
        /// <summary>
        /// Does nothing here; derived configs may override it.
        /// </summary>
        public virtual void Resync() { }

        /// <summary>
        /// Derived configs override this to give ResetValues a debug config to clear.
        /// </summary>
        public virtual IJalneraDebugConfig DebugInfos { get { return null; } }
    }
    [System.Serializable]
    public class JalneraDebugConfig:IJalneraDebugConfig
    {
        /// <summary>
        /// 清除每个资源版本数据
        /// </summary>
        public bool isClearResVersionData;
        /// <summary>
        /// 清除登录状态
        /// </summary>
        public bool isClearLogined;
        /// <summary>
        /// 首次安装（包括清除本地数据、模拟首次安装进入游戏）
        /// </summary>
        public bool isFirstInitstall;
        /// <summary>
        /// 是否开启模式调试
        /// </summary>
        public bool isApplyDebug;
        /// <summary>
        /// 显示帧数[FPS]
        /// </summary>
        public bool isShowFrameRate;
        /// <summary>
        /// 显示内存[MEM]
        /// </summary>
        public bool isShowMemeory;

        /// <summary>
        /// 是否开启token游戏客户器提示
        /// </summary>
        public bool isGetToken;
        /// <summary>
        /// 如果为真，每个UI在加载时都会额外的增加依赖其他UI资源的情况
        /// </summary>
        public bool isAdditionAB;
        /// <summary>
        /// 如果为真，马甲包AB将被打上再加载自己的皮
        /// </summary>
        public bool isClearABLabel;

        /// <summary>
        /// Clears only the three one-time actions; the debug, display and bundle switches keep
        /// their values.
        /// </summary>
        public virtual void ResetValues()
        {
            isClearResVersionData = false;
            isClearLogined = false;
            isFirstInitstall = false;
        }

        public bool IsShowFPS { get { return isShowFrameRate; } }

        public bool IsShowMEM { get { return isShowMemeory; } }
    }
}
