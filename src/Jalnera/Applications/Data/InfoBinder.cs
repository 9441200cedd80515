/*
 * A serializable index-and-name pair used as an entry of an info map, where the name also serves
 * as its lookup key.
 */
using Jalnera.Applications.Interfaces;
using Jalnera.Framework.Tools;
using System;
using UnityEngine;

namespace Jalnera.Applications.Data
{
    /// <summary> 信息绑定类 </summary>
    [Serializable]
    public class InfoBinder : IInfoMapItem<string>
    {
        /// <summary> 类型索引 </summary>
        [SerializeField] private int m_Index;

        /// <summary> 类型名称 </summary>
        [SerializeField] private string m_Name;

        #region API
        public virtual void Dispose()
        {
            m_Index = default(int);
            m_Name = string.Empty;
        }
        #endregion
        #region IInfoType
        public int GetInfoIndex() { return m_Index; }

        public string GetInfoName() { return m_Name; }

        public void SetInfoKey(string key)
        {
            // Only an empty name is replaced, so the first key set sticks until Dispose resets the
            // name to empty.
            if (m_Name.IsNullOrEmpty())
                this.m_Name =  key;
        }

        public void SetInfoIndex(int value) { m_Index = value; }
        #endregion
    }
}
