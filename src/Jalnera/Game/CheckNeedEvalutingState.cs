/*
 * Implements the home page's ShowEvaluationResult sub-state. On entry it either runs the
 * evaluation check or acts on a CheckNeedEvalutingParam TypeId. Without a param, it reopens the
 * finished-evaluation page until the result has been seen. Otherwise, it prompts an unevaluated
 * user once. With a param, it records that the result was shown, opens login, does nothing, or
 * treats the TypeId as a guide to open.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.StateMachines.States;

namespace Jalnera.Game
{
    /// <summary>
    /// 首页的子状态：检查测评。没有参数时，未测评且未提示过的用户看到测评页，测评完的用户看到测评结果；
    /// 带 CheckNeedEvalutingParam 时按 TypeId 处理测评之后的引导。
    /// </summary>
    public class CheckNeedEvalutingState : FState
    {
        /// <summary>
        /// 测评结束，没有后续引导
        /// </summary>
        public const int TYPE_GUIDE_END = 0;

        /// <summary>
        /// 未登录，转去登录/注册页
        /// </summary>
        public const int TYPE_TO_LOGIN = 3;

        /// <summary>
        /// 测评结果框已关闭
        /// </summary>
        public const int TYPE_EVALUATION_RESULT_CLOSED = -2;

        /// <summary>
        /// Registers this state under the MainestSubState.ShowEvaluationResult id.
        /// </summary>
        public CheckNeedEvalutingState() : base((int)MainestSubState.ShowEvaluationResult)
        {
        }

        public override void InitState(IStateParam param = null)
        {
            base.InitState(param);
            ProfileProxy profile = ApplicationExtensions.GetDataProxy<ProfileProxy>(Consts.PROXY_PROFILE);
            CheckNeedEvalutingParam p = param as CheckNeedEvalutingParam;
            // A null param, or a param of another type, falls through to the plain evaluation
            // check.
            if (p == null)
            {
                CheckShowEvaluating(profile);
                return;
            }
            switch (p.TypeId)
            {
                case TYPE_GUIDE_END:
                    break;
                case TYPE_EVALUATION_RESULT_CLOSED:
                    // After this, IsEvaluatedResultShowed turns off the result branch of a later
                    // param-less check.
                    if (profile != null) profile.EvaluatedResultShowed();
                    break;
                case TYPE_TO_LOGIN:
                    ViewLoader.CheckUpdateAndOpenView("ui_login_page", "LoginPage", null, true, this);
                    break;
                default:
                    // Any other TypeId is used as the guide type. A TypeId of 5, for example, is
                    // passed to OpenGuide as 5.
                    OpenGuide(p.TypeId);
                    break;
            }
        }

        /// <summary>
        /// 未测评且未提示过：打开测评页，并记下已提示；测评完还没看过结果：打开测评页的结果部分
        /// </summary>
        private void CheckShowEvaluating(ProfileProxy profile)
        {
            // The finished-but-unseen case is checked first, so a user in that case always gets
            // the result page, never the prompt.
            if (profile != null && profile.IsEvaluated && !profile.IsEvaluatedResultShowed)
            {
                var arg = Pooling<EvaluationUIArg>.From();
                arg.evluationStep = StudyEvaluatingContainer.EVLUATION_STEP_FINISH;
                arg.UIName = Consts.UI_PAGE_EVALUATING;
                arg.UIABName = Consts.GetUIABName(Consts.KEY_AB_EVALUATING_PAGE);
                ViewLoader.CheckUpdateAndOpenView(arg, Consts.KEY_AB_EVALUATING_PAGE, Consts.UI_PAGE_EVALUATING, this);
                return;
            }
            // Nothing opens when there is no profile, when evaluation is done and the result was
            // already seen, or when the prompt was already given.
            if (profile == null || profile.IsEvaluated || profile.IsEvaluatingPrompted)
            {
                return;
            }
            ViewLoader.CheckUpdateAndOpenView(Consts.KEY_AB_EVALUATING_PAGE, Consts.UI_PAGE_EVALUATING, null, true, this);
            // The prompt flag is set right after the page is requested, so the evaluation page is
            // offered at most once per user.
            profile.EvluatingPrompted();
        }

        /// <summary>
        /// 打开引导层，把引导状态机切到该引导
        /// </summary>
        private void OpenGuide(int guideType)
        {
            // The guide layer is opened in every case. The guide state machine only switches when
            // that guide's assets are ready.
            IOCExtensions.Emit<bool>("OpenGuide", true, "GetBoolNotice", "");
            ProxyEnGuides guides = ApplicationExtensions.GetDataProxy<ProxyEnGuides>(Consts.PROXY_GUIDE);
            if (guides != null && guides.IsGuideAssetReady(guideType))
            {
                IOCExtensions.Emit<int>("ChangeGuideFSM", guideType, "GetIntNotice", "");
            }
        }
    }
}
