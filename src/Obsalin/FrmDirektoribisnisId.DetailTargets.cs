/*
 * Walks the session's pending lead targets one at a time in the embedded browser, opens each
 * target's page and reads its detail fields into a Lead, which is added to Result while the
 * handled entry is removed from Session.Targets. Each pass copies a LeadTarget into a fresh
 * LeadScope and navigates to it. The target is then either dropped (no detail data, empty detail
 * text or a duplicate) or filled with address, phones, rating, photo, coordinates, website and
 * email and saved with the session. Session.IsProcessing is checked between stages so a stop
 * request ends the loop early. After the last target the method stops the scrape, saves, waits up
 * to about ten seconds for results to finish processing and shows a completion dialog, and any
 * exception is logged with the last step number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using Sunny.UI;

namespace Obsalin
{
    public partial class FrmDirektoribisnisId : FrmWithCallBack
    {
        /// <summary>
        /// The three early returns inside the loop leave without calling StopScrape, disabling
        /// timerSaveSetting or showing the dialog; only a full pass over the targets, or an
        /// exception, reaches that cleanup.
        /// </summary>
        private async Task GetDetailTargets()
        {
            // stepNumber holds the last stage reached and is the only location detail the catch
            // block writes to the log, so a failure message reads like "step 12" plus the
            // exception text.
            int stepNumber = 0;
            Session.LastProcess = Module1.SERT("", 38636886);
            // targetUrl ends up holding the URL of the last lead visited, and the browser is sent
            // back to it after the loop; with no targets it stays empty.
            string targetUrl = "";
            try
            {
                // progress.Total is used twice: for the progress bar maximum set through Invoke,
                // and as the "of N" count in each per-target log line.
                ScrapeProgress progress = new ScrapeProgress();
                progress.Owner = this;
                stepNumber = 1;
                int index = 0;
                progress.Total = Session.Targets.Count;
                Invoke(new Action(progress.UpdateProgressMaximum));
                stepNumber = 2;
                // The loop runs over a copy because its body calls Session.Targets.RemoveAll, and
                // changing a List while a foreach enumerates it would throw
                // InvalidOperationException.
                List<LeadTarget> targets = Session.Targets.ToList();
                foreach (LeadTarget currentTarget in targets)
                {
                    // A new LeadScope per target holds CurrentLead, and its predicates are passed
                    // to RemoveAll and FirstOrDefault, so each removal or duplicate check compares
                    // against this pass's lead only.
                    LeadScope scope = new LeadScope();
                    if (!Session.IsProcessing)
                    {
                        return;
                    }
                    stepNumber = 3;
                    // Mapster creates a new Lead from the target's matching properties, so the
                    // field assignments below change the copy and not the LeadTarget object
                    // itself.
                    scope.CurrentLead = Mapster.TypeAdapter.Adapt<Lead>(currentTarget);
                    // index is 1-based for the log, so the third target is reported as 3 of
                    // progress.Total.
                    index += 1;
                    targetUrl = scope.CurrentLead.Url;
                    AddLog(string.Format(Module1.SERT("", 862147683), BaseConfig<TranslationText>.Current.GetDetail, index, progress.Total, scope.CurrentLead.Name), Module1.SERT("དྷཱཽུུ", 1698893595), true);
                    // Navigation is given a timeout argument of 30000, and a further half-second
                    // pause follows before any element is queried.
                    await Browser.NavigateAndWaitAsync(scope.CurrentLead.Url, 30000);
                    await Task.Delay(500);
                    if (!Session.IsProcessing)
                    {
                        return;
                    }
                    stepNumber = 5;
                    // Finding this element is taken to mean the page has no detail data: the
                    // target is logged and removed, and control skips straight to the random wait
                    // at the end of the pass.
                    var nameHost = await WebView2Helper.FindElementSafe(Driver, Module1.SERT("", 1866614231), true);
                    if (nameHost != null)
                    {
                        AddLog(string.Format(Module1.SERT("", 554690556), stepNumber, scope.CurrentLead.Url, BaseConfig<TranslationText>.Current.DetailDataNotFound), Module1.SERT("", 707545181), true);
                        Session.Targets.RemoveAll(scope.IsDetailNotFound);
                    }
                    else
                    {
                        stepNumber = 6;
                        string detailText = "";
                        // The text read from this element must be non-empty for the lead to
                        // continue, and it later supplies ExtId at step 11.
                        var detailElement = await Driver.WaitForXPathAsync(Module1.SERT("", 1345799128), null);
                        if (detailElement != null)
                        {
                            detailText = await detailElement.EvaluateFunctionAsync<string>(Module1.SERT("", 1534825334), new object[] { detailElement });
                        }
                        stepNumber = 8;
                        // Empty detail text, including when the element was not found, drops the
                        // target as user-not-found and skips all field reading.
                        if (string.IsNullOrEmpty(detailText))
                        {
                            AddLog(string.Format(Module1.SERT("𠕣𡩲𢪢𢩭𡼃𣉬𢳓𡔼𢓔𢿥𣘎𢓟𣊬𢅠𢷫𠽀𡭞𢏒𡦺𢊇𣋋𠯝𤁗𦳹𤙗|", 570935527), stepNumber, scope.CurrentLead.Url, BaseConfig<TranslationText>.Current.LinkToUserNotFound), Module1.SERT("춋춼춼춡춼", 204131790), true);
                            Session.Targets.RemoveAll(scope.IsUserNotFound);
                        }
                        else
                        {
                            stepNumber = 9;
                            // Every field lookup is optional; when an element is missing the
                            // property keeps whatever value Mapster copied from the target.
                            var addressHost = await WebView2Helper.FindElementSafe(Driver, Module1.SERT("", 720540438), true);
                            if (addressHost != null)
                            {
                                scope.CurrentLead.Address = await addressHost.GetInnerTextAsync();
                            }
                            var cityHost = await WebView2Helper.FindElementSafe(Driver, Module1.SERT("", 85296362), true);
                            if (cityHost != null)
                            {
                                scope.CurrentLead.City = await cityHost.GetInnerTextAsync();
                            }
                            var stateHost = await WebView2Helper.FindElementSafe(Driver, Module1.SERT("ힾힾퟢퟡퟰ\uD7FF\uD7CAퟑퟸퟥퟴ\uD7FCퟡퟣ\uD7FEퟡ\uD7ACힶퟰퟵퟵퟣퟴퟢퟢퟃퟴퟶퟸ\uD7FE\uD7FFힶퟌ", 1235539857), true);
                            if (stateHost != null)
                            {
                                scope.CurrentLead.State = await stateHost.GetInnerTextAsync();
                            }
                            var postalHost = await WebView2Helper.FindElementSafe(Driver, Module1.SERT("", 1208118400), true);
                            if (postalHost != null)
                            {
                                string postalText = await postalHost.GetInnerTextAsync();
                                // The postal value is cut with GetBetween using the City value as
                                // the left delimiter, so City must be read before this step; a
                                // null City is replaced by an empty string.
                                string postalValue = postalText.GetBetween(scope.CurrentLead.City ?? "", Module1.SERT("鑡", 1584370765));
                                scope.CurrentLead.Postal = postalValue.Replace(Module1.SERT("庉", 1495883433), "").Trim();
                            }
                            // Country and Category are set for every lead regardless of page
                            // content, Category coming from the session rather than the page.
                            scope.CurrentLead.Country = Module1.SERT("", 1141345148);
                            scope.CurrentLead.Category = Session.Category;
                            stepNumber = 11;
                            // ExtId is the last segment of the detail text after splitting; if the
                            // separator does not occur, Split returns one element and ExtId
                            // becomes the whole detail text.
                            scope.CurrentLead.ExtId = detailText.Split(Module1.SERT("뿜", 1818345457), StringSplitOptions.None).Last();
                            // The duplicate check runs against already collected results before
                            // phones and the rest are read, so a duplicate is never added and its
                            // target is removed without further page work.
                            Lead duplicateLead = Result.Datas.FirstOrDefault(scope.IsDuplicateLead);
                            if (duplicateLead != null)
                            {
                                AddLog(string.Format(Module1.SERT("3B\u2063;D\u206364\u2063c3\u206414\u20630C\u2063", 920393515), stepNumber, scope.CurrentLead.Url, BaseConfig<TranslationText>.Current.DuplicateData), Module1.SERT("魩魎魆魏", 725654304), true);
                                Session.Targets.RemoveAll(scope.IsDuplicateTarget);
                            }
                            else
                            {
                                stepNumber = 12;
                                var phoneHost = await WebView2Helper.FindElementSafe(Driver, Module1.SERT("", 1589375201), true);
                                if (phoneHost != null)
                                {
                                    string phoneText = await phoneHost.GetInnerTextAsync();
                                    // Several single characters are stripped from the raw text
                                    // before FormatPhone applies Session.Cfg.PhoneFormat; the
                                    // second phone below goes through the same sequence.
                                    scope.CurrentLead.Phone = StringHelper.FormatPhone(phoneText.Replace(Module1.SERT("琼", 213152791), "").Replace(Module1.SERT("\uDACE", 469621475), "").Replace(Module1.SERT("\uE825", 591390733), "").Replace(Module1.SERT("릀", 1233500585), "")
                                        .Replace(Module1.SERT("櫆", 456878822), ""), Session.Cfg.PhoneFormat, Module1.SERT("虑", 1644594793));
                                }
                                var phone2Host = await WebView2Helper.FindElementSafe(Driver, Module1.SERT("", 687703515), true);
                                if (phone2Host != null)
                                {
                                    string phone2Text = await phone2Host.GetInnerTextAsync();
                                    scope.CurrentLead.Phone2 = StringHelper.FormatPhone(phone2Text.Replace(Module1.SERT("︾", 374210069), "").Replace(Module1.SERT("⩿", 1783835218), "").Replace(Module1.SERT("嵙", 931552625), "").Replace(Module1.SERT("氇", 1725328430), "")
                                        .Replace(Module1.SERT("햜", 1730926012), ""), Session.Cfg.PhoneFormat, Module1.SERT("闗", 1744147951));
                                }
                                stepNumber = 13;
                                // Rating and Reviews are stored as the raw inner text of their
                                // elements, with no numeric parsing.
                                var ratingHost = await WebView2Helper.FindElementSafe(Driver, Module1.SERT("", 673213396), true);
                                if (ratingHost != null)
                                {
                                    scope.CurrentLead.Rating = await ratingHost.GetInnerTextAsync();
                                }
                                var reviewsHost = await WebView2Helper.FindElementSafe(Driver, Module1.SERT("", 531445836), true);
                                if (reviewsHost != null)
                                {
                                    scope.CurrentLead.Reviews = await reviewsHost.GetInnerTextAsync();
                                }
                                stepNumber = 14;
                                var photoHost = await WebView2Helper.FindElementSafe(Driver, Module1.SERT("ᄫᄫ\u1160ᅭᅲ\u115Fᅄ\u1160ᅥᅰᅥᄩᅰᅶᅭᅣᅣᅡᅶᄹᄣᅢᅭᅨᅡᅭᅪᅴᅱᅰᄣᅙᄫᅭᅩᅣ\u115Fᅧᅫᅪᅰᅥᅭᅪᅷᄬᅄᅷᅶᅧᄨᄣᅥᅷᅷᅡᅰᅷᄫᅭᅩᅥᅣᅡᅷᄫᅨᅫᅣᅫᄣᄭᅙ", 898044164), true);
                                if (photoHost != null)
                                {
                                    // The photo value comes from a script function run against the
                                    // element, not from its inner text.
                                    scope.CurrentLead.Photo = await photoHost.EvaluateFunctionAsync<string>(Module1.SERT("", 792586649), new object[] { photoHost });
                                }
                                stepNumber = 15;
                                var locationHost = await WebView2Helper.FindElementSafe(Driver, Module1.SERT("", 262380652), true);
                                if (locationHost != null)
                                {
                                    // Location keeps the full script result, while the coordinates
                                    // are cut from a GetBetween slice of it.
                                    string locationText = await locationHost.EvaluateFunctionAsync<string>(Module1.SERT("", 1170377306), new object[] { locationHost });
                                    scope.CurrentLead.Location = locationText;
                                    locationText = locationText.GetBetween(Module1.SERT("", 978053257), Module1.SERT("\uF39F", 582415289));
                                    // Longitude is the last piece and Latitude the first piece of
                                    // the slice, each split on its own separator; if a separator
                                    // is absent, Split returns the whole slice and that coordinate
                                    // becomes the entire slice.
                                    scope.CurrentLead.Longitude = locationText.Split(Module1.SERT("㺣", 326581903), StringSplitOptions.None).Last();
                                    scope.CurrentLead.Latitude = locationText.Split(Module1.SERT("굩", 1209511237), StringSplitOptions.None).First();
                                }
                                stepNumber = 16;
                                var websiteHost = await WebView2Helper.FindElementSafe(Driver, Module1.SERT("", 365788455), true);
                                if (websiteHost != null)
                                {
                                    scope.CurrentLead.Website = await websiteHost.GetInnerTextAsync();
                                }
                                var emailHost = await WebView2Helper.FindElementSafe(Driver, Module1.SERT("", 1761904898), true);
                                if (emailHost != null)
                                {
                                    scope.CurrentLead.Email = await emailHost.GetInnerTextAsync();
                                }
                                stepNumber = 17;
                                // When no Location was found on the page, a fallback reads another
                                // element, requests a URL built from it and parses the coordinates
                                // out of the response body.
                                if (string.IsNullOrEmpty(scope.CurrentLead.Location))
                                {
                                    string fallbackText = "";
                                    var fallbackElement = await Driver.WaitForXPathAsync(Module1.SERT("", 1693828503), null);
                                    if (fallbackElement != null)
                                    {
                                        fallbackText = await fallbackElement.EvaluateFunctionAsync<string>(Module1.SERT("", 337327841), new object[] { fallbackElement });
                                    }
                                    // Only the last segment of the element text is kept, and its
                                    // own last segment (urlSuffix) becomes the left anchor for
                                    // parsing the response at the next stage.
                                    fallbackText = fallbackText.Split(Module1.SERT("麩", 1301454484), StringSplitOptions.None).LastOrDefault();
                                    string urlSuffix = fallbackText.Split(Module1.SERT("챠", 1907280971), StringSplitOptions.None).LastOrDefault();
                                    string requestUrl = Module1.SERT("4C88B27D-FB75-402C-A980-2DA3DB1225F3©", 1783288690) + fallbackText;
                                    HttpClientHandler httpHandler = new HttpClientHandler();
                                    // UseDefaultCredentials makes the handler send the current
                                    // Windows user's credentials if the server asks for
                                    // authentication.
                                    httpHandler.UseDefaultCredentials = true;
                                    using HttpClient httpClient = new HttpClient(httpHandler);
                                    using HttpResponseMessage response = await httpClient.GetAsync(requestUrl);
                                    // stepNumber goes back to 14 here, so an error inside the
                                    // fallback response handling is logged as step 14.
                                    stepNumber = 14;
                                    // A non-success status leaves Latitude, Longitude and Location
                                    // as they were before the fallback.
                                    if (response.IsSuccessStatusCode)
                                    {
                                        string contentText = await response.Content.ReadAsStringAsync();
                                        string lookupText = contentText.GetBetween(urlSuffix + Module1.SERT("", 368473961), Module1.SERT("防", 934844015));
                                        // Latitude is the first and longitude the last segment of
                                        // the slice taken from the response, the same order used
                                        // for the on-page location.
                                        string latitude = lookupText.Split(Module1.SERT("昁", 136406573), StringSplitOptions.None).FirstOrDefault();
                                        string longitude = lookupText.Split(Module1.SERT("훎", 1641600738), StringSplitOptions.None).LastOrDefault();
                                        scope.CurrentLead.Longitude = longitude;
                                        scope.CurrentLead.Latitude = latitude;
                                        var photoElementHost = await Driver.WaitForXPathAsync(Module1.SERT("", 163009426), null);
                                        if (photoElementHost != null)
                                        {
                                            scope.CurrentLead.Location = await photoElementHost.EvaluateFunctionAsync<string>(Module1.SERT("", 1683862921), new object[] { photoElementHost });
                                        }
                                    }
                                }
                                stepNumber = 19;
                                // The target is removed before the lead is added and the session
                                // saved, so the saved session no longer lists a target whose
                                // result is already stored.
                                Session.Targets.RemoveAll(scope.IsDone);
                                Result.AddData(scope.CurrentLead);
                                Session.LastUpdate = DateTime.Now;
                                SaveSession(false);
                                // The dynamic call site is created once and cached in a static
                                // field; it binds, by name at run time, a member call on FrmMenu
                                // taking the Account and a string, and ResultDiscarded means any
                                // return value is ignored.
                                if (CallSiteCache.AccountUpdateSite == null)
                                {
                                    CallSiteCache.AccountUpdateSite = CallSite<Action<CallSite, object, Account, string>>.Create(Binder.InvokeMember(CSharpBinderFlags.ResultDiscarded, Module1.SERT("(_'‒_;%______($'+_.\"^_+'+_*^).&*-xTyS.´¿Ø#P½Ê.£Ø´Ø¥¸.¹Ø.ÌÕ¹¬-°TÍTñ.¤Ø.õ¸¹Ø.Ò.Î#(ïT/µïïT/µØ§ðð´Ó¢ïóxSyT39N0°5á7#+ýßþØ|¦¦~¡¬~Æ~Í^¦¦¸}~ؼ|~+¼}}Ø+~Ø.})^+~¦Ø&ß~«{«¢Ø§ðâ|¸|Æ¸ñ-C°¼ðóT/µïïT/µØ§ðð´Ó³ðóxSyTT`EÎ_tÞ¾#(ïØ.€Ø³ðóaeьÜØ¡äýõéÞÜå|Øó¸|Æ¸$(8,;Ü|Ü¢Ü}{¦xÔ_td-´.`EÎaÞ¾[ã[e]]@Ü¥ä]¥ïÞ[ÜÞòÕÜ.#½Ø³ðó](L½¾e()(ýØ³ðóÿÿÿÿ_¤ßä].", 427864112),
                                        null, typeof(FrmDirektoribisnisId), new CSharpArgumentInfo[3]
                                        {
                                            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null),
                                            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null),
                                            CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType, null)
                                        }));
                                }
                                // The current result count is passed as text, for example "42"
                                // after the forty-second lead is stored.
                                CallSiteCache.AccountUpdateSite.Target(CallSiteCache.AccountUpdateSite, FrmMenu, Account, Result.Datas.Count.ToString());
                                stepNumber = 20;
                                // Progres is a UI control, so the increment is marshalled to the
                                // UI thread through Invoke.
                                Invoke(new Action(() =>
                                {
                                    Progres.Value = Progres.Value + 1;
                                }));
                                stepNumber = 21;
                                // In debug mode the whole lead is logged as JSON after it has been
                                // saved.
                                if (Session.IsDebug)
                                {
                                    AddLog(JsonConvert.SerializeObject(scope.CurrentLead), Module1.SERT("", 1413559949), true);
                                }
                                // This check after saving lets a stop request take effect without
                                // waiting out the random interval.
                                if (!Session.IsProcessing)
                                {
                                    return;
                                }
                            }
                        }
                    }
                    stepNumber = 22;
                    // The pause between targets is a random number of seconds from the configured
                    // detail interval, multiplied by 1000 for Task.Delay; it also runs after a
                    // removed or duplicate target.
                    int waitSeconds = new RandomGenerator().RandomNumber(Session.Cfg.IntervalDetailMin, Session.Cfg.IntervalDetailMax);
                    ShowWaiting(waitSeconds);
                    await Task.Delay(waitSeconds * 1000);
                }
                stepNumber = 23;
                // Reached only when every target in the snapshot has been visited without an early
                // return.
                StopScrape();
                timerSaveSetting.Enabled = false;
                Session.LastProcess = Module1.SERT("Y|~|black", 1500758220);
                Session.LastUpdate = DateTime.Now;
                SaveSession(false);
                stepNumber = 24;
                // waitLimit / 100 gives 100 checks of 100 ms each, about ten seconds at most, and
                // the loop exits as soon as no result has Progres below 2.
                int waitLimit = 10000;
                for (int elapsed = 0; elapsed < waitLimit / 100; elapsed++)
                {
                    if (Result.Datas.Count(x => x.Progres < 2) == 0)
                    {
                        break;
                    }
                    await Task.Delay(100);
                }
                stepNumber = 25;
                // The browser returns to the last lead's page; this goes straight to CoreWebView2,
                // which must already be initialized.
                Browser.WebView.CoreWebView2.Navigate(targetUrl);
                // The placeholder in the Completed text is replaced with ToolName before it is
                // logged and shown.
                string completedMessage = BaseConfig<TranslationText>.Current.Completed.Replace(Module1.SERT("静态内存分析器已终止", 1784077555), ToolName);
                AddLog(completedMessage, Module1.SERT("칧칀칈칁", 1432800814), true);
                ShowSuccessDialog(completedMessage, true);
            }
            catch (Exception ex)
            {
                // On any failure the log records the last stepNumber and the exception message,
                // then the scrape is stopped and the session saved, but LastProcess is not updated
                // as on the success path.
                AddLog(string.Format(Module1.SERT("ྤ྆ྗྦྷ྆ྗྂྊྏ࿃ྐྗ྆ྒྷ࿃\u0F98࿓ྞ࿃࿙࿃\u0F98࿒ྞ", 469045219), stepNumber, ex.Message), Module1.SERT("〻「「】「", 1768829054), true);
                StopScrape();
                timerSaveSetting.Enabled = false;
                SaveSession(false);
            }
        }
    }
}
