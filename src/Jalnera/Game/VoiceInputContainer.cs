/*
 * Runs one voice-recording evaluation at a time through the oral evaluation SDK and turns its
 * result into an assessment report. Normal start messages build SDK parameters from values fetched
 * through MethodParmsExtensions; stop messages capture the save flag, file path and result
 * callback, then stop the SDK through a deferred call. The SDK result waits, polled by a timer,
 * until a result callback exists, then is parsed per evaluation mode, falling back to zeroed
 * scores on a null result or an exception. Callbacks on a shared VoiceGetAudioCom component then
 * save the report, deliver it and reset per-recording state.
 */
using Jalnera.AppointerIOC.IOC;
using Jalnera.Applications;
using Jalnera.Applications.SDK;
using Jalnera.Applications.Data;
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.UI;
using System;
using System.IO;
using System.Runtime.Serialization;
using UnityEngine;
using UnityEngine.Events;

namespace Jalnera.Game
{
    public class VoiceInputContainer : ContainerIOC
    {

        /// <summary>
        /// The same int is cast to the SDK's EvalMode at start and stored as the report's EvalType;
        /// ParseOralResult parses only word (0) and sentence (1), so paragraph and free modes get
        /// no parsing.
        /// </summary>
        private const int EVALMODE_WORD = 0;
        private const int EVALMODE_SENTENCE = 1;
        private const int EVALMODE_PARAGRAPH = 2;
        private const int EVALMODE_FREEDOM = 3;


        /// <summary>
        /// Root folder for saved reports, computed once when the type initializes; saving and
        /// loading both append the caller's relative path to it.
        /// </summary>
        public static string PerPath = PathUtils.GetPath(AssetPathType.Local) + "/" + "AB_Res/" + "res/recording/";

        private int mEvalType;
        private int curWordID;
        /// <summary>
        /// Static, so the latest SDK result is shared by every instance of the container; Purge and
        /// the reset callback set it back to null.
        /// </summary>
        private static IOralServerResult mCurrentVoieceResult;
        /// <summary>
        /// Counts timer polls while waiting for the result callback; each arriving SDK result
        /// zeroes it.
        /// </summary>
        private int getResultCallbackCount = 0;
        private bool misSaveInDisk = false;
        /// <summary>
        /// Set by the abnormal stop and cleared at a normal start; while set, an arriving SDK
        /// result is stored but not parsed.
        /// </summary>
        private bool mIsAbnormalStop = false;
        /// <summary>
        /// Makes OnTAIStop parse at most once per recording; both start handlers set it back to
        /// false.
        /// </summary>
        private bool isTAIParse = false;
        /// <summary>
        /// Busy flag: set by both start handlers, which refuse to start while it is true, and
        /// cleared by both stop handlers and by OnTAIStop.
        /// </summary>
        private bool isStartVoice = false;
        string currentScentence;

        /// <summary>
        /// Static component created in Finish and shared across instances; SetVoiceAudioCom hands
        /// it each finished report.
        /// </summary>
        private static VoiceGetAudioCom voiceGetAudioCom;
        private VoiceWordParseUnit voiceWordParseUnit;
        private VoiceSentenceParseUnit voiceSentenceParseUnit;

        string mpath;
        private FramesTimer tempTimer;
        private AudioSource mAudio;
        GameObject getAudioClipEmptyObject;
        /// <summary>
        /// Caller's result callback, supplied with the stop message; result delivery waits for it
        /// or falls back to proxy data.
        /// </summary>
        private Action<IAssessmentReport> mGetTAIResult;

        /// <summary>
        /// Report currently in flight: the save, delivery and reset callbacks all read it, and the
        /// reset reclaims it.
        /// </summary>
        private IAssessmentReport curtReport;

        /// <summary>
        /// Registers pools for the two notice types under their names; Purge unregisters the same
        /// names.
        /// </summary>
        public override void Start()
        {
            base.Start();
            Register<VoiceRecordingOverNotice, INotice>("VoiceRecordingOverNotice", Pooling<VoiceRecordingOverNotice>.Instance);
            Register<VoiceAttributeNotice, INotice>("VoiceAttributeNotice", Pooling<VoiceAttributeNotice>.Instance);
        }


