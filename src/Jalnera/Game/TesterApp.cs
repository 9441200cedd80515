/*
 * Registers the application's numbered log message templates with the shared Tester when the
 * singleton is constructed. It also groups debug helpers that log resource-update progress, store
 * editor-only local values, and force the game into a lesson or open a study report for testing.
 * Those helpers carry ConditionalAttribute for G_LOG or G_EDITOR, so in a build where that symbol
 * is not defined at the call site, each call and the evaluation of its arguments are left out.
 * IsChildrenInfoError is the only public method without such an attribute. Log calls, including
 * those here, pick a template by one of the LOG constants.
 */
using System.Text;
using System.Collections.Generic;
using Jalnera.Applications.SDK;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;
using Jalnera.Framework.Tools;
using System;

namespace Jalnera.Game
{
    // ReSharper disable once InconsistentNaming
    public class TesterApp : Singletons<TesterApp>, ITester
    {
        #region 测试小游戏
        /// <summary>
        /// Both are const, so code in other assemblies that reads them has their values compiled in
        /// and sees a change only after it is rebuilt.
        /// </summary>
        public const bool IS_TEST_NEXT_GAME_STEP_LEVEL = false;
        public const int TEST_NEXT_GAME_STEP_LEVEL = 2;

        #endregion

        #region interfaces
        public string Name { get; set; }
        #endregion

        /// <summary>
        /// Template IDs passed to Tester.Log. Each value equals its suffix, and LOG (-1) maps to a
        /// bare "{0}" template that prints whatever message it is given.
        /// </summary>
        public const int LOG    = -1;
        public const int LOG0 = 0;
        public const int LOG1 = 1;
        public const int LOG2 = 2;
        public const int LOG3 = 3;
        public const int LOG4 = 4;
        public const int LOG5 = 5;
        public const int LOG6 = 6;
        public const int LOG7 = 7;
        public const int LOG8 = 8;
        public const int LOG9 = 9;
        public const int LOG10 = 10;
        public const int LOG11 = 11;
        public const int LOG12 = 12;
        public const int LOG13 = 13;
        public const int LOG14 = 14;
        public const int LOG15 = 15;
        public const int LOG16 = 16;
        public const int LOG17 = 17;
        public const int LOG18 = 18;
        public const int LOG19 = 19;
        public const int LOG20 = 20;
        public const int LOG21 = 21;
        public const int LOG22 = 22;
        public const int LOG23 = 23;
        public const int LOG24 = 24;
        public const int LOG25 = 25;
        public const int LOG26 = 26;
        public const int LOG27 = 27;
        public const int LOG28 = 28;
        public const int LOG29 = 29;
        public const int LOG30 = 30;
        public const int LOG31 = 31;
        public const int LOG32 = 32;
        public const int LOG33 = 33;
        public const int LOG34 = 34;
        public const int LOG35 = 35;
        public const int LOG36 = 36;
        public const int LOG37 = 37;
        public const int LOG38 = 38;
        public const int LOG39 = 39;
        public const int LOG40 = 40;

        /// <summary>
        /// Filled only by the G_EDITOR AddLocalDataValueForEditor overloads, which store int and
        /// float values as their ToString text.
        /// </summary>
        private KeyValueList<string, string> mLocalDataForEditor = new KeyValueList<string, string>();

