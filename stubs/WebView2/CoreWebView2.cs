// Stand-in for WebView2's core (WebView2 needs Windows' Edge runtime): one page of Debian's
// Chromium, driven over the DevTools protocol through a web socket.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Microsoft.Web.WebView2.Core
{
    /// <summary>
    /// Drives one Chromium page over the DevTools protocol through a web socket, pairing each reply
    /// with its call by id. WebView2's own class offers CallDevToolsProtocolMethodAsync with JSON
    /// strings rather than CallAsync with JObject, and GetDevToolsProtocolEventReceiver rather than
    /// one ProtocolEvent.
    /// </summary>
    public class CoreWebView2
    {
        readonly ClientWebSocket socket = new ClientWebSocket();
        readonly ConcurrentDictionary<int, TaskCompletionSource<JObject>> pending = new ConcurrentDictionary<int, TaskCompletionSource<JObject>>();
        readonly SemaphoreSlim sendLock = new SemaphoreSlim(1);
        int lastId;

        /// <summary>Each protocol event of the page, raised on the receiving thread.</summary>
        public event Action<string, JObject> ProtocolEvent;

        internal async Task ConnectAsync(Uri webSocketUrl)
        {
            await socket.ConnectAsync(webSocketUrl, CancellationToken.None);
            _ = Task.Run(ReceiveAsync);
        }

        public async Task<JObject> CallAsync(string method, object parameters = null)
        {
            int id = Interlocked.Increment(ref lastId);
            var answer = new TaskCompletionSource<JObject>(TaskCreationOptions.RunContinuationsAsynchronously);
            pending[id] = answer;
            var bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { id, method, @params = parameters ?? new object() }));
            await sendLock.WaitAsync();
            try
            {
                await socket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None);
            }
            catch
            {
                pending.TryRemove(id, out _);
                throw;
            }
            finally
            {
                sendLock.Release();
            }
            var message = await answer.Task;
            if (message["error"] != null)
                throw new InvalidOperationException(method + ": " + message["error"]["message"]);
            return (JObject)message["result"];
        }

        async Task ReceiveAsync()
        {
            var buffer = new byte[65536];
            var text = new MemoryStream();
            try
            {
                while (true)
                {
                    var received = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    if (received.MessageType == WebSocketMessageType.Close)
                        break;
                    text.Write(buffer, 0, received.Count);
                    if (!received.EndOfMessage)
                        continue;
                    var message = JObject.Parse(Encoding.UTF8.GetString(text.ToArray()));
                    text.SetLength(0);
                    if (message["id"] != null && pending.TryRemove((int)message["id"], out var answer))
                        answer.SetResult(message);
                    else if (message["method"] != null)
                        ProtocolEvent?.Invoke((string)message["method"], (JObject)message["params"]);
                }
            }
            catch (Exception)
            {
            }
            foreach (var answer in pending.Values)
                answer.TrySetException(new ObjectDisposedException(nameof(CoreWebView2)));
        }

        public void Navigate(string uri)
        {
            _ = CallAsync("Page.navigate", new { url = uri });
        }
    }
}
