/*
 * Shows one picture-book card. PlayOriginPicbook fills the image, text and "index/count" label,
 * then fades the card in while it scales up and back down, and calls _onFinish at the end. The
 * isAutoPlay flag works as a cancel switch: each tween stage checks it through CheckState, and if
 * it is false, the card is reset and _resetOther runs instead. Renege returns the card to its
 * hidden, centred, origin-scale state, and the position helpers move it between the start, centre
 * and end anchors.
 */
using DG.Tweening;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class PicbookPanelCom : MonoBehaviour
    {
        [SerializeField] private GameObject m_picBookBase;
        [SerializeField] public Image m_picBook;
        [SerializeField] public Text m_CardContent;
        [SerializeField] public Text m_CardIndex;
        [SerializeField] private UIEffectGroup m_Effects;

        /// <summary>
        /// With the defaults, the card scales 0.6 → 1.2 in 0.3 s (OutCubic), then back to 1.0 in
        /// 0.3 s, while fading in over 0.3 s.
        /// </summary>
        [SerializeField, Header("单个绘本起始大小")] private Vector3 m_PicOrigin = new Vector3(0.6f, 0.6f, 0.6f);

        [SerializeField, Header("单个绘本放大大小")] private Vector3 m_PicInScale = new Vector3(1.2f, 1.2f, 1.2f);

        [SerializeField, Range(0f, 1f), Header("缩放动画放大时间")]
        private float m_PicScaleUpDuration = 0.3f;

        [SerializeField, Range(0f, 1f), Header("缩放动画缩小时间")]
        private float m_PicScaleDownDuration = 0.3f;

        [SerializeField, Range(0f, 1f), Header("缩放动画渐变时间")]
        private float m_PicScaleApDuration = 0.3f;

        [SerializeField, Header("单个绘本正常大小")] private Vector3 m_PicNormalScale = new Vector3(1, 1, 1);

        [SerializeField, Range(0.1f, 2), Header("绘本进出时间")]
        private float m_PicInOutTime = 1f;

        [SerializeField] private RectTransform m_PicPos;
        public bool isAutoPlay = false;
        public bool isFollowRead = false;
        public RectTransform m_StartPos;
        public RectTransform m_EndPos;
        public RectTransform m_CenterPos;
        /// <summary>
        /// Stopped by Renege and RenegeWithoutVisible and reclaimed on destroy; this class does not
        /// assign it.
        /// </summary>
        public FramesTimer mPicTimer;

        private void Awake()
        {
            // Initialized once on Awake; ResetPicbook and OnDestroy clean it.
            m_Effects.Init();
        }

        private void OnDestroy()
        {
            Utils.Reclaim(mPicTimer);
            mPicTimer = null;

            if (m_Effects != null)
            {
                m_Effects.Clean();
                m_Effects = null;
            }

            m_picBookBase = null;
            m_picBook = null;
            m_CardContent = null;
            m_CardIndex = null;
            m_PicPos = null;
            m_StartPos = null;
            m_EndPos = null;
            m_CenterPos = null;
        }

        public void SetPicToCenter()
        {
            m_PicPos.position = m_CenterPos.position;
        }

        public void SetPicToStart()
        {
            m_PicPos.position = m_StartPos.position;
        }

        public void SetPicToEnd()
        {
            m_PicPos.position = m_EndPos.position;
        }

        public void ResetPicbook()
        {
            m_Effects.Clean();
            SetPicToCenter();
        }

        public void PlayOriginPicbook(PicbookModuleData _picbookUnit, int _resCount,  Action _onFinish, Action _resetOther = null)
        {
            // Renege kills any running tweens and clears the flags; isAutoPlay is then set true so
            // this run can be cancelled by clearing it.
            Renege();

            m_picBookBase.SetActive(true);
            m_picBook.Visible(true);
            isAutoPlay = true;
            if (CheckState(_resetOther))
            {
                return;
            }

            // With a null unit, the previous sprite and texts stay and the animation still plays.
            if(_picbookUnit != null)
            {
                m_picBook.sprite = _picbookUnit.cardImg;
                m_CardContent.text = _picbookUnit.cardContent;
                // For example, index 3 with _resCount 10 shows "3/10".
                m_CardIndex.text = $"{_picbookUnit.index}/{_resCount}";
            }
            // Renege left the image at alpha 0, so DOColor fades it in from transparent while it
            // scales up from the origin size.
            m_picBook.rectTransform.localScale = m_PicOrigin;

            m_picBook.DOColor(new Color(1, 1, 1, 1), m_PicScaleApDuration);
            m_picBook.rectTransform.DOScale(m_PicInScale, m_PicScaleUpDuration).SetEase(Ease.OutCubic).OnComplete(() =>
            {
                // If isAutoPlay, a public field, turned false during the scale-up, play stops
                // here: the card resets, _resetOther runs and _onFinish is skipped.
                if (CheckState(_resetOther))
                {
                    return;
                }

                m_picBook.rectTransform.DOScale(m_PicNormalScale, m_PicScaleDownDuration).SetEase(Ease.OutCubic).OnComplete(() =>
                {
                    if (CheckState(_resetOther))
                    {
                        return;
                    }

                    if (_onFinish != null)
                    {
                        _onFinish.Invoke();
                    }
                });
            });
        }

        /// <summary>
        /// Returns true when play has been cancelled; the reset and the _resetOther call happen
        /// inside this check.
        /// </summary>
        private bool CheckState(Action action)
        {
            if (isAutoPlay == false)
            {
                Reset(action);
                return true;
            }
            return false;
        }

        private void Reset(Action action)
        {
            Renege();
            if (action != null)
            {
                action.Invoke();
            }
        }

        /// <summary>
        /// Stops the timer and tweens but leaves flags, colour, position, scale and visibility as
        /// they are, so the card freezes mid-animation.
        /// </summary>
        public void RenegeWithoutVisible()
        {
            if (mPicTimer != null) mPicTimer.Stop();

            m_picBook.DOKill();
            m_picBook.rectTransform.DOKill();
        }

        /// <summary>
        /// Full reset: the flags are cleared, the timer and tweens stop, the card goes transparent,
        /// centred and origin-scaled, and it and its base are hidden.
        /// </summary>
        public void Renege()
        {
            isAutoPlay = false;
            isFollowRead = false;
            if (mPicTimer != null) mPicTimer.Stop();

            m_picBook.DOKill();
            m_picBook.rectTransform.DOKill();
            m_picBook.color = new Color(1, 1, 1, 0);

            SetPicToCenter();

            m_picBook.rectTransform.localScale = m_PicOrigin;
            m_picBook.Visible(false);

            m_picBookBase.SetActive(false);
        }
    }
}
