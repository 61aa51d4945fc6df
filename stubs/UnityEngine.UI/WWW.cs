// Stand-in for Unity's UnityEngine.WWW: "file://" URLs and Android's
// "jar:file://<apk>!/assets/<name>" (read from Application.streamingAssetsPath) are read from disk
// at once; http(s) URLs go through UnityWebRequest. The load is done when the constructor returns.
using System;
using System.IO;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private const string JarPrefix = "jar:file://";
        private const string JarAssets = "!/assets/";

        private readonly string m_Url;
        private byte[] m_Bytes = new byte[0];
        private string m_Error;

        public WWW(string url)
        {
            m_Url = url;
            string path = LocalPath(url);
            if (path != null)
            {
                try
                {
                    m_Bytes = File.ReadAllBytes(path);
                }
                catch (Exception e)
                {
                    m_Error = "Couldn't open file " + path + ": " + e.Message;
                }
            }
            else
            {
                using (var request = UnityWebRequest.Get(url))
                {
                    request.SendWebRequest();
                    m_Error = request.error;
                    m_Bytes = request.downloadHandler.data ?? new byte[0];
                }
            }
        }

        public string url
        {
            get { return m_Url; }
        }

        public bool isDone
        {
            get { return true; }
        }

        public float progress
        {
            get { return 1f; }
        }

        public byte[] bytes
        {
            get { return m_Bytes; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(m_Bytes); }
        }

        /// <summary>Null when the load succeeded.</summary>
        public string error
        {
            get { return m_Error; }
        }

        public override bool keepWaiting
        {
            get { return !isDone; }
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// URL-encodes UTF-8 text: letters, digits and "-_.~" stay, a space becomes '+', every other
        /// byte becomes %xx.
        /// </summary>
        public static string EscapeURL(string s)
        {
            return EscapeURL(s, Encoding.UTF8);
        }

        public static string EscapeURL(string s, Encoding e)
        {
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }
            var sb = new StringBuilder();
            foreach (byte b in e.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || "-_.~".IndexOf(c) >= 0)
                {
                    sb.Append(c);
                }
                else if (c == ' ')
                {
                    sb.Append('+');
                }
                else
                {
                    sb.Append('%').Append(b.ToString("x2"));
                }
            }
            return sb.ToString();
        }

        /// <summary>The disk path a file or jar URL names; null for other URLs.</summary>
        private static string LocalPath(string url)
        {
            if (url.StartsWith(JarPrefix, StringComparison.OrdinalIgnoreCase))
            {
                int at = url.IndexOf(JarAssets, StringComparison.Ordinal);
                string name = at < 0 ? string.Empty : url.Substring(at + JarAssets.Length);
                return Path.Combine(Application.streamingAssetsPath, name);
            }
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                Uri uri;
                if (Uri.TryCreate(url, UriKind.Absolute, out uri) && uri.IsFile)
                {
                    return uri.LocalPath;
                }
                return url.Substring("file://".Length);
            }
            return null;
        }
    }
}
