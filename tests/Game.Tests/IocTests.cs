using System.Linq;
using Jalnera;
using Jalnera.AppointerIOC.Attributes;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Components;
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using Game.Tests;
using UnityEngine;
using Xunit;

// The IOC's containers register, start by ContainerInitPriority, resolve by interface and alias, and emit to
// appointed handlers.
public class IocTests
{
    public IocTests() => TestWorld.FreshIoc();

    [Fact]
    public void Containers_StartByPriority_ResolveByAlias_AndEmitToAppointedHandler()
    {
        // JalneraIOC registers ParamsContainer, CommandIOC, NotificationIOC, SystemContainer, ComponentsContainer,
        // then itself registers: one batch, started on later frames.
        new JalneraIOC().Registered();
        TestWorld.RunUntilContainersFinished();

        var containers = Singletons<IOCManager>.Instance.Containers;
        Assert.Equal(new[] { 15, 15, 10, 9, 0, 0 }, containers.Values.Select(c => c.ContainerInitPrioriity));
        Assert.Equal(typeof(JalneraIOC).FullName, containers.Keys[2]);

        // ParamsContainer's value, resolved by interface and alias from its pool, and back.
        var holder = "GetStringNotice".Resolve<IValueHolder<string>>();
        Assert.IsType<CommonValueNotice<string>>(holder);
        "GetStringNotice".Store<IValueHolder<string>>(holder);
        Assert.Same(holder, IOCManager.Resolve<IValueHolder<string>>("GetStringNotice"));

        // JalneraIOC's appointed handler, reached by Emit as the game's pages call it, then read back through Appoint.
        IOCExtensions.Emit<bool, bool>("NormalLoadingShouldShow", true, "GetSetBoolNotice");
        Assert.True(IOCManager.Appoint<IValueHolder<bool, bool>>("NormalLoadingShouldShow").Result);

        // A later batch (a game's container) starts and finishes only its own containers.
        var counter = new FinishCounter();
        counter.Registered();
        TestWorld.RunUntilContainersFinished();
        new StateMachineIOC().Registered();
        TestWorld.RunUntilContainersFinished();
        Assert.Equal(1, counter.Finishes);
    }

    class FinishCounter : ContainerIOC
    {
        public int Finishes;

        public override void Finish()
        {
            base.Finish();
            Finishes++;
        }
    }

    int mOnceCalls, mEveryCalls;

    [RegisterNotification(7001, true)]
    void OnOnce(ref INotice notice) => mOnceCalls++;

    [RegisterNotification(7001)]
    void OnEvery(ref INotice notice) => mEveryCalls++;

    [Fact]
    public void OnceNotices_NamedResolvers_AndTheExitEmptyingTheIoc()
    {
        new JalneraIOC().Registered();
        TestWorld.RunUntilContainersFinished();

        // NotificationIOC registers handlers by their RegisterNotification; a one-time handler leaves after its first notice.
        IOCManager.AddNotices(OnOnce);
        IOCManager.AddNotices(OnEvery);
        7001.Dispatch(true);
        7001.Dispatch(true);
        Assert.Equal((1, 2), (mOnceCalls, mEveryCalls));

        // A resolver added for an alias runs when a resolve names it, once by default.
        "LoadingNotice".AddResolve<ILoadingNotice>("Titled", (ref ILoadingNotice n) => n.LoadingTitle = "Loading");
        var notice = "LoadingNotice".Resolve<ILoadingNotice>("Titled");
        Assert.Equal("Loading", notice.LoadingTitle);
        "LoadingNotice".Store<ILoadingNotice>(notice);
        Assert.NotEqual("Loading", "LoadingNotice".Resolve<ILoadingNotice>("Titled").LoadingTitle);

        // The app's exit empties the IOC; registering again starts it anew.
        Singletons<NoticeManager>.Instance.SendNotice(NoticeType.APPLICATION_QUIT);
        Assert.Empty(Singletons<IOCManager>.Instance.Containers.Keys);
        Assert.Null("GetStringNotice".Resolve<IValueHolder<string>>());
        new JalneraIOC().Registered();
        TestWorld.RunUntilContainersFinished();
        Assert.NotNull("GetStringNotice".Resolve<IValueHolder<string>>());
    }
}