        #region LIFE_CYLE
        /// <summary>
        /// Binds the four recording messages and creates the audio component and parse units; Purge
        /// dereferences that component, so it expects Finish to have run first.
        /// </summary>
        public override void Finish()
        {
            base.Finish();
            SetAppoint<INotice>(this, OnStopVoice, ApplicationCSharpMsgConst.M_RECORDING_STOP);
            SetAppoint<INotice>(this, OnStopAbnormal, ApplicationCSharpMsgConst.M_RECORDING_STOP_ABNORMAL);
            SetAppoint<INotice>(this, OnStartVoice, ApplicationCSharpMsgConst.M_RECORDING_START);
            SetAppoint<INotice>(this, OnStartVoiceAbnormal, ApplicationCSharpMsgConst.M_RECORDING_START_ABNORMAL);
            InitVoiceGetAudioCom();
            InitVoiceParseUnit();
        }

        protected override void Purge()
        {
            base.Purge();
            Unregister<INotice>("VoiceRecordingOverNotice");
            Unregister<INotice>("VoiceAttributeNotice");
            mCurrentVoieceResult = null;
            misSaveInDisk = false;
            mpath = string.Empty;
            mGetTAIResult = null;
            mAudio = null;
            voiceGetAudioCom.onFininshToSetClipResult = null;
            voiceGetAudioCom.onFinishToSave = null;
            voiceGetAudioCom.onFinishToReset = null;


            Utils.Reclaim(voiceWordParseUnit);
            voiceWordParseUnit = null;

            Utils.Reclaim(voiceSentenceParseUnit);
            voiceSentenceParseUnit = null;

        }

        /// <summary>
        /// 给获取回来的音频材质 下载 + 管理组集播放用 + 统一保存用；
        /// </summary>
        private void InitVoiceGetAudioCom()
        {
            getAudioClipEmptyObject = new GameObject("getAudioEmptyObject");
            getAudioClipEmptyObject.name = "VoiceGetAudioCom";
            voiceGetAudioCom = getAudioClipEmptyObject.AddComponent<VoiceGetAudioCom>();
            Tester.Instance.Log(EDebugColor.log, "log: [录音容器]：初始化音频下载组件完毕。");
        }

        private void InitVoiceParseUnit()
        {
            voiceWordParseUnit = new VoiceWordParseUnit();
            voiceSentenceParseUnit = new VoiceSentenceParseUnit();
            voiceWordParseUnit.Init();
            voiceSentenceParseUnit.Init();
            Tester.Instance.Log(EDebugColor.warning, "warning: [录音容器]：所有录音解析器初始化完毕。");
        }
        #endregion

        #region METHODS


        #region EVENT Process

