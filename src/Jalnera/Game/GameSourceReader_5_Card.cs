/*
 * Builds one card record for each entry in WsIDList. For each id it loads a picture sprite, a word
 * sprite and an audio clip by joining a fixed prefix with the id, then stores these together with
 * the id in m_CardResources, which cardResources exposes. All three lookups pass an empty path.
 */
using DG.Tweening;
using Jalnera.Framework.Managers;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// 营救流程资源管理类
    /// </summary>
    public class GameSourceReader_5_Card : GameSourceReader
    {
        [SerializeField]
        private List<CardResource> m_CardResources;

        protected override void CommitAssets()
        {
            base.CommitAssets();

            StringBuilder sb = null;
            CardResource cardResource = null;
            Sprite cardTexture = null;
            Sprite cardWord = null;
            AudioClip cardWordAudio = null;
            string wsStr;
            for (int i = 0, max = WsIDList.Count; i < max; i++)
            {
                cardResource = new CardResource();
                // Resetting to null before each lookup means that a lookup which leaves its ref
                // argument untouched yields null rather than the previous card's asset.
                cardTexture = null;
                cardWord = null;
                cardWordAudio = null;

                wsStr = "ws_pic_".Append(ref sb, WsIDList[i]);
                GetSprite(ref cardTexture, ref wsStr, "");

                wsStr = "ws_name_".Append(ref sb, WsIDList[i]);
                GetSprite(ref cardWord, ref wsStr, "");

                wsStr = "ws_chd_sq_".Append(ref sb, WsIDList[i]);
                GetAuidoClip(ref cardWordAudio, ref wsStr, "");

                cardResource.cardWordName = WsIDList[i];
                cardResource.cardTexture = cardTexture;
                cardResource.cardWord = cardWord;
                cardResource.cardWordAudio = cardWordAudio;

                // Entries are appended without clearing, so each commit adds one record per id to
                // whatever the list already holds.
                m_CardResources.Add(cardResource);
            }
        }

        public List<CardResource> cardResources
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
    public class CardResource
    {
        /// <summary>
        /// 卡牌名
        /// </summary>
        public string cardWordName;
        /// <summary>
        /// 卡牌图片
        /// </summary>
        public Sprite cardTexture;
        /// <summary>
        /// 卡牌字母单词
        /// </summary>
        public Sprite cardWord;
        /// <summary>
        /// 卡牌读音
        /// </summary>
        public AudioClip cardWordAudio;

        /// <summary>
        /// 字母
        /// </summary>
        public string word;
    }
}
