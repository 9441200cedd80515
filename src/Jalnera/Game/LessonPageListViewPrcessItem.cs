/*
 * Runs enter and exit animations for a UISlideList whose item renderers come from a GameObject
 * pool. On first use, ListEnter stores the pool name and template, initialises the list and hooks
 * the data-update callback, then creates one ListItemCacher per slide slot. Entering takes
 * renderers from the pool, parents them to their slide units, fills their content and starts an
 * enter effect staggered by index. ListExit sorts the cachers by slide position, starts exit
 * effects that slide each item out and, after the exit time, calls a stored completion callback.
 */
namespace Jalnera.Game
{
    using Framework.Interfaces;
    using Framework.Managers;
    using Framework.Tools;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Events;
    using Jalnera.Applications.View;
    using Jalnera.Applications.UI;
    using Jalnera.Applications.Interfaces;

    /// <summary>
    /// Inspector-tuned timing values that the constructor of LessonPageListViewPrcessItem copies
    /// into its own fields.
    /// </summary>
    [Serializable]
    public struct LessonPageTimes
    {
        /// <summary>
        /// Multiplied by the slide view width to get the horizontal offset items start from on
        /// enter and end at, negated, on exit. For example, width 800 and zoom 1.5 give +1200 and
        /// -1200.
        /// </summary>
        [SerializeField]
        [Range(-5, 5)]
        private float m_ItemsPosBeginZoom;
        /// <summary>
        /// Per-index stagger: item i's effect delay is i times this value, so 0.2 gives 0, 0.2, 0.4
        /// and so on.
        /// </summary>
        [SerializeField]
        [Range(0.1f, 1f)]
        private float m_ItemsShowDelayTime;
        /// <summary>
        /// Wait before the enter commit runs in ListEnter; zero makes it run at once.
        /// </summary>
        [SerializeField]
        [Range(0, 5f)]
        private float m_ListShowDelayTime;
        /// <summary>
        /// Wait after ListExit before the stored completion callback is called.
        /// </summary>
        [Range(0, 3)]
        public float exitCompleteTime;

        public float ItemsPosBeginZoom { get { return m_ItemsPosBeginZoom; } }
        public float ItemsShowDelayTime { get { return m_ItemsShowDelayTime; } }
        public float ListShowDelayTime { get { return m_ListShowDelayTime; } }
    }

    public class LessonPageListViewPrcessItem<T> : IDispose where T : Component, IPageListItemRenderer
    {
        public LessonPageListViewPrcessItem(LessonPageTimes times, ref UISlideList slideListTarget)
        {
            mRendererUnitsMap = new KeyValueList<int, T>();
            slideList = slideListTarget;
            ListShowDelayTime = times.ListShowDelayTime;
            mItemsShowDelayTime = times.ItemsShowDelayTime;
            mItemsPosBeginZoom = times.ItemsPosBeginZoom;
            mExitCompleteTime = times.exitCompleteTime;
        }
        public void Dispose()
        {
            Utils.Reclaim(ref this.mRendererUnitsMap, true, false);
            Utils.Reclaim(ref this.mItemCacheers, true, true);
            this.mPoolName = int.MaxValue;
            this.slideList = null;
            this.mItemTemplate = null;
            this.mTimerCompleteForListExit = null;
        }
        public void ListEnter(int poolName, ref T template, UnityAction<ISlideUnit, ISlideData> onDataUpdate, bool isInit)
        {
            this.IsEnter = true;
            // Only the initial entry stores pool and template and adds the data-update listener;
            // each extra call with isInit true would add the listener again.
            if (isInit)
            {
                this.mPoolName = poolName;
                this.mItemTemplate = template;
                this.slideList.InitUI();
                this.slideList.OnDataUpdate.AddListener(onDataUpdate);
            }
            // Cachers are built on first use or after ResetItemRenderer, one per slide item. The
            // commit is then treated as initial, so renderers are fetched from the pool again.
            bool IsInitCacher = mItemCacheers == null;
            if (IsInitCacher)
            {
                int numItems = slideList.SlideItemCount;
                mItemCacheers = new List<ListItemCacher>(numItems);
                for (var i = 0; i < numItems; i++)
                {
                    mItemCacheers.Add(new ListItemCacher());
                }
            }
            this.GetCommitAction(isInit | IsInitCacher, ListShowDelayTime);
        }

        public void ListExit(Action onTimerComplete = null)
        {
            this.IsEnter = false;
            this.CheckTimerCompleteForListExit(ref onTimerComplete);
            // Exit passes no delay, so exit effects start at once; only the completion callback
            // waits.
            this.GetCommitAction(false);
        }

        private void GetCommitAction(bool isInit, float timerTime = 0)
        {
            Action<bool> exitAct = this.CommitItemRendererExitPrcess;
            Action<bool> enterAct = this.CommitItemRendererEnterPrcess;
            var commit = this.IsEnter ? enterAct : exitAct;
            // The commit is chosen from IsEnter before the wait, and only a nonzero delay goes
            // through a one-shot FramesTimer.
            if (timerTime.Equals(0) == false)
            {
                FramesTimer timer = new FramesTimer(ListShowDelayTime, 1, false);
                timer.Start(() => { commit(isInit); });
                return;
            }
            commit(isInit);
        }

