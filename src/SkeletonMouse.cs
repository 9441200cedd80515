/*
 * Reports this skeleton's type through IOCManager events. It emits SetSkeletonType when a collider
 * carrying InstrumentMouse enters its trigger, and ReductionInstrument when the mouse is released
 * over it. Both events are suppressed while IsSpecial is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.ObjectPool;
using Jalnera.Game;

public class SkeletonMouse : MonoBehaviour
{
    private InstrumentMouse m_InstrumentMouse;
    private int m_SkeletonType = 0; //骨骼类型0 一管笛子，1瓷陶筷子 2球形打击乐 3铜制打击乐XYNL ZYNL JK;
    public int SkeletonType
    {
        get { return m_SkeletonType; }
        set { m_SkeletonType = value; }

    }
    private bool m_IsSpecial=false;
    public bool IsSpecial
    {
        get { return m_IsSpecial; }
        set { m_IsSpecial = value; }
    }
    void Start()
    {
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (IsSpecial)
        {
            return;
        }
        // Keeps the last colliding object's component, which is null when that object has none.
        m_InstrumentMouse = collision.transform.GetComponent<InstrumentMouse>();
        if (m_InstrumentMouse == null)
        {
            return;
        }
        IOCManager.Emit<int>("SetSkeletonType", m_SkeletonType, "GetIntNotice", "");
    }
    private void OnMouseUp()
    {
        if (IsSpecial)
        {
            return;
        }
        IOCManager.Emit<int>("ReductionInstrument", m_SkeletonType, "GetIntNotice", "");
    }
}