        /// <summary>
        /// 开始录音
        /// </summary>
        /// <param name="param"></param>
        private void OnStartVoice<T>(ref T param)
        {
            // Values are read under this key in a fixed sequence; the int reads are identical
            // calls, so only their position tells evaluation mode, text mode, storage mode and
            // word id apart.
            string path = "OnStartVoice";
            AudioSource _audio = MethodParmsExtensions.GetVar<AudioSource>(path, null);

            int _evalMode = MethodParmsExtensions.GetVar<int>(path, 0);
            int _textMode = MethodParmsExtensions.GetVar<int>(path, 0);
            float _scoreCoeff = MethodParmsExtensions.GetVar<float>(path, 0f);
            int _storageMode = MethodParmsExtensions.GetVar<int>(path, 0);
            string _content = MethodParmsExtensions.GetVar<string>(path, null);
            int _wordID = MethodParmsExtensions.GetVar<int>(path, 0);

            // A second start while busy is refused, but the key's values are still released so
            // they do not linger for the next call.
            if (isStartVoice)
            {
                MethodParmsExtensions.ReleaseVars(path);
                Tester.Instance.Log(EDebugColor.error, "error: [录音容器]：一个录音过程正在进行，不允许再次录音。"); return;
            }
            isStartVoice = true;
            mAudio = _audio;
            // Content is passed by reference next, so the trimmed text, not the raw input, reaches
            // refText below; the abnormal-stop flag is also cleared there.
            curWordID = _wordID;

            //录音代理组件配置
            InitProxyConfigAndWordContent(ref _content);
            Tester.Instance.Log(EDebugColor.log, "log: 正在上传的内容为：  " + _content + " 该内容的 wordID ： " + curWordID);

            mEvalType = _evalMode;
            if (mAudio != null) { mAudio.playOnAwake = false; }
            MethodParmsExtensions.ReleaseVars(path);

            Tester.Instance.Log(EDebugColor.log, "log: 录音容器，开始录音...");
            isTAIParse = false;
            IOralParam _param = new OralEvaParam();
            _param.evalMode = (EvalMode)_evalMode;
            _param.textMode = (TextMode)_textMode;
            _param.scoreCoeff = _scoreCoeff;

            // Storage mode 0 disables storage and any positive value enables it; a negative value
            // sets neither and keeps whatever OralEvaParam starts with.
            if (_storageMode == 0)
            {
                _param.storageMode = StorageMode.Disable;
            }
            if (_storageMode > 0)
            {
                _param.storageMode = StorageMode.Enable;
            }

            _param.refText = _content;

            // OnAndroidGetOralResult receives this recording's SDK result.
            SDKManager.Instance.GetSDK<IOralEvaluation>().StartRecord(_param, OnAndroidGetOralResult);
        }
        /// <summary>
        /// Clears the abnormal-stop flag and records the sentence later handed to the sentence
        /// parse unit: null or empty content is replaced by a placeholder sentence, and other
        /// content is trimmed in place, so the caller's variable changes too.
        /// </summary>
        private void InitProxyConfigAndWordContent(ref string _wordContent)
        {
            mIsAbnormalStop = false;
            if (_wordContent.IsNullOrEmpty())
            {
                Tester.Instance.Log(EDebugColor.log, "log: 录音开始  ，但传递的内容为空");
                currentScentence = "My currentScentence";
            }
            else
            {
                _wordContent = _wordContent.Trim();
                currentScentence = _wordContent;
            }
        }

        /// <summary>
        /// 录音非正常开始
        /// </summary>
        /// <param name="param"></param>
        private void OnStartVoiceAbnormal<T>(ref T param)
        {
            // Starts a sentence-mode recording with fixed settings and reference text, discarding
            // the one int passed with the message; unlike the normal start it releases the key
            // before the busy check.
            string path = "OnStartVoiceAbnormal";
            MethodParmsExtensions.GetVar<int>(path, 0);
            MethodParmsExtensions.ReleaseVars(path);
            if (isStartVoice)
            {
                Tester.Instance.Log(EDebugColor.error, "error: [录音容器]：一个录音过程正在进行，不允许再次录音。"); return;
            }
            isStartVoice = true;
            isTAIParse = false;
            // Sentence mode here routes parsing to the sentence unit in ParseOralResult.
            mEvalType = EVALMODE_SENTENCE;
            IOralParam param1 = new OralEvaParam();
            param1.evalMode = EvalMode.Sentence;
            param1.textMode = TextMode.Normal;
            param1.scoreCoeff = 1.0f;
            param1.storageMode = StorageMode.Disable;
            param1.refText = "my little O";

            SDKManager.Instance.GetSDK<IOralEvaluation>().StartRecord(param1, OnAndroidGetOralResult);
        }

