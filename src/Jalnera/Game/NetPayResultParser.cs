/*
 * Base parser for payment replies. CheckResult returns the PayDataInfo from GetTaskResult, which
 * is filled from a non-empty reply or left empty when the reply has no entries. Subclasses that
 * call the base therefore get a non-null object.
 */
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    public class NetPayResultParser :INetResultParser,IDispose
    {
        public virtual GameServerResult CheckResult(ref JSONObject  res,bool isSuccess)
        {
            PayDataInfo payDataInfo = GetTaskResult(ref res);
            return payDataInfo;
        }

        protected virtual PayDataInfo GetTaskResult(ref JSONObject res)
        {
            PayDataInfo taskResult = null;
            if (res.Count>0)
            {
                taskResult = GameServerResult.CreateFromObject<PayDataInfo>(res);
            }else
            {
                taskResult = new PayDataInfo();
            }
            return taskResult;
        }

        public void Dispose()
        {
        }
    }
}
