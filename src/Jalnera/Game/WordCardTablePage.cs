/*
 * Pop-up page that shows a category's word cards in a sliding carousel and lets the player enter
 * the card game once enough cards are owned. OnOpen reads the owned and new card IDs from
 * ProxyModulesData and the card list from UIWordCardArg. OnCreateCardData builds m_Count slide
 * units, binds slider events and plays a drop-in effect. While sliding, ScaleItems scales cards by
 * position and toggles mask, lock and new icons, recording new cards seen, which OnClose hands
 * back to the proxy. Entering loads prefabs and a bundle, then a notice closes the pages and
 * starts the game.
 */
using UnityEngine;
using UnityEngine.UI;

using Jalnera.Applications.UI;
using Jalnera.Applications.Interfaces;
using Jalnera.AppointerIOC.Attributes;
using Jalnera.Framework.UI;
using Jalnera.Framework.Tools;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using System.Collections.Generic;
using System;

namespace Jalnera.Game
{
    public class WordCardTablePage : UIPage {

        /// <summary>
        /// 进入游戏预加载界面需要的加载时间
        /// </summary>
        [SerializeField,Range(1f,5f)]
        private float m_CardGameCreateDelayTime = 0;

        /// <summary>
        /// 进入游戏notice id
        /// </summary>
        [SerializeField]
        private int m_CardGameReadyNoticeName = 40002;

        /// <summary>
        /// Number of slide units built. In loop mode the card list must hold at least this many
        /// cards, and without looping at least m_Count minus 2, or OnCreateCardData indexes past
        /// its end.
        /// </summary>
        [SerializeField,Tooltip("每页字词个数")]
        private int m_Count = 5;

        [SerializeField,Tooltip("字词模版")]
        private SlideUnit m_Template = null;

        [SerializeField,Tooltip("动画曲线")]
        private AnimationCurve m_Curve = null;

        [SerializeField,Tooltip("字词滑动器")]
        private SlideView1 m_ScrollView = null;

        /// <summary>
        /// When looping, unit i shows card i. Otherwise each unit is shifted by two: unit 2 shows
        /// card 0, and units 0 and 1 get indices -2 and -1 with no content.
        /// </summary>
        [SerializeField,Tooltip("是否循环")]
        private bool m_IsLoop = false;

        [SerializeField,Tooltip("NextCard按钮，目前选择随机选取一张展示")]
        private Button m_NextCard = null;

        [SerializeField,Tooltip("进入marble游戏按钮")]
        private Button m_EnterWordCardGame = null;

        [SerializeField]
        private UIEffectComponent m_BackgroundEffect = null;

        [SerializeField]
        private UIEffectComponent m_EndBackgroundEffect = null;

        [SerializeField]
        private UIEffectComponent m_EnterWordcardEffect = null;

        [SerializeField]
        private UIEffectComponent m_EndEnterWordcardEffect = null;

        /// <summary>
        /// Category type from the open argument, later given to SetWordCardGameInfo.
        /// </summary>
        private int mTypeID = 0;

        //滑动器的宽高
        private RectTransform mRect;

        //滑动器内的卡牌
        private ISlideUnit[] mItems;

        private ProxyModulesData mModulesDatam;

        //排序列表
        private List<WordCardItem> mSortList;

        //字词卡内容
        private List<CardItemData> mWordcardList;

        //已有字词卡
        private List<string> mHasCardList;

        //游戏需要的字词卡
        private List<CardItemData> mCardData4Game;

        //新的字词卡id
        private List<string> mNewWordCardList;

        //已经解锁的新卡id
        private List<string> mCurreTypeWordCardList;

        /// <summary>
        /// Blocks a second entry while the game is loading; OnOpen resets it.
        /// </summary>
        private bool misEntergame = false;

        protected override void Init()
        {
            base.Init();

            // Cached so ScaleItems can read the slider width each frame.
            mRect = m_ScrollView.transform as RectTransform;

            m_NextCard.onClick.AddListener(OnNextCard);

            m_EnterWordCardGame.onClick.AddListener(OnEnterWordCardGame);
            mModulesDatam = ApplicationExtensions.GetDataProxy<ProxyModulesData>(Consts.PROXY_MODULES_DATA);
        }

