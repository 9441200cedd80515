using UnityEngine;

namespace Jalnera.Applications.Interfaces
{
    /// <summary>
    /// An effect played when a view enters or exits, and the component that carries it.
    /// </summary>
    public interface IViewEffect : Framework.Interfaces.IDispose
    {
        Component EffectComponent();

        void PlayViewEffect();
    }
}
