using System.Collections.Generic;
using System.Linq;
using Jalnera.Framework.Components;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.StateMachines;
using Jalnera.Framework.StateMachines.States;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using UnityEngine;
using Xunit;
using Jalnera.Framework;

namespace Game.Tests
{
    /// <summary>The framework core: notices, commands, pools, state machines, queues, the frame updater.</summary>
    public class FrameworkTests
    {
        public FrameworkTests()
        {
            // xUnit builds a new instance for each test, so this reset runs before every test;
            // tests in the assembly run one at a time, so the shared world can't leak between
            // them.
            TestWorld.Reset();
        }

        [Fact]
        public void NoticeReachesItsHandlersInOrderAndNotOneRemoved()
        {
            var got = new List<string>();
            NoticeDelegate first = (ref INotice n) => got.Add("first " + n.SubCommand);
            NoticeDelegate removed = (ref INotice n) => got.Add("removed");
            NoticeDelegate second = (ref INotice n) => got.Add("second");
            Consts.NOTICE_VIDEO_GAME_LOADING_END.AddNotice(first);
            Consts.NOTICE_VIDEO_GAME_LOADING_END.AddNotice(removed);
            Consts.NOTICE_VIDEO_GAME_LOADING_END.AddNotice(second);
            // The removed handler is taken off before anything is sent, so only the first and
            // third run, in the order they were added.
            Consts.NOTICE_VIDEO_GAME_LOADING_END.RemoveNotice(removed);

            var notice = Pooling<Notice>.From();
            notice.SetSubCommand(7);
            notice.Call(Consts.NOTICE_VIDEO_GAME_LOADING_END);
            Pooling<Notice>.To(notice);
            // This sends a different notice name; the expected list has only two entries, so
            // nothing registered on LOADING_END heard it.
            Consts.NOTICE_VIDEO_GAME_LOADING.Dispatch();

            // "first 7" shows the handler saw the sub command set before the call.
            Assert.Equal(new[] { "first 7", "second" }, got);
        }

        [Fact]
        public void GameTimeCommandCountsPlayTimeThroughItsController()
        {
            SceneSetup.GameTimer();

            var start = Pooling<GameTimeNotice>.From();
            start.StartTimer(true);
            Pooling<GameTimeNotice>.To(start);
            StandInHost.RunSeconds(1f);

            var used = Pooling<CommonValueNotice<float>>.From();
            // The query goes through the controller and command, and the answer comes back in
            // used.Value.
            used.Call(Consts.CONTROLLER_GAMETIMER, Consts.COMMAND_GAME_TIME, GameTimeToolCommand.SUB_GET_USE_TIME_IN_PURSE, 0f, false);
            Assert.InRange(used.Value, 0.9f, 1.05f);

            // started again while it counts: the time is still added once a frame
            start = Pooling<GameTimeNotice>.From();
            start.StartTimer(true);
            Pooling<GameTimeNotice>.To(start);
            StandInHost.RunSeconds(1f);
            used.Call(Consts.CONTROLLER_GAMETIMER, Consts.COMMAND_GAME_TIME, GameTimeToolCommand.SUB_GET_USE_TIME_IN_PURSE, 0f, false);
            // Same range as the first check, not near 2, so the restart neither keeps the earlier
            // second nor adds time twice a frame.
            Assert.InRange(used.Value, 0.9f, 1.05f);
        }

        [Fact]
        public void PooledNoticeComesBackResetAndOnlyOnce()
        {
            int seen = 0;
            // The handler casts to CommonValueNotice<int>; the notice sent below must be of that
            // type, or the cast gives null.
            NoticeDelegate handler = (ref INotice n) => seen = (n as CommonValueNotice<int>).Value;
            (-1002).AddNotice(handler);
            var notice = Pooling<CommonValueNotice<int>>.From();
            notice.Call(CoreConsts.FNOTICE_COTROLLER_INITED, 42);
            Pooling<CommonValueNotice<int>>.To(notice);
            // Returned twice on purpose; the two From calls below show it entered the pool only
            // once.
            Pooling<CommonValueNotice<int>>.To(notice);

            var again = Pooling<CommonValueNotice<int>>.From();
            Assert.Equal(42, seen);
            Assert.Same(notice, again);
            // A reused notice comes back with Value 0, Name int.MaxValue, SubCommand -1 and not
            // received.
            Assert.Equal((0, int.MaxValue, -1, false), (again.Value, again.Name, again.SubCommand, again.IsRecivedNotice));
            // The pool held just one object, so this From has to build a new one.
            Assert.NotSame(again, Pooling<CommonValueNotice<int>>.From());
        }

