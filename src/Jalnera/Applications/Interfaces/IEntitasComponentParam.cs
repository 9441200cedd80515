using UnityEngine;

namespace Jalnera.Applications.Interfaces
{
    /// <summary>
    /// Pooled pair of an entity and the components to attach to it.
    /// </summary>
    public interface IEntitasComponentParam : Framework.Interfaces.IPoolItem
    {
        GameObject Entitas { get; }

        IEntitasComponent[] Components { get; }

        void Reinit(GameObject target, params IEntitasComponent[] componentsValue);
    }
}
