using Jalnera.Framework.Interfaces;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 从课程流程转入儿歌时交给目标状态的参数
    /// </summary>
    public class ChildrenSongStateParam : IStateParam
    {
        /// <summary>
        /// 发起切换的流程组件
        /// </summary>
        public MonoBehaviour StateChanger;
    }
}
