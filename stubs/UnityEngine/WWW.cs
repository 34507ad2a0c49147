// Stand-in for Unity's WWW and WWWForm (UnityEngine): a real HTTP request through HttpClient, run in the background;
// a coroutine yielding the WWW waits until it is done. Header names come back upper-cased with a STATUS line, as Unity's WWW gives them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient();
        readonly string m_Url;
        volatile bool m_Done;
        readonly int m_Frame = Time.frameCount;
        byte[] m_Bytes = new byte[0];
        string m_Error;
        Dictionary<string, string> m_Headers = new Dictionary<string, string>();

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_Url = url;
            var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, url);
            string contentType = "application/x-www-form-urlencoded";
            if (headers != null)
                foreach (var kv in headers)
                {
                    if (string.Equals(kv.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = kv.Value;
                    else request.Headers.TryAddWithoutValidation(kv.Key, kv.Value);
                }
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
            }
            Task.Run(() => Send(request));
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (var response = await s_Client.SendAsync(request).ConfigureAwait(false))
                {
                    var headers = new Dictionary<string, string>();
                    headers["STATUS"] = "HTTP/" + response.Version.ToString(2) + " " + (int)response.StatusCode + " " + response.ReasonPhrase;
                    foreach (var h in response.Headers.Concat(response.Content.Headers))
                        headers[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    byte[] body = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    m_Headers = headers;
                    m_Bytes = body;
                    if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                m_Error = (e is HttpRequestException || e is TaskCanceledException) ? (e.InnerException?.Message ?? e.Message) : e.Message;
                if (string.IsNullOrEmpty(m_Error)) m_Error = "Unknown Error";
            }
            finally { request.Dispose(); m_Done = true; }
        }

        // As in Unity, the answer is seen from the next frame on, never within the frame that made the request.
        public override bool keepWaiting => !isDone;
        public bool isDone => m_Done && Time.frameCount != m_Frame;
        public string error => m_Done ? m_Error : null;
        public byte[] bytes => m_Done ? m_Bytes : new byte[0];
        public string text => m_Done ? Encoding.UTF8.GetString(m_Bytes) : "";
        public Dictionary<string, string> responseHeaders => m_Done ? m_Headers : new Dictionary<string, string>();
        /// <summary>
        /// Empty here: unlike Unity's WWW, whose Dispose aborts an unfinished request, the request
        /// keeps running to its end.
        /// </summary>
        public void Dispose() { }
    }

    // Fields sent as application/x-www-form-urlencoded, as Unity sends a form without files.
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));

        public Dictionary<string, string> headers => new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };

        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", m_Fields.Select(f => Escape(f.Key) + "=" + Escape(f.Value))));

        // Unity's escaping: letters, digits and -_.* stay, space becomes '+', the rest %XX.
        static string Escape(string s)
        {
            var sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*') sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
