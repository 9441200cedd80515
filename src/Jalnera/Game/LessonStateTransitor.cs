/*
 * Starts a selected lesson once camera and audio permissions allow it, and provides the level-1
 * lesson holder, which delegates its work to LessonDataOperater. Commit keeps the missions proxy
 * and looks up the native SDK. With no SDK nothing starts. With either permission missing, a
 * permission widget bundle is loaded and opened with a confirm action; otherwise the lesson starts
 * at once. Starting sets the mission FSM component's state name and a pooled parameter, then
 * dispatches the lesson-begin notice.
 */
using Jalnera.Framework.Loaders;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;
using System.Collections.Generic;
namespace Jalnera.Game
{
    using Applications;
    using Applications.UI;
    using Framework;
    using Framework.Managers;
    using Framework.Tools;
    using UnityEngine.Events;

    public class LessonStateTransitor
    {
        /// <summary>
        /// Must be set before Commit; it is read when the lesson starts and then set to null, so
        /// each start needs it assigned again.
        /// </summary>
        public LessonViewItemData lessonData;
        private ProxyEnMissions mProxyEnMissions;
		private Jalnera.Applications.SDK.INativeSDK nativeSDK;

		public void Commit(ref ProxyEnMissions proxyEnMissions)
        {
            mProxyEnMissions = proxyEnMissions;
            string _serverIDValue = mProxyEnMissions.Words[0];
            string _data = lessonData.lessonID.ToString();
			Jalnera.Framework.Tools.Singletons<Tester>.Instance.Log(-1,
				!(_serverIDValue == _data), "warning: Word id do not match to server data, server data is " + _serverIDValue);
			nativeSDK = Jalnera.Framework.Tools.Singletons<Jalnera.Applications.SDK.SDKManager>.Instance.GetSDK<Jalnera.Applications.SDK.INativeSDK>();
			// Without a native SDK the method returns with no lesson started and no permission
			// prompt shown.
			if (nativeSDK == null)
            {
				return;
			}
			if (!nativeSDK.HasPermisison(Jalnera.Applications.SDK.PermissionRequestCode.CAMERA) ||
				!nativeSDK.HasPermisison(Jalnera.Applications.SDK.PermissionRequestCode.RECORD_AUDIO))
			{
				CheckUI();
				return;
			}
			OnMessagePromotOpen();
		}

		private void CheckUI()
		{
			// The loading widget shown here is dismissed in PermissionLoaded once the bundle has
			// loaded.
			NormalLoadingWidget.Loading();
			SimpleLoader _simpleLoader = new SimpleLoader() { IsAutoRelease = true };
			_simpleLoader.OnLoaded = new System.Action<SimpleLoader>(PermissionLoaded);
			_simpleLoader.AddABUpdate(Consts.GetUIABName("ui_permission_denied_widget", true), Consts.TailWithDotAB("ui_permission_denied_widget"), true, false);
		}

		void PermissionLoaded(SimpleLoader loader)
		{
			NormalLoadingWidget.Loaded();
			PermissionArg _arg = new PermissionArg();
			// Confirming in the opened UI leads to CheckPermissions, which goes on to start the
			// lesson.
			_arg.confirmAction = new UnityAction(CheckPermissions);

			UIService<UIManager>.Instance.OpenUI(this, _arg);
		}

		void CheckPermissions()
		{
			OnMessagePromotOpen();
		}

		private void OnMessagePromotOpen()
		{
			if (mProxyEnMissions != null) {
				UnityEngine.Debug.Log("进入正常课程");
                mProxyEnMissions.IsReportGame = false;
			}
			var fsmComp = FinessECS.SearchComponent<MissionFSMComponent>("missionFSM");
            var param = Pooling<MissionGameVideoStateParam>.From();
            // Level and word are copied into the parameter before lessonData is cleared below.
            param.level = lessonData.level;
            param.currentWord = lessonData.lessonID.ToString();
			fsmComp.StateName = MissionStateNames.GAME_VIDEO_LESSON;
			fsmComp.StateParam = param;
			lessonData = null;
			NoticeManagerExtensions.Dispatch(Consts.NOTICE_LESSON_BEGIG);
		}
	}

	// 兼容历史代码
	public class LessonDataLevel_1 : ILessonDataHolder<IItemData>, ILessonDataCreater
	{
		private LessonDataOperater mChecker;
		public LessonDataLevel_1()
		{
			LessonSteps = new List<int> { 5, 1 };
			Level = 1;
			mChecker = new LessonDataOperater();
			LessonData = new List<IItemData>();
		}

		void AddBeginnerLesson()
		{
			LessonData.Add(new LessonViewItemData()
			{
				dataIndex = 0,
				lessonID = 0,
				level = Level,
				progress = -1
			});
		}

		public void CreateAndAddLessonData(int IDValue)
		{
			LessonViewItemData _itemData = mChecker.CreateViewItemData(IDValue, this);
			LessonData.Add(_itemData);
			// The item is added to LessonData before the quick-lesson entry is checked against it.
			mChecker.ShouldUpdateQuickLesson(ref _itemData);
		}

		public void FillLessonConfigData(int IDValue, ref ModelConfigBase dataSource)
		{
			// ID 0 never reads the config source; instead it adds a beginner entry with lessonID 0
			// and progress -1.
			if (IDValue == 0)
			{
				AddBeginnerLesson();
				return;
			}
			mChecker.SetLessonData(IDValue, ref dataSource, this);
		}

		public void FirstLesson()
        {
			IOCExtensions.Emit<int>("PlayAphabetSong", 27, "GetIntNotice", "");
        }

		public void LessonStart(ref IItemData selected)
		{
			mChecker.CommonLessonProgress(ref selected);
		}
		public int GetStepProcess(IProxyMission proxy)
		{
			return mChecker.GetCurrentLessonStepProcess(proxy, this);
		}

		public IItemData GetLessonData(int lessonID)
		{
			return mChecker.SearchLessonData(lessonID, this);
		}

		public int LessonTotal { get { return LessonData.Count; } }
		public List<int> LessonSteps { get; }
		public int Level { get; }
		public int LessonLeft { get; set; }
		public List<IItemData> LessonData { get; }
	}
}
