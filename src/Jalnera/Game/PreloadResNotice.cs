/*
 * Carries the preload list and a completion callback. GetPreloadRes stores the callback, asks the
 * net controller's resource-version command for the preload list, and then appoints itself under
 * IPreloadResNotice so the list can be filled and loaded. Revert drops the callback when the
 * pooled notice is reused.
 */
using System;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Loaders;

namespace Jalnera.Game
{
    /// <summary>
    /// 预加载资源的通知：资源版本命令(101, 1030)填入预加载清单，GameEntranceIOC 按清单加载
    /// </summary>
    public class PreloadResNotice : CommonValueNotice<PreloadItem[]>, IPreloadResNotice
    {
        public Action<SimpleLoader> OnFirstResLoadCompleted { get; set; }

        /// <summary>
        /// 取预加载清单并开始加载，全部加载完后回调
        /// </summary>
        public void GetPreloadRes(Action<SimpleLoader> onFirstResLoadCompleted)
        {
            OnFirstResLoadCompleted = onFirstResLoadCompleted;
            Call(Consts.CONTROLLER_NET, Consts.COMMAND_RES_VERSION, ResVersionsCommand.SUB_GET_PRELOAD_RES_LIST);
            IPreloadResNotice self = this;
            IOCExtensions.Appoints<IPreloadResNotice>("GetPreloadResList", "", self);
        }

        public override void Revert()
        {
            base.Revert();
            OnFirstResLoadCompleted = null;
        }
    }
}
