/*
 * Exercises the app and mission state machines and the total review state's transfer. Each test
 * builds its component, hands it to FinessECS under "FSMEntitas", then changes the target state or
 * sends a notice. It advances StandInHost one frame before reading FSM.Current. The third test
 * reaches the non-public MissionTransferOntop by reflection and counts TO_NEXT_CONTENT notices.
 */
using System.Reflection;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	public class GameStateTests
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so every test starts from a TestWorld
		/// restarted with a StateMachineIOC.
		/// </summary>
		public GameStateTests() => TestWorld.Restart(new StateMachineIOC());

		[Fact]
		public void AppStateMachineMovesFromStateToState()
		{
			// not run at once: its default state, the main page, loads the start's assets
			var app = new AppFSMComponent(ComponentNames.APP_FSM, false);
			FinessECS.UpdateEntitas("FSMEntitas", null, app);
			FinessECS.SearchComponent<AppFSMComponent>(ComponentNames.APP_FSM).StateName = ApplicationStateNames.STUDYING;
			StandInHost.Frame();
			Assert.Equal(ApplicationStateNames.STUDYING, app.FSM.Current.StateName);
			app.StateName = ApplicationStateNames.CHILDREN_SONG;
			StandInHost.Frame();
			Assert.Equal(ApplicationStateNames.CHILDREN_SONG, app.FSM.Current.StateName);
		}

		[Fact]
		public void MissionStateMachineGoesThroughTransitionToTarget()
		{
			var mission = new MissionFSMComponent(ComponentNames.MISSION_FSM, true);
			FinessECS.UpdateEntitas("FSMEntitas", null, mission);
			Assert.Equal(MissionStateNames.MISSION_IDLE, mission.FSM.Current.StateName);
			mission.TransferToNextState = MissionStateNames.MISSION_NAV_2;
			StandInHost.Frame();
			// Setting TransferToNextState lands in TRANSITION first; the target state is reached
			// only after the TRANSTION_TONEXT notice and one more frame.
			Assert.Equal(MissionStateNames.TRANSITION, mission.FSM.Current.StateName);
			// the transfer widget covers the screen
			Singletons<NoticeManager>.Instance.SendNotice(MissionFSMNoticeIDs.TRANSTION_TONEXT);
			StandInHost.Frame();
			Assert.Equal(MissionStateNames.MISSION_NAV_2, mission.FSM.Current.StateName);
		}

		/// <summary>The total review's transfer asks for the next content once, with its game initialised or after the game
		/// reports it is.</summary>
		[Fact]
		public void TotalReviewTransferAsksForTheNextContentOnce()
		{
			var notices = Singletons<NoticeManager>.Instance;
			int asked = 0;
			NoticeDelegate count = (ref INotice n) => asked++;
			notices.Register(MissionFSMNoticeIDs.TO_NEXT_CONTENT, count);
			var review = new MissionTotalReviewState();
			var param = new GameNormalStateParam { isInit = true };
			// The test keeps this object so it can flip isInit later without setting the private
			// field again.
			TestWorld.Set(review, "gameStateParam", param);
			MethodInfo transfer = typeof(MissionTotalReviewState).GetMethod("MissionTransferOntop", BindingFlags.Instance | BindingFlags.NonPublic);
			transfer.Invoke(review, null);
			Assert.Equal(1, asked);
			param.isInit = false;
			transfer.Invoke(review, null);
			notices.SendNotice(NoticeIDs.GameInited);
			// With isInit false the request waits for GameInited; the second GameInited adds
			// nothing, so asked ends at 2, not 3.
			notices.SendNotice(NoticeIDs.GameInited);
			Assert.Equal(2, asked);
		}
	}
}
