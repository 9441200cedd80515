/*
 * Loads the sprites and sounds for the current word and its three related entries, and fills a
 * five-item list. Items 0 and 1 are the word's uc and lc pictures, both paired with the word's
 * sound. Items 2 to 4 pair the picture and sound for WsIDList entries 0, 1 and 2. ClickBubblePhase
 * relies on this order, using item 0 in its first level type, items 1 and 2 in its second, and all
 * five in its third.
 */
using Jalnera.Game;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Components.TenonGameFacade.ClickBubble
{
    public class GameSourceReader_Game_3 : GameSourceReader
    {
        [SerializeField]
        private Sprite upWordPic;
        [SerializeField]
        private Sprite lowerWordPic;
        [SerializeField]
        private AudioClip wordSound;

        [SerializeField]
        Sprite pic_Word_A;
        [SerializeField]
        AudioClip sound_Word_A;

        [SerializeField]
        Sprite pic_Word_B;
        [SerializeField]
        AudioClip sound_Word_B;

        [SerializeField]
        Sprite pic_Word_C;
        [SerializeField]
        AudioClip sound_Word_C;
        /// <summary>
        /// Must be set in the serialized data; each CommitAssets call clears it and then adds
        /// five items.
        /// </summary>
        [SerializeField]
        List<Game3ResItemWord> wordItemList_Temp;
        public List<Game3ResItemWord> WordItemList_Temp { get { return wordItemList_Temp; } }
       
        /// <summary>
        /// Each asset name is a prefix joined through Append with WordID or a WsIDList entry, and
        /// the target field is passed by ref to GetSprite or GetAuidoClip together with that name.
        /// </summary>
        protected override void CommitAssets()
        {
            base.CommitAssets();


            var sb = default(System.Text.StringBuilder);

            var name = "en_game_3_uc_".Append(ref sb, WordID);
            GetSprite(ref upWordPic, ref name);

            name = "en_game_3_lc_".Append(ref sb, WordID);
            GetSprite(ref lowerWordPic, ref name);

            name = "word_chd_".Append(ref sb, WordID);
            GetAuidoClip(ref wordSound, ref name);

            wordItemList_Temp.Clear();
            Game3ResItemWord item1 = new Game3ResItemWord();
            item1.wordSprite = upWordPic;
            // The second item reuses the word's sound, so both picture bubbles play the same sound
            // when popped.
            item1.wordSound = wordSound;
            wordItemList_Temp.Add(item1);

            Game3ResItemWord item2 = new Game3ResItemWord();
            item2.wordSprite = lowerWordPic;
            item2.wordSound = wordSound;
            wordItemList_Temp.Add(item2);

            // WsIDList must hold at least three entries, read here at 0, 1 and 2.
            name = "ws_pic_w_".Append(ref sb, WsIDList[0]);
            GetSprite(ref pic_Word_A, ref name);

            name = "ws_chd_sq_".Append(ref sb, WsIDList[0]);
            GetAuidoClip(ref sound_Word_A, ref name);

            Game3ResItemWord item3 = new Game3ResItemWord();
            item3.wordSprite = pic_Word_A;
            item3.wordSound = sound_Word_A;
            wordItemList_Temp.Add(item3);

            name = "ws_pic_w_".Append(ref sb, WsIDList[1]);
            GetSprite(ref pic_Word_B, ref name);

            name = "ws_chd_sq_".Append(ref sb, WsIDList[1]);
            GetAuidoClip(ref sound_Word_B, ref name);

            Game3ResItemWord item4 = new Game3ResItemWord();
            item4.wordSprite = pic_Word_B;
            item4.wordSound = sound_Word_B;
            wordItemList_Temp.Add(item4);

            name = "ws_pic_w_".Append(ref sb, WsIDList[2]);
            GetSprite(ref pic_Word_C, ref name);

            name = "ws_chd_sq_".Append(ref sb, WsIDList[2]);
            GetAuidoClip(ref sound_Word_C, ref name);

            Game3ResItemWord item5 = new Game3ResItemWord();
            item5.wordSprite = pic_Word_C;
            item5.wordSound = sound_Word_C;
            wordItemList_Temp.Add(item5);
        }



    }
}
