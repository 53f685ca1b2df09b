// Stand-in for Unity's UnityEngine.Networking (not the real engine): UnityWebRequest and its handlers as
// the scripts call them, handed on to one HttpClient on a background task; the result is applied on the
// next frame (Player.Post). Requests for a host other than this machine go to the base URL in the
// CAMPUS_OUTSIDE_HOST setting, keeping path and query; without the setting they fail as a network error
// and nothing is contacted.
using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UploadHandler : IDisposable
    {
        public byte[] data { get; internal set; }
        public string contentType { get; set; }

        public void Dispose()
        {
        }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data)
        {
            this.data = data;
        }
    }

    public class DownloadHandler : IDisposable
    {
        byte[] m_Data;

        public byte[] data
        {
            get { return GetData(); }
        }

        public string text
        {
            get
            {
                byte[] d = GetData();
                return d == null ? null : Encoding.UTF8.GetString(d);
            }
        }

        protected virtual byte[] GetData()
        {
            return m_Data;
        }

        // Called on the frame loop with the whole body.
        internal virtual void Receive(byte[] body)
        {
            m_Data = body;
        }

        public void Dispose()
        {
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    // Writes the body to the file; it has no data or text, as Unity's.
    public sealed class DownloadHandlerFile : DownloadHandler
    {
        readonly string m_Path;

        public DownloadHandlerFile(string path)
        {
            m_Path = path;
        }

        protected override byte[] GetData()
        {
            return null;
        }

        internal override void Receive(byte[] body)
        {
            string dir = Path.GetDirectoryName(m_Path);
            if (!string.IsNullOrEmpty(dir))
            {
                Directory.CreateDirectory(dir);
            }
            File.WriteAllBytes(m_Path, body);
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// HttpClient's default 100-second timeout applies here, and a request that runs out of
        /// time ends as a network error; a UnityWebRequest has no timeout unless its timeout is
        /// set.
        /// </summary>
        static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { UseProxy = false });

        public string url { get; set; }
        public string method { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }

        // Written by the background task as the body arrives.
        volatile float m_Progress;

        public float downloadProgress
        {
            get { return isDone ? 1f : m_Progress; }
        }

        public UnityWebRequest(string url) : this(url, "GET")
        {
        }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri)
        {
            UnityWebRequest request = new UnityWebRequest(uri, "GET");
            request.downloadHandler = new DownloadHandlerBuffer();
            return request;
        }

        // The form text is URL-encoded and sent as a form body, as Unity documents it.
        public static UnityWebRequest Post(string uri, string postData)
        {
            UnityWebRequest request = new UnityWebRequest(uri, "POST");
            byte[] body = Encoding.UTF8.GetBytes(WebUtility.UrlEncode(postData ?? ""));
            request.uploadHandler = new UploadHandlerRaw(body) { contentType = "application/x-www-form-urlencoded" };
            request.downloadHandler = new DownloadHandlerBuffer();
            return request;
        }

        /// <summary>
        /// A second call sends the request again in this stub; Unity throws when a UnityWebRequest
        /// is sent more than once.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation();
            string target = Redirect(url);
            if (target == null)
            {
                Player.Post(() => Finish(op, 0, null, "Cannot resolve destination host"));
                return op;
            }
            HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(method), target);
            if (uploadHandler != null && uploadHandler.data != null)
            {
                message.Content = new ByteArrayContent(uploadHandler.data);
                if (!string.IsNullOrEmpty(uploadHandler.contentType))
                {
                    message.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
                }
            }
            Task.Run(async () =>
            {
                long code = 0;
                byte[] body = null;
                string err = null;
                try
                {
                    using (HttpResponseMessage response = await s_Client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead))
                    {
                        code = (long)response.StatusCode;
                        long? length = response.Content.Headers.ContentLength;
                        MemoryStream ms = new MemoryStream();
                        using (Stream s = await response.Content.ReadAsStreamAsync())
                        {
                            byte[] buffer = new byte[81920];
                            int n;
                            while ((n = await s.ReadAsync(buffer, 0, buffer.Length)) > 0)
                            {
                                ms.Write(buffer, 0, n);
                                if (length > 0)
                                {
                                    m_Progress = (float)ms.Length / length.Value;
                                }
                            }
                        }
                        body = ms.ToArray();
                        if (code >= 400)
                        {
                            err = "HTTP/1.1 " + code + " " + response.ReasonPhrase;
                        }
                    }
                }
                catch (Exception)
                {
                    code = 0;
                    body = null;
                    err = "Cannot connect to destination host";
                }
                Player.Post(() => Finish(op, code, body, err));
            });
            return op;
        }

        void Finish(UnityWebRequestAsyncOperation op, long code, byte[] body, string err)
        {
            error = err;
            isNetworkError = err != null && code == 0;
            isHttpError = code >= 400;
            if (body != null && downloadHandler != null)
            {
                try
                {
                    downloadHandler.Receive(body);
                }
                catch (Exception e)
                {
                    error = e.Message;
                    isNetworkError = true;
                }
            }
            isDone = true;
            op.progress = 1f;
            op.isDone = true;
        }

        // Hosts of this machine are kept; any other host goes to the outside-host setting, or null when
        // that setting is unset (or the URL is not absolute).
        static string Redirect(string url)
        {
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                return null;
            }
            string host = uri.Host.Trim('[', ']');
            if (host == "localhost" || host == "127.0.0.1" || host == "::1")
            {
                return uri.AbsoluteUri;
            }
            string outside = Environment.GetEnvironmentVariable("CAMPUS_OUTSIDE_HOST");
            if (string.IsNullOrEmpty(outside))
            {
                return null;
            }
            return outside.TrimEnd('/') + uri.PathAndQuery;
        }

        /// <summary>
        /// Does nothing in this stub, so a request still in flight completes and its handler still
        /// receives the body; Unity's Dispose frees the request and, by default, its handlers.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
