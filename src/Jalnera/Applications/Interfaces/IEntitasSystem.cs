namespace Jalnera.Applications.Interfaces
{
    /// <summary>
    /// A system run each frame by the system container while active; IsChanged is set when one
    /// of its components asked for a refresh and cleared after the run.
    /// </summary>
    public interface IEntitasSystem
    {
        string EntitasSystemName { get; }

        bool IsActive { get; set; }

        bool IsChanged { get; set; }

        void OnExecute(ref IEntitasSystem system, int time);
    }
}
