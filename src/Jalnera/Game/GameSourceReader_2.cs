/*
 * Takes the stage-two shape-drag assets of the current word from its bundle: capital and lowercase
 * sprites and one audio clip.
 */
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 二、拖形状：当前字母的大小写图片和读音
    /// </summary>
    public class GameSourceReader_2 : GameSourceReader
    {
        [SerializeField]
        private Sprite m_Capital;
        [SerializeField]
        private Sprite m_Lowercase;
        [SerializeField]
        private AudioClip m_AudioClips;

        protected override void CommitAssets()
        {
            base.CommitAssets();
            string name = "en_stage_2_uc_" + WordID;
            GetSprite(ref m_Capital, ref name, "");
            name = "en_stage_2_lc_" + WordID;
            GetSprite(ref m_Lowercase, ref name, "");
            // Uses the same quick-read clip name as the stage-one reader, so both stages load the
            // same clip for a word.
            name = "word_chd_single3_qk_" + WordID;
            GetAuidoClip(ref m_AudioClips, ref name, "");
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
        /// 字母读音
        /// </summary>
        public AudioClip AudioClips
        {
            get { return m_AudioClips; }
        }
    }
}
