// Stand-in for Unity's UnityWebRequest, WWWForm and download handlers (not the engine): requests really go out through .NET's HttpClient (file URLs are read from disk).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        internal byte[] data { get { return Encoding.UTF8.GetBytes(UrlEncoded(fields)); } }

        internal static string UrlEncoded(IEnumerable<KeyValuePair<string, string>> pairs)
        {
            var sb = new StringBuilder();
            foreach (var kv in pairs)
            {
                if (sb.Length > 0) sb.Append('&');
                sb.Append(Uri.EscapeDataString(kv.Key)).Append('=').Append(Uri.EscapeDataString(kv.Value));
            }
            return sb.ToString();
        }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        static readonly HttpClient client = new HttpClient();

        readonly object gate = new object();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        byte[] body;
        volatile bool done;
        UnityWebRequestAsyncOperation operation;

        readonly string url, method;

        internal UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public DownloadHandler downloadHandler { get; internal set; }
        public string error { get; private set; }
        public bool isDone { get { return done; } }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(uri, "POST") { downloadHandler = new DownloadHandlerBuffer(), body = formData.data };
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // Calling this a second time returns the first operation and starts nothing new. In
            // Unity, sending a request that was already sent throws an InvalidOperationException.
            if (operation != null) return operation;
            operation = new UnityWebRequestAsyncOperation(this);
            Task.Run(Run);
            return operation;
        }

        async Task Run()
        {
            try
            {
                byte[] data;
                if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                {
                    string path = Uri.UnescapeDataString(url.Substring(5)).TrimStart('/');
                    if (path.Length < 2 || path[1] != ':') path = "/" + path;
                    if (!File.Exists(path)) { Finish("Cannot connect to destination host", null); return; }
                    data = File.ReadAllBytes(path);
                }
                else
                {
                    var message = new HttpRequestMessage(new HttpMethod(method), url);
                    if (body != null)
                    {
                        message.Content = new ByteArrayContent(body);
                        message.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                    }
                    using (HttpResponseMessage response = await client.SendAsync(message, cancel.Token).ConfigureAwait(false))
                    {
                        data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        if (!response.IsSuccessStatusCode)
                        {
                            Finish("HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase, data);
                            return;
                        }
                    }
                }
                Finish(null, data);
            }
            catch (OperationCanceledException) { Finish("Request aborted", null); }
            catch (Exception e) { Finish(e is HttpRequestException ? "Cannot connect to destination host" : e.Message, null); }
        }

        void Finish(string err, byte[] data)
        {
            lock (gate)
            {
                if (done) return;
                error = err;
                if (downloadHandler != null && data != null) downloadHandler.Receive(data);
                done = true;
            }
            operation.Finished();
        }

        public void Abort()
        {
            if (done) return;
            cancel.Cancel();
            if (operation == null) return;
            Finish("Request aborted", null);
        }
    }

    // Completed on the main thread by the frame loop once the request has finished.
    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        static readonly ConcurrentQueue<UnityWebRequestAsyncOperation> finished = new ConcurrentQueue<UnityWebRequestAsyncOperation>();

        static UnityWebRequestAsyncOperation()
        {
            EngineLoop.OnUpdate += () =>
            {
                UnityWebRequestAsyncOperation op;
                while (finished.TryDequeue(out op)) op.Complete();
            };
        }

        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
        public UnityWebRequest webRequest { get; }
        internal void Finished() { finished.Enqueue(this); }
    }

    public abstract class DownloadHandler
    {
        internal byte[] data { get; private set; }
        public string text { get { return data == null ? "" : Encoding.UTF8.GetString(data); } }
        internal void Receive(byte[] bytes) { data = bytes; }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D decoded;

        // Decoded on first read, on the caller's thread.
        public Texture2D texture
        {
            get
            {
                if (decoded == null && data != null)
                {
                    var t = new Texture2D(2, 2);
                    if (t.LoadImage(data)) decoded = t;
                }
                return decoded;
            }
        }

        public static Texture2D GetContent(UnityWebRequest www) { return www.downloadHandler is DownloadHandlerTexture d ? d.texture : null; }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerTexture() };
        }
    }
}
