// Stand-in for UnityEngine.WWW (Unity 4): a real HTTP GET (HttpClient honours http_proxy); a coroutine yielding it resumes when it ends.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task task;
        string body = "", failure;

        public WWW(string url) { task = Fetch(url); }

        async Task Fetch(string url)
        {
            try
            {
                using (HttpResponseMessage r = await client.GetAsync(url).ConfigureAwait(false))
                {
                    byte[] data = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (r.IsSuccessStatusCode) body = Encoding.UTF8.GetString(data);
                    else failure = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
            }
            catch (Exception e) { failure = e.GetBaseException().Message; }
        }

        bool isDone { get { return task.IsCompleted; } }
        // A coroutine waiting on it blocks the loop until the request ends: in simulated time a request takes one frame.
        internal bool WaitDone() { task.Wait(TimeSpan.FromSeconds(15)); return task.IsCompleted; }
        public string text { get { return isDone ? body : ""; } }
        public string error { get { return isDone ? failure : null; } }

        // Form-style escaping: Uri.EscapeDataString with spaces as '+'.
        public static string EscapeURL(string s) { return Uri.EscapeDataString(s).Replace("%20", "+"); }
    }
}
