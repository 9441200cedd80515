namespace Jalnera.Applications.UI
{
    /// <summary>
    /// A tab button: its index in the panel and the page it opens.
    /// </summary>
    public interface ITabButton
    {
        int TabIndex { get; }

        ITabableContent TabContent { get; }
    }
}
