/*
 * Pairs two UnityEvents, valid and invalid, whose listeners receive the owning DecoratedUIEvents
 * instance, with methods to add and remove listeners on each.
 */
using UnityEngine.Events;

namespace Jalnera.Applications.Interfaces
{
    public class DecoratedUIEvents : Framework.Interfaces.IDispose
    {
        public DecoratedUIEvents()
        {
            OnVaild = new DecoratedEvent();
            OnInvaild = new DecoratedEvent();
        }
        public void Dispose()
        {
            // After Dispose both events are null, and the Add and Remove methods do not check for
            // that, so they must not be called on a disposed instance.
            OnVaild?.RemoveAllListeners();
            OnInvaild?.RemoveAllListeners();
            OnVaild = null;
            OnInvaild = null;
        }
        public void AddVaildEvent(UnityAction<DecoratedUIEvents> handler)
        {
            OnVaild.AddListener(handler);
        }
        public void RemoveVaildEvent(UnityAction<DecoratedUIEvents> handler)
        {
            OnVaild.RemoveListener(handler);
        }
        public void AddInvaildEvent(UnityAction<DecoratedUIEvents> handler)
        {
            OnInvaild.AddListener(handler);
        }
        public void RemoveInvaildEvent(UnityAction<DecoratedUIEvents> handler)
        {
            OnInvaild.RemoveListener(handler);
        }
        public DecoratedEvent OnVaild { get; private set; }
        public DecoratedEvent OnInvaild { get; private set; }

        /// <summary>
        /// A concrete subclass that fixes the generic argument.
        /// </summary>
        public class DecoratedEvent : UnityEvent<DecoratedUIEvents>
        {

        }
    }
}
