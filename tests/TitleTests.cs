/*
 * Checks the title screen's row of four app icons, which come either from a list fetched over HTTP
 * or from built-in icons. ListServer serves the list and images from a loopback HttpListener and
 * points the game at it through STUB_WEB_ORIGIN. Each test loads Title inside the server's using
 * block and waits 0.1 s for the fetches, then reads the slots after the server is closed. Names
 * reads the shown app names from TitleLayer, and a tap sent to TitleCamera prints the store link
 * it opens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TitleTests : GameTest
{
    /// <summary>
    /// Only App0 to App4 may appear. The Me line, the short line and App5 are kept out, and App0,
    /// the first full line with no number, goes first as new.
    /// </summary>
    private const string _LIST =
        "downhill Me http://img/icon/me.png http://store/Me - 9\n" +
        "short line\n" +
        "a0 App0 http://img/icon/a0.png http://store/App0 -\n" +
        "a1 App1 http://img/icon/a1.png http://store/App1 - 3\n" +
        "a5 App5 http://img/icon/a5.png http://store/App5 -\n" +
        "a2 App2 http://img/icon/a2.png http://store/App2 - 1\n" +
        "a3 App3 http://img/icon/a3.png http://store/App3 - 2\n" +
        "a4 App4 http://img/icon/gone.png http://store/App4 - 1\n";

    [Fact]
    public void ListIconsFillTheSlotsWithTheFirstAsNewAndNoAppTwice()
    {
        using (new ListServer("/icon/txt/list_ios.txt", _LIST))
        {
            Run("load Title", "wait 0.1");
        }

        // Four distinct names come from five candidates, so the test accepts any three of App1 to
        // App4 besides App0 and checks the set, not the order.
        string[] names = Names();
        Assert.Equal("App0", names[0]);
        Assert.Equal(4, names.Distinct().Count());
        Assert.Subset(new HashSet<string> { "App0", "App1", "App2", "App3", "App4" }, names.ToHashSet());
        Assert.Equal("a0.png", Get<RawImage>("Icon0").texture.name);
        Assert.NotNull(GameObject.Find("IconNew"));
        for (int i = 0; i < 4; i++)
        {
            // App4's image is not served: its slot stays hidden.
            Assert.Equal(names[i] != "App4", GameObject.Find("Icon" + i) != null);
        }
    }

    [Fact]
    public void EveryAppOfThePoolCanBeDrawn()
    {
        // With just three other apps, the last of weight 1 must be drawn to fill the slots.
        Application.platform = RuntimePlatform.Android;
        string list = "b0 B0 http://img/b0.png http://store/B0 -\n" +
            "b1 B1 http://img/b1.png http://store/B1 - 2\n" +
            "b2 B2 http://img/b2.png http://store/B2 - 1\n" +
            "b3 B3 http://img/b3.png http://store/B3 - 1\n";
        // On Android the list is requested at list_android.txt instead of list_ios.txt.
        using (new ListServer("/icon/txt/list_android.txt", list))
        {
            Run("load Title", "wait 0.1");
        }

        Assert.Equal(new[] { "B0", "B1", "B2", "B3" }, Names().Order());
        Assert.All(Enumerable.Range(0, 4), i => Assert.NotNull(GameObject.Find("Icon" + i)));
    }

    [Fact]
    public void PoolOfTooFewAppsLeavesTheOtherSlotsHidden()
    {
        // With two apps for four slots, nothing is repeated to fill the rest.
        string list = "c0 C0 http://img/c0.png http://store/C0 -\n" +
            "c1 C1 http://img/c1.png http://store/C1 - 2\n";
        using (new ListServer("/icon/txt/list_ios.txt", list))
        {
            Run("load Title", "wait 0.1");
        }

        Assert.Equal(new[] { "C0", "C1", null, null }, Names());
        Assert.Null(GameObject.Find("Icon2"));
    }

    [Fact]
    public void UnreachableListShowsTheBuiltInIconsWithTheirStoreLinks()
    {
        // With the origin on this port, the title is expected to fall back to the built-in icons,
        // names and links.
        Environment.SetEnvironmentVariable("STUB_WEB_ORIGIN", "http://127.0.0.1:1");
        Run("load Title", "wait 0.1");

        Assert.Equal("local1", Get<RawImage>("Icon0").texture.name);
        Assert.Equal("local4", Get<RawImage>("Icon3").texture.name);
        Assert.Equal("七変化", Get<Text>("IconName3").text);
        // The built-in links follow the platform: iOS for slot 0 here, and Android for slot 3
        // after reloading.
        Assert.Contains("open: https://itunes.apple.com/app/apple-store/idAPP_STORE_ID_1?pt=PROVIDER_TOKEN&ct=ic&mt=8\n", Run("send TitleCamera BtnIcon 0"));

        Application.platform = RuntimePlatform.Android;
        Run("load Title", "wait 0.1");
        Assert.Contains("open: https://play.google.com/store/apps/details?id=com.example.transform\n", Run("send TitleCamera BtnIcon 3"));
    }

    [Fact]
    public void IconTapOpensThatSlotsStore()
    {
        using (new ListServer("/icon/txt/list_ios.txt", _LIST))
        {
            Run("load Title", "wait 0.1");
        }

        // The tap logs the slot index before opening. Slot 2's link ends in its app name only
        // because each test list builds the link from the name.
        Assert.Equal("BtnIcon : 0\nopen: http://store/App0\n", Run("send TitleCamera BtnIcon 0"));
        Assert.Contains("open: http://store/" + Names()[2] + "\n", Run("send TitleCamera BtnIcon 2"));
    }

    private static string[] Names()
    {
        // The labels are read in slot order, so an unfilled slot gives null.
        return Get<TitleLayer>("TitleCamera")._iconNameList.Select(text => text.text).ToArray();
    }

    /// <summary>
    /// Serves the list and every image but gone.png on 127.0.0.1, and points the game at it.
    /// </summary>
    private sealed class ListServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _listPath;
        private readonly byte[] _list;

        public ListServer(string listPath, string list)
        {
            // Binding port 0 lets the system pick a free port, and it is released so that
            // HttpListener can take the same port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            string origin = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            _listPath = listPath;
            _list = Encoding.UTF8.GetBytes(list);
            _listener.Prefixes.Add(origin);
            _listener.Start();
            Environment.SetEnvironmentVariable("STUB_WEB_ORIGIN", origin);
            // Serving runs in the background, and the constructor returns as soon as the listener
            // is started.
            Task.Run(Serve);
        }

        private async Task Serve()
        {
            // Dispose closes the listener, which ends this loop either through IsListening or by
            // making the pending wait throw inside this task.
            while (_listener.IsListening)
            {
                HttpListenerContext context = await _listener.GetContextAsync();
                string path = context.Request.Url.AbsolutePath;
                // && binds tighter than ||, so the list path is always served, and any other path
                // must end in .png but not gone.png.
                if (path == _listPath || path.EndsWith(".png") && !path.EndsWith("gone.png"))
                {
                    // Every served image gets the same fixed four-byte body.
                    byte[] body = path == _listPath ? _list : new byte[] { 0x89, 0x50, 0x4E, 0x47 };
                    await context.Response.OutputStream.WriteAsync(body);
                }
                else
                {
                    // The 404 for gone.png is what keeps App4's slot hidden.
                    context.Response.StatusCode = 404;
                }
                context.Response.Close();
            }
        }

        public void Dispose()
        {
            // The origin variable is left set here; the next test's constructor clears it.
            _listener.Close();
        }
    }
}
