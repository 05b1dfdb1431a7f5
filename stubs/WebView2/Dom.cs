// Stand-in for the WebView2.DevTools.Dom library: elements of the page, found by selector or
// XPath and read through the DevTools protocol.
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Web.WebView2.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace WebView2.DevTools.Dom
{
    /// <summary>
    /// Reads elements of the page through Runtime.evaluate and Runtime.callFunctionOn, each
    /// DomElement holding a remote object id; the XPath wait polls every 100 ms.
    /// </summary>
    public class WebView2DevToolsContext
    {
        readonly CoreWebView2 core;

        public WebView2DevToolsContext(CoreWebView2 core)
        {
            this.core = core;
        }

        /// <summary>The first node the XPath finds within the timeout (5 s unless given), else null.</summary>
        public async Task<DomElement> WaitForXPathAsync(string xpath, int? timeoutMs = null)
        {
            if (string.IsNullOrEmpty(xpath))
                return null;
            var end = DateTime.Now.AddMilliseconds(timeoutMs ?? 5000);
            while (true)
            {
                var found = await core.CallAsync("Runtime.evaluate", new { expression = $"document.evaluate({JsonConvert.SerializeObject(xpath)}, document, null, 9, null).singleNodeValue" });
                if (found["exceptionDetails"] != null)
                    return null;
                var element = DomElement.From(core, found["result"]);
                if (element != null || DateTime.Now >= end)
                    return element;
                await Task.Delay(100);
            }
        }
    }

    public class DomElement
    {
        readonly CoreWebView2 core;
        readonly string objectId;

        DomElement(CoreWebView2 core, string objectId)
        {
            this.core = core;
            this.objectId = objectId;
        }

        internal static DomElement From(CoreWebView2 core, JToken remoteObject)
        {
            return remoteObject?["objectId"] == null ? null : new DomElement(core, (string)remoteObject["objectId"]);
        }

        async Task<JToken> CallAsync(string function, bool byValue, object[] args)
        {
            var called = await core.CallAsync("Runtime.callFunctionOn", new
            {
                functionDeclaration = function,
                objectId,
                arguments = args.Select(a => a is DomElement element ? (object)new { element.objectId } : new { value = a }),
                returnByValue = byValue,
                awaitPromise = true
            });
            if (called["exceptionDetails"] != null)
                throw new InvalidOperationException((string)called["exceptionDetails"]["text"]);
            return called["result"];
        }

        public async Task<DomElement> QuerySelectorAsync(string selector)
        {
            return From(core, await CallAsync("function(s) { return this.querySelector(s); }", false, new object[] { selector }));
        }

        public Task<string> GetAttributeAsync(string name)
        {
            return EvaluateFunctionAsync<string>("function(n) { return this.getAttribute(n); }", name);
        }

        public Task<string> InnerTextAsync()
        {
            return EvaluateFunctionAsync<string>("function() { return this.innerText; }");
        }

        public Task<string> GetInnerTextAsync()
        {
            return InnerTextAsync();
        }

        public async Task<T> EvaluateFunctionAsync<T>(string function, params object[] args)
        {
            var value = (await CallAsync(function, true, args))["value"];
            return value == null ? default : value.ToObject<T>();
        }
    }

    public static class CoreWebView2Extensions
    {
        public static async Task<DomElement[]> QuerySelectorAllAsync(this CoreWebView2 core, string selector)
        {
            var list = await core.CallAsync("Runtime.evaluate", new { expression = $"Array.from(document.querySelectorAll({JsonConvert.SerializeObject(selector)}))" });
            var items = await core.CallAsync("Runtime.getProperties", new { objectId = (string)list["result"]["objectId"], ownProperties = true });
            return items["result"].Where(p => int.TryParse((string)p["name"], out _)).Select(p => DomElement.From(core, p["value"])).ToArray();
        }
    }
}
