/*
 * Drives the guide overlay: a highlight mask, an arrow, a dialog background with text, and
 * next-step, send and window buttons. On Awake it hands itself to the IOC manager, readies the
 * mask for an optional first-show fade and starts listening for the close-overlay notice, which
 * OnDestroy stops. Callers bind button actions, then fill and place the dialog with SetDialog and
 * show or hide it with Show and SetDialogVisible. While shown, the dialog background sits under
 * this object's parent; when hidden or closed it moves back under this object.
 */
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Jalnera.Applications
{
	public class GuideComponent : MonoBehaviour
	{
		[SerializeField]
		private GuideHighlightMask m_GuideMasker;

		[SerializeField]
		private Image m_ArrowImage;

		[SerializeField]
		private Image m_GuideBgImage;

		[SerializeField]
		private Button m_NextStepBtn;

		[SerializeField]
		private Text m_DialogContent;

		[SerializeField]
		private Button m_SendBtn;

		[SerializeField]
		private Button m_WindowBtn;

        [SerializeField]
        private GuideComponentUITimes m_UITimeSetting;

        public bool ArrowVisible { set => m_ArrowImage.gameObject.SetActive(value); }

		public GuideHighlightMask GuideMasker { get => m_GuideMasker; }

		public Image GuideBgImage { get => m_GuideBgImage; }

		public bool NextGuideVisible { 

			get
			{
				return m_NextStepBtn.gameObject.activeSelf;
			} 

			set
			{
				m_NextStepBtn.gameObject.SetActive(value);
				// The send button is usable only while the next-step button is hidden.
				// WindowBtnVisible writes the same flag, so whichever setter runs last decides it.
				m_SendBtn.interactable = !value;
			}
		}

		public bool WindowBtnVisible { 

			get
			{
				return m_WindowBtn.gameObject.activeSelf;
			} 

			set
			{
				m_WindowBtn.gameObject.SetActive(value);
				m_SendBtn.interactable = !value;
			}
		}

		private void Awake()
		{
			IOCManager.Emit("SetGuideComponent", this, "GetGuideCompNotice");
			// The alpha is zeroed so the first Show can fade the mask up from transparent; the
			// other color channels are kept.
			if(m_UITimeSetting.applyFadeInFirst && m_UITimeSetting.isFirstShowed)
			{
                Color tempColor = m_GuideMasker.color;
                tempColor.a = 0f;
                m_GuideMasker.color = tempColor;
            }
			m_GuideMasker.rectTransform.anchoredPosition = Vector3.zero;
			m_GuideMasker.rectTransform.localScale = Vector3.one;
			NoticeManagerExtensions.AddNotice(Consts.NOTICE_CLOSE_GUIDE_OVERLAY, ClosePage);
		}

		private void OnDestroy()
		{
			m_NextStepBtn.onClick.RemoveAllListeners();
			m_SendBtn.onClick.RemoveAllListeners();
			m_WindowBtn.onClick.RemoveAllListeners();
			NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_CLOSE_GUIDE_OVERLAY, ClosePage);
		}

		private void ClosePage(ref INotice notice)
		{
			// The background is moved back under this object before deactivation, so it is hidden
			// along with the overlay instead of staying visible under the parent.
			m_GuideBgImage.transform.SetParent(transform);
			gameObject.SetActive(false);
			m_GuideBgImage.gameObject.SetActive(false);
		}

		public void SetBackground(Sprite sprite)
		{
			m_GuideBgImage.sprite = sprite;
		}

		public void AddNextStepClick(UnityAction onClick)
		{
			m_NextStepBtn.onClick.AddListener(onClick);
			m_WindowBtn.onClick.AddListener(onClick);
		}

		public void AddSendClick(UnityAction onClick)
		{
			m_SendBtn.onClick.AddListener(onClick);
		}

		public void Show(bool flag)
		{
			if(flag)
			{
                if (m_UITimeSetting.applyFadeInFirst && m_UITimeSetting.isFirstShowed)
                {
                    m_UITimeSetting.isFirstShowed = false;
                    // The target alpha is set on a 0–255 scale, so a setting of 128 fades to about
                    // 0.5 over fadeTimeFirstShow seconds. Clearing the flag first stops later Show
                    // calls, and any other user of the same asset, from fading again.
                    DG.Tweening.DOTween.ToAlpha(
                        () => GuideMasker.color,
                        v => GuideMasker.color = v,
                        m_UITimeSetting.fadeToFirstShow/255f, m_UITimeSetting.fadeTimeFirstShow);
                }
				m_GuideBgImage.transform.SetParent(transform.parent);
			}
			else
			{
				m_DialogContent.text = string.Empty;
				m_GuideBgImage.transform.SetParent(transform);
			}
		}

		public void SetDialogVisible(bool flag)
		{
			m_GuideBgImage.gameObject.SetActive(flag);
		}

		public void SetDialog(string content)
		{
			m_DialogContent.text = content;
		}

		public void SetDialog(RectTransform rt)
		{
			m_GuideBgImage.rectTransform.anchoredPosition = rt.anchoredPosition;
			m_GuideBgImage.rectTransform.anchorMax = rt.anchorMax;
			m_GuideBgImage.rectTransform.anchorMin = rt.anchorMin;
			// rt must carry an Image; its sprite replaces the background's.
			m_GuideBgImage.sprite = rt.GetComponent<Image>().sprite;
		}
	}
}
