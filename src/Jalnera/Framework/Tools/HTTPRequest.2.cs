using UnityEngine;

namespace Jalnera.Framework.Tools
{
    /// <summary>
    /// Success callback with the request's receive id and the raw response bytes.
    /// </summary>
    public delegate void HTTPRequestSuccess(int reciveID, byte[] data);
    /// <summary>
    /// Error callback with the failed request and its error text.
    /// </summary>
    public delegate void HTTPResultError(HTTPRequest request, string error);
}
