// Stand-in for Unity's UnityWebRequest (UnityEngine.Networking): real HTTP through HttpClient,
// done synchronously when sent, so the returned operation is already complete.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;

namespace UnityEngine.Networking
{
    public interface IMultipartFormSection
    {
        string sectionName { get; }
        byte[] sectionData { get; }
    }

    public class MultipartFormDataSection : IMultipartFormSection
    {
        public string sectionName { get; }
        public byte[] sectionData { get; }
        public MultipartFormDataSection(string name, string data)
        {
            sectionName = name;
            sectionData = Encoding.UTF8.GetBytes(data ?? "");
        }
    }

    public class DownloadHandler
    {
        internal byte[] bytes = new byte[0];
        public byte[] data => bytes;
        public string text => Encoding.UTF8.GetString(bytes);
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        public string url;
        public string method;
        List<IMultipartFormSection> form;
        /// <summary>
        /// This handler is always present here, even on a request made with the constructor.
        /// Unity's two-argument constructor leaves downloadHandler null, and only Get and Post
        /// attach one.
        /// </summary>
        public DownloadHandler downloadHandler = new DownloadHandler();
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET");
        public static UnityWebRequest Post(string uri, List<IMultipartFormSection> multipartFormSections) =>
            new UnityWebRequest(uri, "POST") { form = multipartFormSections };

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            HttpContent content = null;
            if (form != null)
            {
                var multipart = new MultipartFormDataContent();
                foreach (IMultipartFormSection s in form) multipart.Add(new ByteArrayContent(s.sectionData), s.sectionName);
                content = multipart;
            }
            HttpResult r = Http.Fetch(new HttpMethod(method), url, content);
            responseCode = r.code;
            downloadHandler.bytes = r.data;
            isNetworkError = r.networkError != null;
            error = isNetworkError ? r.networkError : isHttpError ? "HTTP/1.1 " + r.status : null;
            var op = new UnityWebRequestAsyncOperation();
            op.Complete();
            return op;
        }

        /// <summary>
        /// Does nothing here, while Unity's Dispose frees the request's native resources and its
        /// handlers.
        /// </summary>
        public void Dispose() { }
    }
}
