/*
 * Runs a three-round word-matching game. OnPhaseStart subscribes OnClickGo to the shared
 * MouseInputer, caches start positions and calls RefreshRes. RefreshRes fills the three buttons
 * with one correct word and two distractors from ResPhase.CatchToyResList, then slides
 * TransferList 19 units left. Clicks are ignored until that slide ends and sets _isInitRes. A
 * correct click clears the flag and starts a chain of DOTween and Spine completion callbacks that
 * carries the current round's ball to Dong, drops it under physics, shows a star and calls
 * NextStep, which refreshes for the next round or ends the game after the third. A wrong click
 * plays feedback and counts a mistake.
 */
using DG.Tweening;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using Spine.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Components.TenonGameFacade.CatchToy
{ 
    public class CatchToyPhase : GamePhase
    {
        public LayerMask layerMask;
        private MouseInputer mouseInputer;
        /// <summary>
        /// Source of CatchToyResList, whose entry 0 must be the current word, because RefreshRes
        /// always uses index 0 as the answer and indices 1 and up as distractors.
        /// </summary>
        public CatchToyResPhase ResPhase;

        public GameObject Ball_1;
        public GameObject Ball_2;
        public GameObject Ball_3;
        public GameObject Btn_1;
        public GameObject Btn_2;
        public GameObject Btn_3;
        public GameObject TransferList;
        public GameObject Zhuazi;
        /// <summary>
        /// Zhuazi's start position, captured once in OnPhaseStart; each correct-answer sequence
        /// returns Zhuazi here.
        /// </summary>
        private Vector3 zhuaziPos;
        public GameObject Dong;
        /// <summary>
        /// Filled from Btn_1..Btn_3 in OnPhaseStart; RefreshRes compares each entry's ID with a
        /// random correct ID from 1 to 3, so these IDs are expected to be 1, 2 and 3.
        /// </summary>
        List<CatchInfo> BtnList = new List<CatchInfo>();

        public GameObject Star_1;
        public GameObject Star_2;
        public GameObject Star_3;
        /// <summary>
        /// Where the stars belong, saved before the originals are parked at OutPos; ShowStar places
        /// clones here.
        /// </summary>
        private Vector3 Star_1_pos;
        private Vector3 Star_2_pos;
        private Vector3 Star_3_pos;
        public GameObject InPos;
        public GameObject OutPos;
        /// <summary>
        /// Name of entry 0's wordSound2 for the current round, replayed when the ball is picked up
        /// and released.
        /// </summary>
        private string _rightWordSound;
        /// <summary>
        /// Button ID, from 1 to 3, that holds this round's correct word.
        /// </summary>
        private int _gameRightID;
        /// <summary>
        /// Click gate: set when the TransferList slide completes, and cleared on a correct click so
        /// no click is handled during the catch sequence.
        /// </summary>
        private bool _isInitRes;
        /// <summary>
        /// Rounds left; starts at 3, and NextStep ends the game when it reaches 0.
        /// </summary>
        private int _gameLoopTime;

        /// <summary>
        /// Round number, incremented by RefreshRes; OnClickGo uses it to choose Ball_1, Ball_2 or
        /// Ball_3.
        /// </summary>
        private int ballID;

        public AnimationCurve starCurve;
        /// <summary>
        /// Number of stars shown so far; ShowStar acts only for 1 to 3.
        /// </summary>
        private int starNo;
        protected override void OnPhaseStart(Jalnera.Game.IGamePhaseParam param)
        {
            Debug.Log("抓娃娃游戏开始啦！");
            mouseInputer = Singletons<MouseInputer>.Instance;
            mouseInputer.Init(true, 5f, layerMask);
            // Removed again in OnDestroy; OnClickGo returns early until the first slide has
            // completed.
            mouseInputer.onClickObjDown += OnClickGo;
            BtnList.Add(Btn_1.GetComponent<CatchInfo>());
            BtnList.Add(Btn_2.GetComponent<CatchInfo>());
            BtnList.Add(Btn_3.GetComponent<CatchInfo>());
            zhuaziPos = Zhuazi.transform.position;
            Star_1_pos = Star_1.transform.position;
            Star_2_pos = Star_2.transform.position;
            Star_3_pos = Star_3.transform.position;
            // The originals stay parked at OutPos, and ShowStar shows clones at the saved
            // positions instead of moving these.
            Star_1.transform.position = OutPos.transform.position;
            Star_2.transform.position = OutPos.transform.position;
            Star_3.transform.position = OutPos.transform.position;
            _gameLoopTime = 3;
            RefreshRes();
        }

        /// <summary>
        /// Sets up one round. It advances ballID, gives all three balls entry 0's WordSprite2 and
        /// wordSound2, picks the correct button at random, gives the other buttons distinct
        /// distractors, registers every clip used with Foundation, then starts the slide that opens
        /// the click gate.
        /// </summary>
        private void RefreshRes()
        {
            List<AudioClip> audioList = new List<AudioClip>();
            // The first call makes ballID 1 and the third makes it 3.
            ballID += 1;
            Ball_1.GetComponent<CatchInfo>().WordPic.sprite = ResPhase.CatchToyResList[0].WordSprite2;
            Ball_1.GetComponent<CatchInfo>().WordSoundName = ResPhase.CatchToyResList[0].wordSound2.name;
            Ball_2.GetComponent<CatchInfo>().WordPic.sprite = ResPhase.CatchToyResList[0].WordSprite2;
            Ball_2.GetComponent<CatchInfo>().WordSoundName = ResPhase.CatchToyResList[0].wordSound2.name;
            Ball_3.GetComponent<CatchInfo>().WordPic.sprite = ResPhase.CatchToyResList[0].WordSprite2;
            Ball_3.GetComponent<CatchInfo>().WordSoundName = ResPhase.CatchToyResList[0].wordSound2.name;
            audioList.Add(ResPhase.CatchToyResList[0].wordSound2);
            // Random.Range with int arguments excludes the upper bound, so rightID is 1, 2 or 3.
            int rightID = Random.Range(1, 4);
            _gameRightID = rightID;
            _rightWordSound = ResPhase.CatchToyResList[0].wordSound2.name;
            // Candidate distractor indices 1..Count-1; index 0 is the answer and never a
            // distractor. For example Count 5 gives {1,2,3,4}. Two wrong buttons need two indices,
            // so the list needs at least three entries.
            List<int> randomList = new List<int>();
            for (int i = 1; i < ResPhase.CatchToyResList.Count; i++)
            {
                randomList.Add(i);
            }
            for (int i = 0; i < BtnList.Count; i++)
            {
                if (BtnList[i].ID == rightID)
                {
                    // Coin flip between the answer's UpWordSprite and DonwWordSprite.
                    if (Random.Range(0, 2) == 0)
                    {
                        BtnList[i].WordPic.sprite = ResPhase.CatchToyResList[0].UpWordSprite;
                    }
                    else
                    {
                        BtnList[i].WordPic.sprite = ResPhase.CatchToyResList[0].DonwWordSprite;
                    }
                    BtnList[i].WordSoundName = ResPhase.CatchToyResList[0].wordSound.name;
                    audioList.Add(ResPhase.CatchToyResList[0].wordSound);
                }
                else
                {
                    // Drawn without replacement: removing randomA keeps the two wrong buttons from
                    // showing the same word.
                    int randomNo = Random.Range(0, randomList.Count);
                    int randomA = randomList[randomNo];
                    randomList.Remove(randomA);
                    if (Random.Range(0, 2) == 0)
                    {
                        BtnList[i].WordPic.sprite = ResPhase.CatchToyResList[randomA].UpWordSprite;
                    }
                    else
                    {
                        BtnList[i].WordPic.sprite = ResPhase.CatchToyResList[randomA].DonwWordSprite;
                    }
                    BtnList[i].WordSoundName = ResPhase.CatchToyResList[randomA].wordSound.name;
                    audioList.Add(ResPhase.CatchToyResList[randomA].wordSound);
                }
            }
            // Hands Foundation every clip the round can play: wordSound2 plus each button's
            // wordSound.
            Foundation.AddAudioClipToList(audioList);
            MoveApple();
        }
        private void MoveApple()
        {
            PlaySound("new_game_AI_blackboard_move");
            // Moves 19 units left of the current position, so the shift adds up over rounds, e.g.
            // x 0 to -19, then -38.
            Vector3 endPos = new Vector3(TransferList.transform.position.x - 19f, TransferList.transform.position.y, TransferList.transform.position.z);            
            TransferList.transform.DOMove(endPos, 2f).onComplete = (() =>
            {
                // The only place clicks are enabled.
                _isInitRes = true;
            });
        }
        /// <summary>
        /// Handles a MouseInputer click. It reads the clicked CatchInfo, picks this round's ball
        /// from ballID and the button from the target's ID, and plays the clicked word. It then
        /// runs the catch sequence on a correct pick, or mistake feedback otherwise.
        /// </summary>
        private void OnClickGo(InputData arg0)
        {
            if (!_isInitRes)
            {
                return;
            }
            // The clicked object is expected to carry a CatchInfo, since its ID and sound name are
            // read below.
            CatchInfo target = arg0.target.GetComponent<CatchInfo>();
            GameObject Btn = null;
            GameObject Ball = null;
            // ballID equals the round number, so round 2 catches Ball_2.
            switch (ballID)
            {
                case 1:
                    Ball = Ball_1;
                    break;
                case 2:
                    Ball = Ball_2;
                    break;
                case 3:
                    Ball = Ball_3;
                    break;
            }
            // An ID outside 1 to 3 leaves Btn null.
            switch (target.ID)
            {
                case 1:
                    Btn = Btn_1;
                    break;
                case 2:
                    Btn = Btn_2;
                    break;
                case 3:
                    Btn = Btn_3;
                    break;
            }
            // Plays for every click that passes the gate, including objects with ID 0.
            PlaySound(target.WordSoundName);
            if (target.ID == _gameRightID)
            {
                PlaySound("game_0_cards_ringht", 1f);
                PlaySound("new_game_bit_button_click", 1f);
                // Blocks clicks until the next round's slide completes.
                _isInitRes = false;
                // The button plays "an", then "tanqi" once "an" completes.
                Btn.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "an", false).Complete += (entry) =>
                {
                    PlaySound("new_game_bit_button_release", 1f);
                    Btn.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "tanqi", false);
                };
                // The 1 s wait matches the SetDelay(1f) on the downward move below.
                StartCoroutine(PlayZhuaziXialuo());
                // Zhuazi drops 2 units over 1 s after a 1 s delay; each later step is chained on
                // the previous completion.
                Vector3 end = new Vector3(Zhuazi.transform.position.x, Zhuazi.transform.position.y - 2f, Zhuazi.transform.position.z);
                Zhuazi.transform.DOMove(end, 1f).SetDelay(1f).onComplete = delegate ()
                {
                    PlaySound("new_game_AI_blackboard_move");
                    Zhuazi.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "zhua2", false).Complete += delegate (Spine.TrackEntry entry)
                    {
                        StopSound("new_game_AI_blackboard_move");
                        PlaySound("new_game_bit_button_click", 1f);
                        PlaySound("new_game_AI_mic_move");
                        PlaySound(_rightWordSound);
                        // Parenting makes the ball follow Zhuazi's next moves.
                        Ball.transform.parent = Zhuazi.transform;
                        StopSound("new_game_AI_mic_move");

                        // The 0.5 s wait matches the delay on the return move.
                        StartCoroutine(PlayZhuaziXialuo2());
                        // Zhuazi first returns to its saved position, then moves horizontally to
                        // Dong's x at the same height.
                        Zhuazi.transform.DOMove(zhuaziPos, 1f).SetDelay(0.5f).onComplete = delegate ()
                        {
                            PlaySound("new_game_AI_blackboard_move");
                            Vector3 end1 = new Vector3(Dong.transform.position.x, Zhuazi.transform.position.y, Zhuazi.transform.position.z);
                            Zhuazi.transform.DOMove(end1, 1.5f).SetDelay(0f).onComplete = delegate ()
                            {
                                PlaySound("new_game_bit_button_click", 1f);
                                PlaySound(_rightWordSound);

                                // The release sound starts 0.3 s into "song3".
                                StartCoroutine(PlaySuiSound());
                                // After "song3" Zhuazi returns to its start, while the ball falls
                                // on its own.
                                Zhuazi.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "song3", false).Complete += delegate (Spine.TrackEntry trackEntry)
                                {
                                    PlaySound("new_game_AI_blackboard_move");
                                    Zhuazi.transform.DOMove(zhuaziPos, 2f);
                                };
                                // The ball, still a child of Zhuazi, falls 10 units over 1 s.
                                Vector3 end2 = new Vector3(Ball.transform.position.x, Ball.transform.position.y - 10f, Ball.transform.position.z);
                                Ball.transform.DOMove(end2, 1f).onComplete = (() =>
                                {

                                    StartCoroutine(PlayDropSound());
                                    ShowStar();
                                    // The ball is then placed 10 units above Dong and handed to
                                    // physics. Its collider becomes solid, gravity is on, and it
                                    // is reparented to this phase so Zhuazi no longer carries it.
                                    // Scale is 0.8, and sorting orders are 1 for the ball and 2
                                    // for its first child.
                                    Vector3 end3 = new Vector3(Dong.transform.position.x, Dong.transform.position.y + 10f, Dong.transform.position.z);
                                    Ball.GetComponent<Collider>().isTrigger = false;
                                    Ball.GetComponent<Renderer>().sortingOrder = 1;
                                    Ball.transform.GetChild(0).GetComponent<SpriteRenderer>().sortingOrder = 2;
                                    Ball.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
                                    Ball.transform.position = end3;
                                    Ball.transform.parent = gameObject.transform;
                                    Ball.GetComponent<Collider>().enabled = true;
                                    Ball.GetComponent<Rigidbody>().useGravity = true;

                                    // Rounds advance through this chain, so a round ends only
                                    // after a correct pick has finished animating.
                                    StartCoroutine(NextStep());
                                });
                            };
                        };                        
                    };
                };
                // Counted at click time, before the animation chain runs.
                Foundation.DataCorrect++;
            }
            else
            {
                // Objects with ID 0 get no mistake feedback and are not counted.
                if (target.ID != 0)
                {
                    StartCoroutine(ShowJiaziCuowu());
                    PlaySound("game_0_cards_wrong");
                    // Btn is null when the clicked ID is outside 1 to 3.
                    if (Btn != null)
                    {
                        Btn.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "cuowu", false);
                    }
                    Foundation.DataMistake++;
                }
            }
        }
        /// <summary>
        /// The coroutines below play delayed sounds; each delay matches the tween or animation it
        /// accompanies.
        /// </summary>
        IEnumerator PlayZhuaziXialuo()
        {
            yield return new WaitForSeconds(1f);
            PlaySound("new_game_AI_mic_move");
        }
        IEnumerator PlayZhuaziXialuo2()
        {
            yield return new WaitForSeconds(0.5f);
            PlaySound("new_game_AI_mic_move");
        }
        IEnumerator PlaySuiSound()
        {            
            yield return new WaitForSeconds(0.3f);
            
            PlaySound("new_game_bit_button_release");
        }
        IEnumerator PlayDropSound()
        {
            yield return new WaitForSeconds(1f);
            PlaySound("new_game_bit_drop");
        }
        IEnumerator ShowJiaziCuowu()
        {
            // A zero-second wait still yields, so the animation is set on a later frame rather
            // than inside the click callback.
            yield return new WaitForSeconds(0f);
            Zhuazi.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "song_cuowu", false);
        }
        /// <summary>
        /// Shows the next star. starNo picks Star_1 to Star_3, and a clone of that parked original
        /// is placed at its saved position; calls after the third do nothing.
        /// </summary>
        private void ShowStar()
        {
            starNo += 1;
            switch (starNo)
            {
                case 1:
                    // Cloned so the original stays parked at OutPos.
                    GameObject star = Instantiate(Star_1, gameObject.transform);
                    star.SetActive(true);
                    star.transform.position = Star_1_pos;
                    PlaySound("game_0_cards_ringht", 0.5f);
                    break;
                case 2:
                    GameObject star2 = Instantiate(Star_2, gameObject.transform);
                    star2.SetActive(true);
                    star2.transform.position = Star_2_pos;
                    PlaySound("game_0_cards_ringht", 0.5f);
                    break;
                case 3:
                    GameObject star3 = Instantiate(Star_3, gameObject.transform);
                    star3.SetActive(true);
                    star3.transform.position = Star_3_pos;
                    PlaySound("game_0_cards_ringht", 0.5f);
                    break;
            }
        }

        /// <summary>
        /// Decrements before waiting, so the check 2 s later sees the new count: three correct
        /// rounds give 2, 1 and 0, and the third starts GameOver.
        /// </summary>
        IEnumerator NextStep()
        {
            _gameLoopTime -= 1;
            yield return new WaitForSeconds(2f);
            if (_gameLoopTime == 0)
            {
                StartCoroutine(GameOver());
            }
            else
            {
                RefreshRes();
            }
        }
        /// <summary>
        /// Ends the game 1 s after the last round: commits play time, turns off mistake checking
        /// and plays the success animation.
        /// </summary>
        IEnumerator GameOver()
        {
            yield return new WaitForSeconds(1f);
            Debug.Log("######## 游戏结束！########");
            Foundation.CommitGameUsedTime(true);
            Foundation.IsCheckMistake = false;
            Foundation.PlaySuccessAnim();
        }

        /// <summary>
        /// Borrows a pooled SoundNotice, plays the clip by name and returns the notice to the pool.
        /// </summary>
        private static void PlaySound(string wordSoundName)
        {
            var notice = Jalnera.Framework.ObjectPool.Pooling<SoundNotice>.From();
            notice.PlayAudio(wordSoundName);
            Jalnera.Framework.ObjectPool.Pooling<SoundNotice>.To(notice);
        }
        /// <summary>
        /// Same as above but with an explicit volume; the false and null arguments go to PlayAudio
        /// unchanged.
        /// </summary>
        private static void PlaySound(string wordSoundName, float vol)
        {
            var notice = Jalnera.Framework.ObjectPool.Pooling<SoundNotice>.From();
            notice.PlayAudio(wordSoundName, false, null, vol);
            Jalnera.Framework.ObjectPool.Pooling<SoundNotice>.To(notice);
        }

        /// <summary>
        /// Stops a named clip by sending a StopAudio call with that name to the SoundNotice target
        /// through MethodParmsExtensions.
        /// </summary>
        private void StopSound(string name)
        {
            MethodParmsExtensions.VarEnd<ISoundNotice>(MethodParmsExtensions.Var("StopAudio", name), "SoundNotice", null, false);
        }

        /// <summary>
        /// Polls MouseInputer every frame once OnPhaseStart has set it.
        /// </summary>
        void Update()
        {
            if (mouseInputer != null)
            {
                mouseInputer.CheckInteracting();
            }
        }
        /// <summary>
        /// Unsubscribes from the shared MouseInputer so it stops calling into this destroyed phase,
        /// then drops all references.
        /// </summary>
        private void OnDestroy()
        {
            if (mouseInputer != null)
            {
                mouseInputer.onClickObjDown -= OnClickGo;
            }
            mouseInputer = null;
            ResPhase = null;
            Ball_1 = null;
            Ball_2 = null;
            Ball_3 = null;
            Btn_1 = null;
            Btn_2 = null;
            Btn_3 = null;
            TransferList = null;
            Zhuazi = null;
            zhuaziPos = Vector3.zero;
            Dong = null;
            BtnList = null;
            Star_1 = null;
            Star_2 = null;
            Star_3 = null;
            Star_1_pos = Vector3.zero;
            Star_2_pos = Vector3.zero;
            Star_3_pos = Vector3.zero;
            InPos = null;
            OutPos = null;
            _rightWordSound = null;
            _gameRightID = 0;
            _isInitRes = false;
            _gameLoopTime = 0;
            ballID = 0;
            starCurve = null;

        }
    }
}
