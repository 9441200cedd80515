using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Applications.UI
{
    /// <summary>
    /// Holds a button's normal and pressed images; it has no behaviour of its own.
    /// </summary>
    public class RichBtn : MonoBehaviour
    {
        /// <summary>
        /// 按钮正常状态图片
        /// </summary>
        public Image NormalImage;
        /// <summary>
        /// 按钮按下效果图片
        /// </summary>
        public Image PressImage;
    }
}
