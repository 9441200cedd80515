/*
 * Builds one titled block of questions. InitBlock creates an item per question from the template
 * under the block itself, stacks the items below the title area and works out the block's full
 * height. Clicks from any item are forwarded through ClickInfoCallback as the block key, title and
 * question text, together with the item's scroll position. SortItem sets Height and mOffsetY,
 * which let the owning page place the block by its visual centre.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jalnera.Game
{
    public sealed class SubjectBlock : MonoBehaviour, ISubjectBlock
    {
        [SerializeField] private QuestionItem m_ItemTemplate;
        [SerializeField] private Text m_Title;
        [SerializeField] private RectTransform m_TitleRect;

        private string mKey;
        private float mHeight;
        private float mOffsetY;
        private RectTransform mRectTrans;
        private IQuestionItem[] mItems;
        /// <summary>
        /// One array is reused for every click, so handlers receive the same instance and the next
        /// click overwrites its contents.
        /// </summary>
        private string[] mBlockInfo;
        private Action<string[], float> onItemClick;

        float ISubjectBlock.Height => this.mHeight;

        Transform ISubjectBlock.Parent { set { this.transform.SetParent(value); this.transform.localScale = Vector3.one; } }

        /// <summary>
        /// Subtracts the gap between the rect's centre and the visual centre that includes the
        /// title, so callers pass the centre they want for the whole block.
        /// </summary>
        Vector2 ISubjectBlock.Position { set => this.mRectTrans.anchoredPosition = value - new Vector2(0, this.mOffsetY); }

        Action<string[], float> ISubjectBlock.ClickInfoCallback { set => this.onItemClick = value; }

        void ISubjectBlock.InitBlock(ISubjectParam blockParam)
        {
            this.mBlockInfo = new string[3];
            this.mRectTrans = this.transform as RectTransform;
            this.m_Title.text = blockParam.BlockTitle;
            this.mKey = blockParam.BlockKey;
            this.mHeight = blockParam.DefaultHeight;
            var qps = blockParam.Items;
            // When there are no items, mItems stays an empty array.
            mItems = new IQuestionItem[0];
            if (qps.Length != 0)
            {
                mItems = new IQuestionItem[qps.Length];

                for (int i = 0; i < mItems.Length; i++)
                {
                    mItems[i] = Instantiate(this.m_ItemTemplate);
                    mItems[i].Parent = this.transform;
                    mItems[i].Init(qps[i]);
                    mItems[i].OnClick = ItemClick;
                }
            }

            SortItem(blockParam.ItemOffset);
        }

        private void ItemClick(string item, float pos)
        {
            this.mBlockInfo[0] = this.mKey;
            this.mBlockInfo[1] = this.m_Title.text;
            this.mBlockInfo[2] = item;
            this.onItemClick?.Invoke(this.mBlockInfo, pos);
        }

        IQuestionItem ISubjectBlock.GetItem(string key)
        {
            for (int i = 0; i < this.mItems.Length; i++)
            {
                if (this.mItems[i].ItemKey == key)
                {
                    return this.mItems[i];
                }
            }

            return null;
        }

        private void SortItem(Vector2 offset)
        {
            // Example: default height 40, three items 30 high and offset.y 10. offsetY is -20 - 15
            // = -35, the items sit at -35, -75 and -115, and the rect height becomes 40 + 3 × 40 -
            // 10 = 150.
            var offsetY = mItems.Length == 0 ? 0f : -this.mHeight / 2 - mItems[0].ItemHeight / 2;
            for (int i = 0; i < mItems.Length; i++)
            {
                mItems[i].Position = new Vector2(offset.x, offsetY - i * (mItems[i].ItemHeight + offset.y));
                this.mHeight += mItems[i].ItemHeight + offset.y;
            }

            this.mHeight -= mItems.Length == 0 ? 0f : offset.y;
            this.mRectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, this.mHeight);
            // With a title at y 20 that is 40 high, mHeight becomes 150 + 20 + 20 = 190 and
            // mOffsetY becomes 95 - 75 = 20, which Position later subtracts.
            this.mHeight += this.m_TitleRect.anchoredPosition.y + this.m_TitleRect.rect.height / 2;
            this.mOffsetY = this.mHeight / 2 - this.mRectTrans.rect.height / 2;
        }
    }
}
