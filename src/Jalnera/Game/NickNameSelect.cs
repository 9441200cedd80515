/*
 * Lets the user pick a child nickname from groups of names, with separate boy and girl lists. Init
 * starts a chain of steps: it requests the popular boy names, and that reply requests the popular
 * girl names. The girl reply then appends the groups read from the config tables, so a popular
 * group, when one comes back, is first in its list. ShowNameSelector slides the panel in and
 * builds label groups from the list. Typing in the search box rebuilds them from filtered copies.
 * Clicking a name shows a confirm bar, and confirming passes the plain name to onSelect and closes
 * the panel. mIsTweening blocks any new animated step while one is running.
 */
using Jalnera.Framework.Managers;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = System.Object;

namespace Jalnera.Game
{
    /// <summary>
    /// 给孩子取昵称
    /// </summary>
    public class NickNameSelect : IChildInfo
    {

        /// <summary>
        /// 到按钮显示的偏移量
        /// </summary>
        [SerializeField]
        private float m_LableXOffset = 7f;
        
        /// <summary>
        /// 标签1的y轴偏移
        /// </summary>
        [SerializeField]
        private float m_LableYOffset = -135;

        /// <summary>
        /// 标签和选择栏的y轴间距
        /// </summary>
        [SerializeField]
        private float m_FieldOffset = 52;

        [SerializeField]
        private Button m_Close;

        [SerializeField]
        private InputField m_SearchBoxInput;

        [SerializeField]
        private ScrollRect m_Scroll;

        [SerializeField]
        private LabelItem m_Label;

        [SerializeField]
        private RectTransform m_NameListPanel;
        
        [SerializeField]
        private RectTransform m_ConfirmField;

        [SerializeField]
        private Text m_SelectContent;

        [SerializeField]
        private Button m_ConfirmBtn;

        [SerializeField]
        private ToggleGroup m_ItemGroup;

        /// <summary>
        /// When false, search leaves out the popular group entirely.
        /// </summary>
        [SerializeField]
        private bool m_IsFilterContainFavourate;

        /// <summary>
        /// Chooses which list ShowLabelAndItem and OnSearchItem read.
        /// </summary>
        private bool mCurrentIsBoy = true;

        /// <summary>
        /// True while the full list is on screen, so an empty search text does not rebuild it.
        /// RecycleLabels resets it to false.
        /// </summary>
        private bool mIsShowedAll = true;

        /// <summary>
        /// 是否处于动画播放中
        /// </summary>
        private bool mIsTweening = false;

        /// <summary>
        /// 是否出现确定字段
        /// </summary>
        private bool mIsShowConfirmField = false;

        /// <summary>
        /// 标签组对象池key
        /// </summary>
        private const int LabelPoolKey = 200000; 

        /// <summary>
        /// 冲滚动视口
        /// </summary>
        private RectTransform mScrollViewRect;
        /// <summary>
        /// 当前已加载的标签组
        /// </summary>
        private List<LabelItem> mLabels = new List<LabelItem>();

        private List<LabelElementPair> mFavourateNameList = new List<LabelElementPair>();

        private List<LabelElementPair> mNameBoyDataList = new List<LabelElementPair>();
        
        private List<LabelElementPair> mNameGirlDataList = new List<LabelElementPair>();    

        /// <summary>
        /// Holds pooled copies of matching groups for the current search. RecycleLabels returns
        /// them to the pool.
        /// </summary>
        private List<LabelElementPair> mSearchedList = new List<LabelElementPair>();

        /// <summary>
        /// OnSelectConfirm clears this after firing it, so callers must subscribe again for each
        /// selection.
        /// </summary>
        public event UnityAction<string> onSelect;

        public override void Init()
        {
            base.Init();
            // Starts the asynchronous loading of the name lists. Until the girl reply arrives and
            // the tables are parsed, the lists may be empty or hold only the popular group.
            GetFavourateNicknameList();
            mScrollViewRect = m_Scroll.transform as RectTransform;
            m_SearchBoxInput.onValueChanged.AddListener(OnSearchItem);
            m_Close.onClick.AddListener(ClosePanel);
            m_ConfirmBtn.onClick.AddListener(OnSelectConfirm);
        }

