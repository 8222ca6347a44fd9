// Stand-in for the game's HTTP server (not the real server): the request and reply the handlers see.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace GameServer
{
    /// <summary>
    /// One parsed request: query, form fields (application/x-www-form-urlencoded, as Unity's WWWForm
    /// sends them), cookies, session, Bearer key.
    /// </summary>
    public sealed class Request
    {
        /// <summary>Path under the base URL without the leading '/', e.g. "panel/inc/ajax.aspx".</summary>
        public string Path;
        /// <summary>From ?action= or, failing that, the form field "action"; "" if neither.</summary>
        public string Action;
        public readonly Dictionary<string, string> Query = new Dictionary<string, string>(StringComparer.Ordinal);
        public readonly Dictionary<string, string> Form = new Dictionary<string, string>(StringComparer.Ordinal);
        public readonly Dictionary<string, string> Cookies = new Dictionary<string, string>(StringComparer.Ordinal);
        public readonly Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public byte[] Body = Array.Empty<byte>();
        /// <summary>The key of an "Authorization: Bearer &lt;key&gt;" header, or null.</summary>
        public string BearerKey;

        internal string NewSessionId;
        Dictionary<string, string> session;
        Server server;

        /// <summary>This client's session values (kept by the session cookie; created on first use).</summary>
        public Dictionary<string, string> Session => session ??= server.SessionFor(this);

        /// <summary>A form field, else a query value, else "".</summary>
        public string Field(string name)
        {
            if (Form.TryGetValue(name, out string v)) return v;
            if (Query.TryGetValue(name, out v)) return v;
            return "";
        }

        public string Cookie(string name) => Cookies.TryGetValue(name, out string v) ? v : null;

        internal static Request From(HttpListenerRequest http, Server server)
        {
            Request r = new Request { server = server };
            string raw = http.RawUrl ?? "/";
            int q = raw.IndexOf('?');
            r.Path = Uri.UnescapeDataString(q < 0 ? raw : raw.Substring(0, q)).TrimStart('/');
            if (q >= 0) ParseUrlEncoded(raw.Substring(q + 1), r.Query);

            foreach (string key in http.Headers.AllKeys)
                r.Headers[key] = http.Headers[key];
            if (r.Headers.TryGetValue("Cookie", out string cookies))
                foreach (string part in cookies.Split(';'))
                {
                    int eq = part.IndexOf('=');
                    if (eq > 0) r.Cookies[part.Substring(0, eq).Trim()] = part.Substring(eq + 1).Trim();
                }
            if (r.Headers.TryGetValue("Authorization", out string auth) &&
                auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
            {
                string key = auth.Substring("Bearer ".Length).Trim();
                r.BearerKey = key.Length > 0 ? key : null;
            }

            if (http.HasEntityBody)
            {
                using MemoryStream body = new MemoryStream();
                http.InputStream.CopyTo(body);
                r.Body = body.ToArray();
            }
            string contentType = http.ContentType ?? "";
            if (r.Body.Length > 0 && (contentType.Length == 0 ||
                contentType.StartsWith("application/x-www-form-urlencoded", StringComparison.OrdinalIgnoreCase)))
            {
                ParseUrlEncoded(Encoding.UTF8.GetString(r.Body), r.Form);
            }

            r.Action = r.Query.TryGetValue("action", out string action) ? action
                     : r.Form.TryGetValue("action", out action) ? action : "";
            return r;
        }

        static void ParseUrlEncoded(string text, Dictionary<string, string> into)
        {
            foreach (string pair in text.Split('&'))
            {
                if (pair.Length == 0) continue;
                int eq = pair.IndexOf('=');
                string name = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                into[name] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
        }
    }

    /// <summary>A reply: status, content type and body bytes.</summary>
    public sealed class Response
    {
        public int Status = 200;
        public string ContentType = "text/plain; charset=utf-8";
        public byte[] Body = Array.Empty<byte>();

        public static Response Text(string text, int status = 200) =>
            new Response { Status = status, Body = Encoding.UTF8.GetBytes(text) };

        public static Response Json(string json, int status = 200) =>
            new Response { Status = status, ContentType = "application/json; charset=utf-8", Body = Encoding.UTF8.GetBytes(json) };

        public static Response Html(string html, int status = 200) =>
            new Response { Status = status, ContentType = "text/html; charset=utf-8", Body = Encoding.UTF8.GetBytes(html) };

        public static Response Bytes(byte[] body, string contentType, int status = 200) =>
            new Response { Status = status, ContentType = contentType, Body = body };
    }
}
