/*
 * Runs a matching game on FishBtnList: slots 0–2 are fish, each showing the target word ResList[0]
 * in its Up or Donw form, and slots 3–5 are buttons. For each fish in turn, the buttons are
 * refilled so one shows the target in the other form and the rest show distinct other words.
 * Clicking the right button launches that fish; a wrong one is greyed out and counted as a
 * mistake. After three fish a new round starts, and after loopTime rounds the game reports its
 * time and plays the success animation.
 */
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.ObjectPool;

namespace Game.Components.TenonGameFacade.ShootFish
{
    public class ShootFishPhase : GamePhase
    {
        public LayerMask layerMask;
        private MouseInputer mouseInputer;
        public List<ShootFishResItem> ResList;
        public ShootFishResPhase ResPhase;
        public List<FishOrBtnInfo> FishBtnList = new List<FishOrBtnInfo> ();
        /// <summary>
        /// Indexed by fish slot; RefreshBtns reads it to give the correct button the opposite form.
        /// </summary>
        private List<int> _fishWordList = new List<int> { 0, 0, 0 };    //代表鱼上字的方向 0代表下，1代表上
        /// <summary>
        /// Next fish to pair with buttons; RefreshBtns increments it, so while buttons are live it
        /// is one past the fish being answered.
        /// </summary>
        private int _curreFishID;
        /// <summary>
        /// IDs already used as distractors in the current button refill; rebuilt on every refresh.
        /// </summary>
        private List<int> tempIdList;
        /// <summary>
        /// Slot (3, 4 or 5) of the button that matches the current fish.
        /// </summary>
        private int _curreBtnID;
        private string _rightWordSoundName;
        /// <summary>
        /// Rounds of three fish still to play; set to 2 on start, so a full game takes six correct
        /// clicks.
        /// </summary>
        private int loopTime;
        /// <summary>
        /// Start positions of the three fish, captured once on start and restored at the beginning
        /// of every round.
        /// </summary>
        private Vector3 fish_1_Pos;
        private Vector3 fish_2_Pos;
        private Vector3 fish_3_Pos;
        public GameObject PaoPao;
        /// <summary>
        /// Home position of the bubble effect, restored after each burst.
        /// </summary>
        private Vector3 _paoPaoPos;
        /// <summary>
        /// Gates OnClickGo: set true when the buttons are refilled and false from a correct click
        /// until the next refill.
        /// </summary>
        private bool _canClick;
        private bool _showFlashBtn;
        /// <summary>
        /// Seconds accumulated toward the next button flash; btnShowTime is the period.
        /// </summary>
        private float btnStartTime = 0;
        private float btnShowTime = 5;
        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            Debug.Log("发射鱼游戏开始啦！");
            loopTime = 2;
            // Positions are captured before any round moves the objects, so each later round can
            // put the fish back.
            fish_1_Pos = FishBtnList[0].transform.position;
            fish_2_Pos = FishBtnList[1].transform.position;
            fish_3_Pos = FishBtnList[2].transform.position;
            _paoPaoPos = PaoPao.transform.position;
            this.mouseInputer = Singletons<MouseInputer>.Instance;
            this.mouseInputer.Init(true, 5, this.layerMask);

            this.mouseInputer.onClickObjDown += this.OnClickGo;

            // ResList is taken from the resource phase here, so that phase must already have
            // filled and reordered its list, with the target word at index 0.
            this.ResList = this.ResPhase.ShootFishResList;

            InitFishAndBtnInfo();

        }

