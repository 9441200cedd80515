/*
 * Runs a three-part children's test in which each level shows three or four answer slots, plays a
 * target word's sound, and grades the child's click. OnPhaseStart starts the first part; InitGame
 * takes the next level string, InitGame_2 fills the slots and plays the prompt, OnClickGo grades a
 * click, and NextLevel moves to the next level, the next part, or GameOver. Progress lives in
 * shared fields: the current part and level numbers, a streak of correct levels that can skip
 * levels, and a per-part mistake count. GameOver turns the three mistake counts into a level, logs
 * it, and sends it on as a JSON string.
 */
#define G_LOG

using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Spine.Unity;
using DG.Tweening;
using Jalnera.Framework.Cores.Interacters;

namespace Game.Components.TenonGameFacade.ChildrenTest
{
    /// <summary>
    /// Plays the three parts in the order config 2, config 1, config 3, as chosen by _curreGameID;
    /// the mistakes made in each part decide the reported level.
    /// </summary>
    public class ChildrenTestGamePhase : Jalnera.Game.GamePhase
    {
        #region 公开字段
        /// <summary>
        /// Passed to MouseInputer.Init, so only objects on these layers are reported to OnClickGo.
        /// </summary>
        public LayerMask layerMask;
        /// <summary>
        /// Panel used by levels of type 3; a clicked slot's AnswerID minus one is its index in
        /// AnsList.
        /// </summary>
        public ThreeAnsList ThreeAnsGO;
        /// <summary>
        /// Panel used by levels of type 4, indexed the same way as ThreeAnsGO.
        /// </summary>
        public FourAnsList FourAnsGO;
        /// <summary>
        /// Its AnswerPicInfo receives the target word's sound name at the start of each level.
        /// </summary>
        public GameObject LabaGO;
        /// <summary>
        /// Visible while ShowLaba is true; in parts 1 and 2 PlaySound also plays its "laba_kuosan"
        /// animation.
        /// </summary>
        public GameObject LabaPic;
        /// <summary>
        /// Visible while ShowLaba is false; in part 3 it shows the target word's picture instead of
        /// a spoken-only prompt.
        /// </summary>
        public SpriteRenderer WordPic;
        /// <summary>
        /// Word resources indexed by word number minus one, so a config entry "5.x" reads
        /// GameResList[4].
        /// </summary>
        public ChildrenTestResPhase GameRes;

        /// <summary>
        /// Each pN / pN_1 pair is toggled as the parts advance: StartGame_1, StartGame_3 and
        /// GameOver each switch on the finished part's pN, switch off its pN_1, and switch on the
        /// next part's pN_1.
        /// </summary>
        public GameObject p1;
        public GameObject p2;
        public GameObject p3;

        public GameObject p1_1;
        public GameObject p2_1;
        public GameObject p3_1;
        #endregion

        #region 私有字段
        /// <summary>
        /// Gates OnClickGo; set true only when the prompt sound finishes and cleared once a level
        /// is decided, so clicks during sounds and waits are ignored.
        /// </summary>
        private bool _canClick = false;
        /// <summary>
        /// Tells RefreshAnswerList and OnClickGo which panel the current level uses.
        /// </summary>
        private bool _isThreeAnswers = true;
        private bool _showLaba = false;
        /// <summary>
        /// One-based number of the current level within the current part; InitGame raises it, jumps
        /// can skip values, and NextGame resets it to 0.
        /// </summary>
        private int _curreLevelNum = 0;
        /// <summary>
        /// Levels loaded for the current part (nine per part); NextLevel compares _curreLevelNum to
        /// it to end the part.
        /// </summary>
        private int _allLevelNum = 0;
        private int _allGameNum = 0;
        /// <summary>
        /// Current part, 1 to 3; it selects the filling and prompt logic in InitGame_2 and
        /// PlaySound, and the starter in NextGame.
        /// </summary>
        private int _curreGameID = 0;
        /// <summary>
        /// Count of levels in a row finished without a mistake; it is raised only when the last
        /// right answer of a level is found, reset by any wrong click, and a value of 2 triggers a
        /// jump in NextLevel.
        /// </summary>
        private int curreGameRightTime = 0;

        string action = string.Empty;

        /// <summary>
        /// Hold the mistake counts of parts 1, 2 and 3 until GameOver turns each into 1 (two or
        /// fewer mistakes) or -1 (more).
        /// </summary>
        private int level1Res = 0;
        private int level2Res = 0;
        private int level3Res = 0;
        /// <summary>
        /// Mistakes in the current part; copied into a levelNRes and zeroed when the part ends.
        /// </summary>
        private int wrongNum = 0;

        /// <summary>
        /// Which levelNRes field the current part's mistakes go to; it follows the play order, not
        /// the config number.
        /// </summary>
        private int realLevelNum = 0;

        /// <summary>
        /// Sound name of the current target word, replayed when the prompt is clicked.
        /// </summary>
        private string LabaSoundName = null;

