/*
 * Shows the picture books as a sliding carousel of m_Count view units, each holding one book item
 * filled from the picture-book data list. Init first reads the total book count from the module
 * config table and subscribes to notices. It then builds the units, wires the slider callbacks and
 * plays each book's enter animation in turn; the slider mask and the disabled back button block
 * input until the last book has entered. While sliding, each unit's x position becomes a fraction
 * of the page width that drives its book's scale, overlay alpha and the page label. Closing marks
 * the main page agent open, and asks the app state machine for the main UI state unless
 * DeintPicbookSelecPage started the close.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Jalnera.Framework.UI;
using Jalnera.Game;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using DG.Tweening;
using DG.Tweening.Core;
using Jalnera.Framework.Interfaces;
using Jalnera.Applications.Interfaces;
using System;

namespace Jalnera.Game
{
    public class PicbookSelectPage : UIPage
    {
        public override UIShowMode PanelShowMode => UIShowMode.PopUp;

        public bool IsOpen { get; private set; }
        /// <summary>
        /// Set by CheckPageOpen when the page-open notice arrives while IsOpen is true; OnOpen
        /// clears it when the player is logged in and leaves it unchanged otherwise.
        /// </summary>
        public bool IsLoginedButPageOpen { get; private set; }
        /// <summary>
        /// True only from DeintPicbookSelecPage until the next Init or OnOpen; while set,
        /// BeforePageClose skips the state machine transition.
        /// </summary>
        public bool IsFromDeinitState { get; private set; }



        [SerializeField]
        private Text m_bookTotal;
        [SerializeField]
        private AnimationCurve m_Curve;
        [SerializeField]
        private AnimationCurve m_ColorCurve;
        [SerializeField]
        private SlideView1 m_ScrollView;
        [SerializeField]
        private PicbookViewUnit m_Template;
        [SerializeField]
        private PicbookItem m_BookItem;
        [SerializeField]
        private Image m_SliderMask;
        [SerializeField]
        private PicSelectPageUIShower m_PicSelectPageUIShower;
        /// <summary>
        /// Number of slide units built; CreateSlideUnitItem reads mChangeBookDataList by the same
        /// index, so the list needs at least this many entries, and CENTER_BOOK_INDEX must be below
        /// it or tempCenterItem stays null.
        /// </summary>
        [SerializeField]
        private int m_Count = 5;

        /// <summary>
        /// Window of position fractions in which a book's overlays take their alpha from
        /// m_ColorCurve and its number is written to the label; outside it the alpha is 0.
        /// </summary>
        private Vector2 ITEM_COLOR_LIMIT_DATA = new Vector2(0.46f, 0.56f);
        /// <summary>
        /// Wider window in which a book is scaled by m_Curve; outside it the scale is reset to 1.
        /// </summary>
        private Vector2 ITEM_SCALE_LIMIT_DATA = new Vector2(0.36f, 0.62f);

        private const int START_BOOK_ID = 1;
        /// <summary>
        /// With the default m_Count of 5, index 2 is the middle of units 0 to 4.
        /// </summary>
        private const int CENTER_BOOK_INDEX = 2;
        /// <summary>
        /// Scale given to the centre book at Init, before any slide callback has run.
        /// </summary>
        private const float ITEM_SCALE_FACTOR = 1.153f;
        private const float OPEN_PICBOOK_HOME_PAGE_TIME = 0.7f;

        /// <summary>
        /// Kept when the config table cannot be found, since InitBookCountProxy only overwrites it
        /// through GetValue.
        /// </summary>
        private int mBookCount = 8;
        /// <summary>
        /// Index of the book whose enter animation is playing; OnOneBookEnter advances it to chain
        /// the animations.
        /// </summary>
        private int mBookIndex = 0;

        private bool canClickMainstBtn;

        private RectTransform mRect;
        private PicbookItem tempCenterItem;
        /// <summary>
        /// Filled by CreateSlideUnitItem in the same order as bookItems, so unit i and book i
        /// belong together; ScaleAndColorItems relies on this pairing.
        /// </summary>
        private ISlideUnit[] m_Items;
        private ModelConfigBase mPicbookModuleMainModel;
        private ProxyEnMissions mProxyEnMissions;
        private ProfileProxy mProfileProxy;

        private List<PicbookItem> bookItems;
        private List<PicbookViewUnit> mSortList;
        private List<PicbookItemRes> mChangeBookDataList;

        protected override void Init()
        {
            base.Init();

            IsFromDeinitState = false;

            // Order matters: the book count and the data list must be loaded before the units are
            // created, because CreateSlideUnitItem reads mChangeBookDataList.
            m_PicSelectPageUIShower.Init();
            InitBookCountProxy();
            SetNoticeAndData();
            mRect = transform as RectTransform;

            bookItems = new List<PicbookItem>();
            mSortList = new List<PicbookViewUnit>();

            // The array is sized before the loop because CreateSlideUnitItem stores each unit by
            // index.
            m_Items = new ISlideUnit[m_Count];
            for (int i = 0; i < m_Count; i++)
            {
                CreateSlideUnitItem(i);
            }

            // Runs after the loop because InitSlider takes the filled m_Items; tempCenterItem was
            // set while creating index 2, and the enter chain then starts at bookItems[0].
            AddSliderEvent();
            SetCenterBookItemUI(tempCenterItem);

            //开始进入绘本动画
            bookItems[mBookIndex].EnterView(OnOneBookEnter);
        }

        protected override void Purge()
        {
            base.Purge();
            // Routes purge through the same cleanup that resets the flags and removes the notice
            // subscriptions.
            OnDestroy();
        }

        private void OnDestroy()
        {
            IsOpen = false;
            IsLoginedButPageOpen = false;
            IsFromDeinitState = false;

            m_btnGoBack.onClick.RemoveAllListeners();
            m_ScrollView = null;

            Utils.Reclaim(ref mSortList, true);
            Utils.Reclaim(ref m_Items, true);
            Utils.Reclaim(ref bookItems, true);

            // Each of the five notices added in SetNoticeAndData is removed here with the same
            // handler.
            NoticeManagerExtensions.RemoveNotice(NoticeNames.ON_PICBOOK_PAGE_OPEN, CheckPageOpen);
            NoticeManagerExtensions.RemoveNotice(NoticeNames.ON_PICBOOK_SELECT_PANEL_CLOSE, CloseSelectPanelUI);

            NoticeManagerExtensions.RemoveNotice(NoticeNames.OPEN_MAINST_PAGE, OnMainPageOpen);
            NoticeManagerExtensions.RemoveNotice(NoticeNames.ON_SELECT_PICBOOK, OnItemClick);

            NoticeManagerExtensions.RemoveNotice(NoticeNames.PURCHASE_FROM_HOUR_STORE, FromHourStorePage);

            mChangeBookDataList = null;
            m_Curve = null;
            m_ColorCurve = null;
            m_Template = null;
            m_BookItem = null;
            m_SliderMask = null;
            m_ScrollView = null;
        }

        private void InitBookCountProxy()
        {
            mProxyEnMissions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(ProxyNames.EN_MISSIONS);
            mPicbookModuleMainModel = mProxyEnMissions.GetTabelModel(Consts.TABLE_PICBOOK_MODULE_MAIN_CONFIG);
            if (mPicbookModuleMainModel != null)
            {
                // Reads bookPages_count from the row keyed "101" of the picbook module main config
                // into mBookCount.
                mPicbookModuleMainModel.GetValue(ref mBookCount, 101.ToString(), "bookPages_count");
            }
        }

        /// <summary>
        /// 添加滑动事件
        /// </summary>
        private void AddSliderEvent()
        {
            if (m_ScrollView != null)
            {
                m_ScrollView.onBeginSlide += OnSliderStart;
                m_ScrollView.onSliding += ScaleAndColorItems;
                m_ScrollView.onUnitChange += OnChangeData;
                m_ScrollView.onChange += OnSliderStop;

                // Hands the units and a copy of the data list to the slider, then enables the
                // button of the unit returned by Left for ItemCount / 2, which is 2 when there are
                // 5 units.
                m_ScrollView.InitSlider(ref m_Items, mChangeBookDataList.ToArray());
                m_ScrollView.Left<PicbookViewUnit>(m_ScrollView.ItemCount / 2).childItem.SelfBtn.interactable = true;
            }
        }

        protected override void OnOpen(object sender = null, IUIEventArg arg = null)
        {
            base.OnOpen(sender, arg);

            IsFromDeinitState = false;
            if (mProfileProxy == null)
            {
                mProfileProxy = ApplicationExtensions.GetDataProxy<ProfileProxy>(ProxyNames.PROFILE_PROXY);
            }

            // Players without VIP permissions trigger the GetIsVipPlayer call on every open.
            if (!mProfileProxy.HasVipPermissions)
            {
                IOCExtensions.Appoints<INotice>("GetIsVipPlayer", "Notice", null);
            }

            ProxyModulesData proxyMD = ApplicationExtensions.GetDataProxy<ProxyModulesData>(ProxyNames.MODULES_PROXY);

            var tData = proxyMD.PicbookData;

            //设置绘本的页数
            if (tData == null)
            {
                // With no picbook data the label shows 1 over the total; otherwise it shows the
                // data's bookType over the total, for example 3 and 8.
                m_bookTotal.text = (1).ToString().Append("/").Append(mBookCount.ToString());
            }
            else
            {
                m_bookTotal.text = tData.bookType.ToString().Append("/").Append(mBookCount.ToString());

            }

            //选择打开的界面的相关动画
            if (proxyMD.IsPicbookSelectFristOpen)
            {
                // On the first open the full enter effect plays, and the back button and mask keep
                // the state SetNoticeAndData gave them until the enter chain ends; later opens
                // play only the top effect and unlock input at once.
                m_PicSelectPageUIShower.SelectPageEnter();

            }
            else
            {
                m_PicSelectPageUIShower.TopEnter();
                m_btnGoBack.interactable = true;
                m_SliderMask.Visible(false);
                m_PicSelectPageUIShower.ShowBottom();
            }

            // Cleared so later opens take the short path until ReclaimPicbookSelecPage sets it
            // back to true.
            proxyMD.IsPicbookSelectFristOpen = false;
            IsOpen = true;
            IsLoginedButPageOpen &= !Singletons<PlayerLocalData>.Instance.IsLogined;
        }



        protected override void BeforePageClose()
        {
            // Also called from FromHourStorePage and DeintPicbookSelecPage; it clears the static
            // current item and marks the main page agent open and valid.
            PicbookItem.currentItem = null;

            //召唤主页界面
            IUIAgent tUIAgent = FinessECS.GetUIAgent<Applications.UI.PartsUIAgent>("MainestPage", "UISystem");
            tUIAgent.ABName = Consts.GetUIABName("ui_mainest_page", true);
            if (tUIAgent != null)
            {
                tUIAgent.IsOpen = true;
                tUIAgent.Vaild = true;
            }

            //非脱离
            if (!IsFromDeinitState)
            {
                FinessECS.SearchComponent<AppFSMComponent>("appFSM").TransferToNextState = AppFSMStates.MAIN_UI;
            }

        }

        private void SetNoticeAndData()
        {
            NoticeManagerExtensions.AddNotice(NoticeNames.ON_PICBOOK_PAGE_OPEN, CheckPageOpen);
            NoticeManagerExtensions.AddNotice(NoticeNames.ON_PICBOOK_SELECT_PANEL_CLOSE, CloseSelectPanelUI);
            NoticeManagerExtensions.AddNotice(NoticeNames.OPEN_MAINST_PAGE, OnMainPageOpen);
            NoticeManagerExtensions.AddNotice(NoticeNames.ON_SELECT_PICBOOK, OnItemClick);
            NoticeManagerExtensions.AddNotice(NoticeNames.PURCHASE_FROM_HOUR_STORE, FromHourStorePage);

            // Loaded here because Init builds the units right after this method returns.
            mChangeBookDataList = Singletons<PicturebookData>.Instance.GetListItemData();

            m_btnGoBack.gameObject.SetActive(true);
            // The back button is shown but stays disabled, and the mask stays visible, until
            // OnOneBookEnter finishes the last book.
            m_btnGoBack.interactable = false;

            canClickMainstBtn = true;

            m_SliderMask.Visible(true);

        }

        private void FromHourStorePage(ref INotice param)
        {
            if (mProfileProxy == null)
            {
                mProfileProxy = ApplicationExtensions.GetDataProxy<ProfileProxy>(ProxyNames.PROFILE_PROXY);
            }

            // Only a player who now has VIP permissions goes through the close path after a
            // purchase from the hour store.
            if (mProfileProxy.HasVipPermissions)
            {
                BeforePageClose();
            }
        }

        private void OnItemClick(ref INotice param)
        {
            // Choosing a book locks the back button, shows the mask again and plays the exit
            // effect, which also hides the bottom bar.
            m_btnGoBack.interactable = false;
            m_SliderMask.Visible(true);
            
            m_PicSelectPageUIShower.SelectPageExit();
        }

        /// <summary>
        /// 滑动时改变数据
        /// </summary>
        /// <param name="arg0">unit</param>
        /// <param name="arg1">data</param>
        private void OnChangeData(ISlideUnit arg0, ISlideData arg1)
        {
            PicbookViewUnit tpicUnit = arg0 as PicbookViewUnit;
            PicbookItemRes tbookData = arg1 as PicbookItemRes;
            // The slider reuses a unit for new data; the unit's book item is refreshed with that
            // data, and units without a child item are skipped.
            if (tpicUnit.childItem != null)
            {
                tpicUnit.childItem.UpdateData(tbookData);
            }
        }

        /// <summary>
        /// 绘本入场动画
        /// </summary>
        private void OnOneBookEnter()
        {
            // Passed as the completion of each EnterView, so the books enter one after another;
            // with 5 books the fifth callback raises the index to 5 and ends the chain.
            mBookIndex++;
            if (mBookIndex < bookItems.Count)
            {
                bookItems[mBookIndex].EnterView(OnOneBookEnter);
            }
            else
            {
                for (int i = 0; i < bookItems.Count; i++)
                {
                    var tbookItem = bookItems[i];
                    // At the end of the chain, buttons are enabled on the locked books and on the
                    // centre book, then the mask is hidden and the back button enabled.
                    if (!tbookItem.IsUnLock)
                    {
                        tbookItem.SelfBtn.enabled = true;
                    }
                }
                tempCenterItem.SelfBtn.enabled = true;

                m_SliderMask.Visible(false);

                m_btnGoBack.interactable = true;
            }
        }

        private void CreateSlideUnitItem(int index)
        {
            //创建绘本列表
            PicbookViewUnit tView = Instantiate(m_Template);
            tView.Init();

            mSortList.Add(tView);

            tView.name = index.ToString();
            m_Items[index] = tView;

            //创建绘本内容
            PicbookItem tPicbookItem = Instantiate(m_BookItem);
            // The book item is initialised with the view's transform and filled from the data
            // entry with the same index as the unit.
            tPicbookItem.Init(tView.transform, true);

            PicbookItemRes tResData = mChangeBookDataList[index];
            tPicbookItem.UpdateData(tResData);

            tView.childItem = tPicbookItem;
            bookItems.Add(tPicbookItem);

            if (index == CENTER_BOOK_INDEX) tempCenterItem = tPicbookItem;
        }

        /// <summary>
        /// 改变绘本的缩放和颜色
        /// </summary>
        /// <param name="items"></param>
        private void ScaleAndColorItems(ISlideUnit[] items)
        {
            var rectW = mRect.rect.width;

            var color = Color.white;
            var skeleColor = Color.white;

            for (int i = 0, ln = items.Length; i < ln; i++)
            {
                var tmp = bookItems[i];
                var tmpData = items[i] as PicbookViewUnit;

                // Maps the unit's x from -width/2..width/2 to 0..1; with width 1000, x 0 gives 0.5
                // (inside both windows), x 80 gives 0.58 (scaled only) and x 150 gives 0.65 (scale
                // 1, alpha 0).
                float val = ((rectW / 2 + tmpData.Position2D.x) / rectW);

                SetItemColorAndBtnEnable(val, ref color, ref skeleColor, ref tmp);

                SetItemScale(val, ref tmp);
            }
        }

        /// <summary>
        /// color and skeleColor are only scratch values; each branch reads the current colours and
        /// writes them back with a new alpha. Buttons are enabled here but never disabled.
        /// </summary>
        private void SetItemColorAndBtnEnable(float val, ref Color color, ref Color skeleColor, ref PicbookItem tmp)
        {
            if (val > ITEM_COLOR_LIMIT_DATA.x && val < ITEM_COLOR_LIMIT_DATA.y)
            {
                tmp.SelfBtn.enabled = true;
                color = tmp.WhitePic.color;
                skeleColor = tmp.m_BgSkeleton.color;

                float tempa = m_ColorCurve.Evaluate(val);
                tmp.WhitePic.color = color.ApplyAlpha(tempa);
                tmp.m_BgSkeleton.color = skeleColor.ApplyAlpha(tempa);

                // Only a book inside the narrow colour window writes its bookIndex and the total
                // to the label, so the label follows the book nearest the centre.
                m_bookTotal.text = tmp.bookIndex.ToString().Append("/", mBookCount.ToString());
            }
            else
            {
                color = tmp.WhitePic.color;
                skeleColor = tmp.m_BgSkeleton.color;

                tmp.WhitePic.color = color.ApplyAlpha(0);
                tmp.m_BgSkeleton.color = skeleColor.ApplyAlpha(0);
            }
        }

        private void SetItemScale(float val, ref PicbookItem tmp)
        {
            if (val > ITEM_SCALE_LIMIT_DATA.x && val < ITEM_SCALE_LIMIT_DATA.y)
            {
                tmp.ItemScale = m_Curve.Evaluate(val) * Vector3.one;
                
                // A scaled book whose |x| is smaller than the unit spacing minus half its width is
                // moved to last sibling, so it is drawn above its neighbours.
                if (UnityEngine.Mathf.Abs(tmp.Position2D.x) < m_ScrollView.UnitSpace - tmp.Size.x/2)
                {
                    tmp.transform.SetAsLastSibling();
                }
            }
            else
            {
                tmp.ItemScale = Vector3.one;
            }
        }

        private void OnSliderStart(ISlideUnit[] items)
        {
            canClickMainstBtn = true;
        }

        private void OnSliderStop(int middle)
        {
            canClickMainstBtn = false;

            // All book buttons are disabled, then only the middle unit's is enabled; if the slide
            // stopped because of a click, that book's OnPicClick runs first.
            for (int i = 0; i < m_Items.Length; i++)
            {
                (m_Items[i] as PicbookViewUnit).childItem.SelfBtn.interactable = false;
            }

            if (m_ScrollView.IsClickEvent)
            {
                (m_Items[middle] as PicbookViewUnit).childItem.OnPicClick();
            }

            (m_Items[middle] as PicbookViewUnit).childItem.SelfBtn.interactable = true;

        }

        private void SetCenterBookItemUI(PicbookItem picbookItem)
        {
            // Sets the centre book's state at Init: button enabled, enlarged, both overlays fully
            // opaque.
            picbookItem.SelfBtn.enabled = true;

            picbookItem.ItemScale = ITEM_SCALE_FACTOR * Vector3.one;
            Image tpic = picbookItem.WhitePic;
            Color color = tpic.color;
            Color skeleColor = picbookItem.m_BgSkeleton.color;
            tpic.color = color.ApplyAlpha(1f);
            picbookItem.m_BgSkeleton.color = skeleColor.ApplyAlpha(1f);
        }

        private void CloseSelectPanelUI(ref INotice param)
        {
            // Opens PicbookMainPage from the ui_picturebook_page bundle; OnOpenPicbookHomePage
            // runs as its callback.
            ViewLoader.CheckUpdateAndOpenView("ui_picturebook_page"
                , "PicbookMainPage", OnOpenPicbookHomePage);
        }

        private void OnMainPageOpen(ref INotice param)
        {

        }

        private void OnOpenPicbookHomePage(INotice arg0)
        {
            ///动画播放时间过长 调用的结束动画状态可能已经结束，将会报错
            (new FramesTimer(OPEN_PICBOOK_HOME_PAGE_TIME, 1)).Start(() =>
            {
                // The mask reset is sent only after OPEN_PICBOOK_HOME_PAGE_TIME seconds, while
                // this page's agent is made visible and valid at once.
                NoticeManagerExtensions.Dispatch(NoticeNames.BOOK_MASK_PLAY_RESET, false);
            });

            IUIAgent tUIAgent = FinessECS.GetUIAgent<Applications.UI.PartsUIAgent>("PicbookSelectPage", "UISystem");
            if (tUIAgent != null)
            {
                tUIAgent.IsViewVisible = true;
                tUIAgent.Vaild = true;
            }

        }

        public void DeintPicbookSelecPage()
        {
            // Sets the flag before closing so BeforePageClose leaves the app state unchanged.
            IsFromDeinitState = true;
            BeforePageClose();
        }

        public void ReclaimPicbookSelecPage()
        {
            ProxyModulesData proxyMD = ApplicationExtensions.GetDataProxy<ProxyModulesData>(ProxyNames.MODULES_PROXY);

            // Makes the next OnOpen play the full enter effect again, then reclaims the picbook
            // data, clears the flags, marks the agent for release and asks for the topics to be
            // shown.
            proxyMD.IsPicbookSelectFristOpen = true;

            Utils.Reclaim(proxyMD.PicbookData);

            IsOpen = false;
            IsLoginedButPageOpen = false;

            IUIAgent tUIAgent = FinessECS.GetUIAgent<Applications.UI.PartsUIAgent>("PicbookSelectPage", "UISystem");
            tUIAgent.WillRelease = true;
            tUIAgent.Vaild = true;
            MethodParmsExtensions.VarEnd<INotice>(MethodParmsExtensions.Var<bool>("SetTopicsVisible", true), "Notice", null, false);

        }

        private void CheckPageOpen(ref INotice param)
        {
            // Only turns the flag on; OnOpen and the cleanup paths are what turn it off.
            IsLoginedButPageOpen |= IsOpen;
        }
    }


    /// <summary>
    /// Holds the page's effect group and bottom bar and plays its named effects; Init and Dispose
    /// check for a missing effect group, the play methods do not.
    /// </summary>
    [Serializable]
    public class PicSelectPageUIShower : IDispose
    {
        [SerializeField]
        private UIEffectGroup m_Effect;

        [SerializeField]
        private GameObject m_bottom;

        public void Init()
        {
            if (m_Effect != null)
            {
                m_Effect.Init();
            }
        }

        public void Dispose()
        {
            if (m_Effect != null)
            {
                m_Effect.Clean();
                m_Effect = null;
            }
        }

        public void SelectPageEnter()
        {
            m_Effect.StartEffect("SelectPageEnter");
        }

        public void SelectPageExit()
        {
            // The bottom bar is hidden on exit and shown again only by ShowBottom on a later open.
            m_bottom.SetActive(false);
            m_Effect.StartEffect("SelectPageExit");
        }

        public void ShowBottom()
        {
            m_bottom.SetActive(true);
        }

        public void TopEnter()
        {
            m_Effect.StartEffect("TopEnterWInk");
        }
    }
}
