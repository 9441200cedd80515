/*
 * Opens the video game loading page on request. On the loading notice it loads the page prefab
 * from Resources on first use, instantiates a copy under the UI root, and hands that copy's
 * LoadingPage back to the sender by setting the value of the CommonValueNotice. The component also
 * registers a handler for the loading-end notice.
 */
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;
using UnityEngine;

namespace Jalnera.Game
{
    public class LoadingComponent: MonoBehaviour
    {
        private GameObject loadingPagePrefab;
        void Start()
        {
            Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_VIDEO_GAME_LOADING, OpenLoading);
            Singletons<NoticeManager>.Instance.Register(Consts.NOTICE_VIDEO_GAME_LOADING_END, LoadingEnd);
        }

        private void LoadingEnd(ref INotice param)
        {
            if (loadingPagePrefab == null)
                Resources.UnloadAsset(loadingPagePrefab);
        }

        private void OpenLoading(ref INotice param)
        {
            // The notice must be a CommonValueNotice<LoadingPage>, and the caller reads the
            // created page from its value.
            var valueNotice = param as CommonValueNotice<LoadingPage>;
            // The prefab is kept, so later requests instantiate from the already loaded asset.
            if (loadingPagePrefab == null)
                loadingPagePrefab = Resources.Load<GameObject>("UI/ui_video_game_loading_page/VideogGameLoadingPage");
            GameObject loadingPage = GameObject.Instantiate(loadingPagePrefab, UIService<UIManager>.Instance.UIRootTransform);
            if (loadingPage != null)
            {
                var loadingComponent = loadingPage.GetComponent<LoadingPage>();
                if (loadingComponent != null)
                {
                    valueNotice.SetValue(loadingComponent);
                }
            }
        }

    }
}