        public TesterApp()
        {
            // The same instance is the first argument of every AddLogger call below. The
            // placeholders in each template line up with the values its callers pass, e.g.
            // LogResUpdate passes a path and two version strings for the three placeholders of
            // LOG24.
            var tester = Tester.Instance;
            tester.AddTester(this);

            #region 添加日志配置
            tester.AddLogger(this, LOG, "{0}");
            tester.AddLogger(this, LOG0, "log: token set to {0} refresh token is {1}");
            tester.AddLogger(this, LOG1, "error: NET ERROR: {0}");
            tester.AddLogger(this, LOG2, "error: NET ERROR content: {0}");
            tester.AddLogger(this, LOG3, "Call Server Error {0}");
            tester.AddLogger(this, LOG4, "error: Server result is error.");
            tester.AddLogger(this, LOG5, "{0} ready..");
            tester.AddLogger(this, LOG6, "log: Cache tokenRequest.ReciveID {0} : {1}");
            tester.AddLogger(this, LOG7, "warning: Requeset action is empty");
            tester.AddLogger(this, LOG8, "warning: Invalid server requeset.");
            tester.AddLogger(this, LOG9, "warning: net task id is repeats.");
            tester.AddLogger(this, LOG10, "warning: net task id is not cache, reciveID is {0}");
            tester.AddLogger(this, LOG11, "log: Get guest data, net task id is {0}");
            tester.AddLogger(this, LOG12, "log: NetCommand get server result json, it is {0}");
            tester.AddLogger(this, LOG13, "log: NetCommand get server result, recive id is {0}");
            tester.AddLogger(this, LOG14, "Flush local player string value: {0} = {1}");
            tester.AddLogger(this, LOG15, "Flush local player int value: {0} = {1}");
            tester.AddLogger(this, LOG16, "Flush local player float value: {0} = {1}");
            tester.AddLogger(this, LOG17, "AB file version changed {0} -> {1}, res name is {2}");
            tester.AddLogger(this, LOG18, "AB file loaded: {0}, Dir: {1}");
            tester.AddLogger(this, LOG23, "log: add first loader {0}");
            tester.AddLogger(this, LOG24, "log: Check res update, file is {0}. current is {1}, newest is {2}");
            tester.AddLogger(this, LOG19, "warning: Player prefab delete key: {0}");
            tester.AddLogger(this, LOG21, "error: index outside of var userParams.");
            tester.AddLogger(this, LOG25, "log: 游戏资源卸载 {0}");
            tester.AddLogger(this, LOG26, "log: Will change to state {0} after transition on top.");
            tester.AddLogger(this, LOG27, "log: Call NOTICE_WAITING_FOR_MISSION_PROCESS_SYNC {0}");
            tester.AddLogger(this, LOG28, "保存数据到本地: ====>>>>  {0}");
            tester.AddLogger(this, LOG29, "log: Transfer study title menu click: {0}");
            tester.AddLogger(this, LOG30, "log: user id: {0} child id: {1}");
            tester.AddLogger(this, LOG31, "开始加载视频 {0}/{1} ----- {2}");
            tester.AddLogger(this, LOG32, "视频加载进度: {0}/{1}");
            tester.AddLogger(this, LOG33, "log: Choose level {0}");
            tester.AddLogger(this, LOG34, "warning: [游戏数据发送失败] {0}");
            tester.AddLogger(this, LOG35, "log: [游戏数据发送成功] {0}");
            tester.AddLogger(this, LOG36, "log: [SAVE GAME DATA ]: {0}");
            tester.AddLogger(this, LOG37, "log: Version {0}: {1}, dir = {2}, version = {3}");
            tester.AddLogger(this, LOG38, "log: 关卡 {0} 获得的星星为 {1}");
            tester.AddLogger(this, LOG39, "PayOrder result is {0}");
            // Unlike the other registrations, LOG40 also passes an empty string and
            // OnLessonDataConfigIDEmpty, the method that opens an alert saying the recommended
            // lesson's config id is empty.
            tester.AddLogger(this, LOG40, "{0}", "", OnLessonDataConfigIDEmpty);
            #endregion
        }


        #region 打印日志
        private void OnLessonDataConfigIDEmpty()
        {
            UIUtils.OpenAlert("错误", "推荐课的配置id为空");
        }

        [System.Diagnostics.Conditional("G_LOG")]
        public void CheckWillIgnoreVersoinForEditor(ref string mCurVersionTemp, ref IResVersionInfo resVersInfo, ref ResVersion mResVersionTemp, ref bool result)
        {
        }

        [System.Diagnostics.Conditional("G_LOG")]
        public void LogResUpdateFailed()
        {
            // Writes straight to the device log through DebugUtils rather than through a Tester
            // template.
            DebugUtils.LogToDevice("Check resouce update failed...");
        }

        [System.Diagnostics.Conditional("G_LOG")]
        public void ClearResVersionForEditor(ref ResVersionConfig target)
        {
        }

        [System.Diagnostics.Conditional("G_LOG")]
        public void CheckAndLogResVersionCountIsEmpty(ref List<JSONObject> list)
        {
            // list must be non-null; a non-empty list logs nothing.
            if (list.Count == 0)
            {
                Singletons<Tester>.Instance.Log(LOG, "SERVER error: resource version list count is 0.");
            }
        }

        [System.Diagnostics.Conditional("G_LOG")]
        public void LogResUpdate(ref StringBuilder mSbdTemp, string mResDirTemp, int cureVersion, int newestVersion)
        {
            // The path is the base from PathUtils.GetPath with "/" and the resource directory
            // appended, built through the caller's StringBuilder passed by ref, then logged
            // through LOG24 with both version numbers as text.
            var path = GExtension.Append(PathUtils.GetPath(), ref mSbdTemp, "/", mResDirTemp);
            Singletons<Tester>.Instance.Log(LOG24, path, cureVersion.ToString(), newestVersion.ToString());
        }

