/*
 * Fallback parser that NetCommonCommand calls when nothing else produced a result for a JSON
 * object reply; it logs a warning and parses the reply as UserDataInfo.
 */
using UnityEngine;
using Jalnera.Framework.Tools;


namespace Jalnera.Game
{
    public class NetProfileDefaultResultParser : INetResultParser
    {
        public GameServerResult CheckResult(ref JSONObject res, bool isSuccess)
        {
            Singletons<Jalnera.Framework.Tools.Tester>.Instance.Log(Jalnera.Framework.Tools.CheckingContents.Offline, "warning: unknow case, result is null, res is object");

            GameServerResult result = GameServerResult.CreateFromObject<UserDataInfo>(res);
            // The raw reply text is kept in jsonReslut.
            if (result != null)
            {
                (result as UserDataInfo).jsonReslut = res.ToString();
            }
            return result;
        }

        public void Dispose()
        {

        }
    }
}
