/*
 * Collects the word data for one lesson game and makes sure every word bundle it needs is loaded
 * before a subclass takes its assets. Init first rebuilds the group list, card id list and card
 * name list from the mission proxy and the letter data. It then queues only the bundles of group
 * words that the AssetBundlesManager does not hold yet, dropping duplicates. When nothing is
 * missing, the commit runs at once inside Init; otherwise it runs from the loader callback, after
 * the loaded bundle names are handed to GameInstanceManager. Commit always calls CommitAssets
 * before sending the loaded notice.
 */
using System.Collections.Generic;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 游戏资源读取基类
    /// <para>设置 WordID 后调用 Init：整理当前单词组(WordIdGroupList)、当前单词的单词卡(WsIDList、WordList)，
    /// 加载尚未加载的单词资源包(word_id/word_id.ab)，然后由子类在 CommitAssets 中取出资源，
    /// 最后发出资源加载完毕通知(ResLoadedNoticeName，默认 2101)。</para>
    /// </summary>
    public class GameSourceReader : MonoBehaviour
    {
        /// <summary>
        /// 资源取完后发出的通知
        /// </summary>
        [SerializeField]
        private int m_ResLoadedNoticeName = 2101;

        /// <summary>
        /// Must parse as an integer for any card data to be found; it also names the default bundle
        /// that GetResource reads from.
        /// </summary>
        [SerializeField]
        private string m_WordID = string.Empty;

        private readonly List<string> m_WordIdGroupList = new List<string>();
        private readonly List<string> m_WsIDList = new List<string>();
        private readonly List<string> m_WordList = new List<string>();
        /// <summary>
        /// Non-null only while a bundle load is pending; OnWordABLoaded and OnDestroy both clear
        /// it.
        /// </summary>
        private SimpleLoader mLoader;

        /// <summary>
        /// 整理单词数据，加载缺少的单词资源包后读取资源
        /// </summary>
        public void Init()
        {
            // The lists are rebuilt first because the bundle paths below are taken from
            // WordIdGroupList.
            FillWordLists();

            AssetBundlesManager bundles = Singletons<AssetBundlesManager>.Instance;
            List<string> paths = new List<string>();
            // Example: group words "3" and "7", with word_7 already loaded, queue only
            // "word_3/word_3.ab"; an id repeated in the group queues its path once.
            for (int i = 0; i < m_WordIdGroupList.Count; i++)
            {
                string path = GetWordABPath(m_WordIdGroupList[i]);
                if (!bundles.HasAB(path) && !paths.Contains(path))
                {
                    paths.Add(path);
                }
            }
            // With every bundle present no loader is made, and the notice fires before Init
            // returns.
            if (paths.Count == 0)
            {
                Commit();
                return;
            }
            mLoader = new SimpleLoader();
            for (int i = 0; i < paths.Count; i++)
            {
                mLoader.AddLoad(1, paths[i]);
            }
            // Subscribed after every path is queued and before StartLoad, so the callback is in
            // place when loading begins.
            mLoader.OnLoaded += OnWordABLoaded;
            mLoader.StartLoad();
        }

        private void OnWordABLoaded(SimpleLoader loader)
        {
            // Detaches and clears mLoader before committing, so OnDestroy has nothing left to
            // detach once the load is done.
            loader.OnLoaded -= OnWordABLoaded;
            Singletons<GameInstanceManager>.Instance.AddRes(loader.LoadedABNames);
            mLoader = null;
            Commit();
        }

        private void Commit()
        {
            // Assets are taken before the notice, so a listener of ResLoadedNoticeName can read
            // the subclass fields straight away.
            CommitAssets();
            OnInitialized();
        }

        /// <summary>
        /// 子类在这里取出资源
        /// </summary>
        protected virtual void CommitAssets()
        {
        }

        /// <summary>
        /// 资源读取完毕，发出通知
        /// </summary>
        protected virtual void OnInitialized()
        {
            NoticeManagerExtensions.Dispatch(m_ResLoadedNoticeName);
        }

        /// <summary>
        /// 当前单词组（没有分组数据时只有当前单词）和当前单词的单词卡
        /// </summary>
        private void FillWordLists()
        {
            // Clearing makes a repeated Init start from empty lists instead of appending to the
            // old ones.
            m_WordIdGroupList.Clear();
            m_WsIDList.Clear();
            m_WordList.Clear();

            AllLettersData letters = Singletons<AllLettersData>.Instance;
            ProxyEnMissions proxy = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            int groupId;
            // With no proxy or a non-numeric GroupID, the group stays empty and only the current
            // word is used.
            List<int> group = proxy != null && int.TryParse(proxy.GroupID, out groupId) ? letters.GetWordIdFromGroup(groupId) : null;
            if (group != null)
            {
                for (int i = 0; i < group.Count; i++)
                {
                    m_WordIdGroupList.Add(group[i].ToString());
                }
            }
            // The current word goes after the group words when the group does not already hold it;
            // an empty WordID adds nothing.
            if (!string.IsNullOrEmpty(m_WordID) && !m_WordIdGroupList.Contains(m_WordID))
            {
                m_WordIdGroupList.Add(m_WordID);
            }

            int wordId;
            // A non-numeric or unknown WordID returns here, with both card lists empty and WordStr
            // unchanged.
            LetterData letter = int.TryParse(m_WordID, out wordId) ? letters.GetLetterData(wordId) : null;
            if (letter == null)
            {
                return;
            }
            // A WordStr set before Init is kept; only an empty one takes the letter name.
            if (string.IsNullOrEmpty(WordStr))
            {
                WordStr = letter.letterName;
            }
            List<WsData> wsDatas = letter.wsDatas;
            // Null card data counts as zero cards; WsIDList and WordList grow together, so index i
            // names the same card in both.
            for (int i = 0, count = wsDatas == null ? 0 : wsDatas.Count; i < count; i++)
            {
                m_WsIDList.Add(wsDatas[i].wsId.ToString());
                m_WordList.Add(wsDatas[i].wsName);
            }
        }

        /// <summary>
        /// 单词组中每个单词的单词卡 id
        /// </summary>
        protected KeyValueList<string, List<string>> GetGroupAllWsList()
        {
            // One entry per group word, in group order; a word with no letter data still gets an
            // entry, with an empty list.
            KeyValueList<string, List<string>> result = new KeyValueList<string, List<string>>();
            AllLettersData letters = Singletons<AllLettersData>.Instance;
            for (int i = 0; i < m_WordIdGroupList.Count; i++)
            {
                List<string> wsIds = new List<string>();
                int wordId;
                LetterData letter = int.TryParse(m_WordIdGroupList[i], out wordId) ? letters.GetLetterData(wordId) : null;
                if (letter != null && letter.wsDatas != null)
                {
                    for (int j = 0; j < letter.wsDatas.Count; j++)
                    {
                        wsIds.Add(letter.wsDatas[j].wsId.ToString());
                    }
                }
                result.Put(m_WordIdGroupList[i], wsIds);
            }
            return result;
        }

        /// <summary>
        /// 单词资源包路径，如 id 7 为 "word_7/word_7.ab"
        /// </summary>
        protected static string GetWordABPath(string wordId)
        {
            return "word_" + wordId + "/word_" + wordId + ".ab";
        }

        protected void GetSprite(ref Sprite target, ref string assetName, string abPath = "")
        {
            GetResource(ref target, ref assetName, abPath);
        }

        protected void GetAuidoClip(ref AudioClip target, ref string assetName, string abPath = "")
        {
            GetResource(ref target, ref assetName, abPath);
        }

        /// <summary>
        /// 从资源包取出资源；abPath 为空时用当前单词的资源包。取不到时 target 保持原值。
        /// </summary>
        protected void GetResource<T>(ref T target, ref string assetName, string abPath = "") where T : Object
        {
            // Example: WordID "7" with no abPath reads from "word_7/word_7.ab".
            if (string.IsNullOrEmpty(abPath))
            {
                abPath = GetWordABPath(m_WordID);
            }
            T asset = Singletons<AssetBundlesManager>.Instance.GetAsset<T>(abPath, assetName);
            // A missing asset leaves target as it was, so a value set in the Inspector remains as
            // the fallback.
            if (asset != null)
            {
                target = asset;
            }
        }

        protected virtual void OnDestroy()
        {
            // A pending load is detached so that its callback cannot commit on a destroyed
            // component.
            if (mLoader != null)
            {
                mLoader.OnLoaded -= OnWordABLoaded;
                mLoader = null;
            }
        }

        public int ResLoadedNoticeName
        {
            get { return m_ResLoadedNoticeName; }
            set { m_ResLoadedNoticeName = value; }
        }

        /// <summary>
        /// 当前单词 id
        /// </summary>
        public string WordID
        {
            get { return m_WordID; }
            set { m_WordID = value; }
        }

        /// <summary>
        /// 当前单词（字母名）
        /// </summary>
        public string WordStr { get; set; }

        /// <summary>
        /// 当前单词组的单词 id
        /// </summary>
        public List<string> WordIdGroupList
        {
            // Returns the field itself, which FillWordLists clears and refills in place.
            get { return m_WordIdGroupList; }
        }

        /// <summary>
        /// 当前单词的单词卡 id
        /// </summary>
        public List<string> WsIDList
        {
            get { return m_WsIDList; }
        }

        /// <summary>
        /// 当前单词的单词卡名称，与 WsIDList 一一对应
        /// </summary>
        public List<string> WordList
        {
            get { return m_WordList; }
        }
    }
}
