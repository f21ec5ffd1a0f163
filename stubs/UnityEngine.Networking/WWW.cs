// Stand-in for Unity's WWW: the constructor performs the GET at once (http(s) through HttpClient,
// file:// reads the file), so the instruction never keeps a coroutine waiting.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public byte[] bytes { get; }
        public string error { get; }
        public Dictionary<string, string> responseHeaders { get; }
        public bool isDone => true;
        public override bool keepWaiting => false;

        public WWW(string url)
        {
            HttpResult r = Http.Fetch(HttpMethod.Get, url, null);
            bytes = r.data;
            responseHeaders = r.headers;
            error = r.networkError ?? (r.code >= 400 ? r.status : null);
        }

        public string text => Encoding.UTF8.GetString(bytes);

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }

        public void Dispose() { }
    }
}
