/*
 * Turns a JSON response, taken by ref, and a success flag into a GameServerResult.
 */
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    public interface INetResultParser:IDispose
    {
        GameServerResult CheckResult(ref JSONObject res, bool isSuccess);
    }
}
