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
        // Only the Android event is fired, and it fires on every platform.
        if (m_AndroidEvent != null)
            m_AndroidEvent.Invoke();
    }
}
