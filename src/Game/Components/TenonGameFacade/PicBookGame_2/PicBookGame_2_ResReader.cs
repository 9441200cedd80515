/*
 * Loads the pictures for the bubble game. CommitAssets builds the asset bundle path from the book
 * id, for example id 7 gives en_game_picbook_no_7/en_game_picbook_no_7.ab, reads the
 * semicolon-separated picture names from the book's row of picbook_conf_paopao, and loads the
 * bundle. When loading ends, Loaded takes each named sprite from the bundle, names it and appends
 * it to resPhase.picList in config order, then calls resPhase.Next().
 */
using DG.Tweening;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Loaders;
using Jalnera.Game;
using System;
using UnityEngine;
using System.Collections.Generic;

namespace Game.Components.TenonGameFacade.PicBookGame_2
{
    public class PicBookGame_2_ResReader : GameSourceReader
    {
        public PicBookGame_2_ResPhase resPhase;
        private int _curreBookId;
        private List<string> _picNameList = new List<string>();
        private SimpleLoader _loader;
        private string _abName2;

        protected override void CommitAssets()
        {
            base.CommitAssets();

            _curreBookId = resPhase.picBookId;
            _abName2 = $"en_game_picbook_no_{_curreBookId}/en_game_picbook_no_{_curreBookId}.ab";

            GetResNameList();
            _loader = new SimpleLoader();
            _loader.AddLoad(1, _abName2);
            _loader.OnLoaded += Loaded;
            _loader.StartLoad();
        }

        private void GetResNameList()
        {
            string mName = "picbook_conf_paopao";
            string extraface = _curreBookId.ToString();
            string columnName = "content";
            string nameStr = resPhase.Foundation.GetConfValueByName(mName, extraface, columnName).Value;
            // A value a;b;c gives three names, and list order is the order in which the game
            // targets the pictures.
            string[] arr = nameStr.Split(';');
            for (int i = 0; i < arr.Length; i++)
            {
                _picNameList.Add(arr[i]);
            }
            return;
        }

        private void Loaded(SimpleLoader obj)
        {
            string wordName;
            Sprite sprite = null;

            for (int i = 0; i < _picNameList.Count; i++)
            {
                wordName = _picNameList[i];
                GetSprite(ref sprite, ref wordName, _abName2);
                sprite.name = wordName;
                resPhase.picList.Add(sprite);
            }
            resPhase.Next();
        }
    }
}
