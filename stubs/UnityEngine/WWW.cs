// Stand-in for the Unity engine (UnityEngine.WWW): a download a coroutine can yield on. file: URLs are read
// from disk at once (the query part of the URL is ignored); http(s): URLs are fetched with HttpClient in
// the background and are done on a later frame. error is null on success, else the failure (an HTTP error
// status gives "<code> <reason>").
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient s_Client = new HttpClient();

        private readonly Task m_Task;
        private byte[] m_Bytes;
        private string m_Error;

        public WWW(string url)
        {
            if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    m_Bytes = File.ReadAllBytes(
                        Uri.TryCreate(url, UriKind.Absolute, out Uri uri) && uri.IsFile ? uri.LocalPath : url.Substring(5));
                }
                catch (Exception e)
                {
                    m_Error = e.Message;
                }
                m_Task = Task.CompletedTask;
            }
            else
            {
                m_Task = Task.Run(() => Fetch(url));
            }
        }

        private async Task Fetch(string url)
        {
            try
            {
                using (HttpResponseMessage response = await s_Client.GetAsync(url))
                {
                    m_Bytes = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                        m_Error = (int) response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                m_Error = e.Message;
            }
        }

        public bool isDone => m_Task.IsCompleted;

        // Lets the body go; the request itself holds nothing else here.
        public void Dispose() => m_Bytes = null;

        public override bool keepWaiting => !isDone;

        public string error => isDone ? m_Error : null;

        public byte[] bytes => isDone && m_Bytes != null ? m_Bytes : new byte[0];

        // The body as UTF-8 text (a byte order mark is skipped).
        public string text
        {
            get
            {
                using (StreamReader reader = new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true))
                    return reader.ReadToEnd();
            }
        }
    }
}

namespace UnityEngine.Networking
{
    // The game has `using UnityEngine.Networking;` but calls nothing in it; this keeps the namespace.
    internal static class NamespaceAnchor
    {
    }
}
