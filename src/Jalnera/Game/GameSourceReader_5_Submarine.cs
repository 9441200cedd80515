/*
 * Loads the submarine game's assets, grouped by word. A single clip for WordID is loaded first and
 * shared by every group. Then, for each id in WordIdGroupList, it loads the capital and lowercase
 * sprites from that word's bundle path and, for each ws id listed under that word, a picture and a
 * clip from the same path. The results are stored in SubmarineRes records, each holding its own
 * SubmarineWsRes list, and appended to m_CurSubmarineRes.
 */
using System.Collections.Generic;
using System.Text;
using Jalnera.Framework.Tools;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 间谍潜艇 侧漏潜艇中读取的内容，都用简称
    /// </summary>
    public class GameSourceReader_5_Submarine : GameSourceReader
    {
        [SerializeField]
        List<SubmarineRes> m_CurSubmarineRes;

        /// <summary>
        /// 单词大写
        /// </summary>
        [SerializeField]
        private Sprite word_c;
        /// <summary>
        /// 单词小写
        /// </summary>
        [SerializeField]
        private Sprite word_l;
        /// <summary>
        /// 单词读音
        /// </summary>
        [SerializeField]
        AudioClip wordClip;
        /// <summary>
        /// 单词题卡名
        /// </summary>
        [SerializeField]
        private Sprite wsSprite;
        /// <summary>
        /// 单词题卡音效
        /// </summary>
        [SerializeField]
        private AudioClip wsClip;

        protected override void CommitAssets()
        {
            base.CommitAssets();

            StringBuilder sb = null;
            string wordName = "";
            string path = "";

            // Loaded once, before the loop, so every SubmarineRes built below receives the same
            // wordClip.
            wordName = "word_chd_single3_qk_".Append(ref sb, this.WordID);
            GetAuidoClip(ref wordClip, ref wordName, "");

            // Maps each word id to its ws ids; it is indexed by the current word id further down.
            KeyValueList<string, List<string>> allWsIdList = GetGroupAllWsList();
            for (int index = 0, max = WordIdGroupList.Count; index < max; index++)
            {
                SubmarineRes submarine = new SubmarineRes();
                List<SubmarineWsRes> submarineWsRes = new List<SubmarineWsRes>();

                //word_大小写
                wordName = "en_stage_2_uc_".Append(ref sb, WordIdGroupList[index]);
                // The path combines the word folder with the bundle file; for a word id w it is
                // word_w/word_w.ab. The ws lookups below use the same path.
                path = "word_".Append(ref sb, WordIdGroupList[index]).Append(ref sb, "/", "word_", WordIdGroupList[index], ".ab");
                // word_c, word_l, wsSprite and wsClip are serialized fields reused as scratch
                // slots and never reset here, so a lookup that leaves its ref argument untouched
                // keeps the asset from the previous word or ws.
                GetSprite(ref word_c, ref wordName, path);
                wordName = "en_stage_2_lc_".Append(ref sb, WordIdGroupList[index]);
                GetSprite(ref word_l, ref wordName, path);

                //题卡中读取的内容
                List<string> curWsIDList = allWsIdList[WordIdGroupList[index]];
                for (int wsIDListIndex = 0, wsIDListIndexMax = curWsIDList.Count; wsIDListIndex < wsIDListIndexMax; wsIDListIndex++)
                {
                    SubmarineWsRes subamrineWs = new SubmarineWsRes();

                    //ws_pic_w_
                    wordName = "ws_pic_w_".Append(ref sb, curWsIDList[wsIDListIndex]);
                    // Because wsSprite and wsClip are fields, each SubmarineWsRes copies whatever
                    // they hold after these two lookups.
                    GetSprite(ref wsSprite, ref wordName, path);

                    //ws_chd_sq_
                    wordName = "ws_chd_sq_".Append(ref sb, curWsIDList[wsIDListIndex]);
                    GetAuidoClip(ref wsClip, ref wordName, path);

                    subamrineWs.wsName = curWsIDList[wsIDListIndex];
                    subamrineWs.wsSprite = wsSprite;
                    subamrineWs.wsClip = wsClip;

                    submarineWsRes.Add(subamrineWs);
                }

                submarine.wordName = WordIdGroupList[index];
                submarine.wordSprite_Capital = word_c;
                submarine.wordSprite_Lowercase = word_l;
                submarine.wordClip = wordClip;

                submarine.submarineWsRes = submarineWsRes;

                // Appended without clearing, so each commit adds one record per word.
                m_CurSubmarineRes.Add(submarine);
            }
        }

        public List<SubmarineRes> CurSubmarineRes
        {
            get
            {
                return m_CurSubmarineRes;
            }
        }
    }

    [System.Serializable]
    public class SubmarineRes
    {
        /// <summary>
        /// 单词的id
        /// </summary>
        public string wordName;
        /// <summary>
        /// 单词的大写Sprite
        /// </summary>
        public Sprite wordSprite_Capital;
        /// <summary>
        /// 单词的小写Sprite
        /// </summary>
        public Sprite wordSprite_Lowercase;
        /// <summary>
        /// 单词的音效
        /// </summary>
        public AudioClip wordClip;

        /// <summary>
        /// 反应再潜艇锁上内容。
        /// 一个单词，会对应好几个障碍
        /// </summary>
        public List<SubmarineWsRes> submarineWsRes;
    }
    [System.Serializable]
    public class SubmarineWsRes
    {
        /// <summary>
        /// 障碍物上的单词
        /// </summary>
        public string wsName;
        /// <summary>
        /// 障碍物上的图片
        /// </summary>
        public Sprite wsSprite;
        /// <summary>
        /// 障碍物点击的读音
        /// </summary>
        public AudioClip wsClip;
    }


}
