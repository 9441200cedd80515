/*
 * Runs a letter lesson as a step machine driven by the NOTICE_VIDEO_GAME_NEXT notice. Each notice
 * increments step, and NextStep hands the stage to the active scene object: speaking, two click
 * rounds, teacher writing of the capital and small letter, and a student tracing pass after each.
 * The word id picks one of four scene components, and curreScene receives every stage call. Clicks
 * come from the shared MouseInputer, first through OnClickAns for the click rounds, then through
 * OnClickGo for tracing; Update also feeds OnClickGo when a drag follows the stroke. Both handlers
 * report outcomes by broadcasting NOTICE_VIDEO_GAME_RESULT and share canClick, objId and
 * curreWriteStep.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Jalnera.Framework.Cores.Interacters;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using UnityEngine;

namespace Game.Components.TenonGameFacade.VideoGame1
{
    public class VideoGame1Phase : GamePhase
    {
        public LayerMask layerMask;
        MouseInputer mouseInputer;
        /// <summary>
        /// Stage counter. SpeakLetter sets it to 1 and each NextStep call advances it, so stages 2
        /// to 10 run only in order.
        /// </summary>
        int step = 0;
        int rightID;
        /// <summary>
        /// Gates both OnClickAns and OnClickGo; while false, both handlers return at once.
        /// </summary>
        bool canClick = false;
        public Sprite ji;
        public Sprite dan;
        /// <summary>
        /// Dots named "EE", in maskGoList order. During student tracing the head entry shows the
        /// dan sprite, and it is removed when an "EE" dot is reached.
        /// </summary>
        List<GameObject> danList;
        /// <summary>
        /// Dots named "SE", in maskGoList order. The head entry is trimmed together with danList's
        /// whenever an "EE" dot is reached.
        /// </summary>
        List<GameObject> danList2;
        bool isStudentWrite = false;
        int wordId;
        int sceneType;
        /// <summary>
        /// When true, Update checks mouse drags toward the next dot.
        /// </summary>
        bool startVector3Run;
        /// <summary>
        /// Counts dots accepted since the last reset; Update uses it as the index of the dot to
        /// drag to.
        /// </summary>
        int curreWriteStep = 0;
        /// <summary>
        /// Tracing dots in stroke order; after a reset, index 0 is the only dot with its collider
        /// enabled.
        /// </summary>
        public List<GameObject> maskGoList;
        IVideoGame1Scene curreScene;
        public VideoGame1Scene3 scene3;
        public VideoGame1Scene1 scene1;
        public VideoGame1Scene2 scene2;
        public VideoGame1Scene4 scene4;
        public AnimationCurve curve;
        string _curreWritingSound;
        string _writingMiddleSound;
        string _writingEndSound;

        /// <summary>
        /// Counts milestones in a student pass and is appended to _writingMiddleSound to name each
        /// voice, giving arrive_1, arrive_2 and so on.
        /// </summary>
        int _rewardIndex = 0;

        /// <summary>
        /// Correct clicks in the current click round; the fourth one finishes the round.
        /// </summary>
        int rigthtNum = 0;

        /// <summary>
        /// Set when a student pass reaches the final dot; step 7 checks it to decide whether the
        /// dots must be reset.
        /// </summary>
        bool studentWriteOver = false;

        /// <summary>
        /// Index of the next dot to hit; it wraps to 0 after the last dot.
        /// </summary>
        int objId;
        Vector3 lastPos;
        /// <summary>
        /// When true, the next accepted dot draws no line from the previous one, which breaks the
        /// stroke after an "EE" dot.
        /// </summary>
        bool end;
        GameObject lastGo;
        /// <summary>
        /// Whether the head "SE" dot still shows the dan sprite; cleared when that "SE" dot is
        /// reached and restored at the next "EE".
        /// </summary>
        bool showDan2;
        /// <summary>
        /// Last "S" dot hit; during student tracing Update scales it while the button is held.
        /// </summary>
        GameObject curreWriteGo;
        Vector3 mousePos;
        Vector3 realPos;
        Vector3 lastMousePos;
        Vector3 handNormal;
        Vector3 posNormal;

        protected override void OnPhaseStart(IGamePhaseParam param)
        {
            Debug.Log("视频游戏1开始啦！");
            // MouseInputer is a shared singleton. OnClickAns is detached at step 4, OnClickGo at
            // step 7, and the inputer is disposed at step 10.
            mouseInputer = Singletons<MouseInputer>.Instance;
            mouseInputer.Init(true, 5, layerMask);
            mouseInputer.IsNullStart = true;
            mouseInputer.onClickObjDown += OnClickAns;
            Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_VIDEO_GAME_NEXT, NextStep);

            // Only the first key of the word list is used.
            wordId = Foundation.curPlayWordTrueIdList.Keys[0];
            Debug.Log("当前字母ID" + wordId);
            InitRes();
        }
        private void OnDestroy()
        {
            // Unregisters the step notice so later broadcasts no longer reach this phase, stops
            // the music, then clears stage fields and references.
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_VIDEO_GAME_NEXT, NextStep);
            Foundation?.StopBGM();
            mouseInputer = null;
            step = 0;
            rightID = 0;
            canClick = false;
            ji = null;
            dan = null;
            danList = null;
            danList2 = null;
            isStudentWrite = false;
            wordId = 0;
            sceneType = 0;
            startVector3Run = false;
            curreWriteStep = 0;
            maskGoList = null;
            curreScene = null;
            scene3 = null;
            scene1 = null;
            scene2 = null;
            scene4 = null;
            curve = null;

            _curreWritingSound = null;
            _writingMiddleSound = null;
            _writingEndSound = null;
            _rewardIndex = 0;
        }
        /// <summary>
        /// 初始化资源
        /// </summary>
        void InitRes()
        {
            // Each scene type pairs one scene component with its own writing and end sound names;
            // the middle sound prefix is the same for all four. GetSceneType only returns 1 to 4,
            // so one case always matches.
            sceneType = GetSceneType(wordId);
            switch (sceneType)
            {
                case 1: scene1.gameObject.SetActive(true); curreScene = scene1; _curreWritingSound = "writing"; _writingMiddleSound = "arrive_"; _writingEndSound = "end"; break;
                case 2: scene2.gameObject.SetActive(true); curreScene = scene2; _curreWritingSound = "writing_2"; _writingMiddleSound = "arrive_"; _writingEndSound = "end_2"; break;
                case 3: scene3.gameObject.SetActive(true); curreScene = scene3; _curreWritingSound = "writing"; _writingMiddleSound = "arrive_"; _writingEndSound = "end"; break;
                case 4: scene4.gameObject.SetActive(true); curreScene = scene4; _curreWritingSound = "writing_4"; _writingMiddleSound = "arrive_"; _writingEndSound = "end"; break;

            }
            // Scene resources are set up and cleared before the first speech, and SpeakLetter
            // moves step from 0 to 1.
            curreScene.InitRes();
            curreScene.ClearScene();
            SpeakLetter();
        }
        /// <summary>
        /// 念单词
        /// </summary>
        void SpeakLetter()
        {
            step++;
            curreScene.SpeakLetter();

        }
        /// <summary>
        /// 下一步
        /// </summary>
        /// <param name="param"></param>

        void NextStep(ref INotice param)
        {
            // Example: after SpeakLetter, step is 1, so the first notice makes it 2 and starts the
            // first click round. Notices arriving after step 10 match no case and do nothing.
            step++;
            switch (step)
            {
                case 2: ClickGame(); break;
                case 3: ClickGame2(); break;
                case 4: WriteUpLetterTeacher(); break;
                case 5: WriteUpLetterTeacher2(); break;
                case 6: _rewardIndex = 0; StudentWrite(); break;
                // If the capital tracing did not finish, the dots are reset here and objId and
                // the drag step go back to 0 so the small-letter pass starts at the first dot.
                case 7:
                    if (!studentWriteOver)
                    {
                        for (int i = 0; i < maskGoList.Count; i++)
                        {
                            maskGoList[i].GetComponent<SpriteRenderer>().sprite = ji;
                            maskGoList[i].GetComponent<LineRenderer>().positionCount = 0;
                            maskGoList[i].GetComponent<SpriteRenderer>().enabled = false;
                            maskGoList[i].GetComponent<Collider>().enabled = false;

                            if (i == 0)
                            {
                                maskGoList[i].GetComponent<Collider>().enabled = true;
                            }
                        }
                        objId = 0;
                        curreWriteStep = 0;
                        end = false;
                    }
                    WriteDownLetterTeacher(); 
                    break;
                case 8: WriteDownLetterTeacher2(); break;
                case 9: _rewardIndex = 0; StudentWrite(); break;
                case 10:
                    // Disposing the inputer ends click and trace input before the word is spoken.
                    mouseInputer.Dispose(); SpeakWord();
                    break;

            }
        }
        #region 点击游戏
        void ClickGame()
        {
            // Resets the correct-click count so each round needs four new correct hits.
            canClick = true;
            rigthtNum = 0;
            rightID = 1;
            curreScene.ClickGame1();
           
        }
        void ClickGame2()
        {
            canClick = true;
            rigthtNum = 0;
            rightID = 3;
            curreScene.ClickGame2();

        }
        #endregion

        #region 写字母
        void WriteUpLetterTeacher()
        {
            Debug.Log("老师准备写大写字母");
            // The click rounds are over, so OnClickAns is detached before writing starts.
            mouseInputer.onClickObjDown -= OnClickAns;
            curreScene.WriteUpLetterTeacher();
            canClick = true;


        }
        void WriteUpLetterTeacher2()
        {
            Debug.Log("老师写大写字母");
            // Teacher writing runs with isStudentWrite false, so OnClickGo plays no student sounds
            // or effects.
            isStudentWrite = false;
            curreScene.WriteUpLetterTeacher2();
        }
        #endregion

        /// <summary>
        /// 点击事件
        /// </summary>
        /// <param name="data"></param>
        void OnClickAns(InputData data)
        {
            if (canClick == false)
            {
                return;
            }

            // Correctness comes from the clicked object's VideoGameClickInfo1.clickID, where 1
            // means correct; every clickable target must carry that component.
            if (data.target.GetComponent<VideoGameClickInfo1>().clickID == 1)
            {
                Debug.Log("正确");
                curreScene.ShowRight(data.target.gameObject);
                rigthtNum++;
                // Only the fourth correct click closes the round. A wrong click reports false but
                // does not reset rigthtNum.
                if (rigthtNum>=4)
                {
                    canClick = false;

                    // The pooled notice is taken, broadcast at once and returned, so it is not
                    // held past this call.
                    var rightNotice = Pooling<CommonValueNotice<bool>>.From(null);
                    rightNotice.Call(Consts.NOTICE_VIDEO_GAME_RESULT, true);
                    Pooling<CommonValueNotice<bool>>.To(rightNotice, null);
                }
            }
            else
            {
                Debug.Log("错误");
                curreScene.ShowWrong(data.target.gameObject);
                var wrongNotice = Pooling<CommonValueNotice<bool>>.From(null);
                wrongNotice.Call(Consts.NOTICE_VIDEO_GAME_RESULT, false);
                Pooling<CommonValueNotice<bool>>.To(wrongNotice, null);
            }
        }
        /// <summary>
        /// 念单词
        /// </summary>
        void SpeakWord()
        {
            // PrepareToWrite resets the dots before the word is spoken.
            PrepareToWrite();
            curreScene.SpeakWord();
        }
        #region 写字母

        /// <summary>
        /// 学生书写环节
        /// </summary>
        void StudentWrite()
        {
            Debug.Log("学生写");
            // Subscribes OnClickGo for this pass; step 7 removes it and step 9 subscribes it
            // again.
            mouseInputer.onClickObj += OnClickGo;
            isStudentWrite = true;
            canClick = true;
            curreScene.StudentWrite();
            // Runs after the scene's own StudentWrite and rebuilds danList and danList2 from
            // maskGoList.
            PrepareToWrite();
            startVector3Run = true;
            showDan2 = true;
            studentWriteOver = false;
            int tipId=0;
            maskGoList[tipId].GetComponent<Collider>().enabled = true;
            maskGoList[tipId].GetComponent<SpriteRenderer>().enabled = true;
            maskGoList[tipId].GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.None;
            maskGoList[tipId].GetComponent<SpriteRenderer>().sortingOrder = 9;
            // Shows the first dot as a hint: it grows to 0.7 over 0.7 s, then shrinks to 0.4 over
            // 0.3 s.
            maskGoList[tipId].transform.DOScale(new Vector3(0.7f, 0.7f, 0.7f), 0.7f).onComplete += () => {
                maskGoList[tipId].transform.DOScale(new Vector3( 0.4f,  0.4f,  0.4f),  0.3f);
            };
        }
        /// <summary>
        /// 老师写小写字母
        /// </summary>
        void WriteDownLetterTeacher()
        {
            Debug.Log("老师准备写小写字母");
            mouseInputer.onClickObj -= OnClickGo;
            curreScene.WriteDownLetterTeacher();
            canClick = true;
        }
        /// <summary>
        /// 老师写小写字母
        /// </summary>
        void WriteDownLetterTeacher2()
        {
            Debug.Log("老师写小写字母");
            isStudentWrite = false;
            curreScene.WriteDownLetterTeacher2();
        }
        void PrepareToWrite()
        {
            danList = new List<GameObject>();
            danList2 = new List<GameObject>();
            // Every dot is hidden, its line cleared and its collider disabled, which leaves dot 0
            // as the only dot that can be hit.
            for (int i = 0; i < maskGoList.Count; i++)
            {
                maskGoList[i].GetComponent<SpriteRenderer>().sprite = ji;
                maskGoList[i].GetComponent<LineRenderer>().positionCount = 0;
                maskGoList[i].GetComponent<SpriteRenderer>().enabled = false;
                maskGoList[i].GetComponent<Collider>().enabled = false;

                if (i == 0)
                {
                    maskGoList[i].GetComponent<Collider>().enabled = true;
                }
                if (maskGoList[i].name.Equals("EE"))
                {
                    danList.Add(maskGoList[i]);
                }
                if (maskGoList[i].name.Equals("SE"))
                {
                    danList2.Add(maskGoList[i]);
                }
            }
            Debug.Log("准备完成");
        }

        public void OnClickGo(GameObject go)
        {
            if (canClick == false)
            {
                return;
            }

            // Only dots named "S", "EE" or "SE" are handled; other objects are ignored.
            if (go.name.Equals("S") || go.name.Equals("EE") || go.name.Equals("SE"))
            {
                if (go.name.Equals("S"))
                {
                    curreWriteGo = go;
                }
                // Dot 0 has no previous dot, so it gets no line and no restyling.
                if (objId != 0)
                {
                    // The line is drawn on the new dot's LineRenderer, from the last accepted
                    // dot's position to this one.
                    if (end == false)
                    {
                        go.GetComponent<LineRenderer>().positionCount = 2;
                        go.GetComponent<LineRenderer>().SetPosition(0, lastPos);
                        go.GetComponent<LineRenderer>().SetPosition(1, go.transform.position);
                    }
                    else
                    {
                        end = false;
                    }

                    // The previous dot is hidden and returned to its resting style; the +35
                    // rotation undoes the -35 applied when it was accepted.
                    lastGo.GetComponent<SpriteRenderer>().enabled = false;
                    lastGo.GetComponent<SpriteRenderer>().transform.Rotate(0, 0, 35);
                    lastGo.GetComponent<SpriteRenderer>().sortingOrder = 7;
                    lastGo.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                    lastGo.GetComponent<SphereCollider>().radius = 2;
                }

                if (isStudentWrite)
                {
                    PlaySound(_curreWritingSound);
                    // Shows the dan sprite on the next pending "EE" dot and, until the pending
                    // "SE" is reached, on that one too.
                    danList[0].GetComponent<SpriteRenderer>().enabled = true;
                    danList[0].GetComponent<SpriteRenderer>().sprite = dan;
                    if (showDan2)
                    {
                        danList2[0].GetComponent<SpriteRenderer>().enabled = true;
                        danList2[0].GetComponent<SpriteRenderer>().sprite = dan;
                    }
                }

                go.GetComponent<SpriteRenderer>().enabled = true;
                go.GetComponent<Collider>().enabled = false;
                // The next dot's collider is enabled before the wrap check, so dots can only be
                // reached in list order. Example: with 5 dots, hitting dot 4 makes objId 5, which
                // equals Count, so the pass ends and objId returns to 0.
                objId++;

                if (objId < maskGoList.Count)
                {
                    maskGoList[objId].GetComponent<Collider>().enabled = true;
                }
                else
                {
                    objId = 0;
                    go.GetComponent<SpriteRenderer>().enabled = false;

                    if (isStudentWrite)
                    {
                        ShowDanEffect(go);
                        _rewardIndex++;
                        var voice = _writingMiddleSound + _rewardIndex;
                        PlaySound(voice);
                        PlaySound(_writingEndSound);

                    }
                    Debug.Log("画完了");
                    curreWriteStep = 0;
                    startVector3Run = false;
                    if (isStudentWrite)
                    {
                        studentWriteOver = true;
                    }
                    // The pass ends by broadcasting a true result, for teacher and student passes
                    // alike.
                    var sceneNextStepNotice = Pooling<CommonValueNotice<bool>>.From(null);
                    sceneNextStepNotice.Call(Consts.NOTICE_VIDEO_GAME_RESULT, true);
                    Pooling<CommonValueNotice<bool>>.To(sceneNextStepNotice, null);
                    return;
                }

                // Highlights the current dot: rotated -35, drawn at sorting order 9 and scaled to
                // 0.7.
                go.GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.None;
                go.GetComponent<SpriteRenderer>().transform.Rotate(0, 0, -35);
                go.GetComponent<SpriteRenderer>().sortingOrder = 9;
                go.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                if (go.name.Equals("EE"))//第一个大点
                {
                    // An "EE" dot ends the stroke. Drag tracking stops, and end makes the next dot
                    // start without a connecting line.
                    startVector3Run = false;
                    end = true;

                    go.GetComponent<SpriteRenderer>().enabled = false;

                    if (isStudentWrite)
                    {
                        _rewardIndex++;
                        var voice = _writingMiddleSound + _rewardIndex;
                        PlaySound(voice);
                        ShowDanEffect(go);

                        // Both pending lists move past this pair, and the next dot gets the same
                        // grow-and-shrink hint as the first.
                        danList.RemoveAt(0);
                        danList2.RemoveAt(0);
                        showDan2 = true;
                        int tipId = objId;
                        maskGoList[tipId].GetComponent<Collider>().enabled = true;
                        maskGoList[tipId].GetComponent<SpriteRenderer>().enabled = true;
                        maskGoList[tipId].GetComponent<SpriteRenderer>().maskInteraction = SpriteMaskInteraction.None;
                        maskGoList[tipId].GetComponent<SpriteRenderer>().sortingOrder = 9;
                        maskGoList[tipId].transform.DOScale(new Vector3(0.7f, 0.7f, 0.7f), 0.7f).onComplete += () => {
                            maskGoList[tipId].transform.DOScale(new Vector3(0.4f, 0.4f, 0.4f), 0.3f);
                        };
                    }
                }
                // An "SE" dot stays visible. In a student pass it switches back to the ji sprite
                // and stops the second dan highlight.
                if (go.name.Equals("SE"))//第二个小点，会变
                {
                    go.GetComponent<SpriteRenderer>().enabled = true;
                    if (isStudentWrite)
                    {
                        _rewardIndex++;
                        var voice=_writingMiddleSound + _rewardIndex;
                        PlaySound(voice);
                        ShowDanEffect(go);
                        go.GetComponent<SpriteRenderer>().sprite = ji;
                        showDan2 = false;
                    }
                }
                // lastPos and lastGo feed the line and restyling for the next hit, and
                // curreWriteStep moves Update's drag target to the next dot.
                lastPos = go.transform.position;
                lastGo = go;
                curreWriteStep++;

            }
        }
        void ShowDanEffect(GameObject go)
        {
            // Instantiating the SpriteRenderer clones the dot's whole GameObject, collider
            // included; the copy's collider is disabled so it takes no input.
            var bake=Instantiate(go.GetComponent<SpriteRenderer>());
            bake.enabled = true;
            bake.maskInteraction = SpriteMaskInteraction.None;
            bake.transform.position = go.transform.position;
            bake.GetComponent<Collider>().enabled = false;
            bake.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
            // Timing: the copy scales from 0.4 to 0.7 over 0.6 s along curve, and its fade starts
            // at 0.3 s and lasts 0.6 s. The copy is destroyed when the scale ends at 0.6 s, by
            // which point the fade has run half its time.
            StartCoroutine(DoSthWaitSomeTime(0.3f,()=> {
                bake.DOFade(0, 0.6f);
            }));

            bake.transform.DOScale(new Vector3(0.7f, 0.7f, 0.7f), 0.6f).SetEase(curve).onComplete += () => {
                Destroy(bake.gameObject);
            };
        }

        protected IEnumerator DoSthWaitSomeTime(float time, System.Action func)
        {
            yield return new WaitForSeconds(time);
            func();
        }
        private void Update()
        {
            if (mouseInputer != null)
            {
                // Polls the inputer every frame, which drives its click events.
                mouseInputer.CheckInteracting();
            }
            if (startVector3Run)
            {
                if (Input.GetMouseButton(0))
                {
                    // Projects the mouse into the world at this object's screen depth.
                    Vector3 screenSpace = Camera.main.WorldToScreenPoint(transform.position);
                    Vector3 mousePos = Input.mousePosition;
                    mousePos.z = screenSpace.z;
                    Vector3 realPos = Camera.main.ScreenToWorldPoint(mousePos);
                    // A curreWriteStep of 0 means no dot has been accepted yet, so there is no
                    // previous dot to measure a direction from.
                    if (realPos != lastMousePos && curreWriteStep != 0)
                    {
                        // handNormal points opposite the movement, so an angle above 145 means the
                        // hand moves within 35 degrees of the direction from the previous dot to
                        // the target. Example: with dots at (0,0) and (2,0) and the hand moving
                        // from (1,0) to (1.2,0), the angle is 180; the move of 0.2 exceeds 0.1 and
                        // the hand is 0.8 from the target, so the dot is accepted.
                        handNormal = lastMousePos - realPos;
                        posNormal = maskGoList[curreWriteStep].transform.position - maskGoList[curreWriteStep - 1].transform.position;
                        float angle = Vector3.Angle(handNormal, posNormal);
                        if (Vector3.Distance(lastMousePos, realPos) > 0.1f && angle > 145 && Vector3.Distance(realPos, maskGoList[curreWriteStep].transform.position) < 2)
                        {
                            OnClickGo(maskGoList[curreWriteStep]);
                        }
                    }
                    // lastMousePos is updated on every held frame, so each check measures only
                    // that frame's movement.
                    lastMousePos = realPos;
                }

            }
            if (isStudentWrite && curreWriteGo != null)
            {
                if (Input.GetMouseButton(0))
                {
                    // curreWriteGo is set only when an "S" dot is hit; until then a press scales
                    // nothing.
                    curreWriteGo.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                }
                if (Input.GetMouseButtonUp(0))
                {
                    curreWriteGo.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                }
            }
            if (Input.GetKeyDown(KeyCode.L))
            {
                // Pressing L advances one step exactly as a notice would, passing a null notice.
                INotice i = null;
                NextStep(ref i);
            }
        }
        private int GetSceneType(int wordId)
        {
            // Ids found in no list fall through to type 1.
            int type = 1;
            List<int> list1 = new List<int>() { 10,14,17,18,21,22,24 };
            List<int> list2 = new List<int>() { 6, 9, 15, 19,23,25 };
            List<int> list3 = new List<int>() {1,3,4,7,8,12,16};
            List<int> list4 = new List<int>() { 2, 5, 11,13,20,26};



            if (list1.Contains(wordId))
            {
                type = 1;
            }
            else if (list2.Contains(wordId))
            {
                type = 2;
            }
            else if (list3.Contains(wordId))
            {
                type = 3;
            }
            else if (list4.Contains(wordId))
            {
                type = 4;
            }

            return type;
        }

        #endregion

        public void PlaySound(string wordSoundName)
        {
            // A pooled SoundNotice plays the named clip and goes straight back to the pool.
            var playSoundNotice = Pooling<SoundNotice>.From(null);
            playSoundNotice.PlayAudio(wordSoundName, false, null, 1f, 0f, false);
            Pooling<SoundNotice>.To(playSoundNotice, null);
        }
    }
}
