/*
 * Loads the word sprites and sounds for the catch-toy game and packs them into one item per word
 * id. CommitAssets queues one bundle load per entry of WordIdGroupList on a new SimpleLoader and
 * then starts it. When the loader raises OnLoaded, Loaded walks the same list and builds one
 * CatchToyResItem for each id. Each item holds two sprites and a sound from a word bundle, plus a
 * sprite and a sound from a word_test bundle. ResPhase.NextStep is called once, after the whole
 * list is processed, so ResPhase must be set before loading starts.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using Jalnera.Framework.Managers;
using Jalnera.Game;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using Jalnera;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Cores.Notices;

namespace Game.Components.TenonGameFacade.CatchToy
{
    /// <summary>
    /// Assets for one word id. The first three asset fields serve the first play mode and the two
    /// fields ending in 2 serve the second. Loaded fills all of them.
    /// </summary>
    [System.Serializable]
    public class CatchToyResItem
    {
        public string ID;
        public Sprite UpWordSprite;
        public Sprite DonwWordSprite;
        public AudioClip wordSound;
        public Sprite WordSprite2;
        public AudioClip wordSound2;
    }

    public class CatchToyResReader:GameSourceReader
    {
        public CatchToyResPhase ResPhase;
        public List<CatchToyResItem> wordItemList = new List<CatchToyResItem>();


        /// <summary>
        /// Scratch fields that GetSprite and GetAuidoClip fill through ref for each id before the
        /// values are copied into the item. After Loaded returns they still hold the last id's
        /// assets.
        /// </summary>
        private Sprite upWordPic;
        private Sprite lowerWordPic;
        private AudioClip wordSound;
        //第二种玩法数据;
        private Sprite WordPic;
        private AudioClip wordSound2;

        private SimpleLoader loader;
        protected override void CommitAssets()
        {
            base.CommitAssets();
            //单词文本 音频数据初始化;
            loader = new SimpleLoader();
            // The builder starts null and is passed by ref to every Append call, so all the path
            // strings in the loop share it.
            int len = WordIdGroupList.Count;
            StringBuilder builder = null;
            for (int i = 0; i < len; i++)
            {
                string path = "word_test_".Append(ref builder, WordIdGroupList[i]).Append(ref builder, "/", "word_test_", WordIdGroupList[i], ".ab");
                loader.AddLoad(1, path);
            }

            // The handler is attached before StartLoad, so a completion raised while loading
            // starts still reaches Loaded.
            loader.OnLoaded += Loaded;
            loader.StartLoad();
        }

        private void Loaded(SimpleLoader obj)
        {
            //第一种玩法数据;
            StringBuilder builder = null;
            int len = WordIdGroupList.Count;
            for (int i = 0; i < len; i++)
            {
                string id = WordIdGroupList[i];
                // The first play mode reads from the word_ bundle for this id; the second reads
                // from the word_test_ bundle built below.
                string assetBundlePath = "word_".Append(ref builder, WordIdGroupList[i]).Append(ref builder, "/", "word_", WordIdGroupList[i], ".ab");
                string assetPath = "en_game_normal_uc_".Append(ref builder, id);
                // The asset path goes in by ref and the result lands in upWordPic, which is copied
                // into the item further down.
                GetSprite(ref upWordPic, ref assetPath, assetBundlePath);

                assetPath = "en_game_normal_lc_".Append(ref builder, id);
                GetSprite(ref lowerWordPic, ref assetPath, assetBundlePath);

                assetPath = "word_sound_normal_".Append(ref builder, id);
                GetAuidoClip(ref wordSound, ref assetPath, assetBundlePath);

                //第二种玩法数据
                string assetBundlePath2 = "word_test_".Append(ref builder, id).Append(ref builder, "/", "word_test_", id, ".ab");
                string assetPath2 = "ws_pic_w_".Append(ref builder, id);
                GetSprite(ref WordPic, ref assetPath2, assetBundlePath2);

                assetPath2 = "cut_null_ws_chd_sq_".Append(ref builder, id);
                GetAuidoClip(ref wordSound2, ref assetPath2, assetBundlePath2);

                CatchToyResItem catchToyResItem = new CatchToyResItem();
                catchToyResItem.ID = WordIdGroupList[i];
                catchToyResItem.UpWordSprite = upWordPic;
                catchToyResItem.DonwWordSprite = lowerWordPic;
                catchToyResItem.wordSound = wordSound;

                catchToyResItem.WordSprite2 = WordPic;
                catchToyResItem.wordSound2 = wordSound2;
                wordItemList.Add(catchToyResItem);
            }

            // Runs once per load, after every id has an item. With an empty WordIdGroupList it
            // still advances the phase without adding any item.
            ResPhase.NextStep();
        }
    }
}
