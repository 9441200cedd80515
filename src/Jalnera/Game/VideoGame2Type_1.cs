/*
 * Drives the Spine animations and sprite fades of one video game variant through the
 * IVideoGame2Type calls. StartShow plays the board entrance and then reveals the letter. GameShow
 * and GameStart both bring in three animated targets and fade in three word pictures. ClickResult
 * plays a correct or wrong reaction on the chosen target, and a correct answer or ErrorPass
 * removes all three targets one second later. Timed steps run as coroutines on this MonoBehaviour
 * through DoSthWaitSomeTime, so they stop if its GameObject is deactivated.
 */
using DG.Tweening;
using Spine.Unity;
using System.Collections;
using UnityEngine;

namespace Jalnera.Game
{
    public class VideoGame2Type_1 : VideoGameTypeComponent, IVideoGame2Type
    {

        public SkeletonAnimation heiBanAni_1;
        public SkeletonAnimation caHeiBanAni_1;
        public GameObject caHeiBanPos_1;
        public SkeletonAnimation duiCuoAni1_1;
        public SkeletonAnimation duiCuoAni2_1;
        public SkeletonAnimation duiCuoAni3_1;

        /// <summary>
        /// 主视频开始播放
        /// </summary>
        public void StartShow()
        {
            // The Complete handler fires only when the non-looping "chuxian" entry ends, so
            // "stand" and the letter fade start after the entrance, never during it.
            heiBanAni_1.state.SetAnimation(0, "chuxian", false).Complete += (entry) =>{
                heiBanAni_1.state.SetAnimation(0, "stand", false);
               // Raises the letter's alpha to 1 over 0.5 seconds.
               _letterPic.DOFade(1f, 0.5f);
            };
        }

        /// <summary>
        /// 展示字词
        /// </summary>
        /// <param name="wordIndex"></param>
        public void ShowWord(int wordIndex)
        {
            // Index 1 leaves the word pictures as they are; any other index waits 1 second, then
            // fades the word picture and its name to 0 over 0.2 seconds.
            if (wordIndex == 1)
                return;
            StartCoroutine(DoSthWaitSomeTime(1f, () =>{
                _wordPic.DOFade(0f, 0.2f);
                _wordNamePic.DOFade(0f, 0.2f);
            }));
        }

        /// <summary>
        /// 擦黑板
        /// </summary>
        /// <param name="callBack"></param>
        public void CaHeiBan(System.Action callBack)
        {
            // The eraser jumps to the marker's position before playing. When "shifa" completes, it
            // moves back to heiBanCaOriginPos, which only InitGameBody records, so InitGameBody
            // must run first or the eraser returns to the zero vector.
            caHeiBanAni_1.transform.position = caHeiBanPos_1.transform.position;
            caHeiBanAni_1.state.SetAnimation(0, "shifa", false).Complete += (entry) =>{
                caHeiBanAni_1.transform.position = heiBanCaOriginPos;
                // Clears track 0 with no mix time, then runs callBack last; a null callBack throws
                // inside the Complete handler.
                caHeiBanAni_1.state.SetEmptyAnimation(0, 0f);
                callBack();
            };
        }


        /// <summary>
        /// 游戏展示
        /// </summary>
        public void GameShow()
        {
            ShowMigicBall();
        }


        private void ShowMigicBall()
        {
            // The second and third targets start their entrance at once and the first follows 0.1
            // seconds later; each switches to a looping "stand" when its entrance completes.
            duiCuoAni2_1.state.SetAnimation(0, "chuxian", false).Complete += (entry) =>{

                duiCuoAni2_1.state.SetAnimation(0, "stand", true);
            };


            duiCuoAni3_1.state.SetAnimation(0, "chuxian", false).Complete += (entry) =>{
                duiCuoAni3_1.state.SetAnimation(0, "stand", true);
            };

            StartCoroutine(DoSthWaitSomeTime(0.1f, () =>{

                duiCuoAni1_1.state.SetAnimation(0, "chuxian", false).Complete += (entry) =>{

                    duiCuoAni1_1.state.SetAnimation(0, "stand", true);
                };
            }));

            // The word pictures fade in at 0.7 seconds whether or not the entrance animations have
            // finished.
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
            ShowMigicBall();
        }

        /// <summary>
        /// 按钮结果报道
        /// </summary>
        /// <param name="_id"></param>
        public void ClickResult(int _id, bool _r)
        {
            // Only ids 1 to 3 map to a target. Any other id plays no reaction, yet a true result
            // still schedules the removal of all three.
            if (_r)
            {
                switch (_id)
                {
                    case 1:
                        duiCuoAni1_1.state.SetAnimation(0, "zhengque", false);
                        break;
                    case 2:
                        duiCuoAni2_1.state.SetAnimation(0, "zhengque", false);
                        break;
                    case 3:
                        duiCuoAni3_1.state.SetAnimation(0, "zhengque", false);
                        break;
                }
                // A correct answer removes every target after one second, while a wrong one leaves
                // them in place.
                StartCoroutine(RefreshMagicalBall());
            }
            else
            {
                switch (_id)
                {
                    case 1:
                        duiCuoAni1_1.state.SetAnimation(0, "cuowu", false);
                        break;
                    case 2:
                        duiCuoAni2_1.state.SetAnimation(0, "cuowu", false);
                        break;
                    case 3:
                        duiCuoAni3_1.state.SetAnimation(0, "cuowu", false);
                        break;
                }
            }
        }

        /// <summary>
        /// 错误通过
        /// </summary>
        public void ErrorPass()
        {
            StartCoroutine(RefreshMagicalBall());
        }

        /// <summary>
        /// Waits one second, then plays the non-looping "xiaoshi" on all three targets; the word
        /// pictures are left as they are.
        /// </summary>
        IEnumerator RefreshMagicalBall()
        {
            yield return new WaitForSeconds(1f);
            duiCuoAni1_1.state.SetAnimation(0, "xiaoshi", false);
            duiCuoAni2_1.state.SetAnimation(0, "xiaoshi", false);
            duiCuoAni3_1.state.SetAnimation(0, "xiaoshi", false);
        }

        /// <summary>
        /// 游戏移动
        /// </summary>
        public void GameMove()
        {
        }

    }
}
