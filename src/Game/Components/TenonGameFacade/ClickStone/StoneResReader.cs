/*
 * Loads the stone game's resources for the current word and builds a four-item list. Item 0 pairs
 * the word's videogame_up_ picture with its sound. Items 1 to 3 pair the ws_pic_ picture and
 * ws_chd_sq_ sound for WsIDList entries 0, 1 and 2. ClickStoneResPhase takes this list object
 * itself as its ClickStoneResList.
 */
using System.Collections.Generic;
using Jalnera.Game;
using UnityEngine;

namespace Game.Components.TenonGameFacade.ClickStone
{
    public class StoneResReader : GameSourceReader
    {
        Sprite upWordPic;
        AudioClip wordSound;
        /// <summary>
        /// Created with the object, so it exists before CommitAssets first runs; code holding this
        /// reference sees each rebuild.
        /// </summary>
        public List<ClickStoneResItem> wordItemList = new List<ClickStoneResItem>();
        Sprite upWordPic1;
        AudioClip wordSound1;

        Sprite upWordPic2;
        AudioClip wordSound2;

        Sprite upWordPic3;
        AudioClip wordSound3;
        

        protected override void CommitAssets()
        {                   
            base.CommitAssets();

            var sb = default(System.Text.StringBuilder);

            // Asset names join a prefix with WordID or a WsIDList entry through Append, and the
            // target field goes to GetSprite or GetAuidoClip by ref.
            var name = "videogame_up_".Append(ref sb, WordID);
            GetSprite(ref upWordPic, ref name);
    
            name = "word_chd_".Append(ref sb, WordID);
            GetAuidoClip(ref wordSound, ref name);

            ClickStoneResItem item = new ClickStoneResItem();
        
            item.wordSprite = upWordPic;
            item.wordSound = wordSound;
            // Each call rebuilds the list with four items for the current word.
            wordItemList.Clear();
            wordItemList.Add(item);

            // WsIDList must hold at least three entries, read here at 0, 1 and 2.
            name = "ws_pic_".Append(ref sb, WsIDList[0]);
            GetSprite(ref upWordPic1, ref name);

            name = "ws_chd_sq_".Append(ref sb, WsIDList[0]);
            GetAuidoClip(ref wordSound1, ref name);

            ClickStoneResItem item1 = new ClickStoneResItem();

            item1.wordSprite = upWordPic1;
            item1.wordSound = wordSound1;
            wordItemList.Add(item1);

            name = "ws_pic_".Append(ref sb, WsIDList[1]);
            GetSprite(ref upWordPic2, ref name);

            name = "ws_chd_sq_".Append(ref sb, WsIDList[1]);
            GetAuidoClip(ref wordSound2, ref name);

            ClickStoneResItem item2 = new ClickStoneResItem();

            item2.wordSprite = upWordPic2;
            item2.wordSound = wordSound2;
            wordItemList.Add(item2);

            name = "ws_pic_".Append(ref sb, WsIDList[2]);
            GetSprite(ref upWordPic3, ref name);

            name = "ws_chd_sq_".Append(ref sb, WsIDList[2]);
            GetAuidoClip(ref wordSound3, ref name);

            ClickStoneResItem item3 = new ClickStoneResItem();

            item3.wordSprite = upWordPic3;
            item3.wordSound = wordSound3;
            wordItemList.Add(item3);
        }
    }
}