        private MouseInputer mouseInputer;
        private List<string> _levelList;
        private List<string> _wordIDList;
        /// <summary>
        /// One-based slot numbers still to be found in the current level; correct clicks remove
        /// entries until one is left.
        /// </summary>
        private List<int> _rightIDList;
        private WWWForm mFormData;

        private Jalnera.Game.ProfileProxy profile;
        private Jalnera.Game.NetDistributer netDistributer;

        private bool hasYoYo = false;

        /// <summary>
        /// Switching this flips which of LabaPic and WordPic is visible; the two are never both
        /// shown by this setter.
        /// </summary>
        private bool ShowLaba
        {
            get
            {
                return _showLaba;
            }
            set
            {
                _showLaba = value;
                if (_showLaba)
                {
                    LabaPic.gameObject.SetActive(true);
                    WordPic.gameObject.SetActive(false);
                }
                else
                {
                    LabaPic.gameObject.SetActive(false);
                    WordPic.gameObject.SetActive(true);
                }
            }
        }
        #endregion

        #region 公开方法

        #endregion

        #region 私有方法
        /// <summary>
        /// Hooks clicks to OnClickGo, caches services, and starts part 1 from config group "2";
        /// _curreGameID goes from 0 to 1 here.
        /// </summary>
        protected override void OnPhaseStart(Jalnera.Game.IGamePhaseParam param)
        {
            Debug.Log("孩子测评游戏开始啦！");

            mouseInputer = Jalnera.Framework.Tools.Singletons<Jalnera.Framework.Cores.Interacters.MouseInputer>.Instance;
            mouseInputer.Init(true, 5.0f, layerMask);
            mouseInputer.onClickObjDown += OnClickGo;

            netDistributer = Jalnera.Framework.Tools.Singletons<Jalnera.Game.NetDistributer>.Instance;
            profile = Jalnera.Framework.Tools.Singletons<Jalnera.Framework.Managers.DataManager>.Instance.GetDataProxy<Jalnera.Game.ProfileProxy>(Consts.PROXY_PROFILE);

            // Three parts in all; NextLevel ends the test when _curreGameID reaches this.
            _allGameNum = 3;
            _curreGameID++;
            StartGame_2();
        }
        /// <summary>
        /// Starts part 2 of the play order from config group "1", with a spoken prompt, and its
        /// mistakes go to level2Res.
        /// </summary>
        private void StartGame_1()
        {
            // Routes this part's mistakes to level2Res when NextGame runs.
            realLevelNum = 2;

            p1.gameObject.SetActive(true);
            p1_1.gameObject.SetActive(false);

            p2_1.gameObject.SetActive(true);
            Debug.Log("TestGame_1");

            // Must be set before InitGame_2 so the spoken prompt's picture, not WordPic, is shown.
            ShowLaba = true;
            _levelList = new List<string>();
            // Each level string comes from config group "1", keys level_1 to level_9, and is kept
            // in order in _levelList, which InitGame consumes from the front.
            string _s1 = Foundation.GetConfValueByName("en_game_children_test_config", "1", "level_1").Value;
            string _s2 = Foundation.GetConfValueByName("en_game_children_test_config", "1", "level_2").Value;
            string _s3 = Foundation.GetConfValueByName("en_game_children_test_config", "1", "level_3").Value;
            string _s4 = Foundation.GetConfValueByName("en_game_children_test_config", "1", "level_4").Value;
            string _s5 = Foundation.GetConfValueByName("en_game_children_test_config", "1", "level_5").Value;
            string _s6 = Foundation.GetConfValueByName("en_game_children_test_config", "1", "level_6").Value;
            string _s7 = Foundation.GetConfValueByName("en_game_children_test_config", "1", "level_7").Value;
            string _s8 = Foundation.GetConfValueByName("en_game_children_test_config", "1", "level_8").Value;
            string _s9 = Foundation.GetConfValueByName("en_game_children_test_config", "1", "level_9").Value;
            _levelList.Add(_s1);
            _levelList.Add(_s2);
            _levelList.Add(_s3);
            _levelList.Add(_s4);
            _levelList.Add(_s5);
            _levelList.Add(_s6);
            _levelList.Add(_s7);
            _levelList.Add(_s8);
            _levelList.Add(_s9);

            // Always 9 here, since nine entries are added whatever their contents.
            _allLevelNum = _levelList.Count;

            InitGame();
        }
        /// <summary>
        /// Starts part 3 from config group "3"; WordPic is shown, and its mistakes are read in
        /// GameOver rather than NextGame.
        /// </summary>
        private void StartGame_3()
        {

            // GameOver stores wrongNum into level3Res only when this is 3.
            realLevelNum = 3;

            p2.gameObject.SetActive(true);
            p2_1.gameObject.SetActive(false);

            p3_1.gameObject.SetActive(true);
            Debug.Log("TestGame_3");

            // Part 3 shows the target word's picture in WordPic instead of the speaker.
            ShowLaba = false;
            _levelList = new List<string>();
            string _s1 = Foundation.GetConfValueByName("en_game_children_test_config", "3", "level_1").Value;
            string _s2 = Foundation.GetConfValueByName("en_game_children_test_config", "3", "level_2").Value;
            string _s3 = Foundation.GetConfValueByName("en_game_children_test_config", "3", "level_3").Value;
            string _s4 = Foundation.GetConfValueByName("en_game_children_test_config", "3", "level_4").Value;
            string _s5 = Foundation.GetConfValueByName("en_game_children_test_config", "3", "level_5").Value;
            string _s6 = Foundation.GetConfValueByName("en_game_children_test_config", "3", "level_6").Value;
            string _s7 = Foundation.GetConfValueByName("en_game_children_test_config", "3", "level_7").Value;
            string _s8 = Foundation.GetConfValueByName("en_game_children_test_config", "3", "level_8").Value;
            string _s9 = Foundation.GetConfValueByName("en_game_children_test_config", "3", "level_9").Value;
            _levelList.Add(_s1);
            _levelList.Add(_s2);
            _levelList.Add(_s3);
            _levelList.Add(_s4);
            _levelList.Add(_s5);
            _levelList.Add(_s6);
            _levelList.Add(_s7);
            _levelList.Add(_s8);
            _levelList.Add(_s9);

            _allLevelNum = _levelList.Count;

            InitGame();
        }
        /// <summary>
        /// Starts part 1 of the play order from config group "2", with a spoken prompt; its
        /// mistakes go to level1Res.
        /// </summary>
        private void StartGame_2()
        {
            realLevelNum = 1;
            Debug.Log("TestGame_2");

            ShowLaba = true;
            _levelList = new List<string>();
            string _s1 = Foundation.GetConfValueByName("en_game_children_test_config", "2", "level_1").Value;
            string _s2 = Foundation.GetConfValueByName("en_game_children_test_config", "2", "level_2").Value;
            string _s3 = Foundation.GetConfValueByName("en_game_children_test_config", "2", "level_3").Value;
            string _s4 = Foundation.GetConfValueByName("en_game_children_test_config", "2", "level_4").Value;
            string _s5 = Foundation.GetConfValueByName("en_game_children_test_config", "2", "level_5").Value;
            string _s6 = Foundation.GetConfValueByName("en_game_children_test_config", "2", "level_6").Value;
            string _s7 = Foundation.GetConfValueByName("en_game_children_test_config", "2", "level_7").Value;
            string _s8 = Foundation.GetConfValueByName("en_game_children_test_config", "2", "level_8").Value;
            string _s9 = Foundation.GetConfValueByName("en_game_children_test_config", "2", "level_9").Value;
            _levelList.Add(_s1);
            _levelList.Add(_s2);
            _levelList.Add(_s3);
            _levelList.Add(_s4);
            _levelList.Add(_s5);
            _levelList.Add(_s6);
            _levelList.Add(_s7);
            _levelList.Add(_s8);
            _levelList.Add(_s9);

            _allLevelNum = _levelList.Count;

            InitGame();
        }
        /// <summary>
        /// Starts the next level from the front of _levelList. A string "3;4.0;7.1;2.0;1;2" is
        /// three words (4.0, 7.1, 2.0), one right answer, and slot 2 is right; a type 4 string has
        /// four words before the count. Any other type hides both panels and logs an error, and no
        /// InitGame_2 runs, so the part stalls with no clickable level.
        /// </summary>
        private void InitGame()
        {
            _curreLevelNum++;
            Debug.Log("step" + _curreLevelNum);
            // _levelList[0] must exist; InitGame is only called while levels remain, because
            // NextLevel stops when _curreLevelNum reaches the level count.
            string[] _strArr = _levelList[0].Split(';');
            int _type = int.Parse(_strArr[0]);
            if(_type == 3)
            {
                // Slides the current panel out and back, then after 0.2 s shows the three-answer
                // panel; InitGame_2 waits the same 0.2 s, so the slots are refilled at the moment
                // the panel switches.
                YoYoGO(ThreeAnsGO.gameObject);
                StartCoroutine(ShowThreeGO());
                _wordIDList = new List<string>();
                _wordIDList.Add(_strArr[1]);
                _wordIDList.Add(_strArr[2]);
                _wordIDList.Add(_strArr[3]);

                _rightIDList = new List<int>();
                // The count field is followed by that many one-based slot numbers; for "…;2;1;3"
                // the right slots are 1 and 3.
                int _rightIDLength = int.Parse(_strArr[4]);
                int _id = 5;
                while(_rightIDLength != 0)
                {
                    _rightIDList.Add(int.Parse(_strArr[_id]));
                    _id++;
                    _rightIDLength--;
                }

                _isThreeAnswers = true;
                // The slot count passed here picks the panel InitGame_2 fills.
                StartCoroutine(InitGame_2(3));
            }
            else if(_type == 4)
            {
                YoYoGO(FourAnsGO.gameObject);
                StartCoroutine(ShowFourGO());
                _wordIDList = new List<string>();
                _wordIDList.Add(_strArr[1]);
                _wordIDList.Add(_strArr[2]);
                _wordIDList.Add(_strArr[3]);
                _wordIDList.Add(_strArr[4]);

                _rightIDList = new List<int>();
                int _rightIDLength = int.Parse(_strArr[5]);
                int _id = 6;
                while (_rightIDLength != 0)
                {
                    _rightIDList.Add(int.Parse(_strArr[_id]));
                    _id++;
                    _rightIDLength--;
                }
                _isThreeAnswers = false;
                StartCoroutine(InitGame_2(4));
            }
            else
            {
                // A level with an unknown type still counts as played and is removed below.
                ThreeAnsGO.gameObject.SetActive(false);
                FourAnsGO.gameObject.SetActive(false);
                Debug.LogError("配置填写有误！");
            }

            // The level just started is removed so the next InitGame reads the following entry.
            if(_levelList.Count != 0)
            {
                _levelList.RemoveAt(0);
            }
        }

