// Stand-in for Unity's engine (UnityEngine.Networking, WWW, Ping). Requests go out only when env GAME_WEB_ADDRESS names a loopback
// address (e.g. http://127.0.0.1:8080): they are sent there with the original path and query. Otherwise they fail as offline
// ("Cannot resolve destination host"). Ping never pings the address the code names: it pings env GAME_PING_ADDRESS (default 127.0.0.1).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data;
        public byte[] data => m_Data;
        public string text => m_Data == null ? null : Encoding.UTF8.GetString(m_Data);
        public bool isDone { get; internal set; }
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        private Texture2D m_Texture;
        public DownloadHandlerTexture() { }
        public DownloadHandlerTexture(bool readable) { }

        /// <summary>The downloaded image's size; its pixels are not decoded. Null when nothing was received.</summary>
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null && m_Data != null && m_Data.Length > 0)
                {
                    var t = new Texture2D(2, 2);
                    if (t.Decode(m_Data)) m_Texture = t;
                }
                return m_Texture;
            }
        }

        public static Texture2D GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerTexture)?.texture;
    }

    public class UploadHandler : IDisposable
    {
        internal byte[] m_Data;
        public byte[] data => m_Data;
        public string contentType { get; set; }
        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { m_Data = data; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture(), null);
        public static UnityWebRequest GetTexture(string uri, bool nonReadable) => GetTexture(uri);
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3, DataProcessingError = 4 }

        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbHEAD = "HEAD";
        public const string kHttpVerbPOST = "POST";
        public const string kHttpVerbPUT = "PUT";
        public const string kHttpVerbDELETE = "DELETE";

        private static readonly HttpClient s_Client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        private readonly Dictionary<string, string> m_RequestHeaders = new Dictionary<string, string>();
        private Dictionary<string, string> m_ResponseHeaders;
        private UnityWebRequestAsyncOperation m_Operation;
        private Task<(long code, byte[] body, Dictionary<string, string> headers, string error)> m_Task;
        private readonly CancellationTokenSource m_Cancel = new CancellationTokenSource();

        public UnityWebRequest() { method = kHttpVerbGET; }
        public UnityWebRequest(string url) : this() { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; }
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool chunkedTransfer { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; }
        public bool isDone => m_Operation != null && m_Operation.isDone;
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;
        public bool isModifiable => m_Operation == null;
        public float downloadProgress => isDone ? 1f : 0f;
        public float uploadProgress => isDone ? 1f : 0f;
        public ulong downloadedBytes => (ulong)(downloadHandler?.data?.Length ?? 0);

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Delete(string uri) => new UnityWebRequest(uri, kHttpVerbDELETE);
        public static UnityWebRequest Head(string uri) => new UnityWebRequest(uri, kHttpVerbHEAD);
        public static UnityWebRequest Put(string uri, byte[] bodyData) => new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));
        public static UnityWebRequest Put(string uri, string bodyData) => Put(uri, Encoding.UTF8.GetBytes(bodyData));

        public static UnityWebRequest Post(string uri, string postData)
        {
            var up = new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? "")) { contentType = "application/x-www-form-urlencoded" };
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), up);
        }

        public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "");
        public static string UnEscapeURL(string s) => Uri.UnescapeDataString(s ?? "");

        public void SetRequestHeader(string name, string value) => m_RequestHeaders[name] = value;
        public string GetRequestHeader(string name) => m_RequestHeaders.TryGetValue(name, out string v) ? v : null;
        public string GetResponseHeader(string name) => m_ResponseHeaders != null && m_ResponseHeaders.TryGetValue(name, out string v) ? v : null;
        public Dictionary<string, string> GetResponseHeaders() => m_ResponseHeaders;

        /// <summary>The loopback base address from GAME_WEB_ADDRESS, or null when requests are to fail as offline.</summary>
        internal static string LocalBase
        {
            get
            {
                string b = Environment.GetEnvironmentVariable("GAME_WEB_ADDRESS");
                return !string.IsNullOrEmpty(b) && Uri.TryCreate(b, UriKind.Absolute, out Uri u) && u.IsLoopback ? b.TrimEnd('/') : null;
            }
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its request cannot be sent again.");
            m_Operation = new UnityWebRequestAsyncOperation { webRequest = this };
            string local = LocalBase;
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri target) || local == null)
            {
                Finish((0, null, null, target == null ? "Malformed URL" : "Cannot resolve destination host"));
                m_Operation.Complete();
                return m_Operation;
            }
            m_Task = Send(local + target.PathAndQuery);
            m_Operation.m_Poll = () =>
            {
                if (!m_Task.IsCompleted) return false;
                Finish(m_Task.Result);
                return true;
            };
            Engine.AddPolled(m_Operation);
            return m_Operation;
        }

        private async Task<(long, byte[], Dictionary<string, string>, string)> Send(string address)
        {
            try
            {
                using (var msg = new HttpRequestMessage(new HttpMethod(method), address))
                {
                    if (uploadHandler?.data != null)
                    {
                        msg.Content = new ByteArrayContent(uploadHandler.data);
                        if (uploadHandler.contentType != null) msg.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
                    }
                    foreach (var h in m_RequestHeaders)
                    {
                        if (!msg.Headers.TryAddWithoutValidation(h.Key, h.Value)) msg.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    if (timeout > 0) m_Cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
                    using (HttpResponseMessage resp = await s_Client.SendAsync(msg, m_Cancel.Token).ConfigureAwait(false))
                    {
                        byte[] body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        var headers = new Dictionary<string, string>();
                        foreach (var h in resp.Headers) headers[h.Key] = string.Join(", ", h.Value);
                        foreach (var h in resp.Content.Headers) headers[h.Key] = string.Join(", ", h.Value);
                        return ((long)resp.StatusCode, body, headers, null);
                    }
                }
            }
            catch (OperationCanceledException)
            {
                return (0, null, null, m_Cancel.IsCancellationRequested && timeout > 0 ? "Request timeout" : "Request aborted");
            }
            catch (Exception)
            {
                return (0, null, null, "Cannot connect to destination host");
            }
        }

        private void Finish((long code, byte[] body, Dictionary<string, string> headers, string error) r)
        {
            responseCode = r.code;
            m_ResponseHeaders = r.headers;
            if (downloadHandler != null)
            {
                downloadHandler.m_Data = r.body;
                downloadHandler.isDone = true;
            }
            if (r.error != null)
            {
                error = r.error;
                result = Result.ConnectionError;
            }
            else if (r.code >= 400)
            {
                error = "HTTP/1.1 " + r.code + " " + ReasonOf(r.code);
                result = Result.ProtocolError;
            }
            else result = Result.Success;
        }

        private static string ReasonOf(long code) => Enum.IsDefined(typeof(System.Net.HttpStatusCode), (int)code) ? ((System.Net.HttpStatusCode)(int)code).ToString() : "Error";

        public void Abort() => m_Cancel.Cancel();
        public void Dispose() => m_Cancel.Dispose();
    }
}

