/*
 * Application entry for the game. Init sets up game settings and local data, points the config
 * bundle path, and registers every IoC container. Once the containers are ready, it sets the
 * server address and the requests to resend after token, then requests resource versions. When the
 * versions notice arrives, it stops listening and starts the platform flow.
 */
using System.Collections.Generic;
using Jalnera.Applications.Containers;
using Jalnera.AppointerIOC.IOC;
using Jalnera.Framework.Components.Cores;
using Jalnera.Framework.Cores.Commands;
using Jalnera.Framework.Interfaces;
using Jalnera.Framework.Managers;
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    /// <summary>
    /// 游戏的应用入口：核心管理器起来后读入客户端配置、注册根容器；容器完成后设置服务器地址，
    /// 开始主流程（资源版本 -> 平台/开始页）。
    /// </summary>
    public class GameApplication : BaseApplication
    {
        protected override void Init()
        {
            // The base init runs first, so CoreSetting exists before it is cast and used.
            base.Init();
            (CoreSetting as GameSettingComponent).InitGameSetting();
            // 本地数据就绪：读入设备、玩家与资源缓存数据（之后发 2044）
            Singletons<PlayerLocalData>.Instance.SingletonReadyNoticeName.Dispatch();
            AssetBundlesManager.SetClientConfigsABName("main_confs/main_confs.ab");

            // All containers are registered before OnContainersReady is queued. The callback
            // relies on every one of them.
            new JalneraIOC().Registered();
            new GameEntranceIOC().Registered();
            new NetIOC().Registered();
            new GameUIIOC().Registered();
            new GameDataIOC().Registered();
            new VideoSystemContainer().Registered();
            new SimpleLoaderTaskContainer().Registered();
            IOCManager.OnContainersReady(OnContainersReady);
        }

        void OnContainersReady()
        {
            ClientConfig config = (CoreSetting as GameSettingComponent).clientConfig;
            NetDistributer net = Singletons<NetDistributer>.Instance;
            // Gateway and port come from the client config, which a local settings file can
            // override.
            net.SetServer(config.gateway, config.port);
            // 启动时（取得 token 前）发出的请求，等 token 到后重发
            net.ExpirelessActions = new List<string> { Services.ACTION_GET_RES_VERSION_LIST, Services.ACTION_GET_GUEST };

            //Step 01: 资源版本，检查完（2036）后 Step 03: 平台（开始页）
            NoticeManagerExtensions.AddNotice(Consts.NOTICE_RES_VERSION_GET, OnResVersionsChecked);
            "GetResVersion".Appoints<INotice>();
        }

        void OnResVersionsChecked(ref INotice notice)
        {
            // The listener is removed before starting the platform, so a repeated versions notice
            // cannot start it twice.
            NoticeManagerExtensions.RemoveNotice(Consts.NOTICE_RES_VERSION_GET, OnResVersionsChecked);
            "StartPlatform".Appoints<INotice>();
        }
    }
}
