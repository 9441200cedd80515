/*
 * Loads the word-card assets for the test. CommitAssets reads the card type and card ID list from
 * the modules data proxy, closes the game when there are fewer than six IDs, trims the list at
 * random to eight and starts an asset-bundle load. Loaded then builds one WordCardTestResItem per
 * ID from the bundle's clip and sprite plus a word name from a table, and hands control to
 * ResPhase.GotoNextStep.
 */
using System.Collections.Generic;
using System.Text;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Components.TenonGameFacade.WordTestTest
{
    /// <summary>
    /// 资源加载
    /// </summary>
    public class WordCardTestResReader : GameSourceReader
    {
        public List<WordCardTestResItem> wordItemList;
        public WordCardTestResPhase ResPhase;

        private Sprite WordPic;

        private AudioClip wordSound;

        private SimpleLoader loader;
        private StringBuilder sbd;
        /// <summary>
        /// These defaults are replaced by the proxy values in CommitAssets.
        /// </summary>
        public WordCardTestResReader()
        {
            wordItemList = new List<WordCardTestResItem>();
            wordCardType = 3;
            wordCardIdList = new List<string> { "112","127", "147", "151","157","186" };
        }

        private int wordCardType;

        /// <summary>
        /// 单词卡ID
        /// </summary>
        private List<string> wordCardIdList;

        /// <summary>
        /// 资源加载
        /// </summary>
        protected override void CommitAssets()
        {
            var gameModuleProxyData = ApplicationExtensions.GetDataProxy<ProxyModulesData>(ProxyNames.MODULES_PROXY);
            wordCardType = gameModuleProxyData.WordCardType;
            wordCardIdList = gameModuleProxyData.ListWordCardID;

            // Returning here skips both base.CommitAssets and the bundle load, so GotoNextStep is
            // never reached.
            if (wordCardIdList.Count < 6)
            {
                Debug.Log("单词卡数量少于6个，无法开始游戏！");
                NoticeManagerExtensions.Dispatch(EventID.GameClose, false);
                return;
            }
            // Example: 10 IDs lose two at random, leaving 8.
            while (wordCardIdList.Count > 8)
            {
                var randomId = Random.Range(0, wordCardIdList.Count);
                wordCardIdList.RemoveAt(randomId);
            }

            base.CommitAssets();


            loader = new SimpleLoader();
            // The folder name and the bundle name are both built from wordCardType, so the card
            // type from the proxy chooses the bundle.
            var floderName = "word_card_type_".Append(ref sbd, wordCardType.ToString(), "/", "word_card_type_", wordCardType.ToString(), ".ab");
            var abName = "word_card_type_".Append(wordCardType.ToString()).Append(".ab");
            loader.OnLoaded += Loaded;
            loader.AddABUpdate(floderName, abName, true, true);
        }

        private void Loaded(SimpleLoader obj)
        {
            // The handler is removed first, so later load events from this loader do not rebuild
            // the list.
            loader.OnLoaded -= Loaded;

            string floderName = "word_card_type_".Append(ref sbd, wordCardType.ToString(), "/", "word_card_type_", wordCardType.ToString(), ".ab");
            for (int i = 0; i < wordCardIdList.Count; i++)
            {
                var cardId = wordCardIdList[i];
                var keyName = "ws_chd_sq_".Append(ref sbd, cardId);
                // wordSound and WordPic are reused each pass; their current values are copied into
                // a fresh item below.
                GetAuidoClip(ref wordSound, ref keyName, floderName);
                keyName = "ws_pic_".Append(ref sbd, cardId);
                GetSprite(ref WordPic, ref keyName, floderName);

                WordCardTestResItem resItem = new WordCardTestResItem();
                // int.Parse throws if a card ID is not numeric.
                resItem.ID = int.Parse(cardId);
                resItem.WordSound = wordSound;
                resItem.WordPic = WordPic;
                resItem.WordName = GetWordName(resItem.ID);
                wordItemList.Add(resItem);
            }
            ResPhase.GotoNextStep();
        }

        /// <summary>
        /// Looks up the en_name column for the ID in the word table; str starts empty before the
        /// lookup.
        /// </summary>
        string GetWordName(int id)
        {
            var model = Singletons<DataManager>.Instance.GetDataProxy<ProxyEnMissions>(ProxyNames.EN_MISSIONS).GetTabelModel(Consts.TABLE_EN_WS_RELATE);
            var str = "";
            model.GetValue(ref str, id.ToString(), "en_name");
            return str;
        }
    }
}
