/*
 * Question layout with a background, a question frame and picture, answer tiles, and mark tiles
 * whose images come from the fixed sprite list. Under each answer tile sits a Spine child whose
 * first child is a sprite, and that sprite has a sprite child of its own. Layering and visibility
 * are set by walking that hierarchy. The one-click flow and result reporting match the other
 * layouts.
 */
using System.Collections.Generic;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.ObjectPool;
using Spine.Unity;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_1
{
    public class PicBookGame_1_PageType_3 : PicBookGame_1_PageTypeBase, IPicBookGame_1_Page_Type
    {
        public SpriteRenderer bg;
        public SpriteRenderer queBg;
        public SpriteRenderer quePic;
        public List<SpriteRenderer> ansBgList;
        /// <summary>
        /// Allows one answer per page: set in SetPageUp, cleared on the first click and in
        /// SetPageDown.
        /// </summary>
        public bool _canClick;
        public List<SpriteRenderer> markBgList;
        private int rightId;
        /// <summary>
        /// Raised orders are background 10, frame 11, question 12, tile 13, nested sprite 13 and
        /// its child 14, with the animation at 15 on top so feedback draws over the tile images.
        /// </summary>
        public void SetPageUp(PicGame1Data data)
        {
            bg.sortingOrder = 10;
            queBg.sortingOrder = 11;
            quePic.sortingOrder = 12;
            for (int i = 0; i < ansBgList.Count; i++)
            {
                ansBgList[i].sortingOrder = 13;
                ansBgList[i].GetComponentInChildren<SkeletonAnimation>().GetComponent<Renderer>().sortingOrder = 15;
                var sp = ansBgList[i].GetComponentInChildren<SkeletonAnimation>().transform.GetChild(0)
                    .GetComponent<SpriteRenderer>();
                sp.sortingOrder = 13;
                sp.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 14;
            }
            _canClick = true;
        }

        /// <summary>
        /// Lowered orders 3 to 6 keep this layout under a raised page.
        /// </summary>
        public void SetPageDown(PicGame1Data data)
        {
            bg.sortingOrder = 3;
            queBg.sortingOrder = 4;
            quePic.sortingOrder = 5;
            for (int i = 0; i < ansBgList.Count; i++)
            {
                ansBgList[i].sortingOrder = 5;
                ansBgList[i].GetComponentInChildren<SkeletonAnimation>().GetComponent<Renderer>().sortingOrder = 6;
                var sp = ansBgList[i].GetComponentInChildren<SkeletonAnimation>().transform.GetChild(0)
                    .GetComponent<SpriteRenderer>();
                sp.sortingOrder = 5;
                sp.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 6;
            }

            // Mark tile i gets fixPicList[1] as its backing and fixPicList[i + 2] as its inner
            // image, so tile 0 uses entry 2. With five fixed sprites, at most three mark tiles can
            // be filled.
            for (int i = 0; i < markBgList.Count; i++)
            {
                markBgList[i].sprite = resPhase.fixPicList[1];
                markBgList[i].transform.GetChild(0).GetComponent<SpriteRenderer>().sprite =
                    resPhase.fixPicList[i + 2];
            }
            InitShow(data);
            _canClick = false;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// A right click increments the shared score before the streak effect. A wrong click marks
        /// and hides the clicked tile, still reveals the right one, and resets the score.
        /// </summary>
        public void ClickAns(GameObject go)
        {
            if (!_canClick)
            {
                return;
            }
            _canClick = false;
            bool isRight = go.GetComponent<PicBookGame_1_ClickInfo>().isRight;
            int index = go.GetComponent<PicBookGame_1_ClickInfo>().index;
            if (isRight)
            {
                Debug.Log("type_3   true");
                PlaySound("ts1right");
                ShowRihgt();
                SendResult(true, index);
                gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);
            }
            else
            {
                Debug.Log("type_3   false");
                PlaySound("ts1wrong");
                ShowWrong(go);
                ShowRihgt();
                SendResult(false, index);
                gamePhase.score = 0;
            }
        }

        public void ShowRightAns()
        {
            ShowRihgt();
        }

        /// <summary>
        /// Besides playing cuo, hides the sprite two levels under the clicked tile's animation
        /// child.
        /// </summary>
        private void ShowWrong(GameObject go)
        {
            go.GetComponentInChildren<SkeletonAnimation>().state.SetAnimation(0, "cuo", false);
            go.GetComponentInChildren<SkeletonAnimation>().transform.GetChild(0).GetChild(0).gameObject.SetActive(false);
        }

        /// <summary>
        /// For the tile at 1-based position rightId, plays dui and hides the same nested sprite.
        /// </summary>
        private void ShowRihgt()
        {
            for (int i = 0; i < ansBgList.Count; i++)
            {
                if (i + 1 == rightId)
                {
                    ansBgList[i].GetComponentInChildren<SkeletonAnimation>().state.SetAnimation(0, "dui", false);
                    ansBgList[i].GetComponentInChildren<SkeletonAnimation>().transform.GetChild(0).GetChild(0).gameObject
                        .SetActive(false);
                }
            }
        }
        /// <summary>
        /// Part 0 is the background, part 1 the question picture, and parts 2 onward the answer
        /// tile sprites in ansBgList order. Each tile's animation is reset to kong and its nested
        /// sprite shown again, undoing any hiding from an earlier question. The frame sprite is
        /// cleared.
        /// </summary>
        private void InitShow(PicGame1Data data)
        {
            string[] spliArr = data.content.Split(';');
            bg.sprite = resPhase.GetSprite(spliArr[0]);
            quePic.sprite = resPhase.GetSprite(spliArr[1]);
            rightId = data.ansId;
            for (int i = 0; i < ansBgList.Count; i++)
            {
                ansBgList[i].GetComponent<PicBookGame_1_ClickInfo>().isRight = false;
                if (i + 1 == rightId)
                {
                    ansBgList[i].GetComponent<PicBookGame_1_ClickInfo>().isRight = true;
                }
                ansBgList[i].sprite = resPhase.GetSprite(spliArr[i + 2]);
                ansBgList[i].GetComponentInChildren<SkeletonAnimation>().state.SetAnimation(0, "kong", false);
                ansBgList[i].GetComponentInChildren<SkeletonAnimation>().transform.GetChild(0).GetChild(0).gameObject
                    .SetActive(true);
            }
            queBg.sprite = null;
        }
    }
}
