/*
 * Base for a small control inside a function block. Subclasses supply its size and the click
 * wiring over the m_Items slots, and they may override the name, the icon and the tip badge. A
 * control can also build child controls from a range of config ids, using prefab templates and
 * icons looked up by name, and find them later by key.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Jalnera.Game
{
    /// <summary>
    /// 功能块里的一个小控件：m_Items 按固定位置存放它的界面元素；可带一组子项
    /// </summary>
    public abstract class IItemEntry : MonoBehaviour
    {
        /// <summary>
        /// Slot order is fixed for each control type; the index passed to SetItemCallback refers to
        /// this order.
        /// </summary>
        [SerializeField]
        protected Component[] m_Items;

        private string mItemName;
        private List<IItemEntry> mOtherItems;

        public RectTransform RectTran
        {
            // Null if the object has no RectTransform, because the cast uses as.
            get { return transform as RectTransform; }
        }

        /// <summary>
        /// 唯一索引
        /// </summary>
        public string ItemKeyName { get; set; }

        /// <summary>
        /// 显示的名字
        /// </summary>
        public virtual string ItemName
        {
            get { return mItemName; }
            set { mItemName = value; }
        }

        /// <summary>
        /// 图标；没有图标位的控件不显示它
        /// </summary>
        public virtual Sprite Icon
        {
            // Write-only; the base ignores the value.
            set { }
        }

        public abstract float ItemHeight { get; }

        public abstract float ItemWidth { get; }

        /// <summary>
        /// 为第 index 个元素设置点击回调
        /// </summary>
        public abstract void SetItemCallback(int index, UnityAction action);

        /// <summary>
        /// 提示角标；没有提示位的控件不显示它
        /// </summary>
        public virtual void SetTipsState(bool isVisable, string tipText = "New")
        {
        }

        public bool HasOtherItems
        {
            get { return mOtherItems != null && mOtherItems.Count > 0; }
        }

        /// <summary>
        /// 按配置 startId..endId（含两端）用模板建出子项，挂在本控件下
        /// </summary>
        public void InitOtherItem(IParentConfig config, int startId, int endId,
            IDictionary<string, IItemEntry> templateDic, IDictionary<string, Sprite> iconDic)
        {
            // Each call starts a new child list, so GetOtherItem finds only the children built by
            // the last call.
            mOtherItems = new List<IItemEntry>();
            // Both ends are included: 1 to 3 tries ids 1, 2 and 3; a start above the end builds
            // nothing, and HasOtherItems stays false.
            for (int id = startId; id <= endId; id++)
            {
                ItemContent content = config.GetOtherItemContent(id);
                // Ids with no content, or whose content is not valid for Android, are skipped.
                if (content == null || !content.AndroidValid)
                {
                    continue;
                }
                IItemEntry item = Object.Instantiate<IItemEntry>(templateDic[content.PrefabName]);
                item.RectTran.SetParent(transform);
                // SetParent keeps the world transform by changing the local scale, so the scale is
                // set back to one after parenting.
                item.RectTran.localScale = Vector3.one;
                item.ItemName = config[content.NameId, LanguageType.Chinese];
                item.ItemKeyName = content.ItemKeyName;
                // An empty icon name gives a null icon without a dictionary lookup.
                item.Icon = string.IsNullOrEmpty(content.IconName) ? null : iconDic[content.IconName];
                mOtherItems.Add(item);
            }
        }

        /// <summary>
        /// 按唯一索引找子项，没有时为 null
        /// </summary>
        public IItemEntry GetOtherItem(string itemKey)
        {
            if (mOtherItems == null || string.IsNullOrEmpty(itemKey))
            {
                return null;
            }
            for (int i = 0; i < mOtherItems.Count; i++)
            {
                // Linear search; the first child with a matching key is returned.
                if (mOtherItems[i].ItemKeyName == itemKey)
                {
                    return mOtherItems[i];
                }
            }
            return null;
        }

        /// <summary>
        /// 转为具体的控件类型，类型不符时为 null
        /// </summary>
        public T Cast<T>() where T : IItemEntry
        {
            return this as T;
        }
    }
}
