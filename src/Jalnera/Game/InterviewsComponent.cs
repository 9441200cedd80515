/*
 * Drives the startup logo and interview display through notices. On the logo start notice it
 * checks the stored privacy consent. If consent is absent it opens a privacy window, with
 * Application.Quit as the window's other callback. It then shows the interview object only when
 * the stored is_new_app flag is 0; otherwise it dispatches the logo finish notice at once. The
 * logo close notice hides the start image, and the start-page-closed notice reparents that image.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
	public class InterviewsComponent : MonoBehaviour
	{
		[SerializeField]
		private Image m_StartShower;

		[SerializeField]
		private GameObject m_IntervewShower;


		private void Awake()
		{
			//播放完 展示之中
			NoticeManagerExtensions.AddNotice(Consts.NOTICE_LOGO_START, OnLogoStart);

			NoticeManagerExtensions.AddNotice(Consts.NOTICE_LOGO_CLOSE, OnLogoClose);

			//修改LOGO层级
			NoticeManagerExtensions.AddNotice(Consts.NOTICE_GAME_START_PAGE_HAS_CLOSE, OnStartLogoImgHide);
		}

		private void OnStartLogoImgHide(ref INotice param)
		{
			// The notice must implement IValueHolder<Transform>; otherwise the as-cast yields null
			// and GetValue throws.
			Transform parentTrans = (param as IValueHolder<Transform>).GetValue();
			m_StartShower.transform.SetParent(parentTrans);
			// Scale and position are reset after reparenting, so the image sits at the new
			// parent's origin at unit size.
			m_StartShower.transform.localScale = Vector3.one;
			m_StartShower.transform.localPosition = Vector3.zero;
		}

		private void OnLogoStart(ref INotice param)
		{
			// The handler unsubscribes first, so the privacy flow starts only once.
			NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_LOGO_START, OnLogoStart);

			OpenPrivacy();
		}


		//第一步：请求以前是否用户已经同意了，没有则中断，有则执行接下去的步骤
		//第二步：判断是不是需要展示log界面
		//第三步：结束
		private void OpenPrivacy()
		{
			//已厂商授权，直接执行接下去的方法
			var localData = Singletons<PlayerLocalData>.Instance;
			localData.CheckAndInitDeviceInfo();
			if (localData.DeviceInfo.has_agree_privacy)
			{
				ShowInterview();
				return;
			}

			//没有厂授权，执行向用户请求授权的过程
			UIUtils.OpenPrivacyWindow(ShowInterview, Application.Quit);
		}

		private void ShowInterview()
		{
			// GetInt returns 0 for a missing key, so on first launch the interview shows; once
			// OnLogoComplete stores 1 it is skipped.
			bool isRedcute = PlayerPrefs.GetInt("is_new_app") == 0;
			m_IntervewShower.SetActive(isRedcute);
			if (!isRedcute)
			{
				// When the interview is skipped, the finish notice is dispatched immediately.
				OnLogoComplete();
			}
		}

		private void OnLogoClose(ref INotice param)
		{
			NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_LOGO_CLOSE, OnLogoClose);
			m_StartShower.enabled = false;
		}

		private void OnLogoComplete()
		{
			// Persisting 1 makes every later ShowInterview skip the interview.
			PlayerPrefs.SetInt("is_new_app", 1);
			NoticeManagerExtensions.Dispatch(Consts.NOTICE_LOGO_FINISH, false);
		}
	}
}
