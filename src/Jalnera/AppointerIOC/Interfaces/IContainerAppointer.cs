namespace Jalnera.AppointerIOC.Interfaces
{
    /// <summary>
    /// One bound delegate of a container, invoked through a single boxed parameter slot.
    /// </summary>
    public interface IContainerAppointer
    {
        object[] AppointAttributes { get; }

        bool IsAddOnce { get; }

        string OnResolveAlias { get; }

        string ResolverName { get; }

        void SetParam(object param);

        object GetParam();

        void InvokeAppointer();
    }
}
