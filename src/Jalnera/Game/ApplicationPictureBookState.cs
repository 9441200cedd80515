/*
 * Top-level picture-book state: InitState sets IsWaitingLoading to true, leaves the user-overview
 * view process and queues the picture-book card bundle. When that load completes, the book module
 * config is loaded and the select page is opened through ViewLoader with OpenUI as its callback.
 * OpenUI clears the waiting flag, checks native permissions and hides the UI root mask.
 * ShowStateContent opens the select page, closes the main page agent and stops the main background
 * music. DeinitState shows the mask again and tears down the select page if one exists.
 */
using Jalnera.AppointerIOC.Attributes;
using Jalnera.Applications;
using Jalnera.Applications.Interfaces;
using Jalnera.Applications.SDK;
using Jalnera.Applications.UI;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.Managers;
using Jalnera.Framework.StateMachines.States;
using Jalnera.Framework.Tools;
using Jalnera.Framework.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// 绘本主状态
    /// </summary>
    public class ApplicationPictureBookState : FState, ITransableWaitLoadingState
    {
        #region 初始化与反初始化
        /// <summary>
        /// 构造函数
        /// </summary>
        public ApplicationPictureBookState() : base(ApplicationStateNames.PICTURE_BOOK)
        {

        }

        /// <summary>
        /// 初始化
        /// </summary>
        public override void InitState(IStateParam param = null)
        {
            base.InitState(param);
            CheckView();
        }

        /// <summary>
        /// 反初始化
        /// </summary>
        public override void DeinitState()
        {
            base.DeinitState();
            // This shows the mask again, undoing the hide done in OpenUI.
            Singletons<UIRootBusiness>.Instance.Target.Mask.Visible(true);
            // The view can be null when the state is left before the select page was ever opened.
            PicbookSelectPage pick = UIService<UIManager>.Instance.GetView<PicbookSelectPage>();
            if (pick != null)
            {
                // The page is deinitialised before it is reclaimed.
                pick.DeintPicbookSelecPage();
                pick.ReclaimPicbookSelecPage();
            }
        }
        #endregion

        #region 视区检查
        /// <summary>
        /// 检查视区
        /// </summary>
        private void CheckView()
        {
            // The flag stays true until OpenUI runs once the select page has opened.
            IsWaitingLoading = true;
            "ExitViewProcess".Var("userOverviews").Var("common").VarEnd<INotice>("Notice", null, false);
            // The book list reads its covers from the card bundle, so that is loaded first, as
            // PicturebookData.LoadABRes loads it on the lesson path.
            SimpleLoader loader = new SimpleLoader();
            loader.IsAutoRelease = true;
            // The handler is set with plain assignment, which replaces any handler the loader
            // already held rather than adding to it.
            loader.OnLoaded = OnCardsLoaded;
            loader.AddABUpdate(Consts.GetUIABName("ui_picture_book_card", true), Consts.TailWithDotAB("ui_picture_book_card"), true, true);
        }

        /// <summary>
        /// 封面加载结束：读取绘本列表并打开选择页
        /// </summary>
        private void OnCardsLoaded(SimpleLoader loader)
        {
            // The book list is loaded before the select page is made: the page reads it in Init (Awake).
            Singletons<PicturebookData>.Instance.LoadPicbookModuleConfigAndLoadAB();
            // OpenUI is passed as the callback, so the waiting flag and mask change only after
            // this open completes.
            ViewLoader.CheckUpdateAndOpenView("ui_picturebook_page", "PicbookSelectPage", OpenUI);
        }

        /// <summary>
        /// 打开UI
        /// </summary>
        /// <param name="param"></param>
        private void OpenUI(INotice param)
        {
            IsWaitingLoading = false;
            // The permission check runs once the page is open.
            AccessPrivileges();
            //关闭弹框
            Singletons<UIRootBusiness>.Instance.Target.Mask.Visible(false);
        }
        #endregion
        #region 显示状态界面
        /// <summary>
        /// 显示当前的状态画面
        /// </summary>
        public void ShowStateContent()
        {
            ViewLoader.CheckUpdateAndOpenView("ui_picturebook_page", "PicbookSelectPage", null, true);
            // The main page agent is fetched on each call instead of being cached in a field.
            IUIAgent mainPage = FinessECS.GetUIAgent<PartsUIAgent>(Consts.UI_PAGE_MAINEST, AppName.AppName_UI_UISystem);
            // As in the other states, a close request is followed by Vaild = true.
            mainPage.IsClose = true;
            mainPage.Vaild = true;
            IOCExtensions.Appoints<INotice>("CloseMainBGM", "Notice", null);
        }
        #endregion
        #region 跳转状态机响应
        /// <summary>
        /// 跳转状态机末状态
        /// </summary>
        /// <param name="notice">通知</param>
        public void OnTransitionOver(ref INotice notice)
        {
        }

        /// <summary>
        /// 跳转状态机中间状态
        /// </summary>
        /// <param name="notice">通知</param>
        public void OnTransitionMid(ref INotice notice)
        {
            
        }
        #endregion

        #region 属性
        /// <summary>
        /// 是否处于等待状态
        /// </summary>
        public bool IsWaitingLoading { get; set; }
        #endregion

        #region 权限获取相关
        private void AccessPrivileges()
        {
            INativeSDK nativeSDK = Singletons<SDKManager>.Instance.GetSDK<INativeSDK>();
            // Without a native SDK the method returns silently, and no permission is checked or
            // requested.
            if (nativeSDK == null)
            {
                return;
            }
            // Any one missing permission triggers a request for all three. For example, if the
            // camera is granted but audio recording is not, the request still lists camera, audio
            // and storage.
            if (!nativeSDK.HasPermisison(PermissionRequestCode.CAMERA) || !nativeSDK.HasPermisison(PermissionRequestCode.RECORD_AUDIO) || !nativeSDK.HasPermisison(PermissionRequestCode.READ_EXTERNAL_STORAGE))
            {
                // The request is made with null as its first argument.
                nativeSDK.RequestPermission(null, new PermissionRequestCode[]{ PermissionRequestCode.CAMERA, PermissionRequestCode.RECORD_AUDIO, PermissionRequestCode.READ_EXTERNAL_STORAGE });
            }
        }
        #endregion
    }
}
