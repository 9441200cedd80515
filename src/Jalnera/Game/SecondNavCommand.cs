/*
 * Command that manages one second-navigation object. Init loads the second_nav asset bundle
 * asynchronously, instantiates the SecondNav prefab under the main camera and sets its z depth.
 * The depth comes from the client "Canvas2D" config for the current screen resolution, with 6.5 as
 * the default. The object is then initialised from the stored notice. The next, exit and
 * first-enter sub-commands act on that instance and log an error if none exists yet.
 */
using UnityEngine;
using UnityEngine.Events;
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// Will delete
    /// </summary>
    [System.Obsolete("Will delete")]
    public class SecondNavCommand: Command
    {

        public override int Name
        {
            get
            {
                return Consts.COMMAND_SECOND_NAVIGATION;
            }
        }

        /// <summary>
        /// Sub-command values routed in Execute.
        /// </summary>
        public const int SUB_INIT_SECOND_NAV = 0;
        public const int SUB_NEXT_SECOND_NAV = 1;
        public const int SUB_EXIT_SECOND_NAV = 2;
        public const int SUB_FIRST_ENTER_SECOND_NAV = 3;


        /// <summary>
        /// Replaced with the prefab loaded from the bundle.
        /// </summary>
        [SerializeField]
        SecondNav m_SecondNavPrefab;

        /// <summary>
        /// Kept in a field because GetAB takes the name by reference.
        /// </summary>
        string secondNavAbName;
        SecondNav m_SecondNav;
        SecondNavNotice secondNavParam;


        public override void Execute(ICommandParam param)
        {
            base.Execute(param);
            // Only init keeps the notice in secondNavParam, because SecondNavLoaded reads it later,
            // when the asynchronous load completes.
            var notice = param as SecondNavNotice;
            switch(param.SubCommand)
            {
                case SUB_INIT_SECOND_NAV:
                    InitSecondNav(notice);
                    break;
                case SUB_NEXT_SECOND_NAV:
                    NextStage(notice.nextStageAction);
                    break;
                case SUB_EXIT_SECOND_NAV:
                    ExitNav();
                    break;
                case SUB_FIRST_ENTER_SECOND_NAV:
                    if (m_SecondNav == null)
                    {
                        Debug.LogError("second navigation is null");
                        break;
                    }
                    m_SecondNav.EnterFirst();
                    break;
            }
        }

        void InitSecondNav(SecondNavNotice param)
        {
            // Any earlier instance is destroyed before a new load starts.
            if (m_SecondNav != null)
            {
                Destroy(m_SecondNav.gameObject);
            }
            secondNavParam = param;
            secondNavAbName = "en_navigations/second_nav.ab";
            var slv = new SimpleLoader() { IsAutoRelease = true };
            // OnLoaded is subscribed before the bundle is requested.
            slv.OnLoaded += SecondNavLoaded;
            slv.AddABUpdate(secondNavAbName, "second_nav.ab", true);
        }

        private void SecondNavLoaded(SimpleLoader obj)
        {
            // Unsubscribes so this loader cannot call back a second time.
            obj.OnLoaded -= SecondNavLoaded;
            var prefab = Singletons<AssetBundlesManager>.Instance.GetAB(ref secondNavAbName).LoadAsset<GameObject>("SecondNav");
            m_SecondNavPrefab = prefab.GetComponent<SecondNav>();
            m_SecondNav = Instantiate(m_SecondNavPrefab, Camera.main.transform);
            if (m_SecondNav == null)
            {
                Debug.LogError("second navigation is null");
                return;
            }
            m_SecondNav.m_EnterNextStageAction = secondNavParam.nextStageAction;
            var canvasConfItems = Singletons<AssetBundlesManager>.Instance.GetClientConfig("Canvas2D");
            // Fallback depth when the config has no entry for this resolution or module.
            float canvasZ = 6.5f;
            var currentScreenResolution = Singletons<Services>.Instance.CurrentScreenResolution;
            // Config key built from the resolution, for example "1920_1080".
            var canvasInfoPath = currentScreenResolution.x + "_" + currentScreenResolution.y;
            var canvasInfoItem = canvasConfItems != null ? canvasConfItems[canvasInfoPath] : null;
            // Each config level is checked for null before cav_z is read.
            if (canvasConfItems != null && canvasInfoItem != null && canvasInfoItem["modules"] != null)
            {
                var secondNavInfo = canvasInfoItem["modules"]["second_nav"];
                if (secondNavInfo != null)
                {
                    canvasZ = secondNavInfo["cav_z"].f;
                }
                
            }
            // The object is positioned and activated before InitNav runs; loadedAction is called
            // last.
            m_SecondNav.transform.localPosition = new Vector3(0, 0, canvasZ);
            m_SecondNav.gameObject.SetActive(true);
            m_SecondNav.InitNav(secondNavParam.navId, secondNavParam.initStageId);
            if (secondNavParam.loadedAction != null)
            {
                secondNavParam.loadedAction();
            }
        }

        public void NextStage(UnityAction action)
        {
            if (m_SecondNav == null)
            {
                Debug.LogError("second navigation is null");
                return;
            }
            // Reactivates the object in case ExitNav hid it.
            m_SecondNav.gameObject.SetActive(true);
            m_SecondNav.NextNavStage(action);
        }

        public void ExitNav()
        {
            if (m_SecondNav == null)
            {
                Debug.LogError("second navigation is null");
                return;
            }
            // Only hides the object; the instance is kept for later sub-commands.
            m_SecondNav.gameObject.SetActive(false);
        }

    }
}
