/*
 * Loads assets for the children test. InitABList collects a deduplicated list of word IDs from 27
 * config values. CommitAssets queues one asset bundle per ID on a SimpleLoader. When loading ends,
 * Loaded builds a ChildrenTestResItem per ID from clips and sprites in that bundle, then calls
 * ResPhase.GotoNextStep. The same ID list drives both loading and item building, so its order is
 * the order of wordItemList, and letters, word names and asset names all derive from the numeric
 * ID.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using System.Text;
namespace Game.Components.TenonGameFacade.ChildrenTest
{
    public class ChildrenTestResReader : Jalnera.Game.GameSourceReader
    {
        /// <summary>
        /// Filled by Loaded, one item per ID in newIDList order; it is appended to and never
        /// cleared here.
        /// </summary>
        public List<ChildrenTestResItem> wordItemList = new List<ChildrenTestResItem>();

        /// <summary>
        /// Supplies Foundation for config reads and is told to advance once loading ends.
        /// </summary>
        public ChildrenTestResPhase ResPhase;

        /// <summary>
        /// Scratch targets passed by ref to GetSprite and GetAuidoClip; each value is copied into
        /// an item before the next fetch overwrites it.
        /// </summary>
        private Sprite WordPic;
        private AudioClip wordSound;
        private SimpleLoader loader;
        /// <summary>
        /// Shared builder passed by ref to the Append extension for every path and asset name.
        /// </summary>
        private StringBuilder sbd;
        /// <summary>
        /// Distinct word IDs in first-seen order, built by InitABList.
        /// </summary>
        private List<string> newIDList;
        /// <summary>
        /// InitABList must run before the queue loop, which reads newIDList; Loaded is attached
        /// before StartLoad.
        /// </summary>
        protected override void CommitAssets()
        {
            InitABList();

            base.CommitAssets();

            //开始加载AB包
            loader = new SimpleLoader();
            // One load per distinct ID, so an ID named by several levels loads once.
            for (int intNo = 0; intNo < newIDList.Count; intNo++)
            {
                // Bundle path per ID, e.g. "7" gives word_test_7/word_test_7.ab; Loaded rebuilds
                // the same string to read assets from it.
                string strFN = "word_test_"
                .Append(ref sbd, newIDList[intNo])
                .Append(ref sbd, "/", "word_test_", newIDList[intNo], ".ab");
                loader.AddLoad(1, strFN);
            }
            loader.OnLoaded += Loaded;
            loader.StartLoad();
        }

        /// <summary>
        /// Reads level_1 to level_9 of config groups "1", "2" and "3" in that order, 27 values in
        /// all, and collects the IDs they name.
        /// </summary>
        private void InitABList()
        {
            newIDList = new List<string>();
            List<string> IDList = new List<string>();
            string str1_1 = ResPhase.Foundation.GetConfValueByName("en_game_children_test_config", "1", "level_1").Value;
            string str1_2 = ResPhase.Foundation.GetConfValueByName("en_game_children_test_config", "1", "level_2").Value;
            string str1_3 = ResPhase.Foundation.GetConfValueByName("en_game_children_test_config", "1", "level_3").Value;
            string str1_4 = ResPhase.Foundation.GetConfValueByName("en_game_children_test_config", "1", "level_4").Value;
            string str1_5 = ResPhase.Foundation.GetConfValueByName("en_game_children_test_config", "1", "level_5").Value;
            string str1_6 = ResPhase.Foundation.GetConfValueByName("en_game_children_test_config", "1", "level_6").Value;
            string str1_7 = ResPhase.Foundation.GetConfValueByName("en_game_children_test_config", "1", "level_7").Value;
            string str1_8 = ResPhase.Foundation.GetConfValueByName("en_game_children_test_config", "1", "level_8").Value;
            string str1_9 = ResPhase.Foundation.GetConfValueByName("en_game_children_test_config", "1", "level_9").Value;
            string str2_1 = ResPhase.Foundation.GetConfValueByName("en_game_children_test_config", "2", "level_1").Value;
            string str2_2 = ResPhase.Foundation.GetConfValueByName("en_game_children_test_config", "2", "level_2").Value;
            string str2_3 = ResPhase.Foundation.GetConfValueByName("en_game_children_test_config", "2", "level_3").Value;
            string str2_4 = ResPhase.Foundation.GetConfValueByName("en_game_children_test_config", "2", "level_4").Value;
            string str2_5 = ResPhase.Foundation.GetConfValueByName("en_game_children_test_config", "2", "level_5").Value;
            string str2_6 = ResPhase.Foundation.GetConfValueByName("en_game_children_test_config", "2", "level_6").Value;
            string str2_7 = ResPhase.Foundation.GetConfValueByName("en_game_children_test_config", "2", "level_7").Value;
            string str2_8 = ResPhase.Foundation.GetConfValueByName("en_game_children_test_config", "2", "level_8").Value;
            string str2_9 = ResPhase.Foundation.GetConfValueByName("en_game_children_test_config", "2", "level_9").Value;
            string str3_1 = ResPhase.Foundation.GetConfValueByName("en_game_children_test_config", "3", "level_1").Value;
            string str3_2 = ResPhase.Foundation.GetConfValueByName("en_game_children_test_config", "3", "level_2").Value;
            string str3_3 = ResPhase.Foundation.GetConfValueByName("en_game_children_test_config", "3", "level_3").Value;
            string str3_4 = ResPhase.Foundation.GetConfValueByName("en_game_children_test_config", "3", "level_4").Value;
            string str3_5 = ResPhase.Foundation.GetConfValueByName("en_game_children_test_config", "3", "level_5").Value;
            string str3_6 = ResPhase.Foundation.GetConfValueByName("en_game_children_test_config", "3", "level_6").Value;
            string str3_7 = ResPhase.Foundation.GetConfValueByName("en_game_children_test_config", "3", "level_7").Value;
            string str3_8 = ResPhase.Foundation.GetConfValueByName("en_game_children_test_config", "3", "level_8").Value;
            string str3_9 = ResPhase.Foundation.GetConfValueByName("en_game_children_test_config", "3", "level_9").Value;
            IDList.Add(str1_1);
            IDList.Add(str1_2);
            IDList.Add(str1_3);
            IDList.Add(str1_4);
            IDList.Add(str1_5);
            IDList.Add(str1_6);
            IDList.Add(str1_7);
            IDList.Add(str1_8);
            IDList.Add(str1_9);
            IDList.Add(str2_1);
            IDList.Add(str2_2);
            IDList.Add(str2_3);
            IDList.Add(str2_4);
            IDList.Add(str2_5);
            IDList.Add(str2_6);
            IDList.Add(str2_7);
            IDList.Add(str2_8);
            IDList.Add(str2_9);
            IDList.Add(str3_1);
            IDList.Add(str3_2);
            IDList.Add(str3_3);
            IDList.Add(str3_4);
            IDList.Add(str3_5);
            IDList.Add(str3_6);
            IDList.Add(str3_7);
            IDList.Add(str3_8);
            IDList.Add(str3_9);

            for (int intNo = 0; intNo < IDList.Count; intNo++)
            {
                // Each value is split on ';'. Field 0 is a count, "4" or "3", and the next four or
                // three fields name items whose ID is the text before the first '.'. E.g.
                // "3;5.a;12.b;5.c" adds 5 and 12, and the repeated 5 is dropped. Any other count
                // adds nothing; fewer fields than the count throws IndexOutOfRangeException.
                string[] strs = IDList[intNo].Split(';');
                if (strs[0].Equals("4")) 
                {
                    AddToList(strs[1].Split('.')[0]);
                    AddToList(strs[2].Split('.')[0]);
                    AddToList(strs[3].Split('.')[0]);
                    AddToList(strs[4].Split('.')[0]);
                }
                if (strs[0].Equals("3")) 
                {
                    AddToList(strs[1].Split('.')[0]);
                    AddToList(strs[2].Split('.')[0]);
                    AddToList(strs[3].Split('.')[0]);
                }
            }
        }

        /// <summary>
        /// Adds an ID only if it is absent, so the first occurrence fixes its position.
        /// </summary>
        private void AddToList(string v)
        {
            if (!newIDList.Contains(v)) 
            {
                newIDList.Add(v);
            }
        }

        /// <summary>
        /// Runs when the loader finishes: unsubscribes, builds one item per ID, then advances the
        /// phase.
        /// </summary>
        private void Loaded(SimpleLoader obj)
        {
            loader.OnLoaded -= Loaded;

            for (int intNo = 0; intNo < newIDList.Count; intNo++)
            {
                string strPP = newIDList[intNo];
                string strFN = "word_test_"
                                .Append(ref sbd, newIDList[intNo])
                                .Append(ref sbd, "/", "word_test_", newIDList[intNo], ".ab");
                // Item-level word sound, e.g. cut_null_word_test_7 for ID 7.
                string strNF = "cut_null_word_test_".Append(ref sbd, strPP);
                GetAuidoClip(ref wordSound, ref strNF, strFN);
                ChildrenTestResItem item = new ChildrenTestResItem();
                // int.Parse throws FormatException if a config ID is not numeric.
                item.ID = int.Parse(strPP);
                item.WordUpName = GetUpCaseName(int.Parse(strPP));
                item.WordDownName = GetDownCaseName(int.Parse(strPP));
                // Copied out now because the next GetAuidoClip call reuses wordSound for the kit's
                // sound.
                item.WordSound = wordSound;
                item.ItemList = new List<ChildrenTestResKit>();
                // Each item gets one kit holding the word name, the picture ws_pic_<id> and the
                // sound cut_null_ws_chd_sq_<id>.
                ChildrenTestResKit kit = new ChildrenTestResKit();
                kit.WordName = GetWordName(int.Parse(strPP));
                strNF = "ws_pic_".Append(ref sbd, strPP);
                GetSprite(ref WordPic, ref strNF, strFN);
                kit.WordPic = WordPic;
                strNF = "cut_null_ws_chd_sq_".Append(ref sbd, strPP);
                GetAuidoClip(ref wordSound, ref strNF, strFN);
                kit.WordSound = wordSound;
                item.ItemList.Add(kit);
                wordItemList.Add(item);
            }

            // Called after every ID has an item.
            ResPhase.GotoNextStep();
        }
        /// <summary>
        /// Maps IDs 1 to 26 to a fixed word, e.g. 3 gives "cat"; any other ID returns null.
        /// </summary>
        private string GetWordName(int id)
        {
            string wordName = null;
            switch (id)
            {
                case 1:
                    wordName = "apple";
                    break;
                case 2:
                    wordName = "bear";
                    break;
                case 3:
                    wordName = "cat";
                    break;
                case 4:
                    wordName = "dog";
                    break;
                case 5:
                    wordName = "egg";
                    break;
                case 6:
                    wordName = "fish";
                    break;
                case 7:
                    wordName = "goat";
                    break;
                case 8:
                    wordName = "hat";
                    break;
                case 9:
                    wordName = "ink";
                    break;
                case 10:
                    wordName = "juice";
                    break;
                case 11:
                    wordName = "kite";
                    break;
                case 12:
                    wordName = "lemon";
                    break;
                case 13:
                    wordName = "moon";
                    break;
                case 14:
                    wordName = "nut";
                    break;
                case 15:
                    wordName = "octopus";
                    break;
                case 16:
                    wordName = "pear";
                    break;
                case 17:
                    wordName = "queen";
                    break;
                case 18:
                    wordName = "rabbit";
                    break;
                case 19:
                    wordName = "sun";
                    break;
                case 20:
                    wordName = "tiger";
                    break;
                case 21:
                    wordName = "umbrella";
                    break;
                case 22:
                    wordName = "vase";
                    break;
                case 23:
                    wordName = "whale";
                    break;
                case 24:
                    wordName = "fox";
                    break;
                case 25:
                    wordName = "yellow";
                    break;
                case 26:
                    wordName = "zebra";
                    break;
                default:
                    break;
            }
            return wordName;
        }
        /// <summary>
        /// Maps IDs 1 to 26 to "A" through "Z", so 3 gives "C"; any other ID returns null.
        /// </summary>
        private string GetUpCaseName(int id)
        {
            string wordName = null;
            switch (id)
            {
                case 1:
                    wordName = "A";
                    break;
                case 2:
                    wordName = "B";
                    break;
                case 3:
                    wordName = "C";
                    break;
                case 4:
                    wordName = "D";
                    break;
                case 5:
                    wordName = "E";
                    break;
                case 6:
                    wordName = "F";
                    break;
                case 7:
                    wordName = "G";
                    break;
                case 8:
                    wordName = "H";
                    break;
                case 9:
                    wordName = "I";
                    break;
                case 10:
                    wordName = "J";
                    break;
                case 11:
                    wordName = "K";
                    break;
                case 12:
                    wordName = "L";
                    break;
                case 13:
                    wordName = "M";
                    break;
                case 14:
                    wordName = "N";
                    break;
                case 15:
                    wordName = "O";
                    break;
                case 16:
                    wordName = "P";
                    break;
                case 17:
                    wordName = "Q";
                    break;
                case 18:
                    wordName = "R";
                    break;
                case 19:
                    wordName = "S";
                    break;
                case 20:
                    wordName = "T";
                    break;
                case 21:
                    wordName = "U";
                    break;
                case 22:
                    wordName = "V";
                    break;
                case 23:
                    wordName = "W";
                    break;
                case 24:
                    wordName = "X";
                    break;
                case 25:
                    wordName = "Y";
                    break;
                case 26:
                    wordName = "Z";
                    break;
                default:
                    break;
            }
            return wordName;
        }
        /// <summary>
        /// Lower-case counterpart: 1 to 26 map to "a" through "z"; any other ID returns null.
        /// </summary>
        private string GetDownCaseName(int id)
        {
            string wordName = null;
            switch (id)
            {
                case 1:
                    wordName = "a";
                    break;
                case 2:
                    wordName = "b";
                    break;
                case 3:
                    wordName = "c";
                    break;
                case 4:
                    wordName = "d";
                    break;
                case 5:
                    wordName = "e";
                    break;
                case 6:
                    wordName = "f";
                    break;
                case 7:
                    wordName = "g";
                    break;
                case 8:
                    wordName = "h";
                    break;
                case 9:
                    wordName = "i";
                    break;
                case 10:
                    wordName = "j";
                    break;
                case 11:
                    wordName = "k";
                    break;
                case 12:
                    wordName = "l";
                    break;
                case 13:
                    wordName = "m";
                    break;
                case 14:
                    wordName = "n";
                    break;
                case 15:
                    wordName = "o";
                    break;
                case 16:
                    wordName = "p";
                    break;
                case 17:
                    wordName = "q";
                    break;
                case 18:
                    wordName = "r";
                    break;
                case 19:
                    wordName = "s";
                    break;
                case 20:
                    wordName = "t";
                    break;
                case 21:
                    wordName = "u";
                    break;
                case 22:
                    wordName = "v";
                    break;
                case 23:
                    wordName = "w";
                    break;
                case 24:
                    wordName = "x";
                    break;
                case 25:
                    wordName = "y";
                    break;
                case 26:
                    wordName = "z";
                    break;
                default:
                    break;
            }
            return wordName;
        }
    }
}