        /// <summary>
        /// After the same 0.2 s wait that InitGame_2 uses, shows the four-answer panel and hides
        /// the other.
        /// </summary>
        private IEnumerator ShowFourGO()
        {
            yield return new WaitForSeconds(0.2f);
            ThreeAnsGO.gameObject.SetActive(false);
            FourAnsGO.gameObject.SetActive(true);
        }
        /// <summary>
        /// Mirror of ShowFourGO for the three-answer panel.
        /// </summary>
        private IEnumerator ShowThreeGO()
        {
            yield return new WaitForSeconds(0.2f);
            ThreeAnsGO.gameObject.SetActive(true);
            FourAnsGO.gameObject.SetActive(false);
        }

        /// <summary>
        /// Plays a pass sound and slides the panel 13 units right in 0.2 s, jumps it 13 units left
        /// of centre, then slides it back to centre in 0.2 s. The first call only sets hasYoYo, so
        /// the very first level appears without the slide.
        /// </summary>
        private void YoYoGO(GameObject go)
        {
            if (!hasYoYo)
            {
                hasYoYo = true;
                return;
            }
            PlaySound("new_game_test_pass", null, false);
            Vector3 centerPos = go.transform.position;
            // Both side positions take their height from ThreeAnsGO, whichever panel is moving.
            Vector3 leftPos = new Vector3(go.gameObject.transform.position.x - 13, ThreeAnsGO.gameObject.transform.position.y, go.gameObject.transform.position.z);
            Vector3 rightPos = new Vector3(go.gameObject.transform.position.x + 13, ThreeAnsGO.gameObject.transform.position.y, go.gameObject.transform.position.z);
            // The jump and return run only when the first tween completes, so the panel never
            // jumps mid-slide.
            go.gameObject.transform.DOMove(rightPos, 0.2f).onComplete += () =>
            {
                go.gameObject.transform.position = leftPos;
                go.gameObject.transform.DOMove(centerPos, 0.2f);
            };
        }

