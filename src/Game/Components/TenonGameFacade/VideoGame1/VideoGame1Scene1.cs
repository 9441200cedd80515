/*
 * Runs one video-game scene that shows a letter board, a seven-slot letter-picking game and a
 * guided letter-writing step. InitRes must run before the other calls. It copies this scene's
 * renderers and sprites into the base-class fields, instantiates the upper- and lower-case writing
 * objects, and fills letterList. In the picking rounds, four random slots become correct picks
 * with clickID 1 and the other three show distractor letters from resPhase.resItem.otherItems.
 * ShowRight and ShowWrong give per-slot feedback. The writing methods switch between the teacher
 * and student colour sets on the current letter object and its stroke lines.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.SymbolStore;
using DG.Tweening;
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Game.Components.TenonGameFacade.VideoGame1
{
    public class VideoGame1Scene1 : VideoGame1SceneBase,IVideoGame1Scene
    {
        
        public SkeletonAnimation heibanAni1;
        public GameObject sceneBg1;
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
        public SpriteRenderer wordPic1;
        public SpriteRenderer wordNamePic1;
        public Sprite jianTou1;
        
        /// <summary>
        /// Filled by InitRes in a fixed order, so index 0 is letterPic1 and index 6 is letterPic7.
        /// The random slot indices used by the picking rounds refer to this order.
        /// </summary>
        List<SkeletonAnimation> letterList = new List<SkeletonAnimation>();

        public Sprite PenPic;
        public Sprite AimPic;
        
        
        /// <summary>
        /// Teacher colours are used while the letter is drawn automatically; the student set
        /// replaces them in StudentWrite.
        /// </summary>
        Color teacherBgColor = Color.white;
        Color teacherLineBgColor = new Color(0.78431374f, 0.7882353f, 0.7882353f);
        Color teacherLineColor = new Color(0.7372549f, 0.6313726f, 1f);
        Color studentBgColor = new Color(0.52156866f, 0.8509804f, 0.75686276f);
        Color studentLineBgColor = new Color(0.21568628f, 0.4627451f, 0.3372549f);
        Color studentLineColor = new Color( 0.64705884f,  0.53333336f,  1f);
        
        
        
        public void ClearScene()
        {
            ClearSceneBase();

        }

        public void InitRes()
        {
            sceneBg1.SetActive(true);
            letterPicUp = letterPicU;
            letterPicDown = letterPicD;
            wordPic = wordPic1;
            wordNamePic = wordNamePic1;
            gamePhase.ji = PenPic;
            gamePhase.dan = AimPic;
            
            // Both copies are parented under writeGoParent. WriteUpLetterTeacher and
            // WriteDownLetterTeacher later toggle which one is active.
            upLetterGO = Instantiate(resPhase.curreUpGo,writeGoParent);
            downLetterGO = Instantiate(resPhase.curreDownGo,writeGoParent);
            letterList.Add(letterPic1);
            letterList.Add(letterPic2);
            letterList.Add(letterPic3);
            letterList.Add(letterPic4);
            letterList.Add(letterPic5);
            letterList.Add(letterPic6);
            letterList.Add(letterPic7);
            
        }
        
        
        
         /// <summary>
         /// Picks four distinct random slot indices by rejection sampling. It needs at least four
         /// entries in letterList, which means InitRes must have run first, or the loop cannot
         /// finish.
         /// </summary>
         List<int> GetRightList()
        {
            List<int> l = new List<int>();
            while (l.Count<4)
            {
                int c = Random.Range(0, letterList.Count);
                if (!l.Contains( c))
                {
                    l.Add(c);
                }
            }

            return l;
        }
         /// <summary>
         /// Picks three distinct distractor indices, matching the 7 − 4 = 3 non-correct slots. It
         /// needs at least three otherItems; the 6- or 7-member groups from the resource reader
         /// give 5 or 6.
         /// </summary>
         List<int> GetOtherList()
        {
            List<int> l = new List<int>();
            while (l.Count<3)
            {
                int c = Random.Range(0, resPhase.resItem.otherItems.Count);
                if (!l.Contains( c))
                {
                    l.Add(c);
                }
            }

            return l;
        }
        /// <summary>
        /// Takes the random lists just once per round, so each round reshuffles which slots are
        /// correct.
        /// </summary>
        void RightLetterIsUp()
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
                    // Non-correct slots pop distractors from the front of otherList. There are
                    // exactly three such slots and three entries, so the list ends empty.
                    int tempAI = otherList[0];
                    otherList.RemoveAt(0);
                    letterList[i].GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resItem.otherItems[tempAI].letterDPic;
                }
            }
        
        }
        
        /// <summary>
        /// Second round: the case shown is swapped, with the correct slots taking gameLetterDPic
        /// and distractors taking letterUPic.
        /// </summary>
        void RightLetterIsDown()
        {
           
            
            for (int i = 0; i < letterList.Count; i++)
            {
                letterList[i].GetComponentInChildren<SpriteRenderer>().DOFade(0, 0.5f);
                // Colliders are re-enabled here because ShowRight disabled them on the slots
                // picked in the first round.
                letterList[i].GetComponent<Collider>().enabled = true;
            }
            
            List<int> rightList = GetRightList();
            List<int> otherList = GetOtherList();

            // The 0.5 s delay matches the fade-out above, so sprites are swapped only while the
            // slots are invisible.
            StartCoroutine(DoSthWaitSomeTime(0.5f, () =>
            {
                PlaySound("mofalv1_shuiqiushuaxin");
            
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
                        int tempAI = otherList[0];
                        otherList.RemoveAt(0);
                        letterList[i].GetComponentInChildren<SpriteRenderer>().sprite = resPhase.resItem.otherItems[tempAI].letterUPic;
                    }
                    // Undoes ShowRight's shrink to 0.3 and restarts the looping stand animation
                    // before the slots fade back in.
                    letterList[i].transform.DOScale(1, 0);
                    letterList[i].state.SetAnimation(0, "stand", true);
                    
                }

                for (int i = 0; i < letterList.Count; i++)
                {
                    letterList[i].GetComponentInChildren<SpriteRenderer>().DOFade(1, 0.5f);
                }
            }));
            
            

           
        
        }
        
        public void SpeakLetter()
        {
            letterPicUp.sprite = resPhase.resItem.letterUPic;
            letterPicDown.sprite = resPhase.resItem.letterDPic;
            
            // Alpha is set to 0 at once so the new sprites stay hidden until the delayed fade-in
            // below.
            letterPicUp.DOFade(0, 0);
            letterPicDown.DOFade(0, 0);
            
           
            
            // The board sounds and the switch to "stand" run when "chuxian" completes. The letter
            // fade-in runs on its own 0.5 s timer and does not wait for that.
            heibanAni1.state.SetAnimation(0, "chuxian", false).Complete += entry =>
            {
                PlaySound("mofalv1_banziluoxia");
                PlaySound("mofalv1_banzimofakaihua");
                heibanAni1.state.SetAnimation(0, "stand", false);
                
                
            };
            
            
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

        /// <summary>
        /// Moves relative to the current position, so every call shifts further. For example, three
        /// calls move sceneBg 15 units and mainBody 57 units left.
        /// </summary>
        public void MoveBg()
        {
            sceneBg.transform.DOMoveX(sceneBg.transform.position.x-5, 1);
            mainBody.transform.DOMoveX(mainBody.transform.position.x-19, 1);
        }
        
        
        public void WriteUpLetterTeacher()
        {
            
            // Only the upper-case object is shown, and it becomes curreLetterGO, which
            // StudentWrite recolours later.
            upLetterGO.SetActive(true);
            downLetterGO.SetActive(false);
            curreLetterGO = upLetterGO;
           // The root SpriteRenderer holds the letter background, and child 0 holds the line
           // background; both must exist on the instantiated object.
           curreLetterGO.GetComponent<SpriteRenderer>().color = teacherBgColor;
           curreLetterGO.transform.GetChild(0).GetComponent<SpriteRenderer>().color = teacherLineBgColor;
            MoveBg();
        }

        public void WriteUpLetterTeacher2()
        {
            BeforeWrite(jianTou1);
            SetTeacherWriteLineColor();
            
            Debug.Log("自动画ing...");

            // Starts the automatic drawing on maskGoTempList after BeforeWrite, and after the
            // stroke colours have been set on maskGoList.
            StartCoroutine(ShowAutoLetter(maskGoTempList));
            
        }

        /// <summary>
        /// With isStu true the student stroke colour is used; otherwise the teacher colour is used.
        /// Start and end are set to the same value so each line is one solid colour.
        /// </summary>
        public void SetTeacherWriteLineColor(bool isStu = false)
        {
           
            
            Color tempColor;
            if (isStu)
            {
                tempColor = studentLineColor;
            }
            else
            {
                tempColor = teacherLineColor;
            }
            for (int i = 0; i < maskGoList.Count; i++)
            {
                maskGoList[i].GetComponent<LineRenderer>().endColor = tempColor;
                maskGoList[i].GetComponent<LineRenderer>().startColor = tempColor;
            }
       
            
        }
        public void ShowRight(GameObject id)
        {
            PlaySound("mofalv1_dianjipolie_zhengque");
            // Disabling the collider stops a solved slot from being clicked again, until
            // RightLetterIsDown re-enables it.
            id.GetComponent<Collider>().enabled = false;
            
            id.GetComponentInChildren<SpriteRenderer>().DOFade(0, 1.2f).SetEase(curve);
            id.transform.DOScale(0.3f, 1.2f).SetEase(curve);
            // The current TimeScale is saved and forced to 1 so the feedback plays at normal
            // speed, then restored when the animation completes.
            float times=id.GetComponent<SkeletonAnimation>().state.TimeScale;
            
            id.GetComponent<SkeletonAnimation>().state.TimeScale = 1f;
            
            id.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "ZHENGQUE", false).Complete += entry =>
            {
                id.GetComponent<SkeletonAnimation>().state.TimeScale = times;
            };
        }

        public void ShowWrong(GameObject id)
        {
            PlaySound("mofalv1_dianjihuangdong_cuowu");
            
            float times=id.GetComponent<SkeletonAnimation>().state.TimeScale;
            
            id.GetComponent<SkeletonAnimation>().state.TimeScale = 1f;
            
            id.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "CUOWU", false).Complete += (entry) =>
            {
                id.GetComponent<SkeletonAnimation>().state.TimeScale = times;
                // Unlike ShowRight, the slot keeps its collider and returns to its looping stand
                // animation, so it can be picked again.
                id.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "stand", true);
            };
        }
        
        /// <summary>
        /// Recolours whichever letter object the last WriteUp or WriteDown call activated, then
        /// switches all stroke lines to the student colour.
        /// </summary>
        public void StudentWrite()
        {
            curreLetterGO.GetComponent<SpriteRenderer>().color = studentBgColor;
            curreLetterGO.transform.GetChild(0).GetComponent<SpriteRenderer>().color = studentLineBgColor;
            
            
            SetTeacherWriteLineColor(true);
        }
        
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
            BeforeWrite(jianTou1);
            SetTeacherWriteLineColor();
            Debug.Log("自动画ing...");
             StartCoroutine(ShowAutoLetter(maskGoTempList));
        }
        
        /// <summary>
        /// The sprites come from the resource reader's first pass. MoveBg shifts the scene further
        /// each time it is called.
        /// </summary>
        public void SpeakWord()
        {
            wordPic.sprite = resPhase.resItem.wordPic;
            wordNamePic.sprite = resPhase.resItem.wordNamePic;
            MoveBg();
        }
    }
}
