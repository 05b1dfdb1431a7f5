/*
 * Drives the plug-in as a host would: it loads the plug-in into its template window, starts and
 * stops a run with its headless Chromium, zeroes the session counters and switches the language of
 * open forms. Each test loads the plug-in under its own id and closes its window on the UI thread
 * when done.
 */
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Sunny.UI;
using Xunit;

namespace Obsalin.Tests
{
    public class PluginTests
    {
        [Fact]
        public void HostLoadsPluginFormInsideTemplateWithLabelledControls()
        {
            var plugin = Ui.Load("load");
            Ui.Run(() =>
            {
                string name = plugin.Name();
                Assert.StartsWith("TEST", name);
                Assert.EndsWith("load", name);
                // The name is TEST, then one separator character, then the id: 4 + 4 + 1 = 9.
                Assert.Equal("TEST".Length + "load".Length + 1, name.Length);
                Assert.Same(plugin.PluginForm(), plugin.FrmPlugin.Parent);
                Assert.Equal("Start", Ui.Field<Button>(plugin.FrmPlugin, "BtnProses").Text);
                Assert.Equal("Other options", Ui.Field<Button>(plugin.FrmPlugin, "BtnOtherOptions").Text);
                Assert.Equal("Limit results", Ui.Field<Label>(plugin.FrmPlugin, "LblLimitResults").Text);
                Assert.Equal("Logs", Ui.Field<TabPage>(plugin.FrmPlugin, "TabLogs").Text);
                plugin.PluginForm().Close();
            });
        }

        [Fact]
        public void StopEndsTheRunAndItsChromium()
        {
            using (var site = new Site())
            {
                var plugin = Ui.Load("stop", site.Url);
                var form = plugin.FrmPlugin;
                Ui.Run(() => plugin.Start());
                // Waits up to 60 s for the browser core, then looks for the Chromium whose profile
                // is named for this plug-in.
                Assert.True(Ui.WaitFor(() => form.Browser?.CoreWebView2 != null));
                Assert.True(ChromiumCount("TEST.stop") > 0);
                Ui.Run(() => plugin.Stop());
                // Stop must clear both flags before Run returns, while Chromium gets up to 10 s to
                // exit.
                Assert.False(form.Working);
                Assert.False(form.Session.IsProcessing);
                Assert.True(Ui.WaitFor(() => ChromiumCount("TEST.stop") == 0, 10));
                Ui.Run(() => plugin.PluginForm().Close());
            }
        }

        static int ChromiumCount(string profile)
        {
            // pgrep -f matches whole command lines, here one with a --user-data-dir under
            // Sessions/TEST.stop, and prints one process id per line.
            var pgrep = Process.Start(new ProcessStartInfo("pgrep", $"-f user-data-dir=.*Sessions/{profile}") { UseShellExecute = false, RedirectStandardOutput = true });
            string found = pgrep.StandardOutput.ReadToEnd();
            pgrep.WaitForExit();
            // The trailing newline leaves an empty entry, which is not counted, so no match gives
            // 0.
            return found.Split('\n').Count(line => line != "");
        }

        [Fact]
        public void ResetCountZeroesTheSessionCounters()
        {
            var plugin = Ui.Load("reset");
            var session = plugin.FrmPlugin.Session;
            session.JmlInsert = 3;
            session.JmlUpdate = 2;
            session.JmlIgnored = 1;
            plugin.ResetCount();
            Assert.Equal(new[] { 0, 0, 0 }, new[] { session.JmlInsert, session.JmlUpdate, session.JmlIgnored });
            Ui.Run(() => plugin.PluginForm().Close());
        }

        [Fact]
        public void HostSwitchesLanguageOfBothForms()
        {
            var plugin = Ui.Load("translate");
            var options = OptionsTests.Open(plugin);
            var english = BaseConfig<TranslationText>.Current;
            // Current is static and shared by every form, so the English text is restored in
            // finally even when an assertion fails.
            BaseConfig<TranslationText>.Current = new TranslationText { Start = "Mulai", Options = "Opsi" };
            try
            {
                Ui.Run(() =>
                {
                    // TranslateForm is called through dynamic on each registered form that is
                    // still alive; disposed forms are skipped.
                    foreach (dynamic form in App.TranslateForms.Where(f => !f.IsDisposed))
                        form.TranslateForm();
                    Assert.Equal("Mulai", Ui.Field<Button>(plugin.FrmPlugin, "BtnProses").Text);
                    Assert.Equal("Opsi", options.Text);
                    options.Close();
                    plugin.PluginForm().Close();
                });
            }
            finally
            {
                BaseConfig<TranslationText>.Current = english;
            }
        }
    }
}
