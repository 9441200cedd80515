/*
 * Plays a timeline cutscene between mission states. When the transition state asks for content, a
 * story bundle is loaded, the timeline prefab is instantiated and IsWaitingLoading clears so the
 * transition can finish. When the transition is over, the PlayableDirector plays and, after its
 * duration, the FSM changes to the state named in the MissionTimeLineParam. A later transition's
 * midpoint destroys the view.
 */
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;
using Jalnera.Framework.StateMachines.States;

namespace Jalnera.Game
{
	public class MissionTimelineSceneState : FState,ITransableWaitLoadingState
    {
		/// <summary>
		/// Copied from the param in ShowStateContent and reset to 0 in DeinitState.
		/// </summary>
		protected int mNextStateName;
        /// <summary>
        /// One builder is reused by reference for every name that GExtension.Append composes.
        /// </summary>
        System.Text.StringBuilder mSbd = new System.Text.StringBuilder ();

        public MissionTimelineSceneState() : base(MissionStateNames.TIMELINE_SCENE)
        {
        }

        public override void Dispose()
        {
            base.Dispose();
        }

		private bool isSimulateWord;
        private string mWordTimeLineABName;
        private string mTimeLinePrefabName;
        private MissionTimeLineParam nextStateParam;

        private GameObject mView;
        override public void InitState(Jalnera.Framework.Interfaces.IStateParam param = null)
        {
            base.InitState(param);
            // ShowStateContent reads nextStateName from this, so the param must be a
            // MissionTimeLineParam.
            nextStateParam = param as MissionTimeLineParam;
        }

        void OnCutsceneAssetLoaded(SimpleLoader loader)
        {
            // The bundle and prefab names come from the fields set in ShowStateContent before
            // loading started.
            var timeline = loader.Assets.Manager.GetAsset(mWordTimeLineABName, mTimeLinePrefabName);
            mView = (GameObject)UnityEngine.Object.Instantiate(timeline);
            ShowInCanvas2D(mView);
            // Waiting ends only after the view exists, which keeps the transition from finishing
            // with no cutscene to play.
            IsWaitingLoading = false;
            loader.Dispose();
        }

        /// <summary>
        /// IsWaitingLoading
        /// </summary>
        public bool IsWaitingLoading { get; set; }

		private void ShowInCanvas2D(GameObject _mView)
		{
		}

        public override void DeinitState()
        {
            base.DeinitState();
            mNextStateName = 0;
        }

        public void ShowStateContent()
        {
            mNextStateName = nextStateParam.nextStateName;

            SimpleLoader loader = new SimpleLoader();

            // Raised before the load starts, so the transition state polls until
            // OnCutsceneAssetLoaded clears it.
            IsWaitingLoading = true;
            var word = GetFSM<MissionStateMachine>().ProxyMissions.Words;
            string abName = string.Empty;

            // Every name is built from fixed parts, so the same timeline bundle is loaded on each
            // visit.
            mTimeLinePrefabName = GExtension.Append ("tl_", ref mSbd, new string[] { "1" });
            abName = GExtension.Append ("stories/", ref mSbd, new string[] { mTimeLinePrefabName, ".ab" });
            mWordTimeLineABName = abName;
            loader.OnLoaded += OnCutsceneAssetLoaded;
            loader.AddABUpdate(abName, GExtension.Append ("tl_", ref mSbd, new string[] { "1.ab" }));
        }

        public void OnTransitionOver(ref INotice notice)
        {
            mView.GetComponentInChildren<UnityEngine.Playables.PlayableDirector>().Play();
            double pt = mView.GetComponentInChildren<UnityEngine.Playables.PlayableDirector>().duration;
            // The timer runs for the director's duration. Its callback enters the saved next state
            // with a param that names MISSION_NAV_2 with isInitSecondNav set, then disposes the
            // timer.
            FramesTimer timer = new FramesTimer((float)pt, 1, false);
            timer.Start(() =>
            {
                MissionTransitionStateParam param = new MissionTransitionStateParam() { nextStateName = MissionStateNames.MISSION_NAV_2 ,  isInitSecondNav = true};
                GetFSM<MissionStateMachine>().ChangeState(mNextStateName, param);
                timer.Dispose();
            });
        }

        public void OnTransitionMid(ref INotice notice)
        {
            UnityEngine.Object.Destroy(mView);
        }

        public override bool IsValid {
            get {
                return false;
            }
        }
    }

    public class MissionTimeLineParam : MissionTransitionStateParam
    {
        public int nextStateName;
    }
}