        /// <summary>
        /// 结束录音
        /// </summary>
        /// <param name="param"></param>
        private void OnStopVoice<T>(ref T param)
        {
            Tester.Instance.Log(EDebugColor.warning, "warning: OnStopVoice..");

            string path = "OnStopVoice";
            // Save flag, relative save path and the caller's result callback are taken from this
            // key, in that order, before the key is released.
            misSaveInDisk = MethodParmsExtensions.GetVar<bool>(path, false);
            mpath = MethodParmsExtensions.GetVar<string>(path, null);
            mGetTAIResult = MethodParmsExtensions.GetVar<Action<IAssessmentReport>>(path, null);
            MethodParmsExtensions.ReleaseVars(path);
            Tester.Instance.Log(EDebugColor.warning, "warning: ============= OnStopVoice. ============ .ReleaseVars.. === ========== .over ");
            // The busy flag is cleared before the SDK stop, so a new start is accepted as soon as
            // this handler returns.
            isStartVoice = false;
            
            //需要在更加稳定的环境下回调给 Native，因此，此处延迟再调 Native 代码
            GameUpdater.Instance.CallLater(OnAndroidVoiceStop);

        }
        /// <summary>
        /// 安卓停止录音，最后一步环节，调用安卓 SDK 交互
        /// </summary>
        /// <param name="frame"></param>
        void OnAndroidVoiceStop(int frame)
        {
            Tester.Instance.Log(EDebugColor.warning, "warning: =============================   OnAndroidVoiceStop  ==========================..下一步  走 安卓 SDKManager 调用 SDK "); 
            SDKManager.Instance.GetSDK<IOralEvaluation>().StopRecord();
        }

        /// <summary>
        /// 录音非正常结束
        /// </summary>
        private void OnStopAbnormal<T>(ref T param)
        {
            Tester.Instance.Log(EDebugColor.warning, "warning: =============================   OnStopAbnormal<T>(ref T param)  ==========================..");

            string path = "OnStopAbnormal";
            MethodParmsExtensions.GetVar<int>(path, 0);
            MethodParmsExtensions.ReleaseVars(path);
            Tester.Instance.Log(EDebugColor.warning, "warning: ============= OnStopAbnormal<T>(ref T param). ============ .ReleaseVars.. === ========== .over ");
            // Marks the stop as abnormal so any result arriving afterwards is dropped, and stops
            // the SDK immediately rather than through a deferred call.
            mIsAbnormalStop = true;
            isStartVoice = false;

            SDKManager.Instance.GetSDK<IOralEvaluation>().StopRecord();
        }

        /// <summary>
        /// 回调到此处解析数据
        /// </summary>
        /// <param name="_oralResult"></param>
        private void OnAndroidGetOralResult(IOralServerResult _oralResult)
        { 
            Tester.Instance.Log(EDebugColor.warning, "warning: ================== OnAndroidGetOralResult(IOralServerResult _oralResult) =================== ");

            // Each arriving result zeroes the poll counter and replaces the shared result; then an
            // abnormal stop ends the flow without parsing, a missing result callback starts a
            // polling timer, and otherwise parsing is deferred to OnTAIStop.
            getResultCallbackCount = 0;
            Tester.Instance.Log(EDebugColor.log, "log: [Android] Voice input, record finish..");
            mCurrentVoieceResult = _oralResult;

            if (mIsAbnormalStop)
            {
                Utils.Reclaim(tempTimer);
                Tester.Instance.Log(EDebugColor.log, "log: [Android] 录音非正常停止");
                getResultCallbackCount = 0; return;
            }

            if (mGetTAIResult == null)
            {
                Tester.Instance.Log(EDebugColor.warning, "warning: [Android] Voice input, record finish..mGetTAIResult is null,start to check mGetTAIResult ");
                // Each poll goes to OnWaitTimerFinish, which restarts this timer while the
                // callback is still missing.
                tempTimer = new FramesTimer(0.5f, 1);
                tempTimer.Start(OnWaitTimerFinish);

                return;
            }

            Utils.Reclaim(tempTimer);

            //解析数据回馈到语音控制器
            GameUpdater.Instance.CallLater(OnTAIStop);
        }

