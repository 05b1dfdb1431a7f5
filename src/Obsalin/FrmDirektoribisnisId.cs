/*
 * Scrapes business listings from pages loaded in a WebView2 browser control into a result grid, a
 * URL store and a log. ScrollAndNextPage scrolls the current page in 200-pixel steps, then either
 * follows a next-page link or hands off to GetDetail. GetDetail reads each listing card, skips
 * URLs already recorded in ResultEntity, pushes each record back into the page through
 * SynchronizeJS and into Result, and keeps following pagination until none is left, then awaits
 * GetDetailTargets. GetList is a separate path that reads '#search-results > li' entries and
 * stores them through SaveToCore. Both extraction loops share the Working flag and the
 * LimitResults cap: reaching the cap clears Working and resets the start button text.
 */
using Sunny.UI;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.WinForms;
using Obsalin.Components;
using WebView2.DevTools.Dom;

namespace Obsalin
{
    public partial class FrmDirektoribisnisId : FrmWithCallBack
    {
        public void ShowWaiting(int inSecond)
        {
            // Invoke runs the base waiting display synchronously on the UI thread, so this can be
            // called from a background task; the caller blocks until the form has processed it.
            Invoke(new Action(() =>
            {
                base.ShowWaiting(inSecond);
            }));
        }

        #region Function Category
        string GetCategoryId(string Category)
        {
            // Stays empty when no case matches, so an unknown category yields an empty id rather
            // than an exception.
            string result = "";
            // Most cases compare against keys built at run time by Module1.SERT, so they are
            // when-guards rather than constant labels; the first case whose value equals Category
            // wins.
            switch (Category)
            {
                case var c when c == Module1.SERT("", 1683274648):
                    result = Module1.SERT("⸟⸌⸊⸍⹓⸛⸐⸊⸛⸌⸊⸟⸗⸐⸓⸛⸐⸊⹓⹏", 449523322); break;
                case var c when c == Module1.SERT("", 3294719):
                    result = Module1.SERT("", 1697883817); break;
                case "一般":
                    result = Module1.SERT("ᐹᐮᐨᐲᐵᐾᐨᐨᑶᐫᐩᐴᐽᐾᐨᐨᐲᐴᐵᐺᐷᐨᑶᐨᐾᐩᐭᐲᐸᐾᐨᑶᑪᑶᑩ", 1965888599); break;
                case var c when c == Module1.SERT("", 1695902363):
                    result = Module1.SERT("", 35167119); break;
                case var c when c == Module1.SERT("", 1348745934):
                    result = Module1.SERT("", 1600943160); break;
                case "一般: 文字&购物&订阅-平台(图书和音频)":
                    result = Module1.SERT("ᘊᘋᘚᘌᘎᘛᘆᘀᘁᙂᘛᘝᘎᘆᘁᘆᘁᘈᙂᙞᙂᙞᙂᙞᙜ", 15406699); break;
                case "一般: 财经-门户网站":
                    result = Module1.SERT("ᅷᅼᅦᅷ\u1160ᅦᅳᅻᅼᅿᅷᅼᅦᄿᅡᅽᅱᅻᅳᅾᄿᅳᅱᅦᅻᅤᅻᅦᅻᅷᅡᄿᄣᄿᄦ", 1161695502); break;
                case var c when c == Module1.SERT("ĒĵĹĽĸĭŴŲŴėĻĹĹġĺĽĠĭ", 624689488):
                    result = Module1.SERT("", 2039004983); break;
                case var c when c == Module1.SERT("", 622092051):
                    result = Module1.SERT("", 917492523); break;
                case var c when c == Module1.SERT("ǨǁǁǊƎƈƎǬǋǘǋǜǏǉǋƎǧǀǊǛǝǚǜǗ", 115737002):
                    result = Module1.SERT("", 895667397); break;
                case var c when c == Module1.SERT("", 637007386):
                    result = Module1.SERT("ិឱឣឤអឿើឿួឩ\u17FD១\u17FD៦", 2127632332); break;
                case var c when c == Module1.SERT("ﵙﵴﵰﵽﵥﵹﴱﴷﴱﵜﵴﵵﵸﵲﵸﵿﵴ", 1649540365):
                    result = Module1.SERT("", 329757956); break;
                case var c when c == Module1.SERT("", 1703332922):
                    result = Module1.SERT("", 1692699330); break;
                case var c when c == Module1.SERT("", 471972132):
                    result = Module1.SERT("", 1559081842); break;
                case var c when c == Module1.SERT("", 2002635452):
                    result = Module1.SERT("", 399301257); break;
                case var c when c == Module1.SERT("", 2128287881):
                    result = Module1.SERT("⒰⒫⒬⒳⒳⒪⒭⒤⓮⒰⒳⒦⒠⒪⒢⒯ⒷⒺ⓮⒰Ⓑ⒬⒱⒦⒰⓮⓲⓮⓲⓻", 883238079); break;
                case var c when c == Module1.SERT("", 1118608252):
                    result = Module1.SERT("", 1588646914); break;
                case var c when c == Module1.SERT("ѦѝчрћсџВДВѤѝыѓѕї", 801440814):
                    result = Module1.SERT("", 1942882372); break;
                case var c when c == Module1.SERT("ʶʐʃʌʑʒʍʐʖʃʖʋʍʌ", 712901342):
                    result = Module1.SERT("", 1319995722); break;
                case var c when c == Module1.SERT("", 9025471):
                    result = Module1.SERT("", 821570797); break;
            }
            return result;
        }
        #endregion

