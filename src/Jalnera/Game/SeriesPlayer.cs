/*
 * Cycles one SeriesItem view through an array of header-and-name entries. Init stores the array
 * and shows entry 0, and Play and Stop gate Update. Update advances the index on a timer and wraps
 * at the end. Each advance redraws the item before raising onChange, so listeners find the new
 * entry already shown.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Jalnera.Game
{
    /// <summary>
    /// 轮流显示一组数据（头像与名字）：播放时每隔 m_Interval 秒换到下一项（循环），换项后触发 onChange
    /// </summary>
    public class SeriesPlayer : MonoBehaviour, ISeriesPlayer
    {
        [SerializeField]
        private SeriesItem m_Item;
        [SerializeField, Range(0.1f, 10f)]
        private float m_Interval = 2f;

        public event UnityAction onChange;

        private ISeriesData[] mDatas;
        private int mIndex;
        private float mTime;
        private bool mIsPlaying;

        public void Init(ISeriesData[] data)
        {
            mDatas = data;
            mIndex = 0;
            mTime = 0f;
            if (m_Item == null)
            {
                // When none is assigned in the inspector, falls back to the first SeriesItem among
                // the children, inactive ones included.
                m_Item = GetComponentInChildren<SeriesItem>(true);
            }
            if (m_Item != null)
            {
                m_Item.Init();
            }
            Show(mIndex);
        }

        public void Play()
        {
            mIsPlaying = true;
            // Resetting the timer makes the first switch come a full interval after Play, not
            // sooner.
            mTime = 0f;
        }

        public void Stop()
        {
            mIsPlaying = false;
        }

        private void Update()
        {
            if (!mIsPlaying || mDatas == null || mDatas.Length == 0)
            {
                return;
            }
            mTime += Time.deltaTime;
            if (mTime < m_Interval)
            {
                return;
            }
            // Time past the interval is dropped, not carried over. With 3 entries at index 2, (2 +
            // 1) % 3 gives 0, so playback loops.
            mTime = 0f;
            mIndex = (mIndex + 1) % mDatas.Length;
            Show(mIndex);
            if (onChange != null)
            {
                onChange();
            }
        }

        private void Show(int index)
        {
            // A null or out-of-range entry is skipped, which leaves the previous content on the
            // item.
            if (m_Item == null || mDatas == null || index >= mDatas.Length || mDatas[index] == null)
            {
                return;
            }
            m_Item.ItemSprite = mDatas[index].Header;
            m_Item.Content = mDatas[index].Name ?? string.Empty;
        }
    }
}
