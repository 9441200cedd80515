using System;
using Jalnera.AppointerIOC.IOC;

namespace Jalnera.AppointerIOC.Interfaces
{
    /// <summary>
    /// A container as IOCManager sees it: named, ordered by its init priority, started then
    /// finished, and asked by key to resolve, decorate and appoint.
    /// </summary>
    public interface IContainerIOC
    {
        string ContainerName { get; }

        int ContainerInitPrioriity { get; set; }

        void Start();

        void Finish();

        void Dispose();

        InterfaceT Resolve<InterfaceT>(Type interfaceType, int resolvableKey, string alias = "", string resolverName = "");

        bool AddResolve<InterfaceT>(object binder, ContainerIOCDelegate<InterfaceT> resolveDelegate, string resolverName = "", string alias = "", bool onlyOnce = false);

        void RemoveResolve<InterfaceT>(int index, string alias = "", string resolverName = "");

        InterfaceT Appoint<InterfaceT>(string appointName, InterfaceT target = default);

        InterfaceT AppointAndRemove<InterfaceT>(string appointName, InterfaceT target = default);

        IResolvable GetResolvable(ref string resolveKey);
    }
}
