using DG.Tweening;

namespace Jalnera.Framework.UI
{
    /// <summary>
    /// UI 行为接口
    /// </summary>
    public interface IUIPanel
    {
        /// <summary>
        /// Visibility flag for the panel.
        /// </summary>
        bool IsVisable { get; set; }
    }
}
