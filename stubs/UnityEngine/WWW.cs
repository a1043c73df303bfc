// Stand-in for UnityEngine.WWW (Unity 4): a real HTTP GET, or a POST of a WWWForm (HttpClient honours http_proxy); a coroutine
// yielding it resumes when it ends.
using System;
using System.Collections.Generic;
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

        public WWW(string url) { task = Fetch(url, null); }
        public WWW(string url, WWWForm form) { task = Fetch(url, form); }

        async Task Fetch(string url, WWWForm form)
        {
            try
            {
                using (HttpResponseMessage r = await (form == null ? client.GetAsync(url) : client.PostAsync(url, new FormUrlEncodedContent(form.fields))).ConfigureAwait(false))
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

    // Unity's WWWForm: fields a WWW sends as a POST body (application/x-www-form-urlencoded).
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }
}
