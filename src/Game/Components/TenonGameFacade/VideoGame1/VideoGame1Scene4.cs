/*
 * Scene 4 of the first video game: a blackboard that shows the current letter, a seven-slot letter
 * picking game, teacher and student writing of the upper and lower letter, and a word display.
 * InitRes must run first; it binds this scene's renderers to the VideoGame1SceneBase fields,
 * copies the writing templates from resPhase and fills letterList. Outside code then calls the
 * public methods in lesson order. Several of them scroll the background with MoveBg, and the
 * picking methods set each slot's VideoGameClickInfo1.clickID to 1 for the target letter and 0 for
 * a distractor.
 */
using Game.Components.TenonGameFacade;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Spine.Unity;
using System;
using System.Collections.Generic;
using DG.Tweening;
using ProxyEnMissions = Jalnera.Game.ProxyEnMissions;
using SoundNotice = Jalnera.Framework.Cores.Notices.SoundNotice;
using UnityEngine;

namespace Game.Components.TenonGameFacade.VideoGame1
{
    public class VideoGame1Scene4 : VideoGame1SceneBase,IVideoGame1Scene
    {
        public SkeletonAnimation heibanAni4;
        public GameObject sceneBg4;

        
        //新添加的游戏元素
        public SpriteRenderer letterPicU;
        public SpriteRenderer letterPicD;

        public SkeletonAnimation letterPic1, letterPic2, letterPic3, letterPic4, letterPic5, letterPic6, letterPic7;
        /// <summary>
        /// Filled by InitRes in the order letterPic1 to letterPic7; InitRes never clears it, so a
        /// second call doubles the list.
        /// </summary>
        List<SkeletonAnimation> letterList = new List<SkeletonAnimation>();

        public SpriteRenderer wordPic4;
        public SpriteRenderer wordNamePic4;

        public Sprite jianTou4;

        public Sprite PenPic;
        public Sprite AimPic;

        Color teacherBgColor = Color.white;
        /// <summary>
        /// Channel values are divided by 255f because Color takes 0 to 1, so 200/255f is about
        /// 0.784.
        /// </summary>
        Color teacherLineBgColor = new Color(200/255f, 201/255f, 201/255f);
        Color teacherLineColor = new Color(188/255f, 161/255f, 255/255f);

        /// <summary>
        /// These replace the teacher colors in StudentWrite; studentBgColor has the same value as
        /// teacherLineColor.
        /// </summary>
        Color studentBgColor = new Color(188 / 255f, 161 / 255f, 255 / 255f);
        Color studentLineBgColor = new Color(255 / 255f, 246 / 255f, 161 / 255f);
        Color studentLineColor = new Color(88 / 255f, 221 / 255f, 160 / 255f);

        public AnimationCurve curve;
        public AnimationCurve alphaCurve;


        public void ClearScene()
        {
            ClearSceneBase();
        }
        public void InitRes()
        {
            sceneBg4.SetActive(true);

            //任何场景资源都可以，资源引用关系对应上就行了
            letterPicUp = letterPicU;
            letterPicDown = letterPicD;

            wordPic = wordPic4;
            wordNamePic = wordNamePic4;

            //把大小字母写笔刷以及指引图片传递给VideoGame1Phase
            gamePhase.ji = PenPic;
            gamePhase.dan = AimPic;

            // Each InitRes call makes new copies of the writing templates, parented under
            // writeGoParent.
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

        //随机获取4个字母的index
        List<int> GetRightList()
        {
            List<int> returnList = new List<int>();
            // Draws until it has four distinct indices, so letterList must hold at least four
            // entries or the loop never ends; with seven slots, three remain for distractors.
            while (returnList.Count < 4)
            {
                int randomNumber = UnityEngine.Random.Range(0, letterList.Count);
                if (!returnList.Contains(randomNumber))
                {
                    returnList.Add(randomNumber);
                }
            }
            return returnList;
        }

        //获取3个其他字母的index
        List<int> GetOtherList()
        {
            List<int> returnList = new List<int>();
            // Same rejection loop over resPhase.resItem.otherItems, which therefore needs at least
            // three entries.
            while (returnList.Count < 3)
            {
                int randomNumber = UnityEngine.Random.Range(0, resPhase.resItem.otherItems.Count);
                if (!returnList.Contains(randomNumber))
                {
                    returnList.Add(randomNumber);
                }
            }
            return returnList;
        }
        //击中了UP，则大写（4个），小写（3个）样式不变，点击event加1； 刷新，点击event加0
        void RightLetterIsUp()
        {
            List<int> rightList = GetRightList();
            List<int> otherList = GetOtherList();
            // Example: rightList {0,2,5,6} makes slots 1, 3 and 4 distractors, which take
            // otherList[0], [1] and [2] in turn. Seven slots minus four targets matches the three
            // drawn indices; with more than seven slots otherList would run out.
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
                    int randomNumber = otherList[0];
                    otherList.RemoveAt(0);
                    // Distractors show another letter's lower-case picture, the opposite case from
                    // the target.
                    letterList[i].GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resItem.otherItems[randomNumber].letterDPic;
                }
                
            }
        }

