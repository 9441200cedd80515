namespace Jalnera.Framework.UI
{
    /// <summary>
    /// UI window base: a panel shown over the pages, parented under the window container; it
    /// takes no part in the page back stack.
    /// </summary>
    public class UIWindow : IView, IUIWindow
    {
        /// <summary>
        /// Sealed so every window is parented under the window container.
        /// </summary>
        public sealed override UIKind PanelKind
        {
            get
            {
                return UIKind.Window;
            }
        }
    }
}
