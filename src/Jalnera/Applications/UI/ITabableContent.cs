namespace Jalnera.Applications.UI
{
    /// <summary>
    /// A tab page: set up once when the pages are built, refreshed when it is shown.
    /// </summary>
    public interface ITabableContent
    {
        void InitTabContent();

        void RefreshContent();
    }
}
