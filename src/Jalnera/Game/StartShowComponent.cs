/*
 * Shows and hides the startup screen's logo, loading sign and tip text from notice handlers. Each
 * handler ignores its INotice and toggles some of the three serialized UI elements. A pointer
 * press on this object passes the "TryFixNetError" key to IOCExtensions.Appoints.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;
using UnityEngine.UI;
using Jalnera;
using Jalnera.Framework;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Cores;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
	public class StartShowComponent : MonoBehaviour, UnityEngine.EventSystems.IPointerDownHandler
	{
		[SerializeField]
		private Image m_LogoImage;

		[SerializeField]
		private Image m_LoadingSignImage;

		[SerializeField]
		private Text m_LoadingTipText;

		public void OnLogoImageHide(INotice notice)
		{
			m_LogoImage.Visible(false);
		}

		public void OnLoadingTipShow(INotice notice)
		{
			m_LoadingTipText.Visible(true);
		}

		public void OnLoadingSignHide(INotice notice)
		{
			m_LoadingSignImage.Visible(false);
		}

		/// <summary>
		/// Hides both images and also disables the Image on this same GameObject, so it expects one
		/// to be attached there.
		/// </summary>
		public void OnAppNeedUpdatePrompt(INotice notice)
		{
			m_LoadingSignImage.Visible(false);
			m_LogoImage.Visible(false);
			GetComponent<Image>().enabled = false;
		}

		public void OnAppUpdating(INotice notice)
		{
			m_LoadingSignImage.Visible(true);
		}

		/// <summary>
		/// The EventSystem calls this only when the object has a raycast-target graphic. The press
		/// data in eventData is not read.
		/// </summary>
		public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
		{
			IOCExtensions.Appoints<INotice>("TryFixNetError", "");
		}

	}
}
