namespace Jalnera.Applications.Interfaces
{
    /// <summary>
    /// A component that removes itself from its entity; systems drop it once IsReleased is set.
    /// </summary>
    public interface IEntitasComponentRelease : IEntitasComponent
    {
        bool IsReleased { get; }

        void Release();
    }
}
