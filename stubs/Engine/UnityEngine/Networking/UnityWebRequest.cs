// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest (engine not available here): real HTTP through
// HttpClient, cookies kept across requests like Unity; the next frame waits for the reply so runs are repeatable.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";
        public const string kHttpVerbPUT = "PUT";
        public const string kHttpVerbDELETE = "DELETE";
        public const string kHttpVerbHEAD = "HEAD";

        static HttpClient client = NewClient();
        static UnityWebRequest() { Engine.Resetting += () => client = NewClient(); }
        static HttpClient NewClient() => new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), UseCookies = true, AllowAutoRedirect = true }) { Timeout = Timeout.InfiniteTimeSpan };

        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>();
        Dictionary<string, string> responseHeaders = new Dictionary<string, string>();
        UnityWebRequestAsyncOperation operation;

        public string url { get; set; }
        public Uri uri { get => new Uri(url); set => url = value.ToString(); }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public int timeout { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;
        public long responseCode { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        { this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Delete(string uri) => new UnityWebRequest(uri, kHttpVerbDELETE);
        public static UnityWebRequest Head(string uri) => new UnityWebRequest(uri, kHttpVerbHEAD);
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(formData.data));
            r.uploadHandler.contentType = formData.headers["Content-Type"];
            return r;
        }
        public static UnityWebRequest Post(string uri, string postData)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(EscapeURL(postData))));
            r.uploadHandler.contentType = "application/x-www-form-urlencoded";
            return r;
        }
        public static UnityWebRequest Post(string uri, string postData, string contentType)
        {
            var r = new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(postData)));
            r.uploadHandler.contentType = contentType;
            return r;
        }
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            var form = new WWWForm();
            foreach (var kv in formFields) form.AddField(kv.Key, kv.Value);
            return Post(uri, form);
        }
        public static UnityWebRequest Put(string uri, string bodyData) => new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(System.Text.Encoding.UTF8.GetBytes(bodyData)));
        public static UnityWebRequest Put(string uri, byte[] bodyData) => new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));

        public static string EscapeURL(string s) => s == null ? null : WebUtility.UrlEncode(s);

        public void SetRequestHeader(string name, string value) => requestHeaders[name] = value;
        public string GetRequestHeader(string name) => requestHeaders.TryGetValue(name, out var v) ? v : null;
        public string GetResponseHeader(string name) => responseHeaders.FirstOrDefault(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase)).Value;
        public Dictionary<string, string> GetResponseHeaders() => responseHeaders;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its request cannot be sent again.");
            operation = new UnityWebRequestAsyncOperation(this);
            operation.task = Send();
            Engine.AddPendingTask(operation.task);
            return operation;
        }

        async Task Send()
        {
            try
            {
                using var message = new HttpRequestMessage(new HttpMethod(method), url);
                if (uploadHandler != null)
                {
                    message.Content = new ByteArrayContent(uploadHandler.data ?? new byte[0]);
                    if (uploadHandler.contentType != null) message.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType);
                }
                foreach (var h in requestHeaders)
                    if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value)) message.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                // A timeout of zero gives a 60-second limit in this stub, unlike Unity, where zero
                // means the request never times out; a reply slower than that ends as a
                // ConnectionError with "Request timeout".
                using var cts = new CancellationTokenSource(timeout > 0 ? TimeSpan.FromSeconds(timeout) : TimeSpan.FromSeconds(60));
                using var response = await client.SendAsync(message, cts.Token).ConfigureAwait(false);
                var bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                responseCode = (long)response.StatusCode;
                responseHeaders = response.Headers.Concat(response.Content.Headers).ToDictionary(h => h.Key, h => string.Join(", ", h.Value));
                downloadHandler?.Receive(bytes, GetResponseHeader("Content-Type"));
                if (responseCode >= 400)
                {
                    result = Result.ProtocolError;
                    error = $"HTTP/1.1 {responseCode} {response.ReasonPhrase}";
                }
                else if (downloadHandler != null && downloadHandler.failure != null)
                {
                    result = Result.DataProcessingError;
                    error = downloadHandler.failure;
                }
                else result = Result.Success;
            }
            catch (OperationCanceledException) { result = Result.ConnectionError; error = "Request timeout"; }
            catch (Exception e) when (e is HttpRequestException || e is UriFormatException || e is InvalidOperationException || e is NotSupportedException || e is ArgumentException)
            {
                result = Result.ConnectionError;
                error = e is HttpRequestException ? "Cannot connect to destination host" : "Cannot resolve destination host";
            }
            finally { isDone = true; }
        }

        public void Dispose()
        {
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
            if (disposeUploadHandlerOnDispose) uploadHandler?.Dispose();
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; }
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
        public override bool isDone => webRequest.isDone;
    }
}
