// Stand-in for the host's browser wrapper (Obsalin.Shared), over the WebView2 replacement.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json.Linq;
using WebView2.DevTools.Dom;

namespace Obsalin.Shared
{
    public class ObsalinBrowserConfig
    {
        public bool IsDefaultImageDetection { get; set; }
        public string SessionFolder { get; set; }
        public string OpeningUrl { get; set; }
        public bool AutoInitBrowser { get; set; }
        public bool AutoInitDriver { get; set; }
        public bool AutoOpenDevTools { get; set; }
        public bool IsAllowImages { get; set; }
        public bool DeleteFolderBeforeStart { get; set; }
        public bool IsDebug { get; set; }
    }

    public class AxBrowser
    {
        readonly ObsalinBrowserConfig config;
        readonly SynchronizationContext ui = SynchronizationContext.Current ?? new SynchronizationContext();
        TaskCompletionSource<bool> loaded = new TaskCompletionSource<bool>();
        bool readyOnLoad;
        Uri source;

        public event EventHandler BrowserInitiated;
        public event EventHandler DriverInitiated;
        /// <summary>Raised once the page opened by <see cref="InitBrowser"/> or <see cref="Source"/> has loaded.</summary>
        public event EventHandler BrowserReady;
        /// <summary>Raised with the address of each image request blocked while images are not allowed.</summary>
        public event EventHandler<string> ResponseFiltered;

        public Microsoft.Web.WebView2.WinForms.WebView2 WebView { get; } = new Microsoft.Web.WebView2.WinForms.WebView2 { Dock = DockStyle.Fill };
        public CoreWebView2 CoreWebView2 => WebView.CoreWebView2;
        public WebView2DevToolsContext Driver { get; private set; }

        public AxBrowser(ObsalinBrowserConfig config)
        {
            this.config = config;
        }

        public Uri Source
        {
            get => source;
            set
            {
                source = value;
                readyOnLoad = true;
                CoreWebView2.Navigate(value.ToString());
            }
        }

        public async Task<bool> InitBrowser()
        {
            await WebView.EnsureCoreWebView2Async(config.SessionFolder.Replace('\\', Path.DirectorySeparatorChar));
            CoreWebView2.ProtocolEvent += OnProtocolEvent;
            await CoreWebView2.CallAsync("Page.enable");
            if (!config.IsAllowImages)
                await CoreWebView2.CallAsync("Fetch.enable", new { patterns = new[] { new { resourceType = "Image" } } });
            BrowserInitiated?.Invoke(this, EventArgs.Empty);
            Driver = new WebView2DevToolsContext(CoreWebView2);
            DriverInitiated?.Invoke(this, EventArgs.Empty);
            Source = new Uri(config.OpeningUrl);
            return true;
        }

        void OnProtocolEvent(string method, JObject args)
        {
            if (method == "Page.loadEventFired")
            {
                loaded.TrySetResult(true);
                if (readyOnLoad)
                {
                    readyOnLoad = false;
                    ui.Post(_ => BrowserReady?.Invoke(this, EventArgs.Empty), null);
                }
            }
            else if (method == "Fetch.requestPaused")
            {
                _ = CoreWebView2.CallAsync("Fetch.failRequest", new { requestId = (string)args["requestId"], errorReason = "BlockedByClient" });
                ui.Post(_ => ResponseFiltered?.Invoke(this, (string)args["request"]["url"]), null);
            }
        }

        /// <summary>Opens the address and waits until it has loaded or the timeout has passed.</summary>
        public async Task<bool> NavigateAndWaitAsync(string url, int timeoutMs)
        {
            loaded = new TaskCompletionSource<bool>();
            await CoreWebView2.CallAsync("Page.navigate", new { url });
            return await Task.WhenAny(loaded.Task, Task.Delay(timeoutMs)) == loaded.Task;
        }

        /// <summary>Runs the script in the page and gives its value (null with <paramref name="ignoreResult"/>).</summary>
        public async Task<object> EvaluateJavaScript(string script, bool ignoreResult = false)
        {
            var evaluated = await CoreWebView2.CallAsync("Runtime.evaluate", new { expression = script, returnByValue = true });
            return ignoreResult ? null : (evaluated["result"]["value"] as JValue)?.Value;
        }
    }
}
