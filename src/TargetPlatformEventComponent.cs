using UnityEngine;
using UnityEngine.Events;

public class TargetPlatformEventComponent : MonoBehaviour
{
    public UnityEvent m_AndroidEvent;
    public UnityEvent m_IosEvent;
    public UnityEvent m_EditorEvent;
    public UnityEvent m_OtherEvent;

    private void Start()
    {
        // Fire the event that matches the current platform.
#if UNITY_EDITOR
        if (m_EditorEvent != null)
            m_EditorEvent.Invoke();
#elif UNITY_ANDROID
        if (m_AndroidEvent != null)
            m_AndroidEvent.Invoke();
#elif UNITY_IOS
        if (m_IosEvent != null)
            m_IosEvent.Invoke();
#else
        if (m_OtherEvent != null)
            m_OtherEvent.Invoke();
#endif
    }
}