        [Fact]
        public void StateMachineMovesBetweenStatesWithTheirParam()
        {
            var fsm = new LessonMachine();
            int changedTo = 0;
            fsm.OnFSMChanged = (m, state) => changedTo = state;
            // Run enters the idle state, which is kept to check that it stops updating once left.
            fsm.Run();
            var idle = (FState)fsm.Current;

            fsm.ChangeState(StepState.NAME, new StepParam { step = 3 });
            var step = (StepState)fsm.Current;
            // Step 3 came from the param, OnFSMChanged reported the new state, and the machine
            // remembers idle as the previous state.
            Assert.Equal((3, StepState.NAME, MissionStateNames.MISSION_IDLE, false), (step.Step, changedTo, fsm.PreviousStateName, idle.IsUpdate));

            step.Finish();
            Assert.Same(idle, fsm.Current);
            // Back in idle, the step state has stopped updating and dropped its param.
            Assert.Equal((false, null, MissionStateNames.MISSION_IDLE), (step.IsUpdate, step.StateParam, changedTo));
        }

        [Fact]
        public void QueueRunsItsStepsInOrderWaitingForATweenStep()
        {
            var log = new List<string>();
            var hand = new GameObject("hand");
            var queue = new QueueExecuter(false);
            queue.Add(() => log.Add("start"));
            queue.Add(new FollowReadGameShapePhase.SimpleVoiceDOTweenExecuter(hand, 2f, 0.5f, 1));
            queue.Add(() => log.Add("x " + hand.transform.localPosition.x));
            queue.Add(new HTTPTokenStep());
            queue.Add(new FollowReadGameShapePhase.SimpleVoiceSoundExecuter("", () => log.Add("read")));
            queue.OnUnitCompleted += q => log.Add("done");

            // Commit runs plain steps at once and stops at the tween step, so only "start" is
            // logged before time moves.
            queue.Commit();
            Assert.Equal(new[] { "start" }, log);
            StandInHost.RunSeconds(0.6f);
            // Within 0.6 seconds the tween ended with x at 2, the token and sound steps passed,
            // and OnUnitCompleted fired once after the last step.
            Assert.Equal(new[] { "start", "x 2", "read", "done" }, log);
            Assert.False(queue.isRunning);
        }

        [Fact]
        public void FrameUpdaterComponentRunsTheGameUpdaterEachFrame()
        {
            var frames = new List<int>();
            int later = 0;
            // Queued before the updater component exists; the assertion below expects it to run
            // once over the three frames.
            Singletons<GameUpdater>.Instance.CallLater(ms => later++);
            new GameObject("Core").AddComponent<FrameUpdatersComponent>();
            Singletons<GameUpdater>.Instance.Add(frames.Add, "test");

            StandInHost.Frame();
            StandInHost.Frame();
            Singletons<GameUpdater>.Instance.Remove(frames.Add, "test");
            StandInHost.Frame();

            // Two entries, not three: removing the callback before the third frame stops it.
            Assert.Equal(new[] { 33, 33 }, frames);
            Assert.Equal(1, later);
        }

        [Fact]
        public void CloseUpResetsTheRunningApplication()
        {
            var app = new GameObject("Main").AddComponent<Jalnera.Framework.Components.Cores.BaseApplication>();
            Singletons<Jalnera.Framework.Cores.Core>.Instance.CloseUp();
            StandInHost.Frame();
            // Compared with == so the check goes through UnityEngine.Object's equality, as the
            // variable itself keeps its reference.
            Assert.True(app == null);
        }