        public void AddLog(string Message, string Category = "Info", bool AddToDebug = true)
        {
            // Logging is a silent no-op until Log is assigned; ToolName tags every entry with this
            // form's source.
            if (Log is not null) Log.AddData(ToolName, Message, Category, AddToDebug);
        }

        public void TranslateForm()
        {
            // Reads all captions from the current TranslationText configuration, so calling this
            // again after that configuration changes relabels the form in place.
            var langText = BaseConfig<TranslationText>.Current;
            LblCategory.Text = langText.Category;
            LblLimitResults.Text = langText.LimitResults;
            LblData.Text = langText.Data;
            LblSaveToList.Text = langText.SaveToList;
            LblOptions.Text = langText.Options;
            IsDebug.Text = langText.IsDebug;
            IsLoadImages.Text = langText.IsLoadImages;
            BtnProses.Text = langText.Start;
            BtnContinue.Text = langText.Continue;
            BtnExportToExcel.Text = langText.ExportToExcel;
            BtnOtherOptions.Text = langText.OtherOptions;
            BtnActions.Text = langText.Actions;
            MnClearCache.Text = langText.ClearCache;
            MnTest.Text = langText.Test;
            TabProcess.Text = langText.Process;
            TabResult.Text = langText.Results;
            TabLogs.Text = langText.Logs;
            if (Log is not null) Log.Translate();
            // Result may not exist yet, hence the null-conditional call; Log is checked explicitly
            // for the same reason.
            Result?.Translate();
        }

        #region AutoLogin
        /// <summary>
        /// Performs no awaited work and always reports success, so callers go straight on to
        /// scraping.
        /// </summary>
        public async Task<bool> AutoLogin()
        {
            if (IsDebug.Checked) Debug.WriteLine("Module Run AutoLogin...");
            return true;
        }
        #endregion