        /// <summary>
        /// arg must be a UIWordCardArg with cardInfoRes set; otherwise the cast yields null and
        /// reading its card list throws.
        /// </summary>
        protected override void OnOpen(object sender=null,IUIEventArg arg=null)
        {
            base.OnOpen(sender, arg);

            mHasCardList = mModulesDatam.GetWordCardIdList();
            mNewWordCardList = mModulesDatam.GetNewContentData("WordCard");
            // A fresh list per opening, so only cards seen during this visit are reported when the
            // page closes.
            mCurreTypeWordCardList = new List<string>();

            m_BackgroundEffect.StartEffect();
            UIWordCardArg wordCardArg = arg as UIWordCardArg;

            mSortList = new List<WordCardItem>();
            mItems = new ISlideUnit[m_Count];

            // The cards are copied into a new list, so clearing mWordcardList in OnClose leaves
            // the resource's own list untouched.
            mWordcardList = new List<CardItemData>(wordCardArg.cardInfoRes.classifyList.ToArray());
            mTypeID = wordCardArg.typeID;
            OnCreateCardData();

            //加载进入游戏的界面
            IOCExtensions.AddNotices(OnEnterGameLoading);

            // Reset here so the game can be entered again after the page is reopened.
            misEntergame = false;
        }

        public void OnCreateCardData() {
            // Unregisters itself from the background effect's completion event, so it cannot run a
            // second time from there.
            m_BackgroundEffect.RemoveCompletionEvent(OnCreateCardData);
            //进入卡片游戏按钮
            m_EnterWordCardGame.gameObject.SetActive(false);
            // Counts cards of this category whose cardWordName is among the owned IDs; count
            // always equals mCardData4Game.Count.
            int count = 0;
            mCardData4Game = new List<CardItemData>();
            for (int i = 0; i < mWordcardList.Count; i++)
            {
                if (mHasCardList.Contains(mWordcardList[i].cardWordName))
                {
                    count++;
                    mCardData4Game.Add(mWordcardList[i]);
                }
            }

            // At least 6 owned cards show the entry button; with 5 it stays hidden.
            // OnEnterWordCardGame checks the same threshold again.
            if (count >= 6)
            {
                m_EnterWordCardGame.gameObject.SetActive(true);
            }

            for (int i = 0; i < m_Count; i++)
            {
                CreateSlideUnitItem(i);
                //初始化内容
                if (m_IsLoop)
                {
                    mSortList[i].ItemDataIndex = i;
                    mSortList[i].UpdateContent(mWordcardList[i]);
                }
                else
                {
                    // Units below index 2 get a negative index and keep no content.
                    mSortList[i].ItemDataIndex = i-2;
                    if (i-2>=0)
                    {
                        mSortList[i].UpdateContent(mWordcardList[i-2]);
                    }
                }
            }

            //绑定事件
            m_ScrollView.onBeginSlide += OnBeginDrag;
            // Connects slider motion to ScaleItems, a change of centred unit to OnChange, and unit
            // recycling to UpdateState.
            m_ScrollView.onSliding += ScaleItems;
            m_ScrollView.onChange += OnChange;
            m_ScrollView.onStop += OnStop;
            m_ScrollView.onUnitChange += UpdateState;

            //绑定初始化 初始化为播放背包界面恢复时的效果
            
            m_ScrollView.InitSlider(ref mItems, mWordcardList.ToArray(), m_IsLoop);

            for (int i = 0; i < m_Count; i++)
            {
                WordCardItem wc = mSortList[i];
                // Each unit is lifted 750 above where InitSlider placed it, then animated back
                // down to y = 0 at the same x, which RecordPoint keeps.
                wc.transform.localPosition = new Vector2(wc.transform.localPosition.x, wc.transform.localPosition.y + 750);
                Vector2 srcPoint = wc.transform.localPosition;
                Vector2 detPoint = new Vector2(srcPoint.x, 0);
                wc.RecordPoint = detPoint.x;
                float duration = 0.25f;
                // Units 0 and 4 take 0.35 seconds, 1 and 3 take 0.4 seconds, and unit 2 or any
                // beyond 4 take 0.25 seconds, so unit 2 lands first.
                if (i == 0 || i == 4)
                {
                    duration = 0.35f;
                }
                else if (i == 1 || i == 3)
                {
                    duration = 0.4f;
                }
                mSortList[i].InitEffectPlay(srcPoint, detPoint, duration);
                wc.Visible(true);
            }
            m_EnterWordcardEffect.StartEffect();
        }

        #region 创建item

        private void CreateSlideUnitItem(int index)
        {
            // Each unit is a new instance of the template cast to WordCardItem, named after its
            // index and hidden until the drop-in effect shows it.
            WordCardItem item = Instantiate(m_Template) as WordCardItem;
            item.Init();
            mSortList.Add(item);
            item.name = index.ToString();
            // mItems and mSortList hold the same units in creation order; InitSlider receives
            // mItems by ref.
            mItems[index] = item;
            item.Visible(false);
        }

        #endregion

        #region 广播绑定

