/*
 * Abstract base for data models identified by an integer ID. Its SetValue overloads do nothing
 * unless a derived model overrides them, and SetResult lets a derived model either add to or
 * replace an integer field.
 */
using Jalnera.Framework.Interfaces;
using UnityEngine;
namespace Jalnera.Framework.Data.Models
{
    /// <summary>
    /// 模型数据基类
    /// </summary>
    public abstract class Model : IModel
    {
        /// <summary>
        /// 返回此数据的唯一ID
        /// </summary>
        public abstract int ID { get; }

        /// <summary>
        /// 复制一份属性数据
        /// </summary>
        /// <returns></returns>
        public IModel Copy(IModel model)
        {
            return null;
        }
        public virtual void Dispose()
        {
        }

        public virtual void SetValue(int value, int field = int.MaxValue, bool isCover = false)
        {
        }
        public virtual void SetValue(bool value, int field = int.MaxValue)
        {
        }
        public virtual void SetValue(float value, int field = int.MaxValue, bool isCover = false)
        {
        }
        public virtual void SetValue(IModel value, int field = int.MaxValue)
        {
        }
        /// <summary>
        /// With isCover true the value is added to the old one, otherwise it replaces it: old 5 and
        /// value 3 give 8 or 3. Only old is written.
        /// </summary>
        protected void SetResult(bool isCover, ref int old, ref int value)
        {
            old = isCover ? old + value : value;
        }
    }
}
