/*
 * Drives the second scene of this video game as a fixed script of steps that an outside caller
 * invokes in order: InitRes, then Step1 to Step5, then Step5_2 and Step5_3, with LastStep at the
 * end. InitRes binds this scene's renderers to the shared base-class fields that every step reads,
 * so it must run first. Steps 1 to 4 animate the board and swap letter and word sprites taken from
 * resPhase.resItem. From Step5 on, three choice rounds run on three door animations. HasClicked
 * records an answer, so each following step either moves straight to the next round or first
 * reveals the correct door.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

namespace Game.Components.TenonGameFacade.VideoGame2
{
    public class VideoGame2Scene2 : VideoGame2SceneBase, IVideoGame2Scene
    {
        [Header("场景2引用")]
        public GameObject mainBody_1;

        public GameObject sceneBg_1;
        public SpriteRenderer letterPic_1;
        public SpriteRenderer letterPic_1_2;
        public SkeletonAnimation heiBanAni_1;
        public SpriteRenderer wordPic_1;
        public SpriteRenderer wordNamePic_1;
        public SkeletonAnimation caHeiBanAni_1;
        public SkeletonAnimation caHeiBanAni_2;
        public GameObject caHeiBanPos_1;

        public SpriteRenderer wordPic1_1;
        public SpriteRenderer wordPic2_1;
        public SpriteRenderer wordPic3_1;
        public SkeletonAnimation duiCuoAni1_1;
        public SkeletonAnimation duiCuoAni2_1;
        public SkeletonAnimation duiCuoAni3_1;
        /// <summary>
        /// Set by HasClicked and read by Step5_2 and Step5_3. Only the clicked branch clears it, so
        /// one click affects only the next round change.
        /// </summary>
        private bool onClicked = false;

        public void InitRes()
        {
            // Saves where caHeiBanAni_2 starts. CaHeiBan moves that animation to caHeiBanPos_1 and
            // returns it here after each "shandian" run.
            heiBanCaOriginPos = caHeiBanAni_2.transform.position;
            sceneBg_1.SetActive(true);
            _mainBody = mainBody_1;
            _mainBody.SetActive(true);
            _letterPic = letterPic_1;
            _letterPic2 = letterPic_1_2;
            _wordPic = wordPic_1;
            _wordNamePic = wordNamePic_1;
            _wordPic1 = wordPic1_1;
            _wordPic2 = wordPic2_1;
            _wordPic3 = wordPic3_1;
        }

        public void ClearScene()
        {
            ClearSceneBase();
        }

        public void Step1()
        {
            // Both letter sprites are made transparent at once and faded in at 0.8 s on a timer
            // that does not depend on the "in" animation. The "drop_2" sound plays only when "in"
            // completes.
            _letterPic.sprite = resPhase.resItem.letterPic;
            _letterPic.DOFade(0, 0);
            _letterPic2.sprite = resPhase.resItem.letterPic2;
            _letterPic2.DOFade(0, 0);
            heiBanAni_1.state.SetAnimation(0, "in", false).Complete +=
                entry =>
                {
                    heiBanAni_1.state.SetAnimation(0, "stand", false);
                    PlaySound("drop_2");
                };
            StartCoroutine(DoSthWaitSomeTime(0.8f, () =>
            {
                _letterPic.DOFade(1, 0.5f);
                _letterPic2.DOFade(1, 0.5f);
            }));
        }

        public void Step2()
        {
            _wordPic.DOFade(0, 0);
            _wordNamePic.DOFade(0, 0);
            _wordPic.sprite = resPhase.resItem.wordPic1;
            _wordNamePic.sprite = resPhase.resItem.wordNamePic1;
            // Both targets are read from the current positions, so each call shifts the content
            // further: the body moves 19 units and the background 5 units, both over 1 s. The word
            // sprites fade in when the background tween finishes.
            _mainBody.transform.DOMoveX(_mainBody.transform.position.x - 19, 1);
            sceneBg.transform.DOMoveX(sceneBg.transform.position.x - 5, 1).onComplete += () =>
            {
                _wordPic.DOFade(1, 0.5f);
                _wordNamePic.DOFade(1, 0.5f);
            };
        }

        public void Step3()
        {
            // Gives this timeline: the old word hides at 1.0 s and the new sprites fade in over
            // 0.5 s once CaHeiBan's 1.2 s callback fires.
            CaHeiBan(() =>
            {
                _wordPic.sprite = resPhase.resItem.wordPic2;
                _wordNamePic.sprite = resPhase.resItem.wordNamePic2;
                _wordPic.DOFade(1, 0.5f);
                _wordNamePic.DOFade(1, 0.5f);
            });
            StartCoroutine(DoSthWaitSomeTime(1f, () =>
            {
                _wordPic.DOFade(0, 0);
                _wordNamePic.DOFade(0, 0);
            }));
        }

        public void Step4()
        {
            CaHeiBan(() =>
            {
                _wordPic.sprite = resPhase.resItem.wordPic3;
                _wordNamePic.sprite = resPhase.resItem.wordNamePic3;
                _wordPic.DOFade(1, 0.5f);
                _wordNamePic.DOFade(1, 0.5f);
            });
            StartCoroutine(DoSthWaitSomeTime(1f, () =>
            {
                _wordPic.DOFade(0, 0);
                _wordNamePic.DOFade(0, 0);
            }));
        }

        /// <summary>
        /// Three timelines start together. caHeiBanAni_1 chains "shuimu_gongji", then "guilian",
        /// then loops "stand". At 0.3 s caHeiBanAni_2 plays "shandian" at caHeiBanPos_1, then it is
        /// emptied and moved back. callBack runs at a fixed 1.2 s, whether or not any animation has
        /// finished.
        /// </summary>
        public void CaHeiBan(Action callBack)
        {
            PlaySound("shifa_2");
            caHeiBanAni_1.state.SetAnimation(0, "shuimu_gongji", false).Complete +=
                entry =>
                {
                    caHeiBanAni_1.state.SetAnimation(0, "guilian", false).Complete += trackEntry2 =>
                    {
                        caHeiBanAni_1.state.SetAnimation(0, "stand", true);
                    };
                };
            StartCoroutine(DoSthWaitSomeTime(0.3f, () =>
            {
                caHeiBanAni_2.transform.position = caHeiBanPos_1.transform.position;
                caHeiBanAni_2.state.SetAnimation(0, "shandian", false).Complete += trackEntry2 =>
                {
                    caHeiBanAni_2.state.SetEmptyAnimation(0, 0.0f);
                    caHeiBanAni_2.transform.position = heiBanCaOriginPos;
                };
            }));

            StartCoroutine(DoSthWaitSomeTime(1.2f, callBack));
        }

        public void Step5()
        {
            Debug.Log("game1");
            sceneBg.transform.DOMoveX(sceneBg.transform.position.x - 5, 1);
            _mainBody.transform.DOMoveX(_mainBody.transform.position.x - 19, 1).onComplete += () =>
            {
            };
            // Round 1 resources are requested at once, not when the 1 s slide ends.
            PrepareGameRes(1);
        }

        public void BeforeGame()
        {
            duiCuoAni1_1.state.SetAnimation(0, "open", false);
            PlaySound("opendoor");
            StartCoroutine(DoSthWaitSomeTime(0.0f, () =>
            {
                duiCuoAni2_1.state.SetAnimation(0, "open", false);
                PlaySound("opendoor");
            }));
            StartCoroutine(DoSthWaitSomeTime(0.0f, () =>
            {
                duiCuoAni3_1.state.SetAnimation(0, "open", false);
                PlaySound("opendoor");
            }));
            // The word choices fade in over 0.2 s, starting 0.5 s after the doors begin to open.
            StartCoroutine(DoSthWaitSomeTime(0.5f, () => { _wordPic1.DOFade(1, 0.2f); }));
            StartCoroutine(DoSthWaitSomeTime(0.5f, () => { _wordPic2.DOFade(1, 0.2f); }));
            StartCoroutine(DoSthWaitSomeTime(0.5f, () => { _wordPic3.DOFade(1, 0.2f); }));
        }

        public void Step5_2()
        {
            Debug.Log("game2");
            // With a click, the next round starts at once. Without one, the right door is shown
            // and closed, and round 2 starts 2.2 s later, after AfterGame's last close at about
            // 1.3 s.
            if (onClicked)
            {
                PrepareGameRes(2);
                BeforeGame();
                onClicked = false;
            }
            else
            {
                ShowRight(null);
                StartCoroutine(AfterGame(null));
                StartCoroutine(DoSthWaitSomeTime(2.2f, () =>
                {
                    PrepareGameRes(2);
                    BeforeGame();
                }));
            }
        }

        public void Step5_3()
        {
            Debug.Log("game3");
            if (onClicked)
            {
                PrepareGameRes(3);
                BeforeGame();
                onClicked = false;
            }
            else
            {
                ShowRight(null);
                StartCoroutine(AfterGame(null));
                StartCoroutine(DoSthWaitSomeTime(2.2f, () =>
                {
                    PrepareGameRes(3);
                    BeforeGame();
                }));
            }
        }

        /// <summary>
        /// The go argument is not read. After 0.5 s, the two wrong doors close. The correct one
        /// closes 0.8 s later. For example, with rightPos 3 (index 2), doors 1 and 2 close at 0.5 s
        /// and door 3 at 1.3 s. If rightPos is outside 1 to 3, all three close at 0.5 s.
        /// </summary>
        public IEnumerator AfterGame(GameObject go)
        {
            yield return new WaitForSeconds(0.5f);

            var snaList = new List<SkeletonAnimation>();
            snaList.Add(duiCuoAni1_1);
            snaList.Add(duiCuoAni2_1);
            snaList.Add(duiCuoAni3_1);

            int rightPos = this.rightPos - 1;

            for (int i = 0; i < snaList.Count; i++)
            {
                if (rightPos == i)
                {
                    var ani = snaList[i];
                    StartCoroutine(DoSthWaitSomeTime(0.8f, () =>
                    {
                        ani.state.SetAnimation(0, "close", false);
                        PlaySound("closedoor");
                    }));
                }
                else
                {
                    snaList[i].state.SetAnimation(0, "close", false);
                    PlaySound("closedoor");
                }
            }
        }

        public void HasClicked()
        {
            onClicked = true;
        }

        /// <summary>
        /// Ends the last round like an unanswered one, but prepares no further round.
        /// </summary>
        public void LastStep()
        {
            ShowRight(null);
            StartCoroutine(AfterGame(null));
        }

        public void ShowWrong(GameObject go)
        {
            PlaySound("wrong_2");
            // GetComponentInParent also checks go itself, so the clicked object may be the door
            // animation or one of its children. go must not be null.
            go.GetComponentInParent<SkeletonAnimation>().state.SetAnimation(0, "cuowu", false);
        }

        public void ShowRight(GameObject go)
        {
            PlaySound("right_2");
            var snaList = new List<SkeletonAnimation>();
            snaList.Add(duiCuoAni1_1);
            snaList.Add(duiCuoAni2_1);
            snaList.Add(duiCuoAni3_1);

            // rightPos counts from 1, so 1 to 3 maps to list indexes 0 to 2. Any other value makes
            // the list indexer throw. go is ignored, which is why callers pass null.
            int rightPos = this.rightPos - 1;
            snaList[rightPos].state.SetAnimation(0, "zhengque", false);
        }
    }
}
