// Stand-in for Unity's web requests (not Unity's code): a real HTTP GET, done when it is sent.
// The setting STUB_WEB_ORIGIN (e.g. http://127.0.0.1:8080), when set, replaces the scheme and host
// of every request and keeps the path, so that a run or test points the game at this machine.
using System;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
    public class AsyncOperation
    {
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        private static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        public string url;
        public string method = "GET";
        public string error;
        public bool isNetworkError;
        public bool isHttpError;
        public DownloadHandler downloadHandler = new DownloadHandler();

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest { url = uri };
        }

        public AsyncOperation SendWebRequest()
        {
            string origin = Environment.GetEnvironmentVariable("STUB_WEB_ORIGIN");
            string target = string.IsNullOrEmpty(origin) ? url : origin.TrimEnd('/') + new Uri(url).PathAndQuery;
            try
            {
                using HttpResponseMessage response = _http.Send(new HttpRequestMessage(new HttpMethod(method), target));
                downloadHandler.data = response.Content.ReadAsByteArrayAsync().Result;
                isHttpError = !response.IsSuccessStatusCode;
                if (isHttpError)
                {
                    error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                isNetworkError = true;
                error = e.Message;
            }
            return new AsyncOperation();
        }

        /// <summary>
        /// Releases the downloaded data; the request is not read after this.
        /// </summary>
        public void Dispose()
        {
            downloadHandler = null;
        }
    }

    public class DownloadHandler
    {
        public byte[] data;

        public string text
        {
            get { return Encoding.UTF8.GetString(data); }
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            return UnityWebRequest.Get(uri);
        }
    }

    public static class DownloadHandlerTexture
    {
        /// <summary>
        /// The texture is named by the image's file name.
        /// </summary>
        public static Texture2D GetContent(UnityWebRequest www)
        {
            return new Texture2D { name = Path.GetFileName(new Uri(www.url).AbsolutePath) };
        }
    }
}
