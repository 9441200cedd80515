/*
 * Registers game-data handlers with an IOC container. Start registers a pooled MessageArg as the
 * IUIEventArg under "MsgArgSender". Finish, after the base, adds a resolver that fills that arg
 * for the disconnect-while-studying message box and appoints handlers for notices, server JSON
 * updates and UI opening. Each update handler takes its input from the holder passed by ref or
 * from variables stored under its own name string, releases those variables right after reading,
 * then pushes the data into numbered data proxies with a notice id.
 */
using Jalnera.Framework;
using Jalnera.Framework.Cores.Notices;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Applications.Interfaces;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.UI;
using UnityEngine;
using UnityEngine.Events;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    public class GameDataIOC : ContainerIOC
    {
        public override void Start()
        {
            base.Start();
            // SetUIArg later resolves its event arg from this "MsgArgSender" registration.
            this.Register<MessageArg, IUIEventArg>("MsgArgSender", Pooling<MessageArg>.Instance);
        }


        public override void Finish()
        {
            base.Finish();
            //供UI框架获取的UIEventArg
            this.AddResolve<IUIEventArg>(this, OnDisconnectInStudingUIArgSender<IUIEventArg>, "DisconnectInStudingUIArgSender", "MsgArgSender", false);

            //供Entitas模型数据配置
            this.SetAppoint<INotice>(this, InitConfigProxy<INotice>, "", "", false);
            // The four JSON updaters are appointed with empty names; each reads its own named
            // variables inside.
            this.SetAppoint<IValueHolder<JSONObject>>(this, UpdateActivity<IValueHolder<JSONObject>>, "", "", false);
            this.SetAppoint<IValueHolder<JSONObject>>(this, UpdateOverviewDataFromServer<IValueHolder<JSONObject>>, "", "", false);
            this.SetAppoint<IValueHolder<JSONObject>>(this, UpdateEvaluatingDataFromServer<IValueHolder<JSONObject>>, "", "", false);
            this.SetAppoint<IValueHolder<JSONObject>>(this, UpdateLearndOverviewFromServer<IValueHolder<JSONObject>>, "", "", false);
            this.SetAppoint<IUIEventArg>(this, SetUIArg<IUIEventArg>, "", "", false);

        }

        void SetUIArg<I>(ref I target)
        {
            // The method name is the key of the variable holding the arg name, and that key's
            // variables are released right after the read.
            string setUIArgMethod = "SetUIArg";
            string arg = setUIArgMethod.GetVar<string>(null);
            setUIArgMethod.ReleaseVars();

            IUIEventArg eventArg = "MsgArgSender".Resolve<IUIEventArg>(arg);
            IView view = UIService<UIManager>.Instance.GetView<IView>(eventArg.UIName, false);
            // The cast to UnityEngine.Object uses Unity's overloaded null check, which also treats
            // a destroyed view as missing; only a live view is opened with the event arg.
            if ((view as UnityEngine.Object) != null)
            {
                view.Open(null, eventArg);
            }
        }

        void OnDisconnectInStudingUIArgSender<I>(ref I target)
        {
            MessageArg e = target as MessageArg;
            e.UIName = "MessageDisconnectInStuding";
            e.ApplyTheme = false;
            e.onMessageBoxClose = OnDisconnectInStudingConfirm;
            e.confirmContent = "disconnect_study_later".ToLocalsLanguage();
            e.cancelContent = "disconnect_reconnect_cn".ToLocalsLanguage();
            // Closing the box and the responder's Success both call the confirm handler, which
            // dispatches the lesson-back notice. Failed calls the retry handler, which appoints
            // "TryFixNetError".
            e.responser = new CommonResponser<UnityAction, UnityAction>() { Success = OnDisconnectInStudingConfirm, Failed = OnDisconnectInStudingReTry };
        }

        void OnDisconnectInStudingReTry()
        {
            "TryFixNetError".Appoints<INotice>("", null);
        }

        void OnDisconnectInStudingConfirm()
        {
            NoticeManagerExtensions.Dispatch(Consts.NOTICE_LESSON_BACK, false);
        }

        string mEvaluatingDataUpdater = "UpdateEvaluatingDataFromServer";
        string mOverviewDataUpdater = "UpdateOverviewDataFromServer";
        string mLearndDataUpdater = "UpdateLearndOverviewFromServer";

        void UpdateLearndOverviewFromServer<I>(ref I target)
        {
            NormalLoadingWidget.Loaded();

            // The stored result is read as GameServerResult and cast to LearndOverviewInfo, then
            // the key's variables are released.
            LearndOverviewInfo learndOverview = mLearndDataUpdater.GetVar<GameServerResult>(null) as LearndOverviewInfo;
            mLearndDataUpdater.ReleaseVars();

            ProxyEnMissions proxyMission = 208.GetDataProxy<ProxyEnMissions>();
            learndOverview.UpdateData(ref proxyMission, Consts.PROXY_NOTICE_LEARND_SIGIN_DATA);
        }

        void UpdateEvaluatingDataFromServer<I>(ref I target)
        {
            ProfileProxy profileProxy = 200.GetDataProxy<ProfileProxy>();
            EvaluatingDataInfo evaluatingData = mEvaluatingDataUpdater.GetVar<EvaluatingDataInfo>(null);
            mEvaluatingDataUpdater.ReleaseVars();
            evaluatingData.UpdateData(ref profileProxy, Consts.PROXY_NOTICE_UPDATE_EVALUATION_LEVEL);
        }

        void UpdateOverviewDataFromServer<I>(ref I target)
        {
            NormalLoadingWidget.Loaded();

            // There are two inputs: the holder's JSON supplies join_days, while the overview
            // result comes from the variable stored under mOverviewDataUpdater.
            JSONObject gameInfoData = (target as IValueHolder<JSONObject>).GetValue();
            UserOverviewInfo overviewInfo = mOverviewDataUpdater.GetVar<GameServerResult>(null) as UserOverviewInfo;
            mOverviewDataUpdater.ReleaseVars();

            SignInDetailInfo detailSignInDetail = new SignInDetailInfo();
            // join_days is read from its integer field and narrowed to int as the sign-in count,
            // e.g. 12 join days gives sign_count 12.
            int join_days = (int)gameInfoData["join_days"].i;
            detailSignInDetail.sign_count = join_days;

            ProfileProxy profileProxy = 200.GetDataProxy<ProfileProxy>();
            ProxyModulesData modulesData = 207.GetDataProxy<ProxyModulesData>();

			overviewInfo.UpdateData(ref profileProxy, Consts.PROXY_NOTICE_GET_OVERVIEW_FROM_SERVER);
			// The same overview is applied to both proxies. The modules proxy update passes
			// int.MaxValue instead of a notice constant, and the sign-in detail follows with its
			// own notice.
			overviewInfo.UpdateData(ref modulesData, int.MaxValue);
			detailSignInDetail.UpdateData(ref modulesData, Consts.PROXY_NOTICE_UPDATE_MAINEST_SIGN_IN_DATA);

            Debug.Log("UpdateOverviewDataFromServer ChangeDataByBinderName");
            // The "headerImage" binder gets "headerDefault" when HeadUrl is null or empty, else
            // "headerSet".
            profileProxy.ChangeDataByBinderName("headerImage", StringExtensions.IsNullOrEmpty(profileProxy.HeadUrl) ? "headerDefault":"headerSet");
        }

        void UpdateActivity<I>(ref I target)
        {
            // Unlike the other updaters, this one reads no stored variables; the holder's JSON
            // goes straight to the modules proxy's activity list.
            JSONObject overviewResult = (target as IValueHolder<JSONObject>).GetValue();

            ProxyModulesData moduleProxy = 207.GetDataProxy<ProxyModulesData>();
            moduleProxy.UpdateActivityList(overviewResult);
        }

        /// <summary>
        /// The attribute ties this method to the game-data controller's init-config-proxy sub
        /// command, while its body returns at once.
        /// </summary>
        [Jalnera.AppointerIOC.Attributes.CommandSender(Consts.CONTROLLER_GAME_DATA, Consts.COMMAND_GAME_DATA, GameDataCommand.SUB_INIT_CONFIG_PROXY, 4, "", false)]
        void InitConfigProxy<I>(ref I target)
        {
            return;
        }
    }
}
