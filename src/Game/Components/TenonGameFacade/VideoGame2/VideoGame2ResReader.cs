/*
 * Loads the VideoGame2 sprites for one word id into a VideoGame1ResItem. It reads two letter
 * sprites named from the id, then a picture sprite and a name sprite for each of three words. The
 * word list comes from GetGroupAllWsList and is keyed by the same id. VideoGame2ResPhase sets
 * WordID before Init and reads wordItemList afterwards.
 */
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Loaders;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Jalnera.Game;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Cores.Notices;

namespace Game.Components.TenonGameFacade.VideoGame2
{
    public class VideoGame2ResReader : GameSourceReader
    {
        public VideoGame1ResItem wordItemList;
        /// <summary>
        /// These fields serve as ref targets for GetSprite; each loaded value is copied into
        /// wordItemList right after loading.
        /// </summary>
        public Sprite _letterPic;
        public Sprite _letterPic2;
        public Sprite _wordPic1;
        public Sprite _wordNamePic1;
        public Sprite _wordPic2;
        public Sprite _wordNamePic2;
        public Sprite _wordPic3;
        public Sprite _wordNamePic3;
        private KeyValueList<string, List<string>> dic;
        protected override void CommitAssets()
        {
            base.CommitAssets();

            dic = GetGroupAllWsList();

            // A single StringBuilder is passed by ref to every Append call that builds a sprite
            // name.
            StringBuilder sb = null;
            string letterName = "VGN_D_".Append(ref sb,WordID);
            GetSprite(ref _letterPic, ref letterName);
            letterName = "VGN_X_".Append(ref sb, WordID);
            GetSprite(ref _letterPic2, ref letterName);

            wordItemList = new VideoGame1ResItem();
            wordItemList.letterPic = _letterPic;
            wordItemList.letterPic2 = _letterPic2;

            // Only the first three entries are used, and a list with fewer than three throws
            // ArgumentOutOfRangeException. Entry i supplies both the ws_pic_w_ sprite and the
            // ws_name_ sprite of word i+1.
            List<string> indexList = dic[WordID];
            letterName = "ws_pic_w_".Append(ref sb, indexList[0]);
            GetSprite(ref _wordPic1, ref letterName);
            wordItemList.wordPic1 = _wordPic1;

            letterName = "ws_name_".Append(ref sb, indexList[0]);
            GetSprite(ref _wordNamePic1, ref letterName);
            wordItemList.wordNamePic1 = _wordNamePic1;

            letterName = "ws_pic_w_".Append(ref sb, indexList[1]);
            GetSprite(ref _wordPic2, ref letterName);
            wordItemList.wordPic2 = _wordPic2;

            letterName = "ws_name_".Append(ref sb, indexList[1]);
            GetSprite(ref _wordNamePic2, ref letterName);
            wordItemList.wordNamePic2 = _wordNamePic2;

            letterName = "ws_pic_w_".Append(ref sb, indexList[2]);
            GetSprite(ref _wordPic3, ref letterName);
            wordItemList.wordPic3 = _wordPic3;

            letterName = "ws_name_".Append(ref sb, indexList[2]);
            GetSprite(ref _wordNamePic3, ref letterName);
            wordItemList.wordNamePic3 = _wordNamePic3;
        }
    }
}
