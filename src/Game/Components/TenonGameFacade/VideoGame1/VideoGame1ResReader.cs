/*
 * Loads the picture resources for one word in two passes and stores the resulting sprites on
 * resPhase.resItem. CommitAssets queues the word's "word_test_" bundle; Loaded reads the word
 * picture and word-name picture from it, then defers GetOtherRes to a later update. GetOtherRes
 * queues the "word_" bundle of every id in the word's group from GetList, and Loaded2 reads the
 * target letter's sprites plus one VideoGame1OtherItem per other group member. It finishes by
 * calling resPhase.Next(null). The single loader is reused for both passes, so its OnLoaded
 * handler is swapped between them.
 */
using System;
using System.Collections.Generic;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Components.TenonGameFacade.VideoGame1
{
    public class VideoGame1ResReader: GameSourceReader
    {
        /// <summary>
        /// Receives every sprite this reader loads, and is advanced with Next once the second pass
        /// is done.
        /// </summary>
        public VideoGame1ResPhase resPhase;
        /// <summary>
        /// Created once in CommitAssets and reused by GetOtherRes, so each pass detaches its
        /// handler before the next StartLoad.
        /// </summary>
        SimpleLoader loader;
        
        string testName1 = "word_test_";
        /// <summary>
        /// Kept as a field because Loaded, which runs later, needs the same bundle path to read
        /// sprites from.
        /// </summary>
        string testName1All;
        string abName2 = "word_";
        string abName2All;
        
        protected  override void CommitAssets()
        {
            
            base.CommitAssets();
            
            Debug.Log(WordID);
            
            loader = new SimpleLoader();

            // With WordID "7" this gives "word_test_7/word_test_7.ab": a folder and a file that
            // both carry the id.
            testName1All = testName1.Append(WordID).Append("/").Append(testName1).Append(WordID).Append(".ab");
            
            loader.AddLoad(1,testName1All);

            loader.OnLoaded += Loaded;
            loader.StartLoad();
        }
        void Loaded(SimpleLoader obj)
        {
            // Detached first so the second StartLoad on the same loader does not run this handler
            // again.
            loader.OnLoaded -= Loaded;
            
            string picName = "ws_pic_w_".Append(WordID);
            string picName2 = "ws_name_".Append(WordID);
            Sprite sp = null;
			// sp is passed by ref and overwritten on every call, so each result is copied into
			// resItem before the next GetSprite reuses it.
			GetSprite(ref sp, ref picName, testName1All);
			resPhase.resItem.wordPic = sp;
            GetSprite(ref sp, ref picName2, testName1All);
			resPhase.resItem.wordNamePic = sp;
            
            
            Singletons<GameUpdater>.Instance.CallLater(GetOtherRes);//强制造成不同步
            
            
            
            
        }
        /// <summary>
        /// The int parameter is not read; it only fits the CallLater callback signature.
        /// </summary>
        void GetOtherRes(int t)
        {
            
            // int.Parse throws a FormatException if WordID is not a plain integer string.
            int id = int.Parse(WordID);
            List<int> l = GetList(id);
        
            // Each group member's own bundle is queued, since Loaded2 reads each letter from it;
            // abName2All stays the word's own bundle.
            abName2All = abName2.Append(WordID).Append("/").Append(abName2).Append(WordID).Append(".ab");
            for (int i = 0; i < l.Count; i++)
            {
                string member = l[i].ToString();
                loader.AddLoad(1,abName2.Append(member).Append("/").Append(abName2).Append(member).Append(".ab"));
            }
            
            loader.OnLoaded += Loaded2;
            loader.StartLoad();
            
            
            
        }
        
        void Loaded2(SimpleLoader obj)
        {
            loader.OnLoaded -= Loaded;
            
            
            string picName3 = "VGN_D_";
            string picName4 = "VGN_X_";
            Sprite sp = null;
            // The "VGN_D_" sprite goes to letterUPic and "VGN_X_" goes to letterDPic, both read
            // from the word's own bundle.
            string choosenLetter = picName3.Append(WordID);
			GetSprite(ref sp, ref choosenLetter, abName2All);
			resPhase.resItem.letterUPic = sp;
            choosenLetter = picName4.Append(WordID);
            GetSprite(ref sp, ref choosenLetter, abName2All);
			resPhase.resItem.letterDPic = sp;
            
            int id = int.Parse(WordID);
            List<int> l = GetList(id);
            // GetList is called again, so the loop walks the same group that GetOtherRes queued
            // bundles for.
            for (int i = 0; i < l.Count; i++)
            {
                
                
                string picName5 = "videogame_1_U_";
                string picName6 = "videogame_1_D_";
                // The word's own id receives the game letter sprites. Every other id becomes a
                // distractor, so a 7-member group yields 6 otherItems and a 6-member group yields
                // 5.
                if (l[i]==id )
                {
                    // Each letter's sprites are read from that letter's own "word_N/word_N.ab"
                    // path, queued above.
                    string abName2AllT = abName2.Append(l[i].ToString()).Append("/").Append(abName2).Append(l[i].ToString()).Append(".ab");
                    choosenLetter = picName5.Append(l[i].ToString());
                    GetSprite(ref sp, ref choosenLetter, abName2AllT);
                    resPhase.resItem.gameLetterUPic = sp;
                    choosenLetter = picName6.Append(l[i].ToString());
                    GetSprite(ref sp, ref choosenLetter, abName2AllT);
                    resPhase.resItem.gameLetterDPic = sp;
                }
                else
                {
                    VideoGame1OtherItem item = new VideoGame1OtherItem();
                    string abName2AllT = abName2.Append(l[i].ToString()).Append("/").Append(abName2).Append(l[i].ToString()).Append(".ab");
                    choosenLetter = picName5.Append(l[i].ToString());
                    GetSprite(ref sp, ref choosenLetter, abName2AllT);
                    item.letterUPic = sp;
                    choosenLetter = picName6.Append(l[i].ToString());
                    GetSprite(ref sp, ref choosenLetter, abName2AllT);
                    item.letterDPic = sp;
                    
                    resPhase.resItem.otherItems.Add(item);
                }
                
            }
            
            // Called only after every sprite has been assigned, so the next phase sees a complete
            // resItem.
            resPhase.Next(null);
            

        }
        
        
        
       
        /// <summary>
        /// Returns the fixed group that contains wordId. For example, 15 returns {6, 9, 15, 19, 23,
        /// 25}. The groups do not overlap, so the order of the checks never changes the result.
        /// </summary>
        List<int> GetList(int wordId)
        {
            
            List<int> selectList = new List<int>();
            
            List<int> selectList1 = new List<int> { 10, 14, 17, 18, 21, 22, 24 };
            
            List<int> selectList2 = new List<int> { 6, 9, 15, 19, 23, 25 };
            
            List<int> selectList3 = new List<int> { 1, 3, 4, 7, 8, 12, 16 };
            
            List<int> selectList4 = new List<int> { 2, 5, 11, 13, 20, 26 };
            
            if (selectList1.Contains(wordId))
            {
                selectList = selectList1;
            }else if (selectList2.Contains(wordId))
            {
                selectList = selectList2;

            }else if ( selectList3.Contains(wordId))
            {
                selectList = selectList3;

            }else if (selectList4.Contains(wordId))
            {
                selectList = selectList4;

            }
            
            // An id in no group gets an empty list, so no member bundles are queued and no letter
            // sprites are filled.
            return selectList;
        }
    }
}
