/*
 * Makes an instrument icon draggable onto a character. It grows on hover and follows the mouse
 * under a higher parent while dragged. On release it hides itself and emits SetInstrumentType with
 * its type when it is over a SkeletonMouse that is not special. Otherwise it returns to its
 * recorded parent, position and scale.
 */
using DG.Tweening;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework;
using Jalnera.Framework.Managers;
using UnityEngine;

public class InstrumentMouse : MonoBehaviour
{
    #region Field  
    public int m_InstrumentType;
    // 原始缩放
    private Vector3 m_OldScole;
    // 原始坐标
    private Vector3 m_OldPosition;
    // 原始父节点
    private Transform m_OldParent;
    // 乐器图片
    private Sprite m_InstrumentSprite;


    #endregion
    #region Method
    private SkeletonMouse skeletonMouse;
    private SkeletonMouse tSkeletonMouse;
    public int InstrumentType
    {
        get { return m_InstrumentType; }
        set { m_InstrumentType = value; }
    }
    public Sprite InstrumentSprite
    {
        get { return m_InstrumentSprite; }
        set
        {
            m_InstrumentSprite = value;
            SetInstrumentSprite();
        }
    }

    private void Awake()
    {
    }
    /// <summary>
    /// 设置乐器图片的UI展示
    /// </summary>
    private void SetInstrumentSprite()
    {
        transform.GetComponent<UnityEngine.UI.Image>().sprite = m_InstrumentSprite;
    }
    private void Start()
    {
        // The home parent, scale and position are recorded once here and restored on every mouse
        // release.
        m_OldParent = transform.parent;
        m_OldScole = transform.localScale;
        m_OldPosition = transform.localPosition;
    }
    private void OnTriggerStay2D(Collider2D collision)
    {
        // Remembers the SkeletonMouse currently overlapped; a collider without one sets it to
        // null.
        skeletonMouse = collision.GetComponent<SkeletonMouse>();
    }
    private void OnTriggerExit2D(Collider2D collision)
    {
        tSkeletonMouse = collision.GetComponent<SkeletonMouse>();
        // Only leaving a collider that has a SkeletonMouse clears the drop target.
        if (collision.GetComponent<SkeletonMouse>())
            skeletonMouse = null;
    }
    /// <summary>
    /// 鼠标移动到此对象身上
    /// </summary>
    private void OnMouseEnter()
    {
        // The scale is recorded before enlarging, so OnMouseExit and OnMouseUp shrink back to it.
        // Hover enlarges by 1.1 over 0.15 s.
        m_OldScole = transform.localScale;
        transform.DOScale(transform.localScale * 1.1f, 0.15f);
    }
    /// <summary>
    /// 鼠标移动出此对象身上
    /// </summary>
    private void OnMouseExit()
    {
        transform.DOScale(m_OldScole, 0.1f);
    }
    /// <summary>
    /// 鼠标抬起
    /// </summary>
    private void OnMouseUp()
    {
        if (skeletonMouse != null)
            if (!skeletonMouse.IsSpecial)
            {
                gameObject.SetActive(false);
                IOCManager.Emit("SetInstrumentType", m_InstrumentType);
            }
        transform.DOScale(m_OldScole, 0.1f);
        transform.SetParent(m_OldParent);
        transform.localPosition = m_OldPosition;
    }

    /// <summary>
    /// 拖拽
    /// </summary>
    private void OnMouseDrag()
    {
        // Dragging moves the icon two levels above its home parent so it can leave its slot; its
        // position is the mouse position minus fixed offsets.
        transform.SetParent(m_OldParent.parent.parent);
        transform.localPosition = new Vector3(Input.mousePosition.x - 900, Input.mousePosition.y - 443, 0);
    }
    /// <summary>
    /// 显示乐器
    /// </summary>
    public void ShowInstrument()
    {
        skeletonMouse = null;
        // Resets to unit scale and forgets the last drop target before showing again.
        transform.localScale = Vector3.one;
        gameObject.SetActive(true);
    }

    #endregion
}