        #region Scroll And Next Page
        public async void ScrollAndNextPage()
        {
            int clientHeight = Convert.ToInt32(await Browser.EvaluateJavaScript("document.documentElement.clientHeight;"));
            int scrollHeight = Convert.ToInt32(await Browser.EvaluateJavaScript("document.documentElement.scrollHeight;"));
            int tempValue = 0;
            int value = 100;
            // Starts 200 pixels below the first screen; the loop advances this counter by 200 per
            // pass while the page itself scrolls further.
            int totalHeight = 200 + clientHeight;

            // A page shorter than one screen plus 200 pixels is scrolled to the bottom once; if
            // that makes it grow, the method restarts from the new height. As an async void call,
            // the restart is not awaited.
            if (scrollHeight < totalHeight)
            {
                await Browser.EvaluateJavaScript("window.scrollTo(0, document.body.scrollHeight);", true);
                await Task.Delay(500);
                if (Convert.ToInt32(await Browser.EvaluateJavaScript("document.documentElement.scrollHeight;")) > scrollHeight)
                {
                    ScrollAndNextPage();
                    return;
                }
            }

            // With a positive clientHeight this condition stays true, so the loop ends through the
            // break below. Example: clientHeight 800 and scrollHeight 3000 start totalHeight at
            // 1000 and break when totalHeight reaches 2200, after six passes.
            while (totalHeight < clientHeight + totalHeight)
            {
                if (clientHeight + totalHeight > (scrollHeight - 50))
                    break;

                // Only the first pass, with tempValue 0, scrolls 4 times 200 pixels; every later
                // pass scrolls 6 times, since tempValue is then at least 200.
                if (tempValue < value)
                {
                    for (int i = 0; i <= 3; i++)
                    {
                        await Browser.EvaluateJavaScript("window.scrollBy(0, 200);", true);
                    }
                }
                else
                {
                    for (int i = 0; i <= 5; i++)
                    {
                        await Browser.EvaluateJavaScript("window.scrollBy(0, 200);", true);
                    }
                }

                await Task.Delay(500);

                totalHeight += 200;
                tempValue += 200;
            }
            bool IsNext = false;
            try
            {
                // Throws inside the page when the pagination element is missing; the empty catch
                // turns that into "no next page".
                var elm = await Browser.EvaluateJavaScript("document.querySelector('.pagination_next--resultsPageButton a').getAttribute('href');");
                if (elm is not null && !string.IsNullOrEmpty(elm.ToString()))
                {
                    IsNext = true;
                    // The href is resolved against the current address, so relative links work.
                    // After navigating, this method ends without extracting anything from the new
                    // page.
                    Browser.Source = new Uri(Browser.Source, elm.ToString().Trim());
                    await Task.Delay(500);
                    AddLog(elm.ToString());
                    AddLog("NextPage");
                    if (!Working)
                        return;
                }
            }
            catch { }

            if (!IsNext)
                GetDetail();
        }
        #endregion

        #region Get Core
        public async Task<List<HtmlElement>> GetList()
        {
            int i = 0;
            // Polls every 500 ms until the browser core exists; it gives up with null after 22
            // waits, about 11 seconds, or at once when Working is cleared.
            while (Browser.CoreWebView2 is null)
            {
                if (!Working)
                    return null;
                await Task.Delay(500);
                if (i++ > 20)
                    return null;
            }

            var elms = await Browser.CoreWebView2.QuerySelectorAllAsync("#search-results > li");
            if (elms is not null && elms.Length > 0)
            {
                foreach (var elm in elms)
                {
                    var a = await elm.QuerySelectorAsync("a.company-name.e2e-company-title");
                    DirektoribisnisIdDomain dir = new DirektoribisnisIdDomain() { MetaDataSource = "232" };
                    dir.UrlCompany = await a.GetAttributeAsync("href");
                    dir.BussinessName = await a.InnerTextAsync();
                    if (IsDebug.Checked) Debug.WriteLine(dir.JsonSerializer());
                    // The company URL is recorded before saving, so GetDetail's IsExist check
                    // skips it on later runs.
                    ResultEntity.Insert(new AxData() { Url = dir.UrlCompany });
                    await SaveToCore(dir);

                    Result.AddData(dir);
                    // LimitResults must hold an integer, or Convert.ToInt32 throws; the count
                    // includes rows added by earlier passes.
                    if (Result.Items.Count >= Convert.ToInt32(LimitResults.Text))
                    {
                        BtnProses.Text = BaseConfig<TranslationText>.Current.Start;
                        Working = false;
                        break;
                    }
                }
            }

            return null;
        }
        #endregion