        /// <summary>
        /// 超出移动端安卓的回调时间延迟，等待客户端解析结果回调（安卓返回赋值数据）
        /// </summary>
        private void OnWaitTimerFinish()
        {
            // Checks in order: an abnormal stop ends polling without parsing, a callback that has
            // arrived starts parsing, and too many polls start parsing anyway without a callback.
            Tester.Instance.Log(EDebugColor.warning, "warning: check mGetTAIResult ");
            //中途非正常停止
            if (mIsAbnormalStop)
            {
                Utils.Reclaim(tempTimer);
                Tester.Instance.Log(EDebugColor.log, "log: [Android] 录音非正常停止");
                getResultCallbackCount = 0; return;
            }

            //获取报告成功
            if (mGetTAIResult != null)
            {
                Utils.Reclaim(tempTimer);
                //解析数据回馈到语音控制器
                GameUpdater.Instance.CallLater(OnTAIStop);
                return;
            }

            //执行获取回调方法次数超过  20 次
            if (getResultCallbackCount > 20)
            {
                Tester.Instance.Log(EDebugColor.warning, "warning: 尝试获取录音回调失败，获取次数超过 " + 20 + " 次，执行录音处理方法");

                //解析数据回馈到语音控制器
                GameUpdater.Instance.CallLater(OnTAIStop);
                return;
            }

            if (mGetTAIResult == null)
            {
                tempTimer.Restart();
            }
            else
            {
                Utils.Reclaim(tempTimer);
                //解析数据回馈到语音控制器
                GameUpdater.Instance.CallLater(OnTAIStop);
            }
            // Trace: the counter starts at 0 and the timer restarts on counts 0 through 20, so the
            // poll that sees 21 goes to OnTAIStop after 21 restarts.
            getResultCallbackCount++;
        }

        #region 解析数据
        /// <summary>
        /// 解析数据
        /// </summary>
        /// <param name="frame"></param>
        private void OnTAIStop(int frame)
        {
            Tester.Instance.Log(EDebugColor.warning, "warning: ================== OnTAIStop =================== ");

            // The guard keeps a second call from parsing or delivering another report for the same
            // recording.
            if (isTAIParse)
            { return; }
            isTAIParse = true;
            isStartVoice = false;
            IAssessmentReport assessmentReport = new AssessmentReport();
            // A fresh report takes the mode from the start handler, which selects the parse unit
            // below.
            assessmentReport.EvalType = mEvalType;
            Tester.Instance.Log(EDebugColor.log, "log: [录音容器]：开始解析数据");
            // With no SDK result, the report is zero-scored on a later call through curtReport,
            // skipping Init.
            if (mCurrentVoieceResult == null)
            {
                Tester.Instance.Log(EDebugColor.log, "log: [录音容器]：腾讯语音回传为空，初始化随机数据");
                curtReport = assessmentReport;
                GameUpdater.Instance.CallLater(LaterToSetAuto);
                return;
            }

            assessmentReport.Init();

            // Whether or not parsing succeeds, the report goes to the audio component; only an
            // exception replaces its scores with zeros first.
            try
            {
                //解析
                bool parseflag = ParseOralResult(ref assessmentReport);
                if (parseflag)
                {
                    SetVoiceAudioCom(ref assessmentReport);
                }
                else
                {
                    SetVoiceAudioCom(ref assessmentReport);
                }
            }
            catch (Exception ex)
            {
                Tester.Instance.Log(EDebugColor.error, "error: [录音容器]：语音处理失败，出现异常捕捉，赋予默认值 ，异常结果为：  " + ex);

                SetAutoData(ref assessmentReport);
            }

        }
        private void LaterToSetAuto(int frame)
        {
            SetAutoData(ref curtReport);
        }

        /// <summary>
        /// Zeroes the scores, then hands the report on exactly as a parsed one would be.
        /// </summary>
        private void SetAutoData(ref IAssessmentReport assessmentReport)
        {
            SetAutoDataToReport(ref assessmentReport);
            SetVoiceAudioCom(ref assessmentReport);
        }

