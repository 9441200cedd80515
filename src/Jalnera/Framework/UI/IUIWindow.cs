namespace Jalnera.Framework.UI
{
    /// <summary>
    /// A pop-up window: opened and closed over the pages, under the window container.
    /// </summary>
    public interface IUIWindow
    {
        void Open(object sender = null, IUIEventArg arg = null);
        void Close(object sender = null, IUIEventArg arg = null);
    }
}
