namespace Jalnera.Applications.Interfaces
{
    /// <summary>
    /// A UI part held as an entity component; the UI system handles it while Vaild.
    /// </summary>
    public interface IUI : IEntitasComponent
    {
        bool Vaild { get; set; }
    }
}
