/*
 * Drives scene layout 1 of VideoGame2 through the IVideoGame2Scene calls made by VideoGame2Phase.
 * InitRes binds this scene's renderers into the shared base fields. Steps 1 to 4 show the letter
 * and then three words, sliding the view left and swapping words behind the shifa animation. Step5
 * and BeforeGame set up three answer animations, ShowRight and ShowWrong mark a pick, and
 * AfterGame clears the answers. The onClicked flag, set by HasClicked, decides whether the next
 * round starts at once or only after the answer is shown.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Components.TenonGameFacade.VideoGame2
{
    public class VideoGame2Scene1 : VideoGame2SceneBase, IVideoGame2Scene
    {
        [Header("场景1引用")]
        public GameObject mainBody_1;
        public GameObject sceneBg_1;
        public SpriteRenderer letterPic_1;
        public SpriteRenderer letterPic_1_2;
        public SkeletonAnimation heiBanAni_1;
        public SpriteRenderer wordPic_1;
        public SpriteRenderer wordNamePic_1;
        public SkeletonAnimation caHeiBanAni_1;
        public GameObject caHeiBanPos_1;
        public SpriteRenderer wordPic1_1;
        public SpriteRenderer wordPic2_1;
        public SpriteRenderer wordPic3_1;
        public SkeletonAnimation duiCuoAni1_1;
        public SkeletonAnimation duiCuoAni2_1;
        public SkeletonAnimation duiCuoAni3_1;


        /// <summary>
        /// Set by HasClicked on each accepted click; Step5_2 and Step5_3 read it and clear it.
        /// </summary>
        private bool onClicked;

        public void InitRes()
        {
            // Records the start position of the wipe animation so CaHeiBan can move it back after
            // playing at caHeiBanPos_1.
            heiBanCaOriginPos = caHeiBanAni_1.transform.position;
            sceneBg_1.SetActive(true);
            _mainBody = this.mainBody_1;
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
            _letterPic.sprite = resPhase.resItem.letterPic;
            // DOFade with duration 0 hides the letters at once, so they appear only through the
            // 0.5s fade that runs when chuxian completes.
            _letterPic.DOFade(0f, 0f);
            _letterPic2.sprite = resPhase.resItem.letterPic2;
            _letterPic2.DOFade(0f, 0f);

            heiBanAni_1.state.SetAnimation(0, "chuxian", false).Complete += (TrackEntry entry)=> {
                PlaySound("drop_1");
                PlaySound("drop_1_1");
                heiBanAni_1.state.SetAnimation(0, "stand", false);
                _letterPic.DOFade(1f, 0.5f);
                _letterPic2.DOFade(1f, 0.5f);
            };
        }

        public void Step2()
        {
            _wordPic.DOFade(0f, 0f);
            _wordNamePic.DOFade(0f, 0f);
            _wordPic.sprite = resPhase.resItem.wordPic1;
            _wordNamePic.sprite = resPhase.resItem.wordNamePic1;
            // Moves the main body 19 units and the base sceneBg 5 units left over 1s. Word 1 fades
            // in when the background tween completes.
            _mainBody.transform.DOMoveX(_mainBody.transform.position.x - 19f, 1f);
            sceneBg.transform.DOMoveX(sceneBg.transform.position.x - 5f, 1f).onComplete += () =>
            {
                PlaySound("chuxian");
                _wordPic.DOFade(1f, 0.5f);
                _wordNamePic.DOFade(1f, 0.5f);
            };
        }

        public void Step3()
        {
            // Word 2 appears only when the shifa animation completes. Separately, after a 1s wait,
            // the current word fades out over 0.2s.
            CaHeiBan(() =>
            {
                _wordPic.sprite = resPhase.resItem.wordPic2;
                _wordNamePic.sprite = resPhase.resItem.wordNamePic2;
                PlaySound("chuxian");
                _wordPic.DOFade(1f, 0.5f);
                _wordNamePic.DOFade(1f, 0.5f);
            });
            StartCoroutine(DoSthWaitSomeTime(1f, () => {
                _wordPic.DOFade(0f, 0.2f);
                _wordNamePic.DOFade(0f, 0.2f);
            }));
        }

        /// <summary>
        /// Plays shifa at caHeiBanPos_1, then returns the animation to heiBanCaOriginPos, clears
        /// track 0, and runs callBack.
        /// </summary>
        public void CaHeiBan(System.Action callBack)
        {
            caHeiBanAni_1.transform.position = caHeiBanPos_1.transform.position;
            PlaySound("shifa");
            caHeiBanAni_1.state.SetAnimation(0, "shifa", false).Complete += (TrackEntry entry) =>
            {
                caHeiBanAni_1.transform.position = heiBanCaOriginPos;
                caHeiBanAni_1.state.SetEmptyAnimation(0,0);
                callBack();

            }; ;
        }

        public void Step4()
        {
            CaHeiBan(() =>
            {
                _wordPic.sprite = resPhase.resItem.wordPic3;
                _wordNamePic.sprite = resPhase.resItem.wordNamePic3;
                _wordPic.DOFade(1f, 0.5f);
                PlaySound("chuxian");
                _wordNamePic.DOFade(1f, 0.5f);
            });
            StartCoroutine(DoSthWaitSomeTime(1f, () => {
                _wordPic.DOFade(0f, 0.2f);
                _wordNamePic.DOFade(0f, 0.2f);
            }));
        }

        public void Step5()
        {
            Debug.Log("game1");
            // Repeats the Step2 slide and prepares answer set 1; the phase calls BeforeGame for it
            // at step 6.
            sceneBg.transform.DOMoveX(sceneBg.transform.position.x - 5f, 1f);
            _mainBody.transform.DOMoveX(_mainBody.transform.position.x - 19f, 1f).onComplete += () =>
            {
            };

            PrepareGameRes(1);
        }

        public void BeforeGame()
        {
            PlaySound("ball_drop");
            // Answers 2 and 3 start chuxian at once and answer 1 starts 0.1s later; each then
            // loops stand. The three word pictures fade in at 0.7s.
            duiCuoAni2_1.state.SetAnimation(0, "chuxian", false).Complete += (TrackEntry entry) => { duiCuoAni2_1.state.SetAnimation(0, "stand", true);};
            duiCuoAni3_1.state.SetAnimation(0, "chuxian", false).Complete += (TrackEntry entry) => { duiCuoAni3_1.state.SetAnimation(0, "stand", true);};
            StartCoroutine(DoSthWaitSomeTime(0.1f, () =>
            {
                duiCuoAni1_1.state.SetAnimation(0, "chuxian", false).Complete += (TrackEntry entry) => { duiCuoAni1_1.state.SetAnimation(0, "stand", true); };
            }));

            StartCoroutine(DoSthWaitSomeTime(0.7f, () =>
            {
                _wordPic1.DOFade(1f, 0.5f);
                _wordPic2.DOFade(1f, 0.5f);
                _wordPic3.DOFade(1f, 0.5f);
            }));
        }

        public void Step5_2()
        {
            Debug.Log("game2");
            // If the player clicked in the last round, the next set is prepared and shown at once.
            // Otherwise the right answer is shown and cleared by AfterGame, and the next set
            // follows after 2s.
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
            // Same flow as Step5_2, here for answer set 3.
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

        public IEnumerator AfterGame(GameObject go)
        {
            // After 1s every answer plays xiaoshi, the one at rightPos 0.5s later. rightPos counts
            // from 1: with rightPos 2, forIndex is 1, so duiCuoAni2_1 is the delayed one.
            yield return new WaitForSeconds(1f);
            PlaySound("ball_out");
            List<SkeletonAnimation> temp = new List<SkeletonAnimation>();
            temp.Add(duiCuoAni1_1);
            temp.Add(duiCuoAni2_1);
            temp.Add(duiCuoAni3_1);
            int forIndex = rightPos - 1;
            for (int i = 0; i < temp.Count; i++)
            {
                if (forIndex == i)
                {
                    // Copied to a local so the delayed lambda uses this animation, not temp[i]
                    // read after the loop has moved on.
                    SkeletonAnimation ani = temp[i];
                    StartCoroutine(DoSthWaitSomeTime(0.5f,()=> 
                    {
                        ani.state.SetAnimation(0, "xiaoshi", false);
                    }));
                }
                else
                {
                    temp[i].state.SetAnimation(0, "xiaoshi", false);
                }
            }
        }

        public void HasClicked()
        {
            onClicked = true;
        }

        public void LastStep()
        {
            // Called at step 9; reveals the answer of the final round and clears the answers.
            ShowRight(null);
            StartCoroutine(AfterGame(null));
        }

        public void ShowWrong(GameObject go)
        {
            PlaySound("click_1");
            // GetComponentInParent also checks the clicked object itself, so the SkeletonAnimation
            // may sit on it or on an ancestor.
            go.GetComponentInParent<SkeletonAnimation>().state.SetAnimation(0, "cuowu", false);
        }

        public void ShowRight(GameObject go)
        {
            PlaySound("click_1");
            // Marks the answer at rightPos with zhengque, whatever go is. A rightPos outside 1 to
            // 3 throws ArgumentOutOfRangeException.
            List<SkeletonAnimation> temp = new List<SkeletonAnimation>();
            temp.Add(duiCuoAni1_1);
            temp.Add(duiCuoAni2_1);
            temp.Add(duiCuoAni3_1);
            int forIndex = rightPos - 1;
            temp[forIndex].state.SetAnimation(0, "zhengque", false);
        }
    }
}
