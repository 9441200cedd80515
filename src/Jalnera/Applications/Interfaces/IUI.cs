using Jalnera.Framework.Interfaces;

namespace Jalnera.Applications.Interfaces
{
    /// <summary>
    /// A UI part held as an entity component; the UI system handles it while Vaild, and disposes it when it is removed.
    /// </summary>
    public interface IUI : IEntitasComponent, IDispose
    {
        bool Vaild { get; set; }
    }
}
