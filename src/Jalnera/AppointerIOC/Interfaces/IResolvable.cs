using System;

namespace Jalnera.AppointerIOC.Interfaces
{
    /// <summary>
    /// A registered type bound to one interface under an alias; creates its instances, from a
    /// pool when one is given.
    /// </summary>
    public interface IResolvable
    {
        string Alias { get; set; }

        Type BindedInterface { get; }

        int ResolverKey { get; }

        IResolvablePoolingCommon PoolingCommon { get; set; }

        void Reinit(Type type);

        void BindTo<InterfaceT>();

        InterfaceT CreateInstance<InterfaceT>(IResolvablePoolingCommon commonPooling = null);
    }
}
