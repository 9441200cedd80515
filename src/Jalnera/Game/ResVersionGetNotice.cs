/*
 * Pooled notice used both to request resource versions, with a completion callback, and to return
 * the list of resources to update. Purge clears both, so a reused notice keeps no old list or
 * callback.
 */
using System;
using System.Collections.Generic;
using Jalnera.Framework.Cores.Notices;
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    /// <summary>
    /// 资源版本的通知：请求版本时带完成回调，检查完后带需要更新的资源清单
    /// </summary>
    public class ResVersionGetNotice : Notice, IResVersionGetNotice, IResVersionNetNotice
    {
        /// <summary>
        /// 需要更新的资源清单
        /// </summary>
        public List<IResVersionInfo> Result { get; set; }

        /// <summary>
        /// 版本请求完成的回调
        /// </summary>
        public Action Completion { get; set; }

        protected override void Purge()
        {
            base.Purge();
            Result = null;
            Completion = null;
        }
    }
}
