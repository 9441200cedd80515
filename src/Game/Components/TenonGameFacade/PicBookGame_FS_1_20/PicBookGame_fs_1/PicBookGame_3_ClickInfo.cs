/*
 * Stores click data for an object and plays Spine feedback on the same GameObject. The pos slot
 * chooses which animation names are used. ShowRight and ShowWrong each play a one-shot animation,
 * and when its Complete event fires they return to the slot's looping stand animation. ResetAni
 * goes straight to that loop.
 */
using Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_8;
using UnityEngine;

namespace Game.Components.TenonGameFacade.PicBookGame_FS_1_20.PicBookGame_fs_1
{
    public class PicBookGame_3_ClickInfo : MonoBehaviour
    {
        /// <summary>
        /// Scene_1.Refresh sets this every round, and Scene_1.Click reads it to choose between the
        /// right and the wrong branch.
        /// </summary>
        public bool isRight;
        public int index;
        public PicBookGame_3_Pos pos;
        /// <summary>
        /// When true, Scene_1.Click only replays the current word sound and skips the right/wrong
        /// check.
        /// </summary>
        public bool isLaba;
        
        public void ShowRight()
        {
            // A pos value other than left, middle or right matches no case, so nothing plays.
            switch (pos)
            {
                case PicBookGame_3_Pos.left:
                    var tempAni = GetComponent<Spine.Unity.SkeletonAnimation>();
                    // The handler is attached to the track entry just started, so the stand loop
                    // begins only after this one-shot animation finishes.
                    tempAni.state.SetAnimation(0, "zuo", false).Complete += entry =>
                    {
                       tempAni.state.SetAnimation(0,"zuo_stand",true);
                    };
                    break;
                case PicBookGame_3_Pos.middle:
                    var tempAni1 = GetComponent<Spine.Unity.SkeletonAnimation>();
                    tempAni1.state.SetAnimation(0, "zhong", false).Complete += entry =>
                    {
                        tempAni1.state.SetAnimation(0,"zhong_stand",true);
                    };
                    break;
                case PicBookGame_3_Pos.right:
                    var tempAni2 = GetComponent<Spine.Unity.SkeletonAnimation>();
                    tempAni2.state.SetAnimation(0, "you", false).Complete += entry =>
                    {
                        tempAni2.state.SetAnimation(0,"you_stand",true);
                    };
                    break;
            }
        }

        public void ShowWrong()
        {
            // Every slot plays the same "cuowu" animation; the slot only decides which stand loop
            // follows it.
            GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "cuowu", false).Complete +=
                entry =>
                {
                    switch (pos)
                    {
                        case PicBookGame_3_Pos.left:
                            GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0,"zuo_stand",true);
                            break;
                        case PicBookGame_3_Pos.middle:
                            GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0,"zhong_stand",true);
                            break;
                        case PicBookGame_3_Pos.right:
                            GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0,"you_stand",true);
                            break;
                    }
                };
        }

        /// <summary>
        /// Replaces whatever runs on track 0 with the slot's stand loop at once, with no completion
        /// wait.
        /// </summary>
        public void ResetAni()
        {
            switch (pos)
            {
                case PicBookGame_3_Pos.left:
                    GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0,"zuo_stand",true);
                    break;
                case PicBookGame_3_Pos.middle:
                    GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "zhong_stand", true);
                    break;
                case PicBookGame_3_Pos.right:
                    GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0,"you_stand",true);
                    break;
                
            }
        }
       
    }
}
