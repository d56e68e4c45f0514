// Stand-in for the Unity engine: UnityWebRequest. It really fetches http, https and file URLs on a
// background task; the game polls it from the frame loop as it would in Unity.
using System;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";

        /// <summary>
        /// Every transfer here is cut off after 30 seconds, while Unity's UnityWebRequest has no
        /// timeout unless its timeout property is set.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        private static readonly System.Collections.Generic.List<Task> transfers = new System.Collections.Generic.List<Task>();

        private Task task;
        private long expectedBytes = -1;
        private long receivedBytes;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public string url { get; set; }

        public string method { get; set; }

        public DownloadHandler downloadHandler { get; set; }

        public long responseCode { get; private set; }

        public string error { get; private set; }

        public bool isNetworkError { get; private set; }

        public bool isHttpError
        {
            get { return responseCode >= 400; }
        }

        public bool isDone
        {
            get { return task != null && task.IsCompleted; }
        }

        public float downloadProgress
        {
            get { return isDone ? 1f : expectedBytes > 0 ? (float)Interlocked.Read(ref receivedBytes) / expectedBytes : 0f; }
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET) { downloadHandler = new DownloadHandlerBuffer() };
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // Calling this a second time starts another fetch of the same request here, whereas
            // Unity throws an InvalidOperationException for a request that has already been sent.
            task = Task.Run(Fetch);
            lock (transfers)
            {
                transfers.Add(task);
            }
            return new UnityWebRequestAsyncOperation(this);
        }

        /// <summary>
        /// Time here is the host's simulated clock, not the wall clock: a transfer ends before the frame
        /// after the one that sent it, however long it takes.
        /// </summary>
        internal static void AwaitTransfers()
        {
            Task[] pending;
            lock (transfers)
            {
                transfers.RemoveAll(t => t.IsCompleted);
                pending = transfers.ToArray();
            }
            if (pending.Length > 0)
            {
                Task.WaitAll(pending);
            }
        }

        private async Task Fetch()
        {
            try
            {
                var uri = new Uri(url);
                if (uri.IsFile)
                {
                    using (var file = File.OpenRead(uri.LocalPath))
                    {
                        expectedBytes = file.Length;
                        await Receive(file);
                    }
                    responseCode = 200;
                    return;
                }
                using (var response = await client.SendAsync(new HttpRequestMessage(new HttpMethod(method), uri), HttpCompletionOption.ResponseHeadersRead))
                {
                    responseCode = (long)response.StatusCode;
                    if (!response.IsSuccessStatusCode)
                    {
                        error = string.Format("HTTP/1.1 {0} {1}", responseCode, response.ReasonPhrase);
                        return;
                    }
                    expectedBytes = response.Content.Headers.ContentLength ?? -1;
                    using (var stream = await response.Content.ReadAsStreamAsync())
                    {
                        await Receive(stream);
                    }
                }
            }
            catch (Exception exception)
            {
                isNetworkError = true;
                error = exception is FileNotFoundException || exception is DirectoryNotFoundException ? "Cannot connect to destination host" : exception.Message;
            }
        }

        private async Task Receive(Stream source)
        {
            var handler = downloadHandler ?? new DownloadHandlerBuffer();
            var target = handler.Open();
            try
            {
                var buffer = new byte[81920];
                int read;
                while ((read = await source.ReadAsync(buffer, 0, buffer.Length)) > 0)
                {
                    await target.WriteAsync(buffer, 0, read);
                    Interlocked.Add(ref receivedBytes, read);
                }
            }
            finally
            {
                handler.Close(target);
            }
        }

        public void Dispose()
        {
            task?.Wait();
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
        }

        public UnityWebRequest webRequest { get; private set; }

        internal override bool IsComplete()
        {
            return webRequest.isDone;
        }

        internal override float CurrentProgress()
        {
            return webRequest.downloadProgress;
        }
    }

    public abstract class DownloadHandler
    {
        /// <summary>The stream that the received bytes are written to.</summary>
        internal abstract Stream Open();

        internal virtual void Close(Stream stream)
        {
            stream.Dispose();
        }

        public virtual byte[] data
        {
            get { return null; }
        }

        public string text
        {
            get { return data == null ? null : System.Text.Encoding.UTF8.GetString(data); }
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        private readonly MemoryStream buffer = new MemoryStream();

        internal override Stream Open()
        {
            return buffer;
        }

        internal override void Close(Stream stream)
        {
        }

        public override byte[] data
        {
            get { return buffer.ToArray(); }
        }
    }

    /// <summary>Writes the download to a file (created or replaced).</summary>
    public sealed class DownloadHandlerFile : DownloadHandler
    {
        private readonly string path;

        public DownloadHandlerFile(string path)
        {
            this.path = path;
        }

        internal override Stream Open()
        {
            return File.Create(path);
        }
    }
}
