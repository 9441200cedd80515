/*
 * Runs the bubble-clicking phase. It reads a list of level types from config, and for each level
 * waits 2.5 seconds, then launches one, two or ten word bubbles from the left and right launcher
 * animations. Clicking a bubble pops it and counts down the bubbles left in the current level.
 * When that count reaches zero the next level starts, and after the last level the game-over
 * sequence runs. mCurreStep, the two counters and currGameLevelNum are shared between the level
 * coroutine and the click handler, and Update must poll the mouse inputer each frame for clicks to
 * arrive.
 */
using DG.Tweening;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Components.TenonGameFacade.ClickBubble
{
    public class ClickBubblePhase : GamePhase
    {
        public SkeletonAnimation spineAniLeft;
        public SkeletonAnimation spineAniRight;

        public GameObject bubblePrefab;
        public Transform bubbleListParent;

        public Transform leftStartPoint;
        public Transform leftEndPoint;
        public Transform rightStartPoint;
        public Transform rightEndPoint;

        /// <summary>
        /// Clicks still needed to finish a type-2 or type-3 level; each counter is reset to its
        /// full count when it reaches zero.
        /// </summary>
        int mStep_2_Num = 2;
        int mStep_3_Num = 10;
        /// <summary>
        /// Type of the level now on screen, which picks the counting rule in OnClickBubble; 0 means
        /// none, so clicks pop bubbles without advancing.
        /// </summary>
        int mCurreStep = 0;

        /// <summary>
        /// Scales the launch force: with 2 and offsets of 100, a left launch pushes with (300, 300,
        /// 0).
        /// </summary>
        public float forceRadio = 2f;
        MouseInputer mouseInputer;

        public LayerMask layerMask;

        int wordID;

        public Game_3_res gameRes;
        List<int> levelIDs;
        int curreGameLevelAllNums;
        /// <summary>
        /// Index of the next level to start; StartStep4Times advances it after spawning, and
        /// StarNextLevel compares it with the total.
        /// </summary>
        int currGameLevelNum;

        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            base.OnPhaseStart(param);
            WaterWaveEffect.Instance.isWaterWave = true;
            Debug.Log("点击泡泡游戏开始了！");

            Singletons<GameObjectPoolManager>.Instance.SetPoolMax(Consts.POOL_ASSET_CLICK_BUBBLES, 10);

            mouseInputer = Singletons<MouseInputer>.Instance;
            mouseInputer.Init(true,5f, layerMask);
            // Clicks on an object go to OnClickBubble; clicks that hit nothing start a water wave
            // at the screen position.
            mouseInputer.onClickObjDown += OnClickBubble;

            mouseInputer.onClickNoneDown += delegate(InputData arg0)
            {
                WaterWaveEffect.Instance.StartWaterWave(arg0.screenPosition, null, WaterWaveType.Point);
            };

            // The levels value is a semicolon-separated list of level types, e.g. "1;2;3" becomes
            // [1, 2, 3]; int.Parse throws on any entry that is not a whole number, including an
            // empty one.
            string gameLevelStr = Foundation.GetConfValueByName("game3_config", "1", "levels").Value;

            string[] levels = gameLevelStr.Split(';');

            levelIDs = new List<int>();

            for (int i = 0; i < levels.Length; i++)
            {
                levelIDs.Add(int.Parse(levels[i]));
            }

            curreGameLevelAllNums = levelIDs.Count;
            currGameLevelNum = 0;

            // wordID is 1-based: it is used as wordID - 1 to index gameRes.wordList.
            wordID = Foundation.curPlayWordTrueIdList.Keys[0];


            // The first level is started directly; later ones go through StarNextLevel.
            int curreGameLevel = levelIDs[currGameLevelNum];
            StartCoroutine(StartStep4Times(curreGameLevel));

        }

        /// <summary>
        /// Plays a launcher idle animation on a random side (which itself plays only 30% of the
        /// time), waits 2.5 seconds, then spawns the level of type v. Types other than 1 to 3 spawn
        /// nothing and leave mCurreStep unchanged. The index moves on only after the wait, so a
        /// level started at index 0 leaves currGameLevelNum at 1.
        /// </summary>
        IEnumerator StartStep4Times(int v)
        {
            if (Random.Range(0,2) == 0)
            {
                JoyLeft();
            }
            else
            {
                JoyRight();
            }
            
            yield return new WaitForSeconds(2.5f);

            switch (v)
            {
                case 1:
                    Step_1();
                    break;
                case 2:
                    Step_2();
                    break;
                case 3:
                    Step_3();
                    break;
            }
           
            currGameLevelNum++;
        }

        private void OnClickBubble(InputData arg0)
        {
            // Every click pops the bubble whatever the level; its collider is then disabled so it
            // drops out of physics contacts while it fades.
            Foundation.PlayGameAudio("game_01_ball_explore");
            arg0.target.GetComponent<BubbleBody>().PlayBaozhaAni();
            arg0.target.GetComponent<Collider>().enabled = false;

            // Example for a type-2 level: the first pop sets the counter to 1, the second sets it
            // to 0, which restores it to 2 and starts the next level.
            switch (mCurreStep)
            {
                case 1:
                    StarNextLevel();

                    break;
                case 2:
                    mStep_2_Num--;
                    if (mStep_2_Num == 0)
                    {
                        mStep_2_Num = 2;
                        StarNextLevel();
                    }
                    break;
                case 3:
                    mStep_3_Num--;
                    if (mStep_3_Num == 0)
                    {
                        mStep_3_Num = 10;
                        StarNextLevel();
                    }
                    break;
                default:
                    break;
            }

        }

        void StarNextLevel()
        {
            // With levels [1, 2], once both have spawned the index is 2, equal to the total, so
            // completing the second level ends the game instead of reading past the list.
            if (currGameLevelNum == curreGameLevelAllNums)
            {
                GameOver();
                return;
            }
            int curreGameLevel = levelIDs[currGameLevelNum];

            StartCoroutine(StartStep4Times(curreGameLevel));
        }

        private void GameOver()
        {
            Debug.Log("#######游戏结束#######");

            // ResetGame runs at once and drops the click handler, while the coroutine shows the
            // success sequence three seconds later.
            StartCoroutine(ShowGameOver());
            ResetGame();
        }

        IEnumerator ShowGameOver()
        {
            yield return new WaitForSeconds(3);
            Foundation.CommitGameUsedTime(true);
            Foundation.IsCheckMistake = false;
            Foundation.PlaySuccessAnim();
        }


        private void ResetGame()
        {
            mCurreStep = 0;
            mStep_2_Num = 2;
            mStep_3_Num = 10;
            // Removing the handler stops later clicks from popping bubbles or advancing levels.
            mouseInputer.onClickObjDown -= OnClickBubble;
        }

        /// <summary>
        /// 最后一关，左右两边间隔发射泡泡
        /// </summary>
        private void Step_3()
        {
            Debug.Log("第三关");
            mCurreStep = 3;

            // Left bubbles leave at 0, 2, 4, 6 and 8 seconds with items 0 to 4, right bubbles at
            // 1, 3, 5, 7 and 9 seconds with items 4 to 0; with forceRadio 2 the first pair pushes
            // with (210, 290) and (-210, 290).
            float[] stepX = new float[5] { 10, 30, 50, 70, 90 };
            float[] stepY = new float[5] { 90, 80, 70, 60, 50 };

            for (int i = 0; i < 5; i++)
            {
                // Needs five items per word, the count GameSourceReader_Game_3 builds.
                Game3ResItemWord resItem = gameRes.wordList[wordID-1].wordItemList[i];
                StartCoroutine(CreatBubbleLeft(i*2, stepX[i], stepY[i],resItem));           
            }

            for (int i = 0; i < 5; i++)
            {
                Game3ResItemWord resItem = gameRes.wordList[wordID - 1].wordItemList[4 - i];
                StartCoroutine(CreatBubbleRight(i * 2 + 1, stepX[i], stepY[i],resItem));
            }
        }


        IEnumerator CreatBubbleRight(float v, float x, float y, Game3ResItemWord resItem)
        {
            yield return new WaitForSeconds(v);
            BubbleFormRight(x, y,resItem);
        }

        IEnumerator CreatBubbleLeft(float i, float x, float y, Game3ResItemWord resItem)
        {
            yield return new WaitForSeconds(i);
            BubbleFormLeft(x, y, resItem);
        }

        /// <summary>
        /// 给出两个泡泡
        /// </summary>
        private void Step_2()
        {
            Debug.Log("第二关");
            mCurreStep = 2;
            
                // Item 1 launches at once from a random side, and item 2 launches from the other
                // side half a second later.
                Game3ResItemWord resItem = gameRes.wordList[wordID-1].wordItemList[1];
                if (Random.Range(0, 2) == 0)
                {
                    BubbleFormLeft(100f, 100f, resItem);
                    int id = 2;
                    Game3ResItemWord resItem2 = gameRes.wordList[wordID-1].wordItemList[id];
                    StartCoroutine(CreatRightBubbleSingle(resItem2));
                }
                else
                {
                    BubbleFormRight(100f, 100f, resItem);
                    int id = 2;
                    Game3ResItemWord resItem2 = gameRes.wordList[wordID-1].wordItemList[id];
                    StartCoroutine(CreatLeftBubbleSingle(resItem2));
                }                      
        }

        IEnumerator CreatRightBubbleSingle(Game3ResItemWord resItem)
        {
            yield return new WaitForSeconds(0.5f);
            BubbleFormRight(100f, 100f, resItem);
        }

        IEnumerator CreatLeftBubbleSingle(Game3ResItemWord resItem)
        {
            yield return new WaitForSeconds(0.5f);
            BubbleFormLeft(100f, 100f, resItem);
        }

        void BubbleFormRight(float x,float y, Game3ResItemWord resItem)
        {
            // Each launch plays the one-shot animation and returns to the looping one when it
            // completes; the bubble itself appears 0.3 seconds later in BubbleFormRight2.
            spineAniRight.state.SetAnimation(0, "hailuo11-fashe1",false).Complete+= delegate 
            {
                spineAniRight.state.SetAnimation(0, "hailuo11-daiji", true);
            };
            StartCoroutine(BubbleFormRight2(x,y,resItem));
        }

        void BubbleFormLeft(float x,float y, Game3ResItemWord resItem)
        {
            spineAniLeft.state.SetAnimation(0, "hailuo2-fashe", false).Complete += delegate
            {
                spineAniLeft.state.SetAnimation(0, "hailuo2-daiji", true);
            };
            StartCoroutine(BubbleFormLeft2(x,y, resItem));
        }

        IEnumerator BubbleFormRight2(float x,float y, Game3ResItemWord resItem)
        {
            PlayFasheMusic();
            yield return new WaitForSeconds(0.3f);
            // The word sound name and sprite are set on every spawn, since the object comes from
            // the pool.
            GameObject ob = Singletons<GameObjectPoolManager>.Instance.FromPool(Consts.POOL_ASSET_CLICK_BUBBLES,ref bubblePrefab);
            ob.gameObject.transform.parent = bubbleListParent;
            ob.gameObject.transform.position = rightStartPoint.position;
            ob.GetComponent<BubbleBody>().wordSoundName = resItem.wordSound.name;
            Foundation.AddAudioClipToList(resItem.wordSound);
            ob.GetComponent<BubbleBody>().worldSprie.sprite = resItem.wordSprite;
            // Mirror of the left launch: the x offset pushes further left, e.g. x 10 gives (-210,
            // 290) with forceRadio 2.
            ob.GetComponent<Rigidbody>().AddForce(-100 * forceRadio - x, 100*forceRadio+y, 0);

            ob.transform.localScale = Vector3.zero;
            ob.transform.DOScale(0.8f, 1f);
        }

        IEnumerator BubbleFormLeft2(float x,float y, Game3ResItemWord resItem)
        {
            PlayFasheMusic();
            yield return new WaitForSeconds(0.3f);
            GameObject ob = Singletons<GameObjectPoolManager>.Instance.FromPool(Consts.POOL_ASSET_CLICK_BUBBLES, ref bubblePrefab);
            ob.gameObject.transform.parent = bubbleListParent;
            ob.gameObject.transform.position = leftStartPoint.position;
            ob.GetComponent<BubbleBody>().wordSoundName = resItem.wordSound.name;
            Foundation.AddAudioClipToList(resItem.wordSound);
            ob.GetComponent<BubbleBody>().worldSprie.sprite = resItem.wordSprite;
            // Pushes up and to the right; x and y are added to the base force of 100 * forceRadio.
            ob.GetComponent<Rigidbody>().AddForce(100* forceRadio + x, 100 * forceRadio + y, 0);

            ob.transform.localScale = Vector3.zero;
            ob.transform.DOScale(0.8f, 1f);
        }

        void PlayFasheMusic()
        {
            Foundation.PlayGameAudio("game_02_ball_fire");
        }

        /// <summary>
        /// 给第一个泡泡
        /// </summary>
        private void Step_1()
        {
            Debug.Log("第一关");
            mCurreStep = 1;
            // The single bubble uses item 0 and a random launcher.
            Game3ResItemWord resItem = gameRes.wordList[wordID-1].wordItemList[0];
            if (Random.Range(0, 2) == 0)
            {       
                BubbleFormLeft(100, 100,resItem);
            }
            else
            {
                BubbleFormRight(100, 100,resItem);
            }
        }


        void JoyLeft()
        {
            // Random.Range(0, 10) gives 0 to 9, so seven values in ten skip the idle animation and
            // it plays 30% of the time.
            if (Random.Range(0,10)<7)
            {
                return;
            }
            spineAniLeft.state.SetAnimation(0, "hailuo2-xiuxian",false).Complete += delegate
             {
                 spineAniLeft.state.SetAnimation(0, "hailuo2-daiji",true);

             };
        }

        void JoyRight()
        {
            if (Random.Range(0, 10) < 7)
            {
                return;
            }
            spineAniRight.state.SetAnimation(0, "hailuo11-xiuxian",false).Complete += delegate 
            {
                spineAniRight.state.SetAnimation(0, "hailuo11-daiji",true);
            };
        }

        private void Update()
        {
            // mouseInputer stays null until OnPhaseStart, so no input is checked before the phase
            // starts.
            if (mouseInputer!=null)
            {
                mouseInputer.CheckInteracting();
            }
        }


        private void OnDestroy()
        {
            if (mouseInputer != null)
            {
                mouseInputer.onClickObjDown -= OnClickBubble;
            }

            spineAniLeft = null;
            spineAniRight = null;
            bubblePrefab = null;
            bubbleListParent = null;
            leftStartPoint = null;
            leftEndPoint = null;
            rightStartPoint = null;
            rightEndPoint = null;

            mCurreStep = 0;
            mStep_2_Num = 0;
            mStep_3_Num = 0;
            mouseInputer = null;


            forceRadio = 0;
            wordID = 0;

            gameRes = null;
            levelIDs = null;
            curreGameLevelAllNums = 0;
            currGameLevelNum = 0;
        }
    }
}
