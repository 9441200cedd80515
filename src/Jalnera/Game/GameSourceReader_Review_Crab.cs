/*
 * Loads per-word letter assets for the crab review. For each id in WordIdGroupList it builds the
 * word's bundle path and fetches the stage-one capital and lowercase sprites, a word clip and a
 * hint clip. These are stored in CrabResources records, which CurCrabResources exposes.
 */
using DG.Tweening;
using Jalnera.Framework.Managers;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Jalnera.Game
{
    public class GameSourceReader_Review_Crab : GameSourceReader
    {
        [SerializeField]
        private List<CrabResources> m_CurCrabResources;
        
        /// <summary>
        /// 给的音效文件名 
        /// </summary>
        protected string hintAudioName = "word_ad_single3_sl_";
        /// <summary>
        /// 单词音效文件名
        /// </summary>
        protected string wordAudioName = "word_chd_";

        protected override void CommitAssets()
        {
            base.CommitAssets();

            StringBuilder sb = null;
            CrabResources resources = null;
            Sprite capital = null;
            Sprite lowercase = null;
            AudioClip wordAudio = null;
            AudioClip wordHintAudio = null;
            string soundName = "";
            string path = "";

            for (int index = 0, max = WordIdGroupList.Count; index < max; index++)
            {
                resources = new CrabResources();
                // Resetting to null before each lookup keeps one word's assets from carrying into
                // the next if a lookup leaves its ref argument untouched.
                capital = null;
                lowercase = null;
                wordAudio = null;
                wordHintAudio = null;

                //拿到资源
                soundName = "en_stage_1_uc_".Append(ref sb, WordIdGroupList[index]);
                // For a word id w, the path is word_w/word_w.ab, and all four lookups for that
                // word use it.
                path = "word_".Append(ref sb, WordIdGroupList[index]).Append(ref sb, "/", "word_", WordIdGroupList[index], ".ab");
                GetSprite(ref capital, ref soundName, path);
                soundName = "en_stage_1_lc_".Append(ref sb, WordIdGroupList[index]);
                GetSprite(ref lowercase, ref soundName, path);
                // wordAudioName and hintAudioName are read here, once per word, so a subclass that
                // changes them before calling base.CommitAssets changes which clips are loaded.
                soundName = wordAudioName.Append(ref sb, WordIdGroupList[index]);
                GetAuidoClip(ref wordAudio, ref soundName, path);
                soundName = hintAudioName.Append(ref sb, WordIdGroupList[index]);
                GetAuidoClip(ref wordHintAudio, ref soundName, path);

                resources.word = WordIdGroupList[index];
                resources.capital = capital;
                resources.lowercase = lowercase;
                resources.wordAudio = wordAudio;
                resources.wordHintAudio = wordHintAudio;

                // Appended without clearing, so each commit adds one record per word.
                m_CurCrabResources.Add(resources);
            }
        }

        public List<CrabResources> CurCrabResources
        {
            get
            {
                return m_CurCrabResources;
            }
        }
    }

    /// <summary>
    /// 单词资源
    /// </summary>
    [System.Serializable]
    public class CrabResources
    {
        /// <summary>
        /// 单词
        /// </summary>
        public string word;
        /// <summary>
        /// 大写
        /// </summary>
        public Sprite capital;
        /// <summary>
        /// 小写
        /// </summary>
        public Sprite lowercase;
        /// <summary>
        /// 单词音效
        /// </summary>
        public AudioClip wordAudio;
        /// <summary>
        /// 单词音效 慢读
        /// </summary>
        public AudioClip wordHintAudio;
    }
}