        /// <summary>
        /// 显示选择昵称面板
        /// </summary>
        /// <param name="isboy"></param>
        public void ShowNameSelector(bool isboy = true)
        {
            // The flag is cleared only when the slide-in finishes, so repeated calls during the
            // animation are ignored.
            if (mIsTweening)
                return;
            mIsTweening = true;
            mCurrentIsBoy = isboy;
            // Labels are indexed from mLabels being empty. A previous close clears it through
            // RecycleLabels when the slide-out ends.
            ShowLabelAndItem(mCurrentIsBoy ? mNameBoyDataList : mNameGirlDataList);
            IsVisable = true;
            transform.SetAsLastSibling();
            TweenUtils.AnchoredYTo(transform as RectTransform, 0, 0.5f, EaseType.EaseOutQuad).SetOnComplete(() => 
            {
                mIsTweening = false;
            });
            transform.SetAsLastSibling();
        }
        
        /// <summary>
        /// 关闭起昵称
        /// </summary>
        public void ClosePanel()
        {
            if (mIsTweening)
                return;
            mIsTweening = true;
            RectTransform recttransform = transform as RectTransform;
            // Slides the panel below its own height plus 50. Labels are recycled and the search
            // box cleared only after the slide ends, so the list stays visible while it moves.
            TweenUtils.AnchoredYTo(recttransform, -recttransform.rect.height - 50, 0.3f,EaseType.Linear)
                .SetOnComplete(() =>
                {
                    IsVisable = false;
                    mIsTweening = false;
                    m_SearchBoxInput.text = string.Empty;
                    RecycleLabels();
                });
            
            // The confirm bar is snapped straight back to its hidden position -m_FieldOffset with
            // no tween. Its text is emptied so an old choice is not carried into the next opening.
            if (mIsShowConfirmField)
            {
                mIsShowConfirmField = false;
                m_SelectContent.text = string.Empty;
                Vector2 pos = m_ConfirmField.anchoredPosition;
                pos.y = -m_FieldOffset;
                m_ConfirmField.anchoredPosition = pos;
            }
        }

        /// <summary>
        /// Reads rows 1 and 2 of the label table. Each row gives a sex flag and an inclusive start
        /// and end index into the matching name table. Every index becomes one group: its
        /// letter_index value is the heading and its JSON string entries are the names.
        /// </summary>
        private void ParseDataToList()
        {
            List<JSONObject> nameList = null;
            List<string> names = new List<string>();
            string label = string.Empty;
            ProxyModulesData modelProxy = DataManager.Instance.GetDataProxy<ProxyModulesData>((int)DataProxyType.GameData);
            ModelConfigBase childLabelModel = modelProxy.GetTabelModel((int)TabelConfigType.BornIDLabel);
            int startIndex = -1, endIndex = -1;
            bool isboy = false;
            ModelConfigBase nameInfo = null;
            for (int i = 1; i < 3; i++)
            {
                childLabelModel.GetValue(ref isboy, i.ToString(), "is_boy");
                childLabelModel.GetValue(ref startIndex, i.ToString(), "start_index");
                childLabelModel.GetValue(ref endIndex, i.ToString(), "end_index");
                nameInfo = modelProxy.GetTabelModel(isboy?(int)TabelConfigType.ChildBoyName: (int)TabelConfigType.ChildGirlName);
                // Row indexes are inclusive, so start 5 and end 7 give three groups.
                for (int j = startIndex; j <= endIndex; j++)
                {
                    nameInfo.GetValue(ref label, j.ToString(), "letter_index");
                    nameInfo.GetValue(ref nameList, j.ToString());
                    for (int k = 0; k < nameList.Count; k++)
                    {
                        names.Add(nameList[k].str);
                    }
                    if (isboy)
                    {
                        mNameBoyDataList.Add(LabelElementPair.Create(label, names.ToArray()));
                    }
                    else
                    {
                        mNameGirlDataList.Add(LabelElementPair.Create(label, names.ToArray()));
                    }
                    // The buffer can be reused because ToArray has already copied the names into
                    // the pair.
                    names.Clear();
                }
            }
        }

