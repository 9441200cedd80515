/*
 * Runs the fourth scene as a set of public steps. InitRes binds this scene's renderers into the
 * base-class slots. The Step methods then animate the blackboard, letter and word pictures, and
 * Step5 onward runs three pick-the-right-picture rounds. Each round uses PrepareGameRes to place
 * the correct word in a random slot, BeforeGame to bring the options in, and AfterGame to dismiss
 * them. Timing rests on Spine completion callbacks, DOTween tweens and delayed coroutines.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Spine.Unity;
using Spine;
using System;
using System.Collections;

namespace Game.Components.TenonGameFacade.VideoGame2
{
    public class VideoGame2Scene4 : VideoGame2SceneBase, IVideoGame2Scene
    {
        [Header("场景4引用")]
        public GameObject carParent;

        public GameObject mainBody_4;
        public GameObject sceneBg_4;
        public SpriteRenderer letterPic_4;//字母展示图
        public SpriteRenderer letterPic_4_2;
        public SkeletonAnimation heiBanAni_4;
        public SpriteRenderer wordPic_4;//单词展示图
        public SpriteRenderer wordNamePic_4;//单词名称
        public SkeletonAnimation caHeiBanAni_4;
        public GameObject caHeiBanPos_4;

        public SpriteRenderer wordPic1_4;
        public SpriteRenderer wordPic2_4;
        public SpriteRenderer wordPic3_4;

        public SkeletonAnimation duiCuoAni1_4;
        public SkeletonAnimation duiCuoAni2_4;
        public SkeletonAnimation duiCuoAni3_4;

        /// <summary>
        /// World position of carParent, stored when Step5's main-body move ends; the car's return
        /// move slides back to its x.
        /// </summary>
        private Vector3 carOriginPos;
        /// <summary>
        /// Set by HasClicked, and read and cleared only by Step5_2 and Step5_3; while true, the
        /// next round starts without ShowRight and AfterGame.
        /// </summary>
        private bool onClicked;

        /// <summary>
        /// Must run before any step or ClearScene, because the base-class methods and the steps
        /// work through the protected slots assigned here, which stay null otherwise.
        /// </summary>
        public void InitRes()
        {
            sceneBg_4.SetActive(true);
            _mainBody = mainBody_4;
            _mainBody.SetActive(true);
            _letterPic = letterPic_4;
            _letterPic2 = letterPic_4_2;
            _wordPic = wordPic_4;
            _wordNamePic = wordNamePic_4;
            _wordPic1 = wordPic1_4;
            _wordPic2 = wordPic2_4;
            _wordPic3 = wordPic3_4;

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
            heiBanAni_4.state.SetAnimation(0, "chuxian", false).Complete += delegate (TrackEntry entry)
            {
                PlaySound("drop_4");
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
            // The body moves 19 units and the background 5 over the same second, so the two layers
            // shift at different speeds; the new word fades in when the background move ends.
            _mainBody.transform.DOMoveX(_mainBody.transform.position.x - 19f, 1f);
            sceneBg.transform.DOMoveX(sceneBg.transform.position.x - 5f, 1f).onComplete = delegate
            {
                _wordPic.DOFade(1, 0.5f);
                _wordNamePic.DOFade(1, 0.5f);
            };
        }
        public void Step3()
        {
            CaHeiBan(delegate
            {
                _wordPic.sprite = resPhase.resItem.wordPic2;
                _wordNamePic.sprite = resPhase.resItem.wordNamePic2;
                _wordPic.DOFade(1, 0.5f);
                _wordNamePic.DOFade(1, 0.5f);
            });

            // This 1 s fade-out and CaHeiBan's callback are not chained; which runs first depends
            // on the length of the 'reng' animation.
            StartCoroutine(DoSthWaitSomeTime(1f, delegate
            {
                _wordPic.DOFade(0, 0.2f);
                _wordNamePic.DOFade(0, 0.2f);
            }));
        }

        public void CaHeiBan(Action callBack)
        {
            int ran = UnityEngine.Random.Range(0, 2);
            if (ran == 0)
            {
                PlaySound("monkey_1");
            }
            else
            {
                PlaySound("monkey_2");
            }
            PlaySound("refresh_4");
            // Each Complete handler is attached to the TrackEntry just started, so it fires for
            // that animation only. callBack, which must not be null, runs before 'diaoluo' begins,
            // and the chain ends looping 'stand'.
            caHeiBanAni_4.state.SetAnimation(0, "reng", false).Complete += delegate (TrackEntry entry)
            {
                callBack();
                caHeiBanAni_4.state.SetAnimation(0, "diaoluo", false).Complete += delegate (TrackEntry entry2)
                {
                    caHeiBanAni_4.state.SetAnimation(0, "stand", true);
                };

            };
        }
        public void Step4()
        {
            CaHeiBan(delegate
            {
                _wordPic.sprite = resPhase.resItem.wordPic3;
                _wordNamePic.sprite = resPhase.resItem.wordNamePic3;
                _wordPic.DOFade(1, 0.5f);
                _wordNamePic.DOFade(1, 0.5f);
            });
            StartCoroutine(DoSthWaitSomeTime(1f, delegate
            {
                _wordPic.DOFade(0, 0.2f);
                _wordNamePic.DOFade(0, 0.2f);
            }));
        }

        //背景移动方块车移动到背景
        public void Step5()
        {
            Debug.Log("game1");
            sceneBg.transform.DOMoveX(sceneBg.transform.position.x - 5f, 1f);
            // carOriginPos is set only here, after this 1 s move. The return move below starts at
            // least 1.2 s after Step5 begins, so it reads the value stored by this call.
            _mainBody.transform.DOMoveX(_mainBody.transform.position.x - 19f, 1f).onComplete = delegate
            {
                carOriginPos = carParent.transform.position;
            };

            // Round 1 takes the first word picture as the right answer and leaves all three option
            // pictures at alpha 0.
            PrepareGameRes(1);
            carParent.transform.DOMoveX(carParent.transform.position.x + 20f, 0).onComplete = delegate
            {
                //显示选项（which one is right的）
                duiCuoAni1_4.state.SetAnimation(0, "stand", true);
                duiCuoAni2_4.state.SetAnimation(0, "stand", true);
                duiCuoAni3_4.state.SetAnimation(0, "stand", true);
                StartCoroutine(DoSthWaitSomeTime(1f,delegate {
                    PlaySound("carmove");
                }));

                StartCoroutine(DoSthWaitSomeTime(1.2f, delegate
                {
                    carParent.transform.DOMoveX(carOriginPos.x, 1f).onComplete = delegate
                    {
                        duiCuoAni1_4.state.SetAnimation(0, "stand2", true);
                        duiCuoAni2_4.state.SetAnimation(0, "stand2", true);
                        duiCuoAni3_4.state.SetAnimation(0, "stand2", true);
                    };
                }));
            };
        }

        /// <summary>
        /// Relies on PrepareGameRes having set the three pictures to alpha 0; after 0.1 s they fade
        /// to full over 0.5 s while the options play 'chuxian'.
        /// </summary>
        public void BeforeGame()
        {
            PlaySound("ans_out");
            //选项入场
            duiCuoAni1_4.state.SetAnimation(0, "chuxian", false).Complete += delegate (TrackEntry entry)
            {
            };
            duiCuoAni2_4.state.SetAnimation(0, "chuxian", false).Complete += delegate (TrackEntry entry)
            {
            };
            duiCuoAni3_4.state.SetAnimation(0, "chuxian", false).Complete += delegate (TrackEntry entry)
            {
            };
            StartCoroutine(DoSthWaitSomeTime(0.1f, delegate
            {
                //选单词图渐变成实体
                _wordPic1.DOFade(1, 0.5f);
                _wordPic2.DOFade(1, 0.5f);
                _wordPic3.DOFade(1, 0.5f);
            }));
        }

        //进入游戏2
        public void Step5_2()
        {
            Debug.Log("game2");
            //本关卡已经点击
            if (onClicked)
            {
                PrepareGameRes(2);
                BeforeGame();
                onClicked = false;
                return;
            }
            ShowRight(null);
            StartCoroutine(AfterGame(null));
            // AfterGame's last fade ends about 2.1 s in (1 s wait, then 0.5 s, 0.5 s and a 0.1 s
            // fade), so 2.5 s lets the options vanish before PrepareGameRes swaps the sprites and
            // rightPos.
            StartCoroutine(DoSthWaitSomeTime(2.5f, delegate
            {
                PrepareGameRes(2);
                BeforeGame();
            }));
        }
        //进入游戏3
        public void Step5_3()
        {
            Debug.Log("game3");
            if (onClicked)
            {
                PrepareGameRes(3);
                BeforeGame();
                onClicked = false;
                return;
            }
            ShowRight(null);
            StartCoroutine(AfterGame(null));
            StartCoroutine(DoSthWaitSomeTime(2.5f, delegate
            {
                PrepareGameRes(3);
                BeforeGame();
            }));

        }

        /// <summary>
        /// rightPos is read after the 1 s wait, so it must still hold the finished round's value;
        /// the callers prepare the next round only at 2.5 s.
        /// </summary>
        public IEnumerator AfterGame(GameObject go)
        {
            yield return new WaitForSeconds(1f);
            List<SkeletonAnimation> listAni = new List<SkeletonAnimation>();
            listAni.Add(duiCuoAni1_4);
            listAni.Add(duiCuoAni2_4);
            listAni.Add(duiCuoAni3_4);

            List<SpriteRenderer> listImg = new List<SpriteRenderer>();
            listImg.Add(_wordPic1);
            listImg.Add(_wordPic2);
            listImg.Add(_wordPic3);

            int pos = this.rightPos - 1;
            for (int i = 0; i < listAni.Count; i++)
            {
                if (pos == i)
                {
                    // The right option leaves last: wrong ones play 'xiaoshi' at 1 s and fade at
                    // 1.5 s, while the right one plays it at 1.5 s and fades at 2 s.
                    SkeletonAnimation ani = listAni[i];
                    StartCoroutine(DoSthWaitSomeTime(0.5f, delegate
                    {
                        PlaySound("ans_in");
                        ani.state.SetAnimation(0, "xiaoshi", false);
                    }));
                    // Kept in a local per iteration, because the delayed lambda needs this element
                    // and a capture of i would read it after the loop has ended at 3.
                    SpriteRenderer pic = listImg[i];
                    StartCoroutine(DoSthWaitSomeTime(1, delegate
                    {
                        pic.DOFade(0, 0.1f);
                    }));
                }
                else
                {
                    PlaySound("ans_in");
                    listAni[i].state.SetAnimation(0, "xiaoshi", false);
                    SpriteRenderer pic = listImg[i];
                    StartCoroutine(DoSthWaitSomeTime(0.5f, delegate
                    {
                        pic.DOFade(0, 0.1f);
                    }));
                }
            }
        }

        public void HasClicked()
        {
            onClicked = true;
        }

        public void LastStep()
        {
            // Reveals and dismisses the final round without checking or clearing onClicked.
            ShowRight(null);
            StartCoroutine(AfterGame(null));
        }

        public void ShowWrong(GameObject go)
        {
            PlaySound("wrong_4");
            // GetComponentInParent also checks go itself, so go can be the option's own object or
            // a child of it; go must not be null.
            go.GetComponentInParent<SkeletonAnimation>().state.SetAnimation(0, "cuowu", false);
        }
        public void ShowRight(GameObject go)
        {
            PlaySound("right_4");
            List<SkeletonAnimation> listAni = new List<SkeletonAnimation>();
            listAni.Add(duiCuoAni1_4);
            listAni.Add(duiCuoAni2_4);
            listAni.Add(duiCuoAni3_4);
            // rightPos is 1-based as PrepareGameRes sets it, so it must be 1 to 3 here.
            int pos = this.rightPos - 1;
            listAni[pos].state.SetAnimation(0, "zhengque", false);

        }

    }
}
