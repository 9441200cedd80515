/*
 * Builds one ReadCardResource per ws id. For each id it loads a picture sprite, a name sprite and
 * a spelling clip by joining a prefix with the id and passing an empty path. Each record is paired
 * with the WordList entry at the same index and with a sentence for the wristband. m_CardResources
 * collects the records for cardResources.
 */
using DG.Tweening;
using Jalnera.Framework.Managers;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 六、阅读魔法门
    /// </summary>
    public class GameSourceReader_6 : GameSourceReader
    {
        [SerializeField]
        private List<ReadCardResource> m_CardResources;

        protected override void CommitAssets()
        {
            base.CommitAssets();

            StringBuilder sb = null;
            ReadCardResource cardResource = null;
            Sprite cardTexture = null;
            Sprite cardWord = null;
            AudioClip cardWordAudio = null;
            string wsStr;
            for (int i = 0, max = WsIDList.Count; i < max; i++)
            {
                cardResource = new ReadCardResource();
                cardTexture = null;
                cardWord = null;
                cardWordAudio = null;

                wsStr = "ws_pic_".Append(ref sb, WsIDList[i]);
                GetSprite(ref cardTexture, ref wsStr, "");

                wsStr = "ws_name_".Append(ref sb, WsIDList[i]);
                GetSprite(ref cardWord, ref wsStr, "");

                wsStr = "ws_ad_spell_".Append(ref sb, WsIDList[i]);
                GetAuidoClip(ref cardWordAudio, ref wsStr, "");

                cardResource.cardWordName = WsIDList[i];
                // WordList is read at the same index as WsIDList, so it must have at least as many
                // entries.
                cardResource.cardWordNameStr = WordList[i];
                cardResource.cardTexture = cardTexture;
                cardResource.cardWord = cardWord;
                cardResource.cardWordAudio = cardWordAudio;
                // The inner Append finishes before the outer one reuses sb. With WordStr "s" and
                // WordList[i] "sun", the result is "S is for sun", because only WordStr is
                // upper-cased.
                cardResource.wordSentence = WordStr.ToUpper().Append(ref sb, " is for ".Append(ref sb, WordList[i]));

                // Appended without clearing, so each commit adds one record per ws id.
                m_CardResources.Add(cardResource);
            }
        }

        public List<ReadCardResource> cardResources
        {
            get
            {
                return m_CardResources;
            }
        }
    }


    /// <summary>
    /// 反应单词卡
    /// </summary>
    [System.Serializable]
    public class ReadCardResource
    {
        /// <summary>
        /// 卡牌名
        /// </summary>
        public string cardWordName;
        /// <summary>
        /// 卡牌名 例如apple
        /// </summary>
        public string cardWordNameStr;
        /// <summary>
        /// 卡牌图片
        /// </summary>
        public Sprite cardTexture;
        /// <summary>
        /// 卡牌字母单词
        /// </summary>
        public Sprite cardWord;
        /// <summary>
        /// 卡牌读音 小写
        /// </summary>
        public AudioClip cardWordAudio;

        /// <summary>
        /// 在手环上显示的是什么 例如：S IS FOR SUN
        /// </summary>
        public string wordSentence;
    }
}
