/*
 * Prepares the game's resources. It trims resList to at most five entries, sets the reader's
 * WordID from the first key of Foundation.curPlayWordTrueIdList, and starts the reader, whose
 * asset commit later advances this phase.
 */
using System.Collections.Generic;
using Jalnera.Game;
using UnityEngine;
using Game.Components.TenonGameFacade.ClickBubble;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_3
{
    public class PicBookGame_fs_3_ResPhase : Game_SetResPhase
    {
        public PicBookGame_fs_3_ResReader resReader;
        public List<PicBookGame_fs_3_ResItem> resList; 
        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            ControllResList();
            Debug.Log("设置游戏资源！");
            resReader.WordID = Foundation.curPlayWordTrueIdList.Keys[0].ToString();
            resReader.Init();
        }

        private void ControllResList()
        {
            // Removes one random entry at a time. With 8 items, three removals leave 5, and the
            // survivors keep their relative order.
            while (resList.Count > 5)
            {
                var randomValue = UnityEngine.Random.Range(0, resList.Count);
                resList.RemoveAt(randomValue);
            }
        }
    }

    [System.Serializable]
    public class PicBookGame_fs_3_ResItem
    {
        public Sprite normalPic;
        public Sprite linePic;
        public Sprite namePad;
        public AudioClip sound;
    }
}
