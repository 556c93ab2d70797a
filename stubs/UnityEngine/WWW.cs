// Stand-in for the engine's UnityEngine.WWW, WWWForm and Caching: real HTTP through HttpClient
// (started in the constructor; a coroutine yielding the WWW resumes when it is done). Asset bundles are
// not served: LoadFromCacheOrDownload answers at once with an error and no bundle.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine
{
    /// <summary>
    /// Sends an HTTP request on a background task that the constructor starts, and reads file URLs
    /// straight from disk; s_InFlight counts the requests still running. The error, bytes, text and
    /// responseHeaders getters block until that task ends, while keepWaiting lets a coroutine wait
    /// without blocking. Response header names are upper-cased, with the status line stored under
    /// STATUS, and an HTTP status of 400 or more becomes the error. Unlike the engine, progress
    /// jumps from 0 straight to 1, assetBundle is always null, and Caching never reports a version
    /// as cached.
    /// </summary>
    public sealed class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { UseCookies = false });

        readonly Task m_Task;
        byte[] m_Bytes = new byte[0];
        string m_Error;
        Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();
        Texture2D m_Texture;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            m_Task = Run(url, postData, headers);
        }
        WWW(string url, string error)
        {
            this.url = url;
            m_Error = error;
            m_Task = Task.CompletedTask;
        }

        internal static int s_InFlight;

        async Task Run(string url, byte[] postData, Dictionary<string, string> headers)
        {
            Interlocked.Increment(ref s_InFlight);
            try
            {
                await Task.Yield();
                Uri uri = new Uri(url);
                if (uri.IsFile)
                {
                    m_Bytes = File.ReadAllBytes(uri.LocalPath);
                    return;
                }
                // This machine has no network beyond itself: a host other than this machine is not reached.
                if (!uri.IsLoopback)
                {
                    m_Error = "Couldn't resolve host '" + uri.Host + "'";
                    return;
                }
                HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
                string contentType = "application/x-www-form-urlencoded";
                if (headers != null)
                    foreach (KeyValuePair<string, string> h in headers)
                    {
                        if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
                        else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                if (postData != null)
                {
                    req.Content = new ByteArrayContent(postData);
                    req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                }
                using (HttpResponseMessage resp = await s_Client.SendAsync(req))
                {
                    Dictionary<string, string> rh = new Dictionary<string, string>();
                    rh["STATUS"] = "HTTP/" + resp.Version + " " + (int)resp.StatusCode + " " + resp.ReasonPhrase;
                    foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Headers) foreach (string v in h.Value) rh[h.Key.ToUpperInvariant()] = v;
                    foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Content.Headers) foreach (string v in h.Value) rh[h.Key.ToUpperInvariant()] = v;
                    m_Bytes = await resp.Content.ReadAsByteArrayAsync();
                    m_ResponseHeaders = rh;
                    if ((int)resp.StatusCode >= 400) m_Error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                m_Error = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
            finally { Interlocked.Decrement(ref s_InFlight); }
        }

        void Wait() { if (!m_Task.IsCompleted) m_Task.Wait(); }

        public string url { get; private set; }
        public bool isDone { get { return m_Task.IsCompleted; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public override bool keepWaiting { get { return !isDone; } }
        public string error { get { Wait(); return m_Error; } }
        public byte[] bytes { get { Wait(); return m_Bytes; } }
        public string text
        {
            get
            {
                Wait();
                int skip = m_Bytes.Length >= 3 && m_Bytes[0] == 0xEF && m_Bytes[1] == 0xBB && m_Bytes[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(m_Bytes, skip, m_Bytes.Length - skip);
            }
        }
        public Dictionary<string, string> responseHeaders { get { Wait(); return m_ResponseHeaders; } }
        /// <summary>A blank placeholder texture for the downloaded image (images are not decoded).</summary>
        public Texture2D texture
        {
            get
            {
                Wait();
                if (m_Error != null) return null;
                if (m_Texture == null) { m_Texture = new Texture2D(8, 8); m_Texture.name = url; }
                return m_Texture;
            }
        }
        public AssetBundle assetBundle { get { return null; } }

        public void Dispose() { }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url, "Asset bundles are not available");
        }

        public static string EscapeURL(string s) { return HttpUtility.UrlEncode(s, Encoding.UTF8); }
        public static string UnEscapeURL(string s) { return HttpUtility.UrlDecode(s, Encoding.UTF8); }
    }

    public sealed class WWWForm
    {
        readonly StringBuilder m_Body = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (m_Body.Length > 0) m_Body.Append('&');
            m_Body.Append(WWW.EscapeURL(fieldName)).Append('=').Append(WWW.EscapeURL(value ?? ""));
        }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

        public byte[] data { get { return Encoding.UTF8.GetBytes(m_Body.ToString()); } }
        public Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }

    public static class Caching
    {
        public static bool IsVersionCached(string url, int version) { return false; }
        public static bool CleanCache() { return true; }
    }
}
