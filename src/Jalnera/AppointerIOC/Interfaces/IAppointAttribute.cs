namespace Jalnera.AppointerIOC.Interfaces
{
    /// <summary>
    /// An attribute on a handler method that the container runs before and after the appoint.
    /// </summary>
    public interface IAppointAttribute
    {
        void AttrisBeforeAppoint<T>(ref T target);

        void AttrisAfterAppoint<T>(ref T target);
    }
}
