/*
 * Loads the VideoGame3 asset bundles and turns them into resource items. CommitAssets defers its
 * work through CallLater. It then queues one bundle per distinct letter in resPhase.wordDic, plus
 * the extra letter when isOneLetter is set. When SimpleLoader reports completion, Loaded builds
 * one VideoGame3ResItem per word from that letter's bundle and then calls resPhase.Next. resPhase
 * must have filled wordDic before Init runs.
 */
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Loaders;
using System.Collections.Generic;
using UnityEngine;
using System;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Game;

namespace Game.Components.TenonGameFacade.VideoGame3
{
    public class VideoGame3ResReader : GameSourceReader
    {
        /// <summary>
        /// 资源参数
        /// </summary>
        public VideoGame3ResPhase resPhase;
        SimpleLoader _loader;
        /// <summary>
        /// Letter ids already queued; the Contains check keeps any bundle from being added twice.
        /// </summary>
        private List<int> _abList = new List<int>();
        private string _abName2 = "word_";
        /// <summary>
        /// Bundle path of the form word_{id}/word_{id}.ab; for letter 5 it is word_5/word_5.ab.
        /// </summary>
        string _abName2All ;
        /// <summary>
        /// These fields are reused as ref targets for GetSprite and GetAuidoClip; each value is
        /// stored into an item right after loading.
        /// </summary>
        Sprite _upLetterPic;
        Sprite _downLetterPic;
        AudioClip _letterSound;

        Sprite _wordPic ;
        AudioClip _wordSound;
        Sprite _wordNamePic;

        protected override void CommitAssets()
        {
            base.CommitAssets();
            Singletons<GameUpdater>.Instance.CallLater((int x) =>
            {
                _loader = new SimpleLoader();
                foreach (var item in resPhase.wordDic)
                {
                    if (!_abList.Contains(item.Key))
                    {
                        _abList.Add(item.Key);
                    }
                }
                for (int i = 0; i < _abList.Count; i++)
                {
                    _abName2All = _abName2 + _abList[i] + "/" + _abName2 + _abList[i] + ".ab";
                    _loader.AddLoad(1,_abName2All);
                }
                if (resPhase.isOneLetter)
                {
                    _abName2All = _abName2 + resPhase.forOneLetterList[0].ToString() + "/" + _abName2+ resPhase.forOneLetterList[0].ToString() + ".ab";
                    _loader.AddLoad(1, _abName2All);
                }
                // Loaded is subscribed before StartLoad, so the handler is attached whenever the
                // loader reports completion.
                _loader.OnLoaded += Loaded;
                _loader.StartLoad();
            });
        }

        /// <summary>
        /// 加载完毕所有资源
        /// </summary>
        /// <param name="obj"></param>
        private void Loaded(SimpleLoader obj)
        {
            // Unsubscribes first, so a later completion of this loader does not run the build
            // again.
            _loader.OnLoaded -= Loaded;
            foreach (var item in resPhase.wordDic)
            {
                for (int i = 0; i < item.Value.Count; i++)
                {
                    // The name prefixes are redeclared on each iteration because they are extended
                    // in place below. For letter 5 and word 42, the picture name becomes
                    // ws_pic_w_42 and the first letter sprite name en_game_normal_uc_5.
                    string letter1 = "en_game_normal_uc_";
                    string letter2 = "en_game_normal_lc_";
                    string forSound = "word_sound_normal_";
                    string picTemp = "ws_pic_w_";
                    string forSoundTemp = "ws_chd_sq_";
                    string wordNameTemp = "ws_name_";
                    VideoGame3ResItem temp = new VideoGame3ResItem();
                    temp.letterId = item.Key;
                    temp.wordId = item.Value[i];

                    // Every asset for this item, including the word assets, comes from the
                    // letter's bundle.
                    string abPath = _abName2 + item.Key + "/" + _abName2 + item.Key + ".ab";

                    letter1 = letter1 + item.Key;
                    GetSprite(ref _upLetterPic, ref letter1, abPath);
                    temp.UpLetterPic = _upLetterPic;
                    letter2 = letter2 + item.Key;
                    GetSprite(ref _downLetterPic, ref letter2, abPath);
                    temp.DownLetterPic = _downLetterPic;
                    forSound = forSound + item.Key;
                    GetAuidoClip(ref _letterSound, ref forSound, abPath);
                    temp.LetterSound = _letterSound;

                    picTemp = picTemp + item.Value[i];
                    GetSprite(ref _wordPic, ref picTemp, abPath);
                    temp.WordPic = _wordPic;
                    forSoundTemp = forSoundTemp + item.Value[i];
                    GetAuidoClip(ref _wordSound, ref forSoundTemp, abPath);
                    temp.WordSound = _wordSound;
                    wordNameTemp = wordNameTemp + item.Value[i];
                    GetSprite(ref _wordNamePic, ref wordNameTemp, abPath);
                    temp.WordNamePic = _wordNamePic;
                    resPhase.resItemList.Add(temp);
                }
            }
            // The uc sprite goes in first and the lc sprite second, so consumers read index 0 and
            // index 1 in that order.
            if (resPhase.isOneLetter)
            {
                string letter1 = "en_game_normal_uc_" + resPhase.forOneLetterList[0];
                string letter2 = "en_game_normal_lc_" + resPhase.forOneLetterList[0];
                string abPath = _abName2 + resPhase.forOneLetterList[0].ToString() + "/" + _abName2 + resPhase.forOneLetterList[0].ToString() + ".ab";
                GetSprite(ref _upLetterPic, ref letter1, abPath);
                resPhase.forOneLetterPicList.Add(_upLetterPic);
                GetSprite(ref _downLetterPic, ref letter2, abPath);
                resPhase.forOneLetterPicList.Add(_downLetterPic);
            }
            // Next runs only after every item and the extra letter sprites have been stored.
            resPhase.Next();
        }
    }
}
