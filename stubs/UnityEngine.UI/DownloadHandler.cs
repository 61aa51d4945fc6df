// Stand-in for Unity's UnityEngine.Networking download handlers (DownloadHandler,
// DownloadHandlerScript): UnityWebRequest feeds them the response.
using System;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Buffer;

        public virtual void Dispose()
        {
        }

        /// <summary>Takes one chunk; false aborts the request.</summary>
        protected virtual bool ReceiveData(byte[] data, int dataLength)
        {
            return true;
        }

        protected virtual void ReceiveContentLength(int contentLength)
        {
        }

        protected virtual void CompleteContent()
        {
        }

        internal bool OnReceiveData(byte[] data, int dataLength)
        {
            return ReceiveData(data, dataLength);
        }

        internal void OnReceiveContentLength(int contentLength)
        {
            ReceiveContentLength(contentLength);
        }

        internal void OnCompleteContent()
        {
            CompleteContent();
        }
    }

    public class DownloadHandlerScript : DownloadHandler
    {
        /// <summary>
        /// Unlike Unity, this stub accepts a null or empty buffer; the request then reads into a
        /// buffer of its own.
        /// </summary>
        public DownloadHandlerScript(byte[] preallocatedBuffer)
        {
            m_Buffer = preallocatedBuffer;
        }
    }
}
