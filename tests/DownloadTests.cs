using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using MMO.Framework;
using Xunit;

/// <summary>
/// GTDownloadHandler against an HTTP server on 127.0.0.1: /file serves Content with Range
/// support, /gone answers 416 with no length, /missing 404.
/// </summary>
public class DownloadTests : GameTest
{
    private static readonly byte[] Content = Enumerable.Range(0, 300000).Select(i => (byte)(i * 7)).ToArray();
    private readonly HttpListener m_Server = new HttpListener();
    private readonly string m_Url;
    private string m_LastRange;

    public DownloadTests()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        m_Url = "http://127.0.0.1:" + port + "/";
        m_Server.Prefixes.Add(m_Url);
        m_Server.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    private void Serve()
    {
        while (m_Server.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = m_Server.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            var response = context.Response;
            m_LastRange = context.Request.Headers["Range"];
            int from = m_LastRange == null ? 0 : int.Parse(m_LastRange.Substring(6).TrimEnd('-'));
            if (context.Request.Url.AbsolutePath == "/missing")
            {
                response.StatusCode = 404;
            }
            else if (context.Request.Url.AbsolutePath == "/gone" || from >= Content.Length)
            {
                response.StatusCode = 416;
                response.SendChunked = context.Request.Url.AbsolutePath == "/gone";
            }
            else
            {
                response.StatusCode = from > 0 ? 206 : 200;
                response.ContentLength64 = Content.Length - from;
                response.OutputStream.Write(Content, from, Content.Length - from);
            }
            response.Close();
        }
    }

    public override void Dispose()
    {
        m_Server.Stop();
        base.Dispose();
    }

    private string Target(string name)
    {
        return Path.Combine(DataPath, "dl", name);
    }

    private GTDownloadHandler Handler(string name, Action<string> log)
    {
        var handler = new GTDownloadHandler(DataPath + "/", "dl/" + name);
        handler.RegisteProgressBack((path, progress) => log("progress " + progress));
        handler.RegisteCompleteBack(path => log("complete"));
        handler.RegistePauseBack(path => log("pause"));
        handler.RegisteErrorBack((path, error, message) => log("error " + error));
        return handler;
    }

    [Fact]
    public void DownloadWritesTheTempFileAndResumesWithRange()
    {
        var events = new System.Collections.Generic.List<string>();
        Handler("a.bin", events.Add).StartDownload(m_Url + "file");
        Assert.Null(m_LastRange);
        Assert.Equal(Content, File.ReadAllBytes(Target("a.bin")));
        Assert.False(File.Exists(Target("a.bin") + ".temp"));
        Assert.Equal("complete", events.Last());
        Assert.Equal("progress 1", events[events.Count - 2]);

        events.Clear();
        File.WriteAllBytes(Target("b.bin") + ".temp", Content.Take(120000).ToArray());
        Handler("b.bin", events.Add).StartDownload(m_Url + "file");
        Assert.Equal("bytes=120000-", m_LastRange);
        Assert.Equal(Content, File.ReadAllBytes(Target("b.bin")));
        Assert.StartsWith("progress 0.", events[0]);
        Assert.True(float.Parse(events[0].Substring(9)) > 0.4f);
    }

    [Fact]
    public void RangeNotSatisfiableCompletesAWholeTempFileElseDeletesIt()
    {
        var events = new System.Collections.Generic.List<string>();
        Directory.CreateDirectory(Path.Combine(DataPath, "dl"));
        File.WriteAllBytes(Target("whole.bin") + ".temp", Content);
        Handler("whole.bin", events.Add).StartDownload(m_Url + "file");
        Assert.Equal(Content, File.ReadAllBytes(Target("whole.bin")));
        Assert.Equal("complete", events.Last());

        events.Clear();
        File.WriteAllBytes(Target("part.bin") + ".temp", Content.Take(100).ToArray());
        Handler("part.bin", events.Add).StartDownload(m_Url + "gone");
        Assert.False(File.Exists(Target("part.bin") + ".temp"));
        Assert.False(File.Exists(Target("part.bin")));
        Assert.Equal(new[] { "pause" }, events);
    }

    [Fact]
    public void ErrorStatusPausesAndFailedWriteReportsMinusThree()
    {
        var events = new System.Collections.Generic.List<string>();
        Handler("missing.bin", events.Add).StartDownload(m_Url + "missing");
        Assert.Equal(new[] { "pause" }, events);
        Assert.False(File.Exists(Target("missing.bin")));

        events.Clear();
        var handler = Handler("locked.bin", events.Add);
        var stream = typeof(GTDownloadHandler).GetField("m_FileStream", BindingFlags.NonPublic | BindingFlags.Instance);
        ((IDisposable)stream.GetValue(handler)).Dispose();
        stream.SetValue(handler, new FileStream(Target("locked.bin") + ".temp", FileMode.Open, FileAccess.Read));
        handler.StartDownload(m_Url + "file");
        Assert.Equal(new[] { "error -3" }, events);

        // A refused connection calls the handler back for nothing; disposing it frees the file.
        events.Clear();
        m_Server.Stop();
        var refused = Handler("refused.bin", events.Add);
        Assert.True(refused.StartDownload(m_Url + "file").isNetworkError);
        Assert.Empty(events);
        refused.Dispose();
        new FileStream(Target("refused.bin") + ".temp", FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
    }
}