        private void InitFishAndBtnInfo()
        {
            // up and down count how many of the first two fish show each form, so the third fish
            // can be forced to the missing one.
            int up = 0;
            int down = 0;
            if(Random.Range(0, 2) == 0)
            {
                up++;
                FishBtnList[0].WordPic.sprite = ResList[0].UpWordSprite;
                _fishWordList[0] = 1;
            }
            else
            {
                down++;
                FishBtnList[0].WordPic.sprite = ResList[0].DonwWordSprite;
                _fishWordList[0] = 0;
            }
            FishBtnList[0].transform.position = fish_1_Pos;
            if (Random.Range(0, 2) == 0)
            {
                up++;
                FishBtnList[1].WordPic.sprite = ResList[0].UpWordSprite;
                _fishWordList[1] = 1;
            }
            else
            {
                down++;
                FishBtnList[1].WordPic.sprite = ResList[0].DonwWordSprite;
                _fishWordList[1] = 0;
            }
            FishBtnList[1].transform.position = fish_2_Pos;
            // If the first two fish match, the third takes the other form. For example, two Up
            // fish give up = 2 and down = 0, so the third shows Donw; every round therefore shows
            // both forms.
            if (up == 0 || down == 0)
            {
                if(up ==0)
                {
                    FishBtnList[2].WordPic.sprite = ResList[0].UpWordSprite;
                    _fishWordList[2] = 1;
                }
                if(down==0)
                {
                    FishBtnList[2].WordPic.sprite = ResList[0].DonwWordSprite;
                    _fishWordList[2] = 0;
                }
            }
            else
            {
                if (Random.Range(0, 2) == 0)
                {
                    FishBtnList[2].WordPic.sprite = ResList[0].UpWordSprite;
                    _fishWordList[2] = 1;
                }
                else
                {
                    FishBtnList[2].WordPic.sprite = ResList[0].DonwWordSprite;
                    _fishWordList[2] = 0;
                }
            }
            FishBtnList[2].transform.position = fish_3_Pos;
            // The target's sound name is kept for replay when a fish is clicked and after each
            // correct answer, and its clip is handed to Foundation.
            _rightWordSoundName = ResList[0].wordSound.name;
            AudioClip clip = ResList[0].wordSound;
            Foundation.AddAudioClipToList(clip);
            // The buttons are filled only when the fish entry animation ends, inside
            // PlayFishOutAni.
            StartCoroutine(PlayFishOutAni());
        }

