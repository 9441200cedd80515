/*
 * Runs one picture-book card in a scrolling list and opens that book when it is tapped. Init must
 * run first: it caches the RectTransform that Position2D, Size and the indexer read, and it
 * prepares the effects and animation helpers. UpdateData refreshes the card's index, lock state,
 * cover sprites and stars. It also attaches OnPicClick to the card's own button. Tapping a locked
 * card opens the purchase view. Tapping an unlocked one loads its bundle, and PicResLoaded then
 * fills the shared header data, announces the opening and plays the click animation. A later
 * click-item notice resets the card. Stars come from a PlayerPrefs score scaled against
 * starCountFromCSV.
 */
using DG.Tweening;
using Jalnera.Framework.Managers;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Loaders;
using Jalnera.Applications.SDK;
using System;
using Jalnera.Framework.Interfaces;
using Jalnera.Game;

public class PicbookItem : MonoBehaviour
{
    public int bookIndex = 1;
    public int bookType = 1;

    public const int LOW = 6;
    public const int HIGH = 12;

    public SkeletonGraphic m_BgSkeleton;
    public bool IsClick { get; set; }
    public bool Visable { get; set; }
    public float RecordPoint { get; set; }
    public Transform Parent { get; set; }

    public UnityEngine.UI.Image WhitePic
    {
        get { return m_WhitePic; }
    }

    public UnityEngine.UI.Button SelfBtn
    {
        get { return m_selfBtn; }
    }

    public Vector3 ItemScale { get => transform.localScale; set => transform.localScale = value; }
    public Vector2 Position2D { get => mRectTrans.anchoredPosition; set => mRectTrans.anchoredPosition = value; }
    /// <summary>
    /// Write-only: copies the flag onto every graphic in mGraphics when that array is present;
    /// otherwise nothing happens.
    /// </summary>
    public bool CanRaycast { set { if (mGraphics != null) { for (int i = 0; i < mGraphics.Length; i++) mGraphics[i].raycastTarget = value; } } }

    /// <summary>
    /// Reads or writes one axis of anchoredPosition. Vector2 is a struct returned by value, so the
    /// setter copies it, changes one component and writes the whole vector back.
    /// </summary>
    public float this[bool isVertical]
    {
        get { return isVertical ? Position2D.y : Position2D.x; }
        set
        {
            var temp = Position2D;
            if (isVertical)
                temp.y = value;
            else
                temp.x = value;
            Position2D = temp;
        }
    }

    public Vector2 Size { get { return mRectTrans.rect.size; } }

    public bool IsUnLock
    {
        get; private set;
    }

    [SerializeField] private PicbookItemAnimation m_ItemAnimation;
    [SerializeField] private PicbookItemDataShower m_PicbookItemDataShower;
    [SerializeField] private Image m_WhitePic;
    [SerializeField] private Button m_selfBtn;

    [SerializeField] private Button m_BuyBtn;
    [SerializeField] Image[] m_HightStar;
    [SerializeField] private Jalnera.Game.UIEffectGroup m_Effects;

    private RectTransform mRectTrans;
    private MaskableGraphic[] mGraphics;

    public bool isSliderSave;
    public void Init(Transform parent, bool isSelectFristOpen)
    {
        m_Effects.Init();
        m_ItemAnimation.Init();
        mRectTrans = transform as RectTransform;
        transform.SetParent(parent);
        gameObject.SetActive(true);
        PlayBgAnimation();
        // Places the card 2000 world units to the right when the first book is selected on
        // opening.
        if (isSelectFristOpen)
            transform.position = Vector3.right * 2000;
        m_selfBtn.interactable = false;

        m_BuyBtn.onClick.AddListener(OnBuyClick);
        // This listener stays for the card's lifetime and is removed in OnDestroy.
        NoticeManagerExtensions.AddNotice(Consts.NOTICE_UPDATE_PICBOOKE_SCORE, OnFlushPicBookScore);
    }

    /// <summary>
    /// Runs for the click-item notice, which is registered only after this card finished loading in
    /// PicResLoaded, so only an opened card resets.
    /// </summary>
    void OnMainPageOpen(ref INotice param)
    {
        ResetItem();
    }

