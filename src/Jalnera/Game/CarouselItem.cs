/*
 * A carousel entry component that turns a button click into an open event, reports opening and
 * closing through callbacks, and can resize and tween itself as a UI RectTransform. Init wires the
 * button to Open, Open and Close toggle a private flag and raise OnOpen and OnClose, and Dispose
 * drops the callbacks and the button's listeners. UpdateData is an empty virtual hook that
 * subclasses can fill from carousel data.
 */
using Jalnera.Framework.Tools;
using Jalnera.Framework.Interfaces;
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Jalnera.Game
{
    [Serializable]
    public class CarouselItem : MonoBehaviour, ICarouselItem
    {
        public int Index { get; set; }
        [SerializeField]
        protected float duration;

        [SerializeField]
        protected string m_TargetUrl;
        public Button EventBtn
        {
            get { return m_EventBtn; }
            // Null assignments are ignored, so the button set in the inspector stays in place.
            set
            {
                if (value != null)
                    m_EventBtn = value;
            }
        }
        public bool IsNeedStopCarousel { get; set; }

        [SerializeField] protected string m_AbName;
        [SerializeField] protected string m_AbSubName;
        [SerializeField] protected Button m_EventBtn = null;
        [SerializeField] protected Image m_ThumnailImg = null;

        /// <summary>
        /// 目标路径
        /// </summary>
        public string TargetUrl
        {
            get => m_TargetUrl;
            set => m_TargetUrl = value;
        }
        /// <summary>
        /// 选择事件
        /// </summary>
        public Action OnOpen { get; set; }
        /// <summary>
        /// 不选择事件
        /// </summary>
        public Action OnClose { get; set; }
        public Vector2 Size
        {
            get
            {
                // Size needs this object's transform to be a RectTransform; on a plain Transform
                // the cast yields null and the access throws.
                return (transform as RectTransform).sizeDelta;
            }
            set
            {
                (transform as RectTransform).sizeDelta = value;
            }
        }

        private bool isOpen = false;
        /// <summary>
        /// Close has no guard like Open's, so OnClose fires on every call, even if the item was
        /// never opened.
        /// </summary>
        public virtual void Close()
        {
            isOpen = false;
            OnClose?.Invoke();
        }

        public virtual void Dispose()
        {
            OnOpen = null;
            OnClose = null;
            m_ThumnailImg = null;
            if (EventBtn != null)
            {
                EventBtn.onClick.RemoveAllListeners();
                EventBtn = null;
            }
        }

        public virtual void Init()
        {
            if (EventBtn != null)
            {
                EventBtn.onClick.AddListener(Open);
            }
        }

        public virtual void Open()
        {
            // The flag makes Open idempotent: repeated clicks raise OnOpen once, until Close
            // resets it.
            if (isOpen)
                return;

            isOpen = true;
            OnOpen?.Invoke();
        }

        /// <summary>
        /// Tweens this item's local position to the target's anchoredPosition over duration seconds
        /// with a cubic ease-out; the target's anchored coordinates are passed as a local position.
        /// </summary>
        protected virtual void MoveTo(RectTransform rectTransform)
        {
            (transform as RectTransform)
                .DOLocalMove(rectTransform.anchoredPosition, duration)
                .SetEase(Ease.OutCubic);
        }

        public virtual void SetSize(Vector2 size)
        {
            Size = size;
        }

        public virtual void UpdateData(int index, ICarouselData data)
        {
            
        }
    }
}
