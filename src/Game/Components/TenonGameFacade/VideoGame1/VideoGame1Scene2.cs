/*
 * Runs one scene of VideoGame1. InitRes binds this scene's objects into the shared base fields and
 * builds the up and down letter objects. SpeakLetter then shows the letter pair with heibanAni2's
 * entry animation. Two picking rounds refill seven bubble letters with four correct pictures and
 * three distractors, and clicks are answered by ShowRight and ShowWrong. The writing steps switch
 * between the up and down letter, recolor it for the teacher or the student, and start the
 * automatic drawing. MoveBg is called from several of these steps, so the scene slides further
 * left on each call.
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
    public class VideoGame1Scene2 : VideoGame1SceneBase, IVideoGame1Scene
    {
        public SkeletonAnimation heibanAni2;
        public GameObject sceneBg2;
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
        public AnimationCurve upCurve;

        public SpriteRenderer wordPic2;
        public SpriteRenderer wordNamePic2;

        public Sprite jianTou2;
        public Sprite PenPic;
        public Sprite AimPic;

        /// <summary>
        /// Filled by InitRes in the order letterPic1 to letterPic7. Its indexes 0 to 6 are the
        /// slots that GetRightList and RightLetterIsUp/Down draw from.
        /// </summary>
        List<SkeletonAnimation> letterList = new List<SkeletonAnimation>();

        public void ClearScene()
        {
            ClearSceneBase();
        }

        private Color teacherBgColor = Color.white;
        /// <summary>
        /// Gray slot line for the teacher, about (0.784, 0.788, 0.788) once divided by 255.
        /// </summary>
        private Color teacherLineBgColor = new Color(200.0f / 255.0f, 201.0f / 255.0f, 201.0f / 255.0f);
        private Color teacherLineColor = new Color(188.0f / 255.0f, 161.0f / 255.0f, 1);

        /// <summary>
        /// The student colors below replace the teacher colors when StudentWrite runs.
        /// </summary>
        private Color studentBgColor = new Color(161.0f / 255.0f, 219.0f / 255.0f, 1);
        private Color studentLineBgColor = new Color(66.0f / 255.0f, 139.0f / 255.0f, 185.0f / 255.0f);
        private Color studentLineColor = new Color(1, 245.0f / 255.0f, 110.0f / 255.0f);

        #region MEMBER
        /// <summary>
        /// Must run before any other step: later methods index letterList and use upLetterGO and
        /// downLetterGO. Each call appends the seven letters again and creates new copies of both
        /// letter objects.
        /// </summary>
        public void InitRes()
        {
            sceneBg2.SetActive(true);
            // Points the base-class fields at this scene's renderers, so shared base methods draw
            // into scene 2's objects.
            letterPicUp = letterPicU;
            letterPicDown = letterPicD;
            wordPic = wordPic2;
            wordNamePic = wordNamePic2;

            // Gives the base gamePhase this scene's PenPic and AimPic sprites as ji and dan.
            gamePhase.ji = PenPic;
            gamePhase.dan = AimPic;

            // Copies the current up and down letter prefabs under writeGoParent;
            // WriteUpLetterTeacher and WriteDownLetterTeacher switch between these copies.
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
        /// Returns four distinct slot indexes in random order. It draws and discards duplicates
        /// until four remain, so letterList needs at least four entries for the loop to end.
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
        /// Returns three distinct indexes into otherItems, used as distractor pictures. otherItems
        /// needs at least three entries, or the loop never ends.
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
        /// Each slot in rightList gets the round's up picture and clickID 1. Each of the other
        /// slots gets clickID 0 and takes the next index from otherList. With 7 slots and 4 right
        /// ones, exactly 3 slots are left over, which uses up all of otherList.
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
                    // Takes from the front so each distractor index is used once. For example,
                    // otherList [5, 0, 2] gives the first wrong slot item 5, the next item 0 and
                    // the last item 2.
                    int index = otherList[0];
                    otherList.RemoveAt(0);
                    letterList[i].GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resItem.otherItems[index].letterDPic;
                }
            }
        }

        /// <summary>
        /// Second round. All seven bubbles fade out over 0.5 s and their colliders turn back on,
        /// because ShowRight turned off the ones answered correctly. The new pictures are chosen
        /// now, and the callback captures them.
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

            // Runs once the 0.5 s fade-out has had time to finish, so the picture swap happens
            // while the bubbles are invisible.
            StartCoroutine(DoSthWaitSomeTime(0.5f, () =>
            {
                for (int i = 0; i < letterList.Count; i++)
                {
                    if (rightList.Contains(i))
                    {
                        letterList[i].GetComponent<VideoGameClickInfo1>().clickID = 1;
                        // In this round the correct slots show gameLetterDPic, while the
                        // distractors show the letterUPic of their otherItems entry. This is the
                        // reverse of RightLetterIsUp.
                        letterList[i].GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resItem.gameLetterDPic;
                    }
                    else
                    {
                        letterList[i].GetComponent<VideoGameClickInfo1>().clickID = 0;
                        int index = otherList[0];
                        otherList.RemoveAt(0);
                        letterList[i].GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resItem.otherItems[index].letterUPic;
                    }
                    // Every bubble starts the looping "paopao_daiji" animation again, including
                    // any left on "paopao_cuowu" by ShowWrong.
                    letterList[i].state.SetAnimation(0, "paopao_daiji", true);
                }
                // Fades in only after every sprite has been swapped, so no bubble shows its old
                // picture.
                for (int i = 0; i < letterList.Count; i++)
                {
                    letterList[i].GetComponentInChildren<SpriteRenderer>().DOFade(1, 0.5f);
                }
            }));

            PlaySound("refresh_game");
        }

        /// <summary>
        /// Sets both letter sprites and makes them invisible at once with a zero-length fade. They
        /// fade in over 0.2 s after 0.5 s, while the board plays "in". When "in" completes, the
        /// sound plays and the board loops "stand".
        /// </summary>
        public void SpeakLetter()
        {
            letterPicUp.sprite = resPhase.resItem.letterUPic;
            letterPicDown.sprite = resPhase.resItem.letterDPic;
            letterPicUp.DOFade(0, 0);
            letterPicDown.DOFade(0, 0);

            heibanAni2.state.SetAnimation(0, "in", false).Complete += (entry) =>
            {
                PlaySound("drop_2");
                heibanAni2.state.SetAnimation(0, "stand", true);
            };
            StartCoroutine(DoSthWaitSomeTime(0.5f, () =>
            {
                letterPicUp.DOFade(1, 0.2f);
                letterPicDown.DOFade(1, 0.2f);
            }));
        }

        /// <summary>
        /// The first picking round: fills the bubbles with the up-letter pictures and slides the
        /// scene on.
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
        /// Both moves are relative to the current x when the call is made. sceneBg goes 5 units
        /// left and mainBody goes 19 units left over 1 s, so two calls shift them 10 and 38 units.
        /// </summary>
        public void MoveBg()
        {
            sceneBg.transform.DOMoveX(sceneBg.transform.position.x - 5, 1);
            mainBody.transform.DOMoveX(mainBody.transform.position.x - 19, 1);
        }

        /// <summary>
        /// Shows only the up letter and makes it curreLetterGO, which StudentWrite later recolors.
        /// The slot and its line are reset to the teacher colors.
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
        /// Starts the teacher's automatic tracing of the current letter. BeforeWrite gets jianTou2
        /// before the line color is set, and the drawing coroutine then runs over maskGoTempList.
        /// </summary>
        public void WriteUpLetterTeacher2()
        {
            BeforeWrite(jianTou2);
            SetTeacherWriteLineColor();
            Debug.Log("自动画ing...");
            StartCoroutine(ShowAutoLetter(maskGoTempList));
        }

        /// <summary>
        /// isStu picks studentLineColor or teacherLineColor. Both ends of every LineRenderer in
        /// maskGoList get the same color, so each stroke is a single solid color.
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
        /// Plays the right-answer sound. The collider is turned off so the same bubble cannot be
        /// scored twice in this round.
        /// </summary>
        public void ShowRight(GameObject id)
        {
            PlaySound("right_2");
            id.GetComponent<Collider>().enabled = false;
            SpriteRenderer showRightSpriteR = id.GetComponentInChildren<SpriteRenderer>();
            ShowRight2(showRightSpriteR);
            // Saves the bubble's TimeScale and forces 1 so "paopao_zhengque" plays at normal
            // speed. The saved value is put back when that animation completes.
            float times = id.GetComponent<SkeletonAnimation>().state.TimeScale;
            id.GetComponent<SkeletonAnimation>().state.TimeScale = 1;
            id.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "paopao_zhengque", false).Complete +=
                (entry) =>
                {
                    id.GetComponent<SkeletonAnimation>().state.TimeScale = times;
                };
        }

        /// <summary>
        /// Moves the letter sprite and fades it out, then puts it back where it started.
        /// </summary>
        private void ShowRight2(SpriteRenderer spriteRenderer)
        {
            // The fade lasts 1.5 s, the same as the 0.4 s rise plus the 1.1 s fall, so the sprite
            // is fully transparent as it lands.
            spriteRenderer.DOFade(0, 1.5f).SetEase(curve);
            Vector3 oriPos = spriteRenderer.transform.position;
            Vector3 newPos = new Vector3(oriPos.x, oriPos.y + 0.7f, oriPos.z);//先弹起
            Vector3 downPos = new Vector3(oriPos.x, oriPos.y - 2f, oriPos.z);//再下坠
            Quaternion angles = spriteRenderer.transform.rotation;
            // Tilts the sprite to a random angle between -40 and 40 degrees while it rises.
            spriteRenderer.transform.DORotate(new Vector3(0, 0, Random.Range(-40f, 40f)), 0.4f);
            // Rises 0.7 units, then from its completion callback falls to 2 units below the start,
            // 2.7 units in all.
            spriteRenderer.transform.DOMove(newPos, 0.4f).SetEase(upCurve).onComplete = () =>
            {
                spriteRenderer.transform.DOMove(downPos, 1.1f).SetEase(curve).onComplete = () =>
                {
                    //把值复原
                    spriteRenderer.transform.position = oriPos;
                    // The bubble sprite is reused in the next round, so its position and rotation
                    // go back to what they were before the rise.
                    spriteRenderer.transform.rotation = angles;
                };
            };
        }

        /// <summary>
        /// Plays the wrong-answer animation at TimeScale 1. When it completes, the saved TimeScale
        /// comes back and the bubble returns to its "paopao_daiji" loop. The collider stays on, so
        /// the bubble can be clicked again.
        /// </summary>
        public void ShowWrong(GameObject id)
        {
            PlaySound("wrong_2");
            float times = id.GetComponent<SkeletonAnimation>().state.TimeScale;
            id.GetComponent<SkeletonAnimation>().state.TimeScale = 1;
            id.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "paopao_cuowu", false).Complete +=
                (entry) =>
                {
                    id.GetComponent<SkeletonAnimation>().state.TimeScale = times;
                    id.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "paopao_daiji", true);
                };
        }

        /// <summary>
        /// Recolors whichever letter was last made curreLetterGO, so WriteUpLetterTeacher or
        /// WriteDownLetterTeacher must have run first. It also sets the stroke color for the
        /// student.
        /// </summary>
        public void StudentWrite()
        {
            curreLetterGO.GetComponent<SpriteRenderer>().color = studentBgColor;
            curreLetterGO.transform.GetChild(0).GetComponent<SpriteRenderer>().color = studentLineBgColor;
            SetTeacherWriteLineColor(isStu: true);
        }

        /// <summary>
        /// Same switch as WriteUpLetterTeacher but to the down letter. It plays a sound and does
        /// not call MoveBg.
        /// </summary>
        public void WriteDownLetterTeacher()
        {
            PlaySound("mofalv1_shuiqiushuaxin");
            upLetterGO.SetActive(false);
            downLetterGO.SetActive(true);
            curreLetterGO = downLetterGO;
            curreLetterGO.GetComponent<SpriteRenderer>().color = teacherBgColor;
            curreLetterGO.transform.GetChild(0).GetComponent<SpriteRenderer>().color = teacherLineBgColor;
        }

        public void WriteDownLetterTeacher2()
        {
            BeforeWrite(jianTou2);
            SetTeacherWriteLineColor();
            Debug.Log("自动画ing...");
            StartCoroutine(ShowAutoLetter(maskGoTempList));
        }

        /// <summary>
        /// Puts the current round's word pictures into the shared renderers and slides the scene
        /// one more step.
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
