/*
 * Adds background sprites for the capital and lowercase letters and the whole word's audio on top
 * of the shape-drag assets.
 */
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 摩天轮：在拖形状资源之外，取大小写的底图和单词读音
    /// </summary>
    public class GameSourceReader_2_FerrisWheel : GameSourceReader_2
    {
        [SerializeField]
        private Sprite m_Capital_BG;
        [SerializeField]
        private Sprite m_Lowercase_BG;
        [SerializeField]
        private AudioClip m_WordAudio;

        protected override void CommitAssets()
        {
            // The base call first fills the stage-two sprites and audio, so only the three extra
            // lookups follow; with WordID "7" the backgrounds are "en_stage_2_uc_bg_7" and
            // "en_stage_2_lc_bg_7".
            base.CommitAssets();
            string name = "en_stage_2_uc_bg_" + WordID;
            GetSprite(ref m_Capital_BG, ref name, "");
            name = "en_stage_2_lc_bg_" + WordID;
            GetSprite(ref m_Lowercase_BG, ref name, "");
            name = "word_chd_" + WordID;
            GetAuidoClip(ref m_WordAudio, ref name, "");
        }

        /// <summary>
        /// 大写底图
        /// </summary>
        public Sprite Capital_BG
        {
            get { return m_Capital_BG; }
        }

        /// <summary>
        /// 小写底图
        /// </summary>
        public Sprite Lowercase_BG
        {
            get { return m_Lowercase_BG; }
        }

        /// <summary>
        /// 单词读音
        /// </summary>
        public AudioClip WordAudio
        {
            get { return m_WordAudio; }
        }
    }
}
