// Stand-in for WebView2's WinForms control: starts Debian's Chromium headless for its page and
// ends it when disposed. It draws no page.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json.Linq;

namespace Microsoft.Web.WebView2.WinForms
{
    /// <summary>
    /// Starts headless Chromium, reads its DevTools port from the profile folder and connects to
    /// its page; the WinForms WebView2 takes a CoreWebView2Environment here, not a folder, and
    /// renders the page.
    /// </summary>
    public class WebView2 : Control
    {
        Process chromium;

        public CoreWebView2 CoreWebView2 { get; private set; }

        public async Task EnsureCoreWebView2Async(string userDataFolder)
        {
            Directory.CreateDirectory(userDataFolder);
            string portFile = Path.Combine(userDataFolder, "DevToolsActivePort");
            File.Delete(portFile);
            var start = new ProcessStartInfo("chromium", "--headless --no-sandbox --disable-gpu --disable-quic --no-first-run --disable-background-networking"
                + $" --disable-component-update --disable-sync --remote-debugging-port=0 \"--user-data-dir={userDataFolder}\" about:blank")
            { UseShellExecute = false, RedirectStandardError = true };
            chromium = Process.Start(start);
            chromium.BeginErrorReadLine();
            for (int i = 0; i < 300 && !File.Exists(portFile) && !IsDisposed; i++)
                await Task.Delay(100);
            if (IsDisposed)
            {
                Dispose();
                throw new ObjectDisposedException(nameof(WebView2));
            }
            string port = File.ReadAllLines(portFile)[0];
            using (var http = new HttpClient())
            {
                var targets = JArray.Parse(await http.GetStringAsync($"http://127.0.0.1:{port}/json/list"));
                var page = targets.First(t => (string)t["type"] == "page");
                var core = new CoreWebView2();
                await core.ConnectAsync(new Uri((string)page["webSocketDebuggerUrl"]));
                CoreWebView2 = core;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (chromium != null && !chromium.HasExited)
            {
                chromium.Kill();
                chromium.WaitForExit(5000);
            }
            base.Dispose(disposing);
        }
    }
}