        //进入卡片游戏按钮
        private void OnEnterWordCardGame() {
            if (misEntergame) {
                return;
            }
            ProxyModulesData proxyData = ApplicationExtensions.GetDataProxy<ProxyModulesData>(Consts.PROXY_MODULES_DATA);
            // Entry still requires 6 owned cards, matching the button's visibility rule.
            if (mCardData4Game.Count >= 6)
            {
                List<string> games = new List<string>();
                for (int i = 0; i < mCardData4Game.Count; i++)
                {
                    games.Add(mCardData4Game[i].cardWordName);
                }

                // Stores the owned card names for this type in the proxy before any game assets
                // load.
                proxyData.SetWordCardGameInfo(mTypeID, ref games);
                misEntergame = true;
                Singletons<AllLettersData>.Instance.Init();
                var keyValue = new KeyValueList<int, bool>();
                // The key 400002, set to true, is the only entry passed to InstanceGamePrefab.
                keyValue.Put(400002, true);
                NormalLoadingWidget.Loading();
                // The steps run in a chain: prefabs are instanced, then the callback loads the
                // "ui_game_ui_component_widget" bundle, and once that loads InstanceGame runs with
                // GameReadyFinish. The loading widget stays up until GameReadyFinish calls Loaded.
                Singletons<GameInstanceManager>.Instance.InstanceGamePrefab(keyValue, Vector3.zero, () => {
                    CreatAssetUpdate(null, "ui_game_ui_component_widget", (obj) =>
                    {
                        Singletons<GameInstanceManager>.Instance.InstanceGame(m_CardGameReadyNoticeName, false, m_CardGameCreateDelayTime, GameReadyFinish, false);
                    });
                }, true);
               
            }
        }

        /// <summary>
        /// With no loader given, a new auto-releasing one is made. onLoaded is subscribed before
        /// AddABUpdate so that the load completion reaches it.
        /// </summary>
        void CreatAssetUpdate(SimpleLoader loader, string loadKey, System.Action<SimpleLoader> onLoaded = null) {
            if (loader == null)
            {
                loader = new SimpleLoader();
                loader.IsAutoRelease = true;
            }

            string abpath, resname;
            CreateNamesForUpdate(loadKey, out abpath, out resname);
            loader.OnLoaded += onLoaded;
            loader.AddABUpdate(abpath, resname, true, true);
        }

        /// <summary>
        /// Both names come from the same key: the bundle through Consts.GetUIABName and the
        /// resource through Consts.TailWithDotAB.
        /// </summary>
        private void CreateNamesForUpdate( string key, out string abName, out string dynamicLoadName)
        {
            abName = Consts.GetUIABName(key, true);
            dynamicLoadName = Consts.TailWithDotAB(key);
        }


        private void GameReadyFinish() {
            NormalLoadingWidget.Loaded();
            // Dispatches the loading notice that OnEnterGameLoading, added in OnOpen, handles.
            NoticeManagerExtensions.Dispatch(Consts.NOTICE_WORD_CARD_GAME_LOADING, false);
        }

        /// <summary>
        /// Hides the main page view, marks the home page and this page for release, and only then
        /// calls EnterGame.
        /// </summary>
        [RegisterNotification(Consts.NOTICE_WORD_CARD_GAME_LOADING, true, 4, false)]
        private void OnEnterGameLoading(ref INotice param) {
            IUIAgent wordCardTableAgent = FinessECS.GetUIAgent<PartsUIAgent>("MainestPage", "UISystem");
            wordCardTableAgent.IsViewVisible =false;
            wordCardTableAgent.Vaild = true;

            IUIAgent homepageAgent =  FinessECS.GetUIAgent<PartsUIAgent>("WordHomeCardPage");
            homepageAgent.WillRelease = true;
            homepageAgent.Vaild = true;

            IUIAgent tabelpageAgent =  FinessECS.GetUIAgent<PartsUIAgent>("WordCardTablePage");
            tabelpageAgent.WillRelease = true;
            tabelpageAgent.Vaild = true;

            Singletons<GameInstanceManager>.Instance.EnterGame();
        }

        #endregion

        /// <summary>
        /// Left empty, so the NextCard button does nothing.
        /// </summary>
        private void OnNextCard() {

        }

        #region 滑动器事件
        //销毁时重置
        private void UpdateState(ISlideUnit arg0, ISlideData arg1)
        {
            //滑动器加载打破循环之前的回调
            if (arg1 == null)
            {
                (arg0 as WordCardItem).SetBackGroundColor(Color.gray);
                (arg0 as WordCardItem).UpdateContent(null);
                // A null data marks a slot with no card; the unit stays grey and empty and its
                // ItemDataIndex is not touched. Otherwise the index comes from IndexOf, which
                // compares by reference because CardItemData does not override Equals, and is -1
                // for a card not in mWordcardList.
                Debug.Log("@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@@");
                Debug.Log("arg1 == null");
                return;
            }
            (arg0 as WordCardItem).ItemDataIndex = mWordcardList.IndexOf(arg1 as CardItemData);
            (arg0 as WordCardItem).UpdateContent(arg1 as CardItemData);
        }