        [Fact]
        public void WWWLoaderLoadsTheUrlItHoldsOrIsGiven()
        {
            string url = "file://" + System.IO.Path.Combine(Application.persistentDataPath, "www.txt");
            System.IO.File.WriteAllText(url.Substring(7), "data");
            new GameObject("Loaders").AddComponent<LoaderManagerComponent>();
            var done = new List<string>();
            var queued = new Jalnera.Framework.Loaders.WWWLoader(url, l => done.Add("held"));
            queued.OnNextUnit = u => done.Add("next");
            queued.Commit();
            Assert.False(queued.IsError);
            // This loader has no held url and is given one through Load.
            new Jalnera.Framework.Loaders.WWWLoader(null, l => done.Add("given")).Load(url);

            Assert.True(StandInHost.RunUntil(() => done.Count == 3, 1));
            // Completion order isn't fixed, so the log is sorted before comparing.
            Assert.Equal(new[] { "given", "held", "next" }, done.OrderBy(d => d));
        }

        [Fact]
        public void LookAtToTurnsFromTheStartToTheTargetDirection()
        {
            // The updater component drives the turn; without it the eye would not move.
            new GameObject("Core").AddComponent<FrameUpdatersComponent>();
            var eye = new GameObject("Eye").transform;
            eye.LookAtTo(Vector3.forward, Vector3.right, Vector3.up, 1f);
            StandInHost.Frame();
            // After one frame the eye still faces close to right, where the turn begins.
            Assert.True(Vector3.Angle(eye.forward, Vector3.right) < 10f);
            StandInHost.RunSeconds(1.1f);
            // After the one-second turn plus a margin it faces forward.
            Assert.True(Vector3.Angle(eye.forward, Vector3.forward) < 1f);
        }

        [Fact]
        public void HTTPCommandSendsTheNoticeToItsURL()
        {
            // The HTTP command needs a coroutine host in the scene.
            new GameObject("Coroutine").AddComponent<Jalnera.Framework.Components.Cores.CoroutineComponent>();
            string path = System.IO.Path.Combine(Application.persistentDataPath, "answer.json");
            System.IO.File.WriteAllText(path, "{}");
            string got = null;
            var notice = new HTTPNotice { URL = "file://" + path };
            // The error callback also sets got, so RunUntil ends on either outcome and the Equal
            // shows which one happened.
            notice.Reinit(HTTPRequest.HTTP_REQUEST_GET, (id, data) => got = System.Text.Encoding.UTF8.GetString(data), (r, e) => got = e.errorDecs);

            new Jalnera.Framework.Cores.Commands.HTTPCommand().Execute(notice);
            Assert.True(StandInHost.RunUntil(() => got != null, 1));
            Assert.Equal("{}", got);
        }

        // ---- rules and error paths the jobs rest on ----

        [Fact]
        public void NoticeRulesHoldAcrossResetReplacementAndSelfRemoval()
        {
            var got = new List<string>();
            NoticeDelegate once = null;
            // Removes itself while the notice is being dispatched; the next handler must still
            // run.
            once = (ref INotice n) => { Consts.NOTICE_VIDEO_GAME_LOADING.RemoveNotice(once); got.Add("once"); };
            // Assigns a new notice to the ref parameter, so handlers after it see sub command 5.
            NoticeDelegate replace = (ref INotice n) => { n = new Notice(n.Name, 5); };
            NoticeDelegate last = (ref INotice n) => got.Add("last " + n.SubCommand);
            Consts.NOTICE_VIDEO_GAME_LOADING.AddNotice(once);
            Consts.NOTICE_VIDEO_GAME_LOADING.AddNotice(replace);
            Consts.NOTICE_VIDEO_GAME_LOADING.AddNotice(last);

            new Notice().Call(Consts.NOTICE_VIDEO_GAME_LOADING);
            new Notice().Call(Consts.NOTICE_VIDEO_GAME_LOADING);

            // On the second call the self-removed handler is gone and the replacement again gives
            // 5.
            Assert.Equal(new[] { "once", "last 5", "last 5" }, got);
        }

