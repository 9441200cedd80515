/*
 * Builds one Game_Stage_2_Item for each group returned by GetGroupAllWsList, holding eight sprite
 * and sound pairs read from that group's asset bundle, and appends it to the public wordList. All
 * work happens synchronously in CommitAssets after the base call; no bundle is loaded here, and
 * assets are only looked up by name with GetSprite and GetAuidoClip. The Add order fixes the list
 * indices: 0 upper letter, 1 lower letter, 2 to 4 name pictures with their sounds, 5 to 7 word
 * pictures with their sounds, the last six for the group's first three word numbers.
 */
using Game.Components.TenonGameFacade.ClickBubble;
using Jalnera.Game;
using Jalnera.Framework.Tools;
using System;
using System.Collections.Generic;
using Jalnera.Framework.Cores;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Game.Components.TenonGameFacade.Stage_2
{
    public class Game_Stage_2_ResReader_bake : GameSourceReader
    {
        /// <summary>
        /// Replaced by a new list for every group, so each Game_Stage_2_Item owns its own list.
        /// </summary>
        private List<Game_Stage_2_Item_Word> wordItemList;
        //存储每一个ab包中，单词的名字
        private string wordName;

        /// <summary>
        /// Scratch slots for the ref lookups, numbered by position in the eight-entry list. They
        /// are overwritten on every group, but each Game_Stage_2_Item_Word copies the references
        /// when it is created, so earlier items keep their assets.
        /// </summary>
        private Sprite wordSprite_0;
        private AudioClip wordSound_0;
        private Sprite wordSprite_1;
        private AudioClip wordSound_1;
        private Sprite wordSprite_2;
        private AudioClip wordSound_2;
        private Sprite wordSprite_3;
        private AudioClip wordSound_3;
        private Sprite wordSprite_4;
        private AudioClip wordSound_4;
        private Sprite wordSprite_5;
        private AudioClip wordSound_5;
        private Sprite wordSprite_6;
        private AudioClip wordSound_6;
        private Sprite wordSprite_7;
        private AudioClip wordSound_7;

        /// <summary>
        /// Never cleared here, so each CommitAssets call appends one more item per group.
        /// </summary>
        public List<Game_Stage_2_Item> wordList = new List<Game_Stage_2_Item>();

        //获取字符串的ab包
        Jalnera.Framework.Tools.KeyValueList<string, List<string>> dic;

        protected override void CommitAssets()
        {
            base.CommitAssets();
            // Each key is both the item name and the bundle and letter-asset suffix; each value
            // holds the suffixes for the word asset keys.
            dic = GetGroupAllWsList();
            for (int i = 0; i < dic.Keys.Count; i++)
            {
                List<string> itemSns = dic[dic.Keys[i]];
                wordItemList = new List<Game_Stage_2_Item_Word>();
                string wordname = dic.Keys[i];
                // Example: key "a" gives "word_a/word_a.ab", and every lookup in this iteration
                // reads from that bundle.
                string abName = "word_" + wordname + "/" + "word_" + wordname + ".ab";

                wordName = wordname;

                string upPicKey = "en_stage_2_uc_" + wordname;
                GetSprite(ref wordSprite_0, ref upPicKey, abName);

                // Slots 0 and 1 both look up the same key, word_chd_ plus the group key.
                string upSoundKey = "word_chd_" + wordname;
                GetAuidoClip(ref wordSound_0, ref upSoundKey, abName);

                string downPicKey = "en_stage_2_lc_" + wordname;
                GetSprite(ref wordSprite_1, ref downPicKey, abName);

                string downSoundKey = "word_chd_" + wordname;
                GetAuidoClip(ref wordSound_1, ref downSoundKey, abName);

                //0
                string onePicKey = "ws_name_" + itemSns[0];
                // itemSns[0], [1] and [2] are indexed directly, so every group needs at least
                // three entries or an ArgumentOutOfRangeException is thrown. With itemSns
                // ["101","102","103"], slot 2 uses ws_name_101 with ws_chd_101.
                GetSprite(ref wordSprite_2, ref onePicKey, abName);

                //0
                string oneSoundKey = "ws_chd_" + itemSns[0];
                GetAuidoClip(ref wordSound_2, ref oneSoundKey, abName);

                //1
                string twoPicKey = "ws_name_" + itemSns[1];
                GetSprite(ref wordSprite_3, ref twoPicKey, abName);

                //1
                string twoSoundKey = "ws_chd_" + itemSns[1];
                GetAuidoClip(ref wordSound_3, ref twoSoundKey, abName);

                //2
                string threePicKey = "ws_name_" + itemSns[2];
                GetSprite(ref wordSprite_4, ref threePicKey, abName);

                //2
                string threeSoundKey = "ws_chd_" + itemSns[2];
                GetAuidoClip(ref wordSound_4, ref threeSoundKey, abName);

                //0
                string fourPicKey = "ws_pic_w_" + itemSns[0];
                // The second set reuses the same three numbers with other prefixes: in the example
                // above, slot 5 uses ws_pic_w_101 with ws_chd_sq_101.
                GetSprite(ref wordSprite_5, ref fourPicKey, abName);

                //0
                string fourSoundKey = "ws_chd_sq_" + itemSns[0];
                GetAuidoClip(ref wordSound_5, ref fourSoundKey, abName);

                //1
                string fivePicKey = "ws_pic_w_" + itemSns[1];
                GetSprite(ref wordSprite_6, ref fivePicKey, abName);

                //1
                string fiveSoundKey = "ws_chd_sq_" + itemSns[1];
                GetAuidoClip(ref wordSound_6, ref fiveSoundKey, abName);

                //2
                string sixPicKey = "ws_pic_w_" + itemSns[2];
                GetSprite(ref wordSprite_7, ref sixPicKey, abName);

                //2
                string sixSoundKey = "ws_chd_sq_" + itemSns[2];
                GetAuidoClip(ref wordSound_7, ref sixSoundKey, abName);


                Game_Stage_2_Item_Word item0 = new Game_Stage_2_Item_Word
                {
                    wordSprite = wordSprite_0,
                    wordSound = wordSound_0
                };
                wordItemList.Add(item0);

                Game_Stage_2_Item_Word item1 = new Game_Stage_2_Item_Word
                {
                    wordSprite = wordSprite_1,
                    wordSound = wordSound_1
                };
                wordItemList.Add(item1);

                Game_Stage_2_Item_Word item2 = new Game_Stage_2_Item_Word
                {
                    wordSprite = wordSprite_2,
                    wordSound = wordSound_2
                };
                wordItemList.Add(item2);

                Game_Stage_2_Item_Word item3 = new Game_Stage_2_Item_Word
                {
                    wordSprite = wordSprite_3,
                    wordSound = wordSound_3
                };
                wordItemList.Add(item3);

                Game_Stage_2_Item_Word item4 = new Game_Stage_2_Item_Word
                {
                    wordSprite = wordSprite_4,
                    wordSound = wordSound_4
                };
                wordItemList.Add(item4);

                Game_Stage_2_Item_Word item5 = new Game_Stage_2_Item_Word
                {
                    wordSprite = wordSprite_5,
                    wordSound = wordSound_5
                };
                wordItemList.Add(item5);

                Game_Stage_2_Item_Word item6 = new Game_Stage_2_Item_Word
                {
                    wordSprite = wordSprite_6,
                    wordSound = wordSound_6
                };
                wordItemList.Add(item6);

                Game_Stage_2_Item_Word item7 = new Game_Stage_2_Item_Word
                {
                    wordSprite = wordSprite_7,
                    wordSound = wordSound_7
                };
                wordItemList.Add(item7);

                // itemName is the group key, taken from wordName.
                Game_Stage_2_Item temp = new Game_Stage_2_Item
                {
                    itemName = wordName,
                    wordItemList = wordItemList
                };

                wordList.Add(temp);
            }
        }
    }
}
