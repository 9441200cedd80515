/*
 * Pooled result holding a return code, text content, parsed JSON and raw bytes.
 */
using Jalnera.Framework.Interfaces;

namespace Jalnera.Game
{
    public interface IResultData : IPoolItem
    {
        int retCode { get; set; }

        string dataContent { get; set; }

        JSONObject ResultJSON { get; set; }

        byte[] Bytes { get; set; }
    }
}
