/*
 * Runs a letter-matching game of three rounds. In each round a character shows a letter in a
 * speech bubble, and the player must click the bottle that carries the same letter in the other
 * case. RefreshRes builds each round from ResPhase.DrinkMilkResList, where entry 0 is the correct
 * letter, and then FishSpeak plays the prompt. OnClickGo receives clicks from the MouseInputer and
 * routes them by MilkInfo.ID. A correct pick runs a chain of tweens and Spine completion callbacks
 * from StartDrink to NextStep, which starts the next round or ends the game. Update drives input
 * polling, a click cooldown and an idle hint that flashes the bottles.
 */
using DG.Tweening;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Managers;
using Jalnera.Game;
using Spine;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Components.TenonGameFacade.DrinkMilk
{
    public class DrinkMilkPhase : GamePhase
    {
        //可交互的层
        public LayerMask layerMask;
        //交互管理器
        private MouseInputer mouseInputer;

        /// <summary>
        /// Cleared by every click that reaches OnClickGo and set again by Update after clickTime
        /// seconds, so clicks closer together than 1.5 s are ignored.
        /// </summary>
        private bool _canClick;

        public DrinkMilkResPhase ResPhase;

        public List<MilkInfo> MilkInfoList;

        private string _rightWordSound;
        /// <summary>
        /// The number (1 to 3) of the bottle holding the correct letter; it is compared with the
        /// clicked MilkInfo.ID and also picks the character's skin.
        /// </summary>
        private int _gameRightID;
        /// <summary>
        /// Acts as the answer gate: it is true only while the player may pick a bottle, and false
        /// while the prompt animation or the drinking sequence is playing.
        /// </summary>
        private bool _isInitRes;
        /// <summary>
        /// Rounds still to play: set to 3 at start and decremented in NextStep, which ends the game
        /// when it reaches 0.
        /// </summary>
        private int _gameLoopTime = 0;

        /// <summary>
        /// Turns on the idle timer in Update; it is set when a round is ready and cleared in
        /// GameOver.
        /// </summary>
        private bool _checkClickTime;

        public GameObject Fish;
        public SpriteRenderer PaopaoPic;

        public GameObject MilkList;
        public GameObject Milk_1;
        public GameObject Milk_2;
        public GameObject Milk_3;

        public Sprite noSprite;
        public Sprite RightSprite;

        public SpriteRenderer MilkPic2;//倒出去的图片

        public GameObject OtherPos;

        /// <summary>
        /// The chosen bottle's position, saved by CatchMilk before the bottle is moved to OtherPos
        /// and restored by ReMilk.
        /// </summary>
        private Vector3 _oldPos;

        private float startTime;
        private float checkStartTime;
        /// <summary>
        /// Cooldown in seconds before clicks are accepted again after any click.
        /// </summary>
        private float clickTime = 1.5f;

        /// <summary>
        /// Seconds without a left mouse press before the bottles flash as a hint.
        /// </summary>
        private float checkEndTime = 15f;

        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            Debug.Log("喝牛奶游戏开始啦！");
            mouseInputer = Jalnera.Framework.Tools.Singletons<MouseInputer>.Instance;
            // Clicks on objects in layerMask arrive through onClickObjDown, and Update calls
            // CheckInteracting each frame to poll for them.
            mouseInputer.Init(true, 5, layerMask);
            mouseInputer.onClickObjDown += OnClickGo;//注册点击事件
            _gameLoopTime = 3;
            // The first round is built with no delay; later rounds pass 0.2 s so the bottle row
            // can slide out first.
            StartCoroutine(RefreshRes(0f));
        }

        /// <summary>
        /// 加载字母资源
        /// </summary>
        private IEnumerator RefreshRes(float time)
        {
            //等待一段时间再加载，模拟游戏中资源瞬间替换
            yield return new WaitForSeconds(time);

            // Remembers the case of the prompt letter so the correct bottle can be given the
            // opposite case.
            bool isUp = false;
            List<AudioClip> tipSoundList = new List<AudioClip>();

            //随机设置字母的大小写
            if (Random.Range(0, 2) == 0)
            {
                isUp = true;
                PaopaoPic.sprite = ResPhase.DrinkMilkResList[0].UpWordSprite;//显示资源大写字母图
            }
            else
            {
                isUp = false;
                PaopaoPic.sprite = ResPhase.DrinkMilkResList[0].DonwWordSprite;//显示资源小写字母图
            }

            // Kept so RestPaopao can put the prompt letter back after a wrong answer swaps in
            // noSprite.
            RightSprite = PaopaoPic.sprite;//正确的图片    

            _rightWordSound = ResPhase.DrinkMilkResList[0].wordSound.name;//正确的字母语音
            tipSoundList.Add(ResPhase.DrinkMilkResList[0].wordSound);//添加到提示列表中

            // The int overload of Random.Range excludes its maximum, so the correct bottle is 1, 2
            // or 3.
            int angle = Random.Range(1, 4);
            _gameRightID = angle;//正确的牛奶瓶

            // The skin follows the correct bottle number, so each number always pairs with the
            // same skin.
            switch (_gameRightID)
            {
                case 1:
                    Fish.GetComponent<SkeletonAnimation>().skeleton.SetSkin("bai");
                    break;
                case 2:
                    Fish.GetComponent<SkeletonAnimation>().skeleton.SetSkin("hong");
                    break;
                case 3:
                    Fish.GetComponent<SkeletonAnimation>().skeleton.SetSkin("huang");
                    break;
            }

            // The correct letter goes into MilkInfoList[angle - 1], so element i must be the
            // bottle whose MilkInfo.ID is i + 1 for clicks to match; for example, angle 2 puts it
            // in element 1, the bottle with ID 2.
            int rightIndex = angle - 1;//正确的牛奶瓶ID
            // Pool of distractor indexes, which leaves out 0 (the correct letter); each pick is
            // removed so that no two wrong bottles show the same letter, which needs at least two
            // other letters for three bottles.
            List<int> otherWordIndexList = new List<int>();
            for (int i = 1; i < ResPhase.DrinkMilkResList.Count; i++)
            {
                otherWordIndexList.Add(i);
            }
            for (int i = 0; i < MilkInfoList.Count; i++)
            {
                if (i == rightIndex)
                {
                    MilkInfoList[i].WordSoundName = ResPhase.DrinkMilkResList[0].wordSound.name;
                    //正确的瓶子
                    if (isUp)
                    {
                        // The prompt is upper case, so the matching bottle shows lower case; the
                        // else branch covers the reverse.
                        MilkInfoList[i].WordPic.sprite = ResPhase.DrinkMilkResList[0].DonwWordSprite;
                    }
                    else
                    {
                        MilkInfoList[i].WordPic.sprite = ResPhase.DrinkMilkResList[0].UpWordSprite;
                    }
                }
                else
                {
                    //随机抽取其他字母
                    int randIndex = Random.Range(0, otherWordIndexList.Count);
                    int otherIndex = otherWordIndexList[randIndex];
                    otherWordIndexList.Remove(otherIndex);

                    //随机设置大写或小写
                    if (Random.Range(0, 2) == 0)
                    {

                        MilkInfoList[i].WordPic.sprite = ResPhase.DrinkMilkResList[otherIndex].UpWordSprite;//显示资源大写字母图
                    }
                    else
                    {
                        MilkInfoList[i].WordPic.sprite = ResPhase.DrinkMilkResList[otherIndex].DonwWordSprite;//显示资源小写字母图
                    }

                    MilkInfoList[i].WordSoundName = ResPhase.DrinkMilkResList[otherIndex].wordSound.name;
                    tipSoundList.Add(ResPhase.DrinkMilkResList[otherIndex].wordSound);//添加到提示列表中
                }
            }

            // Hands the prompt sound and every distractor sound of this round to Foundation.
            Foundation.AddAudioClipToList(tipSoundList);//把游戏资源加到通用字母列表中

            // Opens clicks, the answer gate and the idle timer together once all bottles are
            // filled.
            _canClick = true;
            _isInitRes = true; //资源初始化完毕
            _checkClickTime = true;
            // PlayTipSound clears _isInitRes again straight away, so answers stay blocked until
            // the speech animation completes.
            StartCoroutine(PlayTipSound());
        }

        /// <summary>
        /// 提示语音播放
        /// </summary>
        /// <returns></returns>
        private IEnumerator PlayTipSound()
        {
            _isInitRes = false;

            yield return new WaitForSeconds(0.5f);
            FishSpeak();
        }

        /// <summary>
        /// 鳄鱼说话
        /// </summary>
        private void FishSpeak()
        {
            // The bubble and the letter sound start 0.6 s in, while the "shuo" animation is
            // playing.
            StartCoroutine(ShowPaoPaoPic());//显示提示气泡
            // When the talk animation completes, the bubble is hidden, the idle loop resumes and
            // answers are enabled again.
            Fish.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "shuo", false).Complete += delegate (TrackEntry entry)
            {
                PaopaoPic.gameObject.SetActive(false);//隐藏提示气泡
                Fish.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "stand", true);
                _isInitRes = true; //资源初始化完毕
                return;
            };
        }

        private IEnumerator ShowPaoPaoPic()
        {
            yield return new WaitForSeconds(0.6f);
            PaopaoPic.gameObject.SetActive(true);//显示提示气泡
            PlaySound(_rightWordSound);//播放语音
        }

        /// <summary>
        /// 点击三个瓶子
        /// </summary>
        /// <param name="arg0"></param>
        private void OnClickGo(InputData arg0)
        {
            if (!_canClick)
            {
                return;
            }
            // The cooldown is used up before the answer gate is checked, so a click made during
            // the prompt also delays the next accepted click.
            _canClick = false;
            if (_isInitRes == false)
                return;

            // Every object on the clickable layer needs a MilkInfo: ID -1 marks the character, 0
            // the hint, and 1 to 3 the bottles.
            MilkInfo curMilkInfo = arg0.target.GetComponent<MilkInfo>();
            if(curMilkInfo.ID == -1)
            {
                Debug.Log("点击鳄鱼啦！");
                // Blocks answers until FishSpeak's animation completes.
                _isInitRes = false;
                FishSpeak();
            }
            else if (curMilkInfo.ID == 0)
            {
                Debug.Log("点击提示啦！");
                PlaySound(_rightWordSound);//播放提示语音
            }
            else
            {
                Debug.Log("点击瓶子  " + curMilkInfo.ID);
                if(curMilkInfo.ID == _gameRightID)
                {
                    Debug.Log("正确！");
                    PlaySound("game_0_cards_ringht");//播放正确的音效
                    PlaySound(_rightWordSound);//播放语音
                    // Blocks further answers during the whole drinking sequence; NextStep keeps
                    // them blocked until the next round is built.
                    _isInitRes = false;
                    StartDrink(arg0.target.gameObject);
                    Foundation.DataCorrect++;//数据统计——正确次数
                }
                else
                {
                    Debug.Log("错误！");
                    PlaySound(curMilkInfo.WordSoundName);//播放语音
                    PlaySound("game_0_cards_wrong"); //播放错误的音效
                    // A wrong pick only shows feedback; the round goes on with the same correct
                    // bottle.
                    ShowPaopaoWrong();
                    Foundation.DataMistake++;//数据统计——错误次数
                }
            }
        }

        /// <summary>
        /// 开始喝奶
        /// </summary>
        private void StartDrink(GameObject targetGameObject)
        {
            // Captured so the character can walk back here after drinking.
            Vector3 oldPos = Fish.transform.position;
            GameObject bottle = targetGameObject;
            // With SetSpeedBased the 5 is a speed in units per second, not a duration; the target
            // is 2.2 units to the right of the bottle at the character's own height.
            Fish.transform.DOMove(new Vector3(bottle.transform.position.x + 2.2f, Fish.transform.position.y, Fish.transform.position.z), 5).SetSpeedBased().onComplete = delegate ()
            {
                //显示瓶子内的图片
                StartCoroutine(ShowPic2(bottle));
                

                //隐藏瓶子
                StartCoroutine(CatchMilk(bottle));

                // From here each animation starts the next when it completes: "na", "heshui",
                // "fangxia", then "stand" and the walk back, which starts NextStep.
                Fish.GetComponent<SkeletonAnimation>().state.ClearTrack(0);
                Fish.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "na", false).Complete += delegate (TrackEntry entry)
                {
                    bottle.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "pingzi2", false);
                    PlaySound("new_game_drink_heart_bg");
                    PlaySound("new_game_drink_drink");
                    // The drink loops are scheduled on their own timeline while "heshui" plays.
                    StartCoroutine(PlayDrinkSound2());
                    Fish.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "heshui", false).Complete += delegate (TrackEntry entry2)
                    {
                        //还原瓶子
                        StartCoroutine(ReMilk(bottle));
                        // ReMilk runs 0.2 s after "heshui" completes, putting the bottle back
                        // while "fangxia" plays.
                        Fish.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "fangxia", false).Complete += delegate (TrackEntry trackEntry)
                        {
                            Fish.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "stand", true);
                            Fish.transform.DOMove(oldPos, 5).SetSpeedBased().onComplete = delegate ()
                            {
                                StartCoroutine(NextStep());
                            };
                        };
                    };
                };
            };
        }

        /// <summary>
        /// Counted from the start of drinking: it stops the drink sound at 1 s, restarts it at 1.5
        /// s and plays the second drink sound at 3 s.
        /// </summary>
        private IEnumerator PlayDrinkSound2()
        {
            yield return new WaitForSeconds(1f);
            StopSound("new_game_drink_drink");
            yield return new WaitForSeconds(0.5f);
            PlaySound("new_game_drink_drink");
            yield return new WaitForSeconds(1.5f);
            PlaySound("new_game_drink_drink2");
        }

        /// <summary>
        /// Waits the same 0.41 s as ShowPic2, so the bottle leaves at the same moment that MilkPic2
        /// appears with its letter.
        /// </summary>
        private IEnumerator CatchMilk(GameObject bottle)
        {
            yield return new WaitForSeconds(0.41f);
            _oldPos = bottle.transform.position;
            bottle.transform.position = OtherPos.transform.position;
        }

        /// <summary>
        /// 显示咕噜咕噜流水的图片
        /// </summary>
        /// <param name="bottle"></param>
        /// <returns></returns>
        private IEnumerator ShowPic2(GameObject bottle)
        {
            yield return new WaitForSeconds(0.41f);
            // Shows the chosen bottle's letter, read from its MilkInfo, in MilkPic2.
            MilkPic2.sprite = bottle.GetComponent<MilkInfo>().WordPic.sprite;
            MilkPic2.gameObject.SetActive(true);
        }

        private IEnumerator ReMilk(GameObject bottle)
        {
            yield return new WaitForSeconds(0.2f);
            MilkPic2.gameObject.SetActive(false);
            bottle.transform.position = _oldPos;
        }

        /// <summary>
        /// Clears the gate here as well and waits 2 s before counting the round.
        /// </summary>
        private IEnumerator NextStep()
        {
            _isInitRes = false;
            yield return new WaitForSeconds(2.0f);
            // With 3 rounds the count runs 3, 2, 1, and the game ends after the third correct
            // answer.
            _gameLoopTime--;
            if (_gameLoopTime == 0)
            {
                StartCoroutine(GameOver());
            }
            else
            {
                RefreshMilk();
                // The 0.2 s delay matches the row's 0.2 s slide out, so new letters are set while
                // the row is away.
                StartCoroutine(RefreshRes(0.2f));
            }
        }

        /// <summary>
        /// Slides the bottle row 13 units to the right in 0.2 s, resets every bottle to "pingzi",
        /// jumps the row 13 units to the left of where it started and slides it back in over 0.2 s.
        /// </summary>
        private void RefreshMilk()
        {
            GameObject go = MilkList;
            Vector3 pos = go.transform.position;
            Vector3 posL = new Vector3(go.gameObject.transform.position.x - 13f, go.gameObject.transform.position.y, go.gameObject.transform.position.z);
            Vector3 posR = new Vector3(go.gameObject.transform.position.x + 13f, go.gameObject.transform.position.y, go.gameObject.transform.position.z);
            go.gameObject.transform.DOMove(posR, 0.2f).onComplete = delegate ()
            {
                Milk_1.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "pingzi", false);
                Milk_2.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "pingzi", false);
                Milk_3.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "pingzi", false);
                go.gameObject.transform.position = posL;
                go.gameObject.transform.DOMove(pos, 0.2f);
            };
        }

        /// <summary>
        /// 游戏结束
        /// </summary>
        private IEnumerator GameOver()
        {
            // Stops the idle hint before the 2 s wait so the bottles do not flash during the
            // ending.
            _checkClickTime = false;
            yield return new WaitForSeconds(2f);
            Debug.Log("######## 游戏结束！########");
            Foundation.CommitGameUsedTime(true);//统计用时
            Foundation.IsCheckMistake = false;
            Foundation.PlaySuccessAnim();
        }

        /// <summary>
        /// 闪烁——显示不开心气泡
        /// </summary>
        private void ShowPaopaoWrong()
        {
            // At 0.8 s the bubble shows noSprite at scale 0.2 with a sound, and at 1.55 s it is
            // restored to scale 0.4 with RightSprite and hidden.
            StartCoroutine(ShowNoPic());
            StartCoroutine(RestPaopao());
            // Clearing track 0 first lets "bukaixin" replace whatever animation is playing.
            Fish.GetComponent<SkeletonAnimation>().state.ClearTrack(0);
            Fish.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "bukaixin", false).Complete += delegate (TrackEntry entry)
            {
                Fish.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "stand", true);
            };
        }

        private IEnumerator RestPaopao()
        {
            yield return new WaitForSeconds(1.55f);
            PaopaoPic.transform.localScale = new Vector3(0.4f,0.4f,0.4f);
            PaopaoPic.sprite = RightSprite;
            PaopaoPic.gameObject.SetActive(false);
        }

        private IEnumerator ShowNoPic()
        {
            yield return new WaitForSeconds(0.8f);
            PaopaoPic.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
            PlaySound("new_game_drink_no");
            PaopaoPic.sprite = noSprite;
            PaopaoPic.gameObject.SetActive(true);
        }

        /// <summary>
        /// 播放音频
        /// </summary>
        /// <param name="wordSoundName"></param>
        private static void PlaySound(string wordSoundName)
        {
            // Posts a "PlayAudio" request with the clip name through the "SoundNotice" channel;
            // StopSound posts "StopAudio" the same way.
            MethodParmsExtensions.VarEnd<ISoundNotice>(MethodParmsExtensions.Var<string>("PlayAudio", wordSoundName), "SoundNotice", null, false);
        }

        private void Update()
        {
            if (mouseInputer != null)
            {
                // Polls for interactions every frame, which lets onClickObjDown fire.
                mouseInputer.CheckInteracting();
            }

            // Counts the cooldown only while clicks are blocked; startTime is reset to 0 so each
            // cooldown starts fresh.
            if (_canClick == false)
            {
                startTime += Time.deltaTime;
                if (startTime >= clickTime)
                {
                    startTime = 0;
                    _canClick = true;
                }
            }

            // Any left press resets the idle timer, even one that hits no bottle.
            if (Input.GetMouseButtonDown(0))
            {
                checkStartTime = 0;
            }

            if (_checkClickTime)
            {
                checkStartTime += Time.deltaTime;
                // After 15 s without a press the bottles flash, and the timer restarts, so the
                // hint repeats every 15 s while the player stays idle.
                if (checkStartTime >= checkEndTime)
                {
                    checkStartTime = 0;
                    ShowMilkFlash();
                }
            }
        }

        /// <summary>
        /// 提示瓶子发光
        /// </summary>
        private void ShowMilkFlash()
        {
            StartCoroutine(FlashBottle());
        }

        /// <summary>
        /// Flashes the bottles one after another at 1 s intervals, and each goes back to "pingzi"
        /// when its flash completes.
        /// </summary>
        private IEnumerator FlashBottle()
        {
            Milk_1.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "faguang", false).Complete += delegate (TrackEntry entry){
                Milk_1.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "pingzi", false);
            };

            yield return new WaitForSeconds(1f);

            Milk_2.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "faguang", false).Complete += delegate (TrackEntry entry) {
                Milk_2.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "pingzi", false);
            };

            yield return new WaitForSeconds(1f);

            Milk_3.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "faguang", false).Complete += delegate (TrackEntry entry) {
                Milk_3.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "pingzi", false);
            };
        }


        //销毁游戏对象时,同时移除各种管理器
        void OnDestroy()
        {
            // Unsubscribing keeps the singleton MouseInputer from calling OnClickGo on a destroyed
            // component.
            if (null != mouseInputer)
                mouseInputer.onClickObjDown -= OnClickGo;
            mouseInputer = null;

            _canClick = false;

            ResPhase = null;

            MilkInfoList = null;

            _rightWordSound = null;
            _gameRightID = 0;
            _isInitRes = false;
            _gameLoopTime = 0;

            _checkClickTime = false;

        Fish = null;
        PaopaoPic = null;

        MilkList = null;
        Milk_1 = null;
        Milk_2 = null;
        Milk_3 = null;

        noSprite = null;
        RightSprite = null;

        MilkPic2 = null;

        OtherPos = null;

        _oldPos = Vector3.zero;
    }

    //停止声音
    private void StopSound(string value)
        {
            // Posts a "StopAudio" request for the named clip on the same channel that PlaySound
            // uses.
            MethodParmsExtensions.VarEnd<ISoundNotice>(MethodParmsExtensions.Var<string>("StopAudio", value), "SoundNotice", null, false);
        }
    }
}
