/*
 * Loads the picture book's asset bundle and fills the resource phase's sprite lists. CommitAssets
 * builds the bundle path from the book id, collects each sprite name used by the book's questions,
 * and starts a loader. Loaded then fetches each named sprite and the fixed set, and advances the
 * phase.
 */
using System.Collections.Generic;
using Jalnera.Framework.Loaders;
using Jalnera.Game;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_1
{
    public class PicBookGame_1_ResReader : GameSourceReader
    {
        public PicBookGame_1_ResPhase resPhase;
        private List<string> _picNameList = new List<string>();
        private int _curreBookId;
        private SimpleLoader _loader;
        private string _abName;
        /// <summary>
        /// Fixed sprites go into fixPicList in this order. The layouts index into it: 0 is used as
        /// the main background, 1 as mark backing, and 2 to 4 as mark images.
        /// </summary>
        private List<string> _fixPicNameList = new List<string>()
        {
            "main_bg","mark_bg","a","b","c"
        };
        protected override void CommitAssets()
        {
            base.CommitAssets();
            _curreBookId = resPhase.picBookId;
            // Example: book 3 gives en_game_picbook_no_3/en_game_picbook_no_3.ab.
            _abName = "en_game_picbook_no_" +_curreBookId+ "/" + "en_game_picbook_no_"+_curreBookId+".ab";
            GetResNameList();
            _loader = new SimpleLoader();
            _loader.AddLoad(1, _abName);
            _loader.OnLoaded += Loaded;
            _loader.StartLoad();
        }

        /// <summary>
        /// Each sprite is renamed to the name it was requested by, so GetSprite can find it with
        /// the same config string. picList is filled in _picNameList order and fixPicList in the
        /// fixed order before Next advances the phase.
        /// </summary>
        private void Loaded(SimpleLoader obj)
        {
            string sName;
            Sprite sp = null;
            
            for (int i = 0; i < _picNameList.Count; i++)
            {
                sName = _picNameList[i];
                GetSprite(ref sp, ref sName, _abName);
                sp.name = sName;
                resPhase.picList.Add(sp);
            }
            for (int i = 0; i < _fixPicNameList.Count; i++)
            {
                sName = _fixPicNameList[i];
                GetSprite(ref sp, ref sName, _abName);
                sp.name = sName;
                resPhase.fixPicList.Add(sp);
            }
            resPhase.Next();
        }

        /// <summary>
        /// Walks the same config rows as the game phase, splits each content string on ';' and
        /// keeps each name once. Example: "bg1;q1;a;b" and "bg1;q2;a;c" give bg1, q1, a, b, q2, c.
        /// </summary>
        private void GetResNameList()
        {
            string noteSection = "picbook_conf_" + _curreBookId;
            int gameTotalCount = resPhase.Foundation.GetConfValueByName(noteSection, "1", "allNum").AsInt;
            for (int i = 1; i <= gameTotalCount; i++)
            {
                string content = resPhase.Foundation.GetConfValueByName(
                        "picbook_conf_" + _curreBookId, i.ToString(), "content")
                    .Value;
                var spliArr = content.Split(';');
                for (int j = 0; j < spliArr.Length; j++)
                {
                    if (!_picNameList.Contains(spliArr[j]))
                    {
                        _picNameList.Add(spliArr[j]);
                    }
                }
            }
        }
    }
}