        /// <summary>
        /// Clears every slot of the current panel: pictures closed, text emptied, sprite removed,
        /// skeleton reset to "1_morenkuang", and text colour set back to dark grey; fontSize is
        /// left as part 3 set it.
        /// </summary>
        private void RefreshAnswerList()
        {
            if (_isThreeAnswers)
            {
                for (int i = 0; i < ThreeAnsGO.AnsList.Count; i++)
                {
                    ThreeAnsGO.AnsList[i].CloseAllPic();
                    ThreeAnsGO.AnsList[i].Text.GetComponent<TextMesh>().text = "";
                    ThreeAnsGO.AnsList[i].WordPic.sprite = null;
                    ThreeAnsGO.AnsList[i].GetComponentInChildren<SkeletonAnimation>().state.SetAnimation(0, "1_morenkuang", false);
                    ThreeAnsGO.AnsList[i].Text.color = new Color(0.26666668f, 0.26666668f, 0.26666668f);
                }
            }
            else
            {
                for (int i = 0; i < FourAnsGO.AnsList.Count; i++)
                {
                    FourAnsGO.AnsList[i].CloseAllPic();
                    FourAnsGO.AnsList[i].Text.GetComponent<TextMesh>().text = "";
                    FourAnsGO.AnsList[i].WordPic.sprite = null;
                    FourAnsGO.AnsList[i].GetComponentInChildren<SkeletonAnimation>().state.SetAnimation(0, "1_morenkuang", false);
                    FourAnsGO.AnsList[i].Text.color = new Color(0.26666668f, 0.26666668f, 0.26666668f);
                }
            }
        }
        /// <summary>
        /// Fills the slots for the current part, registers every sound the level needs, picks the
        /// target word, and starts the prompt. Part 1 shows the upper or lower form of a word as
        /// text, part 2 shows a picture from the word's first kit, and part 3 shows the first kit's
        /// word text at size 45. The 0.2 s wait matches ShowThreeGO and ShowFourGO.
        /// </summary>
        private IEnumerator InitGame_2(int type)
        {
            yield return new WaitForSeconds(0.2f);

            RefreshAnswerList();

            List<UnityEngine.AudioClip> _clips = new List<AudioClip>();
            if (type == 3)
            {
                // Parts are chosen by _curreGameID, so part 2 here is the one started by
                // StartGame_1.
                switch (_curreGameID)
                {
                    case 2:
                        for (int i = 0; i < ThreeAnsGO.AnsList.Count; i++)
                        {
                            // A word entry "7.1" gives resource index 6; its slot i must be below
                            // the word count, so the panel's AnsList must not be longer than the
                            // words in the level string.
                            int _wordID = int.Parse(_wordIDList[i].Split('.')[0]) - 1;
                            int _kitID = 0;

                            ThreeAnsGO.AnsList[i].WordPic.sprite = GameRes.GameResList[_wordID].ItemList[_kitID].WordPic;
                            ThreeAnsGO.AnsList[i].WordSoundName = GameRes.GameResList[_wordID].ItemList[_kitID].WordSound.name;
                            _clips.Add(GameRes.GameResList[_wordID].ItemList[_kitID].WordSound);
                        }
                        break;
                    case 1:
                        for (int i = 0; i < ThreeAnsGO.AnsList.Count; i++)
                        {
                            int _wordID = int.Parse(_wordIDList[i].Split('.')[0]) - 1;
                            // The digit after the dot picks the form: 0 shows WordUpName, 1 shows
                            // WordDownName, and any other value leaves the slot's text empty.
                            int _uorD = int.Parse(_wordIDList[i].Split('.')[1]);
                            if (_uorD == 0)
                            {
                                ThreeAnsGO.AnsList[i].Text.GetComponent<TextMesh>().text = GameRes.GameResList[_wordID].WordUpName;
                            }
                            if (_uorD == 1)
                            {
                                ThreeAnsGO.AnsList[i].Text.GetComponent<TextMesh>().text = GameRes.GameResList[_wordID].WordDownName;
                            }
                            ThreeAnsGO.AnsList[i].WordSoundName = GameRes.GameResList[_wordID].WordSound.name;
                            _clips.Add(GameRes.GameResList[_wordID].WordSound);
                        }
                        break;
                    case 3:
                        for (int i = 0; i < ThreeAnsGO.AnsList.Count; i++)
                        {
                            int _wordID = int.Parse(_wordIDList[i].Split('.')[0]) - 1;
                            // Parts 2 and 3 always use the word's first kit.
                            int _kitID = 0;
                            ThreeAnsGO.AnsList[i].Text.GetComponent<TextMesh>().text = GameRes.GameResList[_wordID].ItemList[_kitID].WordName;
                            ThreeAnsGO.AnsList[i].Text.GetComponent<TextMesh>().fontSize = 45;

                            ThreeAnsGO.AnsList[i].WordSoundName = GameRes.GameResList[_wordID].ItemList[_kitID].WordSound.name;
                            _clips.Add(GameRes.GameResList[_wordID].ItemList[_kitID].WordSound);
                        }
                        break;
                }
            }
            if (type == 4)
            {
                switch (_curreGameID)
                {
                    case 2:
                        for (int i = 0; i < FourAnsGO.AnsList.Count; i++)
                        {
                            int _wordID = int.Parse(_wordIDList[i].Split('.')[0]) - 1;
                            int _kitID = 0;

                            FourAnsGO.AnsList[i].WordPic.sprite = GameRes.GameResList[_wordID].ItemList[_kitID].WordPic;
                            FourAnsGO.AnsList[i].WordSoundName = GameRes.GameResList[_wordID].ItemList[_kitID].WordSound.name;
                            _clips.Add(GameRes.GameResList[_wordID].ItemList[_kitID].WordSound);
                        }
                        break;
                    case 1:
                        for (int i = 0; i < FourAnsGO.AnsList.Count; i++)
                        {
                            int _wordID = int.Parse(_wordIDList[i].Split('.')[0]) - 1;
                            int _uorD = int.Parse(_wordIDList[i].Split('.')[1]);
                            if (_uorD == 0)
                            {
                                FourAnsGO.AnsList[i].Text.GetComponent<TextMesh>().text = GameRes.GameResList[_wordID].WordUpName;
                            }
                            if (_uorD == 1)
                            {
                                FourAnsGO.AnsList[i].Text.GetComponent<TextMesh>().text = GameRes.GameResList[_wordID].WordDownName;
                            }
                            FourAnsGO.AnsList[i].WordSoundName = GameRes.GameResList[_wordID].WordSound.name;
                            _clips.Add(GameRes.GameResList[_wordID].WordSound);
                        }
                        break;
                    case 3:
                        for (int i = 0; i < FourAnsGO.AnsList.Count; i++)
                        {
                            int _wordID = int.Parse(_wordIDList[i].Split('.')[0]) - 1;
                            int _kitID = 0;
                            FourAnsGO.AnsList[i].Text.GetComponent<TextMesh>().text = GameRes.GameResList[_wordID].ItemList[_kitID].WordName;
                            FourAnsGO.AnsList[i].Text.GetComponent<TextMesh>().fontSize = 45;

                            FourAnsGO.AnsList[i].WordSoundName = GameRes.GameResList[_wordID].ItemList[_kitID].WordSound.name;
                            _clips.Add(GameRes.GameResList[_wordID].ItemList[_kitID].WordSound);
                        }
                        break;
                }
            }

            // The first remaining right slot gives the target: for right slots [2] and words
            // "4.0;7.1;2.0", slot 2 is word "7.1", so resource index 6 becomes the prompt sound.
            int _rightWordID = _rightIDList[0] - 1;
            int _rightGameID = int.Parse(_wordIDList[_rightWordID].Split('.')[0]) - 1;
            int _rGameKitID = 0;

            // The target's sound is added to _clips so all the level's sounds are registered
            // together before any is played.
            switch (_curreGameID)
            {
                case 2:
                    LabaGO.GetComponent<AnswerPicInfo>().WordSoundName = GameRes.GameResList[_rightGameID].ItemList[_rGameKitID].WordSound.name;
                    LabaSoundName = LabaGO.GetComponent<AnswerPicInfo>().WordSoundName;
                    _clips.Add(GameRes.GameResList[_rightGameID].ItemList[_rGameKitID].WordSound);

                    Foundation.AddAudioClipToList(_clips);
                    break;
                case 1:
                    LabaGO.GetComponent<AnswerPicInfo>().WordSoundName = GameRes.GameResList[_rightGameID].WordSound.name;
                    LabaSoundName = LabaGO.GetComponent<AnswerPicInfo>().WordSoundName;
                    _clips.Add(GameRes.GameResList[_rightGameID].WordSound);

                    Foundation.AddAudioClipToList(_clips);
                    break;
                case 3:
                    LabaGO.GetComponent<AnswerPicInfo>().WordSoundName = GameRes.GameResList[_rightGameID].ItemList[_rGameKitID].WordSound.name;
                    LabaSoundName = LabaGO.GetComponent<AnswerPicInfo>().WordSoundName;
                    _clips.Add(GameRes.GameResList[_rightGameID].ItemList[_rGameKitID].WordSound);

                    Foundation.AddAudioClipToList(_clips);
                    // Only part 3 shows the target as a picture, matching ShowLaba being false
                    // there.
                    WordPic.sprite = GameRes.GameResList[_rightGameID].ItemList[_rGameKitID].WordPic;
                    break;
            }
            // Only the first level of a part plays an introduction before the prompt; part 1 plays
            // "start" then "step_1", parts 2 and 3 play "step_2" or "step_3". Later levels go
            // straight to the prompt.
            if (_curreLevelNum == 1)
            {
                switch (_curreGameID)
                {
                    case 2:
                        PlaySound("step_2", PlayLabaFirst, false);
                        break;
                    case 1:
                        PlaySound("start", playGame_1Sound, false);
                        break;
                    case 3:
                        PlaySound("step_3", PlayLabaFirst, false);
                        break;
                }
            }
            else
            {
                PlayLabaFirst();
            }
        }
        /// <summary>
        /// Second introduction sound of part 1, chained as the callback of "start".
        /// </summary>
        private void playGame_1Sound()
        {
            PlaySound("step_1", PlayLabaFirst, false);
        }
        /// <summary>
        /// Callback target for the introduction sounds, which take a plain method.
        /// </summary>
        private void PlayLabaFirst()
        {
            StartCoroutine(PlayLabaSound());
        }
        /// <summary>
        /// Waits 0.8 s, plays the target word with the speaker animation, and opens clicking only
        /// when that sound finishes.
        /// </summary>
        private IEnumerator PlayLabaSound()
        {
            yield return new WaitForSeconds(0.8f);
            PlaySound(LabaSoundName, () => _canClick = true, true);
        }
        /// <summary>
        /// Grades one click. AnswerID 0 replays the prompt without grading. A right slot plays a
        /// sound, counts a correct answer and marks it; while more right slots remain it is removed
        /// and play goes on. The last right slot ends the level, with a jump if this is the second
        /// clean level in a row. A wrong slot counts a mistake, breaks the streak, marks every
        /// remaining right slot, and ends the level.
        /// </summary>
        private void OnClickGo(InputData arg0)
        {
            if (!_canClick) { return; }

            // The clicked object must carry AnswerPicInfo, so every object on layerMask needs that
            // component.
            AnswerPicInfo tempScript = arg0.target.gameObject.GetComponent<AnswerPicInfo>();
            int tempAnswerID = tempScript.AnswerID;
            if (tempAnswerID == 0)
            {
                PlaySound(LabaSoundName);
                return;
            }
            // Clicking an already found right slot again is graded as wrong, since found slots are
            // removed from _rightIDList.
            if (_rightIDList.Contains(tempAnswerID))
            {
                PlaySound("new_game_test_right", null, false);

                // With one entry left this click completes the level, so the streak counts whole
                // levels, not single answers.
                if (_rightIDList.Count == 1)
                {
                    curreGameRightTime++;
                }
                Foundation.DataCorrect++;
                tempScript.ShowRightAnswer();
                // The last entry is never removed, so _rightIDList is never empty when InitGame_2
                // reads _rightIDList[0].
                if (_rightIDList.Count > 1)
                {
                    _rightIDList.Remove(tempAnswerID);
                }
                else
                {
                    _canClick = false;
                    // Two clean levels in a row: the streak restarts at 0 and NextLevel may skip a
                    // level.
                    if (curreGameRightTime == 2)
                    {
                        curreGameRightTime = 0;
                        StartCoroutine(NextLevel(true));
                    }
                    else
                    {
                        StartCoroutine(NextLevel());
                    }
                }
            }
            else
            {
                wrongNum++;

                PlaySound("new_game_test_wrong", null, false);
                curreGameRightTime = 0;
                Foundation.DataMistake++;
                tempScript.ShowWrongAnswer();
                // Right slot numbers are one-based, so slot 2 is AnsList[1].
                for (int i = 0; i < _rightIDList.Count; i++)
                {
                    if (_isThreeAnswers)
                    {
                        ThreeAnsGO.AnsList[_rightIDList[i] - 1].ShowRightAnswer();
                    }
                    else
                    {
                        FourAnsGO.AnsList[_rightIDList[i] - 1].ShowRightAnswer();
                    }
                }
                _canClick = false;

                StartCoroutine(NextLevel());
            }

        }

