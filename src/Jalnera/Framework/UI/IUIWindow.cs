namespace Jalnera.Framework.UI
{
    /// <summary>
    /// A pop-up window: opened and closed over the pages, under the window container.
    /// </summary>
    public interface IUIWindow
    {
    }
}
