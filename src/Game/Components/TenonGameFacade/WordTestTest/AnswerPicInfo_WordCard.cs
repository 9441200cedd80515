/*
 * Holds the sprites, text and sound name of one answer card in a word test, and switches its look
 * between states. CloseAllPic hides the right and wrong marks and their backgrounds, and each Show
 * method plays a one-shot Spine animation on track 0 of the first SkeletonAnimation under the
 * card.
 */
using UnityEngine;
using Spine.Unity;

namespace Game.Components.TenonGameFacade.WordTestTest
{
    public class AnswerPicInfo_WordCard : MonoBehaviour
    {
        public int AnswerID;

        public SpriteRenderer RightPicBg;
        public SpriteRenderer RightPic;
        public SpriteRenderer WrongPicBg;
        public SpriteRenderer WrongPic;
        public SpriteRenderer WordPic;
        public string WordSoundName;

        public TextMesh Text;

        public void CloseAllPic()
        {
            RightPicBg.gameObject.SetActive(false);
            WrongPicBg.gameObject.SetActive(false);
            RightPic.gameObject.SetActive(false);
            WrongPic.gameObject.SetActive(false);
        }

        public void ShowRightAnswer()
        {
            SkeletonAnimation an = GetComponentInChildren<SkeletonAnimation>();
            an.state.SetAnimation(0, "2_zhengquekuang", false);
            // Colour channels are 0–1 floats, so 49/255f ≈ 0.19; this tints the label green.
            Text.color = new Color(49 / 255f, 194 / 255f, 33 / 255f);
        }

        public void ShowWrongAnswer()
        {
            SkeletonAnimation an = GetComponentInChildren<SkeletonAnimation>();
            an.state.SetAnimation(0, "3_cuowukuang", false);
            Text.color = new Color(236 / 255f, 62 / 255f, 28 / 255f);
        }
    }
}
