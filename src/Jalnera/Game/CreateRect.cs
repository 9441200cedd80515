/*
 * Child-profile form part made of gender toggles, a row of head-picture toggles, a nickname picked
 * through the NickNameSelect part, and a birthday from a date picker. Init prefills the form from
 * the profile proxy when a nickname is saved. Each field change calls CheckSuitable, which reports
 * through onEnd. SendDataToServer uploads the fields and the icon as PNG. On success it fetches
 * the child record, writes it into the proxy, saves it, and reports through onHandle.
 */
using Jalnera.Applications;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
	public class CreateRect : IChildInfo
	{
		#region Shape Element(Selectable):
		[SerializeField]
		private Image m_Icon;// icon
		[SerializeField]
		private Toggle[] m_GenderTogs;//性别个Toggle；

		[SerializeField]
		private Text[] m_GenderTexs;
		[SerializeField]
		private Color[] m_GenderTextColors;
		[SerializeField]
		private Sprite[] m_GenderIcons;
		[SerializeField]
		private Sprite[] m_HeaderSprites;
		[SerializeField]
		private Sprite[] m_HeaderSelected;
		[SerializeField]
		private ScrollRect m_HeaderSelectScroll;
		[SerializeField]
		private RectTransform m_HeaderScrollContent;
		[SerializeField]
		private Button m_NickNameBtn;// 昵称选择按钮；
		[SerializeField]
		private Text m_NickNameTex;// 昵称选择器上面的text控件；

		[SerializeField]
		private Button m_BirthdaySelectBtn;//生日选择器按钮；
		[SerializeField]
		private Text m_BirthdayTex;//生日选择器按钮上面的text控件；

		[SerializeField]
		private Toggle m_HeadSelectTg;
		Toggle[] mHeadPicToggles;
		[SerializeField]
		private ToggleGroup m_HeadSelectGroup;
		#endregion

		#region Propertys:
		public bool IsBoy
		{
			get
			{
				// Index 0 means boy, so the initial index of 1 reads as girl until a toggle or the
				// saved gender changes it.
				return mGenderIndex <= 0;
			}

			private set
			{
				// Sets the toggles and the gender index to match the value.
				m_GenderTogs[0].isOn = value;
				m_GenderTogs[1].isOn = !value;
				mGenderIndex = value ? 0 : 1;
			}
		}
		public string BabyName
		{
			get
			{
				return m_NickNameTex.text;
			}

			private set
			{
				m_NickNameTex.text = value;
			}
		}

		public string BirthDay
		{
			get
			{
				return m_BirthdayTex.text;
			}

			private set
			{
				m_BirthdayTex.text = value;
			}
		}
		#endregion

		#region Methods:
		public override void Init()
		{
			base.Init();

			for (int i = 0; i < m_GenderTogs.Length; i++)
			{
				m_GenderTogs[i].onValueChanged.AddListener(OnGenderChange);
			}
			m_NickNameBtn.onClick.AddListener(OnNicknameSelect);
			m_BirthdaySelectBtn.onClick.AddListener(OpenDatePicker);

			InitHeadSelectItems();

			// 从本地是否存在昵称etc，如果存在则填入；
			if (!string.IsNullOrEmpty(Proxy.ChildNickName))
			{
				BabyName = Proxy.ChildNickName;
				BirthDay = Proxy.BirthDay;
				// A saved gender of "1" means boy, which matches the "1" or "2" value sent in
				// SendDataToServer.
				IsBoy = Proxy.ChildGender == "1";
			}

			if (Proxy.Header != null)
			{
				m_Icon.sprite = Proxy.Header;
			}
		}

		private void InitHeadSelectItems()
		{
			mHeadPicToggles = new Toggle[m_HeaderSprites.Length];
			for (int i = 0; i < m_HeaderSprites.Length; i++)
			{
				mHeadPicToggles[i] = Object.Instantiate<Toggle>(m_HeadSelectTg);
				var rTran = mHeadPicToggles[i].transform as RectTransform;
				rTran.SetParent(m_HeaderScrollContent);
				rTran.localScale = Vector3.one;
				rTran.rotation = Quaternion.identity;
				// Lays the toggles out left to right with a 10-unit gap; for a width of 100, the
				// centres fall at 50, 160 and 270.
				rTran.anchoredPosition = new Vector2((rTran.rect.width / 2) + (i * (rTran.rect.width + 10)), 0);
				mHeadPicToggles[i].group = m_HeadSelectGroup;
				mHeadPicToggles[i].onValueChanged.AddListener(OnSelectHeader);
				(mHeadPicToggles[i].targetGraphic as Image).sprite = m_HeaderSprites[i];
				(mHeadPicToggles[i].graphic as Image).sprite = m_HeaderSelected[i];
			}
			// Listeners are attached before this line, so switching on the first toggle also runs
			// OnSelectHeader. This needs at least one header sprite, and m_HeaderSelected must be
			// at least as long as m_HeaderSprites.
			mHeadPicToggles[0].isOn = true;
		}

		void OpenDatePicker()
		{
			ViewLoader.CheckUpdateAndOpenView(DatePickerArg.Create((y, m, d) =>
			{
				// The date is stored as year, month and day joined by hyphens, which replaces the
				// placeholder text that CheckSuitable tests.
				m_BirthdayTex.text = y + "-" + m + "-" + d;
				CheckSuitable();
			}), "ui_datepicker_widget", "DatePicker");
		}

		void OnNicknameSelect()
		{
			// Relies on a NickNameSelect part having already run Init; otherwise GetInfo returns
			// null.
			var nickName = GetInfo<NickNameSelect>();
			nickName.ShowNameSelector(IsBoy);
			nickName.onSelect += s =>
			{
				m_NickNameTex.text = s;
				CheckSuitable();
			};
		}

		/// <summary>
		/// 检查必须字段部分是否都已经填写完全
		/// </summary>
		public override void CheckSuitable()
		{
			// A required field that still shows its placeholder text counts as unfilled, so onEnd
			// receives false.
			if (m_NickNameTex.text == "请选择宝贝昵称" || m_BirthdayTex.text == "请选择宝贝儿出生日期")
			{
				if (onEnd != null) { onEnd(false); }
			}
			else
			{
				if (onEnd != null) { onEnd(true); }
			}
		}

		void OnSelectHeader(bool isOn)
		{
			if (isOn)
			{
				for (int i = 0; i < mHeadPicToggles.Length; i++)
				{
					if (mHeadPicToggles[i].isOn)
					{
						m_Icon.sprite = m_GenderIcons[i];
						m_Icon.SetNativeSize();
						break;
					}
				}
			}
		}

		void OnGenderChange(bool isOn)
		{
			// Reacts only when a toggle turns on. The selected toggle sets the index and gets its
			// colour, and the others turn black.
			if (isOn)
			{
				for (int i = 0; i < m_GenderTogs.Length; i++)
				{
					if (m_GenderTogs[i].isOn)
					{
						mGenderIndex = i;
						m_GenderTexs[i].color = m_GenderTextColors[i];
					}
					else
					{
						m_GenderTexs[i].color = Color.black;
					}
				}
			}
		}

		protected override void SendDataToServer()
		{
			"PlayAudio".Var("ui_click").VarEnd<ISoundNotice>("SoundNotice");
			// The callback is registered before the command is sent, so the result notice reaches
			// ChildCreateCallBack.
			Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_NET_CHILD, ChildCreateCallBack);
			var netNotice = Pooling<NetNotice>.From();

			var header = m_Icon.sprite.texture.EncodeToPNG();

			// When no child ID was supplied, both IDs are taken from the stored profile.
			if (string.IsNullOrEmpty(ClientChildID))
			{
				var proxy = Singletons<DataManager>.Instance.GetDataProxy<ProfileProxy>();
				ClientChildID = proxy.ClientChildID;
				ClientUserID = proxy.AccountId;
			}
			// Task ID 1 is the value ChildCreateCallBack checks for.
			netNotice.ModifyChildinfoRequest(1, ClientChildID, BabyName,
				IsBoy ? "1" : "2",
				BirthDay, header);
			Singletons<NoticeManager>.Instance.SendCommand(Consts.CONTROLLER_NET, Consts.COMMAND_NET_CHILD, netNotice);
			Pooling<NetNotice>.To(netNotice);
		}

		private void ChildCreateCallBack(ref Framework.Interfaces.INotice param)
		{
			// Each handler unregisters itself first, so it runs once per send.
			Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_NET_CHILD, ChildCreateCallBack);
			var info = param as NetResultNotice;
			if (info.NetTaskID == 1)
			{
				if (info.IsNetSuccess)
				{
					// 查询子孩子信息
					Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_NET_CHILD, GetChildInfoCallBack);

					var netNotice = Pooling<NetNotice>.From();
					netNotice.GetChildinfoRequest(0, ClientUserID);

					Singletons<NoticeManager>.Instance.SendCommand(Consts.CONTROLLER_NET, Consts.COMMAND_NET_CHILD, netNotice);
					Pooling<NetNotice>.To(netNotice);
				}
				else
				{
					var result = info.GetNetResult<ChildDataInfo>();
					// On this path onHandle is not invoked, so the page stays open with confirm
					// disabled until a field check runs.
					UIUtils.OpenMessageBox("警告", "wrong_nickname_format".ToLocalsLanguage());
				}
			}
		}

		private void GetChildInfoCallBack(ref Framework.Interfaces.INotice param)
		{
			Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_NET_CHILD, GetChildInfoCallBack);
			var info = param as NetResultNotice;
			var result = info.GetNetResult<ChildDataInfo>();
			// The proxy is updated only when the returned record has a nickname; onHandle still
			// fires in both cases.
			if (!string.IsNullOrEmpty(result.en_nickname))
			{
				// If the record belongs to a different child, the cached player keys are cleared
				// before the new IDs are stored.
				if (Proxy.ChildID != result.client_child_id)
				{
					PlayerLocalDataKeys.ClearPlayerInfoKey();
				}
				Proxy.ClientChildID = result.client_child_id;
				Proxy.ChildID = result.child_id;
				// An age of "0" is stored as "1"; any other value is kept as returned.
				Proxy.AgeRange = result.age == "0" ? "1" : result.age;
				Proxy.BirthDay = result.birthday;
				Proxy.ChildGender = result.gender;
				Proxy.AccountId = result.client_user_id;
				Proxy.HeadUrl = result.head;
				Proxy.Header = m_Icon.sprite;
				Proxy.ChildNickName = result.en_nickname;
				Framework.Tools.Singletons<PlayerLocalData>.Instance.IsLogined = true;
				Proxy.FlushToLocal();
				ApplicationExtensions.ChangeDataByBinderName(Proxy, "headerImage", "headerSet");
				NoticeManagerExtensions.Dispatch(Consts.NOTICE_UPDATE_CHILD_INFO, false);
			}
			onHandle?.Invoke(info.IsNetSuccess);
			// Cleared so that the handlers ChildPage adds on each open do not build up across
			// sends.
			onHandle = null;
		}
		#endregion

		#region Local Args:
		private int mGenderIndex = 1;// 性别0表示男，1表示女；
		#endregion
	}
}
