// Stand-in for the game's HTTP server (not the real server): listening, dispatch tables, shared helpers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace GameServer
{
    public delegate Response Handler(Request request);

    /// <summary>
    /// One stand-in server on 127.0.0.1. All state is in memory and belongs to this instance; every
    /// handler and every in-process (test-only) method runs under <see cref="gate"/>, so the state
    /// needs no further locking.
    ///
    /// URL layout, relative to <see cref="BaseUrl"/> (= GameConfig.endPointBaseURL):
    ///   index.aspx, net.ashx            action from ?action= or the form field "action"
    ///   panel/inc/ajax.aspx             same (panelBaseURL = BaseUrl + "panel/")
    ///   panel/captcha.aspx, panel/login.aspx   pages
    ///   assets/...                      stored files (assetBaseURL = BaseUrl + "assets/"), else 404
    ///
    /// Areas live in further partial-class files. Each has one parameterless instance method named
    /// Register&lt;Area&gt;Actions (e.g. RegisterAccountActions in Accounts.cs) that calls OnAction and
    /// OnPage; the constructor finds and calls them all, so adding an area needs no edit here.
    /// </summary>
    public partial class Server
    {
        public const string Index = "index.aspx";
        public const string Net = "net.ashx";
        public const string Ajax = "panel/inc/ajax.aspx";
        const string SessionCookie = "ASP.NET_SessionId";

        readonly object gate = new object();
        readonly Dictionary<string, Dictionary<string, Handler>> actions =
            new Dictionary<string, Dictionary<string, Handler>>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Handler> pages = new Dictionary<string, Handler>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Dictionary<string, string>> sessions = new Dictionary<string, Dictionary<string, string>>();
        readonly Dictionary<string, byte[]> assets = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        TimeSpan clockOffset = TimeSpan.Zero;
        HttpListener listener;

        public int Port { get; private set; }
        public string BaseUrl => "http://127.0.0.1:" + Port + "/";

        Server()
        {
            foreach (string endpoint in new[] { Index, Net, Ajax })
                actions[endpoint] = new Dictionary<string, Handler>(StringComparer.OrdinalIgnoreCase);
            foreach (MethodInfo m in typeof(Server).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic))
                if (m.Name.StartsWith("Register") && m.Name.EndsWith("Actions") && m.GetParameters().Length == 0)
                    m.Invoke(this, null);
        }

        /// <summary>Starts a server on 127.0.0.1:port; port 0 picks a free port.</summary>
        public static Server Start(int port = 0)
        {
            Server server = new Server();
            for (int attempt = 0; ; attempt++)
            {
                int tryPort = port != 0 ? port : FreeLoopbackPort();
                HttpListener l = new HttpListener();
                l.Prefixes.Add("http://127.0.0.1:" + tryPort + "/");
                try
                {
                    l.Start();
                }
                catch (HttpListenerException) when (port == 0 && attempt < 10)
                {
                    l.Close();
                    continue; // someone took the free port between the probe and the bind
                }
                server.listener = l;
                server.Port = tryPort;
                break;
            }
            Task.Run(server.AcceptLoop);
            return server;
        }

        public void Stop()
        {
            HttpListener l = listener;
            listener = null;
            if (l == null) return;
            try { l.Stop(); l.Close(); } catch (ObjectDisposedException) { }
        }

        static int FreeLoopbackPort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        async Task AcceptLoop()
        {
            while (true)
            {
                HttpListener l = listener;
                if (l == null || !l.IsListening) return;
                HttpListenerContext context;
                try { context = await l.GetContextAsync(); }
                catch (Exception) { return; } // stopped
                _ = Task.Run(() => Serve(context));
            }
        }

        void Serve(HttpListenerContext context)
        {
            HttpListenerResponse output = context.Response;
            try
            {
                Request request = Request.From(context.Request, this);
                Response response;
                lock (gate)
                {
                    response = Dispatch(request);
                }
                if (request.NewSessionId != null)
                    output.AppendHeader("Set-Cookie", SessionCookie + "=" + request.NewSessionId + "; path=/; HttpOnly");
                output.StatusCode = response.Status;
                output.ContentType = response.ContentType;
                output.ContentLength64 = response.Body.Length;
                output.OutputStream.Write(response.Body, 0, response.Body.Length);
            }
            catch (Exception e)
            {
                try
                {
                    byte[] text = Encoding.UTF8.GetBytes("stand-in server error: " + e.Message);
                    output.StatusCode = 500;
                    output.ContentType = "text/plain; charset=utf-8";
                    output.ContentLength64 = text.Length;
                    output.OutputStream.Write(text, 0, text.Length);
                }
                catch (Exception) { } // the client went away
            }
            finally
            {
                try { output.Close(); } catch (Exception) { }
            }
        }

        Response Dispatch(Request request)
        {
            if (request.Path.StartsWith("assets/", StringComparison.OrdinalIgnoreCase))
            {
                string name = request.Path.Substring("assets/".Length);
                return assets.TryGetValue(name, out byte[] data)
                    ? Response.Bytes(data, ContentTypeFor(name))
                    : Response.Text("not found: " + request.Path, 404);
            }
            if (pages.TryGetValue(request.Path, out Handler page))
                return page(request);
            if (actions.TryGetValue(request.Path, out Dictionary<string, Handler> table))
            {
                if (table.TryGetValue(request.Action, out Handler handler))
                    return handler(request);
                return Response.Json(Json("status", "error", "msg", "unknown action: " + request.Action), 404);
            }
            return Response.Text("not found: " + request.Path, 404);
        }

        /// <summary>Registers an action of an endpoint (Index, Net or Ajax).</summary>
        protected void OnAction(string endpoint, string action, Handler handler) => actions[endpoint].Add(action, handler);

        /// <summary>Registers a page by its path under the base URL, e.g. "panel/captcha.aspx".</summary>
        protected void OnPage(string path, Handler handler) => pages.Add(path, handler);

        /// <summary>The session of a request (created on first use; the dispatcher then sets the cookie).</summary>
        internal Dictionary<string, string> SessionFor(Request request)
        {
            string id = request.Cookie(SessionCookie);
            if (string.IsNullOrEmpty(id))
            {
                id = RandomHex(12);
                request.NewSessionId = id;
            }
            if (!sessions.TryGetValue(id, out Dictionary<string, string> session))
                sessions[id] = session = new Dictionary<string, string>();
            return session;
        }

        /// <summary>The server's clock (UTC); tests move it with AdvanceClock.</summary>
        internal DateTime Now => DateTime.UtcNow + clockOffset;

        internal static string RandomHex(int bytes) => Convert.ToHexString(RandomNumberGenerator.GetBytes(bytes)).ToLowerInvariant();

        /// <summary>
        /// A JSON object of string values in the given key order. Several client parsers split the
        /// reply on '"' and read values by position, so the order is part of the format.
        /// </summary>
        internal static string Json(params string[] keysAndValues)
        {
            StringBuilder sb = new StringBuilder("{");
            for (int i = 0; i + 1 < keysAndValues.Length; i += 2)
            {
                if (i > 0) sb.Append(',');
                sb.Append('"').Append(JsonEscape(keysAndValues[i])).Append("\":\"")
                  .Append(JsonEscape(keysAndValues[i + 1] ?? "")).Append('"');
            }
            return sb.Append('}').ToString();
        }

        internal static string JsonArray(IEnumerable<string> objects) => "[" + string.Join(",", objects) + "]";

        static string JsonEscape(string s)
        {
            StringBuilder sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4"));
                else sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>The usual {"status":"error","msg":...} reply the client shows.</summary>
        internal static Response Error(string message, int status = 200) =>
            Response.Json(Json("status", "error", "msg", message), status);

        // ---- stored files (assets/...) ----

        /// <summary>In-process: stores a file served at BaseUrl + "assets/" + path.</summary>
        public void PutAsset(string path, byte[] data)
        {
            lock (gate) assets[path.TrimStart('/')] = data;
        }

        static string ContentTypeFor(string name)
        {
            switch (Path.GetExtension(name).ToLowerInvariant())
            {
                case ".png": return "image/png";
                case ".jpg": case ".jpeg": return "image/jpeg";
                case ".glb": return "model/gltf-binary";
                case ".json": return "application/json";
                case ".txt": return "text/plain; charset=utf-8";
                default: return "application/octet-stream";
            }
        }

        // ---- test-only (in-process, never reachable over HTTP) ----

        /// <summary>Test-only: moves the server's clock forward (creation ages, reward intervals).</summary>
        public void AdvanceClock(TimeSpan by)
        {
            lock (gate) clockOffset += by;
        }
    }
}
