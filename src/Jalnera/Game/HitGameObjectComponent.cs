using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// Game objects that take player input subclass this and override the callbacks they need. The
    /// defaults do nothing.
    /// </summary>
    public class HitGameObjectComponent : MonoBehaviour
    {
        /// <summary>
        /// 游戏的总脚本
        /// </summary>
        public IGamePrefab gameFacade;
        /// <summary>
        /// 交互回调，需要重写
        /// </summary>
        public virtual void HitRight()
        {
        }
        /// <summary>
        /// 交互时错误回调，需要重写
        /// </summary>
        public virtual void HitError()
        {
        }
        /// <summary>
        /// 引导回调，需要重写
        /// </summary>
        public virtual void Guide()
        {
        }
    }
}
