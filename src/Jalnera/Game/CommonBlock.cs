/*
 * Builds the block's entries from an inclusive range of config ids, sizes the block, then stacks
 * the entries vertically beneath it. IFuncBlock.Init must fill the template and icon dictionaries
 * before InitItem runs, and SortItem relies on the entries and heights that InitItem leaves
 * behind.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Jalnera.Game
{
    public class CommonBlock : IFuncBlock //通用类型的功能块
    {
        protected override void InitItem(IParentConfig config, int startId, int endId, float offset)
        {


            // Height starts at the block's own rect and gains item height plus offset per entry;
            // the trailing offset is removed afterwards. For example, 40 plus two items of 30 with
            // offset 5 gives 40+35+35-5=105.
            mBlockHeight = RectTran.rect.height;
            mBlockWidth = RectTran.rect.width;

            m_Entries = new List<IItemEntry>();
            ItemContent j;
            // Loops over endId-startId+1 ids, so both ends are included; if endId is less than
            // startId, no entries are built.
            for (int i = 0; i < endId - startId + 1; i++)
            {
                j = config.GetItemContent(startId + i);
                if(j.AndroidValid)
                {
                    // The template is looked up by PrefabName with the dictionary indexer, so a
                    // name with no matching template throws KeyNotFoundException.
                    IItemEntry temp = Object.Instantiate<IItemEntry>(mTemplateDic[j.PrefabName]);
                    temp.RectTran.SetParent(transform);
                    temp.RectTran.localScale = Vector3.one;
                    temp.RectTran.anchoredPosition = Vector2.zero;
                    mBlockHeight += temp.ItemHeight + offset;

                    temp.ItemName = config[j.NameId, LanguageType.Chinese];
                    temp.ItemKeyName = j.ItemKeyName;
                    // An empty icon name gives a null sprite; any other name must exist in
                    // mIconDic.
                    temp.Icon = string.IsNullOrEmpty(j.IconName) ? null : mIconDic[j.IconName];

                    m_Entries.Add(temp);
                    if (temp.ItemWidth > mBlockWidth)
                        mBlockWidth = temp.ItemWidth;
                    if(j.HasOtherItems)
                    {
                        temp.InitOtherItem(config, j.OtherItemStartId, j.OtherItemEndId, mTemplateDic, mIconDic);
                    }

                }


            }
            mBlockHeight -= offset;
        }

        protected override void SortItem(float offset)
        {
            // Needs at least one entry. Places the first item's centre below the block by half the
            // block height, plus offset, plus half the item height.
            float pos = -(offset + RectTran.rect.height / 2) - m_Entries[0].ItemHeight / 2;

            for (int i = 0; i < m_Entries.Count; i++)
            {
                // The x value is half the width difference. For a block 200 wide and an item 160
                // wide, x = 80-100 = -20.
                m_Entries[i].RectTran.anchoredPosition = new Vector2((m_Entries[i].RectTran.rect.width / 2 - RectTran.rect.width / 2), pos);
                if (i + 1 < m_Entries.Count)
                {
                    // Steps from one centre to the next. Heights 30 and 50 with offset 5 move the
                    // position down by 15+25+5=45.
                    pos -= m_Entries[i].ItemHeight / 2 + m_Entries[i + 1].ItemHeight / 2 + offset;
                }
            }
        }
    }
}