        private void GetFavourateNicknameList()
        {
            NoticeManager.Instance.Register(NoticeCmdType.HttpResult, GetBoyFavouriteList);
            Pooling<NetNotice>.From().GetChildHotNameList("1");
        }

        /// <summary>
        /// This is the first step of the reply chain. After the name-list reply it hands off to the
        /// girl request.
        /// </summary>
        private void GetBoyFavouriteList(ref INotice param)
        {
            NetResultNotice netNotice = param as NetResultNotice;
            // Replies from other tasks are ignored and the handler keeps waiting.
            if (netNotice.NetTaskID != (int)NetTaskType.GetChildNameList)
                return;
            // Unregisters once the name-list reply arrives so later HTTP replies do not reach this
            // handler again.
            NoticeManager.Instance.Unregister(NoticeCmdType.HttpResult, GetBoyFavouriteList);
            // The girl request is sent whether or not the boy request worked.
            if (netNotice.IsNetSuccess)
            {
                string[] names = netNotice.GetNetResult<ChildDataInfo>().name_list;
                if(names !=null && names.Length >0)
                {
                    // This group is added before ParseDataToList runs, so it comes before every
                    // table group in the boy list. The true flag marks it as the popular group.
                    LabelElementPair pairInfo = LabelElementPair.Create("最受欢迎", names,true);
                    mNameBoyDataList.Add(pairInfo);
                }
            }
            NoticeManager.Instance.Register(NoticeCmdType.HttpResult, GetGirlFavouriteList);
            Pooling<NetNotice>.From().GetChildHotNameList("2");
        }

        private void GetGirlFavouriteList(ref INotice param)
        {
            // Unregisters on the first HTTP reply of any task. ParseDataToList then runs whether
            // or not the reply matched or succeeded, so the table groups load even without popular
            // names.
            NoticeManager.Instance.Unregister(NoticeCmdType.HttpResult, GetGirlFavouriteList);
            NetResultNotice netNotice = param as NetResultNotice;
            if (netNotice.NetTaskID == (int)NetTaskType.GetChildNameList && netNotice.IsNetSuccess)
            {
                string[] names = netNotice.GetNetResult<ChildDataInfo>().name_list;
                if(names !=null && names.Length >0)
                {
                    LabelElementPair pairInfo = LabelElementPair.Create("最受欢迎", names,true);
                    mNameGirlDataList.Add(pairInfo);
                }
            }
            ParseDataToList();
        }

        /// <summary>
        /// 显示昵称列表
        /// </summary>
        /// <param name="dataList"></param>
        private void ShowLabelAndItem(List<LabelElementPair> dataList)
        {
            // An empty list builds nothing and leaves the panel size as it was.
            if (dataList == null || dataList.Count == 0)
                return;
            float vOffset = this.m_LableYOffset;
            for (int i = 0; i < dataList.Count; i++)
            {
                LabelItem label = GameObjectPoolManager.Instance.FromComponentPool<LabelItem>(LabelPoolKey, ref m_Label);
                label.Parent = m_NameListPanel;
                label.IsFavourateLabel = dataList[i].IsFavourate;
                label.Content = dataList[i].Key;
                label.InitItem(dataList[i].Elements, m_NameListPanel.rect.width, m_ItemGroup);
                label.SetItemCallback(HandleItemClick);
                if (i > 0)
                {
                    // Each group sits 30 units plus the previous group's block height below the
                    // one before it. With m_LableYOffset = -135 and a first block of 165, the
                    // second group goes to -135 - 195 = -330.
                    vOffset -= 30 + mLabels[i - 1].LabelBlockHeight;
                }
                
                label.Position2D = new Vector2(label.Width/2 - m_LableXOffset, vOffset);
                mLabels.Add(label);
            }
            // Used as the top inset when the content is resized from the parent's top edge.
            float x = Mathf.Abs(m_NameListPanel.anchoredPosition.y)-m_NameListPanel.rect.height/2;
            // The content height runs from the top to the bottom of the last group. Its bottom is
            // the last group's offset plus its block height, less its half height.
            float y = Mathf.Abs(vOffset) + mLabels[mLabels.Count - 1].LabelBlockHeight - mLabels[mLabels.Count - 1].Height / 2;
            
            // The content is never shorter than the scroll viewport, even for a few groups.
            y = Mathf.Max(y, mScrollViewRect.rect.height);
            m_NameListPanel.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, x, y);
            // Scrolls back to the top after each rebuild.
            m_Scroll.verticalNormalizedPosition = 1f;
        }

