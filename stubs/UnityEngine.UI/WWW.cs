// Stand-in for Unity's UnityEngine.WWW: "file://" URLs and Android's
// "jar:file://<apk>!/assets/<name>" (read from Application.streamingAssetsPath) are read from disk
// at once; other URLs give no bytes. The load is done when the constructor returns.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class WWW
    {
        private const string JarPrefix = "jar:file://";
        private const string JarAssets = "!/assets/";

        private byte[] m_Bytes = new byte[0];

        public WWW(string url)
        {
            string path = LocalPath(url);
            if (path == null)
            {
                return;
            }
            // An unreadable file leaves empty bytes and nothing reports the failure, whereas
            // Unity's WWW sets its error text.
            try
            {
                m_Bytes = File.ReadAllBytes(path);
            }
            catch (Exception)
            {
                // unreadable: no bytes
            }
        }

        public bool isDone
        {
            get { return true; }
        }

        public byte[] bytes
        {
            get { return m_Bytes; }
        }

        /// <summary>Letters, digits and "-_.~" stay, a space becomes '+', every other UTF-8 byte %xx.</summary>
        public static string EscapeURL(string s)
        {
            if (string.IsNullOrEmpty(s))
            {
                return s;
            }
            var sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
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