        /// <summary>
        /// After 2 s starts the next level, the next part, or GameOver. Without a jump a part plays
        /// all nine levels.
        /// </summary>
        private IEnumerator NextLevel(bool jump = false)
        {
            // Gives the right or wrong marks and sounds time to play before the slots are cleared.
            yield return new WaitForSeconds(2.0f);

            if (jump == false)
            {
                if (_curreLevelNum != _allLevelNum)
                {
                    InitGame();
                }
                else
                {
                    if (_curreGameID != _allGameNum)
                    {
                        _curreGameID++;
                        NextGame();
                    }
                    else
                    {
                        StartCoroutine(GameOver());
                    }
                }
            }
            else
            {
                // A jump at level 2 skips level 3 and at level 5 skips level 6, each removing that
                // level's string; a jump at level 8 ends the part without level 9. For example
                // clean levels 1 and 2 jump to level 4, clean 4 and 5 jump to 7, clean 7 and 8 end
                // the part. A jump at any other level just goes on to the next one.
                if (_curreLevelNum != _allLevelNum)
                {
                    if(_curreLevelNum == 2)
                    {
                        _curreLevelNum = 3;
                        if (_levelList.Count != 0)
                        {
                            _levelList.RemoveAt(0);
                        }
                    }
                    if(_curreLevelNum == 5)
                    {
                        _curreLevelNum = 6;
                        if (_levelList.Count != 0)
                        {
                            _levelList.RemoveAt(0);
                        }
                    }
                    // After the skips above, _curreLevelNum is 8 only when the jump happened at
                    // level 8, so the part ends without its last level.
                    if(_curreLevelNum != 8)
                    {
                        InitGame();
                    }
                    else if (_curreGameID != _allGameNum)
                    {
                        _curreGameID++;
                        NextGame();
                    }
                    else
                    {
                        StartCoroutine(GameOver());
                    }
                }
                else
                {
                    if (_curreGameID != _allGameNum)
                    {
                        _curreGameID++;
                        NextGame();
                    }
                    else
                    {
                        StartCoroutine(GameOver());
                    }
                }
            }
        }