        /// <summary>
        /// 确认起名
        /// </summary>
        private void OnSelectConfirm()
        {
            if (mIsTweening)
                return;
            mIsTweening = true;
            // The invocation passes the tag-free name that HandleItemClick stored.
            onSelect?.Invoke(m_SelectContent.text);
            onSelect = null;
            mIsShowConfirmField = false;
            // The flag is cleared before ClosePanel inside the callback, so ClosePanel's own guard
            // lets it run.
            TweenUtils.AnchoredYTo(m_ConfirmField, -m_FieldOffset,0.1f,EaseType.Linear).SetOnComplete(() =>
            { 
                mIsTweening = false;
                ClosePanel();
            });
        }

        private void HandleItemClick(string info)
        {
            if (mIsTweening)
                return;
            int index = -1;
            // Removes each span from the first '<' to the first '>' to strip the highlight tags
            // that search adds. For example, "<color=#A558D6>A</color>nna" becomes "Anna".
            while((index = info.IndexOf("<"))>=0)
            {
                info = info.Remove(index, info.IndexOf(">")-index+1);
            }
            m_SelectContent.text = info;
            // If the bar is already showing, only its text changes and no animation starts.
            if(!mIsShowConfirmField)
            {
                TweenUtils.AnchoredYTo(m_ConfirmField, m_FieldOffset, 0.2f, EaseType.Linear).SetOnComplete(()=> 
                { 
                    mIsTweening = false;
                });
                mIsShowConfirmField = true;
                mIsTweening = true;
            }
        }

        private void OnSearchItem(string str)
        {
            //搜索栏输入文本变化时
            List<LabelElementPair> dataList = mCurrentIsBoy ?mNameBoyDataList:mNameGirlDataList;
            // Any change to the search text hides the confirm bar. Its text is cleared only after
            // the bar has slid away.
            if(mIsShowConfirmField)
            {
                mIsShowConfirmField = false;
                TweenUtils.AnchoredYTo(m_ConfirmField, -m_FieldOffset, 0.1f, EaseType.Linear).SetOnComplete(()=>
                {
                    m_SelectContent.text = string.Empty;
                });
            }
            if (string.IsNullOrEmpty(str))
            {
                // Clearing the search rebuilds the full list only when a filtered view replaced
                // it.
                if (!mIsShowedAll)
                {
                    RecycleLabels();
                    ShowLabelAndItem(dataList);
                    mIsShowedAll = true;
                }
            }
            else
            {
                RecycleLabels();
                // The popular group is skipped when popular names are excluded.
                for (int i = 0; i < dataList.Count; i++)
                {
                    if (!m_IsFilterContainFavourate && dataList[i].IsFavourate)
                        continue;
                    // Uses the ordered-characters mode, so "an" matches "Hannah" even where the
                    // letters are not next to each other.
                    string[] content = dataList[i].Filter(str, false);
                    if(content !=null)
                    {
                        mSearchedList.Add(LabelElementPair.Create(dataList[i].Key, content, dataList[i].IsFavourate));
                    }
                }
                // When nothing matches, the panel stays empty after the recycle.
                if(mSearchedList.Count > 0)
                {
                    ShowLabelAndItem(mSearchedList);
                }
            }
        }

        /// <summary>
        /// 回收标签
        /// </summary>
        private void RecycleLabels()
        {
            // Returns the search copies to the pool but not the stored groups, which stay in the
            // boy and girl lists.
            if(mSearchedList.Count>0)
            {
                for (int i = 0; i < mSearchedList.Count; i++)
                {
                    mSearchedList[i].Recycle();
                }
                mSearchedList.Clear();
            }
            for (int i = 0; i < mLabels.Count; i++)
            {
                GameObjectPoolManager.Instance.ToPool<LabelItem>(LabelPoolKey, mLabels[i], item => item.Recycle());             
            }
            mLabels.Clear();
            mIsShowedAll = false;
        }

