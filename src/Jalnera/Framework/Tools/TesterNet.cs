/*
 * Defines the network log ids and registers a format for each with the shared Tester when the
 * singleton is first built. LogRequestParams turns one request into a single NetParams line.
 */
namespace Jalnera.Framework.Tools
{
    /// <summary>
    /// 网络请求的测试者，为请求与错误的日志id登记格式。
    /// </summary>
    public class TesterNet : Singletons<TesterNet>, ITester
    {
        /// <summary>
        /// 日志id
        /// </summary>
        public static class Flags
        {
            /// <summary>
            /// These values are the keys given to AddLogger below and to Tester.Log, so each id
            /// must keep a matching format registration in the constructor.
            /// </summary>
            public const int NetSend = 0;
            public const int NetErrorType = 1;
            public const int NetErrorMsg = 2;
            public const int NetErrorURL = 3;
            public const int NetErrorCode = 4;
            public const int NetParams = 5;
        }

        public string Name { get; set; }

        public TesterNet()
        {
            var tester = Singletons<Tester>.Instance;
            tester.AddTester(this);
            tester.AddLogger(this, Flags.NetSend, "log: HTTP send {0}");
            // This format needs three arguments in order: the error, the url and the status code.
            tester.AddLogger(this, Flags.NetErrorType, "error: HTTP error {0}, url {1}, code {2}");
            tester.AddLogger(this, Flags.NetErrorMsg, "error: HTTP error message {0}");
            tester.AddLogger(this, Flags.NetErrorURL, "error: HTTP error url {0}");
            tester.AddLogger(this, Flags.NetErrorCode, "error: HTTP error code {0}");
            tester.AddLogger(this, Flags.NetParams, "log: HTTP {0} {1}, form data {2} bytes");
        }

        /// <summary>
        /// 输出请求的方法、地址与表单数据的长度
        /// </summary>
        public void LogRequestParams(HTTPRequest request)
        {
            if (request == null)
            {
                return;
            }
            // A null FormData or null data counts as zero bytes; for example, a 512-byte body logs
            // as "form data 512 bytes".
            int length = request.FormData != null && request.FormData.data != null ? request.FormData.data.Length : 0;
            // The arguments fill the NetParams format in order: method, url, then the byte count
            // as text.
            Singletons<Tester>.Instance.Log(this, Flags.NetParams, request.RequestMethod, request.Url, length.ToString());
        }
    }
}
