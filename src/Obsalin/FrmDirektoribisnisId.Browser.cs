/*
 * Sets up and starts the form's embedded browser. BrowserInit builds an ObsalinBrowserConfig from
 * the session folder, the image and debug checkboxes and a URL carrying the category id. It then
 * creates the AxBrowser, hooks its four events and adds its WebView to Panel1.
 * BrowserChallengeWait refreshes the data list, waits for Browser to exist, then starts it with
 * InitBrowser. Both methods record their progress in TryState, so a caught exception is logged
 * with the step where it failed.
 */
using Obsalin.Shared;
using System;
using System.Threading.Tasks;

namespace Obsalin
{
    public partial class FrmDirektoribisnisId : FrmWithCallBack
    {
        /// <summary>
        /// Contains no await, so it runs synchronously to the end on the caller's thread.
        /// </summary>
        private async void BrowserInit()
        {
            var TryState = 0;
            try
            {
                TryState = 1;
                var CategoryId = GetCategoryId(Session.Category);
                var OpeningUrl = UrlUtama + $"np_editjenis.php?np_jenis={CategoryId}";


                ObsalinBrowserConfig config = new ObsalinBrowserConfig()
                {
                    IsDefaultImageDetection = true,
                    SessionFolder = SessionPath,
                    OpeningUrl = OpeningUrl,
                    AutoInitBrowser = false,
                    AutoInitDriver = false,
                    AutoOpenDevTools = false,
                    IsAllowImages = IsLoadImages.Checked,
                    DeleteFolderBeforeStart = false,
                    IsDebug = IsDebug.Checked,
                };

                Browser = new AxBrowser(config);
                TryState = 2;
                Browser.BrowserInitiated += OnBrowserInitiated;
                Browser.BrowserReady += OnBrowserReady;
                Browser.DriverInitiated += OnDriverInitiated;
                Browser.ResponseFiltered += OnResponseFiltered;

                TryState = 3;
                MainContainer.Panel1.Controls.Add(Browser.WebView);
            }
            catch (Exception ex)
            {
                AddLog(string.Format(Module1.SERT("", 952809430), TryState, ex.Message), Module1.SERT("쒝쒪쒪쒷쒪", 1776731352), true);
            }
        }



        private async void BrowserChallengeWait()
        {
            var TryState = 0;
            try
            {
                TryState = 1;
                await SetDataList(false);

                TryState = 2;
                int timeout = 10000;

                int i = 0;
                // Polls every 100 ms, so 10000 / 100 allows at most 100 checks, about ten seconds.
                int max = timeout / 100;


                while ((Browser is null) && (i < max))
                {
                    await Task.Delay(100);
                    i++;
                }

                TryState = 3;
                // If Browser is still null once the wait ends, this call throws and the catch logs
                // step 3.
                await Browser.InitBrowser();
            }
            catch (Exception ex)
            {
                AddLog(string.Format(Module1.SERT("", 1055371001), TryState, ex.Message), Module1.SERT("", 1444601571), true);
            }
        }
    }
}
