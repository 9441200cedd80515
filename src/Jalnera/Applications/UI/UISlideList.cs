/*
 * Runs a slide list built from a fixed set of m_Count renderers, all made from one prefab, whose
 * data SlideView1 supplies from DataProvider. InitUI allocates the renderer array, subscribes to
 * the container's sliding, selection and unit-change callbacks, creates the renderers and, if
 * enabled, initializes the slider. ReinitList uses the array that InitUI builds to give the same
 * renderers new data. Container callbacks are raised again as the inspector UnityEvents, and
 * OnDestroy detaches both sides.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Jalnera.Game;
using Jalnera.Framework.Tools;

namespace Jalnera.Applications.UI
{
    public class UISlideList : MonoBehaviour
    {
        #region Inspector Variables
        /// <summary>
        /// This is the number of renderers created, not the number of data items; it also sets the
        /// size of mItems and mDataIndexMapForItem.
        /// </summary>
        [SerializeField]
        private int m_Count = 5;

        /// <summary>
        /// When false, InitUI creates the renderers but neither sets the gap nor calls InitSlider.
        /// </summary>
        [SerializeField]
        private bool m_IsInitSliderAwake = true;

        [SerializeField]
        private SlideUnit m_ItemRenderer;

        [SerializeField]
        private SlideView1 m_ItemsContainer;

        /// <summary>
        /// This value is used as the container's UnitSpace and also as an extra x shift added to
        /// every renderer after initialization.
        /// </summary>
        [SerializeField]
        private float m_ItemRendererGapH;

        [SerializeField]
        private UIItemListCreateEvent m_OnItemRendererCreate = new UIItemListCreateEvent();

        [SerializeField]
        private UIItemListSlidingEvent m_OnListSliding = new UIItemListSlidingEvent();

        [SerializeField]
        private ItemDataUpdateEvent m_OnListItemDataUpDate = new ItemDataUpdateEvent();

        [SerializeField]
        private UIItemDataSelectedEvent m_OnListItemDataSelected = new UIItemDataSelectedEvent();
        #endregion

        public List<ISlideUnit> ListItems
        {
            get
            {
                if (mListItems == null) {
                    mListItems = new List<ISlideUnit>();
                }
                return mListItems;
            }
        }

        public float SlideViewWidth
        {
            get { return m_ItemsContainer.ViewSize.x; }
        }

        public float SlideViewHeight
        {
            get { return m_ItemsContainer.ViewSize.y; }
        }

        public UIItemListSlidingEvent OnSliding
        {
            get { return m_OnListSliding; }
        }

        public ItemDataUpdateEvent OnDataUpdate
        {
            get { return m_OnListItemDataUpDate; }
        }

        public int SlideItemCount
        {
            get { return m_Count; }
        }

        public SlideView1 Slider
        {
            get { return m_ItemsContainer; }
        }

        public int DataSelectedIndex { get; set; }

        public List<IItemData> DataProvider { get; set; }

        private bool IsStopUpdateData { get; set; }


        private int[] mDataIndexMapForItem;

        private ISlideUnit[] mItems;
        private List<ISlideUnit> mListItems = new List<ISlideUnit>();

        private void OnDestroy()
        {
            m_ItemsContainer.onSliding -= OnItemsSliding;
            m_ItemsContainer.onChange -= OnItemDataSelected;
            m_ItemsContainer.onUnitChange -= OnItemDataUpdate;
            m_OnListSliding.RemoveAllListeners();
            m_OnItemRendererCreate.RemoveAllListeners();
            m_OnListItemDataSelected.RemoveAllListeners();
            m_OnListItemDataUpDate.RemoveAllListeners();
        }

        public void InitUI()
        {
            InitSlideUI();
            ISlideData[] listData = FillAndGetDataFromProvider();
            InitItemsContainer(ref listData);
        }

        public void ReinitList()
        {
            ISlideData[] listData = FillAndGetDataFromProvider();
            m_ItemsContainer.InitSlider(ref mItems, listData, false);
        }

        /// <summary>
        /// Casts each DataProvider entry to ISlideData, and entries that do not implement it become
        /// null. DataProvider must be set before InitUI or ReinitList.
        /// </summary>
        private ISlideData[] FillAndGetDataFromProvider()
        {
            ISlideData[] listData = new ISlideData[DataProvider.Count];
            for (int i = 0, length = listData.Length; i < length; i++) {
                listData[i] = DataProvider[i] as ISlideData;
            }
            return listData;
        }

        private void InitSlideUI()
        {
            // Subscribing only while mItems is null means that repeated InitUI calls do not add
            // the callbacks twice.
            if (mItems == null) {
                mItems = new ISlideUnit[m_Count];
                mDataIndexMapForItem = new int[m_Count];

                m_ItemsContainer.onSliding += OnItemsSliding;
                m_ItemsContainer.onChange += OnItemDataSelected;
                m_ItemsContainer.onUnitChange += OnItemDataUpdate;
            }
        }

        private void InitItemsContainer(ref ISlideData[] data)
        {
            for (int i = 0; i < m_Count; i++) {
                CreateItems(i);
            }

            if (m_IsInitSliderAwake) {
                m_ItemsContainer.UnitSpace = m_ItemRendererGapH;
                m_ItemsContainer.InitSlider(ref mItems, data, false);
            }

            // This runs after InitSlider, so the shift adds to the slider's positions. For
            // example, with a gap of 10 each renderer ends up 10 units to the right of where the
            // slider placed it.
            for (int i = 0; i < m_Count; i++) {
                mItems[i].Position2D += new Vector2(m_ItemRendererGapH, 0f);
            }
        }

        /// <summary>
        /// The index is stored before the event is raised, so listeners that read DataSelectedIndex
        /// see the new value.
        /// </summary>
        private void OnItemDataSelected(int dataIndex)
        {
            DataSelectedIndex = dataIndex;
            m_OnListItemDataSelected.Invoke(dataIndex);
        }

        private void CreateItems(int index)
        {
            // The renderer is parented and initialized before m_OnItemRendererCreate is raised, so
            // listeners get a ready item. Its name is then set to its index in the renderer array.
            SlideUnit item = GameObject.Instantiate<SlideUnit>(m_ItemRenderer);
            item.Visable = true;
            item.Parent = m_ItemsContainer.transform;
            item.Init();
            m_OnItemRendererCreate.Invoke(item);
            item.name = index.ToString();
            mItems[index] = item;
            mDataIndexMapForItem[index] = index;
            ListItems.Add(item);
        }

        private void OnItemDataUpdate(ISlideUnit slideUnit, ISlideData slideData)
        {
            // Unit updates are not passed on while IsStopUpdateData is true or DataProvider is
            // empty.
            if (IsStopUpdateData || DataProvider.Count == 0) {
                return;
            }

            if (m_OnListItemDataUpDate != null) {
                m_OnListItemDataUpDate.Invoke(slideUnit, slideData);
            }
        }

        private void OnItemsSliding(ISlideUnit[] items)
        {
            if (m_OnListSliding != null) {
                m_OnListSliding.Invoke(items);
            }
        }
    }

    /// <summary>
    /// These are the payload types for the inspector events: the renderer array passed by the
    /// container, a newly created renderer, a selected data index, and a renderer together with its
    /// data.
    /// </summary>
    [Serializable]
    public class UIItemListSlidingEvent : UnityEvent<ISlideUnit[]> { }

    [Serializable]
    public class UIItemListCreateEvent : UnityEvent<ISlideUnit> { }

    [Serializable]
    public class UIItemDataSelectedEvent : UnityEvent<int> { }

    [Serializable]
    public class ItemDataUpdateEvent : UnityEvent<ISlideUnit, ISlideData> { }
}
