using System;
using Host;
using Jalnera.Applications;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.StateMachines.States;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	/// <summary>The guides: the guide layer (GuideIOC's overlay), the guide state machine and its step tables
	/// (en_guide_conf.ab), reached as the host's steps reach them.</summary>
	public class GuideTests : HostTests
	{
		/// <summary>The free-course guide, shown once the evaluation's result closes for a logged-in child (its trial hour
		/// received): the main state's guide sub-state opens the guide layer on its first step (its dialog, its target: the
		/// main page's step marker); the next button steps it, the last step's send button ends it: the layer closes and the
		/// main state leaves its guide sub-state.</summary>
		[Fact]
		public void FreeCourseGuideStepsToItsEnd()
		{
			Start("start", "account", "login", "evacard", "answer", "result");

			GuideComponent guide = null;
			Assert.True(StandInHost.RunUntil(() => (guide = Array.Find(UnityEngine.Object.FindObjectsOfType<GuideComponent>(), g => g.gameObject.activeInHierarchy)) != null, 10));
			IStateMachine guides = Singletons<StateMachineManager>.Instance.GetStateMachine<IStateMachine>(GuidesStateMachine.FSM_NAME);
			var main = (FState)FinessECS.FindComponent<AppFSMComponent>("appFSM").FSM.Current;
			Assert.Equal((int)MainestSubState.ShowEvaluationResult, main.SubState.StateName);
			Assert.Equal(1, guides.Current.StateName);
			Assert.Equal("You have a free lesson!", Dialog(guide));
			Assert.Equal("GuideFreeCourseLesson", ((RectTransform)Get(guide.GuideMasker, "m_Target")).parent.name);
			Assert.True(guide.NextGuideVisible);

			StandInHost.Tap(((Button)Get(guide, "m_NextStepBtn")).gameObject);
			Assert.Equal("Tap the lesson card to start", Dialog(guide));
			Assert.Equal("GuideFreeCourseStart", ((RectTransform)Get(guide.GuideMasker, "m_Target")).parent.name);
			Assert.False(guide.NextGuideVisible);

			Assert.True(Steps.Run("guide", 30));
			Assert.False(guide.gameObject.activeSelf);
			Assert.Equal((int)MainestSubState.None, main.SubState.StateName);
		}

		static string Dialog(GuideComponent guide) => ((Text)Get(guide, "m_DialogContent")).text;
	}
}
