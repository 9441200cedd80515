/*
 * Maps net task ids to result parsers and runs the one registered for the task id read from a
 * reply; DefaultParser is only stored here and is called by NetCommonCommand.
 */
using Jalnera.Framework.Tools;

namespace Jalnera.Game
{
    public class NetResultParserMapper : KeyValueList<int, INetResultParser>
    {
        public INetResultParser DefaultParser { get; set; }


        public NetResultParserMapper()
        {
            // Every mapper starts with NetErrorParser at int.MaxValue.
            AddParser<NetErrorParser>(int.MaxValue);
        }

        public T AddParser<T>(int netTaskID) where T : INetResultParser, new()
        {
            // A duplicate id keeps the existing parser and returns default, which is null for
            // parser classes.
            if (IsContainsKey(netTaskID)) return default(T);

            T t = new T();

            this[netTaskID] = t;

            return t;
        }

        public GameServerResult CheckNetResult(NetGameCommandSender commandSender, ref JSONObject res, bool isSuccess)
        {
            GameServerResult result = null;
            int netTaskID = commandSender.GetNetTaskFromServerResult(ref res);
            // A task id with no parser gives null.
            if (IsContainsKey(netTaskID))
            {
                result = this[netTaskID].CheckResult(ref res, isSuccess);
            }

            return result;
        }
    }
}