        /// <summary>
        /// A pooled pair of a heading, its names and a popular flag. Filter reuses one result
        /// buffer but returns a new array each time.
        /// </summary>
        private class LabelElementPair : IPoolItem
        {
            private string mKey;
            public string Key => mKey;
            private string[] mElements;
            public string[] Elements => mElements;
            private bool mIsFavourate;
            public bool IsFavourate => mIsFavourate;

            private List<string> mResultList = new List<string>();

            public static LabelElementPair Create(string label, string[] elements, bool isFavourate = false)
            {
                LabelElementPair pair = Pooling<LabelElementPair>.From();
                pair.mKey = label;
                pair.mElements = elements;
                pair.mIsFavourate = isFavourate;
                return pair;
            }

            /// <summary>
            /// Returns an array of matching names with each matched part wrapped in colour tags, or
            /// null when nothing matches. The default colour becomes black, "000000", which is
            /// swapped for the fixed highlight A558D6.
            /// </summary>
            public string[] Filter(string key, bool isOrdinary = true, bool isFormat = true, Color color = default)
            {
                if(mResultList.Count>0)
                {
                    mResultList.Clear();
                }
                string htmlStr = ColorUtility.ToHtmlStringRGB(color);
                string formatStr = $"<color=#{(htmlStr.CompareTo("000000") == 0 ? "A558D6" : htmlStr)}>";
                for (int i = 0; i < mElements.Length; i++)
                {
                    string resultStr = string.Empty;
                    //普通搜索
                    if (isOrdinary)
                    {
                        int index = -1;
                        // This is a case-insensitive substring match. With isFormat false,
                        // resultStr stays empty, so the name is not added.
                        if ((index = mElements[i].IndexOf(key, StringComparison.OrdinalIgnoreCase)) >= 0)
                        {
                            if (isFormat)
                            {
                                resultStr = mElements[i].Insert(index + key.Length, "</color>");
                                resultStr = resultStr.Insert(index, formatStr);
                            }
                        }
                    }
                    else
                    {
                        // Each key character is looked for after the index of the one before it.
                        // For key "an" in "Hannah", 'a' is found at 1 and 'n' at 2. An empty key
                        // makes the loop do nothing, so every name matches unchanged.
                        int[] keyIndexList = new int[key.Length];
                        bool isContaind = true;
                        for (int j = 0; j < key.Length; j++)
                        {
                            //字符未出现则直接跳出
                            if ((keyIndexList[j] =
                                     mElements[i].IndexOf(key[j].ToString(), j > 0 ? keyIndexList[j - 1] + 1 : 0,
                                         StringComparison.OrdinalIgnoreCase)) < 0)
                            {
                                isContaind = false;
                                break;
                            }

                            //字符位置需要有前后顺序，key中的前一个值出现的位置应当小于当前值的位置,才算真正包含
                            if (j > 0 && keyIndexList[j - 1] > keyIndexList[j])
                            {
                                isContaind = false;
                                break;
                            }
                        }

                        if (isContaind)
                        {
                            resultStr = mElements[i];
                            if (isFormat)
                            {
                                // Tags are inserted from the last index back to the first so
                                // earlier indexes stay valid. "Hannah" then becomes "H", tagged
                                // "a", tagged "n", then "nah".
                                for (int j = keyIndexList.Length - 1; j >= 0; j--)
                                {
                                    resultStr = resultStr.Insert(keyIndexList[j] + 1, "</color>");
                                    resultStr = resultStr.Insert(keyIndexList[j], formatStr);
                                }
                            }
                        }
                    }

                    if(!string.IsNullOrEmpty(resultStr))
                    {
                        mResultList.Add(resultStr);
                    }
                }

                // Returns null instead of an empty array, which OnSearchItem checks for.
                return mResultList.Count >0? mResultList.ToArray():null;
            }

            /// <summary>
            /// Clears the heading, the names and the result buffer.
            /// </summary>
            public void Revert()
            {
                mResultList.Clear();
                mKey = string.Empty;
                mElements = null;
            }

            /// <summary>
            /// Hands this pair back to the pool. Create is the matching way to take one out.
            /// </summary>
            public void Recycle()
            {
                Pooling<LabelElementPair>.To(this);
            }
        }
    }
}
