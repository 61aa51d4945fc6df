// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest: a real HTTP request through
// System.Net.Http.HttpClient, sent to the end inside SendWebRequest (isDone is true when it
// returns). The request headers go along (Range included); the response feeds the download handler.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : YieldInstruction
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
        }

        public UnityWebRequest webRequest { get; private set; }

        public bool isDone
        {
            get { return webRequest.isDone; }
        }

        public float progress
        {
            get { return webRequest.isDone ? 1f : 0f; }
        }
    }

    public class UnityWebRequest : IDisposable
    {
        private const int DefaultChunk = 65536;
        private static readonly HttpClient s_Client = new HttpClient(new HttpClientHandler { UseCookies = false })
        {
            Timeout = Timeout.InfiniteTimeSpan
        };

        private readonly Dictionary<string, string> m_RequestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private bool m_Sent;

        public UnityWebRequest()
        {
            method = "GET";
            disposeDownloadHandlerOnDispose = true;
        }

        public UnityWebRequest(string url) : this()
        {
            this.url = url;
        }

        public UnityWebRequest(string url, string method) : this(url)
        {
            this.method = method;
        }

        /// <summary>A GET whose body is collected by a DownloadHandlerBuffer.</summary>
        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerBuffer() };
        }

        public string url { get; set; }
        public string method { get; set; }
        /// <summary>Seconds; 0 waits without limit.</summary>
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; }

        public bool isDone { get; private set; }
        /// <summary>No response (connection, timeout) or the handler aborted the download.</summary>
        public bool isNetworkError { get; private set; }
        /// <summary>The response status is 400 or above.</summary>
        public bool isHttpError { get; private set; }
        /// <summary>The response status, 0 before a response arrives.</summary>
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public ulong downloadedBytes { get; private set; }

        public float downloadProgress
        {
            get { return isDone ? 1f : 0f; }
        }

        public void SetRequestHeader(string name, string value)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("Cannot set a request header with an empty name");
            }
            m_RequestHeaders[name] = value;
        }

        public string GetRequestHeader(string name)
        {
            string value;
            return m_RequestHeaders.TryGetValue(name, out value) ? value : null;
        }

        public string GetResponseHeader(string name)
        {
            string value;
            return m_ResponseHeaders.TryGetValue(name, out value) ? value : null;
        }

        public Dictionary<string, string> GetResponseHeaders()
        {
            return new Dictionary<string, string>(m_ResponseHeaders);
        }

        /// <summary>
        /// Sends the request and receives the whole response before returning. The handler gets
        /// ReceiveContentLength (when the response has a Content-Length), then ReceiveData with each
        /// chunk until one returns false, then CompleteContent unless it aborted. A response of 300
        /// or more still hands its body, or, when the body is empty, one ReceiveData of length 0;
        /// responseCode is set before any of these calls.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Sent)
            {
                throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be altered");
            }
            m_Sent = true;
            try
            {
                Send();
            }
            finally
            {
                isDone = true;
            }
            return new UnityWebRequestAsyncOperation(this);
        }

        private void Send()
        {
            HttpResponseMessage response;
            Stream body;
            CancellationTokenSource timer = timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new CancellationTokenSource();
            try
            {
                var request = new HttpRequestMessage(new HttpMethod(method), url);
                foreach (var header in m_RequestHeaders)
                {
                    request.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
                response = s_Client.Send(request, HttpCompletionOption.ResponseHeadersRead, timer.Token);
                body = response.Content.ReadAsStream(timer.Token);
            }
            catch (Exception e)
            {
                Fail(e);
                timer.Dispose();
                return;
            }

            using (timer)
            using (response)
            using (body)
            {
                responseCode = (long)response.StatusCode;
                isHttpError = responseCode >= 400;
                if (responseCode >= 400)
                {
                    error = "HTTP/" + response.Version + " " + responseCode + " " + response.ReasonPhrase;
                }
                foreach (var header in response.Headers)
                {
                    m_ResponseHeaders[header.Key] = string.Join(", ", header.Value);
                }
                foreach (var header in response.Content.Headers)
                {
                    m_ResponseHeaders[header.Key] = string.Join(", ", header.Value);
                }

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
                    catch (Exception e)
                    {
                        Fail(e);
                        return;
                    }
                    if (read <= 0)
                    {
                        break;
                    }
                    gotBody = true;
                    downloadedBytes += (ulong)read;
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
                Abort("Request aborted");
            }
            return more;
        }

        /// <summary>Runs a handler callback; an exception is logged and aborts the request.</summary>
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
                Abort("Request aborted");
                return false;
            }
        }

        private void Abort(string message)
        {
            isNetworkError = true;
            error = message;
        }

        private void Fail(Exception e)
        {
            isNetworkError = true;
            if (e is OperationCanceledException)
            {
                error = "Request timeout";
            }
            else
            {
                Exception inner = e;
                while (inner.InnerException != null)
                {
                    inner = inner.InnerException;
                }
                error = "Cannot connect to destination host: " + inner.Message;
            }
        }

        public void Dispose()
        {
            if (disposeDownloadHandlerOnDispose && downloadHandler != null)
            {
                downloadHandler.Dispose();
            }
        }
    }
}
