using Jalnera.Applications.UI;
using Jalnera.Framework.UI;
using UnityEngine;

namespace Jalnera.Game
{
    /// <summary>
    /// One word card; cardWordName is the key matched against owned and new card id lists.
    /// </summary>
    [System.Serializable]
    /// <summary>
    /// 卡片Item数据
    /// </summary>
    public class CardItemData : IItemData, ISlideData
    {
        /// <summary>
        /// The page matches cards by cardWordName, not by this ID.
        /// </summary>
        public int ID;
        /// <summary>
        /// 卡片名字
        /// </summary>
        public string cardWordName;
        /// <summary>
        /// //内容
        /// </summary>
        public Sprite cardTexture;
        /// <summary>
        /// //文字
        /// </summary>
        public Sprite cardWord;
        /// <summary>
        /// 播放声音
        /// </summary>
        public AudioClip cardWordAudio;
        /// <summary>
        /// 单词文字
        /// </summary>
        public string word;
    }
}
