// Plain stand-in for the Unity engine's WWW class (4.x API), not the engine: a real HTTP GET in
// the background through System.Net.Http, which honours the standard proxy variables.
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        static int pending;
        /// <summary>Host: how many requests are still running.</summary>
        public static int Pending => Volatile.Read(ref pending);

        volatile string body = "", failure;
        volatile bool done;

        public WWW(string url)
        {
            Interlocked.Increment(ref pending);
            Task.Run(async () =>
            {
                try
                {
                    using var response = await client.GetAsync(url);
                    var content = await response.Content.ReadAsStringAsync();
                    if (response.IsSuccessStatusCode) body = content;
                    else failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
                catch (Exception e)
                {
                    failure = e.Message;
                }
                done = true;
                Interlocked.Decrement(ref pending);
            });
        }

        public bool isDone => done;
        public string error => failure;
        public string text => body;

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
    }
}
