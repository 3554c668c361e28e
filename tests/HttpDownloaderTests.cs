using System;
using System.IO;
using UnityEngine;

/// <summary>
/// HttpDownloader run as a coroutine of a scene component, against the game-server stand-in.
/// </summary>
public class HttpDownloaderTests
{
    private static readonly string Www = Path.Combine(AppContext.BaseDirectory, "www");

    private static HttpDownloader Download(string baseUrl, string path, byte[] post = null, string version = "")
    {
        var downloader = new HttpDownloader();
        new GameObject("host").AddComponent<SelfRotation>().StartCoroutine(downloader.Download(baseUrl, path, post, version));
        Assert.True(Harness.RunUntil(() => downloader.Progress == 1.0f, 0.1f, 4));
        return downloader;
    }

    [Fact]
    public void GetsAndPostsWithOneSlashAndTheVersionQuery()
    {
        Harness.ResetWorld();
        using (Harness.StartServer())
        {
            var text = Download("http://127.0.0.1:18080", "agreement_1.txt", null, "7");
            Assert.True(text.IsDone);
            Assert.Equal(File.ReadAllText(Path.Combine(Www, "agreement_1.txt")), text.GetDataAsText());

            var bytes = Download("http://127.0.0.1:18080/", "res/U/Strings.uab");
            Assert.Equal(File.ReadAllBytes(Path.Combine(Www, "res/U/Strings.uab")), bytes.GetDataAsBytes());

            var post = Download("http://127.0.0.1:18080", "login.php", "{\"channel_uid\":\"u9\"}"u8.ToArray(), "3");
            Assert.Contains("\"channel_uid\":\"u9\"", post.GetDataAsText());
            Assert.True(Harness.RunUntil(() => Harness.Log.Contains("POST /login.php?V=3 ")));
        }
        Assert.Contains("GET /agreement_1.txt?V=7 ", Harness.Log);
        Assert.Matches(@"GET /res/U/Strings\.uab\?V=\d+ ", Harness.Log);
    }

    [Fact]
    public void AFailedRequestIsTriedOnceMoreASecondLater()
    {
        Harness.ResetWorld();
        var root = Path.Combine(Harness.DataPath, "www");
        Directory.CreateDirectory(Path.Combine(root, "res", "U"));
        using (Harness.StartServer(settings => settings.Root = root))
        {
            var downloader = new HttpDownloader();
            new GameObject("host").AddComponent<SelfRotation>().StartCoroutine(downloader.Download("http://127.0.0.1:18080", "late.txt", null, "1"));
            Assert.True(Harness.RunUntil(() => Harness.Log.Contains("GET /late.txt?V=1 -> 404"), 0.01f));
            File.WriteAllText(Path.Combine(root, "late.txt"), "late");
            Assert.True(Harness.RunUntil(() => downloader.IsDone, 0.1f, 5));
            Assert.Equal("late", downloader.GetDataAsText());
        }
    }

    [Fact]
    public void NotFoundOrRefusedGivesNoData()
    {
        Harness.ResetWorld();
        HttpDownloader missing;
        using (Harness.StartServer())
        {
            missing = Download("http://127.0.0.1:18080", "missing.txt", null, "1");
        }
        var refused = Download("http://127.0.0.1:9", "agreement_1.txt", null, "1");
        foreach (var downloader in new[] { missing, refused })
        {
            Assert.False(downloader.IsDone);
            Assert.Equal("", downloader.GetDataAsText());
            Assert.Null(downloader.GetDataAsBytes());
        }
    }
}