        void RightLetterIsDown()
        {
            for (int i = 0; i < letterList.Count; i++)
            {
                // Colliders are re-enabled here because ShowRight disables any slot it hits;
                // RightLetterIsUp does not re-enable them.
                letterList[i].GetComponentInChildren<SpriteRenderer>().DOFade(0,0.5f);
                letterList[i].GetComponent<Collider>().enabled = true;
            }
            List<int> rightList = GetRightList();
            List<int> otherList = GetOtherList();
            // Sprites and clickIDs change only after the 0.5 s fade-out, while the slots are
            // transparent, and the slots then fade back in over 0.5 s. This also brings back slots
            // that ShowRight2 left at alpha 0.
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
                        int randomNumber = otherList[0];
                        otherList.RemoveAt(0);
                        letterList[i].GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resItem.otherItems[randomNumber].letterUPic;
                    }

                }
                for (int i = 0; i < letterList.Count; i++)
                {
                    letterList[i].GetComponentInChildren<SpriteRenderer>().DOFade(1, 0.5f);
                }
            }));
            // The refresh sound plays at once, not after the wait.
            PlaySound("refresh_game");
        }


        public void SpeakLetter()
        {
            letterPicUp.sprite = resPhase.resItem.letterUPic;
            letterPicDown.sprite = resPhase.resItem.letterDPic;


            // A fade with duration 0 hides both letters immediately. They fade in over 0.2 s after
            // a 0.5 s delay, while the board plays chuxian once and then sounds drop_4 and loops
            // stand.
            letterPicUp.DOFade(0, 0);
            letterPicDown.DOFade(0, 0);
            heibanAni4.state.SetAnimation(0, "chuxian", false).Complete+=(entry=> {
                PlaySound("drop_4");
                heibanAni4.state.SetAnimation(0, "stand", true);
            });

            StartCoroutine(DoSthWaitSomeTime(0.5f, () =>
            {
                letterPicUp.DOFade(1, 0.2f);
                letterPicDown.DOFade(1, 0.2f);
                

            }));
        }
        public void ClickGame1()
        {
            RightLetterIsUp();
            MoveBg();
           
        }
        public void ClickGame2()
        {
            RightLetterIsDown();
        }
        public void MoveBg()
        {
            // Moves are relative to the current position: the three calls from ClickGame1,
            // WriteUpLetterTeacher and SpeakWord shift sceneBg by -15 and mainBody by -57 once the
            // tweens finish. A call made during a running tween starts from the mid-tween
            // position.
            sceneBg.transform.DOMoveX(sceneBg.transform.position.x - 5f, 1.0f);
            mainBody.transform.DOMoveX(mainBody.transform.position.x - 19f, 1.0f);
        }
        public void WriteUpLetterTeacher()
        {
            upLetterGO.SetActive(true);
            downLetterGO.SetActive(false);
            // curreLetterGO picks the template that BeforeWrite and StudentWrite work on.
            curreLetterGO = upLetterGO;
            curreLetterGO.GetComponent<SpriteRenderer>().color = teacherBgColor;
            // Child 0 is the line background; BeforeWrite treats the children from index 1 up as
            // strokes.
            curreLetterGO.transform.GetChild(0).GetComponent<SpriteRenderer>().color = teacherLineBgColor;
            MoveBg();
        }
        public void WriteUpLetterTeacher2()
        {
            // BeforeWrite must run first because it builds maskGoList and maskGoTempList, which
            // SetTeacherWriteLineColor colors and ShowAutoLetter consumes.
            BeforeWrite(jianTou4);
            SetTeacherWriteLineColor();
            Debug.Log("自动画ing...");
            StartCoroutine(ShowAutoLetter(maskGoTempList));
           
        }
        public void SetTeacherWriteLineColor(bool isStu = false)
        {
            Color col;
            if (isStu)
            {
                col = studentLineColor;
            }
            else
            {
                col = teacherLineColor;
            }
            // Colors the strokes from the latest BeforeWrite; before any BeforeWrite call
            // maskGoList is null and this throws.
            for (int i = 0; i < maskGoList.Count; i++)
            {
                maskGoList[i].GetComponent<LineRenderer>().endColor = col;
                maskGoList[i].GetComponent<LineRenderer>().startColor = col;
            }
        }
        public void ShowRight(GameObject id)
        {

            PlaySound("click_4");
            PlaySound("right_4");

            // Disabling the collider stops the same slot from being hit again until
            // RightLetterIsDown enables it.
            id.GetComponent<Collider>().enabled = false;
            SpriteRenderer sprite = id.GetComponentInChildren<SpriteRenderer>();
            ShowRight2(sprite);

            // The slot's TimeScale is saved and forced to 1 so cuowu plays at normal speed, then
            // restored on Complete together with the looping stand animation; ShowWrong plays the
            // same animation the same way.
            float times = id.GetComponent<SkeletonAnimation>().state.TimeScale;
            id.GetComponent<SkeletonAnimation>().state.TimeScale = 1;
            id.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "cuowu", false).Complete +=(entry=> {
                id.GetComponent<SkeletonAnimation>().state.TimeScale = times;
                id.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "stand", true);
            });
        }
        void ShowRight2(SpriteRenderer spriteRenderer)
        {  
            Vector3 oriPos = spriteRenderer.transform.position;
            Vector3 desPos = new Vector3(oriPos.x, oriPos.y-3.0f, oriPos.z);
            spriteRenderer.DOFade(0, 1.0f).SetEase(alphaCurve);
            // The sprite falls 3 units while fading over 1 s along curve and alphaCurve. On
            // completion only the position snaps back, so the sprite stays invisible until
            // RightLetterIsDown fades it in.
            spriteRenderer.transform.DOMove(desPos, 1.0f).SetEase(curve).onComplete += (() => { 
                spriteRenderer.transform.position = oriPos;
            });

        }
        public void ShowWrong(GameObject id)
        {
            PlaySound("click_4");
            PlaySound("wrong_4");

            float times = id.GetComponent<SkeletonAnimation>().state.TimeScale;
            id.GetComponent<SkeletonAnimation>().state.TimeScale = 1;
            id.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "cuowu", false).Complete +=(entry=> {
                id.GetComponent<SkeletonAnimation>().state.TimeScale = times;
                id.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "stand", true);
            });
        }
        public void StudentWrite()
        {
            // Needs curreLetterGO set by WriteUpLetterTeacher or WriteDownLetterTeacher, and
            // recolors the strokes from the last BeforeWrite.
            curreLetterGO.GetComponent<SpriteRenderer>().color = studentBgColor;
            curreLetterGO.transform.GetChild(0).GetComponent<SpriteRenderer>().color = studentLineBgColor;
            SetTeacherWriteLineColor(true);
        }
        public void WriteDownLetterTeacher()
        {
            PlaySound("refresh_letter");

            // Unlike WriteUpLetterTeacher, this switch does not call MoveBg.
            upLetterGO.SetActive(false);
            downLetterGO.SetActive(true);
            curreLetterGO = downLetterGO;
            curreLetterGO.GetComponent<SpriteRenderer>().color = teacherBgColor;
            curreLetterGO.transform.GetChild(0).GetComponent<SpriteRenderer>().color = teacherLineBgColor;
        }   
        public void WriteDownLetterTeacher2()
        {
            BeforeWrite(jianTou4);
            SetTeacherWriteLineColor();
            Debug.Log("自动画ing...");
            StartCoroutine(ShowAutoLetter(maskGoTempList));
        }
        public void SpeakWord()
        {
            // Writes through the base fields bound in InitRes, so InitRes must have run.
            wordPic.sprite = resPhase.resItem.wordPic;
            wordNamePic.sprite = resPhase.resItem.wordNamePic;
            MoveBg();
        }


    }
}
