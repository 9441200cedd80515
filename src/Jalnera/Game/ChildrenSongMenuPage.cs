/*
 * Builds a carousel menu of children's songs from a JSON config, orders the entries by course
 * progress for level 2, and marks each entry locked or unlocked using VIP, login and free-song
 * rules. Init registers with the profile proxy and asks it for the VIP notice. The first such
 * notice reaching Notify builds the data and the slide units. Later notices only recompute the
 * lock flags and push them to the scroll view. The song data and the lock flags are both rotated
 * right by ChangeNum, so the two stay aligned by index, and the back button restores the main page
 * and moves the app state machine on.
 */
using System.Collections.Generic;
using Jalnera.Framework;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Jalnera.Applications;
using Jalnera.Applications.Interfaces;
using Jalnera.Applications.UI;
using Jalnera.AppointerIOC.Attributes;
using Jalnera.AppointerIOC.IOC;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class ChildrenSongMenuPage : UIPage, IObserver, INetLoginStatuReceiver
    {
        [SerializeField] private Button m_BackBtn;
        [SerializeField] private Text m_CurrentText;
        [SerializeField] private SlideView1 m_ScrollView;
        [SerializeField] private ChildSongItem m_ChildSongItem;
        /// <summary>
        /// Number of slide units created; mItems and the OnOpen loop both use it, and mDatas must
        /// hold at least this many entries.
        /// </summary>
        [SerializeField] private int m_Count = 5;
        private int mDataLength;
        /// <summary>
        /// For non-VIP players, the first mFreeNum entries of the lock list are always unlocked.
        /// </summary>
        private int mFreeNum = 4;
        /// <summary>
        /// Level passed to both mission-proxy queries.
        /// </summary>
        private int mLevel = 2;
        /// <summary>
        /// Right-rotation step shared by ChangeDataIndex, UpdateCourseDataIndex and
        /// UpdateCurrentItem; all three must use the same value or the lock flags and the data
        /// drift apart.
        /// </summary>
        private int ChangeNum = 2;
        private ISlideUnit[] mItems;
        private SongMenuData[] mDatas;
        private SongMenuPageConfig mConfig;

        private ProfileProxy mProfileProxy;
        private ProxyEnMissions mProxyEnMissions;
        /// <summary>
        /// One flag per song, true meaning playable; SongMenuData.UnLook stores the negation.
        /// </summary>
        private List<bool> mChildSongUnLookList;
        private List<int> mChildSongPointIdList;
        private ChildSongItem mCurrentItem;

        /// <summary>
        /// Read by UpdateChildrenSongsCourseData; when false for a non-VIP player, every song
        /// except the free ones is locked.
        /// </summary>
        public bool LoginedStatuReceiver
        {
            get;
            set;
        }

        protected override void Init()
        {
            base.Init();
            IOCManager.Emit("GetBackMainestBtn", m_BackBtn, "GetButtonNotice", "");
            mConfig = new SongMenuPageConfig();
            mChildSongPointIdList = new List<int>();
            mProfileProxy = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
            mProxyEnMissions = Singletons<DataManager>.Instance.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            // Registering before the Notify call means this page is already an observer when the
            // proxy handles the VIP query.
            mProfileProxy?.Register(this);
            mProfileProxy?.Notify(Consts.PROXY_NOTICE_GET_IS_VIP_PLAYER);
            mProfileProxy?.AddLoginStatuReceiver(this);
            m_BackBtn.onClick.AddListener(CloseSongMenuPage);
        }

        protected override void Purge()
        {
            base.Purge();
            mProfileProxy?.UnRegister(this);
            mProfileProxy?.RemoveLoginStatuReceiver(this);
        }

        /// <summary>
        /// The order matters: GetListOrder fills the point-id list and
        /// UpdateChildrenSongsCourseData fills the lock list, and InitMenuData reads both.
        /// </summary>
        private void UpdateView()
        {
            GetListOrder();
            UpdateChildrenSongsCourseData();
            InitView();
        }

        protected override void BeforePageClose()
        {
            base.BeforePageClose();
            mProxyEnMissions.IsNotFromMainest = false;
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);
            m_BackBtn.interactable = true;
            // Set while the menu is open; BeforePageClose and ClosePage clear it again.
            mProxyEnMissions.IsNotFromMainest = true;
            if (!mProfileProxy.HasVipPermissions)
            {
                IOCExtensions.Appoints<INotice>("GetIsVipPlayer", "Notice", null);
            }
            // The loop indexes up to m_Count, relying on CreateSlideUnitItem having built exactly
            // that many units.
            if (mItems != null && mItems.Length != 0)
            {
                for (int i = 0; i < m_Count; i++)
                {
                    mItems[i].IsClick = true;
                }
            }
            else
            {
                Singletons<Tester>.Instance.Log(-1, "error: items is null");
            }
        }

        private void CloseSongMenuPage()
        {
            IOCExtensions.Appoints<INotice>("OpenMainBGM", "Notice", null);
            ClosePage();
        }

        private void ClosePage()
        {
            // Reshows and revalidates the main page agent, emits CloseSongMenu, then asks the app
            // FSM to move on by setting TransferToNextState to 1.
            IUIAgent uIAgent = FinessECS.GetUIAgent<PartsUIAgent>("MainestPage");
            uIAgent.IsViewVisible = true;
            ((IVaildabel)uIAgent).Vaild = true;
            mProxyEnMissions.IsNotFromMainest = false;
            IOCManager.Emit("CloseSongMenu", true, "GetBoolNotice", "");
            FinessECS.SearchComponent<AppFSMComponent>("appFSM").TransferToNextState = 1;
        }

        /// <summary>
        /// Collects, in progress order, the zero-based config index (point_id - 1) of each entry
        /// whose word_type is 1. It then appends 26 as a fixed last index and shares the list with
        /// the mission proxy.
        /// </summary>
        private void GetListOrder()
        {
            List<ChildCourseProgressInfo> childCourseProgressData = mProxyEnMissions.GetChildCourseProgressData(mLevel);
            int count = childCourseProgressData.Count;
            for (int i = 0; i < count; i++)
            {
                ChildCourseProgressInfo childCourseProgressInfo = childCourseProgressData[i];
                if (childCourseProgressInfo.word_type == 1)
                {
                    mChildSongPointIdList.Add(childCourseProgressInfo.point_id - 1);
                }
            }
            mChildSongPointIdList.Add(26);
            mProxyEnMissions.ChildSongPointIdList = mChildSongPointIdList;
        }

        private void UpdateChildrenSongsCourseData()
        {
            // count is taken before the extra true is appended, so the loops below never touch
            // that last entry, which stays unlocked in every branch.
            mChildSongUnLookList = mProxyEnMissions.GetChildrenSongsCourseData(mLevel);
            int count = mChildSongUnLookList.Count;
            mChildSongUnLookList.Add(true);
            if (mProfileProxy.HasVipPermissions)
            {
                for (int i = 0; i < count; i++)
                {
                    mChildSongUnLookList[i] = true;
                }
            }
            else
            {
                // Non-VIP: a logged-out player gets every entry locked, while a logged-in one
                // keeps the proxy's flags. Either way the first mFreeNum entries are then
                // unlocked; with 4, indexes 0-3 become true, so the list needs at least mFreeNum
                // entries.
                if (!LoginedStatuReceiver)
                {
                    for (int j = 0; j < count; j++)
                    {
                        mChildSongUnLookList[j] = false;
                    }
                }
                for (int k = 0; k < mFreeNum; k++)
                {
                    mChildSongUnLookList[k] = true;
                }
            }
        }

        /// <summary>
        /// Builds the data, creates units bound to mDatas, hands both to the slider, then
        /// subscribes UpdateState to unit changes.
        /// </summary>
        private void InitView()
        {
            InitMenuData();
            CreateSlideUnitItem();
            m_ScrollView.InitSlider(ref mItems, mDatas, false);
            m_ScrollView.onUnitChange += UpdateState;
        }

        private void InitMenuData()
        {
            // The entry count comes from the config; mChildSongUnLookList and BgColorList are
            // indexed by the same i, so they must be at least this long.
            int count = mConfig.AlphabetSpriteNameList.Count;
            string aUrl = Consts.GetUIABName("ui_children_song_alphabet", true);
            string aUrl2 = Consts.GetUIABName("ui_children_song_animal", true);
            mDatas = new SongMenuData[count];
            int id = -1;
            for (int i = 0; i < count; i++)
            {
                // When i runs past the point-id list, id keeps its last value. The remaining
                // entries then reuse that config index for song id and sprites, while colour and
                // lock state still follow i.
                if (i < mChildSongPointIdList.Count)
                {
                    id = mChildSongPointIdList[i];
                }
                mDatas[i] = new SongMenuData
                {
                    PointId = mConfig.SongIdList[id],
                    IndexId = i + 1,
                    UnLook = !mChildSongUnLookList[i],
                    ItemBgColor = mConfig.BgColorList[i],
                    ImageSprite = GetImageAsset(aUrl2, mConfig.ImageSpriteNameList[id]),
                    AlphabetSprite = GetImageAsset(aUrl, mConfig.AlphabetSpriteNameList[id])
                };
            }
            // Rotation happens after filling, so IndexId still records each entry's pre-rotation
            // position plus one.
            ChangeDataIndex(ChangeNum);
        }

        /// <summary>
        /// Rotates mDatas right by num in place. The last num entries are saved first, then indexes
        /// are walked downward so each source is read before it is overwritten. Example with 5
        /// entries and num 2: the saved entries are [d3,d4] and the result is [d3,d4,d0,d1,d2].
        /// </summary>
        private void ChangeDataIndex(int num)
        {
            int num2 = mDatas.Length;
            List<SongMenuData> list = new List<SongMenuData>();
            for (int i = num; i > 0; i--)
            {
                list.Add(mDatas[num2 - i]);
            }
            for (int num3 = num2 - 1; num3 >= 0; num3--)
            {
                if (num3 > num - 1)
                {
                    mDatas[num3] = mDatas[num3 - num];
                    continue;
                }
                mDatas[num3] = list[num3];
            }
        }

        private Sprite GetImageAsset(string aUrl, string asstesName)
        {
            return Singletons<AssetBundlesManager>.Instance.GetAsset<Sprite>(aUrl, asstesName);
        }

        private void CreateSlideUnitItem()
        {
            // Unit i is bound to mDatas[i] for i below m_Count, then the unit at m_Count / 2
            // (index 2 when m_Count is 5) becomes the highlighted middle.
            mItems = new ISlideUnit[m_Count];
            for (int i = 0; i < m_Count; i++)
            {
                ChildSongItem childSongItem = Object.Instantiate(m_ChildSongItem);
                childSongItem.Init();
                childSongItem.IsClick = true;
                childSongItem.InitItem(ref mDatas[i]);
                mItems[i] = childSongItem;
            }
            ChangeMiddleItem(mItems[m_Count / 2] as ChildSongItem);
        }

        /// <summary>
        /// Called by the slider when a unit changes. The old middle stops its background animation,
        /// the unit from m_ScrollView.Left(2) becomes the middle, and the changed unit is rebound
        /// to its new data.
        /// </summary>
        private void UpdateState(ISlideUnit slideUnit, ISlideData slideData)
        {
            mCurrentItem.CloseBgSpineAni();
            ChangeMiddleItem(m_ScrollView.Left<ChildSongItem>(2));
            SongMenuData songMenuData = slideData as SongMenuData;
            (slideUnit as ChildSongItem).InitItem(ref songMenuData);
        }

        private void ChangeMiddleItem(ChildSongItem item)
        {
            mCurrentItem = item;
            // Shows the middle item's indexId over a fixed total of 27.
            m_CurrentText.text = string.Format("{0}/27", item.indexId.ToString());
            mCurrentItem.ShowBgSpineAni();
        }

        /// <summary>
        /// Refreshes the lock flags without rebuilding the units. It recomputes the flags, rotates
        /// them by ChangeNum to match the rotated mDatas, copies them inverted into UnLook, then
        /// rebinds the visible units.
        /// </summary>
        private void UpdateData()
        {
            UpdateChildrenSongsCourseData();
            UpdateCourseDataIndex(ChangeNum);
            mDataLength = mDatas.Length;
            for (int i = 0; i < mDataLength; i++)
            {
                mDatas[i].UnLook = !mChildSongUnLookList[i];
            }
            UpdateCurrentItem();
        }

        /// <summary>
        /// Same right rotation as ChangeDataIndex, applied to the lock list so flag i matches
        /// mDatas[i].
        /// </summary>
        private void UpdateCourseDataIndex(int num)
        {
            int count = mChildSongUnLookList.Count;
            List<bool> list = new List<bool>();
            for (int i = num; i > 0; i--)
            {
                list.Add(mChildSongUnLookList[count - i]);
            }
            for (int num2 = count - 1; num2 >= 0; num2--)
            {
                if (num2 > num - 1)
                {
                    mChildSongUnLookList[num2] = mChildSongUnLookList[num2 - num];
                    continue;
                }
                mChildSongUnLookList[num2] = list[num2];
            }
        }

        private void UpdateCurrentItem()
        {
            for (int i = 0; i < m_Count; i++)
            {
                // Maps each unit back to its data slot: indexId - 1 is its pre-rotation position,
                // and adding ChangeNum gives its rotated index, wrapping above 26. Example:
                // indexId 27 gives 26 + 2 = 28, and 28 % 27 = 1.
                int num = (mItems[i] as ChildSongItem).indexId - 1 + ChangeNum;
                if (num > 26)
                {
                    num %= 27;
                }
                (mItems[i] as ChildSongItem).InitItem(ref mDatas[num]);
            }
        }

        /// <summary>
        /// Only the VIP notice is handled. The first one, while mDatas is still null, builds the
        /// whole view; any later one refreshes the locks and passes mDatas to the scroll view.
        /// </summary>
        public void Notify(INotice body = null)
        {
            if (body != null && body.Name == Consts.PROXY_NOTICE_GET_IS_VIP_PLAYER)
            {
                if (mDatas == null)
                {
                    UpdateView();
                }
                else
                {
                    UpdateData();
                    m_ScrollView.UpdateData(mDatas);
                }
            }
        }
    }

    /// <summary>
    /// Per-song slide data; UnLook is true when the song is locked.
    /// </summary>
    public class SongMenuData : ISlideData
    {
        public int PointId
        {
            get;
            set;
        }

        public int IndexId
        {
            get;
            set;
        }

        public bool UnLook
        {
            get;
            set;
        }

        public Color ItemBgColor
        {
            get;
            set;
        }

        public Sprite ImageSprite
        {
            get;
            set;
        }

        public Sprite AlphabetSprite
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Loads the song menu JSON and splits each entry into four parallel lists that share the
    /// entry's index.
    /// </summary>
    public class SongMenuPageConfig
    {
        public class MenuItemInfo
        {
            public int id;

            public string bg_color;

            public string image_assets_name;

            public string alphabet_assets_name;
        }

        private JSONObject mMenuJson;
        public List<int> SongIdList = new List<int>();
        public List<Color> BgColorList = new List<Color>();
        public List<string> ImageSpriteNameList = new List<string>();
        public List<string> AlphabetSpriteNameList = new List<string>();

        public SongMenuPageConfig()
        {
            InitMenuConfig();
        }

        private void InitMenuConfig()
        {
            mMenuJson = Singletons<AssetBundlesManager>.Instance.GetConfig("en_child_song_config/en_child_song_config.ab", "song_menu_conf".Append(".json"));
            int count = mMenuJson.list.Count;
            for (int i = 0; i < count; i++)
            {
                MenuItemInfo menuItemInfo = JsonUtility.FromJson<MenuItemInfo>(mMenuJson[i].ToString());
                SongIdList.Add(menuItemInfo.id);
                BgColorList.Add(ChangeVector3(menuItemInfo.bg_color));
                ImageSpriteNameList.Add(menuItemInfo.image_assets_name);
                AlphabetSpriteNameList.Add(menuItemInfo.alphabet_assets_name);
            }
        }

        /// <summary>
        /// Parses a semicolon-separated 0-255 RGB string into a Color; for example "255;128;0"
        /// gives (1, about 0.502, 0). A string that does not split into exactly three parts yields
        /// white, and non-numeric parts make float.Parse throw.
        /// </summary>
        private Color ChangeVector3(string vectorStr)
        {
            Color white = Color.white;
            string[] array = vectorStr.Split(';');
            if (array.Length == 3)
            {
                white = new Color(float.Parse(array[0]) / 255f, float.Parse(array[1]) / 255f, float.Parse(array[2]) / 255f);
            }
            return white;
        }
    }
}
