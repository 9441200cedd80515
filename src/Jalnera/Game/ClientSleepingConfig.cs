using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 休息（锁屏）画面的配置（资源文件）：画面资源与白天/夜晚的动画
    /// </summary>
    public class ClientSleepingConfig : ScriptableObject
    {
        /// <summary>
        /// 休息画面所在的资源包
        /// </summary>
        public string ABName;

        /// <summary>
        /// 休息画面的资源名
        /// </summary>
        public string AssetName;

        /// <summary>
        /// 白天的动画名
        /// </summary>
        public string dayAnimationState;

        /// <summary>
        /// 夜晚的动画名
        /// </summary>
        public string neightAnimationState;

        /// <summary>
        /// 白天/夜晚的时间段
        /// </summary>
        public DayNightConfig dayNightConfig;
    }
}
