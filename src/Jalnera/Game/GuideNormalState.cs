/*
 * Runs one guide as a state that walks its step table row by row, pushing each row's settings to
 * the guide layer through IOC emits. Entering the state resets the counter and shows row 1. Each
 * later NextGuide call shows the following row, and the first missing row ends the guide.
 */
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.StateMachines.States;

namespace Jalnera.Game
{
    /// <summary>
    /// 一个引导：按步骤表（第 1, 2, ... 行）逐步把引导层指向目标。每行的列：
    /// target_name 目标名，dialog 提示文字的语言键，next_visible/end_visible 下一步与结束按钮，
    /// trigger_notice 结束后要发的通知，new_page_path/new_page_name 点下一步时要打开的界面。
    /// 没有下一行时结束引导。
    /// </summary>
    public class GuideNormalState : FState
    {
        /// <summary>
        /// Table name handed in by GuidesStateMachine from the guide settings.
        /// </summary>
        private int mStepsTabelName;
        /// <summary>
        /// Number of the row last shown; 0 before the first step.
        /// </summary>
        private int mStep;

        public GuideNormalState(int guideState, int stepsTabelName) : base(guideState)
        {
            mStepsTabelName = stepsTabelName;
        }

        public override void InitState(IStateParam param = null)
        {
            base.InitState(param);
            mStep = 0;
            NextGuide();
        }

        public override void DeinitState()
        {
            base.DeinitState();
            mStep = 0;
        }

        /// <summary>
        /// 到下一步；没有下一步时结束引导
        /// </summary>
        public void NextGuide()
        {
            ProxyEnGuides guides = ApplicationExtensions.GetDataProxy<ProxyEnGuides>(Consts.PROXY_GUIDE);
            ModelConfigBase steps = guides != null ? guides.GetTabelModel(mStepsTabelName) : null;
            // The counter moves before the lookup, so after InitState the first row read is "1",
            // then "2", and so on.
            mStep++;
            string id = mStep.ToString();
            if (steps == null || !steps.HasData(id))
            {
                // A missing table or row turns the guide off; DeinitState or the next InitState
                // sets mStep back to 0.
                IOCExtensions.Emit<bool>("SetGuideStart", false, "GetBoolNotice", "");
                return;
            }

            string target = string.Empty, dialog = string.Empty, pagePath = string.Empty, pageName = string.Empty;
            // Start values handed to GetValue by ref: next button shown, end button hidden, no
            // trigger notice.
            bool nextVisible = true, endVisible = false;
            int triggerNotice = 0;
            steps.GetValue(ref target, id, "target_name");
            steps.GetValue(ref dialog, id, "dialog");
            steps.GetValue(ref nextVisible, id, "next_visible");
            steps.GetValue(ref endVisible, id, "end_visible");
            steps.GetValue(ref triggerNotice, id, "trigger_notice");
            steps.GetValue(ref pagePath, id, "new_page_path");
            steps.GetValue(ref pageName, id, "new_page_name");

            IOCExtensions.Emit<int>("SetGuideTriggerNotice", triggerNotice, "GetIntNotice", "");
            // The new-page flag depends on the page name only, and the dialog is shown only when
            // its language key is non-empty.
            IOCExtensions.Emit<bool>("SetIsOpenNewPage", !string.IsNullOrEmpty(pageName), "GetBoolNotice", "");
            IOCExtensions.Emit<string>("SetOpenNewPagePath", pagePath, "GetStringNotice", "");
            IOCExtensions.Emit<string>("SetOpenNewPageName", pageName, "GetStringNotice", "");
            IOCExtensions.Emit<string>("SetGuideDialogContent", dialog, "GetStringNotice", "");
            IOCExtensions.Emit<bool>("SetGuideDialogVisible", !string.IsNullOrEmpty(dialog), "GetBoolNotice", "");
            IOCExtensions.Emit<bool>("SetGuideNextBtnVisible", nextVisible, "GetBoolNotice", "");
            IOCExtensions.Emit<bool>("SetGuideWindowBtnVisible", endVisible, "GetBoolNotice", "");
            // The target is set last, after every button, dialog and page setting of the step has
            // been emitted.
            IOCExtensions.Emit<string>("SetGuideTargetByName", target, "GetStringNotice", "");
        }
    }
}
