/*
 * Carries one server reply as raw bytes, text and JSON, plus its return code; Revert clears all
 * four so the same object can be filled again.
 */
namespace Jalnera.Game
{
    /// <summary>
    /// 一次服务器应答：原始字节、解码后的文字与 JSON、返回码（由 NetIOC 的 ParseServerResult 填入）
    /// </summary>
    public class ResultData : IResultData
    {
        public int retCode { get; set; }
        public string dataContent { get; set; }
        public JSONObject ResultJSON { get; set; }
        public byte[] Bytes { get; set; }

        public void Revert()
        {
            retCode = 0;
            dataContent = string.Empty;
            ResultJSON = null;
            Bytes = null;
        }
    }
}
