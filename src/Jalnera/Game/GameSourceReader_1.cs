/*
 * Takes the stage-one bubble assets of the current word from that word's own bundle: capital and
 * lowercase sprites plus slow and quick audio clips, each named by a fixed prefix followed by
 * WordID.
 */
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 一、选泡泡：当前字母的大小写图片和慢读、快读音频
    /// </summary>
    public class GameSourceReader_1 : GameSourceReader
    {
        [SerializeField]
        private Sprite m_Capital;
        [SerializeField]
        private Sprite m_Lowercase;
        [SerializeField]
        private AudioClip m_AudioClipSlow;
        [SerializeField]
        private AudioClip m_AudioClipQuick;

        protected override void CommitAssets()
        {
            base.CommitAssets();
            // Example: WordID "7" looks for "en_stage_1_uc_7" in "word_7/word_7.ab"; one name
            // variable is reused for all four lookups, and any asset not found keeps its
            // serialized value.
            string name = "en_stage_1_uc_" + WordID;
            GetSprite(ref m_Capital, ref name, "");
            name = "en_stage_1_lc_" + WordID;
            GetSprite(ref m_Lowercase, ref name, "");
            name = "word_ad_single3_sl_" + WordID;
            GetAuidoClip(ref m_AudioClipSlow, ref name, "");
            name = "word_chd_single3_qk_" + WordID;
            GetAuidoClip(ref m_AudioClipQuick, ref name, "");
        }

        /// <summary>
        /// 大写
        /// </summary>
        public Sprite Capital
        {
            get { return m_Capital; }
        }

        /// <summary>
        /// 小写
        /// </summary>
        public Sprite Lowercase
        {
            get { return m_Lowercase; }
        }

        /// <summary>
        /// 慢读
        /// </summary>
        public AudioClip AudioClipSlow
        {
            get { return m_AudioClipSlow; }
        }

        /// <summary>
        /// 快读
        /// </summary>
        public AudioClip AudioClipQuick
        {
            get { return m_AudioClipQuick; }
        }
    }
}
