// Stand-in for the game engine's web requests (not the engine itself): a real HTTP POST of the
// form, url-encoded in UTF-8, started when the WWW is made.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)); }
    }

    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        static readonly List<Task> pending = new List<Task>();
        readonly Task request;
        string body = "";
        public string error { get; private set; }

        public WWW(string url, WWWForm form)
        {
            request = Send(url, form);
            lock (pending) pending.Add(request);
        }

        async Task Send(string url, WWWForm form)
        {
            try
            {
                using var answer = await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                body = await answer.Content.ReadAsStringAsync();
                if (!answer.IsSuccessStatusCode) error = (int)answer.StatusCode + " " + answer.ReasonPhrase;
            }
            catch (Exception e)
            {
                body = "";
                error = e.Message;
            }
        }

        public bool isDone { get { return request.IsCompleted; } }
        public string text { get { return isDone ? body : ""; } }

        /// <summary>A frame waits for the requests already sent (up to 5 s), so that answers come in frame order.</summary>
        internal static void WaitForRequests()
        {
            Task[] waiting;
            lock (pending) { waiting = pending.ToArray(); pending.Clear(); }
            Task.WaitAll(waiting, TimeSpan.FromSeconds(5));
        }
    }
}
