/*
 * Each frame refreshes a memory-usage text through DebugUtils and pushes it out with a memory-log
 * notice.
 */
using UnityEngine;

using Jalnera.Framework.ObjectPool;
using Jalnera.Framework.Cores.Notices;

using DebugUtils = Jalnera.Framework.Tools.DebugUtils;

namespace Jalnera.Framework.Components
{
    /// <summary>
    /// 显示实时内存使用量。
    /// </summary>
    public class MemoryComponent : MonoBehaviour
    {
        /// <summary>
        /// 内存使用量信息。
        /// </summary>
        private string mMemContent = string.Empty;
        /// <summary>
        /// 内存使用量信息的通知携带类。
        /// </summary>
        private CommonValueNotice<string> mMemUsedInfoNotice;

        /// <summary>
        /// 帧更新时调用。
        /// </summary>
        private void Update()
        {
            DebugUtils.LogMemInfo(ref mMemContent);

            if (mMemUsedInfoNotice == null)
            {
                // One pooled notice is rented on the first frame and reused every frame after, so
                // the carrier is not allocated per frame.
                mMemUsedInfoNotice = Pooling<CommonValueNotice<string>>.From(null);
            }

            mMemUsedInfoNotice.Call(CoreConsts.FNOTICE_MEMEORY_LOG_UPDATE, mMemContent);
        }

        /// <summary>
        /// 当组件实例销毁时调用
        /// </summary>
        private void OnDestroy()
        {
            mMemContent = string.Empty;
            // The reused notice goes back to the pool only when the component is destroyed.
            Pooling<CommonValueNotice<string>>.To(mMemUsedInfoNotice);
            mMemUsedInfoNotice = null;
        }
    }
}