        #region Get Detail
        public async void GetDetail()
        {
            var elms = await QuerySelectorAllAsync("div.list_detail_card");
            if (elms is not null && elms.Count > 0)
            {
                foreach (var elm in elms)
                {
                    DirektoribisnisIdDomain dir = new DirektoribisnisIdDomain() { MetaDataSource = "232" };
                    // The first anchor's href is the de-duplication key; it is checked before any
                    // other field is read so that known entries cost a single query.
                    var url = await GetAttribute(elm, "a", "href");

                    if (IsDebug.Checked) Debug.WriteLine(url);
                    if (ResultEntity.IsExist(url))
                        continue;

                    var subelm = await QuerySelectorAsync(elm, "img");
                    dir.BussinessName = await GetAttribute(subelm, "alt");

                    var cek = await QuerySelectorAsync(elm, "h3");
                    if (cek is not null)
                    {
                        // Keeps only the last line of the heading text as the address.
                        dir.Address = (await GetInnerText(cek)).Split(new[] { "\r\n", "\n" }, StringSplitOptions.None).Last();
                    }

                    // Phone and email come from whichever list container the card uses, the
                    // default-width one being tried first; if neither exists, both fields keep
                    // their defaults.
                    var tmp = await QuerySelectorAsync(elm, "div.col-default.direktoribisnid-list");
                    if (tmp is null)
                        tmp = await QuerySelectorAsync(elm, "div.col-wide.direktoribisnid-list");
                    if (tmp is not null)
                    {
                        var stmp = await QuerySelectorAsync(tmp, "p.call-info-wrap");
                        dir.Phone = stmp is not null ? await GetInnerText(stmp) : "";
                        stmp = await QuerySelectorAsync(tmp, "p.text-lowercase");
                        dir.Email = stmp is not null ? await GetInnerText(stmp) : "";
                        if (IsDebug.Checked) Debug.WriteLine(dir.Address);
                    }

                    dir.UrlCategory = await GetUrlCategory(dir.ListGetCategory);
                    if (IsDebug.Checked) Debug.WriteLine(dir.UrlCategory);
                    dir.UrlFacilities = await GetUrlFacilities(dir.ListGetFacilities);
                    if (IsDebug.Checked) Debug.WriteLine(dir.UrlFacilities);
                    dir.UrlCompany = await GetAttribute(elm, "a.more_link", "href");
                    if (IsDebug.Checked) Debug.WriteLine(dir.UrlCompany);
                    dir.CrawlingTime = DateTime.Now;
                    // Sends the finished record into the page as JSON through the SynchronizeJS
                    // wrapper before it is stored locally.
                    await Browser.EvaluateJavaScript(SynchronizeJS(dir.JsonSerializer()));
                    if (IsDebug.Checked) Debug.WriteLine(dir.JsonSerializer());
                    ResultEntity.Insert(new AxData() { Url = url });

                    Result.AddData(dir);
                    if (Result.Items.Count >= Convert.ToInt32(LimitResults.Text))
                    {
                        BtnProses.Text = BaseConfig<TranslationText>.Current.Start;
                        Working = false;
                        break;
                    }
                }
            }

            if (IsDebug.Checked) Debug.WriteLine(Result.Items.Count);

            // Pagination continues only if the limit above did not clear Working.
            if (Working)
            {
                var elm = await QuerySelectorAsync("li.last.pagination_next--resultsPageButton a");
                if (elm is null)
                {
                    BtnProses.Text = BaseConfig<TranslationText>.Current.Start;
                    // The last page has been read, so the button is reset and detail targets are
                    // processed.
                    await GetDetailTargets();
                }
                else
                {
                    // The next pass starts after a fixed 500 ms pause and is not awaited, because
                    // GetDetail is async void.
                    Browser.Source = new Uri(Browser.Source, await GetAttribute(elm, "href"));
                    await Task.Delay(500);
                    GetDetail();
                }
            }
        }
        #endregion

        /// <summary>
        /// Membersihkan semua sumber daya yang digunakan.
        /// </summary>
        /// <param name="disposing">true jika sumber daya terkelola harus dibuang; false jika tidak.</param>
        protected override void Dispose(bool disposing)
        {
            // Scraping is stopped before the components are disposed, so running loops do not
            // touch disposed controls.
            if (disposing) StopScrape();
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
