/*
 * Covers a next-step request: checking the level against a ProfileProxy, sending key-value data
 * with a notice, handling completion and failure, and exposing the mission proxy.
 */
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    public interface IGetNextStepCommandExecuter
    {
        int GetAndCheckLevelWhenSend(ILevelValue levelValue, ref ProfileProxy profileProxy);

        void SendNetRequest(KeyValueList<string, string> kvData, ref INetGameNotice notice);

        void CheckNextStepCompleteNoticeSend(bool value);

        void OnGameNextStepFailed(JSONObject obj);

        IProxyMission Proxy { get; }
    }
}
