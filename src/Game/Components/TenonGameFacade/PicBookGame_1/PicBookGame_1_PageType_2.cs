/*
 * Question layout shaped like type 1, but InitShow only takes the background from config and
 * clears the question and answer sprites. Only the background and the answer animations carry
 * content. The one-click flow, the sorting orders and the result reporting match type 1.
 */
using System.Collections.Generic;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.ObjectPool;
using Spine.Unity;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_1
{
    public class PicBookGame_1_PageType_2 : PicBookGame_1_PageTypeBase,IPicBookGame_1_Page_Type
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
        /// 1-based position of the right answer in quePicList, from the config answer field.
        /// </summary>
        private int rightId;

        public void SetPageUp(PicGame1Data data)
        {
            // Orders 10 to 12 draw this layout above a lowered page at 3 to 5.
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
        /// A right click increments the shared score before showing the streak effect. A wrong
        /// click plays cuo on the clicked item, still marks the right one, and resets the score.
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
                Debug.Log("type_2   true");
                PlaySound("ts1right");
                ShowRihgt();
                SendResult(true, index);
                gamePhase.perfectEffect.ShowPerfectEffect(++gamePhase.score);
            }
            else
            {
                Debug.Log("type_2   false");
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
        /// Plays dui only where the 1-based position equals rightId, so an answer of 1 marks
        /// quePicList[0].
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
        /// Only content part 0 is used, for the background. The question sprite and every answer
        /// sprite are set to null. Each answer's animation is reset to the one named kong, and its
        /// right flag is recomputed, so flags left by an earlier question are cleared.
        /// </summary>
        private void InitShow(PicGame1Data data)
        {
            string[] spliArr = data.content.Split(';');
            rightId = data.ansId;
            quePic.sprite = null;
            Bg.sprite = resPhase.GetSprite(spliArr[0]);
            for (int i = 0; i < quePicList.Count; i++)
            {
                quePicList[i].GetComponent<PicBookGame_1_ClickInfo>().isRight = false;
                if (i + 1 == rightId)
                {
                    quePicList[i].GetComponent<PicBookGame_1_ClickInfo>().isRight = true;
                }

                quePicList[i].GetComponentInChildren<SkeletonAnimation>().state.SetAnimation(0, "kong", false);
                quePicList[i].sprite = null;
            }
        }

    }
}
