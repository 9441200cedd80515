// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest (Unity is not on this machine): real HTTP through HttpClient.
// SendWebRequest starts the request on a worker; isDone turns true when the answer (or the failure) is in, and the returned
// UnityWebRequestAsyncOperation completes in the next frame of the stand-in world. file:// URLs and plain paths read the file
// at once (done on return from SendWebRequest; completed still raised in the next frame); a folder bundle reads zipped.
// timeout (seconds, 0 = none) gives a ConnectionError "Request timeout"; an HTTP status of 400 or more a ProtocolError.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
	public class UnityWebRequest : IDisposable
	{
		public const string kHttpVerbGET = "GET";
		public const string kHttpVerbPOST = "POST";

		public enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3, DataProcessingError = 4 }

		static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true, AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate }) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

		readonly Dictionary<string, string> m_RequestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
		CancellationTokenSource m_Cancel;
		UnityWebRequestAsyncOperation m_Operation;
		volatile bool m_Done;
		volatile float m_DownloadProgress;
		bool m_Sent;
		string m_Error;
		Result m_Result = Result.InProgress;
		/// <summary>
		/// Unity exposes this outcome as the public result property; here it is read only through
		/// isNetworkError, isHttpError and error.
		/// </summary>
		long m_ResponseCode;

		public UnityWebRequest() { method = kHttpVerbGET; }
		public UnityWebRequest(string url) : this() { this.url = url; }
		public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
		public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) : this(url, method)
		{
			this.downloadHandler = downloadHandler;
			this.uploadHandler = uploadHandler;
		}

		public string url { get; set; }
		public string method { get; set; }
		public int timeout { get; set; }
		public bool disposeDownloadHandlerOnDispose { get; set; } = true;
		public bool disposeUploadHandlerOnDispose { get; set; } = true;
		public DownloadHandler downloadHandler { get; set; }
		public UploadHandler uploadHandler { get; set; }

		public bool isDone => m_Done;
		public bool isNetworkError => m_Done && m_Result == Result.ConnectionError;
		public bool isHttpError => m_Done && m_Result == Result.ProtocolError;
		public string error => m_Done ? m_Error : null;
		public long responseCode => m_ResponseCode;
		public float downloadProgress => m_Done ? 1f : m_DownloadProgress;

		public void SetRequestHeader(string name, string value)
		{
			if (m_Sent) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot modify headers");
			// Any name and value are stored here; Unity rejects empty names and a set of reserved
			// headers such as Content-Length and Connection.
			m_RequestHeaders[name] = value;
		}

		public string GetRequestHeader(string name) => m_RequestHeaders.TryGetValue(name, out string v) ? v : null;

		public UnityWebRequestAsyncOperation SendWebRequest()
		{
			if (m_Sent) throw new InvalidOperationException("UnityWebRequest has already been sent");
			m_Sent = true;
			m_Cancel = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
			m_Operation = new UnityWebRequestAsyncOperation(this);
			m_Operation.Track();
			if (IsLocal(url)) Run().GetAwaiter().GetResult();
			else Task.Run(Run);
			return m_Operation;
		}

		public void Abort()
		{
			if (m_Done || m_Cancel == null) return;
			m_Cancel.Cancel();
		}

		async Task Run()
		{
			byte[] body = null;
			string error = null;
			Result res = Result.Success;
			long code = 0;
			bool timedOut = false;
			try
			{
				string u = url ?? "";
				if (IsLocal(u))
				{
					string path = u.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(new Uri(u).LocalPath) : u;
					if (File.Exists(path)) { body = File.ReadAllBytes(path); code = 200; }
					else if (Directory.Exists(path))
					{
						// a bundle in its folder form (see AssetBundle) reads as its file form, a zip archive
						var zip = new MemoryStream();
						System.IO.Compression.ZipFile.CreateFromDirectory(path, zip);
						body = zip.ToArray(); code = 200;
					}
					else { error = "Cannot connect to destination host"; res = Result.ConnectionError; }
				}
				else
				{
					using (HttpRequestMessage msg = BuildMessage(u))
					using (HttpResponseMessage resp = await s_Client.SendAsync(msg, HttpCompletionOption.ResponseHeadersRead, m_Cancel.Token))
					{
						code = (long)resp.StatusCode;
						long? total = resp.Content.Headers.ContentLength;
						var ms = new MemoryStream();
						using (Stream s = await resp.Content.ReadAsStreamAsync(m_Cancel.Token))
						{
							var buf = new byte[16384];
							int n;
							while ((n = await s.ReadAsync(buf, 0, buf.Length, m_Cancel.Token)) > 0)
							{
								ms.Write(buf, 0, n);
								if (total > 0) m_DownloadProgress = Math.Min(0.99f, (float)ms.Length / total.Value);
							}
						}
						body = ms.ToArray();
						if (code >= 400)
						{
							res = Result.ProtocolError;
							error = "HTTP/1.1 " + code + " " + resp.ReasonPhrase;
						}
					}
				}
			}
			catch (OperationCanceledException)
			{
				timedOut = timeout > 0 && !m_Aborted;
				error = timedOut ? "Request timeout" : "Request aborted";
				res = Result.ConnectionError;
			}
			catch (HttpRequestException e)
			{
				error = e.InnerException is System.Net.Sockets.SocketException se && se.SocketErrorCode == System.Net.Sockets.SocketError.HostNotFound
					? "Cannot resolve destination host" : "Cannot connect to destination host";
				res = Result.ConnectionError;
			}
			catch (Exception e)
			{
				error = e.Message;
				res = Result.ConnectionError;
			}
			m_ResponseCode = code;
			if (body != null)
			{
				if (downloadHandler != null)
				{
					try { downloadHandler.Receive(body); }
					catch (Exception e) { error = e.Message; res = Result.DataProcessingError; }
				}
			}
			m_Error = error;
			m_Result = res;
			m_Done = true;
		}

		static bool IsLocal(string u) => u == null || u.StartsWith("file://", StringComparison.OrdinalIgnoreCase) || !u.Contains("://");

		bool m_Aborted => m_Cancel != null && m_Cancel.IsCancellationRequested && timeout <= 0;

		HttpRequestMessage BuildMessage(string u)
		{
			var msg = new HttpRequestMessage(new HttpMethod(string.IsNullOrEmpty(method) ? kHttpVerbGET : method), u);
			if (uploadHandler != null && uploadHandler.data != null)
			{
				msg.Content = new ByteArrayContent(uploadHandler.data);
				string ct = GetRequestHeader("Content-Type") ?? uploadHandler.contentType ?? "application/octet-stream";
				if (MediaTypeHeaderValue.TryParse(ct, out MediaTypeHeaderValue mt)) msg.Content.Headers.ContentType = mt;
				else msg.Content.Headers.TryAddWithoutValidation("Content-Type", ct);
			}
			// Expect: 100-continue is never sent here, whereas Unity's useHttpContinue defaults to
			// true and adds it.
			msg.Headers.ExpectContinue = false;
			foreach (var h in m_RequestHeaders)
			{
				if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) continue;
				if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value)) msg.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
			}
			return msg;
		}

		public void Dispose()
		{
			if (!m_Done) Abort();
			if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
			if (disposeUploadHandlerOnDispose) uploadHandler?.Dispose();
		}

		// ---- factories ----
		public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);

		public static UnityWebRequest Post(string uri, WWWForm formData)
		{
			var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(formData?.data));
			if (formData != null)
				foreach (var h in formData.headers) r.SetRequestHeader(h.Key, h.Value);
			return r;
		}

	}
}
