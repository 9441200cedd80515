/*
 * Pop-up page for creating or editing a child profile, driven by its first child-info part.
 * Opening hides the main navigation, pops the page in from reduced scale and transparency, and
 * hooks the part's result to HandlerOver for create or EditOver for edit. Pressing confirm
 * disables the button and asks the part to send its data. A successful result closes the page.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Jalnera.Game
{
	public class ChildPage : UIPage
	{
		[SerializeField]
		private Text m_Title;
		[SerializeField]
		private Button m_BtnConfirm;
		[SerializeField]
		private RectTransform[] m_ContentRects;
		[SerializeField]
		private IChildInfo[] m_RectParts;
		bool isFromParentCenter;
		MaskableGraphic[] mGraphics;

		protected override void Init()
		{
			base.Init();
			m_BtnConfirm.onClick.AddListener(ConfirmClick);
			for (var i = 0; i < m_RectParts.Length; i++)
			{
				if (m_RectParts[i] != null)
				{
					m_RectParts[i].Init();
				}
			}
			// Confirm is enabled only while part 0 reports that all required fields are filled.
			m_RectParts[0].onEnd = b => m_BtnConfirm.interactable = b;
			mGraphics = GetComponentsInChildren<MaskableGraphic>();
		}

		protected override void BeforePageClose()
		{
			base.BeforePageClose();
			UIService<UIManager>.Instance.CancelMask ();
			ShouldHideOrShowTopic();
		}

		protected override void OnOpen(object sender = null, IUIEventArg arg = null)
		{
			IOCExtensions.Appoints<INotice>("HideMainestNavWindows", "Notice", null);
			"SetTopicsVisible".Var<bool>(false).VarEnd<INotice>("Notice");
			// The page starts fully transparent at 0.7 scale, then tweens to full scale and
			// opacity over 0.1s after base.OnOpen.
			TweenUtils.FadeTo(mGraphics, 0, 0, EaseType.Linear);
			transform.localScale = Vector3.one * 0.7f;
			base.OnOpen(sender, arg);

			// This value is passed to the SetTopicInChildPage notice whenever the navigation is
			// restored.
			isFromParentCenter = sender is ParentSetting;

			var param = arg as ChildPageArg;
			if (param.IsCreate)
			{
				m_Title.text = "创建儿童";
				// Create mode hides the back button until a result arrives; HandlerOver then shows
				// it again.
				m_btnGoBack.gameObject.SetActive(false);
				var rect = m_RectParts[0];
				rect.ClientUserID = param.UserID;
				rect.ClientChildID = param.ClientChildID;
				rect.onHandle += HandlerOver;
			}
			else
			{
				m_Title.text = "编辑儿童";
				var rect = m_RectParts[0];
				rect.onHandle += EditOver;
			}
			// Sets the initial enabled state of confirm from the current field values.
			m_RectParts[0].CheckSuitable();
			m_RectParts[1].IsVisable = false;
			TweenUtils.ScaleTo(transform, Vector3.one, 0.1f, EaseType.EaseOutExpo);
			TweenUtils.FadeTo(mGraphics, 1, 0.1f, EaseType.EaseOutExpo);
		}

		void EditOver(bool arg0)
		{
			ShouldHideOrShowTopic();
			if (arg0)
			{
				Close();
				m_BtnConfirm.interactable = true;
			}
		}

		void ConfirmClick()
		{
			m_RectParts[0].UpdateState();
			// Confirm stays disabled until a result handler or a later field check enables it
			// again, which stops a second send while one is pending.
			m_BtnConfirm.interactable = false;
		}

		void HandlerOver(bool isSuccess)
		{
			ShouldHideOrShowTopic();
			if (isSuccess)
			{
				mNoticeMgr.SendNotice(Consts.NOTICE_LOGIN_SUCCEED);
				Close();
				m_BtnConfirm.interactable = true;
			}
			m_btnGoBack.gameObject.SetActive(true);
		}

		void ShouldHideOrShowTopic()
		{
			IOCExtensions.Appoints<INotice>("ShowMainestNavWindows", "Notice", null);
			"SetTopicInChildPage".Var<bool>(isFromParentCenter).VarEnd<INotice>("Notice");
		}

		public override UIShowMode PanelShowMode
		{
			get
			{
				return UIShowMode.PopUp;
			}
		}

		public override UIMaskMode MaskLucenyType
		{
			get
			{
				return UIMaskMode.ImPenetrable;
			}
		}
	}
}
