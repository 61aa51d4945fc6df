/*
 * Downloads one file per handler over UnityWebRequest into a ".temp" file beside its target,
 * resuming from whatever bytes a previous run left there, and renames it to the target once the
 * response ends. The caller builds a GTDownloadHandler, which opens the temp file and records its
 * length. The caller then registers callbacks and calls StartDownload, after which Unity calls
 * ReceiveContentLength, then ReceiveData for each chunk, then CompleteContent. HasDownLength and
 * ContentLength carry over between these calls to build the Range header and the progress ratio.
 * OnDispose closes the single FileStream they write to. GTDownload holds download settings and, in
 * Init, loads the set of file names recorded as already downloaded.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;
using System.IO;
using System.Collections.Generic;
using System.Collections;

namespace MMO.Framework
{
    public class GTDownloadHandler : DownloadHandlerScript
    {
        public delegate void CallbackError(string path, int error, string msg);
        public delegate void CallbackFile(string path);
        public delegate void CallbackFileSize(string path, long size);
        public delegate void CallbackProgress(string path, float process);

        public UnityWebRequest WebRequest { get; private set; }
        public string SavePath { get; private set; }
        public string FilePath { get; private set; }
        /// <summary>
        /// Size of the whole file: the bytes already held plus the length Unity reports for this
        /// response, raised in ReceiveData if more bytes arrive than that.
        /// </summary>
        public long ContentLength { get; private set; }
        /// <summary>
        /// Bytes now in the .temp file: its length when opened, plus each chunk written since.
        /// </summary>
        public long HasDownLength { get; private set; }

        private FileStream m_FileStream;
        private CallbackFileSize m_FileSizeCallback;
        private CallbackProgress m_ProgressCallback;
        private CallbackError m_ErrorCallback;
        private CallbackFile m_PauseFileCallback;
        private CallbackFile m_CompleteFileCallback;

        /// <summary>
        /// The 204800-byte (200 KB) buffer is handed to DownloadHandlerScript, which reuses it, so
        /// each ReceiveData call gets at most that many bytes. The constructor opens the temp file,
        /// so the handler must later be completed or disposed to close it.
        /// </summary>
        public GTDownloadHandler(string dataPath, string filePath) : base(new byte[204800])
        {
            // Paths are joined by plain concatenation, so SavePath must end with a separator:
            // "cache/" + "ui/a.ab" gives "cache/ui/a.ab".
            SavePath = dataPath.Replace('\\', '/');
            FilePath = filePath.Replace('\\', '/');
            var fullPath = SavePath + FilePath;

            var dir = Path.GetDirectoryName(fullPath);
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }

            // Append opens or creates the temp file at its end; a 1000-byte leftover gives
            // HasDownLength 1000, and new data is written after it.
            m_FileStream = new FileStream(fullPath + ".temp", FileMode.Append);
            HasDownLength = m_FileStream.Length;
            m_FileStream.Position = HasDownLength;
        }

        /// <summary>
        /// Starts the GET of the file at url into this handler, asking only for the bytes after
        /// those already in the .temp file.
        /// </summary>
        public UnityWebRequest StartDownload(string url)
        {
            WebRequest = new UnityWebRequest(url);
            WebRequest.downloadHandler = this;
            if (HasDownLength > 0)
            {
                // With 1000 bytes held this sends "bytes=1000-", asking for the rest of the file;
                // a fresh download sends no Range and gets the whole body.
                WebRequest.SetRequestHeader("Range", "bytes=" + HasDownLength + "-");
            }
            WebRequest.SendWebRequest();
            return WebRequest;
        }

        /// <summary>
        /// Each Registe method keeps one callback per event; registering again replaces the earlier
        /// one.
        /// </summary>
        public void RegisteReceiveTotalLengthBack(CallbackFileSize cb)
        {
            m_FileSizeCallback = cb;
        }

        public void RegisteProgressBack(CallbackProgress cb)
        {
            m_ProgressCallback = cb;
        }

        public void RegisteErrorBack(CallbackError cb)
        {
            m_ErrorCallback = cb;
        }

        public void RegistePauseBack(CallbackFile cb)
        {
            m_PauseFileCallback = cb;
        }

        public void RegisteCompleteBack(CallbackFile cb)
        {
            m_CompleteFileCallback = cb;
        }

        protected override void ReceiveContentLength(int length)
        {
            // Unity reports only this response's length, which for a ranged request is the
            // remainder: 1000 held plus 4000 sent gives 5000.
            ContentLength = HasDownLength + length;
            if (null != m_FileSizeCallback)
            {
                m_FileSizeCallback(FilePath, ContentLength);
            }
        }

        protected override bool ReceiveData(byte[] data, int dataLength)
        {
            // After OnDispose the stream is null, and returning false tells Unity to stop
            // delivering data.
            if (m_FileStream == null)
            {
                return false;
            }

            bool cancel = false;
            if (WebRequest.isNetworkError)
            {
                Debug.LogErrorFormat("Not Exists FilePath = {0}", FilePath);
                cancel = true;
            }
            else
            {
                if (data == null || dataLength == 0)
                {
                    Debug.LogErrorFormat("{0} data = null or dataLength = 0", FilePath);
                    cancel = true;
                }
                else if (WebRequest.responseCode >= 300)
                {
                    Debug.LogErrorFormat("{0} WebRequest.responseCode = {1}", FilePath, WebRequest.responseCode);
                    cancel = true;
                }
            }

            if (cancel)
            {
                OnDispose();
                // For 416 the temp file counts as finished only if ContentLength equals a positive
                // HasDownLength and the file exists; otherwise it is deleted, so the next handler
                // starts from byte 0.
                if (WebRequest.responseCode == 416)
                {
                    string file = SavePath + FilePath + ".temp";
                    if (ContentLength == HasDownLength && HasDownLength > 0 && File.Exists(file))
                    {
                        // when the file has loaded complete file will lose
                        CompleteContent();
                        return false;
                    }
                    else
                    {
                        if (File.Exists(file))
                        {
                            File.Delete(file);
                        }
                    }
                }
                // Every other cancel, including the 416 case that deleted the temp file, is
                // reported through the pause callback.
                if (m_PauseFileCallback != null)
                {
                    m_PauseFileCallback(FilePath);
                }
                return false;
            }

            try
            {
                m_FileStream.Write(data, 0, dataLength);
            }
            catch (Exception e)
            {
                Debug.LogWarning(e.ToString());
                // The stream is closed, then the error callback gets code -3 and the exception
                // message; the .temp file is left in place.
                OnDispose();
                // When Disk space is insufficient, FileSteream.Write will throw exception with message that "磁盘空间已满".
                if (m_ErrorCallback != null)
                {
                    m_ErrorCallback(FilePath, -3, e.Message);
                }
                return false;
            }

            HasDownLength += dataLength;
            // If no length was reported (ContentLength 0) or the server sends more than it
            // announced, ContentLength is raised to match, which keeps progress at or below 1.
            if (ContentLength < HasDownLength)
            {
                ContentLength = HasDownLength;
            }

            if (m_ProgressCallback != null)
            {
                // With 1000 held and 5000 total, a 2048-byte chunk makes HasDownLength 3048 and
                // reports 0.6096.
                m_ProgressCallback(FilePath, HasDownLength / (float)ContentLength);
            }

            return true;
        }

        protected override void CompleteContent()
        {
            string path = SavePath + FilePath;
            string tempPath = path + ".temp";
            // Closing the stream first flushes buffered bytes into .temp before it is renamed.
            OnDispose();

            if (null != m_ProgressCallback)
            {
                m_ProgressCallback(FilePath, 1);
            }

            if (File.Exists(tempPath))
            {
                // File.Move will not overwrite an existing file, so an older copy of the target is
                // removed first.
                if (File.Exists(path))
                {
                    File.Delete(path);
                }
                File.Move(tempPath, path);

                if (m_CompleteFileCallback != null)
                {
                    m_CompleteFileCallback(FilePath);
                }
            }
            else
            {
                //异常问题修复（非常奇怪，是因为某些平时不下载的正常文件，但是在暂停恢复时会下载导致）
                Debug.LogWarning(string.Format("WTF!!! Downloaded temp file not exist!!! {0}", FilePath));
                // With no temp file nothing is moved, and the file is reported as paused rather
                // than complete.
                if (m_PauseFileCallback != null)
                {
                    m_PauseFileCallback(FilePath);
                }

            }
        }

        /// <summary>
        /// Disposing the handler also releases the .temp file, as a request that fails before any
        /// data arrives never reaches ReceiveData or CompleteContent to close it.
        /// </summary>
        public override void Dispose()
        {
            OnDispose();
            base.Dispose();
        }

        /// <summary>
        /// Setting the field to null makes repeat calls from ReceiveData, CompleteContent and
        /// Dispose harmless.
        /// </summary>
        protected void OnDispose()
        {
            if (m_FileStream != null)
            {
                m_FileStream.Dispose();
                m_FileStream = null;
            }
        }
    }

    public class GTDownload : MonoBehaviour
    {
        /// <summary>
        /// Size and callbacks kept for one file.
        /// </summary>
        public class DownloadStatus
        {
            public int size;
            public GTDownloadHandler.CallbackError cbError;
            public GTDownloadHandler.CallbackFileSize cbFileSize;
            public GTDownloadHandler.CallbackFile cbComplete;
            public GTDownloadHandler.CallbackProgress cbProgress;
        }

        public int MaxDownloadCount = 5;
        public string UpdateUrl = string.Empty;

        private string m_DataPath = string.Empty;
        private string m_DownloadedFileListName = "downloadedfiles.txt";

        private Hashtable m_DownloadDependency;
        private Hashtable m_DownloadedFileList;
        private float m_UpdateFileSaveTime;

        private Dictionary<string, DownloadStatus> m_DownloadingDict = new Dictionary<string, DownloadStatus>();
        private Dictionary<string, DownloadStatus> m_WaitingDict = new Dictionary<string, DownloadStatus>();
        private Dictionary<string, DownloadStatus> m_TempDict = new Dictionary<string, DownloadStatus>();

        public void Init(string downLoadDataPath, bool isHotUpdate)
        {
            // Keeps the data path and the names of the files already downloaded under it, one a
            // line in m_DownloadedFileListName.
            m_DataPath = downLoadDataPath.Replace('\\', '/');
            m_DownloadedFileList = new Hashtable();
            string listPath = Path.Combine(m_DataPath, m_DownloadedFileListName);
            // A missing list leaves the set empty; blank lines are skipped, and repeated names
            // collapse into one key.
            if (File.Exists(listPath))
            {
                foreach (var line in File.ReadAllLines(listPath))
                {
                    if (!string.IsNullOrEmpty(line))
                    {
                        m_DownloadedFileList[line] = true;
                    }
                }
            }
        }
    }
}
