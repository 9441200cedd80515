/*
 * Builds the syllabus list for the current level inside a recycling slide view. On the first Init
 * it reads the level's child lessons from the missions proxy, turns each one into a title and
 * description entry, creates up to five row copies from a template, and hands the rows and data to
 * the slide view. After that, the slide view reports through onUnitChange each row that gets bound
 * to another entry, and OnChangeData refreshes that row. Later Init calls do nothing, so the list
 * reflects the level at the time of the first call.
 */
namespace Jalnera.Game
{
    using Jalnera.Framework.Interfaces;
    using UnityEngine;
    using System.Collections.Generic;
    using Jalnera.Framework.Tools;
    using System.Text.RegularExpressions;

    public class ThirdNavSyllabus : MonoBehaviour, IDispose
    {
        [SerializeField] private SlideView1 m_SlideView = null;
        [SerializeField] private ThirdNavSyllabusItem m_Template = null;
        private ProxyEnMissions proxyEnMissions;
        /// <summary>
        /// Filled once by ParseItemDataList, in the order in which the proxy returns the lessons.
        /// </summary>
        private List<ThirdNavItemData> mChangeDataList = new List<ThirdNavItemData>();
        private ISlideUnit[] m_Items;
        private ProxyModulesData proxyModulesData;

        /// <summary>
        /// Guards Init so that the rows and the event handler are set up only once.
        /// </summary>
        private bool isInit;

        public void Init()
        {
            if (isInit)
                return;
            ParseItemDataList();
            // Up to five reusable rows are created and the slide view recycles them. CreateSlideUnitItem
            // indexes the data list directly, so no more rows than lessons are created.
            m_Items = new ISlideUnit[Mathf.Min(5, mChangeDataList.Count)];
            int i;
            for (i = 0; i < m_Items.Length; i++)
                CreateSlideUnitItem(i);
            // Subscribed before InitSlider so that any rebind raised during InitSlider also
            // reaches OnChangeData.
            m_SlideView.onUnitChange += OnChangeData;
            // With no lessons, both arrays are empty.
            m_SlideView.InitSlider(ref m_Items, mChangeDataList.ToArray(), false);
            isInit = true;
        }

        /// <summary>
        /// Rows or data of other types are skipped.
        /// </summary>
        private void OnChangeData(ISlideUnit arg0, ISlideData arg1)
        {
            ThirdNavSyllabusItem item = arg0 as ThirdNavSyllabusItem;
            ThirdNavItemData data = arg1 as ThirdNavItemData;

            if (item != null && data != null)
            {
                item.UpdateSyllabusData(data);
            }
        }

        /// <summary>
        /// Names the copy after its slot and fills it with the entry at the same index.
        /// </summary>
        private void CreateSlideUnitItem(int index)
        {
            ThirdNavSyllabusItem _item = Instantiate(m_Template);
            _item.Init();
            _item.name = index.ToString();
            m_Items[index] = _item;
            ThirdNavItemData _data = mChangeDataList[index];
            _item.UpdateSyllabusData(_data);
        }

        private void ParseItemDataList()
        {
            proxyEnMissions = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            proxyModulesData = ApplicationExtensions.GetDataProxy<ProxyModulesData>(Consts.PROXY_MODULES_DATA);
            var childrenList = proxyEnMissions.GetChildCourseProgressData(proxyModulesData.CurrentLevelId);
            var cnt = childrenList.Count;
            for (int i = 0; i < cnt; i++)
            {
                var item = childrenList[i];
                // The title joins the prefix, the lesson's word_sort number, two spaces and the
                // lesson name. Regex.Unescape turns escape sequences stored in w_name, such as \n,
                // into real characters.
                string title = "Lesson ".Append(item.word_sort.ToString(), "  ",
                    Regex.Unescape(item.w_name));
                string content = item.Decs;
                var _temp = new ThirdNavItemData
                {
                    title = title,
                    content = content
                };
                mChangeDataList.Add(_temp);
            }
        }

        public void Dispose()
        {
            DestroyImmediate(this);
        }

        /// <summary>
        /// Unsubscribes before dropping the slide view, then passes the rows and the data list to
        /// Utils.Reclaim.
        /// </summary>
        private void OnDestroy()
        {
            m_SlideView.onUnitChange -= OnChangeData;
            m_SlideView = null;
            Utils.Reclaim(ref m_Items);
            Utils.Reclaim(ref mChangeDataList);
            proxyEnMissions = null;
            proxyModulesData = null;
            m_Template = null;
        }
    }
}
