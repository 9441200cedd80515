/*
 * Abstract base for a parent-center section made of function blocks, each holding item entries.
 * Subclasses supply the size and build the blocks in Init from a config. This base offers block
 * and item lookup by key, a visibility switch with hooks, and access to the position through the
 * RectTransform.
 */
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public abstract class IParentCenter : MonoBehaviour
    {
        [SerializeField]
        private Text m_PartName = null;
        [SerializeField]
        protected IFuncBlock m_Template = null;
        [SerializeField]
        protected float m_ItemOffset = 0;
        [SerializeField]
        protected float m_BlockOffset = 0;

        /// <summary>
        /// Null until a subclass fills it. GetBlock needs it set, while GetItem returns null when
        /// it is not.
        /// </summary>
        protected IList<IFuncBlock> mBlocks = null;
        public abstract float Height { get; }
        public abstract float Width { get; }
        public Vector2 Position2D { get { return this.RectTrans.anchoredPosition; } set { this.RectTrans.anchoredPosition = value; } }

        public RectTransform RectTrans { get { return this.transform as RectTransform; } }
        public bool Visable
        {
            get
            {
                return this.gameObject.activeSelf;
            }

            // The hooks run after the active state changes, on every assignment, even when the
            // value is the same.
            set
            {
                this.gameObject.SetActive(value);
                if (value)
                {
                    WhenVisable();
                }
                else
                {
                    WhenInvisable();
                }
            }
        }

        protected virtual void WhenVisable()
        {
            
        }

        protected virtual void WhenInvisable()
        {

        }
        public UnityAction<string> onSetTitle;

        /// <summary>
        /// Returns the first block whose key matches exactly, or null.
        /// </summary>
        public IFuncBlock GetBlock(string name)
        {
            for (int i = 0; i < mBlocks.Count; i++)
            {
                if (mBlocks[i].BlockKeyName == name)
                {
                    return mBlocks[i];
                }
            }

            return null;
        }

        public IItemEntry GetItem(string blockName, string itemName)
        {
            return GetItem<IItemEntry>(blockName, itemName);
        }
        /// <summary>
        /// Returns null for empty keys or missing blocks. Blocks are scanned in order, and a block
        /// with a matching key is asked for the entry directly. Every block, matching or not, then
        /// has its entries' other items searched, so an item key can also be found through another
        /// block's nested items.
        /// </summary>
        public virtual T GetItem<T>(string blockKey, string itemKey) where T : IItemEntry
        {
            if (mBlocks == null || string.IsNullOrEmpty(blockKey) || string.IsNullOrEmpty(itemKey))
            {
                return null;
            }

            IItemEntry item = null;

            for (int i = 0; i < mBlocks.Count; i++)
            {
                if (mBlocks[i].BlockKeyName == blockKey)
                {
                    item = mBlocks[i].GetEntry(itemKey);

                    if (item != null)
                        return item.Cast<T>();
                }

                var list = mBlocks[i].GetEntryList();

                for (int j = 0; j < list.Count; j++)
                {
                    if (list[j].HasOtherItems)
                    {
                        item = list[j].GetOtherItem(itemKey);

                        if (item != null)
                            return item.Cast<T>();
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Empty by default. Subclasses override it to build their blocks.
        /// </summary>
        public virtual void Init(IParentConfig config, float viewHeight, RectTransform view = null)
        {
        }

        /// <summary>
        /// Overwrites the template and both spacings set in the inspector.
        /// </summary>
        public void SetBlockTemplate(IFuncBlock block, float blockOffset, float itemOffset)
        {
            m_Template = block;
            m_BlockOffset = blockOffset;
            m_ItemOffset = itemOffset;
        }

    }
}