        [Fact]
        public void CommandsReachOnlyAnActiveRegisteredController()
        {
            SceneSetup.GameTimer(commandFirst: true);
            // The controller is switched off before the command is sent.
            Singletons<ControllerManager>.Instance.DeactiveController(116);
            var start = Pooling<GameTimeNotice>.From();
            start.StartTimer(true);
            // Sent to 999, a controller that isn't registered, so the timer is never started.
            Singletons<NoticeManager>.Instance.SendCommand(999, Consts.COMMAND_GAME_TIME, start);
            StandInHost.RunSeconds(0.5f);

            Singletons<ControllerManager>.Instance.ActiveController(116);
            var used = Pooling<CommonValueNotice<float>>.From();
            used.Call(Consts.CONTROLLER_GAMETIMER, Consts.COMMAND_GAME_TIME, GameTimeToolCommand.SUB_GET_USE_TIME_IN_PURSE, -1f, false);
            // The answer is 0, not the -1 passed in, so the reactivated controller answered and
            // had counted nothing.
            Assert.Equal(0f, used.Value);
        }

        [Fact]
        public void StateMachineIgnoresAnUnknownStateAndDeinitsALateStateAfterTheNext()
        {
            var fsm = new LessonMachine();
            fsm.Run();
            // An unknown state name leaves the machine where it was.
            fsm.ChangeState(12345);
            Assert.Equal(MissionStateNames.MISSION_IDLE, fsm.Current.StateName);

            var order = new List<string>();
            fsm.ChangeState(StepState.NAME, new StepParam { step = 1, log = order, deinitLater = true });
            // Set after entering the step state, so only the change back to idle is logged.
            fsm.OnFSMChanged = (m, s) => order.Add("changed " + s);
            ((StepState)fsm.Current).Finish();
            // With deinitLater, the step deinits after idle is current, and before OnFSMChanged
            // fires.
            Assert.Equal(new[] { "step deinit, current " + MissionStateNames.MISSION_IDLE, "changed " + MissionStateNames.MISSION_IDLE }, order);
        }

        [Fact]
        public void QueueRunsStepsAddedWhileRunningAndStopsWhenReset()
        {
            var log = new List<string>();
            var queue = new QueueExecuter(false);
            var waiting = new StepQueueItem();
            queue.Add(() => { log.Add("a"); queue.Add(() => log.Add("added")); });
            queue.Add(() => log.Add("b"));
            queue.Commit();
            // A step added while the queue runs goes after the steps already queued.
            Assert.Equal(new[] { "a", "b", "added" }, log);

            queue.Add(waiting);
            queue.Add(() => log.Add("never"));
            queue.Commit();
            // The waiting step never completes; reset drops it together with "never".
            queue.ResetQueue();
            queue.Add(() => log.Add("after reset"));
            // After a reset the queue accepts and runs new steps.
            queue.Commit();
            Assert.Equal(new[] { "a", "b", "added", "after reset" }, log);
        }

        class StepParam : IStateParam
        {
            public int step;
            public List<string> log;
            public bool deinitLater;
        }

        /// <summary>A lesson step as the game writes its states: it reads its param on entry and moves the machine on when done.</summary>
        class StepState : FState
        {
            public const int NAME = 5;
            List<string> mLog;
            public StepState() : base(NAME) { }
            public int Step;

            public override void InitState(IStateParam param = null)
            {
                base.InitState(param);
                var p = param as StepParam;
                Step = p.step;
                mLog = p.log;
                // Copied from the param so that one test can check the late-deinit order.
                IsDeinitLater = p.deinitLater;
            }

            public override void DeinitState()
            {
                base.DeinitState();
                // States entered without a log skip the entry; FSM.Current shows which state is
                // current while deinit runs.
                mLog?.Add("step deinit, current " + FSM.Current.StateName);
            }

            public void Finish()
            {
                ChangeToState(MissionStateNames.MISSION_IDLE);
            }
        }

        class LessonMachine : StateMachine
        {
            public LessonMachine() : base(77) { }
            /// <summary>
            /// Idle first and the step second; the tests expect Run to start in idle.
            /// </summary>
            protected override IState[] StateInfos => new IState[] { new MissionIdleState(), new StepState() };
        }
    }
}
