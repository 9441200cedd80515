/*
 * Prepares letter resources for the milk game before DrinkMilkPhase runs. DrinkMilkResPhase gives
 * the reader the current word ID, takes the list of DrinkMilkResItem that
 * DrinkMilkResReader.CommitAssets builds, one per ID in WordIdGroupList, and then moves the
 * current word to index 0, which the game treats as the correct answer. The phase advances at once
 * when words are simulated, and otherwise waits for the resources-loaded notice. MilkInfo tags
 * each clickable object with an ID and, for bottles, a letter sprite and sound name.
 */
using Game.Components.TenonGameFacade.ClickBubble;
using Jalnera.Framework.Managers;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Components.TenonGameFacade.DrinkMilk
{
    public class DrinkMilkResPhase : Game_SetResPhase
    {
        public List<DrinkMilkResItem> DrinkMilkResList = new List<DrinkMilkResItem>();

        public DrinkMilkResReader MilkResReader;

        protected override void OnPhaseStart(Jalnera.Game.IGamePhaseParam param)
        {
            // Without simulated words, advancing waits for NOTICE_GAME_RES_LOADED; GameStart
            // unregisters itself so it runs only once.
            if (Foundation.curClientConfig.isSimulateWord == false)
            {
                Jalnera.Framework.Tools.Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_GAME_RES_LOADED, GameStart);
            }

            Debug.Log("设置游戏资源！");

            //获取字母表中的第一个字母
            int wordID = Foundation.curPlayWordTrueIdList.Keys[0];
            Debug.Log("当前字母ID=" + wordID);
            MilkResReader.WordID = wordID.ToString();
            MilkResReader.Init();
            DrinkMilkResList = MilkResReader.wordItemList;

            //将正确的id放在索引零的位置
            int rightWordIndex = 0;
            // Keeps the last match; if the ID is not found, rightWordIndex stays 0 and the list is
            // left as it is.
            for (int i = 0; i < DrinkMilkResList.Count; i++)
            {
                if (DrinkMilkResList[i].ID == wordID.ToString())
                {
                    rightWordIndex = i;
                }
            }
            // Swaps the matched item into slot 0; for example, a match at index 2 exchanges items
            // 0 and 2.
            if (rightWordIndex != 0)
            {
                DrinkMilkResItem rightItem = DrinkMilkResList[0];
                DrinkMilkResList[0] = DrinkMilkResList[rightWordIndex];
                DrinkMilkResList[rightWordIndex] = rightItem;
            }

            if (Foundation.curClientConfig.isSimulateWord)
            {
                Next(null, null);
            }
        }

        private void GameStart(ref Jalnera.Framework.Interfaces.INotice param)
        {
            Jalnera.Framework.Tools.Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_GAME_RES_LOADED, GameStart);
            Next(null, null);
        }
    }

    [System.Serializable]
    public class DrinkMilkResItem
    {
        public string ID;

        public Sprite UpWordSprite;

        public Sprite DonwWordSprite;

        public AudioClip wordSound;
    }

    public class DrinkMilkResReader : Jalnera.Game.GameSourceReader
    {
        private Sprite upWordPic;
        private Sprite lowerWordPic;

        private AudioClip wordSound;//字母发音

        public List<DrinkMilkResItem> wordItemList = new List<DrinkMilkResItem>();

        protected override void CommitAssets()
        {
            base.CommitAssets();

            System.Text.StringBuilder sb = null;

            for (int i = 0; i < WordIdGroupList.Count; i++)
            {
                string wordID = WordIdGroupList[i];
                // Sprites and sound for this ID are taken from an asset bundle whose name is made
                // from the ID.
                string abName = GExtension.Append(GExtension.Append("word_", ref sb, new string[] { WordIdGroupList[i] }), ref sb, new string[] { "/", "word_", WordIdGroupList[i], ".ab" });
                string AssetName;

                AssetName = GExtension.Append("en_game_normal_uc_", ref sb, new string[] { wordID });
                // The reader's fields are reused on every pass, and their current values are
                // copied into a new item below.
                GetSprite(ref upWordPic, ref AssetName, abName);


                AssetName = GExtension.Append("en_game_normal_lc_", ref sb, new string[] { wordID });
                GetSprite(ref lowerWordPic, ref AssetName, abName);


                AssetName = GExtension.Append("word_sound_normal_", ref sb, new string[] { wordID });
                GetAuidoClip(ref wordSound, ref AssetName, abName);

                DrinkMilkResItem item = new DrinkMilkResItem();
                item.ID = WordIdGroupList[i];
                item.UpWordSprite = upWordPic;
                item.DonwWordSprite = lowerWordPic;
                item.wordSound = wordSound;
                wordItemList.Add(item);
            }
        }
    }

    /// <summary>
    /// 每个瓶子的信息：ID
    /// </summary>
    public class MilkInfo : MonoBehaviour
    {
        /// <summary>
        /// -1 marks the character, 0 the hint button, and 1 to 3 the bottles, as routed in
        /// OnClickGo.
        /// </summary>
        public int ID;

        /// <summary>
        /// 瓶子中的图片:大写或小写字母
        /// </summary>
        public SpriteRenderer WordPic;

        /// <summary>
        /// Name of the clip played when this bottle is picked wrongly.
        /// </summary>
        public string WordSoundName;
    }
}
