using Jalnera.Applications.Data;

namespace Jalnera.Applications.Interfaces
{
    /// <summary>
    /// Takes the asset (bundle path and source names) that a skin loads.
    /// </summary>
    public interface ISkinAssetDef
    {
    }
}
