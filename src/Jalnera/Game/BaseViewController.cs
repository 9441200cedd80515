/*
 * Keeps a list of data items and one cell per item. Setting CellData triggers Refresh, which
 * reuses existing cells in order and clones the template only when it runs out. Cells left over
 * from a longer earlier list are hidden, not destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 列表视图控制器：为每条数据准备一个 Cell（复用已有的，不够时从模板复制），多余的隐藏
    /// </summary>
    public class BaseViewController<T> : MonoBehaviour
    {
        [SerializeField]
        protected BaseCell<T> m_CellTemplate;
        [SerializeField]
        protected Transform m_Content;

        /// <summary>
        /// This pool only grows. Cells are never removed, so the index of a cell always matches the
        /// index of the data item it last showed.
        /// </summary>
        protected readonly List<BaseCell<T>> mCells = new List<BaseCell<T>>();
        private List<T> mCellData = new List<T>();

        /// <summary>
        /// The data shown; setting it refreshes every cell.
        /// </summary>
        public List<T> CellData
        {
            get { return mCellData; }
            set
            {
                // A null list becomes an empty list, so Refresh runs with a count of 0 and hides
                // every cell.
                mCellData = value ?? new List<T>();
                Refresh();
            }
        }

        protected virtual void Refresh()
        {
            if (m_CellTemplate != null)
            {
                // The template is hidden so the prefab object itself never appears as an extra
                // row. Clones are activated one by one below.
                m_CellTemplate.gameObject.SetActive(false);
            }
            // Cells are created under m_Content when it is set, and under this object otherwise.
            Transform parent = m_Content != null ? m_Content : transform;
            int count = mCellData.Count;
            for (int i = 0; i < count; i++)
            {
                BaseCell<T> cell;
                if (i < mCells.Count)
                {
                    cell = mCells[i];
                }
                else
                {
                    cell = Instantiate(m_CellTemplate, parent);
                    mCells.Add(cell);
                }
                cell.gameObject.SetActive(true);
                cell.UpdateContent(mCellData[i]);
            }
            // Example: with 5 cells and 3 items, cells 0–2 show the data and cells 3 and 4 are
            // hidden, ready for reuse on a later Refresh.
            for (int i = count; i < mCells.Count; i++)
            {
                mCells[i].gameObject.SetActive(false);
            }
        }
    }
}
