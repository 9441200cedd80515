namespace Jalnera.Applications.UI
{
    /// <summary>
    /// A panel of tab pages that its buttons register with and ask to change page.
    /// </summary>
    public interface ITabsPanel
    {
        bool IsChangeByTabButton { get; set; }

        void AddTabButton(ITabButton target);

        void ChangePage(int index);

        void OnTransitionEnd();
    }
}
