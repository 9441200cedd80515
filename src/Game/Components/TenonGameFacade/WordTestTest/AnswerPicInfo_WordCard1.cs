/*
 * Represents one answer card in the word-card test: an ID that the game phase compares against its
 * chosen answer, a picture, a sound name and a text label. It switches the card's child Spine
 * frame animation to show a right or wrong result. Level 1 cards use the short frame animations,
 * and level 2 cards use the long ones and also recolour their text.
 */
using Game.Components.TenonGameFacade.ChildrenTest;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Components.TenonGameFacade.WordTestTest
{
    public class AnswerPicInfo_WordCard1 : MonoBehaviour
    {
        /// <summary>
        /// 答案ID
        /// </summary>
        public int AnswerID;

        /// <summary>
        /// 图片背景
        /// </summary>
        public SpriteRenderer WordPic;

        /// <summary>
        /// 图片发音
        /// </summary>
        public string WordSoundName;

        public TextMesh Text;

        public void CloseAllPic()
        {
        }

        /// <summary>
        /// 显示正确答案
        /// </summary>
        public void ShowRightAnswer(int level)
        {
            // Any level other than 1 or 2 leaves the card unchanged; level 2 also turns the text
            // green (RGB 49, 194, 33 out of 255).
            switch (level)
            {
                case 1:
                    GetComponentInChildren<SkeletonAnimation>().state.SetAnimation(0, "2_zhengquekuang", false);
                    break;
                case 2:
                    GetComponentInChildren<SkeletonAnimation>().state.SetAnimation(0, "2_zhengquekuang_chang", false);
                    Text.color = new Color(49 / 255.0f, 194 / 255.0f, 33 / 255.0f);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 显示错误答案
        /// </summary>
        public void ShowWrongAnswer(int level)
        {
            // Mirrors ShowRightAnswer; level 2 turns the text red (RGB 236, 62, 28 out of 255).
            switch (level)
            {
                case 1:
                    GetComponentInChildren<SkeletonAnimation>().state.SetAnimation(0, "3_cuowukuang", false);
                    break;
                case 2:
                    GetComponentInChildren<SkeletonAnimation>().state.SetAnimation(0, "3_cuowukuang_chang", false);
                    Text.color = new Color(236 / 255.0f, 62 / 255.0f, 28 / 255.0f);
                    break;
                default:
                    break;
            }
        }
    }
}