        /// <summary>
        /// Stores the report as the one in flight, copies the SDK audio URL when a result exists,
        /// and wires the completion steps onto the shared component: clip bytes into the report,
        /// save, delivery to the caller, and reset; needRequest is set only after every callback is
        /// in place.
        /// </summary>
        private void SetVoiceAudioCom(ref IAssessmentReport assessmentReport)
        {
            curtReport = assessmentReport;
            if (mCurrentVoieceResult != null)
            {
                voiceGetAudioCom.AudioUrl = mCurrentVoieceResult.AudioUrl;
            }
            voiceGetAudioCom.onFininshToSetClipResult = assessmentReport.GetClipFromWebToBytes;
            voiceGetAudioCom.onFinishToSave = CanSave;
            voiceGetAudioCom.onFinishToDoNext = CallMgetTAIResult;
            voiceGetAudioCom.onFinishToReset = ResetCurrentVoieceResult;
            voiceGetAudioCom.needRequest = true;
        }
        
        /// <summary>
        /// Delivers to the stop message's callback when present; otherwise it reads the notice
        /// stored on the modules data proxy, takes its save flag and path, calls its callback, and
        /// returns the notice to its pool.
        /// </summary>
        private void CallMgetTAIResult()
        {
            if (mGetTAIResult != null)
            {
                mGetTAIResult(curtReport);
            }
            else
            {
                Tester.Instance.Log(EDebugColor.log, "log: [录音容器回调检测]： 正常流程获取回调失败 ，尝试从中间件获取");

                VoiceRecordingOverNotice tempPbFollowReadData = ApplicationExtensions.GetDataProxy<ProxyModulesData>(Consts.PROXY_MODULES_DATA).tempPbFollowReadData;
                if (tempPbFollowReadData != null)
                {
                    misSaveInDisk = tempPbFollowReadData.isSaveInDisk;
                    mpath = tempPbFollowReadData.path;
                    if (tempPbFollowReadData.getTAIResult != null)
                    {
                        tempPbFollowReadData.getTAIResult(curtReport);
                    }
                    else
                    {
                        Tester.Instance.Log(EDebugColor.warning, "warning: [录音容器回调检测]： 尝试获取录音回调失败 ，录音结束结果回调未执行");
                    }
                }
                else
                {
                    Tester.Instance.Log(EDebugColor.error, "error: [录音容器回调检测]： 尝试获取录音回调失败 ，无法获取中间件数据，录音结束结果回调未执行");
                }
                Pooling<VoiceRecordingOverNotice>.To(tempPbFollowReadData);
            }
        }
        /// <summary>
        /// Ends a recording: sets the mode back to 1, the sentence constant, clears save settings,
        /// callback and the shared SDK result, and reclaims the in-flight report.
        /// </summary>
        private void ResetCurrentVoieceResult()
        {
            Tester.Instance.Log(EDebugColor.log, "log: [录音容器]： 一个录音流程结束，释放该流程所有资源");
            mEvalType = 1;
            curWordID = 100;
            misSaveInDisk = false;
            currentScentence = "My currentScentence";
            mpath = string.Empty;
            mGetTAIResult = null;
            Utils.Reclaim(curtReport);
            mCurrentVoieceResult = null;
        }
        