    /// <summary>
    /// Unregisters both notices this card may hold and disposes the animation and data helpers
    /// through Utils.Reclaim.
    /// </summary>
    private void OnDestroy()
    {
        if (m_Effects != null) m_Effects.Clean();
        if (m_selfBtn != null)
        {
            m_selfBtn.onClick.RemoveAllListeners();
        }
        m_BuyBtn.onClick.RemoveAllListeners();
        NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_GAME_PICBOOK_CLICK_PICITEM, OnMainPageOpen);
        NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_UPDATE_PICBOOKE_SCORE, OnFlushPicBookScore);
        Utils.Reclaim(m_ItemAnimation);
        Utils.Reclaim(m_PicbookItemDataShower);
        m_Effects = null;
        m_WhitePic = null;
        m_selfBtn = null;
        mRectTrans = null;
        Parent = null;
    }

    /// <summary>
    /// Blocks repeated taps while the bundle loads or the book is open; only ResetItem clears it.
    /// </summary>
    bool mIsClickm;
    public void OnPicClick()
    {
        if (mIsClickm) return;

        if (!IsUnLock)
        {
            OnBuyClick();
            return;
        }


        mIsClickm = true;
        Debug.Log("当前点击的绘本: " + bookIndex);
        NormalLoadingWidget.Loading();
        Singletons<PicturebookData>.Instance.LoadABRes(bookIndex, PicResLoaded);
    }

    /// <summary>
    /// Continues only while the shared static currentItem is null. It unsubscribes itself from the
    /// loader so one load calls back once, and it ends the loading widget started in OnPicClick.
    /// </summary>
    private void PicResLoaded(SimpleLoader loader)
    {
        if (currentItem != null) return;
        currentItem = null;
        loader.OnLoaded -= PicResLoaded;
        NormalLoadingWidget.Loaded();
        NoticeManagerExtensions.AddNotice(Consts.NOTICE_GAME_PICBOOK_CLICK_PICITEM, OnMainPageOpen);
        PicBookHeaderdata headerdata = ApplicationExtensions.GetDataProxy<ProxyModulesData>(Consts.PROXY_MODULES_DATA).SetPicbookData(bookIndex);
        headerdata.spriteFristPage = m_PicbookItemDataShower.GetTopImage();
        headerdata.increaseCount = increaseCount;
        NoticeManagerExtensions.Dispatch(Consts.NOTICE_GAME_PICBOOK_OPEN_FINISH, false);
        // Moves the parent to the end of its siblings so the enlarging card draws above the
        // others.
        transform.parent.SetAsLastSibling();
        m_ItemAnimation.PlayClickAnimation(OnAnimationFinish);
    }
    /// <summary>
    /// Logs an analytics event and opens the purchase suggestion page; locked cards in OnPicClick
    /// also land here.
    /// </summary>
    private void OnBuyClick()
    {
        Singletons<SDKManager>.Instance.GetSDK<ITalkingDataSDK>().OnEvent("从绘本跳转购买课时", null);
        ViewLoader.CheckUpdateAndOpenView("ui_suggest_buy_page", "SuggestBuyPage", null, true, null);
    }
    /// <summary>
    /// Static, so one value is shared by every card.
    /// </summary>
    public static PicbookItem currentItem;
    /// <summary>
    /// Callback of the click animation; it runs after the tween ends, or at once if the animation
    /// helper lacks references.
    /// </summary>
    public void OnAnimationFinish()
    {
        Debug.Log(" Item OnAnimationFinish");
        NoticeManagerExtensions.Dispatch(Consts.NOTICE_GAME_SWITCH_PICBOOK, false);
    }
    /// <summary>
    /// Reverses OnPicClick's effects: allows clicks again, animates back to the list layout and
    /// drops the reset notice, so only a later load registers it again.
    /// </summary>
    public void ResetItem()
    {
        mIsClickm = false;
        m_ItemAnimation.PlayResetAnimation();
        NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_GAME_PICBOOK_CLICK_PICITEM, OnMainPageOpen);
        Singletons<Tester>.Instance.Log(-1, "Item Reset ");
        currentItem = null;
    }
    /// <summary>
    /// Starts the "EnterView" effect and gives the caller's callback to a FramesTimer.
    /// </summary>
    public void EnterView(Action onFrametimerOver)
    {
        m_Effects.StartEffect("EnterView", null);
        var ft = new FramesTimer(0.1f, 1, false);
        ft.Start(onFrametimerOver, null, 1f);
    }

    public void PlayBgAnimation()
    {
        m_BgSkeleton.AnimationState.SetAnimation(0, "dianji", true);
    }

    // True until the first data has computed the stars.
    bool mIsDataChanged = true;
    public void UpdateData(PicbookItemRes _itemRes)
    {
        // Stars are recalculated on the first data and when the book index changes; notice 3211
        // covers score changes for the same book.
        mIsDataChanged |= bookIndex != _itemRes.bookIndex;
        this.bookIndex = _itemRes.bookIndex;
        this.increaseCount = _itemRes.increaseCount;
        IsUnLock = _itemRes.isUnLock;
        starCountFromCSV = _itemRes.starCountFormCSV;

        if (mIsDataChanged)
        {
            mIsDataChanged = false;
            UpdateStarCount();
        }
        m_PicbookItemDataShower.UpDateDatas(ref _itemRes);
        // The OnPicClick listener is removed before it is added, so reusing an item keeps one.
        m_selfBtn.onClick.RemoveListener(OnPicClick);
        m_selfBtn.onClick.AddListener(OnPicClick);

        if (_itemRes.isUnLock)
        {
            m_PicbookItemDataShower.HideLockMask();
            return;
        }

        m_PicbookItemDataShower.ShowLockMask();
    }
    private void UpdateSelfBtnClickHandler(UnityEngine.Events.UnityAction handler = null)
    {
        if (m_selfBtn != null)
        {
            m_selfBtn.onClick.RemoveAllListeners();
            m_selfBtn.onClick.AddListener(handler);
        }
    }

    private void OnFlushPicBookScore(ref INotice param)
    {
        UpdateStarCount();
    }
    /// <summary>
    /// Cached by the property below so the proxy is looked up on first use only.
    /// </summary>
    private ProfileProxy mProfileProxy;
    private ProfileProxy ProfileProxy
    {
        get
        {
            if (mProfileProxy == null)
            {
                mProfileProxy = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
            }
            return mProfileProxy;
        }
    }
    /// <summary>
    /// Maximum score for the book. ScoreRule divides by it, so it must be set before stars are
    /// computed.
    /// </summary>
    [HideInInspector]
    public int starCountFromCSV = 0;
    void UpdateStarCount()
    {
        // The key is ChildID followed by the book index. A missing key yields 0, which hides every
        // star.
        int score = PlayerPrefs.GetInt(ProfileProxy.ChildID + bookIndex.ToString());//得到总分
        Singletons<Tester>.Instance.Log(-1, "warning: 绘本单元：现在绘本评分：" + bookIndex.ToString() + "  ... 分数： " + score.ToString());
        ScoreRule(ref score, ref starCountFromCSV);
        int starTotal = m_HightStar.Length;
        ShowStar(starTotal, score);
    }

    /// <summary>
    /// Turns a raw score into 0–3 stars by tenths of maxScore. With max 50: 45 → 9 → 3 stars, 30 →
    /// 6 → 2, 15 → 3 → 1. A tenth of exactly 8 or more gives 3 stars, 4–7 give 2, below 4 gives 1.
    /// A score of 0 returns unchanged, so no star shows.
    /// </summary>
    void ScoreRule(ref int score, ref int maxScore)
    {
        if (score == 0)
        {
            return;
        }

        score = (int)((float)score / maxScore *10);

        if (score > 7)
        {
            score = 3;
        }
        else if(score<4)
        {
            score = 1;
        }
        else
        {
            score = 2;
        }
    }

    /// <summary>
    /// Turns stars on up to score and hides the rest; a score of 0 or less hides them all.
    /// </summary>
    public void ShowStar(int starTotal, int score)
    {
        // starTotal must not exceed m_HightStar.Length; UpdateStarCount passes exactly that
        // length.
        for (int i = 0; i < starTotal; i++)
        {
            m_HightStar[i].Visible(i < score);
        }
    }

    /// <summary>
    /// Taken from the item data in UpdateData and handed to the header data when the book opens.
    /// </summary>
    public int increaseCount;
    public void UpdateState(int index, bool isPositive)
    {

    }

    public void Init()
    {
    }
}
