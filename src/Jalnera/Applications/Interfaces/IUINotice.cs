namespace Jalnera.Applications.Interfaces
{
    /// <summary>
    /// A notice naming a UI to open or close and the asset bundle it is in.
    /// </summary>
    public interface IUINotice
    {
        string UIName { get; set; }

        string AssetBundleName { get; set; }
    }
}
