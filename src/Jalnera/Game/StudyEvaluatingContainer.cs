/*
 * Drives the study evaluation flow. Part views register themselves through SetPartEvaluation.
 * UpdateEvluationStep closes the current part and shows the part at position mStep. Exit requests
 * close the evaluation page and send the guide and topic-bar notices. Start registers the notice
 * types the appoints use, and Finish resets mStep to the test step and registers the appoints.
 * LoadEvaluationUIAsset loads the bundles a sender names and reports to the sender's callback.
 */
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.ObjectPool;
using Jalnera.Applications.Data;
using Jalnera.Framework.Tools;
using Jalnera.Framework.Interfaces;
using Jalnera.Applications.Interfaces;
using Jalnera.Applications.UI;
using System;
using Jalnera.Framework.Loaders;
using Jalnera.Framework.UI;

namespace Jalnera.Game
{
    /// <summary>
    /// 学习评定界面容器，控制构造、里程、知识三个部分的估评和最告之后的评定结果
    /// </summary>
    public class StudyEvaluatingContainer : ContainerIOC
    {
        #region Field
        /// <summary>
        /// 评定步骤0
        /// </summary>
        public const int EVLUATION_STEP_TEST = 0;
        /// <summary>
        /// 评定步骤1
        /// </summary>
        public const int EVLUATION_STEP_FINISH = 1;

        /// <summary>
        /// 评定对象集合
        /// </summary>
        KeyValueList<string, PartEvluationView> mPartEvluations = new KeyValueList<string, PartEvluationView>();
        /// <summary>
        /// Index into mPartEvluations.Keys of the part to show; Finish resets it to
        /// EVLUATION_STEP_TEST.
        /// </summary>
        private int mStep = EVLUATION_STEP_TEST;
        /// <summary>
        /// 当前查看的评定部分界面
        /// </summary>
        private PartEvluationView mCurrentPart;
        #endregion
        #region ContainerIOC
        public override void Start()
        {
            base.Start();
            Register<NetSendNotice,ICommandParam>("NetSendNotice",Pooling<NetSendNotice>.Instance);
            Register<CommonValueNotice<PartEvluationView>,IValueHolder<PartEvluationView>>("GetPartEvaluatingNotice", null);
            Register<CommonValueNotice<IUIEventArg>,IValueHolder<IUIEventArg>>("WhenGoBackNotice", null);
        }

        protected override void Purge()
        {
            base.Purge();
            Utils.Reclaim(ref mPartEvluations);
        }

        public override void Finish()
        {
            base.Finish();
            mStep = EVLUATION_STEP_TEST;
            SetAppoint<INotice>(this, UpdateEvluationStep);
            SetAppoint<IValueHolder<PartEvluationView>>(this,SetPartEvaluation);
            SetAppoint<IValueHolder<IUIEventArg>>(this, OpenExitEvaluationPrompt);
            SetAppoint<INotice>(this, DirectCloseEvaluatingPopup);
            SetAppoint<INotice>(this, LoadEvaluationUIAsset);
        }

        private void LoadEvaluationUIAsset<I>(ref I target) {
            string name = "LoadEvaluationUIAsset";
            // Both name arrays are read under one key, bundle names first and config bundle names
            // second; a null array leaves the AssetUpdater's own setting.
            var ABName = MethodParmsExtensions.GetVar<string[]>(name,null);
            var configABName = MethodParmsExtensions.GetVar<string[]>(name, null);
            var onLoaded = MethodParmsExtensions.GetVar<Action<SimpleLoader>>(name, null);
            MethodParmsExtensions.ReleaseVars(name);
            var au = new AssetUpdater();

            if (ABName != null)
                au.ABNames = ABName;
            if (configABName != null)
                au.configABNames = configABName;
            au.autoStartLoad = true;
            au.Init();
            au.SetResInMemory();
            // The sender's callback is attached before Update is called, so it is in place when
            // the loader advances.
            au.Loader.OnLoaded += onLoaded;
            au.Update();
        }
        #endregion
        private void DirectCloseEvaluatingPopup<I>(ref I target) {
            // Marks the EvaluatingPage agent as closing and valid; the UpdateUIAgents notice is
            // sent only after both flags are set.
            IUIAgent agent = FinessECS.GetUIAgent<PartsUIAgent>("EvaluatingPage", new string[] { "UISystem" });
            agent.IsClose = true;
            ((IVaildabel)agent).Vaild = true;
            MethodParmsExtensions.VarEnd<INotice>("UpdateUIAgents", "Notice");
            // The guide notice is taken from its pool, sent with GuideType 0 and returned to the
            // pool right after Send.
            var notice = Pooling<GuideNotice>.From();
            notice.GuideType = 0;
            //发送结束引导通知
            notice.Send(Consts.NOTICE_PREPARE_OPEN_GUIDE, false);
            Pooling<GuideNotice>.To(notice);
            // Ends with SetTopicsVisible set to true, the same message that
            // TopicSettingContainer.SetTopic builds.
            MethodParmsExtensions.VarEnd<INotice>(MethodParmsExtensions.Var("SetTopicsVisible", true), "Notice");
        }

        private void UpdateEvluationStep<I>(ref I target) {
            if (mPartEvluations == null) return;
            //更新进度
            int step = MethodParmsExtensions.GetVar("UpdateEvluationStep", -1);
            MethodParmsExtensions.ReleaseVars("UpdateEvluationStep");
            bool valid = (step != -1);
            mStep = valid ? step : mStep;
            //先结束当前评定跳转到下一评定
            if (mCurrentPart != null) mCurrentPart.CloseFromCurrentPart(ref mCurrentPart);
            //刷新评定部分
            if (mPartEvluations.Keys.Count > mStep) {
                string key = mPartEvluations.Keys[mStep];
                mCurrentPart = mPartEvluations[key];
                mCurrentPart.ShowPanel();
            }
        }

        private void OpenExitEvaluationPrompt<T>(ref T target) {
            ConfirmExitEvaluation();
        }

        /// <summary>
        /// 确认退出引导
        /// </summary>
        private void ConfirmExitEvaluation() {
            // DirectCloseEvaluatingPopup never reads its target, so a null notice is enough.
            INotice mocker = null;
            DirectCloseEvaluatingPopup(ref mocker);
        }

        private void SetPartEvaluation<I>(ref I target) {
            var parts = (target as IValueHolder<PartEvluationView>);
            var part = parts.GetValue();
            // Parts are stored by PartName, and their position in Keys decides which step shows
            // them.
            mPartEvluations[part.PartName] = part;
        }

    }
}
