/*
 * Builds two animated lists, levels and lessons, from item data the caller supplies. Each list
 * gets up to five LessonItemUnit instances, each holding a cloned item renderer, and these are
 * handed to a SlideView1 that reports unit/data pairs back through onUnitChange. Enter and exit
 * animations play one unit at a time: the public Enter/Exit methods start the unit at the current
 * cursor, and a FramesTimer callback advances the cursor and starts the next unit until every unit
 * has played. levelIndex and lessonsIndex are those cursors, and each is set back to 0 when its
 * chain ends, so the next chain starts at the first unit. m_SliderMask is shown while an exit
 * chain runs and hidden when any chain ends, and OnExitFinish runs after either exit chain
 * completes.
 */
using Jalnera.Applications.UI;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// 关卡和课程滚动控制
    /// </summary>
    [System.Serializable]
    public class LessonSliderCtrlComponent : MonoBehaviour,IDispose
    {
        /// <summary>
        /// Shown at the start of each exit chain and hidden when any enter or exit chain passes its
        /// last unit.
        /// </summary>
        [SerializeField]
        private Image m_SliderMask;

        /// <summary>
        /// Drives the level list and the lesson list, each with up to five reused slide units that
        /// animate in and out one per timer tick.
        /// </summary>
        public SlideView1 LevelListView => m_LevelListView;
        /// <summary>
        /// Null until InitLessonsData has instantiated a copy of m_LessonsListTempView.
        /// </summary>
        public SlideView1 LessonsListView => m_LessonsListView;
        /// <summary>
        /// Prefabs cloned once per visible slot. CreateLevelItem does nothing when m_LevelSlideUnit
        /// is unassigned, so that slot of m_LevelItems stays null.
        /// </summary>
        [SerializeField] private LessonItemUnit m_LevelSlideUnit;
        [SerializeField] private LessonItemUnit m_LessonsSlideUnit;

        /// <summary>
        /// Used only as a template: every InitLessonsData call instantiates a new copy and stores
        /// it in m_LessonsListView and m_LessonsListObj.
        /// </summary>
        [SerializeField] private SlideView1 m_LessonsListTempView;
        private SlideView1 m_LessonsListView;
        private GameObject m_LessonsListObj;
        [SerializeField, Tooltip("课程列表的个数")] private int m_lessonsCount = 5;
        [SerializeField] private LessonsItemRender m_LessonsItemRender;
        private List<IItemData> mChangeLessonsDataList;
        /// <summary>
        /// Length is min(5, data count). The same units are reused and fed other data through
        /// OnLessonsChangeData.
        /// </summary>
        private ISlideUnit[] m_LessonsItems;
        private ISlideData[] m_LessonsDataList;
        /// <summary>
        /// Cursor into m_LessonsItems, shared by the lesson enter and exit chains. It is back at 0
        /// after a chain has played every unit.
        /// </summary>
        private int lessonsIndex;
        /// <summary>
        /// Replaced by a new timer at every chain step, so OnDestroy reclaims only the most recent
        /// one.
        /// </summary>
        private FramesTimer mLessonsTimer;

        [SerializeField] private SlideView1 m_LevelListView;
        [SerializeField, Tooltip("关卡列表的个数")] private int m_levelCount = 5;
        [SerializeField] private LessonLevelItemRender m_LevelItemRender;
        private List<IItemData> mChangeLevelDataList;
        private ISlideUnit[] m_LevelItems;
        private ISlideData[] m_levelDataList;
        private int levelIndex;
        private FramesTimer mLevelTimer;
        /// <summary>
        /// Both the level and the lesson exit chains start this same delegate, after a final timer
        /// step.
        /// </summary>
        public Action OnExitFinish;
        /// <summary>
        /// Releases both unit arrays and the latest timer of each list, then drops the serialized
        /// references and the exit callback.
        /// </summary>
        void OnDestroy()
        {
            m_LevelItems.Clean();
            m_LevelItems = null;
            m_LessonsItems.Clean();
            m_LessonsItems = null;
            mLevelTimer.Reclaim();
            mLessonsTimer.Reclaim();
            m_LevelSlideUnit = null;
            m_LessonsSlideUnit = null;
            m_SliderMask = null;
            m_LessonsListTempView = null;
            m_LessonsListView = null;
            m_LevelListView = null;
            OnExitFinish = null;
            Destroy(this);
        }
        
        /// <summary>
        /// Copies the caller's list into an ISlideData array, where entries that don't implement
        /// ISlideData become null. It marks the first entries as unlocked, builds the units and
        /// starts the enter chain. Example: with 7 entries, indices 0, 1 and 2 get isLevelUnlock =
        /// true, 5 units are built, and levelIndex starts at 0.
        /// </summary>
        public void InitLevelData(ref List<IItemData> _mChangeLevelDataList)
        {
            levelIndex = 0;
            mChangeLevelDataList = _mChangeLevelDataList;
            int dataListLength = mChangeLevelDataList.Count;
            m_levelDataList = new ISlideData[dataListLength];
            for (int i = 0; i < dataListLength; i++)
            {
                m_levelDataList[i] = mChangeLevelDataList[i] as ISlideData;
                // i <= 2 covers indices 0 to 2, so at most three entries are unlocked here. The
                // cast requires those entries to be LessonViewItemData.
                if(i <= 2)
                {
                    (m_levelDataList[i] as LessonViewItemData).isLevelUnlock = true;
                }
            }
            InitLevelSlider();
            EnterList();
        }

        
        /// <summary>
        /// Creates a new lesson list view under this object on every call and fills
        /// m_LessonsDataList from the caller's list. It keeps played to run when the lesson enter
        /// chain ends, then builds the units and starts that chain from unit 0.
        /// </summary>
        public void InitLessonsData(ref List<IItemData> _mChangeLessonsDataList, Action played)
        {
            m_LessonsListView = GameObject.Instantiate(this.m_LessonsListTempView);
            m_LessonsListObj = m_LessonsListView.gameObject;
            m_LessonsListObj.transform.SetParent(gameObject.transform);
            m_LessonsListObj.transform.localScale = Vector3.one;
            (m_LessonsListObj.transform as RectTransform).anchoredPosition = new Vector2(1.3f, -29);
            // Puts the clone at a fixed index among this object's children, which sets its UI draw
            // order relative to its siblings.
            m_LessonsListObj.transform.SetSiblingIndex(8);
            lessonsIndex = 0;
            mChangeLessonsDataList = _mChangeLessonsDataList;
            int dataListLength = mChangeLessonsDataList.Count;
            m_LessonsDataList = new ISlideData[dataListLength];
            for (int i = 0; i < dataListLength; i++)
            {
                m_LessonsDataList[i] = mChangeLessonsDataList[i] as ISlideData;
            }
            lessonFinishPlayed = played;
            InitLessonsSlider();
            LessonsEnterList();
        }

        private void InitLevelSlider()
        {
            // Five units are created, or fewer when there are fewer data entries, so
            // CreateLevelItem stays within the data.
            m_LevelItems = new ISlideUnit[Mathf.Min(5, m_levelDataList.Length)];
            for (int i = 0; i < m_LevelItems.Length; i++)
            {
                CreateLevelItem(i);
            }
            // The += adds the handler on every call, so a second InitLevelData registers
            // OnLevelChangeData again on the same serialized view.
            m_LevelListView.onUnitChange += OnLevelChangeData;
            // The handler is attached before InitSlider, so it is already in place for any
            // onUnitChange raised during initialization.
            m_LevelListView.InitSlider(ref m_LevelItems, m_levelDataList);
        }
        private Action lessonFinishPlayed;
        private void InitLessonsSlider()
        {
            m_LessonsItems = new ISlideUnit[Mathf.Min(5, m_LessonsDataList.Length)];
            for (int i = 0; i < m_LessonsItems.Length; i++)
            {
                CreateLessonsItem(i);
            }
            // m_LessonsListView is a fresh clone on each InitLessonsData call, so this handler is
            // attached once per clone.
            m_LessonsListView.onUnitChange += OnLessonsChangeData;
            m_LessonsListView.InitSlider(ref m_LessonsItems, m_LessonsDataList);
        }

        /// <summary>
        /// Clones the unit and the renderer and parents the renderer under the unit. It fills the
        /// renderer with the data at the same index and stores the unit in its slot, named after
        /// that index. index must be below the length of both arrays.
        /// </summary>
        private void CreateLevelItem(int index)
        {
            if (m_LevelSlideUnit != null)
            {
                var item = GameObject.Instantiate(m_LevelSlideUnit);
                item.Init();
                item.name = index.ToString();
                var itemData = GameObject.Instantiate(m_LevelItemRender);
                itemData.transform.SetParent(item.transform);
                itemData.UpdateContent(m_levelDataList[index] as IItemData);
                item.child = itemData;
                m_LevelItems[index] = item;
            }
        }

        /// <summary>
        /// Same steps as CreateLevelItem but with no check for an unassigned prefab.
        /// </summary>
        private void CreateLessonsItem(int index)
        {
            var item = GameObject.Instantiate(m_LessonsSlideUnit);
            item.Init();
            item.name = index.ToString();
            var itemData = GameObject.Instantiate(this.m_LessonsItemRender);
            itemData.transform.SetParent(item.transform);
            itemData.UpdateContent(m_LessonsDataList[index]as IItemData);
            item.child = itemData;
            m_LessonsItems[index] = item;
        }

        /// <summary>
        /// 元素更新刷新回调
        /// </summary>
        /// <param name="arg0"></param>
        /// <param name="arg1"></param>
        private void OnLevelChangeData(ISlideUnit arg0, ISlideData arg1)
        {
            var item = arg0 as LessonItemUnit;
            IItemData data = arg1 as IItemData;
            if (item != null && arg1 != null)
            {
                item.child.UpdateContent(data);
            }
        }
        /// <summary>
        /// If arg1 is not an IItemData, data is null. LessonsItemRender.UpdateContent then
        /// re-renders the data it already holds.
        /// </summary>
        private void OnLessonsChangeData(ISlideUnit arg0, ISlideData arg1)
        {
            var item = arg0 as LessonItemUnit;
            IItemData data = arg1 as IItemData;
            if (item != null && arg1 != null)
            {
                item.child.UpdateContent(data);
            }
        }

        /// <summary>
        /// Plays unit levelIndex and schedules EnterFinish. Example with 5 units: units 0 to 4
        /// play, and the fifth EnterFinish call finds levelIndex 5, hides the mask and resets the
        /// cursor to 0.
        /// </summary>
        public void EnterList()
        {
            // Any cursor at or past the unit count restarts from unit 0, which keeps the array
            // access in range.
            if (levelIndex >= m_LevelItems.Length)
                levelIndex = 0;
            (m_LevelItems[levelIndex] as LessonItemUnit).child.ItemViewProcess.EnterView();
            mLevelTimer = new FramesTimer(0.1f, 1, false);
            mLevelTimer.Start(EnterFinish, null, 1);
        }

        /// <summary>
        /// Each call advances the cursor and plays one more unit, or ends the chain. A new timer is
        /// created per step, with 0.1f passed to its constructor.
        /// </summary>
        private void EnterFinish()
        {
            levelIndex++;
            if (levelIndex >= m_LevelItems.Length)
            {
                m_SliderMask.Visible(false);
                levelIndex = 0;
                return;
            }
            else
            {
                (m_LevelItems[levelIndex] as LessonItemUnit).child.ItemViewProcess.EnterView();
                mLevelTimer = new FramesTimer(0.1f, 1, false);
                mLevelTimer.Start(EnterFinish, null, 1);
            }
        }

        /// <summary>
        /// The mask is shown before the first unit exits and stays visible until ExitFinish passes
        /// the last unit.
        /// </summary>
        public void ExitList()
        {
            if (levelIndex >= m_LevelItems.Length)
                levelIndex = 0;
            m_SliderMask.Visible(true);
            (m_LevelItems[levelIndex] as LessonItemUnit).child.ItemViewProcess.ExitView();
            mLevelTimer = new FramesTimer(0.1f, 1, false);
            mLevelTimer.Start(ExitFinish, null, 1);
        }

        private void ExitFinish()
        {
            levelIndex++;
            if (levelIndex >= m_LevelItems.Length)
            {
                m_SliderMask.Visible(false);
                levelIndex = 0;
                // The final step uses 0.2f instead of 0.1f. OnExitFinish is read now, so a
                // delegate assigned after this point is not the one started.
                mLevelTimer = new FramesTimer(0.2f, 1, false);
                mLevelTimer.Start(OnExitFinish, null, 1);
                return;
            }
            else
            {
                (m_LevelItems[levelIndex] as LessonItemUnit).child.ItemViewProcess.ExitView();
                mLevelTimer = new FramesTimer(0.1f, 1, false);
                mLevelTimer.Start(ExitFinish, null, 1);
            }
        }

        public void LessonsEnterList()
        {
            if (lessonsIndex >= m_LessonsItems.Length)
                lessonsIndex = 0;
            (m_LessonsItems[lessonsIndex] as LessonItemUnit).child.ItemViewProcess.EnterView();
            mLessonsTimer = new FramesTimer(0.1f, 1, false);
            mLessonsTimer.Start(LessonsEnterFinish, null, 1);
        }

        private void LessonsEnterFinish()
        {
            lessonsIndex++;
            if (lessonsIndex >= m_LessonsItems.Length)
            {
                // played from InitLessonsData runs before the mask is hidden and the cursor is
                // reset.
                lessonFinishPlayed?.Invoke();
                m_SliderMask.Visible(false);
                lessonsIndex = 0;
                return;
            }
            else
            {
                (m_LessonsItems[lessonsIndex] as LessonItemUnit).child.ItemViewProcess.EnterView();
                mLessonsTimer = new FramesTimer(0.1f, 1, false);
                mLessonsTimer.Start(LessonsEnterFinish, null, 1);
            }
        }

        /// <summary>
        /// Mirrors ExitList for the lesson units and ends in the same OnExitFinish delegate.
        /// </summary>
        public void LessonsExitList()
        {
            if (lessonsIndex >= m_LessonsItems.Length)
                lessonsIndex = 0;
            m_SliderMask.Visible(true);
            (m_LessonsItems[lessonsIndex] as LessonItemUnit).child.ItemViewProcess.ExitView();
            mLessonsTimer = new FramesTimer(0.1f, 1, false);
            mLessonsTimer.Start(LessonsExitFinish, null, 1);
        }

        private void LessonsExitFinish()
        {
            lessonsIndex++;
            if (lessonsIndex >= m_LessonsItems.Length)
            {
                m_SliderMask.Visible(false);
                lessonsIndex = 0;
                mLessonsTimer = new FramesTimer(0.2f, 1, false);
                mLessonsTimer.Start(OnExitFinish, null, 1);
                return;
            }
            else
            {
                (m_LessonsItems[lessonsIndex] as LessonItemUnit).child.ItemViewProcess.ExitView();
                mLessonsTimer = new FramesTimer(0.1f, 1, false);
                mLessonsTimer.Start(LessonsExitFinish, null, 1);
            }
        }

        /// <summary>
        /// Unity's Destroy takes effect after the current frame's update, so childCount and
        /// GetChild(i) stay stable while the loop runs. The clone itself is destroyed afterwards.
        /// </summary>
        public void RevertLessonList()
        {
            m_LessonsDataList.Clean();
            m_LessonsDataList = null;
            int childCount = m_LessonsListView.transform.childCount;
            for (int i=0;i< childCount;i++)
            {
                GameObject.Destroy(m_LessonsListView.transform.GetChild(i).gameObject);
            }
            GameObject.Destroy(m_LessonsListObj);
        }
        /// <summary>
        /// Replays the lesson enter chain on the existing units, without rebuilding data or the
        /// view.
        /// </summary>
        public void ReInitLessonList()
        {
            LessonsEnterList();
        }
        /// <summary>
        /// Reactivates the first transform child of every level unit.
        /// </summary>
        public void ResetLevelList()
        {
            for(int i=0;i< m_LevelItems.Length; i++)
            {
                (((m_LevelItems[i]) as LessonItemUnit).transform.GetChild(0)).gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Drops only the reference to the caller's level list. Units and timers are released in
        /// OnDestroy, and the lesson view in RevertLessonList.
        /// </summary>
        public void Dispose()
        {
            mChangeLevelDataList = null;
        }
    }
}
