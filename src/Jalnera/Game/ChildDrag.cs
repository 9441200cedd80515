/*
 * Lets the user drag a UI element vertically inside its parent, keeping x at its starting value
 * and y inside a band. During a drag it sends a notice that switches a spring off, and on release
 * it sends another that switches it back on. The band defaults to -55 down to -460 and is replaced
 * from the "ChildInfoWidget" client config on the first drag.
 */
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Jalnera.Game
{
    public class ChildDrag : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
    {
        [SerializeField] private RectTransform m_RectTrans = null;
        [SerializeField] private RectTransform m_Parent = null;
        private Vector2 mOrign = Vector2.zero;
        private Vector2 mOffset = Vector2.zero;
        private Vector2 mScreenToLocal = Vector2.zero;

        private float mMaxY = -55;
        private float mMinY = -460;
        private JSONObject mConfig;
        private void Awake()
        {
            // Captured once, so every drag keeps x at this value.
            mOrign = m_RectTrans.anchoredPosition;
        }
        public void OnBeginDrag(PointerEventData eventData)
        {
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(m_Parent
                , eventData.position
                , eventData.enterEventCamera
                , out mScreenToLocal))
            {
                // Remembers where on the element the pointer grabbed it, so the element follows
                // the pointer instead of jumping to it. For example, a pointer at local y -100 on
                // an element at y -80 gives an offset of -20, and a later pointer at -150 places
                // the element at -130.
                mOffset = mScreenToLocal - m_RectTrans.anchoredPosition;

                NoticeManager.Instance.SendNotice(Consts.NOTICE_CHILDINFO_DISABLE_SPRING);
            }

            // The config is read lazily and only once; its bounds apply from this first drag
            // onward.
            if (mConfig == null)
            {
                mConfig = AssetBundlesManager.Instance.GetClientConfig("ChildInfoWidget");
                mMaxY = mConfig["head_max_y"].f;
                mMinY = mConfig["head_min_y"].f;
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (RectTransformUtility.ScreenPointToLocalPointInRectangle(m_Parent
                , eventData.position
                , eventData.enterEventCamera
                , out mScreenToLocal))
            {
                // A move is applied only while the current y lies between mMinY and mMaxY; the new
                // y is clamped to that range.
                if (m_RectTrans.anchoredPosition.y <= mMaxY && m_RectTrans.anchoredPosition.y >= mMinY)
                    m_RectTrans.anchoredPosition = new Vector2(mOrign.x, Mathf.Clamp((mScreenToLocal - mOffset).y, mMinY, mMaxY));
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // Cleared so that a stale offset cannot carry into the next drag.
            mOffset = Vector2.zero;
            mScreenToLocal = Vector2.zero;
            NoticeManager.Instance.SendNotice(Consts.NOTICE_CHILDINFO_ENABLE_SPRING);
        }
    }
}
