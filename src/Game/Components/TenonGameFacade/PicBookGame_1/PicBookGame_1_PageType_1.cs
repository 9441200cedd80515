/*
 * Question layout with a background, a question picture and a row of answer pictures, each with a
 * Spine animation child. SetPageDown fills it from config and puts it at low sorting orders behind
 * the front page. SetPageUp raises it and allows one click. A click plays feedback, marks the
 * right answer, reports the result and updates the phase's shared score.
 */
using System.Collections.Generic;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.ObjectPool;
using Spine.Unity;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_1
{
    public class PicBookGame_1_PageType_1 : PicBookGame_1_PageTypeBase,IPicBookGame_1_Page_Type
    {
        public SpriteRenderer Bg;
        public SpriteRenderer quePic;
        public List<SpriteRenderer> quePicList;
        /// <summary>
        /// Allows one answer per page: set in SetPageUp, cleared on the first click and in
        /// SetPageDown.
        /// </summary>
        public bool _canClick;
        /// <summary>
        /// 1-based position of the right answer in quePicList, taken from the config answer field.
        /// </summary>
        private int rightId;
        public void SetPageUp(PicGame1Data data)
        {
            
            // Orders 10 to 12 place this layout above a page lowered by SetPageDown (3 to 5), so
            // the raised page draws over the one waiting beneath.
            Bg.sortingOrder = 10;
            
            for (int i = 0; i < quePicList.Count; i++)
            {
                quePicList[i].sortingOrder = 11;
                quePicList[i].GetComponentInChildren<SkeletonAnimation>().GetComponent<Renderer>().sortingOrder = 12;
            }
            quePic.sortingOrder = 12;
            _canClick = true;
        }

        public void SetPageDown(PicGame1Data data)
        {
            Bg.sortingOrder = 3;
            
            for (int i = 0; i < quePicList.Count; i++)
            {
                quePicList[i].sortingOrder = 4;
                quePicList[i].GetComponentInChildren<SkeletonAnimation>().GetComponent<Renderer>().sortingOrder = 5;
                          
            }
            quePic.sortingOrder = 5;
            InitShow(data);
            _canClick = false;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Correctness and index come from the clicked object's ClickInfo. A right click increments
        /// the score before showing the streak effect. A wrong click plays the animation named cuo
        /// on the clicked item, still marks the right one, and resets the score to 0.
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
                Debug.Log("type_1   true");
                PlaySound("ts1right");
                ShowRihgt();
                SendResult(true, index);
                gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);
            }
            else
            {
                Debug.Log("type_1   false");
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

        private void ShowWrong(GameObject go)
        {
            go.GetComponentInChildren<SkeletonAnimation>().state.SetAnimation(0, "cuo", false);
        }

        /// <summary>
        /// Plays the animation named dui only on the item whose 1-based position equals rightId; an
        /// out-of-range rightId marks nothing.
        /// </summary>
        private void ShowRihgt()
        {
            for (int i = 0; i < quePicList.Count; i++)
            {
                if (i + 1 == rightId)
                {
                    quePicList[i].GetComponentInChildren<SkeletonAnimation>().state.SetAnimation(0, "dui", false);
                }
            }
        }
        /// <summary>
        /// content is split on ';'. Part 0 is the background, part 1 the question picture, and
        /// parts 2 onward the answer pictures in quePicList order. Example: "bg;q;a1;a2;a3" with
        /// answer 2 flags the second picture right. content needs at least quePicList.Count + 2
        /// parts. A name with no loaded sprite yields null.
        /// </summary>
        private void InitShow(PicGame1Data data)
        {
            string[] spliArr = data.content.Split(';');
            rightId = data.ansId;
            Bg.sprite = resPhase.GetSprite(spliArr[0]);
            quePic.sprite = resPhase.GetSprite(spliArr[1]);
            for (int i = 0; i < quePicList.Count; i++)
            {
                quePicList[i].GetComponent<PicBookGame_1_ClickInfo>().isRight = false;
                if (i + 1 == rightId)
                {
                    quePicList[i].GetComponent<PicBookGame_1_ClickInfo>().isRight = true;
                }
                quePicList[i].GetComponentInChildren<SkeletonAnimation>().state.SetAnimation(0, "kong", false);
                quePicList[i].sprite = resPhase.GetSprite(spliArr[i + 2]);
            }
        }
    }
}
