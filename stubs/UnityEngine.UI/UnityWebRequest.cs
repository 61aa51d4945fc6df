// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest: a real HTTP GET through
// System.Net.Http.HttpClient, sent to the end inside SendWebRequest. The request headers go along
// (Range included); the response feeds the download handler.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;

namespace UnityEngine.Networking
{
    /// <summary>
    /// This is empty, unlike Unity's, which offers webRequest, progress and a completed event; here
    /// the request has already finished when it is returned.
    /// </summary>
    public class UnityWebRequestAsyncOperation
    {
    }

    public class UnityWebRequest
    {
        private const int DefaultChunk = 65536;
        private static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { UseCookies = false })
        {
            Timeout = Timeout.InfiniteTimeSpan
        };

        private readonly Dictionary<string, string> m_RequestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private bool m_Sent;

        public UnityWebRequest(string url)
        {
            this.url = url;
        }

        public string url { get; set; }
        public DownloadHandler downloadHandler { get; set; }

        /// <summary>No response, or the handler aborted the download.</summary>
        public bool isNetworkError { get; private set; }
        public long responseCode { get; private set; }

        /// <summary>
        /// Unity throws once the request is sent; this stub still accepts headers then, but they go
        /// nowhere.
        /// </summary>
        public void SetRequestHeader(string name, string value)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Cannot set a request header with an empty name");
            }
            m_RequestHeaders[name] = value;
        }

        /// <summary>
        /// Receives the whole response before returning. A response of 300 or more still hands its
        /// body, or, when the body is empty, one ReceiveData of length 0.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Sent)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be altered");
            }
            m_Sent = true;
            Send();
            return new UnityWebRequestAsyncOperation();
        }

        private void Send()
        {
            HttpResponseMessage response;
            Stream body;
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Get, url);
                foreach (var header in m_RequestHeaders)
                {
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                response = s_Client.Send(request, HttpCompletionOption.ResponseHeadersRead);
                body = response.Content.ReadAsStream();
            }
            catch (Exception)
            {
                isNetworkError = true;
                return;
            }

            using (response)
            using (body)
            {
                responseCode = (long)response.StatusCode;
                var handler = downloadHandler;
                long? length = response.Content.Headers.ContentLength;
                if (handler != null && length.HasValue && !Call(() => handler.OnReceiveContentLength((int)length.Value)))
                {
                    return;
                }

                byte[] buffer = handler != null && handler.m_Buffer != null && handler.m_Buffer.Length > 0 ? handler.m_Buffer : new byte[DefaultChunk];
                bool gotBody = false;
                while (true)
                {
                    int read;
                    try
                    {
                        read = body.Read(buffer, 0, buffer.Length);
                    }
                    catch (Exception)
                    {
                        isNetworkError = true;
                        return;
                    }
                    if (read <= 0)
                    {
                        break;
                    }
                    gotBody = true;
                    if (handler != null && !Receive(handler, buffer, read))
                    {
                        return;
                    }
                }

                if (!gotBody && responseCode >= 300 && handler != null && !Receive(handler, buffer, 0))
                {
                    return;
                }
                if (handler != null)
                {
                    Call(handler.OnCompleteContent);
                }
            }
        }

        private bool Receive(DownloadHandler handler, byte[] buffer, int length)
        {
            bool more = false;
            if (Call(() => more = handler.OnReceiveData(buffer, length)) && !more)
            {
                isNetworkError = true;
            }
            return more;
        }

        private bool Call(Action callback)
        {
            try
            {
                callback();
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e.ToString());
                isNetworkError = true;
                return false;
            }
        }
    }
}
