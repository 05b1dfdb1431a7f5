/*
 * Test helpers. Ui runs every window on one background STA thread with its own message loop, and
 * lets tests invoke work there, poll conditions, read private fields and load the plug-in. Site
 * serves a small HTML directory on a free loopback port and records each requested path. Parallel
 * test runs are turned off for the assembly, so tests never overlap on that thread or on the
 * static state they change.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Obsalin;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Obsalin.Tests
{
    /// <summary>One thread that runs every window of the tests, as the host's UI thread does.</summary>
    public static class Ui
    {
        /// <summary>
        /// Created on first use of Ui; Invoke on this control runs delegates on the thread that
        /// created its handle.
        /// </summary>
        static readonly Control Marshal = Start();

        static Control Start()
        {
            Control control = null;
            var ready = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                control = new Control();
                // The handle must exist on this thread before any Invoke; ready is set only
                // afterwards, so Start never returns a control without one.
                control.CreateControl();
                ready.Set();
                // A message loop with no main form runs for the life of the process; as a
                // background thread it does not keep the test run alive.
                Application.Run();
            }) { IsBackground = true };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.Wait();
            return control;
        }

        /// <summary>
        /// Invoke blocks until the delegate ends and rethrows its exception here, so assertions
        /// inside Run fail the test.
        /// </summary>
        public static T Run<T>(Func<T> action) => (T)Marshal.Invoke(action);

        public static void Run(Action action) => Marshal.Invoke(action);

        /// <summary>Waits until the condition, read on the UI thread, holds; false on time-out.</summary>
        public static bool WaitFor(Func<bool> condition, int seconds = 60)
        {
            var clock = Stopwatch.StartNew();
            while (clock.Elapsed.TotalSeconds < seconds)
            {
                // Checked on the UI thread at once and then every 200 ms; with 0 seconds the
                // condition is never read.
                if (Run(condition)) return true;
                Thread.Sleep(200);
            }
            return false;
        }

        /// <summary>A control or field of a form, by its name.</summary>
        public static T Field<T>(object owner, string name)
        {
            // Private fields of base classes are not found. An unknown name throws
            // NullReferenceException, and a wrong T throws InvalidCastException.
            return (T)owner.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        /// <summary>Loads the plug-in as the example does and shows its window.</summary>
        public static AppPlugin Load(string id, string urlUtama = null)
        {
            return Run(() =>
            {
                var plugin = new AppPlugin(new Account { Code = "TEST", Id = id }, new FrmMenu());
                if (urlUtama != null) plugin.FrmPlugin.UrlUtama = urlUtama;
                plugin.PluginForm().Show();
                return plugin;
            });
        }
    }

    /// <summary>A small business directory served on 127.0.0.1: two list pages (the first shorter than the window), cards and a page per company.</summary>
    public sealed class Site : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public readonly string Url;
        public readonly List<string> Requests = new List<string>();

        public Site()
        {
            // Port 0 lets the system pick a free port, which is released at once so that
            // HttpListener can take it.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = $"http://127.0.0.1:{port}/";
            listener.Prefixes.Add(Url);
            listener.Start();
            // No thread of its own: Mono can crash at unload aborting a thread that waits in GetContext.
            listener.BeginGetContext(Serve, null);
        }

        string Company(int n, string name) => $"<li><a class='company-name e2e-company-title' href='{Url}company/{n}'>{name}</a></li>";

        string Card(string url, string name, string phone, string email) =>
            $"<div class='list_detail_card'><a href='{url}'>open</a><img alt='{name}' src='/logo.png'><h3>{name}</h3>"
            + $"<div class='col-default direktoribisnid-list'><p class='call-info-wrap'>{phone}</p><p class='text-lowercase'>{email}</p></div><a class='more_link' href='{url}'>more</a></div>";

        string Page(string path)
        {
            const string tall = "<div style='height:1500px'></div>";
            // The search page lists companies 1 to 3 and links to page2; page2 has no next link.
            if (path == "/np_editjenis.php")
                return $"<ul id='search-results'>{Company(1, "Alpha")}{Company(2, "Beta")}{Company(3, "Gamma")}</ul>"
                    + $"<ul><li class='pagination_next--resultsPageButton'><a href='{Url}page2'>Next</a></li></ul>";
            if (path == "/page2")
                return $"<ul id='search-results'>{Company(4, "Delta")}{Company(5, "Epsilon")}</ul>"
                    + Card($"{Url}card/1", "Card One", "021-555-01", "one@example.com")
                    + Card($"{Url}company/4", "Delta", "021-555-04", "delta@example.com")
                    + Card($"{Url}card/2", "Card Two", "021-555-02", "two@example.com") + tall;
            // Any other path, such as /company/3, gets a heading page.
            return $"<h1>Company {path}</h1>";
        }

        void Serve(IAsyncResult result)
        {
            try
            {
                var context = listener.EndGetContext(result);
                // Re-armed before this response is written, so the next request is accepted
                // meanwhile. Once Dispose closes the listener, EndGetContext throws and the catch
                // ends the chain.
                listener.BeginGetContext(Serve, null);
                string path = context.Request.Url.AbsolutePath;
                // Callbacks can run on several pool threads at once.
                lock (Requests) Requests.Add(path);
                var body = Encoding.UTF8.GetBytes($"<!DOCTYPE html><html><body><img src='/logo.png'>{Page(path)}</body></html>");
                context.Response.ContentType = "text/html";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
            }
        }

        public void Dispose() => listener.Close();
    }
}
