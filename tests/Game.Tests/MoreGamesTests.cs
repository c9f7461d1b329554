/*
 * Drives both "more games" lists through Play and checks the lines the host prints. The built-in
 * panel under Canvas/morebtn takes its texts from CurrentUICulture. It opens store pages, or the
 * ParentalGate when isConfirm is set, and its button logo steps on a timer. The server list under
 * Canvas/moregames is run twice. Offline, with UNITY_HOSTS unset, resolving the host fails and
 * three fallback apps appear. Online, a local python http.server serves stubs/moregames and
 * UNITY_HOSTS points moregames.example at it. Both server tests save and restore the two
 * environment variables and delete their temporary persistent-data folder in finally.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// "More games" on the city map: the studio's built-in list of apps (UI_morebtn) and the list from the
// studio's server (moreInfo downloads it, moreController shows it).
public class MoreGamesTests
{
    /// <summary>
    /// Path prefixes: B is the built-in panel's root and G the downloaded list's root; each is
    /// joined with child names below.
    /// </summary>
    const string B = "Canvas/morebtn/";
    const string G = "Canvas/moregames/";

    /// <summary>
    /// The culture is switched only around Play.Start, yet the texts are read after it is restored,
    /// so the panel must set them while the game starts. The finally puts the runner's culture back
    /// even if start throws.
    /// </summary>
    [Theory]
    [InlineData("en-US", "Kids Words: learn first words with pictures", "Download")]
    [InlineData("zh-CN", "宝宝识字：看图学习第一批词语", "下载")]
    public void TheListShowsTheStudiosAppsInThePlayersLanguage(string culture, string info, string download)
    {
        CultureInfo was = CultureInfo.CurrentUICulture;
        CultureInfo.CurrentUICulture = new CultureInfo(culture);
        try
        {
            Play.Start("click " + B + "btn_more");
        }
        finally
        {
            CultureInfo.CurrentUICulture = was;
        }
        Assert.True(Play.Find(B + "more").activeSelf);
        // One child per built-in app under Content_h, 17 in all.
        Assert.Equal(17, Play.Find(B + "more/Rect/Content_h").transform.childCount);
        Assert.Equal(info, Play.Find(B + "more/Rect/Content_h/kidsword/txt_info").GetComponent<Text>().text);
        Assert.Equal(download, Play.Find(B + "more/Rect/Content_h/kidsword/bg_download/txt_download").GetComponent<Text>().text);

        Play.Do("click " + B + "more/Rect/Content_h/kidsword/btn_more");
        // Engine.Lines[^1] is the last printed line, so nothing may be printed after the store
        // address.
        Assert.Equal("url https://itunes.apple.com/cn/app/id1450602959?mt=8", Engine.Lines[^1]);
        Play.Do("click " + B + "more/Rect/Content_h/railTransit/btn_more");
        Assert.False(Play.Find(B + "more").activeSelf);
        // Exactly one url line: the railTransit click closed the panel without printing an
        // address.
        Assert.Single(Engine.Lines.FindAll(l => l.StartsWith("url ")));

        Image logo = Play.Find(B + "btn_more").GetComponent<Image>();
        // Waits of 3.1 s rather than 3 leave a margin for the logo timer; each wait moves the logo
        // on by one image.
        Play.Do("wait 3.1");
        Assert.Equal("Texture/more/logo/electric", logo.sprite.name);
        Play.Do("wait 3.1");
        Assert.Equal("Texture/more/logo/designTrains", logo.sprite.name);
        Play.NoErrors();
    }

    [Fact]
    public void WithIsConfirmAStorePageOpensOnlyForAGrownUp()
    {
        Play.Start("click " + B + "btn_more");
        // The flag is set on the component after start, so the next store click spawns the gate
        // instead of printing a url line.
        Play.Find("Canvas/morebtn").GetComponent<UI_morebtn>().isConfirm = true;
        Play.Do("click " + B + "more/Rect/Content_h/worldMap/btn_more");
        Assert.Contains("spawn UIPrefab/ParentalGate", Engine.Lines);
        Assert.DoesNotContain(Engine.Lines, l => l.StartsWith("url "));
        // The digits of the year 40 years back are clicked in order, one btn_ per character, which
        // falls inside the range the gate accepts.
        foreach (char d in (DateTime.Now.Year - 40).ToString()) Play.Do("click Canvas/ParentalGate(Clone)/number/btn_" + d);
        // The store address is checked only after a 0.1 s wait following btn_check.
        Play.Do("click Canvas/ParentalGate(Clone)/number/btn_check", "wait 0.1");
        Assert.Contains("url https://itunes.apple.com/cn/app/id1438397092?mt=8", Engine.Lines);
        Assert.Null(Play.Find("Canvas/ParentalGate(Clone)"));
        Play.NoErrors();
    }

    [Fact]
    public void OfflineTheListIsTheBuiltInOne()
    {
        // Persistent data goes to a new, empty temporary folder, so no earlier download's file can
        // be read from it.
        string data = Directory.CreateTempSubdirectory().FullName;
        string hosts = Environment.GetEnvironmentVariable("UNITY_HOSTS"), path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
        // With UNITY_HOSTS cleared, no host name maps to a local address, so the download logs
        // "Cannot resolve destination host".
        Environment.SetEnvironmentVariable("UNITY_HOSTS", null);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", data);
        try
        {
            // The 0.5 s wait gives the download attempt time to fail before the panel is opened.
            Play.Start("wait 0.5", "click " + G + "btn_more");
            Assert.Contains("log Cannot resolve destination host", Engine.Lines);
            // A failed download writes no more_googleplay.txt, so the panel has to show the
            // built-in entries checked below.
            Assert.False(File.Exists(data + "/more_googleplay.txt"));
            Transform content = Play.Find(G + "more/Rect/Content_h").transform;
            // Only the first three children are compared; the fallback list starts with kidsword,
            // animalsounds and designTrains in that order.
            Assert.Equal(new[] { "kidsword", "animalsounds", "designTrains" }, new[] { content.GetChild(0).name, content.GetChild(1).name, content.GetChild(2).name });
            Assert.Equal("Design Trains", Play.Find(G + "more/Rect/Content_h/designTrains/txt_info").GetComponent<Text>().text);
            Play.Do("click " + G + "more/Rect/Content_h/designTrains/btn_more");
            Assert.Equal("url https://play.google.com/store/apps/details?id=com.example.designtrains", Engine.Lines[^1]);
            Play.Do("click " + G + "more/btn_quit");
            Assert.False(Play.Find(G + "more").activeSelf);

            Image logo = Play.Find(G + "btn_more").GetComponent<Image>();
            // Before any wait the logo shows the space image; one 3 s wait moves it to
            // animalsounds.
            Assert.Equal("MoreImage/logo/space", logo.sprite.name);
            Play.Do("wait 3");
            Assert.Equal("MoreImage/logo/animalsounds", logo.sprite.name);
            Play.NoErrors();
        }
        finally
        {
            // Restoring in finally keeps later tests in the same process from inheriting these
            // values; the assembly's CollectionBehavior attribute runs tests one at a time.
            Environment.SetEnvironmentVariable("UNITY_HOSTS", hosts);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", path);
            Directory.Delete(data, true);
        }
    }

    [Fact]
    public void TheListAndItsImagesComeFromTheStudiosServerAndAreKept()
    {
        string data = Directory.CreateTempSubdirectory().FullName;
        string hosts = Environment.GetEnvironmentVariable("UNITY_HOSTS"), path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
        // FreePort returns a port the OS reported free, and the server is told to bind it.
        int port = FreePort();
        // Serves the folder Stubs finds over plain http on loopback only; stdout and stderr are
        // redirected.
        Process server = Process.Start(new ProcessStartInfo("python3", "-m http.server --bind 127.0.0.1 --directory " + Stubs() + " " + port) { RedirectStandardOutput = true, RedirectStandardError = true });
        // Maps moregames.example to the local server's address and port, so the game's request for
        // that host reaches the stub server.
        Environment.SetEnvironmentVariable("UNITY_HOSTS", "moregames.example=127.0.0.1:" + port);
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", data);
        try
        {
            // The game starts only once the server accepts connections; before that, the download
            // would fail as in the offline test.
            WaitFor(port);
            Play.Start("wait 0.5");
            // The request carries platform=googleplay, and the saved file is named after the same
            // platform.
            Assert.Contains("log https://moregames.example/MoreGame/test2.php?platform=googleplay", Engine.Lines);
            Assert.Contains("log DownLoadFinfished------------", Engine.Lines);
            // MoreVersion matches the Version value that opens the saved JSON array.
            Assert.Equal("1", PlayerPrefs.GetString("MoreVersion"));
            Assert.StartsWith("[{\"Version\":\"1\"", File.ReadAllText(data + "/more_googleplay.txt"));
            // Each app in the served list has a logo and a bg image saved as .png under MoreImage;
            // the file's name is the assertion message.
            foreach (string f in new[] { "logo/kidsword", "bg/kidsword", "logo/animalsounds", "bg/animalsounds" })
                Assert.True(File.Exists(data + "/MoreImage/" + f + ".png"), f);

            // After Main is loaded again, the panel shows the two downloaded apps instead of the
            // built-in fallback.
            Play.Do("load Main", "wait 0.1", "click " + G + "btn_more");
            Transform content = Play.Find(G + "more/Rect/Content_h").transform;
            Assert.Equal(2, content.childCount);
            Assert.Equal("Animal Sounds", Play.Find(G + "more/Rect/Content_h/animalsounds/txt_info").GetComponent<Text>().text);
            // The test expects bg_icon's texture to be 1 pixel wide, the width of the served
            // image.
            Assert.Equal(1, Play.Find(G + "more/Rect/Content_h/animalsounds/bg_icon").GetComponent<Image>().sprite.texture.width);
            Play.Do("click " + G + "more/Rect/Content_h/animalsounds/btn_more");
            Assert.Equal("url https://play.google.com/store/apps/details?id=com.example.animalsounds", Engine.Lines[^1]);
            Play.NoErrors();
        }
        finally
        {
            // Kill, then wait up to 5 s, so the process has ended before the folder is deleted and
            // the variables are reset.
            server.Kill();
            server.WaitForExit(5000);
            Environment.SetEnvironmentVariable("UNITY_HOSTS", hosts);
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", path);
            Directory.Delete(data, true);
        }
    }

    /// <summary>
    /// Binding port 0 lets the OS choose a free loopback port; the number is read and the listener
    /// released so the python server can bind it.
    /// </summary>
    static int FreePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    // up to 10 s for the server to listen
    static void WaitFor(int port)
    {
        // A successful connect shows the listener is up; the client is disposed at once and
        // nothing is sent.
        for (int i = 0; i < 100; i++)
        {
            try
            {
                using (TcpClient c = new TcpClient()) c.Connect(IPAddress.Loopback, port);
                return;
            }
            catch (SocketException)
            {
                System.Threading.Thread.Sleep(100);
            }
        }
        // Thrown after the last attempt, so the test fails with this message rather than with a
        // download error.
        throw new TimeoutException("the more-games server did not start");
    }

    static string Stubs()
    {
        // Walks up from the test binaries' folder until one contains stubs/moregames, so the stub
        // data is found wherever the build output sits.
        DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory);
        while (!Directory.Exists(Path.Combine(d.FullName, "stubs", "moregames"))) d = d.Parent;
        return Path.Combine(d.FullName, "stubs", "moregames");
    }
}
