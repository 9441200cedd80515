/*
 * Runs the opening of each round of the ferris wheel letter game: it resets the bubbles and
 * shells, spins the wheel one full turn, then opens randomly chosen shells to show letter
 * backgrounds and registers each open shell as the answer target for a bubble. OnPhaseStart either
 * starts the spin at once or, on a first non-simulated round, waits for the resources-loaded
 * notice. The end of the spin tween drives RotateComplete, which opens shells and calls Next while
 * the ShowAnswer coroutine keeps animating the bubbles. Sprites and word audio are loaded in round
 * one only and reused by later rounds through the fields.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

using Spine.Unity;
using Spine;
using DG.Tweening;

using Jalnera.Framework.Managers;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Tools;

namespace Jalnera.Game{
    public class FerrisWheelInitPhase : GamePhase {
        public Transform ferrisWheel;
        public List<Transform> shellPosList;
        public List<Shell> shellList;
        [SerializeField]private GameSourceReader_2_FerrisWheel gameSourceReader;
        private Sprite m_Capital_BG;
        private Sprite m_Lowercase_BG;
        private Sprite m_Capital;
        private Sprite m_Lowercase;
        [SerializeField] private ShapePairAnswerList answerList;
        [SerializeField] private Transform word_C_init_pos;
        [SerializeField] private Transform word_C_stay_pos;
        [SerializeField] private Transform word_L_init_pos;
        [SerializeField] private Transform word_L_stay_pos;
        public SkeletonAnimation paopao_l;
        public SkeletonAnimation paopao_r;
        public SpriteRenderer word_C;
        public SpriteRenderer word_L;
        public SkeletonAnimation launch_L;
        public SkeletonAnimation launch_R;
        public SkeletonAnimation whell;
        public SkeletonAnimation face;
        private AudioClip curWordAudio;
        private string word;
        private int shellCount; 
        private ReadyParam readyParam;
        private IReadyGamePhase readyGamePhase;
        private int curPlayCount;
        /// <summary>
        /// Indices into shellList of the shells opened this round, without repeats; ResetValue sets
        /// it to null and RandomOpen rebuilds it.
        /// </summary>
        List<int> randomopenIndexList;

        /// <summary>
        /// Backing value of FreeisWhellAngle in degrees; the tweens run it from 0 to -360 for one
        /// full turn.
        /// </summary>
        private float mFreeisWhellAngle=0;

        protected override void OnPhaseStart(IGamePhaseParam param) {
            base.OnPhaseStart(param);
            readyParam = param as ReadyParam;
            readyGamePhase = Foundation.GetReadyGamePhase();
            // Round number: 1, 2 or 3 picks how many shells open, which letter forms they show and
            // the StageNext value.
            curPlayCount = readyParam.curCount;
            ResetValue();
            // The word ID is the first key of the shared play list, turned to a string and later
            // handed to the source reader in GetRes.
            word = Foundation.curPlayWordTrueIdList.Keys[0].ToString();
            SetShellPos();
            //如果是第一次游戏，就绑定点击事件
            if (readyParam.curCount == 1 && !Foundation.curClientConfig.isSimulateWord) {
                // GameStart unregisters itself on the first notice, so this registration starts
                // the spin once.
                Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_GAME_RES_LOADED, GameStart);
            }
            GetRes();
            //初始化时，如果是第一次游戏，且非模拟词语，那么等待第一次点击事件，否则执行摩天轮旋转
            if (readyParam.curCount != 1 || Foundation.curClientConfig.isSimulateWord) {
                StartRotateFerrisWhell(-360, 5);
            }
        }

        void GameStart(ref INotice param) {
            Singletons<NoticeManager>.Instance.Unregister(Consts.NOTICE_GAME_RES_LOADED, GameStart);
            StartRotateFerrisWhell(-360, 5);
        }

        //设置魔术壳的初始位置
        private void SetShellPos() {
            shellCount = shellList.Count;
            for (int i = 0; i < shellCount; i++) {
                shellList[i].shellIndex = i;
                shellList[i].shellPosTF = shellPosList[i];
                shellList[i].ResetCurShowPic();
                if (shellList[i].isOpenState) {
                    shellList[i].ChangeShellState(false);
                }
            }
        }
        
        //摩天轮开始旋转
        private void StartRotateFerrisWhell(float rotateAngle, float rotateTime) {
            StartCoroutine(PlayAudio(0.4f, "new_game_wheel_rotating"));
            whell.state.SetAnimation(0, "deng1", true);
            // Tweens the angle property from its current value, 0 after ResetValue, to rotateAngle
            // with an ease-in-out curve; the setter turns the wheel, and RotateComplete runs at
            // the end.
            DOTween.To(() => FreeisWhellAngle, x => FreeisWhellAngle = x, rotateAngle, rotateTime).SetEase(Ease.InOutCubic).OnComplete(RotateComplete);
        }

        private IEnumerator PlayAudio(float _t,string _n) {
            yield return new WaitForSeconds(_t);
            Foundation.PlayGameAudio(_n);
        }

        //摩天轮转一圈后动作
        private void RotateComplete() {
            Debug.Log("摩天轮旋转完成");
            whell.state.SetAnimation(0, "deng2", false);
            // Rounds 1 and 2 open one shell and set StageNext to 0; round 3 opens two shells and
            // sets StageNext to -1, which the drag phase checks to keep the wheel spinning after a
            // pass.
            switch (curPlayCount) {
                case 1:
                    readyGamePhase.StageNext = 0;
                    RandomOpen(1);
                    break;
                case 2:
                    readyGamePhase.StageNext = 0;
                    RandomOpen(1);
                    break;
                case 3:
                    readyGamePhase.StageNext = -1;
                    RandomOpen(2);
                    break;
            }
            // EnterGame is called right after the shells open; their animations and the bubble
            // launch keep running in tweens and coroutines.
            OpenShell();
            EnterGame();
        }

        //根据轮次，随机出需要打开的壳子数组索引
        private void RandomOpen(int openCount) {
            // Clamping stops RandomnIndex from retrying forever when more shells are asked for
            // than exist; for example 2 requested with 1 shell gives just index 0.
            if (openCount>shellCount) {
                openCount = shellCount;
            }

            randomopenIndexList = new List<int>();

            for (int i = 0; i < openCount; i++) {
                RandomnIndex();
            }
        }

        //随机壳子索引值，待随机出来需要打开的壳子后，结束递归
        private void RandomnIndex() {
            // Draws an index from 0 to Count-1 and draws again by recursion on a repeat, so every
            // stored index is distinct.
            int index = Random.Range(0,shellList.Count);
            if (randomopenIndexList.Contains(index)) {
                RandomnIndex();
            } else {
                randomopenIndexList.Add(index);
            }
        }

        //打开壳子显示字母
        private void OpenShell() {
            List<Shell> openShellList = new List<Shell>();
            int openCount = randomopenIndexList.Count;
            for (int i = 0; i < openCount; i++) {
                Debug.Log("Open Shell index : " + randomopenIndexList[i]);
                openShellList.Add(shellList[randomopenIndexList[i]]);
            }
            StartCoroutine(PlayAudio(0.1f, "new_game_wheel_word_popup"));
            // The first chosen shell gets the capital background in rounds 1 and 3 and the second
            // gets the lowercase one in round 3; each open shell is paired with the left bubble
            // under "word_c" (1) or the right bubble under "word_l" (2).
            switch (curPlayCount) {
                case 1:
                    openShellList[0].SetCurShowWord(m_Capital_BG);
                    openShellList[0].ChangeShellState(true);
                    answerList.AddAnswer("word_c", paopao_l.gameObject, openShellList[0].gameObject, 1);
                    break;
                case 2:
                    openShellList[0].SetCurShowWord(m_Lowercase_BG);
                    openShellList[0].ChangeShellState(true);
                    answerList.AddAnswer("word_l", paopao_r.gameObject, openShellList[0].gameObject, 2);
                    break;
                case 3:
                    openShellList[0].SetCurShowWord(m_Capital_BG);
                    openShellList[0].ChangeShellState(true);
                    openShellList[1].SetCurShowWord(m_Lowercase_BG);
                    openShellList[1].ChangeShellState(true);
                    answerList.AddAnswer("word_c", paopao_l.gameObject, openShellList[0].gameObject, 1);
                    answerList.AddAnswer("word_l", paopao_r.gameObject, openShellList[1].gameObject, 2);
                    break;
            }
            StartCoroutine(ShowAnswer());
        }

        //显示正确字母给气泡
        IEnumerator ShowAnswer() {
            // The left bubble fires 1 s after the shells open; 0.4 s later its capital sprite is
            // set as it flies to its stay point and grows to half scale, and the right side
            // repeats this 0.5 s after.
            yield return new WaitForSeconds(1);
            launch_L.state.SetAnimation(0, "animation",false);
            StartCoroutine(PlayAudio(0,"game_02_ball_fire"));
            yield return new WaitForSeconds(0.4f);
            word_C.sprite = m_Capital;
            paopao_l.transform.DOMove(word_C_stay_pos.position,1).SetEase(Ease.OutBack);
            paopao_l.transform.DOScale(0.5f,0.5f);
            yield return new WaitForSeconds(0.5f);
            launch_R.state.SetAnimation(0, "animation", false);
            StartCoroutine(PlayAudio(0, "game_02_ball_fire"));
            yield return new WaitForSeconds(0.4f);
            word_L.sprite = m_Lowercase;
            paopao_r.transform.DOMove(word_L_stay_pos.position, 1).SetEase(Ease.OutBack);
            paopao_r.transform.DOScale(0.5f, 0.5f);
        }

        private void GetRes() {
            // Only round 1 reads resources; later rounds use the sprites and audio kept in the
            // fields from round 1.
            if (gameSourceReader != null && curPlayCount == 1) {
                gameSourceReader.WordID = word;
                gameSourceReader.Init();
                m_Capital = gameSourceReader.Capital;
                m_Capital_BG = gameSourceReader.Capital_BG;
                m_Lowercase = gameSourceReader.Lowercase;
                m_Lowercase_BG = gameSourceReader.Lowercase_BG;
                curWordAudio = gameSourceReader.WordAudio;
                Foundation.AddAudioClipToList(curWordAudio);
            }
        }

        private void EnterGame() {
            Next();
        }

        /// <summary>
        /// Setting the angle also rotates the wheel about Z, which lets DOTween animate the wheel
        /// through this property, here and from the drag phase.
        /// </summary>
        public float FreeisWhellAngle {
            get {
                return mFreeisWhellAngle;
            }

            set {
                mFreeisWhellAngle = value;
                ferrisWheel.rotation = Quaternion.Euler(0, 0, mFreeisWhellAngle);
            }
        }

        private void ResetValue() {
            answerList.DeleteAll();
            FreeisWhellAngle = 0;
            randomopenIndexList = null;

            // Each bubble shrinks to zero over 0.5 s, then moves back to its start point with its
            // letter sprite cleared; it stays at zero scale until ShowAnswer grows it.
            paopao_l.transform.DOScale(0, 0.5f).OnComplete(() => AnswerReset(paopao_l,word_C,word_C_init_pos));
            paopao_r.transform.DOScale(0, 0.5f).OnComplete(() => AnswerReset(paopao_r,word_L,word_L_init_pos));
            OpenCollider();
        }

        private void AnswerReset(SkeletonAnimation _a,SpriteRenderer _csp,Transform _t) {
            _a.transform.position = _t.position;
            _a.gameObject.SetActive(true);
            _csp.sprite = null;
        }
        
        /// <summary>
        /// Plays the word audio, the win sound and the "shengli" reaction when isCorrect, otherwise
        /// the wrong sound and "shibai"; the face is reset first so the reaction starts clean, and
        /// a one-shot Complete handler returns it to idle.
        /// </summary>
        public void Face(bool isCorrect) {
            face.skeleton.SetSlotsToSetupPose();
            face.state.ClearTracks();
            if (isCorrect) {
                StartCoroutine(PlayAudio(0,curWordAudio.name));
                StartCoroutine(PlayAudio(0, "new_game_wheel_win"));
                face.state.SetAnimation(0, "shengli", false);
            } else {
                StartCoroutine(PlayAudio(0, "game_0_cards_wrong"));
                face.state.SetAnimation(0, "shibai", false);
            }
            face.state.Complete += SetFaceIdleState;
        }

        private void OpenCollider() {
            paopao_l.GetComponent<Collider>().enabled = true;
            paopao_r.GetComponent<Collider>().enabled = true;
        }

        private void SetFaceIdleState(TrackEntry trackEntry) {
            // Removing itself first keeps the handler from firing again on each loop of the idle
            // animation.
            face.state.Complete -= SetFaceIdleState;
            face.state.SetAnimation(0, "stand", true);
        }

        /// <summary>
        /// Drops the references held by the phase when its object is destroyed.
        /// </summary>
        private void OnDestroy() {
            ferrisWheel = null;
            shellPosList = null;
            shellList = null;
            gameSourceReader = null;
            m_Capital_BG = null;
            m_Lowercase_BG = null;
            m_Capital = null;
            m_Lowercase = null;
            answerList = null;
            word_C_init_pos = null;
            word_C_stay_pos = null;
            word_L_init_pos = null;
            word_L_stay_pos = null;
            paopao_l = null;
            paopao_r = null;
            word_C = null;
            word_L = null;
            launch_L = null;
            launch_R = null;
            whell = null;
            face = null;
            curWordAudio = null;
            word = null;
            shellCount = 0;
            readyParam = null;
            readyGamePhase = null;
            curPlayCount = 0;
        }
    }
}