        /// <summary>
        /// Stores part 3's mistakes, plays "end", and scores each part as 1 if it had two or fewer
        /// mistakes and -1 otherwise. With parts scoring 1, 1 and -1, the sum is 1 and level is 1 +
        /// (1 + 3) / 2 = 3. The result is logged, then sent on as "SaveEvluationResult" after 3 s.
        /// </summary>
        private IEnumerator GameOver()
        {
            // Part 3 never reaches NextGame, so its mistakes are recorded here.
            if(realLevelNum == 3)
            {
                level3Res = wrongNum;
                wrongNum = 0;
            }
            PlaySound("end", null, false);
            p3_1.gameObject.SetActive(false);
            p3.gameObject.SetActive(true);
            Debug.Log("上传测评结果");

            level1Res = level1Res > 2 ? -1 : 1;
            level2Res = level2Res > 2 ? -1 : 1;
            level3Res = level3Res > 2 ? -1 : 1;
            // The measured level is one above the number of games passed; the course starts at it,
            // no higher than the levels that hold lessons.
            int level = 1 + (level1Res + level2Res + level3Res + 3) / 2;

            JSONObject json;
            json = JSONObject.Create(JSONObject.Type.OBJECT);
            // eval_level is capped at the mission proxy's AllLevelCount; true_level keeps the
            // uncapped value.
            json.AddField("eval_level", Mathf.Min(level, ApplicationExtensions.GetDataProxy<Jalnera.Game.ProxyEnMissions>(Consts.PROXY_EN_MISSIONS).AllLevelCount));
            json.AddField("true_level", level);
            string result = json.ToString();
            Jalnera.Framework.Tools.Singletons<Jalnera.Framework.Tools.Tester>.Instance.Log(-1, result);

            // Lets the "end" sound play before the result notice is sent.
            yield return new WaitForSeconds(3.0f);
            Debug.Log("############ 游戏结束 ###########");

            MethodParmsExtensions.VarEnd<Jalnera.Game.INetGameNotice>(MethodParmsExtensions.Var<string>("SaveEvluationResult", result),
               "NetGameNotice", null, false);

        }

