using System.IO;
using System.IO.Compression;
using Jalnera.Applications.UI;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Components;
using Jalnera.Framework.Managers;
using Jalnera.Framework.StateMachines;
using Jalnera.Framework.StateMachines.States;
using Jalnera.Framework.Tools;
using Jalnera.Game;
using Game.Tests;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Entity systems through FinessECS, and texts from the locals bundle's language table.
public class ApplicationsTests
{
    public ApplicationsTests() => TestWorld.FreshIoc();

    [Fact]
    public void FinessECS_AddsSystemsOnceContainersFinish_AndSystemChangedRefreshesThem()
    {
        new JalneraIOC().Registered();
        new StateMachineIOC().Registered();
        TestWorld.RunUntilContainersFinished();

        Assert.NotNull(FinessECS.GetSystem<StateMachineIOC>("FSMSystem"));

        var fsm = new StateMachine(1);
        fsm.AddState(new FState(1));
        fsm.AddState(new FState(2));
        // Runs the machine into its first state and asks for an "FSMSystem" refresh, as the preload's FSM components do.
        var component = new FSMComponent(fsm, "testFSM");
        StandInHost.Frame();

        // On an entity now, but the system keeps the (empty) component list it read on its last refresh.
        var entitas = new GameObject("FSMEntitas");
        FinessECS.AddComponent(entitas, component);
        component.StateName = 2;
        StandInHost.Frame();
        Assert.Equal(1, fsm.Current.StateName);

        FinessECS.SystemChanged("FSMSystem");
        StandInHost.Frame();
        Assert.Equal(2, fsm.Current.StateName);

        // Taken off its entity (as a page's RemoveAllUI does), it is no longer found by its ID.
        int id = component.GetInstanceID();
        Assert.Same(component, FinessECS.GetComponet<FSMComponent>(id));
        entitas.RemoveAllUI();
        Assert.Null(FinessECS.GetComponet<FSMComponent>(id));
    }

    [Fact]
    public void ScaleEffect_SetToAutoRelease_ScalesToItsTargetAndLeavesTheEntitySystems()
    {
        new JalneraIOC().Registered();
        TestWorld.RunUntilContainersFinished();
        var star = new GameObject("Star").transform;
        var scale = new UIEffectScale(star);
        scale.SetInfo(new VectorEffectInfo { start = Vector3.one, end = 2 * Vector3.one, totalTime = 0.1f, effectCurve = AnimationCurve.Linear(0, 0, 1, 1) });
        scale.SetAutoRelease(true);
        scale.Vaild = true;

        scale.Apply(100);
        Assert.Equal(2 * Vector3.one, star.localScale);
        Assert.True(scale.IsReleased);
        Assert.Null(FinessECS.GetComponents("UIEffects"));
    }

    [Fact]
    public void LanguageSource_IsFilledFromTheLanguageTable_OnceLocalsManagerIsInitialised()
    {
        // The locals bundle PreloadCommand names (a zip in the stand-in), holding the language table.
        string bundle = Path.Combine(Application.streamingAssetsPath, "AB_Res/datas/locals/locals.ab");
        Directory.CreateDirectory(Path.GetDirectoryName(bundle));
        using (var zip = ZipFile.Open(bundle, ZipArchiveMode.Create))
        using (var table = new StreamWriter(zip.CreateEntry(LocalsManager.LANGUAGE_TABLE).Open()))
            table.Write("{\"now_loading_new_res\":\"Loading {0}\"}");
        new GameObject("Assets").AddComponent<AssetsComponent>();

        // A prefab's LanguageSource with its Text, id and format params, woken before the language is there.
        var go = new GameObject("Title");
        go.SetActive(false);
        var text = go.AddComponent<Text>();
        var source = go.AddComponent<LanguageSource>();
        TestWorld.Set(source, "m_UIText", text);
        TestWorld.Set(source, "m_LanguageID", "now_loading_new_res");
        TestWorld.Set(source, "m_LanguageFormatParam", new[] { "3" });
        go.SetActive(true);

        var locals = Singletons<LocalsManager>.Instance;
        locals.languageABName = "locals/locals.ab";
        locals.InitLocal();
        Assert.True(StandInHost.RunUntil(() => text.text == "Loading 3", 2f), text.text);
    }
}