        #region 报告解析
        /// <summary>
        /// 解析各种报告
        /// </summary>
        /// <param name="assessmentReport"></param>
        /// <returns></returns>
        private bool ParseOralResult(ref IAssessmentReport assessmentReport)
        { 
            // A missing report or SDK result zero-scores the report here and returns false.
            if (assessmentReport == null || mCurrentVoieceResult == null)
            {
                Tester.Instance.Log(EDebugColor.log, "log:[录音容器]：mCurrentVoieceResult为空 ，返回");
                SetAutoData(ref assessmentReport);
                return false;
            }

            assessmentReport.AudioUrl = mCurrentVoieceResult.AudioUrl;
            bool flag = false;
            // Example: EvalType 0 goes to the word unit, 1 to the sentence unit, and 2 or 3 return
            // false with the report left as Init set it plus the audio URL.
            switch (assessmentReport.EvalType)
            {
                case 0:
                    flag = ParseWords(ref assessmentReport);
                    break;
                case 1:
                    flag = ParseScentence(ref assessmentReport);
                    break;
                default:
                    break;
            }
            return flag;
        }
        private bool ParseWords(ref IAssessmentReport assessmentReport)
        {
            Tester.Instance.Log(EDebugColor.log, "log: [录音容器]： 当前模式为：词模式，调用词处理单元。");
            string error = string.Empty;
            // The word unit needs the SDK result and the word id from the start message before it
            // parses.
            voiceWordParseUnit.NeedParseVoice = mCurrentVoieceResult;
            voiceWordParseUnit.SetCurentWord(curWordID);
            return voiceWordParseUnit.ParseVoice(ref assessmentReport, ref error);
        }
        private bool ParseScentence(ref IAssessmentReport assessmentReport)
        {
            Tester.Instance.Log(EDebugColor.log, "log: [录音容器]： 当前模式为：段落模式，调用段落处理单元。");
            bool isParseSuccessed = false;
            voiceSentenceParseUnit.NeedParseVoice = mCurrentVoieceResult;
            // Parsing runs only if the unit first accepts the report for the current sentence;
            // otherwise the result is false.
            if (voiceSentenceParseUnit.SetAssessmentReportForSentence(ref assessmentReport, ref currentScentence))
            {
                isParseSuccessed = voiceSentenceParseUnit.ParseVoice(ref assessmentReport, ref currentScentence);
            }
            return isParseSuccessed;
        }
        #endregion 


        /// <summary>
        /// 确定保存记录
        /// </summary>
        public void CanSave()
        {
            // Saves the in-flight report with the save flag and path captured at stop.
            SaveAssessmentReport(curtReport, misSaveInDisk, mpath);
        }

        /// <summary>
        /// 保存录音记录
        /// </summary>
        /// <param name="assessmentReport"></param>
        private void SaveAssessmentReport(IAssessmentReport assessmentReport, bool _canSaveInDisk, string _path)
        {
            Tester.Instance.Log(EDebugColor.log, _canSaveInDisk, "log:保存记录！");
            Tester.Instance.Log(EDebugColor.log, !_canSaveInDisk, "log:不保存记录！");
            Tester.Instance.Log(EDebugColor.log, _canSaveInDisk && string.IsNullOrEmpty(_path), "log: 若保存记录，指定的路径不能为空！");
            // A file is written only when saving is on and the path is non-empty; otherwise
            // nothing happens beyond the conditional logs above.
            if (_canSaveInDisk)
            {
                if (!string.IsNullOrEmpty(_path))
                {
                    SaveDataToFile(assessmentReport as AssessmentReport, _path);
                }
            }
            else
            {
                return;
            }
        }
        
        #region 保存报告
        /// <summary>
        /// 存储到本地文件
        /// </summary>
        private void SaveDataToFile(AssessmentReport _assessmentReport, string _path)
        {
            FileOperater fileOperater = new FileOperater();
            FileCommandInfo fileCommandInfo = new FileCommandInfo();
            fileCommandInfo.FileReadType = FileCommandInfo.FileCommandInfoReadType.Bytes;
            fileCommandInfo.FileFullName = PerPath + _path;
            // ToArray copies the whole buffer regardless of the stream position left by
            // serialization.
            fileCommandInfo.DataBytes = SerializeBinary(_assessmentReport).ToArray();
            fileOperater.WriteFile(ref fileCommandInfo);
            fileCommandInfo.Dispose();
            fileOperater = null;
        }
        /// <summary>
        /// 获取本地存储的报告
        /// </summary>
        /// <param name="_path"></param>
        /// <returns></returns>
        public static AssessmentReport GetAssessmentReport(string _path)
        {
            // Returns null for an empty path or a missing file; otherwise reads the bytes and
            // deserializes them through the restricting binder, and a disallowed type makes
            // deserialization throw.
            if (string.IsNullOrEmpty(_path))
            {
                Tester.Instance.Log(EDebugColor.log, "log: 加载本地报告路径为空"); return null;
            }
            string temPath = PerPath + _path;
            FileOperater fileOperater = new FileOperater();
            FileCommandInfo fileCommandInfo = new FileCommandInfo();
            fileCommandInfo.FileReadType = FileCommandInfo.FileCommandInfoReadType.Bytes;
            fileCommandInfo.FileFullName = temPath;
            if (!System.IO.File.Exists(temPath))
            {
                Tester.Instance.Log(EDebugColor.log, "log: 加载本地报告路径为空  ", _path); return null;
            }
            fileOperater.ReadFile(ref fileCommandInfo);
            // The as cast yields null when the stored root object is not an AssessmentReport.
            AssessmentReport temReport = DeSerializeBinary(new MemoryStream(fileCommandInfo.DataBytes)) as AssessmentReport;
            fileCommandInfo.Dispose();
            fileOperater = null;
            temPath = string.Empty;
            return temReport;
        }
        #endregion

