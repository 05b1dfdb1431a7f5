/*
 * Checks one complete run of the plug-in against the local Site, and runs that stop at a result
 * limit. FullRun is an xUnit class fixture, so its run happens once and both fact tests read it.
 * It turns on debug logging, sets the detail intervals to 0 and waits up to 120 s for Process
 * completed. The limit theory starts its own runs and reads the session file they save.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Obsalin.Components;
using Xunit;

namespace Obsalin.Tests
{
    /// <summary>One whole run of the plug-in against the local site, as the example starts it.</summary>
    public sealed class FullRun : IDisposable
    {
        public readonly Site Site = new Site();
        public readonly AppPlugin Plugin;
        public readonly ResultView Result;
        public readonly LogView Log;
        /// <summary>
        /// False when the run timed out; each test asserts it first.
        /// </summary>
        public readonly bool Finished;

        public FullRun()
        {
            Plugin = Ui.Load("full", Site.Url);
            var form = Plugin.FrmPlugin;
            Result = Ui.Field<ResultView>(form, "Result");
            Log = Ui.Field<LogView>(form, "Log");
            Ui.Run(() =>
            {
                Ui.Field<CheckBox>(form, "IsDebug").Checked = true;
                form.Session.Cfg.IntervalDetailMin = 0;
                form.Session.Cfg.IntervalDetailMax = 0;
                Plugin.Start();
            });
            Finished = Ui.WaitFor(() => Log.Datas.Any(l => l.Message == "Process completed"), 120);
        }

        public void Dispose()
        {
            Ui.Run(() => Plugin.PluginForm().Close());
            Site.Dispose();
        }
    }

    public class ScrapeTests : IClassFixture<FullRun>
    {
        readonly FullRun run;

        public ScrapeTests(FullRun run)
        {
            this.run = run;
        }

        [Fact]
        public void ListPagesAndCardsBecomeResultRowsAndTargets()
        {
            Assert.True(run.Finished);
            Ui.Run(() =>
            {
                // Each row becomes its sub-item texts joined by |, so a company row contains text
                // such as company/1|Alpha.
                var rows = run.Result.Items.Cast<ListViewItem>().Select(i => string.Join("|", i.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text))).ToList();
                var names = new[] { "Alpha", "Beta", "Gamma", "Delta", "Epsilon" };
                // Delta is both a list entry and a card linking company/4, yet each company must
                // give exactly one row.
                for (int n = 1; n <= 5; n++)
                    Assert.Single(rows, r => r.Contains($"company/{n}|{names[n - 1]}"));
                var card = Assert.Single(rows, r => r.Contains("card/1|Card One"));
                Assert.Contains("021-555-01", card);
                Assert.Contains("one@example.com", card);
                // Five companies plus Card One and Card Two.
                Assert.Equal(7, rows.Count);
            });
            // Every page embeds /logo.png, yet the site never receives that request, while a log
            // message ends with it.
            Assert.DoesNotContain("/logo.png", run.Site.Requests);
            Assert.Contains(run.Log.Datas, l => l.Message.EndsWith("/logo.png"));
        }

        [Fact]
        public void DetailStageVisitsEveryTargetThenCompletes()
        {
            Assert.True(run.Finished);
            for (int n = 1; n <= 5; n++)
                Assert.Contains($"/company/{n}", run.Site.Requests);
            Ui.Run(() =>
            {
                var form = run.Plugin.FrmPlugin;
                // The maximum equals the five company targets.
                Assert.Equal(5, Ui.Field<ProgressBar>(form, "Progres").Maximum);
                // Entries after NextPage, leaving out Filtered ones, must number two per target
                // plus Process completed: 2 × 5 + 1 = 11. Without NextPage, FindIndex gives -1 and
                // the whole log is counted.
                int nextPage = run.Log.Datas.FindIndex(l => l.Message == "NextPage");
                var detail = run.Log.Datas.Skip(nextPage + 1).Where(l => l.Category != "Filtered").ToList();
                Assert.Equal(2 * 5 + 1, detail.Count);
                Assert.Equal("Process completed", detail.Last().Message);
                Assert.Empty(form.Session.Targets);
                Assert.False(form.Working);
                Assert.Equal("Start", Ui.Field<Button>(form, "BtnProses").Text);
            });
        }

        /// <summary>
        /// Limit 1 stops with Alpha as the only target. Limit 6 passes Alpha to Epsilon, which
        /// makes five targets, and stops at Card One, the sixth result.
        /// </summary>
        [Theory]
        [InlineData(1, 1)] // reached on the first list page
        [InlineData(6, 5)] // reached among the cards
        public void LimitStopsAtTheLimitAndTheSessionIsSaved(int limit, int targets)
        {
            using (var site = new Site())
            {
                var plugin = Ui.Load("limit" + limit, site.Url);
                var form = plugin.FrmPlugin;
                Ui.Run(() =>
                {
                    Ui.Field<TextBox>(form, "LimitResults").Text = limit.ToString();
                    plugin.Start();
                });
                string file = null;
                // Waits up to 60 s until the saved session lists the expected targets and the view
                // holds at least limit rows; the lambda keeps the file path for the reads below.
                Assert.True(Ui.WaitFor(() => File.Exists(file = Directory.GetDirectories(App.PathSessions, $"TEST*limit{limit}*").Single() + "/session.json")
                    && JObject.Parse(File.ReadAllText(file))["Targets"].Count() == targets && Ui.Field<ResultView>(form, "Result").Items.Count >= limit, 60));
                // The pause gives the run time to add rows past the limit, so the count below
                // shows that it stopped.
                Thread.Sleep(3000);
                Ui.Run(() =>
                {
                    Assert.Equal(limit, Ui.Field<ResultView>(form, "Result").Items.Count);
                    plugin.PluginForm().Close();
                });
                var session = JObject.Parse(File.ReadAllText(file));
                // Targets keep their list order, and the first saved log entry must be Browser
                // initiated.
                Assert.Equal(new[] { "Alpha", "Beta", "Gamma", "Delta", "Epsilon" }.Take(targets), session["Targets"].Select(t => (string)t["Name"]));
                Assert.Equal(JTokenType.Array, session["Results"].Type);
                Assert.Equal("Browser initiated", (string)session["Logs"][0]["Message"]);
            }
        }
    }
}
