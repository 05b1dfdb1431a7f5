/*
 * Drives a browser-based collection run for the directory form. Start copies the top panel's
 * inputs into Session, sets the working flags, starts the two-second save timer, disposes the old
 * WebView and calls BrowserInit and BrowserChallengeWait; BtnProses toggles between Start and
 * StopScrape. OnBrowserReady, while Working is true, awaits GetList and then calls
 * ScrollAndNextPage. SaveToCore adds each company as a session target unless its URL is already
 * listed, and SaveSession writes the session, with the result and log lists when asked, to
 * session.json in the account's folder. The page helpers map missing elements to null or empty
 * strings so lookups chain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Obsalin.Shared;
using Sunny.UI;
using WebView2.DevTools.Dom;

namespace Obsalin
{
    public partial class FrmDirektoribisnisId : FrmWithCallBack
    {
        public readonly Account Account;
        public readonly dynamic FrmMenu;
        public AppSession Session;
        public AxBrowser Browser;
        public WebView2DevToolsContext Driver;
        public bool Working;
        /// <summary>
        /// Field initializers run before the constructor body, so this name is already set when
        /// AppSession receives it.
        /// </summary>
        public string ToolName = "DirektoribisnisId";
        /// <summary>The site's base address; the environment variable URL_UTAMA points it elsewhere.</summary>
        public string UrlUtama = Environment.GetEnvironmentVariable("URL_UTAMA") ?? "https://direktoribisnis.id/";

        /// <summary>
        /// InitializeComponent must come first because later members read the designer's controls;
        /// a null account throws at account.Code.
        /// </summary>
        public FrmDirektoribisnisId(Account account, dynamic frmMenu)
        {
            InitializeComponent();
            Account = account;
            FrmMenu = frmMenu;
            Session = new AppSession(account.Code, ToolName, new AppSettings());
            App.TranslateForms.Add(this);
            TranslateForm();
        }

        /// <summary>The account's session folder: the browser's profile and the session file.</summary>
        private string SessionPath => $"{App.PathSessions}{Account.Code}{Module1.SERT("녷", 1565241690)}{Account.Id}{Module1.SERT("鵲", 2105318702)}";

        public void Start()
        {
            Session.Category = Category.Text;
            // An empty or non-numeric limit makes Convert.ToInt32 throw before Working is set; the
            // default "100" gives a target of 100.
            Session.TargetLimit = Convert.ToInt32(LimitResults.Text);
            Session.IsDebug = IsDebug.Checked;
            Session.IsLoadImage = IsLoadImages.Checked;
            Working = true;
            Session.IsProcessing = true;
            BtnProses.Text = BaseConfig<TranslationText>.Current.Stop;
            timerSaveSetting.Enabled = true;
            // The null-conditional skips this on the first run, when no browser exists yet.
            Browser?.WebView.Dispose();
            BrowserInit();
            BrowserChallengeWait();
        }

        /// <summary>
        /// Only the flags and button text change; the save timer keeps ticking, and any later ready
        /// event is dropped by OnBrowserReady's Working check.
        /// </summary>
        public void StopScrape()
        {
            Working = false;
            Session.IsProcessing = false;
            BtnProses.Text = BaseConfig<TranslationText>.Current.Start;
        }

        public void ResetCount()
        {
            Session.JmlInsert = 0;
            Session.JmlUpdate = 0;
            Session.JmlIgnored = 0;
        }

        /// <summary>
        /// Writes the session as JSON into its session folder; with <paramref name="withDataList"/> the
        /// result and log lists are handed to it first.
        /// </summary>
        public void SaveSession(bool withDataList)
        {
            // Passing false stops SetDataList from calling SaveSession again, which would write
            // the file twice.
            if (withDataList) SetDataList(false);
            Directory.CreateDirectory(SessionPath);
            // The file name is appended directly, so SessionPath must end with a separator for it
            // to land in the folder; WriteAllText replaces the whole file.
            File.WriteAllText(SessionPath + "session.json", JsonConvert.SerializeObject(Session, Formatting.Indented));
        }

        public Task SetDataList(bool save)
        {
            Session.SetData(Result.Datas, Log.Datas);
            if (save) SaveSession(false);
            return Task.CompletedTask;
        }

        private void OnBrowserInitiated(object sender, EventArgs e)
        {
            AddLog("Browser initiated");
        }

        private void OnDriverInitiated(object sender, EventArgs e)
        {
            Driver = Browser.Driver;
        }

        private async void OnBrowserReady(object sender, EventArgs e)
        {
            if (!Working) return;
            await GetList();
            ScrollAndNextPage();
        }

        private void OnResponseFiltered(object sender, string url)
        {
            // Reads the checkbox live, not Session.IsDebug, so toggling Debug mid-run applies at
            // once.
            if (IsDebug.Checked) AddLog(url, "Filtered");
        }

        private void BtnProses_Click(object sender, EventArgs e)
        {
            if (Working) StopScrape();
            else Start();
        }

        private void BtnOtherOptions_Click(object sender, EventArgs e)
        {
            new FrmDirektoribisnisIdSetting(Session).ShowDialog();
        }

        /// <summary>Adds the company as a target unless one with its URL is there; true when added.</summary>
        public Task<bool> SaveToCore(DirektoribisnisIdDomain dir)
        {
            // Plain == is ordinal and case-sensitive: "/a" and "/A" are both added, while two
            // companies with a null UrlCompany count as one.
            if (Session.Targets.Any(t => t.Url == dir.UrlCompany)) return Task.FromResult(false);
            Session.Targets.Add(new LeadTarget { Url = dir.UrlCompany, Name = dir.BussinessName });
            return Task.FromResult(true);
        }

        #region Page helpers
        public async Task<List<DomElement>> QuerySelectorAllAsync(string selector)
        {
            return (await Browser.CoreWebView2.QuerySelectorAllAsync(selector))?.ToList();
        }

        public async Task<DomElement> QuerySelectorAsync(string selector)
        {
            return (await QuerySelectorAllAsync(selector))?.FirstOrDefault();
        }

        public async Task<DomElement> QuerySelectorAsync(DomElement element, string selector)
        {
            // A null parent gives null instead of throwing, so chained lookups stop quietly at the
            // first missing element.
            return element is null ? null : await element.QuerySelectorAsync(selector);
        }

        public async Task<string> GetAttribute(DomElement element, string selector, string name)
        {
            return await GetAttribute(await QuerySelectorAsync(element, selector), name);
        }

        public async Task<string> GetAttribute(DomElement element, string name)
        {
            return element is null ? "" : await element.GetAttributeAsync(name);
        }

        public async Task<string> GetInnerText(DomElement element)
        {
            return element is null ? "" : await element.InnerTextAsync();
        }

        public Task<string> GetUrlCategory(List<string> list)
        {
            // ["Hotel", "Bar"] gives "Hotel, Bar"; an empty list gives ""; a null list makes
            // string.Join throw ArgumentNullException.
            return Task.FromResult(string.Join(", ", list));
        }

        public Task<string> GetUrlFacilities(List<string> list)
        {
            return Task.FromResult(string.Join(", ", list));
        }

        /// <summary>A script that hands the JSON to the page.</summary>
        public string SynchronizeJS(string json)
        {
            // The JSON goes in unquoted, so it must be a valid script expression; '*' lets a
            // listener of any origin receive it.
            return $"window.postMessage({json}, '*');";
        }
        #endregion

        private class LeadScope
        {
            public Lead CurrentLead;

            public bool IsDetailNotFound(LeadTarget target) => target.Url == CurrentLead.Url;
            public bool IsUserNotFound(LeadTarget target) => target.Url == CurrentLead.Url;
            public bool IsDuplicateTarget(LeadTarget target) => target.Url == CurrentLead.Url;
            public bool IsDone(LeadTarget target) => target.Url == CurrentLead.Url;
            /// <summary>
            /// Matches by ExtId rather than Url, so leads at different URLs sharing one ExtId count
            /// as duplicates; this and the checks above throw while CurrentLead is null.
            /// </summary>
            public bool IsDuplicateLead(Lead lead) => lead.ExtId == CurrentLead.ExtId;
        }

        private class ScrapeProgress
        {
            public FrmDirektoribisnisId Owner;
            public int Total;

            public void UpdateProgressMaximum()
            {
                // A negative Total throws ArgumentOutOfRangeException; a smaller Maximum clamps
                // the current Value before it is reset to 0.
                Owner.Progres.Maximum = Total;
                Owner.Progres.Value = 0;
            }
        }

        private static class CallSiteCache
        {
            public static CallSite<Action<CallSite, object, Account, string>> AccountUpdateSite;
        }
    }
}
