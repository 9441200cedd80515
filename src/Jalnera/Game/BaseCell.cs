using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 列表 Cell 基类：由 BaseViewController 按数据创建并刷新
    /// </summary>
    public abstract class BaseCell<T> : MonoBehaviour
    {
        /// <summary>
        /// Shows one data item in this cell.
        /// </summary>
        public abstract void UpdateContent(T item);
    }
}
