// Stand-in for Unity's UnityEngine.Networking download handlers (DownloadHandler,
// DownloadHandlerBuffer, DownloadHandlerScript): UnityWebRequest feeds them the response.
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        /// <summary>The buffer each chunk is read into; its length caps a chunk.</summary>
        internal byte[] m_Buffer;
        private bool m_IsDone;

        public bool isDone
        {
            get { return m_IsDone; }
        }

        public byte[] data
        {
            get { return GetData(); }
        }

        public string text
        {
            get { return GetText(); }
        }

        public void Dispose()
        {
        }

        protected virtual byte[] GetData()
        {
            return null;
        }

        protected virtual string GetText()
        {
            byte[] bytes = GetData();
            return bytes == null ? null : Encoding.UTF8.GetString(bytes);
        }

        /// <summary>Takes one chunk; false aborts the request.</summary>
        protected virtual bool ReceiveData(byte[] data, int dataLength)
        {
            return true;
        }

        /// <summary>Called with the response's Content-Length header, when it has one.</summary>
        protected virtual void ReceiveContentLength(int contentLength)
        {
        }

        /// <summary>Called once the whole body has arrived.</summary>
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
            m_IsDone = true;
            CompleteContent();
        }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        private readonly MemoryStream m_Stream = new MemoryStream();

        protected override bool ReceiveData(byte[] data, int dataLength)
        {
            m_Stream.Write(data, 0, dataLength);
            return true;
        }

        protected override byte[] GetData()
        {
            return m_Stream.ToArray();
        }
    }

    public class DownloadHandlerScript : DownloadHandler
    {
        public DownloadHandlerScript()
        {
        }

        /// <summary>Each chunk is handed in this same buffer, at most its length at a time.</summary>
        public DownloadHandlerScript(byte[] preallocatedBuffer)
        {
            m_Buffer = preallocatedBuffer;
        }
    }
}
