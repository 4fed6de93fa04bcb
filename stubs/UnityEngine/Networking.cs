// A plain stand-in for the Unity engine's web requests, not Unity itself: http(s) through
// HttpClient, file:// read from disk, both off the main thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// HttpClient's default 100-second timeout applies, so a slower request ends with
        /// isNetworkError; a UnityWebRequest has no timeout by default.
        /// </summary>
        static readonly HttpClient client = new HttpClient();
        readonly string url;
        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        public DownloadHandler downloadHandler = new DownloadHandler();
        public string error;
        /// <summary>No answer, or no file.</summary>
        public bool isNetworkError;
        /// <summary>Status 400 and up.</summary>
        public bool isHttpError;

        UnityWebRequest(string url) => this.url = url;
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri);
        public void SetRequestHeader(string name, string value) => headers[name] = value;
        public UnityWebRequestAsyncOperation SendWebRequest() => new UnityWebRequestAsyncOperation { task = Task.Run(Fetch) };
        /// <summary>Drops the download, as the engine frees its native buffers.</summary>
        public void Dispose() => downloadHandler = null;

        async Task Fetch()
        {
            try
            {
                var uri = new Uri(url);
                if (uri.IsFile)
                {
                    downloadHandler.data = File.ReadAllBytes(uri.LocalPath);
                    return;
                }
                var request = new HttpRequestMessage(HttpMethod.Get, uri);
                foreach (var h in headers) request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                var response = await client.SendAsync(request);
                downloadHandler.data = await response.Content.ReadAsByteArrayAsync();
                isHttpError = (int)response.StatusCode >= 400;
                if (isHttpError) error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.Message;
            }
        }
    }

    public class DownloadHandler
    {
        public byte[] data;
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task task;
        public override bool isDone => task.IsCompleted;
    }
}
