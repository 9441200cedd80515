/*
 * Loads one asset bundle per letter ID found in the phase's wordDic, then builds one
 * Game_Stage2ResItem for each letter and word pair and hands control back to the phase.
 * CommitAssets queues the bundles on a SimpleLoader, and its OnLoaded callback, Loaded, reads each
 * letter's three assets and each word's four assets by name from the letter's bundle. Loaded
 * appends each record to resPhase.resItemList and finally calls resPhase.Next. resPhase.wordDic
 * must already be filled when the load starts.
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
    public class Game_Stage_2_ResReader : GameSourceReader
    {
        public Game_Stage_2_SetResPhase resPhase;

        /// <summary>
        /// Letter IDs whose bundles are queued; the list is never cleared, so the Contains check
        /// keeps each ID once across repeated CommitAssets calls.
        /// </summary>
        private List<int> _abList = new List<int>();
        private SimpleLoader _loader;
        /// <summary>
        /// Prefix used for both the bundle folder and the bundle file: letter ID 3 gives
        /// "word_3/word_3.ab".
        /// </summary>
        private string _abName2 = "word_";
        private string _abName2All;
        private Sprite _upLetterPic;
        private Sprite _downLetterPic;
        private AudioClip _letterSound;
        private Sprite _wordPic;
        private AudioClip _wordSound;
        private Sprite _wordNamePic;
        private AudioClip _longWordSound;
        protected override void CommitAssets()
        {
            base.CommitAssets();

            // Loader setup is handed to GameUpdater.CallLater instead of running inline in
            // CommitAssets.
            Singletons<GameUpdater>.Instance.CallLater((x) =>
            {
                _loader = new SimpleLoader();
                foreach (var word in resPhase.wordDic)
                {
                    if(!_abList.Contains(word.Key))
                    {
                        _abList.Add(word.Key);
                    }
                }
                for (int i = 0; i < _abList.Count; i++)
                {
                    _abName2All = _abName2 + _abList[i] + "/" + _abName2 +  _abList[i] + ".ab";
                    _loader.AddLoad(SimpleLoader.ResourceType.AssetBundle, _abName2All);
                }
                _loader.OnLoaded += Loaded;
                _loader.StartLoad();
            });
        }

        private void Loaded(SimpleLoader obj)
        {
            // Detaching first means a later OnLoaded raise from this loader does not build the
            // list a second time.
            _loader.OnLoaded -= Loaded;
            foreach (var word in resPhase.wordDic)
            {
                // Runs once per word ID of the letter; a letter with an empty word list adds no
                // record.
                for (int i = 0; i < word.Value.Count; i++)
                {
                    //大写
                    string upperLetter = "en_stage_2_uc_";
                    //小写
                    string lowerLetter = "en_stage_2_lc_";
                    //长音
                    string longLetterSound = "word_chd_";
                    //标准图片
                    string onlyPic = "ws_pic_w_";
                    //标准音
                    string onlySound = "ws_chd_sq_";
                    //卡通单词
                    string picName = "ws_name_";
                    //卡通单词音
                    string picNameSound = "ws_chd_";

                    Game_Stage2ResItem temp = new Game_Stage2ResItem();

                    temp.letterId = word.Key;
                    temp.wordId = word.Value[i];

                    // Every asset, the word ones included, is read from the letter's bundle:
                    // letter 3 always reads from "word_3/word_3.ab".
                    string wordAssetBundleName = _abName2 + word.Key + "/" + _abName2 + "" + word.Key + ".ab";

                    

                    // The prefixes are declared inside the loop, so each += appends exactly one
                    // suffix; letter 3 with word 12 gives "en_stage_2_uc_3" here and "ws_pic_w_12"
                    // below. Declared outside the loop, suffixes would pile up from word to word.
                    upperLetter += word.Key;
                    // The _upLetterPic-style fields are only scratch slots passed by ref; each
                    // result is copied into temp right after the call, so reusing them across
                    // iterations does not mix records.
                    GetSprite(ref _upLetterPic, ref upperLetter, wordAssetBundleName);
                    temp.UpLetterPic = _upLetterPic;

                    lowerLetter += word.Key;
                    GetSprite(ref _downLetterPic, ref lowerLetter, wordAssetBundleName);
                    temp.DownLetterPic = _downLetterPic;

                    longLetterSound += word.Key;
                    GetAuidoClip(ref _letterSound, ref longLetterSound, wordAssetBundleName);
                    temp.LetterSound = _letterSound;
   
                    

                    onlyPic += word.Value[i];
                    GetSprite(ref _wordPic, ref onlyPic, wordAssetBundleName);
                    temp.WordPic = _wordPic;

                    onlySound += word.Value[i];
                    GetAuidoClip(ref _wordSound, ref onlySound, wordAssetBundleName);
                    temp.WordSound = _wordSound;

                    picName += word.Value[i];
                    GetSprite(ref _wordNamePic, ref picName, wordAssetBundleName);
                    temp.WordNamePic = _wordNamePic;

                    picNameSound += word.Value[i];
                    GetAuidoClip(ref _longWordSound, ref picNameSound, wordAssetBundleName);
                    temp.LongWordSound = _longWordSound;

                    resPhase.resItemList.Add(temp);

                }
            }

            // Next is called only after every pair has been appended, so the following phase sees
            // the complete resItemList.
            resPhase.Next();

        }
    }
}
