/*
 * Marks one answer option as right or wrong. Each Show method restarts a one-shot Spine animation
 * on track 0 of the first SkeletonAnimation found under this object, then recolours Text.
 */
using Spine.Unity;
using UnityEngine;

namespace Game.Components.TenonGameFacade.ChildrenTest
{
    public class AnswerPicInfo : MonoBehaviour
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
        }

        public void ShowRightAnswer()
        {
            GetComponentInChildren<SkeletonAnimation>().state.SetAnimation(0, "2_zhengquekuang", false);
            // Color takes channels from 0 to 1, so the bytes are divided by 255: 49, 194, 33
            // become about 0.19, 0.76, 0.13, a green.
            Text.color = new Color(49/255f, 194/255f, 33/255f);
        }

        public void ShowWrongAnswer()
        {
            GetComponentInChildren<SkeletonAnimation>().state.SetAnimation(0, "3_cuowukuang", false);
            // 236, 62, 28 become about 0.93, 0.24, 0.11, a red-orange.
            Text.color = new Color(236/255f, 62/255f, 28/255f);
        }
    }
}
