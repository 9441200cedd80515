/*
 * Runs the third scene of this video game as an ordered script over the same base class and step
 * protocol as the other scenes. InitRes must run first so the shared fields point at this scene's
 * renderers. Unlike the timer-driven variant, Step1 and CaHeiBan advance on Spine animation
 * Complete events. In the choice rounds, three door animations open and close while three separate
 * animations mark the right answer. ShowRight and AfterGame divide the closing between them:
 * ShowRight closes the wrong doors, and AfterGame later closes whichever doors are still open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;

namespace Game.Components.TenonGameFacade.VideoGame2
{
    public class VideoGame2Scene3 : VideoGame2SceneBase, IVideoGame2Scene
    {
        [Header("场景3引用")]
        public GameObject mainBody_3;

        public GameObject sceneBg_3;
        public SpriteRenderer letterPic_3;
        public SpriteRenderer letterPic_3_2;
        public SkeletonAnimation heiBanAni;
        public SpriteRenderer wordPic_3;
        public SpriteRenderer wordNamePic_3;
        public SkeletonAnimation caHeiBanAni;
        public GameObject caHeiBanPos;

        public SpriteRenderer wordPic1_3;
        public SpriteRenderer wordPic2_3;
        public SpriteRenderer wordPic3_3;
        public SkeletonAnimation doorAni1;
        public SkeletonAnimation doorAni2;
        public SkeletonAnimation doorAni3;
        public SkeletonAnimation duiCuoAni1;
        public SkeletonAnimation duiCuoAni2;
        public SkeletonAnimation duiCuoAni3;
        /// <summary>
        /// Set by HasClicked. Only the clicked branches of Step5_2 and Step5_3 reset it.
        /// </summary>
        private bool onClicked = false;

        public void InitRes()
        {
            // Saves caHeiBanAni's starting position so CaHeiBan can return it after each
            // "heibanca" run.
            heiBanCaOriginPos = caHeiBanAni.transform.position;
            sceneBg_3.SetActive(true);
            _mainBody = mainBody_3;
            _mainBody.SetActive(true);
            _letterPic = letterPic_3;
            _letterPic2 = letterPic_3_2;
            _wordPic = wordPic_3;
            _wordNamePic = wordNamePic_3;
            _wordPic1 = wordPic1_3;
            _wordPic2 = wordPic2_3;
            _wordPic3 = wordPic3_3;
        }

        public void ClearScene()
        {
            ClearSceneBase();
        }

        public void Step1()
        {
            _letterPic.sprite = resPhase.resItem.letterPic;
            _letterPic.DOFade(0, 0);
            _letterPic2.sprite = resPhase.resItem.letterPic2;
            _letterPic2.DOFade(0, 0);
            // The letters stay transparent until "chuxian" completes. They then fade in over 0.5 s
            // together with the "drop_3" sound.
            heiBanAni.state.SetAnimation(0, "chuxian", false).Complete +=
                entry =>
                {
                    PlaySound("drop_3");
                    _letterPic.DOFade(1, 0.5f);
                    _letterPic2.DOFade(1, 0.5f);
                };
        }

        public void Step2()
        {
            _wordPic.DOFade(0, 0);
            _wordNamePic.DOFade(0, 0);
            _wordPic.sprite = resPhase.resItem.wordPic1;
            _wordNamePic.sprite = resPhase.resItem.wordNamePic1;
            _mainBody.transform.DOMoveX(_mainBody.transform.position.x - 19, 1);
            // Here the background shifts 10 units, while Step5 shifts it 5. The body moves 19 in
            // both.
            sceneBg.transform.DOMoveX(sceneBg.transform.position.x - 10, 1).onComplete += () =>
            {
                _wordPic.DOFade(1, 0.5f);
                _wordNamePic.DOFade(1, 0.5f);
            };
        }

        public void Step3()
        {
            CaHeiBan(() =>
            {
                _wordPic.sprite = resPhase.resItem.wordPic2;
                _wordNamePic.sprite = resPhase.resItem.wordNamePic2;
                _wordPic.DOFade(1, 0.5f);
                _wordNamePic.DOFade(1, 0.5f);
            });
            // This 0.2 s fade-out starts at the same moment as CaHeiBan. The new sprites are
            // assigned and faded in only after "heibanca" completes.
            _wordPic.DOFade(0, 0.2f);
            _wordNamePic.DOFade(0, 0.2f);
        }

        /// <summary>
        /// The board animation is moved to caHeiBanPos, played once, then moved back and cleared.
        /// callBack runs from the Complete event, so it must not be null; Invoke would throw.
        /// </summary>
        public void CaHeiBan(Action callBack)
        {
            caHeiBanAni.transform.position = caHeiBanPos.transform.position;
            PlaySound("refresh_3");
            caHeiBanAni.state.SetAnimation(0, "heibanca", false).Complete +=
                entry =>
                {
                    caHeiBanAni.transform.position = heiBanCaOriginPos;
                    caHeiBanAni.state.SetEmptyAnimation(0, 0);
                    callBack.Invoke();
                };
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
            _wordPic.DOFade(0, 0.2f);
            _wordNamePic.DOFade(0, 0.2f);
        }

        public void Step5()
        {
            Debug.Log("game1");
            sceneBg.transform.DOMoveX(sceneBg.transform.position.x - 5, 1);
            // The next line attaches an empty completion handler. PrepareGameRes(1) runs without
            // waiting for the 1 s tween.
            _mainBody.transform.DOMoveX(_mainBody.transform.position.x - 19, 1).onComplete += () =>
            {
            };
            PrepareGameRes(1);
        }

        public void BeforeGame()
        {
            // Each door gets its own opening animation. The words fade in over 0.5 s starting at
            // 0.7 s, with the "chuxian_3" sound.
            PlaySound("opne_3");
            doorAni1.state.SetAnimation(0, "kaimen1", false);
            doorAni2.state.SetAnimation(0, "kaimen2", false);
            doorAni3.state.SetAnimation(0, "kaimen3", false);
            StartCoroutine(DoSthWaitSomeTime(0.7f, () =>
            {
                PlaySound("chuxian_3");
                _wordPic1.DOFade(1, 0.5f);
                _wordPic2.DOFade(1, 0.5f);
                _wordPic3.DOFade(1, 0.5f);
            }));
        }

        public void Step5_2()
        {
            Debug.Log("game2");
            // Without a click, the answer is revealed and round 2 starts after 2 s, one second
            // after AfterGame closes the remaining door.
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
                StartCoroutine(DoSthWaitSomeTime(2f, () =>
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
                StartCoroutine(DoSthWaitSomeTime(2f, () =>
                {
                    PrepareGameRes(3);
                    BeforeGame();
                }));
            }
        }

        /// <summary>
        /// After 1 s, this closes only doors whose current track-0 animation is still the opening
        /// one. ShowRight has already switched the wrong doors to closing animations. For example,
        /// with rightPos 2, doors 1 and 3 are skipped and only door 2 gets "guanmen2".
        /// GetCurrent(0) must return an entry, so BeforeGame must have run first.
        /// </summary>
        public IEnumerator AfterGame(GameObject go)
        {
            yield return new WaitForSeconds(1);
            PlaySound("close_3");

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
            // Puts all three answer markers back to "stand" for the next round.
            duiCuoAni1.state.SetAnimation(0, "stand", false);
            duiCuoAni2.state.SetAnimation(0, "stand", false);
            duiCuoAni3.state.SetAnimation(0, "stand", false);
        }

        public void HasClicked()
        {
            onClicked = true;
        }

        public void LastStep()
        {
            ShowRight(null);
            StartCoroutine(AfterGame(null));
        }

        public void ShowWrong(GameObject go)
        {
            PlaySound("wrong_3");
            // Unlike the variant that searches parents, this requires go itself to carry the
            // SkeletonAnimation.
            go.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "cuowu", false);
        }

        public void ShowRight(GameObject go)
        {
            PlaySound("right_3");
            // rightPos 1 to 3 closes the other two doors and plays "dui" on the matching marker.
            // Any other value only plays the sound.
            switch (rightPos)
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
        }
    }
}
