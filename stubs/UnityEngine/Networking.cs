// Stand-in for Unity's engine (UnityEngine.Networking, WWW, Ping). Requests go out only when env GAME_WEB_ADDRESS names a loopback
// address (e.g. http://127.0.0.1:8080): they are sent there with the original path and query. Otherwise they fail as offline
// ("Cannot resolve destination host"). Ping never pings the address the code names: it pings env GAME_PING_ADDRESS (default 127.0.0.1).
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] m_Data;
        internal DownloadHandler() { }
    }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        /// <summary>The downloaded image's size (pixels are not decoded); null when no image was received.</summary>
        public static Texture2D GetContent(UnityWebRequest www)
        {
            var t = new Texture2D(2, 2);
            return www.downloadHandler is DownloadHandlerTexture && t.Decode(www.downloadHandler.m_Data) ? t : null;
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerTexture() };
    }

    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };
        private AsyncOperation m_Operation;

        public UnityWebRequest(string url) { this.url = url; }

        public string url { get; set; }
        public DownloadHandler downloadHandler { get; internal set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone => m_Operation != null && m_Operation.isDone;
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }

        /// <summary>The loopback base address from GAME_WEB_ADDRESS, or null when requests are to fail as offline.</summary>
        private static string LocalBase
        {
            get
            {
                string b = Environment.GetEnvironmentVariable("GAME_WEB_ADDRESS");
                return !string.IsNullOrEmpty(b) && Uri.TryCreate(b, UriKind.Absolute, out Uri u) && u.IsLoopback ? b.TrimEnd('/') : null;
            }
        }

        public AsyncOperation SendWebRequest()
        {
            if (m_Operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its request cannot be sent again.");
            m_Operation = new AsyncOperation();
            string local = LocalBase;
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri target) || local == null)
            {
                Finish((0, null, target == null ? "Malformed URL" : "Cannot resolve destination host"));
                m_Operation.Complete();
                return m_Operation;
            }
            Task<(long, byte[], string)> task = Send(local + target.PathAndQuery);
            m_Operation.m_Poll = () =>
            {
                if (!task.IsCompleted) return false;
                Finish(task.Result);
                return true;
            };
            Engine.AddPolled(m_Operation);
            return m_Operation;
        }

        private static async Task<(long, byte[], string)> Send(string address)
        {
            try
            {
                using (HttpResponseMessage resp = await s_Client.GetAsync(address).ConfigureAwait(false))
                {
                    byte[] body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    return ((long)resp.StatusCode, body, resp.IsSuccessStatusCode || (int)resp.StatusCode < 400 ? null : $"HTTP/1.1 {(int)resp.StatusCode} {resp.ReasonPhrase}");
                }
            }
            catch (Exception)
            {
                return (0, null, "Cannot connect to destination host");
            }
        }

        private void Finish((long code, byte[] body, string error) r)
        {
            responseCode = r.code;
            error = r.error;
            isNetworkError = r.code == 0;
            isHttpError = r.code >= 400;
            if (downloadHandler != null) downloadHandler.m_Data = r.body;
        }

        public void Dispose() => downloadHandler = null;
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
            m_Request = new UnityWebRequest(url) { downloadHandler = new DownloadHandler() };
            m_Request.SendWebRequest();
        }

        public override bool keepWaiting => !m_Request.isDone;
        public string error => m_Request.isDone ? m_Request.error : null;
        private byte[] Bytes => m_Request.isDone ? m_Request.downloadHandler.m_Data : null;

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                t.Decode(Bytes);
                return t;
            }
        }

        public void LoadImageIntoTexture(Texture2D texture) => texture.Decode(Bytes);

        public void Dispose() => m_Request.Dispose();
    }

    public sealed class Ping
    {
        private readonly int m_Time = -1;

        /// <summary>
        /// The address the code names is not pinged; the echo goes to GAME_PING_ADDRESS (default 127.0.0.1).
        /// It is sent at once and waited for, so the answer is there on the next frame whatever the frame
        /// rate; a reply takes at least 1 ms, as a reply over a network always does.
        /// </summary>
        public Ping(string address)
        {
            string target = Environment.GetEnvironmentVariable("GAME_PING_ADDRESS");
            try
            {
                using (var ping = new System.Net.NetworkInformation.Ping())
                {
                    var watch = System.Diagnostics.Stopwatch.StartNew();
                    var reply = ping.Send(string.IsNullOrEmpty(target) ? "127.0.0.1" : target, 2000);
                    if (reply.Status == System.Net.NetworkInformation.IPStatus.Success)
                    {
                        m_Time = Math.Max(1, (int)Math.Ceiling(watch.Elapsed.TotalMilliseconds));
                    }
                }
            }
            catch (Exception)
            {
                m_Time = -1;
            }
        }

        public bool isDone => true;

        public int time => m_Time;

        public void DestroyPing()
        {
        }
    }
}
