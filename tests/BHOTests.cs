using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Json;
using System.Threading;
using IEHost;
using Microsoft.Win32;
using mshtml;
using SHDocVw;
using Xunit;

namespace JalriRex.Tests
{
    /// <summary>
    /// The real add-on in the stand-in window, with a cache folder of its own for each test.
    /// </summary>
    public class BHOTests : IDisposable
    {
        private const string ShopPage = "https://www.shop.example/produkt?id=1";

        private readonly string config = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly string cache;
        private readonly DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(SiteList));
        private readonly Window window = new Window();
        private readonly BHO bho = new BHO();

        public BHOTests()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", config);
            cache = Path.Combine(config, "JalriRexBHO", "anbieter.json");
        }

        public void Dispose()
        {
            if (Directory.Exists(config)) Directory.Delete(config, true);
        }

        [Fact]
        public void RegisteringWritesTheKeyAndOpensTheWelcomePage_UnregisteringUndoesIt()
        {
            var key = @"Software\Microsoft\Windows\CurrentVersion\Explorer\Browser Helper Objects\" + typeof(BHO).GUID.ToString("B");
            AssertOpens("https://www.shopbonus.example/vergleich/?info=heruntergeladen", () => BHO.RegisterBHO(typeof(BHO)));
            using (var ours = Registry.LocalMachine.OpenSubKey(key))
                Assert.Equal(1, ours.GetValue("NoExplorer"));

            AssertOpens("https://www.shopbonus.example/vergleich/?info=auf.wiedersehen", () => BHO.UnregisterBHO(typeof(BHO)));
            Assert.Null(Registry.LocalMachine.OpenSubKey(key));
            BHO.UnregisterBHO(typeof(BHO));
        }

        [Fact]
        public void AListedShopPageGetsTheOverlayFirstInBodyAndTheListenerInHead()
        {
            bho.SetSite(window);
            var page = window.Navigate(ShopPage);

            var iframe = (string)((Element)page.body).Children[0];
            Assert.StartsWith("<iframe id=\"jalrirex_iframe\"", iframe);
            Assert.Contains("?host=www.shop.example\"", iframe);
            var script = (Element)((Element)page.Html.Children[0]).Children.Single();
            Assert.Equal("script", script.Tag);
            Assert.Equal("text/javascript", script.type);
            Assert.Contains("if (e.origin === 'https://addon.shopbonus.example' && iFrame) document.body.removeChild(iFrame)", script.text);
        }

        [Theory]
        [InlineData("another frame", ShopPage)]
        [InlineData(null, "about:blank")]
        [InlineData(null, "")]
        [InlineData(null, "https://www.unlisted.example/")]
        public void OtherPagesStayUntouched(string frame, string url)
        {
            bho.SetSite(window);
            Assert.True(Untouched(window.Navigate(url, frame)));
        }

        [Fact]
        public void SetSiteNullUnhooksTheWindow()
        {
            bho.SetSite(window);
            bho.SetSite(null);
            Assert.Null(typeof(Window).GetField(nameof(Window.DocumentComplete), BindingFlags.NonPublic | BindingFlags.Instance).GetValue(window));
            Assert.True(Untouched(window.Navigate(ShopPage)));
        }

        [Fact]
        public void GetSiteReturnsTheWindowAndThrowsForAnInterfaceItLacks()
        {
            bho.SetSite(window);
            var iid = typeof(InternetExplorer).GUID;
            bho.GetSite(ref iid, out var site);
            Assert.Same(window, site);

            iid = typeof(IHTMLElement).GUID;
            Assert.ThrowsAny<Exception>(() => bho.GetSite(ref iid, out site));
        }

        [Fact]
        public void AnUnexpiredCacheIsUsedWithoutADownload()
        {
            WriteCache(DateTimeOffset.Now.AddHours(1));
            var cached = File.ReadAllText(cache);
            bho.SetSite(window);

            Assert.False(Untouched(window.Navigate("https://cached.example/")));
            Assert.Equal(cached, File.ReadAllText(cache));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void AMissingOrExpiredCacheIsDownloadedAndSavedForADay(bool expired)
        {
            if (expired) WriteCache(DateTimeOffset.Now.AddMinutes(-1));
            bho.SetSite(window);

            SiteList saved;
            using (var fs = File.OpenRead(cache))
                saved = (SiteList)serializer.ReadObject(fs);
            Assert.Equal(new[] { "shop.example", "laden.example" }, saved.Sites);
            Assert.InRange(saved.ExpiresOn.Value, DateTimeOffset.Now.AddHours(23.9), DateTimeOffset.Now.AddHours(24));
            Assert.False(Untouched(window.Navigate(ShopPage)));
        }

        private static bool Untouched(Page page) => page.ToString() == new Page().ToString();

        private void WriteCache(DateTimeOffset expiresOn)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(cache));
            using (var fs = File.Create(cache))
                serializer.WriteObject(fs, new SiteList { Sites = new[] { "cached.example" }, ExpiresOn = expiresOn });
        }

        /// <summary>Runs the action and waits for the stand-in browser to log the URL it opens.</summary>
        private static void AssertOpens(string url, Action action)
        {
            var log = Environment.GetEnvironmentVariable("BROWSER_LOG");
            var before = File.Exists(log) ? File.ReadAllLines(log).Length : 0;
            action();
            for (var i = 0; i < 100 && (!File.Exists(log) || File.ReadAllLines(log).Length == before); i++)
                Thread.Sleep(50);
            Assert.Equal(url, File.ReadLines(log).Skip(before).FirstOrDefault());
        }
    }
}
