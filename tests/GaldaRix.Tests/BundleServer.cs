/*
 * The server publishes bundle sets and serves them over HTTP to the game under test. The
 * constructor picks a free loopback port, starts the listener and leaves Serve running in the
 * background. Serve maps each request path to a file under Root and records the path in Requests.
 * Publish can be called at any time to replace the files being served. Dispose closes the
 * listener, which ends Serve, and then deletes the folder.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace GaldaRix.Tests
{
    /// <summary>
    /// A small asset server for the tests: it writes a bundle set (the engine stand-in's plain format) into a
    /// temp folder and serves it on 127.0.0.1, keeping the paths asked for.
    /// </summary>
    public sealed class BundleServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        public BundleServer()
        {
            // A new GUID per server keeps servers from sharing a folder.
            Root = Path.Combine(Path.GetTempPath(), "GaldaRix.Tests", "server-" + Guid.NewGuid().ToString("N"));
            // Binding to port 0 lets the system choose a free port, and the probe is stopped so
            // that HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Url = string.Format("http://127.0.0.1:{0}", ((IPEndPoint)probe.LocalEndpoint).Port);
            probe.Stop();
            // HttpListener prefixes must end with a slash.
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            // Serve is not awaited. It runs on the thread pool until the listener closes.
            Task.Run(Serve);
        }

        public string Root { get; }

        public string Url { get; }

        /// <summary>
        /// Serve enqueues from its own thread while the tests read the queue, and the order of
        /// arrival is kept so tests can compare exact request sequences.
        /// </summary>
        public ConcurrentQueue<string> Requests { get; } = new ConcurrentQueue<string>();

        /// <summary>
        /// Replaces the set: each bundle is (name, hash, its entry line such as "scene Login", the names it
        /// depends on, space-separated); Android.json lists them with their sizes.
        /// </summary>
        public void Publish(int version, params (string name, string hash, string entry, string dependencies)[] bundles)
        {
            var folder = Path.Combine(Root, "Android");
            if (Directory.Exists(folder))
            {
                // The old set is removed first, so a bundle left out of the new set is no longer
                // served.
                Directory.Delete(folder, true);
            }
            Directory.CreateDirectory(folder);
            // The manifest has a header line, then one "bundle name dependencies" line per bundle.
            // Trim drops the trailing space when there are no dependencies, so ("shared", …, "")
            // gives "bundle shared".
            File.WriteAllText(Path.Combine(folder, "Android"), "UnityStandIn AssetBundle\n" + string.Concat(bundles.Select(b => ("bundle " + b.name + " " + b.dependencies).Trim() + "\n")));
            var sizes = bundles.Select(b =>
            {
                var file = Path.Combine(folder, b.name);
                // Names that contain slashes, such as scenes/login, need their subfolders created
                // first.
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllText(file, "UnityStandIn AssetBundle\n" + b.entry + "\n");
                // Each size is the real file length. The JSON is built by hand, so names and
                // hashes must not contain quotes or backslashes.
                return string.Format("{{\"name\":\"{0}\",\"hash\":\"{1}\",\"size\":{2}}}", b.name, b.hash, new FileInfo(file).Length);
            }).ToArray();
            // File.WriteAllText writes UTF-8 with no BOM, so for ASCII text one character is one
            // byte. For example, scenes/login is 25 header bytes plus 12 for "scene Login\n",
            // which makes 37, and shared is 25 + 19 = 44, so the total is 81.
            var total = bundles.Sum(b => new FileInfo(Path.Combine(folder, b.name)).Length);
            File.WriteAllText(Path.Combine(folder, "Android.json"), string.Format("{{\"totalSize\":{0},\"version\":{1},\"sizeInfo\":[{2}]}}", total, version, string.Join(",", sizes)));
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    // Once the listener is closed, this call throws, and the filter below ends the
                    // loop.
                    context = await listener.GetContextAsync();
                }
                catch (Exception exception) when (exception is HttpListenerException || exception is ObjectDisposedException)
                {
                    return;
                }
                var path = context.Request.Url.AbsolutePath;
                Requests.Enqueue(path);
                // The leading slash is trimmed because Path.Combine with a rooted second path
                // would drop Root. For example, /Android/scenes/login maps to
                // Root/Android/scenes/login.
                var file = Path.Combine(Root, path.TrimStart('/'));
                if (File.Exists(file))
                {
                    var bytes = File.ReadAllBytes(file);
                    context.Response.ContentLength64 = bytes.Length;
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                else
                {
                    // A missing file gets a 404 with an empty body. BundleTests deletes a
                    // published bundle to cause exactly this.
                    context.Response.StatusCode = 404;
                    context.Response.ContentLength64 = 0;
                }
                // Close sends the response and frees the connection before the next wait.
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            listener.Close();
            if (Directory.Exists(Root))
            {
                Directory.Delete(Root, true);
            }
        }
    }
}