        /// <summary>
        /// index points into mSortList; audio plays only when that unit's cardName is owned.
        /// </summary>
        private void OnChange(int index)
        {
            Debug.Log("#################################################");
            Debug.Log("cardName : "+ mSortList[index].cardName);
            //卡片播放语音
            if (mHasCardList.Contains(mSortList[index].cardName))
            {
                mSortList[index].PlayGameAudio();
            }
            else
            {
                Debug.Log("word card is locked !");
            }
        }

        void OnBeginDrag(ISlideUnit[] items)
        {

        }

        void OnStop()
        {
        }

        /// <summary>
        /// scaleEvalute maps x from -width/2 to width/2 onto 0 to 1; for example, width 1000 and x
        /// 250 give (500 + 250) / 1000 = 0.75. After the branch, every item's scale is set again to
        /// the curve value times 1.2, so that is the scale each item keeps.
        /// </summary>
        void ScaleItems(ISlideUnit[] items)
        {
            float width = mRect.rect.width;
            for (int i = 0; i < items.Length; i++)
            {
                WordCardItem item = items[i] as WordCardItem;
                float scaleEvalute = ((width / 2) + item.Position2D.x) / width;
                if (scaleEvalute > 0 && scaleEvalute < 1)
                {
                    item.ItemScale = m_Curve.Evaluate(scaleEvalute) * Vector3.one;

                    // A card counts as centred when |x| < UnitSpace minus half its width; for
                    // example, UnitSpace 300 and width 200 give |x| < 200. The centred card is
                    // drawn on top and unmasked only if it is owned.
                    if (Mathf.Abs(item.Position2D.x) < m_ScrollView.UnitSpace - (item.Size.x / 2))
                    {
                        item.transform.SetAsLastSibling();
                        //字词卡不能使用
                        if (mHasCardList.Contains(item.cardName))
                        {
                            item.MaskGround.Visible(false);
                            item.lockIcon.gameObject.SetActive(false);
                        }
                        else
                        {
                            item.MaskGround.Visible(true);
                            item.lockIcon.gameObject.SetActive(true);
                        }

                        if (mNewWordCardList.Contains(item.cardName))
                        {
                            item.newIcon.gameObject.SetActive(true);
                            mCurreTypeWordCardList.Add(item.cardName);
                        }
                        else
                        {
                            item.newIcon.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        // Cards off centre are always masked, and the lock shows for those not
                        // owned.
                        item.MaskGround.Visible(true);
                        if (mHasCardList.Contains(item.cardName))
                        {
                            item.lockIcon.gameObject.SetActive(false);
                        }
                        else
                        {
                            item.lockIcon.gameObject.SetActive(true);
                        }
                        if (mNewWordCardList.Contains(item.cardName))
                        {
                            item.newIcon.gameObject.SetActive(true);
                            mCurreTypeWordCardList.Add(item.cardName);
                        }
                        else
                        {
                            item.newIcon.gameObject.SetActive(false);
                        }
                    }
                }
                item.ItemScale = m_Curve.Evaluate(scaleEvalute) * new Vector3(1.2f, 1.2f, 1.2f);
            }
        }
        #endregion

        protected override void OnClose(object sender=null,IUIEventArg arg = null)
        {
            // Reports the new card IDs seen during this visit, duplicates included, to the proxy.
            mModulesDatam.RemoveOldWordCardData(mCurreTypeWordCardList);
            m_EndEnterWordcardEffect.StartEffect();
            // Destroys the m_Count units built in OnCreateCardData, so mSortList must still hold
            // them at this point.
            for (int i = 0; i < m_Count; i++)
            {
                Destroy(mSortList[i].transform.gameObject);
            }
            mSortList.Clear();
            mItems.Clean();
            mWordcardList.Clear();
            // Removes the notice handler added in OnOpen, so a closed page no longer reacts to the
            // game-loading notice.
            IOCExtensions.RemoveNotices(OnEnterGameLoading);
            IUIAgent homepageAgent = FinessECS.GetUIAgent<PartsUIAgent>("WordHomeCardPage");
            // Reopens the home page, then marks this page for release.
            homepageAgent.IsOpen = true;
            homepageAgent.Vaild = true;

            IUIAgent tabelpageAgent = FinessECS.GetUIAgent<PartsUIAgent>("WordCardTablePage");
            tabelpageAgent.WillRelease = true;
            tabelpageAgent.Vaild = true;
        }

        public override UIShowMode PanelShowMode
        {
            get
            {
                return UIShowMode.PopUp;
            }
        }
    }
}
