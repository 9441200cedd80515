/*
 * Builds a swipeable, looping carousel from an array of ICarouselData. InitCarouselItemCollections
 * must run first. It wraps the view in a generated masked touch area, creates one CarouselItem per
 * data entry (plus progress icons when there are two or more), and lays them out in a row or
 * column at cellSize plus spacing. Each Update after that reads a single touch to detect a swipe,
 * moves an edge cell to the opposite end, eases every child toward a snap target over tweenFactor
 * frames, auto-advances on a timer, and works out the current index from one reference child. When
 * the index changes, OnIndexChange rebinds the shared open button and highlights the matching
 * progress icon.
 */
using System;
using System.Collections.Generic;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public class CarouselComponent : UIBehaviour
    {
        /// <summary>
        /// Swipe direction comes only from horizontal finger movement, whatever moveAxisType is.
        /// CheckNextPos acts on LEFT and RIGHT alone.
        /// </summary>
        private enum TouchDir
        {
            NONE,
            LEFT,
            RIGHT,
            UP,
            DOWN
        }

        public const float EP = 1e-6f;

        /// <summary>
        /// Sampled once per snap-tween step at the absolute game time (Time.time), not at the
        /// tween's progress. The value scales that step's share of the total snap offset.
        /// </summary>
        public AnimationCurve m_TweenCurve;//补位曲线

        [SerializeField]
        private Button m_OpenOneItemBtn;

        [SerializeField]
        [Range(1, 500)]
        public int tweenFactor = 150;//补位步数

        /// <summary>
        /// Screen position where the current touch began. OnTouchStart copies it into mPrePos.
        /// </summary>
        private Vector2 mLastTouchPos = Vector2.zero;
        private Vector2 mCurrentTouchPos = Vector2.zero;
        private bool mContentCheckCache = true;
        /// <summary>
        /// x holds the top edge and y the bottom edge, in world units. GetViewportBorder recomputes
        /// both each frame, and mLeftAndRightBorder is filled the same way with left in x and right
        /// in y.
        /// </summary>
        private Vector2 mUpAndDownBorder = Vector2.zero;
        private Vector2 mLeftAndRightBorder = Vector2.zero;

        public bool autoLoop; //是否自动播放
        public float loopSpaceTime = 1f; //自动参数时间间隔
        /// <summary>
        /// UpdateLooping adds this enum's integer value to the current index, so the value itself
        /// is the step size and sign of each automatic advance.
        /// </summary>
        public LoopDirType loopDirType = LoopDirType.LeftOrDown; //播放方向
        public bool drag;//是否可拖动

        /// <summary>
        /// Seconds of Moved-phase touch time that must build up between two direction and distance
        /// samples.
        /// </summary>
        public float offsetTime = 0.01f;

        public bool haveProcessIcon;//是否有轮播图进度图标
        public bool useCarouselTemplates;//是否使用模版
        /// <summary>
        /// Overwritten with the template's Size when items are created, so an inspector value only
        /// matters before initialization.
        /// </summary>
        public Vector2 cellSize;//
        public Vector2 spacing = Vector2.zero;
        public AxisType moveAxisType;

        [SerializeField]
        private RectTransform m_ViewRectTran;//
        [SerializeField]
        private CarouselItem m_CarouselTemplates = null;//
        [SerializeField]
        private CarouselProcessInfo m_CarouselProcessInfo;
        [SerializeField]
        private List<CarouselItem> m_CarouselItemCollections;//
        /// <summary>
        /// BeforeCarouselItemCollectionsInit appends to this delegate, and
        /// RefreshChangeIndexCallback clears and rebuilds it, which drops any handler added from
        /// outside.
        /// </summary>
        [HideInInspector]
        public Action<int> OnIndexChange;

        private Vector2 mTouchiDelta = Vector2.zero;
        private TouchDir mTouchDir = TouchDir.NONE;
        
        private float mTimer;//计时器
        /// <summary>
        /// Distance in screen units from the touch start to the latest sample. Above 1 at release,
        /// it triggers a snap to the neighbour; below 0.05, item buttons stay clickable.
        /// </summary>
        private float mMagnitude = 0;//两点距离
        
        private bool mInitFinish = false;//初始化完成
        private bool mIsDestroy = false;//组件被销毁
        private bool mDragging = false;//拖动中
        /// <summary>
        /// Set while a snap tween runs. MoveToIndex ignores requests and UpdateLooping pauses while
        /// it is set; ResizeChildren and OnTouchEnd clear it.
        /// </summary>
        private bool mIsNormalizing = false;//正称播放中
        private bool mIsDataRefreshing = false;//数据刷新中..
        /// <summary>
        /// Set when there are zero or one data entries. Update then returns early, so the carousel
        /// neither scrolls nor loops.
        /// </summary>
        private bool mIsForbbidenItem = false;//禁止item增加/删除item，item只有一个
        private bool mIsUpdateComponent = false;//是否更新轮播图
        /// <summary>
        /// Remembers whether auto-play was on when a touch began, so OnTouchEnd turns it back on
        /// only in that case.
        /// </summary>
        private bool mResumeLoopOnTouchEnd = false;//触摸结束时恢复自动播放

        private int mCurrentStep = 0;//当前步数
        /// <summary>
        /// Derived every frame by UpdateIndex from mHeader's position, so assigning it directly
        /// lasts only until the next Update.
        /// </summary>
        private int mIndex = 0;//标志
        private int mPreIndex = 0;//前一个index
        private float mCurrTimeDelta = 0;//当前时间
        
        /// <summary>
        /// Touch start position. Every later swipe delta is measured from this point, not from the
        /// previous sample.
        /// </summary>
        private Vector2 mPrePos;//坐标
        /// <summary>
        /// Total snap offset set by MoveToIndex. It stays constant during a tween, and each step
        /// moves the children by a fraction of its negation.
        /// </summary>
        private Vector2 mCurrentPos;//坐标

        /// <summary>
        /// A fixed reference to the child that was first at layout time. LoopCell reorders siblings
        /// but this reference keeps the same transform, and UpdateIndex reads its offset from the
        /// origin.
        /// </summary>
        private RectTransform mHeader;//当前首位

        private List<Image> mProcessIcon;//轮播图当前进度icon
        private RectTransform mTouchArea;//点击区域
        private Mask mTouchAreaMask;//点击区域

        private ICarouselData[] datas;

        /// <summary>
        /// GetWorldCorners fills bottom-left, top-left, top-right, bottom-right in that order. This
        /// property and the three below each allocate a new array per call and read one coordinate
        /// from it.
        /// </summary>
        private float ViewRectXMin
        {
            get
            {
                Vector3[] result = new Vector3[4];
                m_ViewRectTran.GetWorldCorners(result);
                return result[0].x;
            }
        }

        private float ViewRectXMax
        {
            get
            {
                Vector3[] result = new Vector3[4];
                m_ViewRectTran.GetWorldCorners(result);
                return result[3].x;
            }
        }

        private float ViewRectYMin
        {
            get
            {
                Vector3[] result = new Vector3[4];
                m_ViewRectTran.GetWorldCorners(result);
                return result[0].y;
            }
        }

        private float ViewRectYMax
        {
            get
            {
                Vector3[] result = new Vector3[4];
                m_ViewRectTran.GetWorldCorners(result);
                return result[2].y;
            }
        }

        public int CurrentIndex
        {
            get => mIndex;
            private set => mIndex = value;
        }

        /// <summary>
        /// cell count
        /// </summary>
        public int CellCount
        {
            // Counts every child of the view, not only carousel items, and falls back to this
            // object's own RectTransform when the view is unassigned.
            get
            {
                if (m_ViewRectTran == null)
                {
                    m_ViewRectTran = GetComponent<RectTransform>();
                }

                return m_ViewRectTran.childCount;
            }
        }

        /// <summary>
        /// Has no effect until CreateTouchArea has created the mask.
        /// </summary>
        public void SetMaskVisable(bool value)
        {
            if (mTouchAreaMask != null)
            {
                mTouchAreaMask.enabled = value;
            }
        }

        /// <summary>
        /// m_OpenOneItemBtn must be assigned in the inspector, because it is dereferenced here
        /// without a check.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            // Overrides the serialized drag value, so dragging is always on when the component
            // wakes.
            drag = true ;//默认是可以拖动的！
            // Clears any listeners wired in the scene; OnChangeIndex later binds the open action
            // for the current item.
            m_OpenOneItemBtn.onClick.RemoveAllListeners();
            
            if (!useCarouselTemplates)
            {
                Singletons<Tester>.Instance.Log(-1, $"warning: 轮播图组件：请使用正确的初始化方式 初始化该组件");
            }
        }

        /// <summary>
        /// Marks the component destroyed before anything else, so Update, ResizeChildren, AddChild
        /// and OnChangeIndex all return early from here on.
        /// </summary>
        protected override void OnDestroy()
        {
            mIsDestroy = true;
            mInitFinish = false;
            mIsForbbidenItem = false;
            base.OnDestroy();
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_CLOSE_CAROUSEL,
                OnCloseOneCarouselItem);
            m_TweenCurve = null;
            OnIndexChange = null;
            mHeader = null;
            m_ViewRectTran = null;
            if (m_OpenOneItemBtn != null)
            {
                m_OpenOneItemBtn.onClick.RemoveAllListeners();
                m_OpenOneItemBtn = null;
            }
            Utils.Reclaim(ref datas, true, true);
            Utils.Reclaim(m_CarouselProcessInfo);
            Utils.Reclaim(ref m_CarouselItemCollections, true, true);
            Utils.Reclaim(ref mProcessIcon, true, true);
        }

        protected override void OnEnable()
        {
            NoticeManagerExtensions.AddNotice(Consts.NOTICE_CLOSE_CAROUSEL,
                OnCloseOneCarouselItem);
        }

        /// <summary>
        /// Stops listening for close notices while inactive and puts every child back on its grid
        /// slot, which also clears any snap in progress.
        /// </summary>
        protected override void OnDisable()
        {
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_CLOSE_CAROUSEL,
                OnCloseOneCarouselItem);
            ResizeChildren();
        }

        /// <summary>
        /// Counterpart of CancleAutoPlay: a close notice turns auto-play and dragging back on.
        /// </summary>
        void OnCloseOneCarouselItem(ref INotice param)
        {
            SetAutoPlay();
        }

        /// <summary>
        /// Hooked to an item's OnOpen. Clearing the resume flag keeps a touch release from
        /// restarting auto-play while that item is open.
        /// </summary>
        private void CancleAutoPlay()
        {
            mResumeLoopOnTouchEnd = false;
            autoLoop = false;
            drag = false ;
        }

        private void SetAutoPlay()
        {
            autoLoop = true;
            drag = true;

        }
        /// <summary>
        /// 初始化轮播图items
        /// </summary>
        public void InitCarouselItemCollections(ICarouselData[] _datas)
        {
            // The touch area is built first because it reads the view's current rect size and then
            // reparents the view under itself. Calling this method again builds another touch
            // area.
            CreateTouchArea();
            datas = _datas;
            
            if (useCarouselTemplates)
            {
                if (m_CarouselTemplates != null)
                {
                    int maxCount = _datas.Length;
                    // Empty data returns before BeforeCarouselItemCollectionsInit, so mInitFinish
                    // stays false and Update does nothing.
                    if (maxCount <= 0)
                    {
                        Singletons<Tester>.Instance.Log(-1, $"error: 轮播图，数据长度为0");
                        mIsForbbidenItem = true;
                        return;
                    }

                    // A single item gets no progress icons, and mProcessIcon stays null.
                    // mIsForbbidenItem keeps Update from scrolling it.
                    if (maxCount == 1)//启用模版
                    {
                        m_CarouselItemCollections = new List<CarouselItem>(maxCount);
                        InitCarouselItemByTemplate(maxCount, ref _datas);
                        mIsForbbidenItem = true;
                    }
                    else
                    {
                        m_CarouselItemCollections = new List<CarouselItem>(maxCount);
                        mProcessIcon = new List<Image>(maxCount);
                        InitCarouselItemByTemplate(maxCount, ref _datas);
                        InitCarouselProcess(maxCount);
                        mIsForbbidenItem = false;
                    }
                    
                    // Runs only on the template path; both branches above must have filled
                    // m_CarouselItemCollections first.
                    BeforeCarouselItemCollectionsInit();
                    return;
                }
                
                
            }

            // Reached when templates are disabled or the template is missing. Nothing is created
            // and the component stays uninitialized.
            Singletons<Tester>.Instance.Log(-1, $"error: 轮播图无模版，无法使用");
        }

        // 初始化轮播图items预处理
        void BeforeCarouselItemCollectionsInit()
        {
            if (m_ViewRectTran == null)
            {
                m_ViewRectTran = GetComponent<RectTransform>();
            }

            // After InitCarouselItemByTemplate the first child is the item for data index 0.
            mHeader = GetChild(m_ViewRectTran, 0);
            OnIndexChange += OnChangeIndex;
            if (!mIsForbbidenItem)
            {
                OnIndexChange += ChangeProcessIcon;
            }
            // Invoked once right away so the open button and icons match the first item before any
            // movement happens.
            OnIndexChange(0);

            ResizeChildren();
            mInitFinish = true;
        }

      
        /// <summary>
        /// Appends items in data order, so collection index i always matches data index i, which
        /// OnChangeIndex relies on. _datas must hold at least max entries.
        /// </summary>
        private void InitCarouselItemByTemplate(int max, ref ICarouselData[] _datas)
        {
            // The template's Size becomes the layout step for this component.
            cellSize = m_CarouselTemplates.Size;
            for(int i = 0; i < max ; i++){
                var temp = m_CarouselTemplates;
                var instanceGo = GameObject.Instantiate(temp).gameObject;
                var temp2 = instanceGo.GetComponent<CarouselItem>();
                // SetParent keeps the world transform by default, so the scale is reset to one on
                // the next line to undo any inherited scaling.
                instanceGo.transform.SetParent(m_ViewRectTran);
                instanceGo.transform.localScale = Vector3.one;
                temp2.Init();
                temp2.UpdateData(i, _datas[i]);
              
                // The flag is read from the template, not the instance. When it is set, opening
                // any item stops auto-play and dragging, and closing it turns them back on.
                if (m_CarouselTemplates.IsNeedStopCarousel)
                {
                    temp2.OnOpen += CancleAutoPlay;
                    temp2.OnClose += SetAutoPlay;
                }
                
                m_CarouselItemCollections.Add(temp2);
            }
        }

        /// <summary>
        /// Creates one icon per item under the icon parent, all starting with the normal sprite,
        /// then sizes the layout grid to match them.
        /// </summary>
        private void InitCarouselProcess(int max)
        {
            if (m_CarouselProcessInfo == null || !haveProcessIcon)
            {
                Singletons<Tester>.Instance.Log(-1, $"CarouselProcess , no process icon show ");
                return;
            }
            
            var iconParent = m_CarouselProcessInfo.IconRectTran;
            var icon = m_CarouselProcessInfo.IconImageRender;
            var layoutGrid = m_CarouselProcessInfo.IconRectLayoutGroup;
            // Shadows the cellSize field. It ends up as the native size of the last icon created,
            // or zero if no icons were made, and that value becomes the grid's cell size.
            Vector2 cellSize = Vector2.zero;

            if (iconParent != null && icon != null)
            {
                for(int i = 0; i < max; i++)
                {
                    var iconInstance = GameObject.Instantiate(icon);
                    var iconInstanceTransform = iconInstance.transform as RectTransform;
                    iconInstanceTransform.SetParent(iconParent);
                    iconInstanceTransform.localScale = Vector3.one;
                    iconInstance.sprite = m_CarouselProcessInfo.IconNormal;
                    iconInstance.SetNativeSize();
                    // With identical sprites, every icon has the same native size, so the last
                    // one's size stands for all of them.
                    cellSize = iconInstanceTransform.sizeDelta;
                    iconInstance.Visible(true);
                    mProcessIcon.Add(iconInstance);
                }
            }
           

            if (layoutGrid != null)
            {
                layoutGrid.cellSize = cellSize;
                layoutGrid.enabled = true;
            }
        }

        /// <summary>
        /// 动态刷新轮播图数据
        /// </summary>
        public void RefreshCarouselItemData(ICarouselData[] _datas)
        {
            // Only works after a successful InitCarouselItemCollections. The three Log calls above
            // take a condition as their second argument, and the return below uses the same
            // conditions.
            if (m_CarouselItemCollections == null || m_CarouselItemCollections.Count == 0)
            {
                Singletons<Tester>.Instance.Log(-1, $"warning: 要更新数据的轮播图为空，无法更新");
                return;
            }
     
            Singletons<Tester>.Instance.Log(-1, !mInitFinish , $"warning: 未初始化前 不允许刷新轮播图数据");
            Singletons<Tester>.Instance.Log(-1, _datas == null , $"warning: 传递数据为空，不允许刷新");
            Singletons<Tester>.Instance.Log(-1, _datas == null || _datas.Length == 0 , $"warning: 传递数据为0，不允许刷新");

            // Null or empty new data is rejected, so a refresh can never bring the carousel down
            // to zero items.
            if (!mInitFinish || _datas == null || _datas.Length == 0)
            {
                return;
            }

            // Keeps Update inert while the collection is being replaced.
            mIsDataRefreshing = true;
            datas.Clean();
            datas = null;
            datas = _datas;
            
            var dataLenth = datas.Length;
            var collectionCount = m_CarouselItemCollections.Count;
            
            // A different count rebuilds every item and icon. An equal count only rebinds the
            // data, keeping positions and the current index.
            if (dataLenth != collectionCount)
            {
                RefreshCarouselCollections(ref dataLenth);
            }
            else
            {
                RefreshCarouselData(collectionCount, dataLenth);
            }
            
            mIsDataRefreshing = false;
        }
        
        /// <summary>
        /// 刷新数据集合
        /// </summary>
        private void RefreshCarouselCollections(ref int dataLenth)
        {
            // Old items and icons are destroyed immediately so the view's child count and first
            // child reflect only the new items in the steps below.
            DestroyCarouselItemCollection();
            DestroyCarouselProgressCollcetion();
            m_CarouselItemCollections = new List<CarouselItem>(dataLenth);
            mProcessIcon = new List<Image>(dataLenth);
            InitCarouselItemByTemplate(dataLenth, ref datas);
            if (dataLenth == 1)
            {
                mIsForbbidenItem = true;
            }
            else
            {
                mIsForbbidenItem = false;
                InitCarouselProcess(dataLenth);
            }

            if (m_ViewRectTran == null)
            {
                m_ViewRectTran = GetComponent<RectTransform>();
            }

            mHeader = GetChild(m_ViewRectTran, 0);
            // Resets the callbacks and fires index 0, so after a rebuild the button and icons
            // point at the first item again.
            RefreshChangeIndexCallback();
            ResizeChildren();
        }

        /// <summary>
        /// 刷新数据
        /// </summary>
        private void RefreshCarouselData(int collectionCount, int dataLenth)
        {
            // Rebinds item i to data i in place. Its layout and the carousel's current position
            // are left as they were.
            if (collectionCount == dataLenth)
            {
                for (int i = 0; i < collectionCount; i++)
                {
                    var temp = datas[i];
                    m_CarouselItemCollections[i].UpdateData(i, temp);
                }

                return;
            }
            
            Singletons<Tester>.Instance.Log(-1, $"warning: 只刷新数据时 ，数据长度和列表不一致，无法更新");
        }

        /// <summary>
        /// Inserts a masked container between this object and the view: it takes over the view's
        /// visible size and position and clips the items.
        /// </summary>
        void CreateTouchArea()
        {
            var touchObj = new GameObject();
            touchObj.name = "TouchArea";
            mTouchArea = touchObj.AddComponent<RectTransform>();
            mTouchAreaMask = touchObj.AddComponent<Mask>();
            mTouchAreaMask.showMaskGraphic = false;
            touchObj.layer = LayerMask.NameToLayer("UI");

            // Placed at the view's anchored position under the same parent, and made the first
            // sibling so it draws behind the other siblings.
            mTouchArea.SetParent(transform);
            mTouchArea.anchoredPosition = m_ViewRectTran.anchoredPosition;
            mTouchArea.localScale = Vector3.one;
            mTouchArea.SetAsFirstSibling();
            var touchAreaSize = m_ViewRectTran.rect.size;
            mTouchArea.sizeDelta = touchAreaSize;
            // The touch area now holds the visible size and the view is reduced to a 1 by 1
            // sizeDelta. How large the view's rect becomes depends on its anchors.
            m_ViewRectTran.sizeDelta = new Vector2(1, 1);
            var image = touchObj.AddComponent<Image>();
            var maskImage = m_ViewRectTran.GetComponent<Image>();
            // The view's own sprite is copied to the touch area and the view's image is switched
            // off, so only the masking image draws it.
            if (maskImage != null)
            {
                image.sprite = maskImage.sprite;
                maskImage.enabled = false;
            }

            // SetNativeSize resizes to the sprite, so the saved size is put back right after.
            image.SetNativeSize();
            mTouchArea.sizeDelta = touchAreaSize;
            image.raycastTarget = false;

            // Keeps world position, so the view and its items stay where they were, now clipped by
            // the mask.
            m_ViewRectTran.SetParent(mTouchArea);
        }

        /// <summary>
        /// Puts child i at i steps from the origin along the axis and gives it cellSize. For
        /// example, with cellSize.x 300 and spacing.x 20, children sit at x 0, 320 and 640.
        /// </summary>
        public void ResizeChildren()
        {
            if (mIsDestroy)
            {
                return;
            }
            
            Vector2 dir;
            if (moveAxisType == AxisType.Horizontal)
            {
                dir = new Vector2(cellSize.x + spacing.x, 0);
            }
            else
            {
                dir = new Vector2(0, cellSize.y + spacing.y);
            }

            // The loop runs over every child of the view. GetChild returns null for a
            // non-RectTransform child, and the check below skips it.
            for (int i = 0; i < CellCount; i++)
            {
                var t = GetChild(m_ViewRectTran, i);
                if (t)
                {
                    t.localPosition = dir * i;
                    t.sizeDelta = cellSize;
                }
            }

            // Layout wins over any running snap: tween state is cleared so the next MoveToIndex
            // starts from a clean slate.
            mIsNormalizing = false;
            mCurrentPos = Vector2.zero;
            mCurrentStep = 0;
        }

        /// <summary>
        /// 允许继承，重写增加child方法
        /// </summary>
        public virtual void AddChild(RectTransform t)
        {
            // Subclasses may override this; the base version appends t one step past the current
            // last child, keeping its local values.
            if (mIsDestroy)
            {
                return;
            }

            if (t != null)
            {
                t.SetParent(m_ViewRectTran, false);
                t.SetAsLastSibling();

                Vector2 offset;
                if (moveAxisType == AxisType.Horizontal)
                {
                    offset = new Vector2(cellSize.x + spacing.x, 0);
                }
                else
                {
                    offset = new Vector2(0, cellSize.y + spacing.y);
                }

                // When t is the only child, it goes to the origin and becomes the index reference.
                if (CellCount == 1)
                {
                    t.localPosition = Vector3.zero;
                    mHeader = t;
                    return;
                }

                // CellCount - 2 is the previous last child, because t has already become the last
                // sibling.
                t.localPosition = offset + (Vector2) GetChild(m_ViewRectTran, CellCount - 2).localPosition;
            }
        }

        /// <summary>
        /// 更新线
        /// </summary>
        protected virtual void Update()
        {
            // Any one of these flags stops the whole frame: destroyed, not yet initialized, zero
            // or one item, or a refresh in progress.
            mIsUpdateComponent = mIsDestroy ||
                                !mInitFinish ||
                                mIsForbbidenItem ||
                                mIsDataRefreshing ;
            
            if (mIsUpdateComponent)
            {
                return;
            }
            
            // Touch is read before movement so a swipe released this frame can start a snap that
            // the steps below begin moving the same frame.
            if (drag)
            {
                CheckTouch(0);
            }

            // Scrolling, recycling, tweening, auto-play and index tracking all need content longer
            // than the view. Otherwise nothing moves and a warning is logged every frame.
            if (CheckContentRect())//检测content是否超过viewport,超过才激活更新动作
            {
                // Recycles at most one edge cell per frame.
                if (Application.isPlaying)
                {
                    var dir = GetBound();
                    LoopCell(dir);
                }

                UpdateDeltaPos();
                UpdateLooping();
                UpdateIndex();
            }
            else
            {
                Singletons<Tester>.Instance.Log(-1, $"warning: CheckContentRect fail, check it in CarouselComponent");
            }
        }

        //判断是否要补位
        private void UpdateDeltaPos()
        {
            // Advances one step per frame only while content can scroll. When the step count
            // reaches tweenFactor, the snap ends and its offset is cleared.
            if (mIsNormalizing && ListCanOperat())
            {
                if (mCurrentStep == tweenFactor)
                {
                    mIsNormalizing = false;
                    mCurrentStep = 0;
                    mCurrentPos = Vector2.zero;
                }
                else
                {
                    // Example: with mCurrentPos (320, 0), tweenFactor 150 and a curve value of 1,
                    // each frame moves the children by about -2.13 along x, so after 150 frames
                    // they have moved 320 in total.
                    Vector2 tempCurrentDelta = (mCurrentPos / tweenFactor) *
                                               (m_TweenCurve.Evaluate(Time.time));
                    mCurrentStep++;
                    MoveDelta(-tempCurrentDelta);
                }
            }
        }

        private void UpdateLooping()
        {
            if (autoLoop && !mIsNormalizing && ListCanOperat())
            {
                mCurrTimeDelta += Time.deltaTime;
                if (mCurrTimeDelta > loopSpaceTime)
                {
                    mCurrTimeDelta = 0;
                    // Not clamped or wrapped: the target is the current index plus the loop
                    // direction's integer value, which MoveToIndex turns into a multiple of the
                    // cell step.
                    MoveToIndex(mIndex + (int) loopDirType);
                }
            }
        }

        /// <summary>
        /// 当前页面位置
        /// </summary>
        private void UpdateIndex()
        {
            if (moveAxisType == AxisType.Horizontal)
            {
                // Truncates toward zero. Taking 1 off the step lets an exact multiple land just
                // above the whole number: with step 320 the divisor is 319, so -640 gives -2.006
                // and thus -2, while -300 gives 0.
                mIndex = (int) (mHeader.localPosition.x / ((cellSize.x + spacing.x) - 1));
            }
            else
            {
                mIndex = (int) (mHeader.localPosition.y / ((cellSize.y + spacing.y) - 1));
            }
            // A non-positive quotient means the reference child moved back by that many cells. A
            // positive one counts back from CellCount; for example, +320 with five children gives
            // 5 - 1 = 4.
            if (mIndex <= 0)
            {
                mIndex = Mathf.Abs(mIndex);
            }
            else
            {
                mIndex = CellCount - mIndex;
            }

            // Handlers fire only on a change, so the same index on consecutive frames raises
            // nothing.
            if (mIndex != mPreIndex)
            {
                OnIndexChange?.Invoke(mIndex);
            }

            mPreIndex = mIndex;
        }
        private void OnTouchStart()
        {
            // Touching resets the auto-advance timer and stops auto-play until release, which
            // turns it back on if it was running.
            mCurrTimeDelta = 0;
            mResumeLoopOnTouchEnd = autoLoop;
            autoLoop = false;
            // Buttons are re-enabled at the start of each touch; OnTouch and OnTouchEnd may turn
            // them off again once the finger has travelled.
            CheckItemBtnEventHandle(true);
            // Anchors the swipe at the start position, so every later delta is measured from where
            // the touch began.
            mPrePos = mLastTouchPos;
        }

        private void OnTouch()
        {
            mCurrTimeDelta = 0;
            //计算手指在滑动过程中的位移和速度
            Vector2 delta = mCurrentTouchPos - mPrePos;
            // No child is moved here: content does not follow the finger, and only the snap
            // started at release moves it.
            mMagnitude = delta.magnitude;
           Singletons<Tester>.Instance.Log(-1,  $"vector2 长度 : ".Append(mMagnitude.ToString()));
            // Any movement of 0.05 screen units or more makes items and the open button
            // unclickable, so a drag does not also count as a tap.
            ShouldCheckEventBtnInTouch(0.05f);
        }

        private void OnTouchEnd()
        {
            // Buttons come back only when the total travel stayed under 0.05; after a real swipe
            // they stay off until the next touch begins.
            ShouldCheckEventBtnInTouch(0.05f);
            mCurrTimeDelta = 0;
            if (mResumeLoopOnTouchEnd)
            {
                autoLoop = true;
                mResumeLoopOnTouchEnd = false;
            }
            // Clears the tween flag so MoveToIndex, which returns while it is set, can start a new
            // snap. A snap already running stops where it is.
            mIsNormalizing = false; 
            // Only a swipe that travelled more than one unit and had a LEFT or RIGHT direction
            // moves the carousel.
            if (mMagnitude > 1)
            {
                CheckNextPos();
            }
        }

        public virtual void MoveToIndex(int ind)
        {
            // Requests made while a snap runs, or for the current index, are ignored rather than
            // queued.
            if (mIsNormalizing)
                return;

            if (ind == mIndex)
                return;

            mIsNormalizing = true;
            Vector2 dir;
            if (moveAxisType == AxisType.Horizontal)
            {
                dir = new Vector2(cellSize.x + spacing.x, 0);
            }
            else
            {
                dir = new Vector2(0, cellSize.y + spacing.y);
            }

            // The nearest child's offset is added in, so the snap also removes any misalignment
            // and lands a child exactly on the origin.
            var deltaPos = CheckCorrectPos();
            var currtIndex = mIndex;
            // Example: mIndex 2, target 3, nearest child at (12, 0) and a step of 320 give (332,
            // 0). The tween then moves every child by -332 when the curve samples are 1.
            mCurrentPos = deltaPos + dir * (ind - currtIndex);
            mCurrentStep = 0;
        }

        private Vector2 CalculateOffset(Vector2 delta)
        {
            if (moveAxisType == AxisType.Horizontal)
            {
                delta.y = 0;
            }
            else
            {
                delta.x = 0;
            }

            return delta;
        }

        private void SetContentPosition(Vector2 position)
        {
            foreach (RectTransform child in m_ViewRectTran)
            {
                child.localPosition += (Vector3) position;
            }
        }

        public virtual void Rebuild(CanvasUpdate executing)
        {
        }

        /// <summary>
        /// Gate for tweening and auto-play: content must be longer than the view and no drag may be
        /// in progress.
        /// </summary>
        public virtual bool ListCanOperat()
        {
            return !mDragging && CheckContentRect();
        }

        public virtual bool CheckContentRect()
        {
            float totalLen;
            float width;
            if (moveAxisType == AxisType.Horizontal)
            {
                // Total length is n cells with n - 1 gaps. For example, three cells of 300 with
                // spacing 20 give 3 × 320 - 20 = 940.
                totalLen = CellCount * (cellSize.x + spacing.x) - spacing.x;
                width = m_ViewRectTran.rect.xMax - m_ViewRectTran.rect.xMin;
            }
            else
            {
                totalLen = CellCount * (cellSize.y + spacing.y) - spacing.y;
                width = m_ViewRectTran.rect.yMax - m_ViewRectTran.rect.yMin;
            }

            // Strictly greater: content exactly as long as the view does not scroll.
            mContentCheckCache = (totalLen > width);
            return mContentCheckCache;
        }

        /// <summary>
        /// Returns -1 when the first sibling's leading edge has reached or passed the view's
        /// minimum edge, 1 when the last sibling's trailing edge falls short of the maximum, and 0
        /// otherwise. The minimum check wins when both apply.
        /// </summary>
        public virtual int GetBound()
        {
            RectTransform header = GetChild(m_ViewRectTran, 0);
            RectTransform tail = GetChild(m_ViewRectTran, CellCount - 1);

            Vector3[] headerWorldCorners = new Vector3[4];
            header.GetWorldCorners(headerWorldCorners);
            Vector3[] tailWorldCorners = new Vector3[4];
            tail.GetWorldCorners(tailWorldCorners);

            // The corner indices choose the leading and trailing edges: bottom-left for the
            // minimum; bottom-right for x or top-left for y for the maximum.
            if (moveAxisType == AxisType.Horizontal)
            {
                if (headerWorldCorners[0].x >= ViewRectXMin)
                {
                    return -1;
                }
                else if (tailWorldCorners[3].x < ViewRectXMax)
                {
                    return 1;
                }
            }
            else
            {
                if (headerWorldCorners[0].y >= ViewRectYMin)
                {
                    return -1;
                }
                else if (tailWorldCorners[1].y < ViewRectYMax)
                {
                    return 1;
                }
            }

            return 0;
        }

        /// <summary>
        /// Moves one cell from one end to the other so the row never runs out. With 1 the first
        /// sibling goes behind the last; with -1 the last sibling goes in front of the first.
        /// </summary>
        protected virtual void LoopCell(int dir)
        {
            if (dir == 0)
                return;

            RectTransform header;
            RectTransform tail;
            // Example: children at -640, -320, 0 and 320 with a step of 320. The child at -640
            // becomes the last sibling and is placed at 320 + 320 = 640.
            if (dir == 1)
            {
                header = GetChild(m_ViewRectTran, 0);
                tail = GetChild(m_ViewRectTran, CellCount - 1);
                header.SetSiblingIndex(CellCount - 1);
            }
            else
            {
                // Here tail is the current first sibling, and the last sibling is moved in front
                // of it at one step less.
                tail = GetChild(m_ViewRectTran, 0);
                header = GetChild(m_ViewRectTran, CellCount - 1);
                header.SetSiblingIndex(0);
            }

            Vector2 dest;
            if (moveAxisType == AxisType.Horizontal)
            {
                dest = tail.localPosition + new Vector3((cellSize.x + spacing.x) * dir, 0, 0);
            }
            else
            {
                dest = (Vector2) tail.localPosition + new Vector2(0, (cellSize.y + spacing.y) * dir);
            }

            // Only the moved cell changes position, so the spacing of the others is kept.
            header.localPosition = dest;
        }

        /// <summary>
        /// Returns the local position of the child nearest the origin, measured as |x| + |y|. Zero
        /// children give Vector2.zero.
        /// </summary>
        public virtual Vector2 CheckCorrectPos()
        {
            var result = Vector2.zero;
            float len = float.MaxValue;
            foreach (RectTransform child in m_ViewRectTran)
            {
                //求最近物体
                var temp = Mathf.Abs(child.localPosition.x) + Mathf.Abs(child.localPosition.y);
                // Stops at the first child farther away than the one before, so the result is the
                // nearest child only while distances fall and then rise along sibling order, as
                // they do in an evenly spaced row. Example: -330, -10, 310 gives -10.
                if (temp > len) break;
                len = temp;
                result = child.localPosition;
            }

            return result;
        }

        /// <summary>
        /// /计算补位的信息
        /// </summary>
        public virtual void CheckNextPos()
        {
            // A finger moving left moves to the next index and a finger moving right to the
            // previous one. NONE does nothing.
            switch (mTouchDir)
            {
                case TouchDir.LEFT :
                    UpIndexDelta();
                    break;
                case TouchDir.RIGHT :
                  
                    DownIndexDelta();
                    break;
            }
        }

        private void UpIndexDelta()
        {
            MoveToIndex(mIndex + 1);
        }

        private void DownIndexDelta()
        {
            MoveToIndex(mIndex + -1);
        }

        /// <summary>
        /// 通过移动content
        /// </summary>
        protected virtual void MoveDelta(Vector2 delta)
        {
            // Shifts every child by the same amount, which keeps their spacing; LoopCell handles
            // wrap-around separately.
            foreach (RectTransform child in m_ViewRectTran)
            {
                child.localPosition += (Vector3) delta;
            }
        }

        private RectTransform GetChild(RectTransform parent, int index)
        {
            // Returns null for a null parent or an index past the end. The index must not be
            // negative, because the lower bound is not checked.
            if (parent == null ||
                index >= parent.childCount )
                return null;

            return parent.GetChild(index) as RectTransform;
        }

        /// <summary>
        /// 轮播图index change
        /// </summary>
        /// <param name="index"></param>
        public void OnChangeIndex(int index)
        {
            // Runs on every index change and at setup. It rebinds the shared open button to the
            // item at index and refreshes that item's data.
            if (mIsDestroy)
            {
                return;
            }
            //目前的轮播图还没有data 点击按钮还是有的， 所以记录轮播图的按钮一定是正确的！放置该按钮被点击
            bool hasBtn = m_OpenOneItemBtn != null;
            if (hasBtn)
            {
                // Listeners are cleared first so the button can never open a previous item, even
                // when the checks below bind nothing new.
                m_OpenOneItemBtn.onClick.RemoveAllListeners();
            }
            
            if (m_CarouselItemCollections != null && m_CarouselItemCollections.Count > 0)
            {
                //轮播图item数量
                var collectionCount = m_CarouselItemCollections.Count;
                if (index < collectionCount && index >= 0)
                {
                    if (m_CarouselItemCollections[index] != null)
                    {
                        var item = m_CarouselItemCollections[index];

                        // datas is read here before its null check below, so a data array must
                        // already be set.
                        int count = datas.Length;
                        bool indexInCountRange = count > 0 && index < count;
                        ICarouselData carouselData  = null;
                        if (datas != null && indexInCountRange)
                        {
                            //轮播图的数据 依赖 顺序排列的data
                            carouselData = datas[index];
                            // Relies on item index and data index matching, which the order of
                            // InitCarouselItemByTemplate guarantees.
                            item.UpdateData(index, datas[index]);//传index
                        }

                        
                        if (hasBtn)
                        {
                            m_OpenOneItemBtn.interactable = true;
                            // By default the button opens the item now showing. The Notice case
                            // below removes that listener again and disables the button.
                            m_OpenOneItemBtn.onClick.AddListener(item.Open);
                            //多个掌柜最新消添加上消息公告控制
                            if (carouselData != null)
                            {
                                if (carouselData is MainestCarouseData carouselData1)
                                {
                                    // Only MainestCarouseData with a Notice value type turns the
                                    // button off; any other data type leaves it clickable.
                                    if (carouselData1.carouselValue.carouselValueType == CarouselValueType.Notice)
                                    {
                                        m_OpenOneItemBtn.onClick.RemoveAllListeners();
                                        m_OpenOneItemBtn.interactable = false;
                                        return;
                                    }
                                } 
                            }
                        }
                            
                    }
                    else
                    {
                        Singletons<Tester>.Instance.Log(-1, $"warning: m_CarouselItemCollections[index] is null , can not function OnChangeIndex!");
                    }
                }
            }
            else
            {
                Singletons<Tester>.Instance.Log(-1, $"warning: m_CarouselItemCollections is null , can not function OnChangeIndex!");
            }
        }

        private void ChangeProcessIcon(int index)
        {
            if (m_CarouselProcessInfo == null)
            {
                Singletons<Tester>.Instance.Log(-1, $"warning: CarouselProcessInfo is null , can not show processImg!");
                return;
            }
            
            if (mProcessIcon != null && mProcessIcon.Count > 0)
            {
                var collectionCount = mProcessIcon.Count;
                
                // An index outside the icon count leaves every icon as it was; otherwise exactly
                // one icon shows the highlight sprite.
                if (index < collectionCount && index >= 0)
                {
                    for (int i = 0; i < collectionCount; i++)
                    {
                        if (i == index)
                            mProcessIcon[i].sprite = m_CarouselProcessInfo.IconHightLight;
                        else
                        {
                            mProcessIcon[i].sprite = m_CarouselProcessInfo.IconNormal;
                        }
                    }
                }
            }
            else
            {
                Singletons<Tester>.Instance.Log(-1, $"warning: m_processIcon is null , can not show processImg!");
            }
        }

        /// <summary>
        /// Reads only touch input, and only while exactly one finger is down. Each phase is checked
        /// on its own, and the frame argument is not used.
        /// </summary>
        private void CheckTouch(int frame)
        {
            mUpAndDownBorder = Vector2.zero;
            mLeftAndRightBorder = Vector2.zero;
            // Borders are rebuilt every frame from the touch area, so they follow the area if it
            // moves or resizes.
            GetViewportBorder(ref mUpAndDownBorder, ref mLeftAndRightBorder);//获取当前里布防空区域
            
            // Touches that begin outside the area never call OnTouchStart, and Moved samples
            // outside it are dropped without advancing the timer.
            if (Input.touchCount == 1)
            {
                if (Input.touches[0].phase == TouchPhase.Began)
                {
                    mLastTouchPos = Input.touches[0].position;

                    if (!CheckCanTouch())
                    {
                        return;
                    }
                    
                    OnTouchStart();
                    mTimer = 0;
                }

               
                if (Input.touches[0].phase == TouchPhase.Moved)
                {

                    if (!CheckCanTouch())
                    {
                        return;
                    }
                    
                    mTimer += Time.deltaTime;
                    // Direction and distance are sampled only after offsetTime has passed since
                    // the last sample; both are measured from where the touch began.
                    if (mTimer > offsetTime)
                    {
                        Singletons<Tester>.Instance.Log(-1, $"Touch !!!!");
                        CheckTouchDirection();
                        OnTouch();
                        mTimer = 0;
                    }
                }

                // Ended is handled wherever the finger lifts. Direction and distance are reset
                // afterwards so the next touch starts fresh.
                if (Input.touches[0].phase == TouchPhase.Ended)
                {
                    OnTouchEnd();
                    mTouchDir = TouchDir.NONE;
                    mMagnitude = 0;
                }
            }
        }

        private bool CheckCanTouch()
        {
            // The current position is stored even when the touch is rejected, so it always holds
            // the latest finger position.
            mCurrentTouchPos = Input.touches[0].position;
            
            // The Vector3 result becomes a Vector2, dropping z, for the 2D border test.
            Vector2 uiPos = UIPosGeter(mCurrentTouchPos, ref m_ViewRectTran);
            if (!CheckPos(ref mUpAndDownBorder, ref mLeftAndRightBorder, ref uiPos))
            {
                return false;
            }

            return true;
        }

        private void CheckTouchDirection()
        {
            // A move counts as a swipe only beyond 50 screen units along x since the touch began;
            // anything smaller resets the direction to NONE.
            if (mCurrentTouchPos.x - mPrePos.x < - 50)
            {
                // Repeating the current direction returns early. Example: start x 400, current x
                // 330 gives -70, which is below -50, so the direction is LEFT.
                if (mTouchDir == TouchDir.LEFT)
                {
                    return;
                }

                mTouchDir = TouchDir.LEFT;
            }else
            if (mCurrentTouchPos.x - mPrePos.x > 50)
            {
                if (mTouchDir == TouchDir.RIGHT)
                {
                    return;
                }

                mTouchDir = TouchDir.RIGHT;
            }
            else
            {
                mTouchDir = TouchDir.NONE;
            }
        }

        /// <summary>
        /// Computes the touch area's edges as its world pivot position plus or minus half its rect
        /// size. These match the visible edges when the pivot is centred and one local unit equals
        /// one world unit.
        /// </summary>
        private void GetViewportBorder(ref Vector2 _upAndDownBorder, ref Vector2 _leftAndRightBorder)
        {
            float left = mTouchArea.transform.position.x - mTouchArea.rect.size.x / 2f;
            float right = mTouchArea.transform.position.x + mTouchArea.rect.size.x / 2f;
            float up = mTouchArea.transform.position.y + mTouchArea.rect.size.y / 2f;
            float down = mTouchArea.transform.position.y - mTouchArea.rect.size.y / 2f;

            _upAndDownBorder.x = up;
            _upAndDownBorder.y = down;
            _leftAndRightBorder.x = left;
            _leftAndRightBorder.y = right;
        }

        /// <summary>
        /// Converts a screen point into world space on the view's plane using the UI event camera,
        /// as the borders it is compared against are built from world positions.
        /// </summary>
        private Vector3 UIPosGeter(Vector3 pos, ref RectTransform rect)
        {
            Vector3 worldPos;
            var uiCamera = Singletons<UIRootBusiness>.Instance.UIEventCamera;
            RectTransformUtility.ScreenPointToWorldPointInRectangle (rect ,pos ,uiCamera , out worldPos);

            // z is set to 0 so the point compares on the same plane as the borders.
            return new Vector3(worldPos.x, worldPos.y, 0);
        }

        /// <summary>
        /// Buttons stay clickable only while the swipe distance is below the given threshold.
        /// </summary>
        private void ShouldCheckEventBtnInTouch(float _magnitude)
        {
            if (mMagnitude < _magnitude)
            {
                CheckItemBtnEventHandle(true);
            }
            else
            {
                CheckItemBtnEventHandle(false);
            }
        }

        /// <summary>
        /// Sets the same clickable state on every item's EventBtn and on the shared open button, so
        /// a drag blocks all of them at once.
        /// </summary>
        private void CheckItemBtnEventHandle(bool isCanClick)
        {
            if (m_CarouselItemCollections != null && m_CarouselItemCollections.Count > 0)
            {
                var collectionCount = m_CarouselItemCollections.Count;
                for(int i = 0 ; i < collectionCount; i++)
                {
                    var btn = m_CarouselItemCollections[i].EventBtn;
                    if (btn != null)
                    {
                        btn.interactable = isCanClick;
                    }
                }
            }

            if (m_OpenOneItemBtn != null)
            {
                m_OpenOneItemBtn.interactable = isCanClick;
            }
        }

        private bool CheckPos(ref Vector2 _upAndDownBorder, ref Vector2 _leftAndRightBorder, ref Vector2 current)
        {
            // Bounds are strict, so a touch exactly on an edge counts as outside.
            if (current.x > _leftAndRightBorder.x && current.x < _leftAndRightBorder.y)
            {
                if (current.y > _upAndDownBorder.y && current.y < _upAndDownBorder.x)
                {
                    return true;
                }

                return false;
            }
            //超出视野返回false 触摸拖拽无效果
            return false;
        }

        
        /// <summary>
        /// 布局更新状态
        /// </summary>
        public void LayoutComplete()
        {
        }

        /// <summary>
        /// 图像更新状态
        /// </summary>
        public void GraphicUpdateComplete()
        {
        }

        /// <summary>
        /// 摧毁所有轮播图item 释放内存
        /// </summary>
        private void DestroyCarouselItemCollection()
        {
            // Items are destroyed immediately, not at the end of the frame, so the view's child
            // count and first child are already correct when the rebuild reads them in the same
            // call.
            if (m_CarouselItemCollections != null)
            {
                for (int i = 0; i < m_CarouselItemCollections.Count; i++)
                {
                    var item = m_CarouselItemCollections[i];
                    // Assumes every entry is a live item. The list itself is then cleared and
                    // dropped.
                    GameObject.DestroyImmediate(item.gameObject);//正常Destroy 在playmode中 不会释放
                }
                
                m_CarouselItemCollections?.Clear();
                m_CarouselItemCollections = null;
            }
        }

        /// <summary>
        /// 摧毁所有轮播图进度item释放内存
        /// </summary>
        private void DestroyCarouselProgressCollcetion()
        {
            if (mProcessIcon != null)
            {
                for (int i = 0; i < mProcessIcon.Count; i++)
                {
                    Image img = mProcessIcon[i];
                    // Immediate destruction here too, so the icon layout group sees only the new
                    // icons the rebuild adds.
                    GameObject.DestroyImmediate(img.gameObject);
                }

                mProcessIcon?.Clear();
                mProcessIcon = null;
            }
        }
        
        /// <summary>
        /// 刷新OnChangeIndex 的回调
        /// </summary>
        private void RefreshChangeIndexCallback()
        {
            // Clearing the delegate first stops handlers from stacking up over repeated rebuilds,
            // but it also drops subscribers added from outside this class.
            OnIndexChange = null;
            OnIndexChange += OnChangeIndex;
            if (!mIsForbbidenItem)
            {
                OnIndexChange += ChangeProcessIcon;
            }
            OnIndexChange(0);
        }
    }
}