        private void CheckTimerCompleteForListExit(ref Action onTimerComplete)
        {
            // A passed callback replaces the stored one. With none passed, a callback that is
            // still stored gets a new timer anyway.
            if (onTimerComplete != null)
            {
                this.mTimerCompleteForListExit = onTimerComplete;
            }
            if (this.mTimerCompleteForListExit != null)
            {
                FramesTimer resultTimer = new FramesTimer(mExitCompleteTime, 1, false);
                resultTimer.Start(OnTimerCompleteForListExit);
            }
        }

        /// <summary>
        /// Orders cachers by slide-unit x position, with cachers that have no shell at the end. It
        /// then rewrites the map so key i holds the i-th renderer from the left.
        /// </summary>
        private void ResortAndReFillMap()
        {
            this.mItemCacheers.Sort(OnComparison);
            this.mRendererUnitsMap.Clear(false);
            int numItems = this.mItemCacheers.Count;
            for (var i = 0; i < numItems; i++)
            {
                this.mRendererUnitsMap[i] = this.mItemCacheers[i].itemRenderer;
            }
        }

        private void CommitItemRendererExitPrcess(bool isInit)
        {
            T itemRenderer;
            RectTransform trans;
            ViewProcessComponent viewprocess;
            UIEffectComponent ceffect = null;
            this.ResortAndReFillMap();
            // The exit target lies left by width times zoom, mirroring the offset that entering
            // starts from.
            Vector2 sliderPos = new Vector2(-slideList.SlideViewWidth * mItemsPosBeginZoom, 0);
            int numItems = this.mItemCacheers.Count;
            for (var i = 0; i < numItems; i++)
            {
                itemRenderer = mItemCacheers[i].itemRenderer;
                // Slots without a renderer are skipped; each exit effect starts from the
                // renderer's current anchored position.
                if (itemRenderer != null)
                {
                    viewprocess = itemRenderer.ItemViewProcess;
                    trans = itemRenderer.transform as RectTransform;
                    GetAndInitListItemRendererViewProcess(ref viewprocess, ref ceffect);
                    // Exit uses the same per-index stagger as enter, applied in sorted
                    // left-to-right order.
                    InitItemRendererEffectInfo(i * mItemsShowDelayTime, ref ceffect, ref trans, sliderPos);
                    ceffect.StartEffect();
                }
            }
        }

        public void ResetItemRenderer()
        {
            Utils.Reclaim(ref this.mItemCacheers, true, true);
            Utils.Reclaim(ref this.mRendererUnitsMap, false, false);
        }
        private void OnTimerCompleteForListExit()
        {
            if (null != mTimerCompleteForListExit)
            {
                mTimerCompleteForListExit();
            }
            mTimerCompleteForListExit = null;
        }

        public T GetDataItemRenderer(ISlideUnit slideUnit)
        {
            // Looks up the renderer map using the unit's index in the list's items.
            int itemPos = this.slideList.ListItems.IndexOf(slideUnit);
            return this.mRendererUnitsMap[itemPos];
        }
        private void CommitItemRendererEnterPrcess(bool isInit)
        {
            T itemRenderer;
            SlideUnit slideUnit;
            RectTransform trans = null;
            ViewProcessComponent viewprocess;
            UIEffectComponent ceffect = null;
            var insPool = Singletons<GameObjectPoolManager>.Instance;

            var items = slideList.ListItems;
            var dataPrd = slideList.DataProvider;
            // The initial pass fills slot i straight from items[i]; later passes reuse the
            // renderers already held by the cachers, re-sorted by position.
            if (isInit == false)
            {
                this.ResortAndReFillMap();
            }
            // Fills only as many slots as there are both units and data rows; for example, 5 units
            // and 3 rows fill 3.
            int numItems = Mathf.Min(items.Count, dataPrd.Count);
            for (var i = 0; i < numItems; i++)
            {
                if (isInit)
                {
                    slideUnit = items[i] as SlideUnit;
                    itemRenderer = insPool.FromComponentPool<T>(mPoolName, ref mItemTemplate);
                    mRendererUnitsMap[i] = itemRenderer;
                    mItemCacheers[i].poolName = mPoolName;
                    mItemCacheers[i].itemRenderer = itemRenderer;
                    mItemCacheers[i].ItemShell = slideUnit;
                }
                else
                {
                    itemRenderer = mItemCacheers[i].itemRenderer;
                    slideUnit = mItemCacheers[i].ItemShell;
                }
                viewprocess = itemRenderer.ItemViewProcess;
                trans = itemRenderer.transform as RectTransform;
                // Reparents the renderer and moves it to the enter start offset; the effect then
                // animates from there to the default end of (0,0).
                GetAndInitItemRendererTFInList(trans, ref slideUnit);
                GetAndInitListItemRendererViewProcess(ref viewprocess, ref ceffect);
                InitItemRendererEffectInfo(i * mItemsShowDelayTime, ref ceffect, ref trans);
                // Data of any other type reaches UpdateContent as null.
                itemRenderer.UpdateContent(dataPrd[i] as LessonViewItemData);
                itemRenderer.gameObject.SetActive(true);
                viewprocess.Visible(true);
                ceffect.StartEffect();
            }
        }