        [System.Diagnostics.Conditional("G_EDITOR")]
        public void AddLocalDataValueForEditor(string keyName, string data)
        {
            mLocalDataForEditor[keyName] = data;
        }

        [System.Diagnostics.Conditional("G_EDITOR")]
        public void AddLocalDataValueForEditor(string keyName, int data)
        {
            mLocalDataForEditor[keyName] = data.ToString();
        }

        [System.Diagnostics.Conditional("G_EDITOR")]
        public void AddLocalDataValueForEditor(string keyName, float data)
        {
            mLocalDataForEditor[keyName] = data.ToString();
        }

        [System.Diagnostics.Conditional("G_LOG")]
        public void GetServerRetMsgByAppend(ref string result, string retMsg)
        {
            // result is extended with retMsg only in builds that define G_LOG; elsewhere the whole
            // call is dropped and the caller's string stays as it was.
            result = GExtension.Append(result, retMsg);
        }

        [System.Diagnostics.Conditional("G_LOG")]
        public void TestVideoGameData(ref int level, ref string currentWord, ref string[] curWord)
        {
        }

        [System.Diagnostics.Conditional("G_LOG")]
        public void LogResVersions(int resNeedUpdateCount, UnityEngine.Object logTarget, ref IResVersionGetNotice notice)
        {
            string msg1 = string.Format("Will load new res, total {0}", resNeedUpdateCount.ToString());
            DebugUtils.LogInColorAndSignIt(logTarget, "#876789", msg1);
            // Reads notice.Result at indexes 0 to resNeedUpdateCount - 1, so the count must not
            // exceed the length of Result.
            for (int i = 0; i < resNeedUpdateCount; i++)
            {
                DebugUtils.LogInColorAndSignIt(logTarget, "#876787", "New res: ", notice.Result[i].ResourceName);
            }
            DebugUtils.LogInColorAndSignIt(logTarget ,"assets loader queue commited.");
        }

        /// <summary>
        /// 快捷入口，强行把一个游戏进行
        /// </summary>
        /// <param name="level"></param>
        /// <param name="currentWord"></param>
        /// <param name="lesson">对应你要测入门第几课 1, 2, 3, 4</param>
        [System.Diagnostics.Conditional("G_LOG")]
        public void TestQuickEnterLesson(int level = 3, string currentWord = "1", int lesson = 1)
        {
            // Fakes a mission. It fills the missions data proxy with the given word and game type
            // 5 and picks a stage ID for the lesson. It then points the mission state machine at
            // GAME_VIDEO_LESSON with a pooled parameter that carries the level and word. A lesson
            // outside 1 to 4 matches no case and leaves StageIDs as the proxy already held it.
            var gStateMachine = FinessECS.SearchComponent<MissionFSMComponent>("missionFSM");
            var videoGameState = Pooling<MissionGameVideoStateParam>.From();
            // 启动一个假的任务
            var pm = ApplicationExtensions.GetDataProxy<ProxyEnMissions>(Consts.PROXY_EN_MISSIONS);
            pm.Words = new string[] { currentWord };
            pm.GameType = 5;
            switch (lesson)
            {
                case 1:
                    pm.StageIDs = new string[] { "500001" }; // 入门第1课
                    break;
                case 2:
                    pm.StageIDs = new string[] { "500002" }; // 入门第2课
                    break;
                case 3:
                    pm.StageIDs = new string[] { "500003" }; // 入门第3课
                    break;
                case 4:
                    pm.StageIDs = new string[] { "500005" }; // 入门第4课
                    break;
            }
            videoGameState.level = level; // 设定关卡
            videoGameState.currentWord = currentWord;
            gStateMachine.StateName = MissionStateNames.GAME_VIDEO_LESSON;
            gStateMachine.StateParam = videoGameState;
        }

        [System.Diagnostics.Conditional("G_LOG")]
        public void TestStudyReportUIAndBackMainest(int level = 2, int word = 2)
        {
            var reportUIParam = new StudyReportUIArg();
            reportUIParam.word = "2";
            reportUIParam.level = 2;
            UIService<UIManager>.Instance.OpenUI(this, reportUIParam);
        }

        [System.Diagnostics.Conditional("G_LOG")]
        public void TestAlwalsExpire()
        {
        }
        #endregion

        public void IsChildrenInfoError(string value, int code)
        {
            // Only a null or empty value raises the alert; the error code is appended to the
            // message, e.g. code 12 ends it with 12.
            if (StringExtensions.IsNullOrEmpty(value))
            { UIUtils.OpenAlert("提示", "获取儿童信息时异常。错误号：".Append(code.ToString())); }
        }
    }
}
