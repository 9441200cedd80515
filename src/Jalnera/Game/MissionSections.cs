/*
 * Tracks progress through a fixed number of sections: InitConfig resets the position to zero,
 * NextSection advances it without passing the count, and IsMissionFinish reports when the count
 * has been reached.
 */
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 流程片段
    /// </summary>
    [System.Serializable]
    public class MissionSections
    {
        [SerializeField]
        private int m_Current;
        [SerializeField]
        private int m_SectionCount;

        /// <summary>
        /// 初始化流程片段数量
        /// </summary>
        /// <param name="maxValue">流程片段数量</param>
        public void InitConfig(int maxValue)
        {
            m_Current = 0;
            m_SectionCount = maxValue;
        }

        /// <summary>
        /// 进行下一个片段
        /// </summary>
        public void NextSection()
        {
            // With a count of 3, three calls bring Current to 3 and the mission is finished;
            // further calls leave it at 3. A count of 0 or less is finished immediately.
            if (m_Current < m_SectionCount)
            {
                m_Current++;
            }
        }

        /// <summary>
        /// 当前流程片段是否结束
        /// </summary>
        public bool IsMissionFinish
        {
            get
            {
                return m_Current >= m_SectionCount ? true : false;
            }
        }

        /// <summary>
        /// 当前流程片段 下标
        /// </summary>
        public int Current
        {
            get
            {
                return this.m_Current;
            }
        }
    }
}
