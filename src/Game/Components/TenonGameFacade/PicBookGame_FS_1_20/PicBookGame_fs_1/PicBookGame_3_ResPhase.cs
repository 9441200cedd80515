/*
 * Prepares resources before play. On start it cuts resList down to at most four items by removing
 * random entries. It then passes the first id in Foundation.curPlayWordTrueIdList to resReader and
 * starts it, and resReader later moves this phase on.
 */
using System.Collections.Generic;
using Game.Components.TenonGameFacade.ClickBubble;
using Jalnera.Game;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_1
{
    public class PicBookGame_3_ResPhase : Game_SetResPhase
    {
        public PicBookGame_3_ResReader resReader;

        public List<PicBookGame_3_ResItem>
            resList;
        

        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            ControllResList();
            Debug.Log("设置游戏资源！");
            resReader.WordID = Foundation.curPlayWordTrueIdList.Keys[0].ToString(); // 当前页的那个单词id传过来
            resReader.Init();
        }

        private void ControllResList()
        {
            // Example: six items lose two random entries and four remain; four or fewer are left
            // as they are. Survivors keep their relative order.
            while (resList.Count>4)
            {
                var rand = Random.Range(0, resList.Count);
                resList.RemoveAt(rand);
            }
        }
    }
    
    [System.Serializable]
    public class PicBookGame_3_ResItem
    {
        public Sprite wordSprite;
        public Sprite wordSpriteLine;
        public Sprite wordNamePic;
        public AudioClip wordSound;

    }
}
