/*
 * Runs the door variant of the video game through the same IVideoGame2Type calls. StartShow plays
 * the board entrance and fades in the letter. GameShow and GameStart open three doors and fade in
 * three word pictures. ClickResult either closes the two doors beside a correct choice and marks
 * it "dui", or marks a wrong choice. CloseAllDoors runs one second after a correct answer or
 * ErrorPass, closing any door still open and resetting the marks.
 */
using DG.Tweening;
using Spine.Unity;
using System.Collections;
using UnityEngine;

namespace Jalnera.Game
{
    public class VideoGame2Type_3 : VideoGameTypeComponent, IVideoGame2Type
    {

        public SkeletonAnimation heiBanAni;
        public SkeletonAnimation caHeiBanAni;
        public GameObject caHeiBanPos;
        public SkeletonAnimation doorAni1;
        public SkeletonAnimation doorAni2;
        public SkeletonAnimation doorAni3;
        public SkeletonAnimation duiCuoAni1;
        public SkeletonAnimation duiCuoAni2;
        public SkeletonAnimation duiCuoAni3;

        /// <summary>
        /// 主视频开始播放
        /// </summary>
        public void StartShow()
        {
            // The board is left on its "chuxian" entry, with no follow-up animation; only the
            // letter fade waits for the entrance to complete.
            heiBanAni.state.SetAnimation(0, "chuxian", false).Complete += (entry) =>{

                _letterPic.DOFade(1f, 0.5f);
            };
        }

        /// <summary>
        /// 展示字词
        /// </summary>
        /// <param name="wordIndex"></param>
        public void ShowWord(int wordIndex)
        {
            // Index 1 keeps the word pictures; any other index fades them out over 0.2 seconds at
            // once, with no delay.
            if (wordIndex == 1)
                return;
            _wordPic.DOFade(0f, 0.2f);
            _wordNamePic.DOFade(0f, 0.2f);
        }

        /// <summary>
        /// 擦黑板
        /// </summary>
        /// <param name="callBack"></param>
        public void CaHeiBan(System.Action callBack)
        {
            // The eraser is placed at caHeiBanPos and plays "heibanca". On completion it returns
            // to the position recorded by InitGameBody, clears track 0 and then invokes callBack.
            caHeiBanAni.transform.position = caHeiBanPos.transform.position;
            caHeiBanAni.state.SetAnimation(0, "heibanca", false).Complete += (entry) =>{
                caHeiBanAni.transform.position = heiBanCaOriginPos;
                caHeiBanAni.state.SetEmptyAnimation(0, 0f);
                callBack();
            };
        }


        /// <summary>
        /// 游戏展示
        /// </summary>
        public void GameShow()
        {
            OpenAllDoor();
        }

        private void OpenAllDoor()
        {
            // Each door has its own numbered open and close animation, and CloseAllDoors relies on
            // these exact names to tell which doors are still open.
            doorAni1.state.SetAnimation(0, "kaimen1", false);
            doorAni2.state.SetAnimation(0, "kaimen2", false);
            doorAni3.state.SetAnimation(0, "kaimen3", false);

            // The word pictures start fading in 0.7 seconds after the doors begin to open.
            StartCoroutine(DoSthWaitSomeTime(0.7f, () =>{

                _wordPic1.DOFade(1f, 0.5f);
                _wordPic2.DOFade(1f, 0.5f);
                _wordPic3.DOFade(1f, 0.5f);
            }));

        }

        /// <summary>
        /// 游戏开始
        /// </summary>
        public void GameStart()
        {
            OpenAllDoor();
        }

        /// <summary>
        /// 按钮结果报道
        /// </summary>
        /// <param name="_id"></param>
        public void ClickResult(int _id, bool _r)
        {
            if (_r)
            {
                // For a correct id, the other two doors close at once and the chosen door stays
                // open under its "dui" mark; for example, id 2 closes doors 1 and 3.
                switch (_id)
                {
                    case 1:
                        doorAni2.state.SetAnimation(0, "guanmen2", false);
                        doorAni3.state.SetAnimation(0, "guanmen3", false);
                        duiCuoAni1.state.SetAnimation(0, "dui", false);
                        break;
                    case 2:
                        doorAni1.state.SetAnimation(0, "guanmen1", false);
                        doorAni3.state.SetAnimation(0, "guanmen3", false);
                        duiCuoAni2.state.SetAnimation(0, "dui", false);
                        break;
                    case 3:
                        doorAni2.state.SetAnimation(0, "guanmen2", false);
                        doorAni1.state.SetAnimation(0, "guanmen1", false);
                        duiCuoAni3.state.SetAnimation(0, "dui", false);
                        break;
                }
                // CloseAllDoors then shuts only the doors still on a "kaimen" animation. With id
                // 2, that is door 2 alone. With an id outside 1 to 3, no door was closed above, so
                // all three close.
                StartCoroutine(CloseAllDoors());
            }
            else
            {
                switch (_id)
                {
                    case 1:
                        duiCuoAni1.state.SetAnimation(0, "cuowu", false);
                        break;
                    case 2:
                        duiCuoAni2.state.SetAnimation(0, "cuowu", false);
                        break;
                    case 3:
                        duiCuoAni3.state.SetAnimation(0, "cuowu", false);
                        break;
                }
            }
        }

        /// <summary>
        /// 错误通过
        /// </summary>
        public void ErrorPass()
        {
            StartCoroutine(CloseAllDoors());
        }

        IEnumerator CloseAllDoors()
        {
            yield return new WaitForSeconds(1f);

            // Open or closed is read from the current animation name on track 0. This expects
            // every door to have an entry on that track, which OpenAllDoor provides.
            if (doorAni1.state.GetCurrent(0).animation.name.Equals("kaimen1"))
            {
                doorAni1.state.SetAnimation(0, "guanmen1", false);
            }

            if (doorAni2.state.GetCurrent(0).animation.name.Equals("kaimen2"))
            {
                doorAni2.state.SetAnimation(0, "guanmen2", false);
            }

            if (doorAni3.state.GetCurrent(0).animation.name.Equals("kaimen3"))
            {
                doorAni3.state.SetAnimation(0, "guanmen3", false);
            }

            // The marks return to a non-looping "stand" after every correct answer or ErrorPass.
            duiCuoAni1.state.SetAnimation(0, "stand", false);
            duiCuoAni2.state.SetAnimation(0, "stand", false);
            duiCuoAni3.state.SetAnimation(0, "stand", false);
        }

        /// <summary>
        /// 游戏移动
        /// </summary>
        public void GameMove()
        {
        }

    }
}
