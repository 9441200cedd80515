/*
 * Relays string values from a DataBinder, together with a target Image, to listeners set in the
 * inspector, which decide what to show.
 */
using Jalnera.Framework.Tools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Jalnera.Game
{
    [System.Serializable]
    public class ImageBinderUpdateEvent : UnityEvent<string, Image> { }
    [System.Serializable]
    public class ImageDataBinder : MonoBehaviour
    {
        [SerializeField]
        private DataBinder m_DataBinder = new DataBinder();
        [SerializeField]
        private ImageBinderUpdateEvent m_ImageUpdateEvent = new ImageBinderUpdateEvent();
        [SerializeField]
        private Image m_Image;

        private void Awake()
        {
            // The listener is added before Init, so a value pushed as soon as the binder registers
            // is not missed.
            m_DataBinder.NotifyEvent.AddListener(OnDataChanged);
            m_DataBinder.Init();
        }

        private void OnDestroy()
        {
            m_ImageUpdateEvent.RemoveAllListeners();
            m_ImageUpdateEvent = null;
            Utils.Reclaim(m_DataBinder);
            m_DataBinder = null;

            m_Image = null;
        }

        private void OnDataChanged(string value)
        {
            // The null check is needed because OnDestroy sets the event to null.
            m_ImageUpdateEvent?.Invoke(value, m_Image);
        }
    }
}