        /// <summary>
        /// Returns 1 when a has no shell or sits at or right of b, and -1 otherwise; it never
        /// returns 0.
        /// </summary>
        private int OnComparison(ListItemCacher a, ListItemCacher b)
        {
            if (a.ItemShell == null)
                return 1;
            if (b.ItemShell == null)
                return -1;
            if (a.UnitPos.x >= b.UnitPos.x)
                return 1;

            return -1;
        }

        private void GetAndInitItemRendererTFInList(RectTransform rectTransform, ref SlideUnit slideUnit)
        {
            rectTransform.SetParent(slideUnit.transform);
            this.SetItemRendererInitPosition(ref rectTransform);
        }

        private void SetItemRendererInitPosition(ref RectTransform rectTransform)
        {
            rectTransform.localScale = Vector3.one;
            rectTransform.anchoredPosition = new Vector2(slideList.SlideViewWidth * mItemsPosBeginZoom, 0);
            // After reparenting, z is forced to 0 and x and y are kept.
            Vector3 trasnPos = rectTransform.localPosition;
            rectTransform.localPosition = new Vector3(trasnPos.x, trasnPos.y, 0);
        }

        private void GetAndInitListItemRendererViewProcess(ref ViewProcessComponent viewProcess,
            ref UIEffectComponent effectCompRef)
        {
            ViewUnitComponent itemViewUnit = viewProcess.GetViewUnitComp<ViewUnitComponent>();
            // The effect picked depends on IsEnter, which ListEnter or ListExit sets before any
            // commit runs.
            IViewEffect itemViewUnitEffect = this.IsEnter ? itemViewUnit.EnterEffect : itemViewUnit.ExitEffect;
            effectCompRef = itemViewUnitEffect.EffectComponent() as UIEffectComponent;
            effectCompRef.SetEffectInfoByCreateType();
        }

        private void InitItemRendererEffectInfo(float delayStartTime, ref UIEffectComponent effectComp,
            ref RectTransform rectTransform, Vector2 posEnd = default(Vector2))
        {
            // Start is read from the current anchored position, so the renderer must be positioned
            // before this call.
            RectEffectInfo rectEct = effectComp.ChoosenEffectInfo as RectEffectInfo;
            rectEct.start = rectTransform.anchoredPosition;
            rectEct.end = posEnd;
            rectEct.delayStartTime = delayStartTime;
        }

        public void ShowItemRenderers(ref LessonViewItemData selectedData)
        {
            int numItems = this.mItemCacheers.Count;
            for (var i = 0; i < numItems; i++)
            {
                T target = this.mItemCacheers[i].itemRenderer;
                (target as MonoBehaviour).Visible(true);
                LessonLevelItemRender render = target as LessonLevelItemRender;
                if (render != null)
                {
                    render.ClickEnable();
                    // A null selection clears every current mark; otherwise only the renderer
                    // whose level matches keeps its mark.
                    bool isSelectData = selectedData != null ? selectedData.level == render.LevelData : false;
                    render.curreMark.SetActive(isSelectData);
                }
            }
        }


        private int mPoolName;

        private bool IsEnter { get; set; }
        public float ListShowDelayTime { get; set; }

        private float mExitCompleteTime;
        private float mItemsShowDelayTime;
        private float mItemsPosBeginZoom;
        private T mItemTemplate;
        private UISlideList slideList;
        private Action mTimerCompleteForListExit;

        private List<ListItemCacher> mItemCacheers;
        private KeyValueList<int, T> mRendererUnitsMap;

        /// <summary>
        /// Pairs a pooled renderer with its slide unit and the pool it came from.
        /// </summary>
        private class ListItemCacher : IDispose
        {
            public int poolName;
            public T itemRenderer;
            private RectTransform mRectTF;

            private SlideUnit mItemShell;
            public SlideUnit ItemShell
            {
                get
                {
                    return this.mItemShell;
                }
                set
                {
                    this.mItemShell = value;
                    this.mRectTF = this.mItemShell.transform as RectTransform;
                }
            }

            public void Dispose()
            {
                if (this.itemRenderer != null)
                {
                    // The renderer goes back to the pool it was taken from before the references
                    // are cleared.
                    Singletons<GameObjectPoolManager>.Instance.ToPool(poolName, itemRenderer);
                }
                this.itemRenderer = null;
                this.mRectTF = null;
                this.mItemShell = null;
            }

            /// <summary>
            /// Reads the transform cached when ItemShell was set, so it is only valid after a shell
            /// has been assigned.
            /// </summary>
            public Vector2 UnitPos { get { return this.mRectTF.anchoredPosition; } }
        }
    }
}