        /// <summary>
        /// Plays each fish's entry animation half a second apart, each with its own sound, then
        /// loops its idle. The third fish's completion calls RefreshBtns, which opens the first
        /// question.
        /// </summary>
        private IEnumerator PlayFishOutAni()
        {
            PlaySound("new_game_fish_do");
            FishBtnList[0].GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "chuxian", false).Complete += (Spine.TrackEntry a) =>
            {
                FishBtnList[0].GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "stand-chushi", true);
            };
            yield return new WaitForSeconds(0.5f);
            PlaySound("new_game_fish_re");
            FishBtnList[1].GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "chuxian", false).Complete += (Spine.TrackEntry a) =>
            {
                FishBtnList[1].GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "stand-chushi", true);
            };
            yield return new WaitForSeconds(0.5f);
            PlaySound("new_game_fish_mi");
            FishBtnList[2].GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "chuxian", false).Complete += (Spine.TrackEntry a) =>
            {
                FishBtnList[2].GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "stand-chushi", true);
                RefreshBtns();
            };
        }

        /// <summary>
        /// Moves the shared bubble effect to the given fish, plays it once, and returns it to its
        /// home position when it completes.
        /// </summary>
        private void ShowMorePaopao(Vector3 pos)
        {
            PaoPao.transform.position = pos;
            PaoPao.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "kapai_houmianpaopao_beifen", false).Complete += (Spine.TrackEntry a) =>
            {
                PaoPao.transform.position = _paoPaoPos;
            };
        }

        private void RefreshBtns()
        {
            // Form shown by the fish being answered: 1 means its Up sprite, 0 its Donw sprite.
            int rightDirec = _fishWordList[_curreFishID];
            // Integer Random.Range excludes the upper bound, so the correct button is slot 3, 4 or
            // 5.
            int rightInd = Random.Range(3, 6);
            tempIdList = new List<int>();
            List<AudioClip> clipList = new List<AudioClip>();
            for (int i = 3;i < 6; i++)
            {
                FishBtnList[i].ID = i;
                // Collider and shader are reset because a wrong click in the previous question
                // disabled and greyed that button.
                FishBtnList[i].GetComponent<Collider>().enabled = true;
                FishBtnList[i].WordPic.material.shader = Shader.Find("Sprites/Default");
                if (i == rightInd)
                {
                    // The correct button shows the target in the opposite form from its fish; for
                    // example, an Up fish is matched by the Donw sprite.
                    if (rightDirec == 1)
                    {
                        FishBtnList[i].WordPic.sprite = ResList[0].DonwWordSprite;
                    }
                    else
                    {
                        FishBtnList[i].WordPic.sprite = ResList[0].UpWordSprite;
                    }
                }
                else
                {
                    // Each other button gets a distinct non-target word in a random form, and it
                    // remembers that word's sound for replay on a wrong click.
                    int ind = GetRandomID();
                    if (Random.Range(0, 2) == 0)
                    {
                        FishBtnList[i].WordPic.sprite = ResList[ind].UpWordSprite;
                    }
                    else
                    {
                        FishBtnList[i].WordPic.sprite = ResList[ind].DonwWordSprite;
                    }
                    FishBtnList[i].WordSoundName = ResList[ind].wordSound.name;
                    clipList.Add(ResList[ind].wordSound);
                }
            }
            _showFlashBtn = true;
            // Only distractor clips are added; the correct button gets no sound name, since a
            // correct click replays the target sound instead.
            Foundation.AddAudioClipToList(clipList);
            _curreBtnID = rightInd;
            // Advancing here means OnClickGo finds the fish being answered at _curreFishID - 1.
            _curreFishID++;
            _canClick = true;
        }

        /// <summary>
        /// Plays the three buttons' "stand" animation in sequence, half a second apart.
        /// </summary>
        private IEnumerator ShowButtonSFlash()
        {
            FishBtnList[3].GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "stand", false);
            yield return new WaitForSeconds(0.5f);
            FishBtnList[4].GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "stand", false);
            yield return new WaitForSeconds(0.5f);
            FishBtnList[5].GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "stand", false);

        }

        /// <summary>
        /// Draws from 1 to Count - 1, skipping index 0 (the target) and any ID already used in this
        /// refill. The loop retries until it finds an unused ID, so the two distractors need
        /// ResList to hold at least three items.
        /// </summary>
        private int GetRandomID()
        {
            int ind = Random.Range(1, this.ResList.Count);
            while (tempIdList.Contains(ind))
            {
                ind = Random.Range(1, this.ResList.Count);
            }
            tempIdList.Add(ind);
            return ind;
        }

        private void OnClickGo(InputData arg0)
        {
            if (_canClick == false)
            {
                return;
            }
            GameObject clickGO = arg0.target.gameObject;
            FishOrBtnInfo info = clickGO.GetComponent<FishOrBtnInfo>();
            // Clicking a fish only replays the target word sound and is not scored.
            if(info.IsFish==true)
            {
                PlaySound(_rightWordSoundName);
                return;
            }
            if(info.ID == _curreBtnID)
            {
                // RefreshBtns already advanced _curreFishID, so the fish being answered is one
                // behind it.
                int ind = _curreFishID - 1;
                clickGO.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "an", false).Complete += (Spine.TrackEntry a) =>
                {
                    clickGO.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetEmptyAnimation(0, 0);
                };
                GameObject fish = FishBtnList[ind].gameObject;
                clickGO.GetComponent<Collider>().enabled = false;
                ShowMorePaopao(fish.transform.position);
                fish.GetComponent<FishOrBtnInfo>().Gu.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "gu", false);
                PlaySound("new_game_fish_chongqi");
                StartCoroutine(PlayWord3Times());


                //发射鱼
                fish.GetComponent<Spine.Unity.SkeletonAnimation>().state.ClearTrack(0);
                // The fish launch chains three steps: "dianji", then "feizou" at half speed, then
                // the word sprite is cleared and "chuxian0" plays at normal speed.
                fish.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "dianji", false).Complete += delegate (Spine.TrackEntry a)
                {
                    PlaySound("new_game_fish_guaisheng");
                    fish.GetComponent<Spine.Unity.SkeletonAnimation>().state.TimeScale = 0.5f;
                    PlaySound("new_game_fish_fly");
                    fish.GetComponent<Spine.Unity.SkeletonAnimation>().state.ClearTrack(0);
                    fish.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "feizou", false).Complete += (Spine.TrackEntry b) => {
                        fish.GetComponent<Spine.Unity.SkeletonAnimation>().state.TimeScale = 1f;
                        fish.GetComponent<FishOrBtnInfo>().WordPic.sprite = null;
                        fish.GetComponent<Spine.Unity.SkeletonAnimation>().state.ClearTrack(0);
                        fish.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "chuxian0", false);
                    };
                };
                // Input stops and flashing ends until NextStep refills the buttons.
                _canClick = false;
                _showFlashBtn = false;
                Foundation.DataCorrect++;
                StartCoroutine(NextStep());
            }
            else
            {
                PlaySound("game_0_cards_wrong");
                clickGO.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetAnimation(0, "cuowu", false).Complete += (Spine.TrackEntry a) =>
                {
                    clickGO.GetComponent<Spine.Unity.SkeletonAnimation>().state.SetEmptyAnimation(0, 0);
                };
                PlaySound(info.WordSoundName);
                // A wrong button is greyed and its collider disabled, so it counts as a mistake
                // only once per question; the other buttons stay clickable.
                info.WordPic.material.shader = Shader.Find("Sprites/Gray");
                clickGO.GetComponent<Collider>().enabled = false;
                Foundation.DataMistake++;
            }
        }

        /// <summary>
        /// Plays the target sound three times, one second apart, alongside the fish launch.
        /// </summary>
        private IEnumerator PlayWord3Times()
        {
            PlaySound(_rightWordSoundName);
            yield return new WaitForSeconds(1f);
            PlaySound(_rightWordSoundName);
            yield return new WaitForSeconds(1f);
            PlaySound(_rightWordSoundName);
        }

        private IEnumerator NextStep()
        {
            yield return new WaitForSeconds(3);
            // All three fish have been answered, so the round ends.
            if(_curreFishID == 3)
            {
                _curreFishID = 0;
                // With loopTime starting at 2, the first round's end leaves 1 and restarts after
                // five seconds; the second round's end reaches 0 and ends the game.
                loopTime--;
                if(loopTime == 0)
                {
                    GameOver();
                }
                else
                {
                    StartCoroutine(ReGame(5));
                }
                
            }
            else
            {
                // Otherwise the buttons are refilled for the next fish.
                RefreshBtns();
            }
        }

        /// <summary>
        /// Waits v seconds, then re-randomises the fish and replays their entry, which refills the
        /// buttons when it ends.
        /// </summary>
        private IEnumerator ReGame(float v)
        {
            yield return new WaitForSeconds(v);
            InitFishAndBtnInfo();
        }

        private void GameOver()
        {
            Debug.Log("######### 游戏结束 ##########");
            StartCoroutine(ShowGameOverView());
        }
        /// <summary>
        /// Reports the play time and plays the success animation three seconds after the last round
        /// ends.
        /// </summary>
        private IEnumerator ShowGameOverView()
        {
            yield return new WaitForSeconds(3);
            Foundation.CommitGameUsedTime(true);
            Foundation.IsCheckMistake = false;
            Foundation.PlaySuccessAnim();
        }


        /// <summary>
        /// Takes a SoundNotice from the pool, asks it to play the named sound, and returns it to
        /// the pool straight away.
        /// </summary>
        private static void PlaySound(string wordSoundName)
        {
            SoundNotice soundNotice = Pooling<SoundNotice>.From();
            soundNotice.PlayAudio(wordSoundName, false, null, 1, 0, false);
            Pooling<SoundNotice>.To(soundNotice);
        }

        /// <summary>
        /// Polls mouse input each frame. While the buttons wait for an answer, it counts toward
        /// btnShowTime and flashes them every five seconds.
        /// </summary>
        private void Update()
        {
            if (this.mouseInputer != null)
            {
                this.mouseInputer.CheckInteracting();
            }
            if(_showFlashBtn == true)
            {
                btnStartTime += Time.deltaTime;
                if (btnStartTime >= btnShowTime)
                {
                    btnStartTime = 0;
                    StartCoroutine(ShowButtonSFlash());
                }
            }

        }

        /// <summary>
        /// Unsubscribes the click handler from the shared inputer and clears every reference and
        /// counter.
        /// </summary>
        private void OnDestroy()
        {
            if (this.mouseInputer != null)
            {
                this.mouseInputer.onClickObjDown -= this.OnClickGo;
            }
            mouseInputer = null;
            ResList = null ;
            ResPhase = null ;
            FishBtnList = null;
            _fishWordList = null;
            _curreFishID = 0;
            tempIdList = null;
            _curreBtnID = 0;
            _rightWordSoundName = null;
            loopTime = 0;
            fish_1_Pos = Vector3.zero;
            fish_2_Pos = Vector3.zero;
            fish_3_Pos = Vector3.zero;
            PaoPao = null;
            _paoPaoPos = Vector3.zero;
            _canClick = false;
            _showFlashBtn = false;
        }
    }
}
