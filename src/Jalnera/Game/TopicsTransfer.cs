/*
 * Loads topic view-transition rules from the "TopicViewsTrans" client config and turns view
 * changes into entrance visibility and user-overview process calls. The constructor waits for
 * NOTICE_INIT_TOPICS_TRANSFER, then Init reads the configs into TransferConfs, optionally adding
 * reversed mirror items. It groups all items by target name in a shared mapper, and fills one
 * TopicViewsChecker per transfer type with that mapper. ChangeWithUI and BackUI pass view names to
 * the UI-type checker. The checker keeps a history stack, finds the item whose target and previous
 * names match, and commits that item's two info blocks as notices.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Interfaces;
using Jalnera.Applications.Data;
using Jalnera.AppointerIOC.Attributes;

namespace Jalnera.Game
{
    public class TopicsTransfer
    {
        /// <summary>
        /// Configured items in config order. A null type result leaves its slot null, and the
        /// mirror items are not stored here.
        /// </summary>
        public ITopicTansferItem[] TransferConfs { get; private set; }

        /// <summary>
        /// One checker per transfer type, indexed by the type constant. Slots stay null until
        /// CacheTransferItems fills them.
        /// </summary>
        private ITopicViewsChecker[] mCheckers;
        /// <summary>
        /// Maps a target view name to every item, original or mirror, that leads to that view.
        /// </summary>
        private KeyValueList<string, List<ITopicTansferItem>> mMapper;

        public TopicsTransfer()
        {
            Consts.NOTICE_INIT_TOPICS_TRANSFER.AddNotice(OnTransferInited);
        }

        private void OnTransferInited(ref INotice param)
        {
            // Unregisters before initializing, so a repeated init notice does not read the config
            // again.
            Consts.NOTICE_INIT_TOPICS_TRANSFER.RemoveNotice(OnTransferInited);
            Init();
        }

        private void Init()
        {
            var clientConf = AssetBundlesManager.Instance.GetClientConfig("TopicViewsTrans");
            // A missing config leaves TransferConfs and the checkers null, so later ChangeWithUI
            // or BackUI calls will throw.
            if (clientConf == null)
            {
                Tester.Instance.Log(-1, "error: Config TopicViewsTrans is null.");
                return;
            }
            ReadConfigs(ref clientConf);
            CacheTransferItems();
        }

        private void CacheTransferItems()
        {
            List<ITopicTansferItem> source = null;
            mMapper = new KeyValueList<string, List<ITopicTansferItem>>();
            var count = TransferConfs.Length;
            ITopicTansferItem transferItem;
            for (int i = 0; i < count; ++i)
            {
                transferItem = TransferConfs[i];
                if(transferItem != null)
                {
                    CacheTransfer(ref transferItem, ref source);
                    // The mirror is cached under its own target name, which is the original's
                    // previous name. The link is then cleared, so the item no longer holds the
                    // mirror once both are in mMapper.
                    var transferItemMirror = transferItem.MirrorItem;
                    CacheTransfer(ref transferItemMirror, ref source);
                    transferItem.SetMirrorItem(null);
                }
            }
            // Every checker gets the same mapper instance. Types are told apart only by which
            // checker slot a caller picks, not by the item lists.
            count = mCheckers.Length;
            for (int i = 0; i < count; ++i)
            {
                mCheckers[i] = new TopicViewsChecker { Mapper = mMapper };
            }
        }

        private void CacheTransfer(ref ITopicTansferItem item, ref List<ITopicTansferItem> list)
        {
            if (item == null)
                return;
            string name = item.Name;
            if (!mMapper.IsContainsKey(name))
            {
                mMapper[name] = new List<ITopicTansferItem>();
            }
            // The list parameter ends up pointing at the list the item was added to. It is
            // reassigned on each call and carries no state between items.
            list = mMapper[name];
            list.Add(item);
        }

        private void ReadConfigs(ref JSONObject source)
        {
            // type_counts sizes the checker array. It must be greater than every type index used,
            // so at least 1 for the UI type at index 0.
            var typeCounts = source.GetIntValue("type_counts");
            mCheckers = new ITopicViewsChecker[typeCounts];
            var configs = source["trans_conf"].list;

            var count = configs.Count;
            TransferConfs = new ITopicTansferItem[count];

            JSONObject item;
            ITopicTansferItem transferItem;
            for (int i = 0; i < count; ++i)
            {
                item = configs[i];
                var transType = item.GetIntValue("trans_type");
                transferItem = GetTransferItemByType(transType);
                Tester.Instance.Log(-1, transferItem == null, "error: Transfer item is null.");
                AddTransferItemAt(i, ref transferItem, ref item);
                // With add_mirror set, a second item of the same type describes the reverse
                // transition.
                if (item.GetBoolValue("add_mirror"))
                {
                    CheckAndMirrorTransferItem(transType, ref transferItem);
                }
            }
        }

        private void CheckAndMirrorTransferItem(int transType, ref ITopicTansferItem transferItem)
        {
            var mirrorItem = GetTransferItemByType(transType);
            // Names are swapped: SetTransRelateName takes (to, from), so the mirror goes from the
            // original's target back to its previous view. Apply and view process names are copied
            // while Show is inverted. For example, an item "A"→"B" that shows entrances gets a
            // mirror "B"→"A" that hides them.
            mirrorItem.SetTransRelateName(transferItem.PrevName, transferItem.Name);
            transferItem.SetMirrorItem(mirrorItem);
            var itemInfo = transferItem.TopicEntrancesInfo;
            var itemInfo2 = transferItem.UserOverviewsInfo;
            var itemMirrorInfo = mirrorItem.TopicEntrancesInfo;
            var itemMirrorInfo2 = mirrorItem.UserOverviewsInfo;
            itemMirrorInfo.Apply = itemInfo.Apply;
            itemMirrorInfo2.Apply = itemInfo2.Apply;
            itemMirrorInfo.Show = !itemInfo.Show;
            itemMirrorInfo2.Show = !itemInfo2.Show;
            itemMirrorInfo.ViewProcessName = itemInfo.ViewProcessName;
            itemMirrorInfo2.ViewProcessName = itemInfo2.ViewProcessName;
        }

        /// <summary>
        /// Names are set according to type, and both info blocks are read from the same JSON entry.
        /// Types other than UI and state get no names, so they stay null until a mirror call sets
        /// them.
        /// </summary>
        private void AddTransferItemAt(int index, ref ITopicTansferItem transferItem, ref JSONObject item)
        {
            if (transferItem != null)
            {
                switch (transferItem.TransType)
                {
                    case TopicViewTransferItem.TOPICS_TRANS_TYPE_UI:
                        SetItemInfoUINames(ref item, ref transferItem);
                        break;
                    case TopicViewTransferItem.TOPICS_TRANS_TYPE_STATE:
                        SetItemInfoStateNames(ref item, ref transferItem);
                        break;
                    default:
                        break;
                }
                var itemInfo = transferItem.TopicEntrancesInfo;
                CheckItemInfoApplyAndShowable(ref itemInfo, ref item);
                itemInfo = transferItem.UserOverviewsInfo;
                CheckItemInfoApplyAndShowable(ref itemInfo, ref item);
                TransferConfs[index] = transferItem;
            }
        }

        /// <summary>
        /// Builds keys from the info's Key. For "entrances" these are apply_entrances,
        /// show_entrances and vn_entrances. When apply is false, Show and ViewProcessName are left
        /// as they were: false and null for a new info.
        /// </summary>
        private void CheckItemInfoApplyAndShowable(ref TopicsTransferItemInfo itemInfo, ref JSONObject data)
        {
            var key = itemInfo.Key;
            var applyKey = $"apply_{key}";
            var showKey = $"show_{key}";
            var viewNameKey = $"vn_{key}";
            itemInfo.Apply = data.GetBoolValue(applyKey);
            if (itemInfo.Apply)
            {
                itemInfo.Show = data.GetBoolValue(showKey);
                itemInfo.ViewProcessName = data.GetStringValue(viewNameKey);
                // A missing or empty view process name falls back to "common".
                if (itemInfo.ViewProcessName.IsNullOrEmpty())
                    itemInfo.ViewProcessName = "common";
            }
        }

        private void SetItemInfoUINames(ref JSONObject item, ref ITopicTansferItem transferItem)
        {
            var prevName = item.GetStringValue("ui_prev");
            var targetName = item.GetStringValue("ui_target");
            // The target is the item's Name and ui_prev is its PrevName. An entry with no ui_prev
            // therefore matches when the checker's history is empty, since the lookup then
            // compares against an empty string.
            transferItem.SetTransRelateName(targetName, prevName);
        }

        private void SetItemInfoStateNames(ref JSONObject item, ref ITopicTansferItem transferItem)
        {
            var stateVal = item.GetIntValue("state_target");
            // Negative state values become empty names. For example, state_target 3 and state_prev
            // -1 give Name "3" and PrevName "", which matches from an empty history.
            var val = stateVal >= 0 ? stateVal.ToString() : string.Empty;

            stateVal = item.GetIntValue("state_prev");
            var val2 = stateVal >= 0 ? stateVal.ToString() : string.Empty;

            transferItem.SetTransRelateName(val, val2);
        }

        /// <summary>
        /// Always returns a new, non-null item with both info blocks created and keyed.
        /// </summary>
        private ITopicTansferItem GetTransferItemByType(int type)
        {
            var transferItem = new TopicViewTransferItem { TransType = type };
            transferItem.InitItem();
            return transferItem;
        }

        /// <summary>
        /// Routes UI changes to checker slot 0, which exists only after the init notice has been
        /// handled and type_counts is at least 1.
        /// </summary>
        public void ChangeWithUI(string targetUI)
        {
            var checker = GetViewChecker(TopicViewTransferItem.TOPICS_TRANS_TYPE_UI);
            checker.Update(targetUI);
        }

        public void ChangeWithState(string targetUI)
        {

        }

        // back to last ui
        public void BackUI()
        {
            // Pops back through the UI checker's history; see TopicViewsChecker.Back for the stack
            // precondition.
            var checker = GetViewChecker(TopicViewTransferItem.TOPICS_TRANS_TYPE_UI);
            checker.Back();
        }

        /// <summary>
        /// No bounds or null check: an out-of-range type or an uninitialized array throws.
        /// </summary>
        private ITopicViewsChecker GetViewChecker(int type)
        {
            return mCheckers[type];
        }

        /// <summary>
        /// Shows entrances and enters the "userOverviews" process for the "common" view process
        /// without consulting any transfer item. The call has the same shape that Commit builds.
        /// </summary>
        public void ShowAll()
        {
            "EntrancesVisible".Var(true).Var("common").VarEnd("Notice");
            "EnterViewProcess".Var("userOverviews").Var("common").VarEnd("Notice");
        }

        public void HideAll()
        {
            "EntrancesVisible".Var(false).Var("common").VarEnd("Notice");
            "ExitViewProcess".Var("userOverviews").Var("common").VarEnd("Notice");
        }
    }

    /// <summary>
    /// One transition rule: the view it leads to (Name), the view it comes from (PrevName), and two
    /// info blocks with keys "overviews" and "entrances". These set the user-overview process and
    /// entrance visibility when the rule fires.
    /// </summary>
    public class TopicViewTransferItem : ITopicTansferItem
    {
        public const int TOPICS_TRANS_TYPE_UI = 0;
        public const int TOPICS_TRANS_TYPE_STATE = 1;

        public int TransType { get; set; }
        // check name: to 
        public string Name { get; set; }
        // check name: from
        public string PrevName { get; set; }

        public TopicsTransferItemInfo UserOverviewsInfo { get; set; }
        public TopicsTransferItemInfo TopicEntrancesInfo { get; set; }

        public ITopicTansferItem MirrorItem { get; private set; }

        /// <summary>
        /// Must run before the info blocks are read, since they are null until then.
        /// GetTransferItemByType calls it for every new item.
        /// </summary>
        public void InitItem()
        {
            UserOverviewsInfo = new TopicsTransferItemInfo();
            TopicEntrancesInfo = new TopicsTransferItemInfo();

            UserOverviewsInfo.Key = "overviews";
            TopicEntrancesInfo.Key = "entrances";
        }

        /// <summary>
        /// Null or empty names are stored as string.Empty. This keeps the Equals comparisons in the
        /// checker from hitting a null PrevName.
        /// </summary>
        public void SetTransRelateName(string to, string from)
        {
            Name = to.IsNullOrEmpty() ? string.Empty : to;
            PrevName = from.IsNullOrEmpty() ? string.Empty : from ;
        }

        public void SetMirrorItem(ITopicTansferItem item)
        {
            MirrorItem = item;
        }

        public void Dispose()
        {
            MirrorItem = null;
            UserOverviewsInfo = null;
            TopicEntrancesInfo = null;
        }
    }

    /// <summary>
    /// Tracks the view history for one transfer type and applies the first matching rule on each
    /// change. A change is recorded even when no rule matches.
    /// </summary>
    public class TopicViewsChecker : ITopicViewsChecker
    {
        private Stack<string> mViewHistory;

        public TopicViewsChecker()
        {
            mViewHistory = new Stack<string>();
        }

        public void Update(string target)
        {
            // With an empty history the previous name is "", which matches items configured
            // without a previous view.
            var from = mViewHistory.Count > 0 ? mViewHistory.Peek() : string.Empty;
            Tester.Instance.Log(-1, $"log: To {target}");
            FindAndSetCurrentItem(ref target, ref from);
        }

        /// <summary>
        /// Needs at least two entries in history; with fewer, Pop throws. The view being returned
        /// to is popped and then pushed again, so history shrinks by one.
        /// </summary>
        public void Back()
        {
            var last = mViewHistory.Pop();
            var peek = mViewHistory.Pop();
            Tester.Instance.Log(-1, $"log: Back {peek}");
            // The current view is passed as "from", so the rule matched here is one leading from
            // the current view to the previous one, such as a mirror item.
            FindAndSetCurrentItem(ref peek, ref last);
        }

        private void FindAndSetCurrentItem(ref string to, ref string from)
        {
            Tester.Instance.Log(-1, Mapper == null, "error: TopicsTransfer's transfer map is null.");
            if (Mapper == null)
                return;
            string key;
            ITopicTansferItem target = null;
            List<ITopicTansferItem> temp;
            var keys = Mapper.Keys;
            int count = keys.Count;
            // Scans keys in list order. Only keys equal to the target are searched, and the scan
            // stops at the first list holding an item whose PrevName matches.
            for (int i = 0; i < count; ++i)
            {
                key = keys[i];
                if (key.Equals(to))
                {
                    temp = Mapper[key];
                    if (FindTransTargetItem(ref from,ref temp, ref target))
                    {
                        break;
                    }
                }
            }
            // Pushed whether or not a rule matched, so Back can still step over views that had no
            // rule.
            mViewHistory.Push(to);
        }

        private bool FindTransTargetItem(ref string from, ref List<ITopicTansferItem> list, ref ITopicTansferItem item)
        {
            bool find = false;
            int count = list.Count;
            for (int i = 0; i < count; ++i)
            {
                item = list[i];
                // Only the first item with a matching PrevName is committed, so list order, which
                // follows config order, decides between duplicates.
                if (item.PrevName.Equals(from))
                {
                    find = true;
                    Commit(item);
                    break;
                }
            }
            return find;
        }

        /// <summary>
        /// Each info block acts only when its Apply is set. Entrances send EntrancesVisible with
        /// the show flag, and overviews enter or exit the "userOverviews" process, both under the
        /// item's view process name.
        /// </summary>
        public void Commit(ITopicTansferItem item)
        {
            if (item == null)
            {
                Tester.Instance.Log(-1, "error: ITopicTransferItem is null, failed in commit.");
                return;
            }
            var info = item.TopicEntrancesInfo;
            if (info.Apply)
            {
                "EntrancesVisible".Var(info.Show).Var(info.ViewProcessName).VarEnd("Notice");
            }
            info = item.UserOverviewsInfo;
            if (info.Apply)
            {
                var key = info.Show ? "EnterViewProcess" : "ExitViewProcess";
                key.Var("userOverviews").Var(info.ViewProcessName).VarEnd("Notice");
            }
                
        }

        public void ResetPrev()
        {

        }

        /// <summary>
        /// Shared by every checker and assigned by TopicsTransfer after caching. A null mapper
        /// makes lookups log and return early, without pushing history.
        /// </summary>
        public KeyValueList<string, List<ITopicTansferItem>> Mapper { get; set; }
    }

    public class TopicsTransferItemInfo
    {

        public string Key { get; set; }
        /// <summary>
        /// Starts true but is replaced by the config's apply flag when the item is read.
        /// </summary>
        public bool Apply { get; set; } = true;
        public bool Show { get; set; }
        public string ViewProcessName { get; set; }
    }

}
