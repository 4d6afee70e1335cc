/*
 * A loopback HTTP server for tests. Each request is logged by raw URL and answered with a file
 * from Data, chosen by path and query, or with 404. In XML files the word HOST is replaced by the
 * server's host and port, so capability documents point back to this server.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace GalrivikTileSources.Tests
{
    /// <summary>Serves the files in Data/ on 127.0.0.1; "HOST" in the XML files becomes this server.</summary>
    public sealed class LocalServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        /// <summary>
        /// The port is picked while fields are initialized, before the constructor registers the
        /// URL as the listener prefix.
        /// </summary>
        public readonly string Url = "http://127.0.0.1:" + FreePort() + "/";
        public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();

        public LocalServer()
        {
            _listener.Prefixes.Add(Url);
            _listener.Start();
            _listener.BeginGetContext(Serve, null);
        }

        /// <summary>
        /// Binding port 0 lets the system choose a free port, which is read and then released. The
        /// tests also use it as an address where nothing is listening.
        /// </summary>
        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public static byte[] Data(string name) => File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "Data", name));

        /// <summary>
        /// EndGetContext throws once the listener is closed, which ends the loop. Otherwise the
        /// next BeginGetContext is registered before this request is handled.
        /// </summary>
        private void Serve(IAsyncResult ar)
        {
            HttpListenerContext c;
            try { c = _listener.EndGetContext(ar); } catch { return; }
            _listener.BeginGetContext(Serve, null);
            var url = c.Request.RawUrl;
            Requests.Enqueue(url);
            var path = c.Request.Url.AbsolutePath;
            // The query is upper-cased so that GETMAP matches whatever case the client uses.
            var query = c.Request.Url.Query.ToUpperInvariant();
            // Any path under /topowebb/token/ gets the WMTS document. /wms gets the tile for
            // GetMap and the WMS document otherwise, and /legend.png gets the legend.
            string file = path.StartsWith("/topowebb/token/") ? "wmts.xml"
                : path == "/wms" && query.Contains("REQUEST=GETMAP") ? "tile.png"
                : path == "/wms" ? "wms.xml"
                : path == "/legend.png" ? "legend.png" : null;
            if (file == null)
                c.Response.StatusCode = 404;
            else
            {
                var bytes = Data(file);
                if (file.EndsWith(".xml"))
                    bytes = Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(bytes).Replace("HOST", Url.Substring(7).TrimEnd('/')));
                c.Response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            c.Response.Close();
        }

        public void Dispose() => _listener.Close();
    }
}