namespace UnityEngine
{
    using UnityEngine.Networking;

    public class WWW : CustomYieldInstruction, IDisposable
    {
        private readonly UnityWebRequest m_Request;

        public WWW(string url)
        {
            this.url = url;
            m_Request = UnityWebRequest.Get(url);
            m_Request.SendWebRequest();
        }

        public WWW(string url, byte[] postData)
        {
            this.url = url;
            m_Request = new UnityWebRequest(url, UnityWebRequest.kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(postData));
            m_Request.SendWebRequest();
        }

        public string url { get; }
        public bool isDone => m_Request.isDone;
        public override bool keepWaiting => !m_Request.isDone;
        public float progress => isDone ? 1f : 0f;
        public string error => !isDone || m_Request.result == UnityWebRequest.Result.Success ? null : m_Request.error;
        public string text => isDone ? m_Request.downloadHandler.text ?? "" : "";
        public byte[] bytes => isDone ? m_Request.downloadHandler.data ?? new byte[0] : new byte[0];
        public Dictionary<string, string> responseHeaders => m_Request.GetResponseHeaders() ?? new Dictionary<string, string>();

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                t.Decode(bytes);
                return t;
            }
        }

        public void LoadImageIntoTexture(Texture2D texture) => texture.Decode(bytes);
        public static string EscapeURL(string s) => UnityWebRequest.EscapeURL(s);
        public void Dispose() => m_Request.Dispose();
    }

    public sealed class Ping
    {
        private readonly System.Net.NetworkInformation.Ping m_Ping = new System.Net.NetworkInformation.Ping();
        private readonly Task<System.Net.NetworkInformation.PingReply> m_Task;

        /// <summary>address is kept as ip but not pinged; the echo goes to GAME_PING_ADDRESS (default 127.0.0.1).</summary>
        public Ping(string address)
        {
            ip = address;
            string target = Environment.GetEnvironmentVariable("GAME_PING_ADDRESS");
            try
            {
                m_Task = m_Ping.SendPingAsync(string.IsNullOrEmpty(target) ? "127.0.0.1" : target, 2000);
            }
            catch (Exception)
            {
                m_Task = null;
            }
        }

        public string ip { get; }
        public bool isDone => m_Task == null || m_Task.IsCompleted;

        public int time => m_Task != null && m_Task.IsCompletedSuccessfully && m_Task.Result.Status == System.Net.NetworkInformation.IPStatus.Success
            ? (int)m_Task.Result.RoundtripTime : -1;

        public void DestroyPing()
        {
            if (isDone) m_Ping.Dispose();
        }
    }
}