        /// <summary>
        /// Records the finished part's mistakes, resets the level counter, and starts the part
        /// named by the already raised _curreGameID. Part 3's mistakes are left in wrongNum for
        /// GameOver.
        /// </summary>
        private void NextGame()
        {
            // realLevelNum still names the finished part here, since the next starter sets it only
            // afterwards.
            switch (realLevelNum)
            {
                case 1:
                    level1Res = wrongNum;
                    break;
                case 2:
                    level2Res = wrongNum;
                    break;
                case 3:
                    break;
            }
            wrongNum = 0;
            // InitGame raises this to 1 for the first level of the new part, which InitGame_2 uses
            // to play that part's introduction.
            _curreLevelNum = 0;
            Debug.Log("NextGame");
            // Only parts 2 and 3 are started here; part 1 is started by OnPhaseStart.
            switch (_curreGameID)
            {
                case 2:
                    StartGame_1();
                    break;
                case 3:
                    StartGame_3();
                    break;
            }
        }

        /// <summary>
        /// Plays a named sound through a pooled SoundNotice and calls callBack when PlayAudio
        /// reports it done. Outside part 3, and only when showAni is true, the speaker runs its
        /// "laba_kuosan" animation; the default plays it.
        /// </summary>
        private void PlaySound(string wordSoundName, System.Action callBack = null, bool showAni = true)
        {
            // Part 3 shows WordPic instead of the speaker, so no speaker animation is played
            // there.
            if (_curreGameID != 3 && showAni)
            {
                LabaPic.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "laba_kuosan", false);
            }
            // The notice is taken from and returned to its pool around the single PlayAudio call.
            var temp = Jalnera.Framework.ObjectPool.Pooling<Jalnera.Framework.Cores.Notices.SoundNotice>.From(null);
            temp.PlayAudio(wordSoundName, false, callBack);
            Jalnera.Framework.ObjectPool.Pooling<Jalnera.Framework.Cores.Notices.SoundNotice>.To(temp, null);
        }
        /// <summary>
        /// Clicks are checked only while this runs, and only after OnPhaseStart has set
        /// mouseInputer.
        /// </summary>
        private void Update()
        {
            if (mouseInputer != null)
            {
                mouseInputer.CheckInteracting();
            }
        }
        /// <summary>
        /// Unhooks OnClickGo from the MouseInputer singleton, which is not destroyed with this
        /// phase, so no click reaches this destroyed object, then clears references and counters.
        /// </summary>
        private void OnDestroy()
        {
            if (mouseInputer != null)
            {
                mouseInputer.onClickObjDown -= OnClickGo;
            }
            ThreeAnsGO = null;
            FourAnsGO = null;
            LabaGO = null;
            LabaPic = null;
            WordPic = null;
            GameRes = null;

            p1 = null;
            p2 = null;
            p3 = null;

            p1_1 = null;
            p2_1 = null;
            p3_1 = null;

            _canClick = false;
            _showLaba = false;
            _isThreeAnswers = false;
            _curreLevelNum = 0;
            _allLevelNum = 0;
            _allGameNum = 0;
            _curreGameID = 0;
            curreGameRightTime = 0;

            action = null;

            level1Res = 0;
            level2Res = 0;
            level3Res = 0;
            wrongNum = 0;

            realLevelNum = 0;

            LabaSoundName = null;

            mouseInputer = null;
            _levelList = null;
            _wordIDList = null;
            _rightIDList = null;
            mFormData = null;

            profile = null;

            netDistributer = null;

        }
        #endregion
    }
}
