/*
 * Builds one heading group of name elements. InitItem takes element items from a pool, places them
 * four to a row below the heading and records the block's height, which NickNameSelect uses to
 * stack the next group. SetItemCallback adds a string callback to every placed element. Recycle
 * sends the elements back to the same pool and empties the list, so a group can be rebuilt later.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = System.Object;

namespace Jalnera.Game
{
    /// <summary>
    /// 昵称选择标签组
    /// </summary>
    public class LabelItem : ISearchItem
    {
        [SerializeField]
        private Sprite[] m_SpriteBg;

        [SerializeField] private ElementItem m_Element;

        private List<ElementItem> mCurElement = new List<ElementItem>();

        /// <summary>
        /// InitItem and Recycle must take and return element items under this same key.
        /// </summary>
        private const int ItemPoolKey = 100000;

        private bool mIsFavourateLable;

        /// <summary>
        /// Index 0 of m_SpriteBg is the favourite background and index 1 is the normal one, so the
        /// array needs two entries. The image is resized to the new sprite's native size.
        /// </summary>
        public bool IsFavourateLabel
        {
            set
            {
                mIsFavourateLable = value;
                if (mIsFavourateLable)
                {
                    m_ImageBg.sprite = m_SpriteBg[0];
                }
                else
                {
                    m_ImageBg.sprite = m_SpriteBg[1];
                }
                m_ImageBg.SetNativeSize();
            }
        }

        public float LabelBlockHeight { get; set; }

        public void InitItem(string[] contents, float width, ToggleGroup group)
        {
            // An empty array returns before anything is set, so LabelBlockHeight keeps its earlier
            // value.
            if (contents.Length == 0)
                return;
            float hOffset = -2 * this.Height;
            for (int i = 0; i < contents.Length; i++)
            {
                ElementItem item = GameObjectPoolManager.Instance.FromComponentPool<ElementItem>(ItemPoolKey, ref m_Element);
                item.Parent = this.transform;
                // A new row starts at every fourth element. For example, with a heading Height of
                // 40 and an item height of 30, row 0 sits at -80 and row 1 at -80 - 50 = -130.
                if(i!=0 && i%4==0)
                    hOffset -= 5* item.Height/3;
                item.SetGroup(group);
                item.Content = contents[i];
                // Column centres fall at 1/8, 3/8, 5/8 and 7/8 of width, shifted left by half this
                // item's Width. With width = Width = 800, columns land at -300, -100, 100 and 300.
                item.Position2D = new Vector2(width / 8 + i % 4 * width / 4 - Width / 2, hOffset);
                mCurElement.Add(item);
            }
            // Continuing the example, the height is 130 + 20 + 15 = 165.
            LabelBlockHeight = Mathf.Abs(hOffset) + Height/2 + mCurElement[mCurElement.Count - 1].Height / 2;
        }

        public void SetItemCallback(UnityEngine.Events.UnityAction<string> info)
        {
            if (info != null)
            {
                mCurElement.ForEach(e => 
                {
                    e.onCallback += info;
                });
            }
        }

        public override void Recycle()
        {
            base.Recycle();
            for (int i = 0; i < mCurElement.Count; i++)
            {
                GameObjectPoolManager.Instance.ToPool<ElementItem>(ItemPoolKey, mCurElement[i],item=>item.Recycle());
            }
            mCurElement.Clear();
        }
    }
}
