using Microsoft.Win32;
using mshtml;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Cache;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Json;
using SHDocVw;

namespace JalriRex
{
    [Guid("C42D40F0-BEBF-418D-8EA1-18D99AC2AB17"), ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    public partial class BHO : IObjectWithSite
    {
        private const string BHORegistryKey =
            @"Software\Microsoft\Windows\CurrentVersion\Explorer\Browser Helper Objects";

        private const string IFrameTemplate =
            @"<iframe id=""jalrirex_iframe"" style=""position:fixed;top:12px;right:12px;z-index:9999999999;width:250px;height:300px;border:0;background:transparent;"" src=""https://addon.shopbonus.example/addon.cgi?host=DOMAIN"" allowtransparency=""true"" scrolling=""no""></iframe>";

        private const string Javascript = "text/javascript";

        /// <summary>
        /// A message from the overlay's origin removes the iframe, if it is still there.
        /// </summary>
        private const string MessageEventFunction =
            "window.addEventListener('message', function (e) {" +
            "var iFrame = document.getElementById('jalrirex_iframe');" +
            "if (e.origin === 'https://addon.shopbonus.example' && iFrame) document.body.removeChild(iFrame);" +
            "});";

        private InternetExplorer internetExplorer;

        private SiteList siteList;

        #region IObjectWithSite members

        public void SetSite(object site)
        {
            if (site != null)
            {
                internetExplorer = (InternetExplorer)site;
                LoadSiteList();
                internetExplorer.DocumentComplete += OnDocumentComplete;
            }
            else
            {
                internetExplorer.DocumentComplete -= OnDocumentComplete;
                internetExplorer = null;
            }
        }

        public void GetSite(ref Guid guid, out object ppvSite)
        {
            // Each IUnknown pointer taken here is released once it is no longer needed.
            var punk = Marshal.GetIUnknownForObject(internetExplorer);
            var hr = Marshal.QueryInterface(punk, ref guid, out var intPtr);
            Marshal.Release(punk);
            Marshal.ThrowExceptionForHR(hr);
            ppvSite = Marshal.GetObjectForIUnknown(intPtr);
            Marshal.Release(intPtr);
        }

        #endregion

        #region private members

        private SiteList RetrieveList()
        {
            var path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) +
                       @"\JalriRexBHO\anbieter.json";

            var serializer = new DataContractJsonSerializer(typeof(SiteList));

            // Check if user already downloaded it and is still valid
            try
            {
                using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                {
                    var local_list = (SiteList)serializer.ReadObject(fs);
                    // A null expiry counts as expired, so a cache without one is always refreshed.
                    if (local_list.ExpiresOn != null && DateTimeOffset.Now < local_list.ExpiresOn)
                    {
                        return local_list;
                    }
                }
            }
            catch
            {
                // not existing or exceptions...
            }

            // Download JSON and save it as a file
            var webRequest = (HttpWebRequest)WebRequest.Create("https://addon.shopbonus.example/anbieter.json");
            // Network or HTTP failures are not caught here and propagate to the caller.
            using (var response = webRequest.GetResponse())
            {
                using (var responseStream = response.GetResponseStream())
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    // FileMode.Create truncates the old cache before the download is parsed, so a
                    // failed parse leaves an empty file behind.
                    using (FileStream fs = new FileStream(path, FileMode.Create))
                    {
                        var list = (SiteList)serializer.ReadObject(responseStream);
                        // The expiry is stamped locally when saving, 24 hours from now, so a list
                        // fetched at 09:00 is reused until 09:00 the next day.
                        list.ExpiresOn = DateTimeOffset.Now.AddHours(24);
                        serializer.WriteObject(fs, list);
                        return list;
                    }
                }
            }
        }

        private SiteList LoadSiteList()
        {
            return siteList = RetrieveList();
        }

        private void OnDocumentComplete(object pDisp, ref object URL)
        {
            // DocumentComplete events from other frames have to be ignored
            if (!ReferenceEquals(pDisp, internetExplorer))
            {
                return;
            }

            // when url is empty, there's nothing we should do
            var url = URL.ToString();
            // These pseudo-pages carry no host, and the Uri constructor below would fail on an
            // empty string.
            if (String.IsNullOrWhiteSpace(url) || url == "about:blank" || url == "about:Tabs") return;
            var urlobj = new Uri(url);
            if (!siteList.Sites.Any(u => urlobj.Host == u || urlobj.Host.EndsWith("." + u))) return;

            // insert the iframe
            var document = (HTMLDocument)internetExplorer.Document;
            // The host is spliced into the iframe query string, so the overlay page knows which
            // shop it is on.
            var iframe = IFrameTemplate.Replace("DOMAIN", urlobj.Host);
            // "afterBegin" makes the iframe the first child of body; fixed positioning keeps it in
            // the top-right corner.
            document.body.insertAdjacentHTML("afterBegin", iframe);

            // Add a message listener that removes the iframe again
            var head = (HTMLHeadElement)((IHTMLElementCollection)document.all.tags("head")).item(null, 0);
            var script = (IHTMLScriptElement)document.createElement("script");
            script.type = Javascript;
            script.text = MessageEventFunction;
            head.appendChild((IHTMLDOMNode)script);
        }

        #endregion

        #region registration

        [ComRegisterFunction]
        public static void RegisterBHO(Type type)
        {
            // Writing under HKEY_LOCAL_MACHINE needs administrative rights during COM
            // registration.
            using (var registryKey = Registry.LocalMachine.OpenSubKey(BHORegistryKey, true) ??
                                     Registry.LocalMachine.CreateSubKey(BHORegistryKey))
            {
                var key = type.GUID.ToString("B");
                using (var ourKey = registryKey.OpenSubKey(key, true) ?? registryKey.CreateSubKey(key))
                    ourKey.SetValue("NoExplorer", 1);
            }
			Process.Start("https://www.shopbonus.example/vergleich/?info=heruntergeladen");
		}

        [ComUnregisterFunction]
        public static void UnregisterBHO(Type type)
        {
            using (var registryKey = Registry.LocalMachine.OpenSubKey(BHORegistryKey, true))
            {
                var key = type.GUID.ToString("B");
                // The null check covers a missing parent key; false suppresses the error when the
                // subkey is already gone.
                registryKey?.DeleteSubKey(key, false);
            }
			Process.Start("https://www.shopbonus.example/vergleich/?info=auf.wiedersehen");
		}

        #endregion
    }
}
