using Jalnera.Applications.UI;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using Jalnera.Game;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>The Unity stand-in running the project's MonoBehaviours: the video-game loading page, the date picker's cells.</summary>
    public class UnityStandInTests
    {
        const string PagePath = "UI/ui_video_game_loading_page/VideogGameLoadingPage";

        public UnityStandInTests()
        {
            // Each test starts from an emptied world on game time; the UI root follows because
            // pages are opened under it.
            TestWorld.Reset();
            SceneSetup.UIRoot();
        }

        [Fact]
        public void LoadingPageShowsItsContentAndEndsOnceLoaded()
        {
            LoadingPage page = OpenLoadingPage(LoadingPagePrefab());
            VideoGameLoadingContent content = page.loading_content_list[0];
            bool done = false;
            int ended = 0;
            // Counts end notices, so the test can check the end is announced once and not on every
            // frame.
            NoticeDelegate onEnd = (ref INotice n) => ended++;
            Consts.NOTICE_VIDEO_GAME_LOADING_END.AddNotice(onEnd);

            page.StartLoading(() => done = true);
            page.SetProgress(2, 1);
            // The bar's x lies 0.425 of the way along its move range from -600 to 300: -600 +
            // 0.425 × 900 = -217.5, to two decimals.
            Assert.Equal(-600 + 0.425f * 900, page.progress.anchoredPosition.x, 2);
            // The content stays hidden through 2.4 seconds and shows by 2.6, so its appearance
            // falls between the two runs.
            StandInHost.RunSeconds(2.4f);
            Assert.False(content.gameObject.activeSelf);
            StandInHost.RunSeconds(0.2f);
            Assert.True(content.gameObject.activeSelf);

            // With progress complete, the content hides again after 4.1 seconds, but the finish
            // callback only fires within the next 5 seconds.
            page.SetProgress(2, 2);
            StandInHost.RunSeconds(4.1f);
            Assert.False(content.gameObject.activeSelf);
            Assert.False(done);
            StandInHost.RunSeconds(5f);
            Assert.True(done);
            Assert.Equal(1, ended);
            // Unity's overloaded equality makes a destroyed page compare equal to null, so this
            // checks the page removed itself.
            Assert.True(page == null);
        }

        [Fact]
        public void DateCellClonedWithADateShowsIt()
        {
            DateUnit template = TestWorld.Prefab<DateUnit>();
            TestWorld.Set(template, "m_ShowText", SceneSetup.Child(template.gameObject, "Text").AddComponent<Text>());
            // The clone's text comes from the numbers given to Clone, read from the Text found
            // among its children, inactive ones included.
            Assert.Equal("15日 周三", DateUnit.Clone(template, 2, 152).GetComponentInChildren<Text>(true).text);
        }

        /// <summary>What MissionGameVideoState.InitLoading does once the scene's LoadingComponent has started.</summary>
        static LoadingPage OpenLoadingPage(GameObject prefab)
        {
            StandInHost.AssetProvider = (path, type) => path == PagePath ? prefab : null;
            new GameObject("Loading").AddComponent<LoadingComponent>();
            // One frame lets the LoadingComponent start before the notice is sent, since the
            // listener only answers once it has started.
            StandInHost.Frame();
            // The notice is taken from its pool, read for the page its listener set, then handed
            // back so the pool can reuse it.
            CommonValueNotice<LoadingPage> notice = Pooling<CommonValueNotice<LoadingPage>>.From();
            notice.Send(Consts.NOTICE_VIDEO_GAME_LOADING);
            LoadingPage page = notice.Value;
            Pooling<CommonValueNotice<LoadingPage>>.To(notice);
            return page;
        }

        static GameObject LoadingPagePrefab()
        {
            // The root stays inactive while its parts are wired, so the page's startup code finds
            // every reference in place.
            var root = new GameObject("VideogGameLoadingPage", typeof(RectTransform));
            root.SetActive(false);
            var page = root.AddComponent<LoadingPage>();
            page.progressMoveValue = new Vector2(-600, 300);
            page.progress = SceneSetup.Child(root, "Progress").GetComponent<RectTransform>();
            page.startCheakText = SceneSetup.Child(root, "StartCheck").AddComponent<Image>();
            SceneSetup.Child(page.startCheakText.gameObject, "Text").AddComponent<Text>();
            page.readyGoText = SceneSetup.Child(root, "ReadyGo").AddComponent<Image>();
            SceneSetup.Child(page.readyGoText.gameObject, "Text").AddComponent<Text>();
            var content = SceneSetup.Child(root, "Content").AddComponent<VideoGameLoadingContent>();
            content.content = SceneSetup.Child(content.gameObject, "Text").AddComponent<Text>();
            content.gameObject.SetActive(false);
            page.loading_content_list.Add(content);
            return StandInHost.AsPrefab(root);
        }
    }

    /// <summary>What the scene gives the tests: the UI root, controllers.</summary>
    static class SceneSetup
    {
        public static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>The UI root of the start scene, with its mask; the UI business meets it as the game's first panel does.</summary>
        public static UIRoot UIRoot()
        {
            var go = new GameObject("UIRoot", typeof(RectTransform));
            // Components wake only on activation, so the mask's fields are set before the root
            // runs; the Assert then checks the UI business took this root.
            go.SetActive(false);
            go.AddComponent<CanvasScaler>();
            var root = go.AddComponent<UIRoot>();
            var mask = Child(go, "Mask").AddComponent<UIMask>();
            TestWorld.Set(mask, "m_Image", mask.gameObject.AddComponent<Image>());
            TestWorld.Set(mask, "m_MaskMat", new Material(Shader.Find("UI/Default")));
            TestWorld.Set(root, "m_UIMask", mask);
            go.SetActive(true);
            Assert.Same(root, Singletons<UIRootBusiness>.Instance.Target);
            return root;
        }

        /// <summary>The game-timer controller and its command wired as in the scene; the command on a child, or on the
        /// same object before the controller (so it wakes first).</summary>
        public static GameTimerController GameTimer(bool commandFirst = false)
        {
            var go = new GameObject("GameTimerController");
            go.SetActive(false);
            // Added before the controller on the same object, the command wakes first; otherwise
            // it sits on a child.
            var command = (commandFirst ? go : Child(go, "GameTimeToolCommand")).AddComponent<GameTimeToolCommand>();
            var controller = go.AddComponent<GameTimerController>();
            controller.m_IsInitInRun = true;
            controller.m_IsActiveInRun = true;
            TestWorld.Set(command, "m_Controller", controller);
            go.SetActive(true);
            return controller;
        }
    }
}
