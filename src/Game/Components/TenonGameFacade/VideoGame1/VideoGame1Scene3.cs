/*
 * Runs the third scene of VideoGame1 with the same flow as scene 2, using its own board, colors,
 * sounds and animation names. InitRes must run first: it binds the scene's objects into the base
 * fields, fills the seven-slot letterList and creates the up and down letter copies. SpeakLetter
 * shows the letter pair, and two picking rounds assign four correct and three distractor pictures.
 * ShowRight and ShowWrong answer clicks. The writing steps switch letters, recolor them for
 * teacher or student, and start the automatic drawing. MoveBg shifts the scene further left on
 * each call.
 */
using DG.Tweening;
using Spine;
using Spine.Unity;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Game.Components.TenonGameFacade.VideoGame1
{
    public class VideoGame1Scene3 : VideoGame1SceneBase, IVideoGame1Scene
    {
        public SkeletonAnimation heibanAni3;
        public GameObject sceneBg3;
        public SpriteRenderer letterPicU;
        public SpriteRenderer letterPicD;

        public SkeletonAnimation letterPic1;
        public SkeletonAnimation letterPic2;
        public SkeletonAnimation letterPic3;
        public SkeletonAnimation letterPic4;

        public SkeletonAnimation letterPic5;
        public SkeletonAnimation letterPic6;
        public SkeletonAnimation letterPic7;

        public AnimationCurve curve;

        public SpriteRenderer wordPic3;
        public SpriteRenderer wordNamePic3;

        public Sprite jianTou3;
        public Sprite PenPic;
        public Sprite AimPic;

        /// <summary>
        /// Holds letterPic1 to letterPic7 after InitRes, in that order. Slot indexes 0 to 6 are
        /// chosen from it.
        /// </summary>
        List<SkeletonAnimation> letterList = new List<SkeletonAnimation>();

        public void ClearScene()
        {
            ClearSceneBase();
        }

        private Color teacherBgColor = Color.white; //老师的底槽颜色
        private Color teacherLineBgColor = new Color(200.0f / 255.0f, 201.0f / 255.0f, 201.0f / 255.0f); //老师描的线线底色为灰色
        private Color teacherLineColor = new Color(188.0f / 255.0f, 161.0f / 255.0f, 1);

        /// <summary>
        /// The student's slot color has the same values as teacherLineColor, (188, 161, 255) over
        /// 255.
        /// </summary>
        private Color studentBgColor = new Color(188.0f / 255.0f, 161.0f / 255.0f, 1);
        private Color studentLineBgColor = new Color(255.0f / 255.0f, 246.0f / 255.0f, 161.0f / 255.0f);
        private Color studentLineColor = new Color(88.0f / 255.0f, 221.0f / 255.0f, 160.0f/255.0f);//学生描的线线色

        #region MEMBER

        /// <summary>
        /// Must run once before the other steps. It binds the shared base fields to scene 3's
        /// renderers, hands the pen and aim sprites to gamePhase, and creates the letter copies.
        /// Running it again appends another seven letters and creates new copies.
        /// </summary>
        public void InitRes()
        {
            sceneBg3.SetActive(true);
            letterPicUp = letterPicU;
            letterPicDown = letterPicD;
            wordPic = wordPic3;
            wordNamePic = wordNamePic3;

            gamePhase.ji = PenPic;
            gamePhase.dan = AimPic;

            // Instances of the current up and down prefabs under writeGoParent. The writing steps
            // toggle between them.
            upLetterGO = GameObject.Instantiate(resPhase.curreUpGo, writeGoParent);
            downLetterGO = GameObject.Instantiate(resPhase.curreDownGo, writeGoParent);
            letterList.Add(letterPic1);
            letterList.Add(letterPic2);
            letterList.Add(letterPic3);
            letterList.Add(letterPic4);
            letterList.Add(letterPic5);
            letterList.Add(letterPic6);
            letterList.Add(letterPic7);
        }

        /// <summary>
        /// Draws random slot indexes and discards repeats until four distinct ones remain, so
        /// letterList needs at least four entries.
        /// </summary>
        private List<int> GetRightList()
        {
            List<int> temp = new List<int>();
            while (temp.Count < 4)
            {
                int a = Random.Range(0, letterList.Count);
                if (!temp.Contains(a))
                {
                    temp.Add(a);
                }
            }
            return temp;
        }

        /// <summary>
        /// Three distinct distractor indexes into otherItems. The loop ends only if otherItems has
        /// at least three entries.
        /// </summary>
        private List<int> GetOtherList()
        {
            List<int> temp = new List<int>();
            while (temp.Count < 3)
            {
                int a = Random.Range(0, resPhase.resItem.otherItems.Count);
                if (!temp.Contains(a))
                {
                    temp.Add(a);
                }
            }
            return temp;
        }

        /// <summary>
        /// Correct slots get clickID 1 and gameLetterUPic. Each other slot gets clickID 0 and the
        /// letterDPic of the next unused distractor. 7 slots minus 4 correct leaves 3, matching the
        /// three indexes in otherList.
        /// </summary>
        private void RightLetterIsUp()
        {
            List<int> rightList = GetRightList();
            List<int> otherList = GetOtherList();
            for (int i = 0; i < letterList.Count; i++)
            {
                if (rightList.Contains(i))
                {
                    letterList[i].GetComponent<VideoGameClickInfo1>().clickID = 1;
                    letterList[i].GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resItem.gameLetterUPic;
                }
                else
                {
                    letterList[i].GetComponent<VideoGameClickInfo1>().clickID = 0;
                    int index = otherList[0];
                    otherList.RemoveAt(0);
                    letterList[i].GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resItem.otherItems[index].letterDPic;
                }
            }
        }

        /// <summary>
        /// Fades all bubbles out over 0.5 s and turns their colliders back on, because ShowRight
        /// disables them. The new picks are made here and captured by the delayed callback.
        /// </summary>
        private void RightLetterIsDown()
        {
            for (int i = 0; i < letterList.Count; i++)
            {
                letterList[i].GetComponentInChildren<SpriteRenderer>().DOFade(0, 0.5f);
                letterList[i].GetComponent<Collider>().enabled = true;
            }

            List<int> rightList = GetRightList();
            List<int> otherList = GetOtherList();

            // After the 0.5 s fade-out, correct slots show gameLetterDPic and distractors show
            // letterUPic. Unlike scene 2, no animation is restarted here.
            StartCoroutine(DoSthWaitSomeTime(0.5f, () =>
            {
                for (int i = 0; i < letterList.Count; i++)
                {
                    if (rightList.Contains(i))
                    {
                        letterList[i].GetComponent<VideoGameClickInfo1>().clickID = 1;
                        letterList[i].GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resItem.gameLetterDPic;
                    }
                    else
                    {
                        letterList[i].GetComponent<VideoGameClickInfo1>().clickID = 0;
                        int index = otherList[0];
                        otherList.RemoveAt(0);
                        letterList[i].GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resItem.otherItems[index].letterUPic;
                    }
                }
                // Fades every bubble back in only after all sprites have been swapped.
                for (int i = 0; i < letterList.Count; i++)
                {
                    letterList[i].GetComponentInChildren<SpriteRenderer>().DOFade(1, 0.5f);
                }
            }));

            PlaySound("refresh_game");
        }

        /// <summary>
        /// Sets both letter sprites and hides them immediately with zero-length fades. After 0.5 s
        /// they fade in over 0.2 s. When the board's "chuxian" animation completes, the sound plays
        /// and the board loops "stand".
        /// </summary>
        public void SpeakLetter()
        {
            letterPicUp.sprite = resPhase.resItem.letterUPic;
            letterPicDown.sprite = resPhase.resItem.letterDPic;
            letterPicUp.DOFade(0, 0);
            letterPicDown.DOFade(0, 0);

            heibanAni3.state.SetAnimation(0, "chuxian", false).Complete += (entry) =>
            {
                PlaySound("drop_3");
                heibanAni3.state.SetAnimation(0, "stand", true);
            };
            StartCoroutine(DoSthWaitSomeTime(0.5f, () =>
            {
                letterPicUp.DOFade(1, 0.2f);
                letterPicDown.DOFade(1, 0.2f);
            }));
        }

        /// <summary>
        /// The first round: bubbles get the up-letter pictures, then the scene slides.
        /// </summary>
        public void ClickGame1()
        {
            RightLetterIsUp();
            MoveBg();
        }

        public void ClickGame2()
        {
            RightLetterIsDown();
        }

        /// <summary>
        /// Targets are taken from the x at call time: sceneBg moves 5 units and mainBody 19 units
        /// left over 1 s. Three calls move them 15 and 57 units.
        /// </summary>
        public void MoveBg()
        {
            sceneBg.transform.DOMoveX(sceneBg.transform.position.x - 5, 1);
            mainBody.transform.DOMoveX(mainBody.transform.position.x - 19, 1);
        }

        /// <summary>
        /// Activates only the up letter and stores it as curreLetterGO for StudentWrite. The slot
        /// and line are reset to the teacher colors.
        /// </summary>
        public void WriteUpLetterTeacher()
        {
            upLetterGO.SetActive(true);
            downLetterGO.SetActive(false);
            curreLetterGO = upLetterGO;

            curreLetterGO.GetComponent<SpriteRenderer>().color = teacherBgColor;
            curreLetterGO.transform.GetChild(0).GetComponent<SpriteRenderer>().color = teacherLineBgColor;
            MoveBg();
        }

        /// <summary>
        /// BeforeWrite receives jianTou3, the strokes are set to the teacher color, then the
        /// automatic drawing coroutine runs over maskGoTempList.
        /// </summary>
        public void WriteUpLetterTeacher2()
        {
            BeforeWrite(jianTou3);
            SetTeacherWriteLineColor();
            Debug.Log("自动画ing...");
            StartCoroutine(ShowAutoLetter(maskGoTempList));
        }

        /// <summary>
        /// Gives the start and end of every LineRenderer in maskGoList one color: studentLineColor
        /// when isStu is true, otherwise teacherLineColor.
        /// </summary>
        public void SetTeacherWriteLineColor(bool isStu = false)
        {
            Color color;
            if (isStu == true)
            {
                color = studentLineColor;
            }
            else
            {
                color = teacherLineColor;
            }
            for (int i = 0; i < maskGoList.Count; i++)
            {
                maskGoList[i].GetComponent<LineRenderer>().endColor = color;
                maskGoList[i].GetComponent<LineRenderer>().startColor = color;
            }
        }

        /// <summary>
        /// Turns off the collider so a correct bubble cannot be scored again this round. No Spine
        /// animation is played here, unlike scene 2.
        /// </summary>
        public void ShowRight(GameObject id)
        {
            PlaySound("right_3");
            id.GetComponent<Collider>().enabled = false;
            // Grows the sprite to 1.2 in 0.2 s, then shrinks it back to 1 in 0.6 s. The 0.8 s
            // total matches the fade below.
            id.GetComponentInChildren<SpriteRenderer>().transform.DOScale(1.2f, 0.2f).onComplete = () => 
            {
                id.GetComponentInChildren<SpriteRenderer>().transform.DOScale(1f, 0.6f);
            };

            // Fades out along curve. The scale is already back at 1 before the next round, but the
            // sprite stays transparent until RightLetterIsDown fades it in.
            id.GetComponentInChildren<SpriteRenderer>().DOFade(0, 0.8f).SetEase(curve);
        }

        /// <summary>
        /// Plays "cuowu" at TimeScale 1, then restores the saved TimeScale and loops "daiji2". The
        /// collider stays on, so the bubble can be tried again.
        /// </summary>
        public void ShowWrong(GameObject id)
        {
            PlaySound("wrong_3");
            float times = id.GetComponent<SkeletonAnimation>().state.TimeScale;
            id.GetComponent<SkeletonAnimation>().state.TimeScale = 1;
            id.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "cuowu", false).Complete +=
                (entry) =>
                {
                    id.GetComponent<SkeletonAnimation>().state.TimeScale = times;
                    id.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "daiji2", true);
                };
        }

        /// <summary>
        /// Needs curreLetterGO to have been set by one of the teacher letter steps. It recolors the
        /// slot, its line and the strokes for the student.
        /// </summary>
        public void StudentWrite()
        {
            curreLetterGO.GetComponent<SpriteRenderer>().color = studentBgColor;
            curreLetterGO.transform.GetChild(0).GetComponent<SpriteRenderer>().color = studentLineBgColor;
            SetTeacherWriteLineColor(isStu: true);
        }

        /// <summary>
        /// Switches to the down letter with the teacher colors and plays a sound. Unlike the up
        /// step, it does not slide the scene.
        /// </summary>
        public void WriteDownLetterTeacher()
        {
            PlaySound("refresh_letter");
            upLetterGO.SetActive(false);
            downLetterGO.SetActive(true);
            curreLetterGO = downLetterGO;
            curreLetterGO.GetComponent<SpriteRenderer>().color = teacherBgColor;
            curreLetterGO.transform.GetChild(0).GetComponent<SpriteRenderer>().color = teacherLineBgColor;
        }

        public void WriteDownLetterTeacher2()
        {
            BeforeWrite(jianTou3);
            SetTeacherWriteLineColor();
            Debug.Log("自动画ing...");
            StartCoroutine(ShowAutoLetter(maskGoTempList));
        }

        /// <summary>
        /// Shows the round's word pictures in the shared renderers and moves the scene one more
        /// step left.
        /// </summary>
        public void SpeakWord()
        {
            wordPic.sprite = resPhase.resItem.wordPic;
            wordNamePic.sprite = resPhase.resItem.wordNamePic;
            MoveBg();
        }
        #endregion
    }
}
