using UnityEngine;

namespace Jalnera.Applications.UI
{
    /// <summary>
    /// Base class for a tab page; subclasses override InitTabContent and RefreshContent.
    /// </summary>
    public class TabableContent : MonoBehaviour, ITabableContent
    {
        /// <summary>
        /// init the page,such as load images and so on
        /// 需继承
        /// </summary>
        public virtual void InitTabContent()
        {
        }

        /// <summary>
        /// refresh the page,such as load images and so on
        /// 需继承
        /// </summary>
        public virtual void RefreshContent()
        {
        }
    }
}
