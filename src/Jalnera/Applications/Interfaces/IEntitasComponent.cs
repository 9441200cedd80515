using UnityEngine;

namespace Jalnera.Applications.Interfaces
{
    /// <summary>
    /// A component of an entity: its own holder GameObject, the entity it is attached to, the
    /// group name it is indexed under and an optional search name.
    /// </summary>
    public interface IEntitasComponent
    {
        GameObject gameObject { get; }

        GameObject Entitas { get; }

        string EntitasComponentName { get; }

        string SearchName { get; }

        int GetInstanceID();

        void SetEntitas(GameObject target);
    }
}