        /// <summary>
        /// 设置参数为默认
        /// </summary>
        /// <param name="assessmentReport"></param>
        private void SetAutoDataToReport(ref IAssessmentReport assessmentReport)
        {
            // Zeroes accuracy, completion, fluency, speech rate, pause count and suggested score;
            // any other report data is left unchanged.
            assessmentReport.PronAccuracy = 0f;
            assessmentReport.PronCompletion = 0f;
            assessmentReport.PronFluency = 0f;
            assessmentReport.speechRate = 0f;
            assessmentReport.pauseCount = 0;
            assessmentReport.SuggestedScore = 0f;
        }
        
        #region 二进制序列化保存
        private MemoryStream SerializeBinary(object request)
        {
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            MemoryStream memStream = new MemoryStream();
            formatter.Serialize(memStream, request);
            return memStream;
        }
        private static object DeSerializeBinary(MemoryStream memStream)
        {
            // Rewinds first so reading starts at the first byte whatever position the stream had;
            // the stream is closed after reading.
            memStream.Position = 0;
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            formatter.Binder = new ReportSerializationBinder();
            object newobj = formatter.Deserialize(memStream);
            memStream.Flush();
            memStream.Close();
            memStream.Dispose();
            return newobj;
        }

        /// <summary>
        /// 只允许报告相关的类型参与反序列化
        /// </summary>
        private sealed class ReportSerializationBinder : SerializationBinder
        {
            /// <summary>
            /// Resolves each type the stream names, by name and assembly; an unresolvable or
            /// disallowed type throws SerializationException, which aborts the whole
            /// deserialization.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (type == null || !IsAllowedType(type))
                {
                    throw new SerializationException("不允许反序列化的类型： " + typeName);
                }
                return type;
            }

            /// <summary>
            /// Recursive filter: arrays are judged by their element type, delegates are refused,
            /// closed generics need every type argument allowed and are then judged by their
            /// definition, types from the report's assembly pass, and core-library types pass only
            /// if primitive, enum, string, one of the listed value types, or in
            /// System.Collections.Generic; everything else is refused.
            /// </summary>
            private static bool IsAllowedType(Type type)
            {
                if (type.IsArray)
                {
                    return IsAllowedType(type.GetElementType());
                }
                if (typeof(Delegate).IsAssignableFrom(type))
                {
                    return false;
                }
                // Example: List<int> passes since int is primitive and List<> sits in
                // System.Collections.Generic of the core library, while Dictionary<string, Action>
                // fails because Action is a delegate.
                if (type.IsGenericType && !type.IsGenericTypeDefinition)
                {
                    foreach (Type argument in type.GetGenericArguments())
                    {
                        if (!IsAllowedType(argument)) { return false; }
                    }
                    type = type.GetGenericTypeDefinition();
                }
                if (type.Assembly == typeof(AssessmentReport).Assembly)
                {
                    return true;
                }
                if (type.Assembly != typeof(object).Assembly)
                {
                    return false;
                }
                return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)
                    || type == typeof(DateTime) || type == typeof(TimeSpan) || type == typeof(Guid)
                    || type.Namespace == "System.Collections.Generic";
            }
        }
        #endregion

        #endregion

        #endregion

        #endregion
    }
}
