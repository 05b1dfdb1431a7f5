/*
 * Options dialog that shows an AppSettings object in its controls and writes the edits back into
 * Session.Cfg. The constructor disables the login fields, adds the form to App.TranslateForms and
 * applies translated captions. On Load, SetCfg fills the controls from Session.Cfg, and only then
 * is SdhInit set, so that phone-prefix preview rebuilds start after the first fill. Some handlers
 * write to Session.Cfg at once, while btnOK_Click fills in defaults, parses the interval boxes and
 * stamps Session.LastUpdate. Reset fills the controls from a fresh AppSettings through the same
 * SetCfg path.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Sunny.UI;

namespace Obsalin
{
    public partial class FrmDirektoribisnisIdSetting : UIEditForm
    {
        private AppSession Session;
        /// <summary>
        /// Stays false until Load has filled the controls, so the change handlers skip
        /// SetFilterPhoneInitial while SetCfg is still setting values.
        /// </summary>
        private bool SdhInit = false;

        private IContainer components = null;
        private UITabControl Tab1;
        private TabPage TabOptions;
        private TabPage TabFilters;
        private UITextBox FilterUrls;
        private UILabel LblFilterUrls;
        private UILabel LblSecond1;
        private UITextBox IntervalListMin;
        private UILabel LblIntervalList;
        private UILabel LblIntervalListTo;
        private UITextBox IntervalListMax;
        private UILabel LblIntervalNextPageTo;
        private UITextBox IntervalNextPageMax;
        private UILabel LblSecond2;
        private UITextBox IntervalNextPageMin;
        private UILabel LblIntervalNextPage;
        private UILabel LblIntervalDetailTo;
        private UITextBox IntervalDetailMax;
        private UILabel LblSecond3;
        private UITextBox IntervalDetailMin;
        private UILabel LblIntervalDetail;
        private UISymbolButton BtnReset;
        private UITextBox Password;
        private UILabel LblPassword;
        private UITextBox Username;
        private UILabel LblUsername;
        private UILabel LblLogin;
        private UILabel LblInterval;
        private UILabel LblOptions;
        private UICheckBox IsSaveOnlyHasPhone;
        private UILabel FilterPhoneInitialInfo;
        private UITextBox FilterPhoneInitial;
        private UILabel LblPhoneFormat;
        private UILabel LblFilterPhoneInitial;
        private UIComboBox PhoneFormat;

        public FrmDirektoribisnisIdSetting(AppSession session)
        {
            InitializeComponent();

            this.LblPassword.Enabled = false;
            this.LblUsername.Enabled = false;
            this.Username.Enabled = false;
            this.Password.Enabled = false;

            Session = session;

            TabOptions.BackColor = this.BackColor;
            TabFilters.BackColor = this.BackColor;

            App.TranslateForms.Add(this);
            TranslateForm();
        }

        private void PhoneFormat_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Writes the format straight into the live config, before OK is pressed.
            Session.Cfg.PhoneFormat = PhoneFormat.Text;

            if (SdhInit) SetFilterPhoneInitial();
        }

        private void FrmDirektoribisnisIdSetting_Load(object sender, EventArgs e)
        {
            SetCfg(Session.Cfg);
            // Set after SetCfg so the preview is built once from a full set of values, not once
            // per control change during the fill.
            SdhInit = true;
            SetFilterPhoneInitial();
        }
        private void BtnReset_Click(object sender, EventArgs e)
        {
            // The new object is used only to fill the controls, but handlers raised during the
            // fill can still write its values into Session.Cfg.
            AppSettings cfg = new AppSettings();
            SetCfg(cfg);
        }
        private void IsSaveOnlyHasPhone_CheckedChanged(object sender, EventArgs e)
        {
            Session.Cfg.IsSaveOnlyHasPhone = IsSaveOnlyHasPhone.Checked;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Records which stage was reached, so the debug message shows where a failure
            // happened; for example, "abc" in an interval box fails in Convert.ToInt32 and logs
            // "#3 ...".
            int n = 0;

            try
            {
                n = 1;
                Session.Cfg.PhoneFormat = PhoneFormat.Text;
                Session.Cfg.FilterPhoneInitial = FilterPhoneInitial.Text;

                n = 2;
                // Empty interval boxes get 5 as the minimum and 10 as the maximum, and these are
                // written back into the boxes before parsing.
                if (IntervalListMin.Text == "")
                {
                    IntervalListMin.Text = "5";
                }
                if (IntervalListMax.Text == "")
                {
                    IntervalListMax.Text = "10";
                }

                if (IntervalNextPageMin.Text == "")
                {
                    IntervalNextPageMin.Text = "5";
                }
                if (IntervalNextPageMax.Text == "")
                {
                    IntervalNextPageMax.Text = "10";
                }

                if (IntervalDetailMin.Text == "")
                {
                    IntervalDetailMin.Text = "5";
                }
                if (IntervalDetailMax.Text == "")
                {
                    IntervalDetailMax.Text = "10";
                }

                // Removes a trailing "~~~" once, so "a~~~b~~~" becomes "a~~~b".
                if (StringHelper.Right(FilterUrls.Text, 3) == "~~~")
                {
                    FilterUrls.Text = StringHelper.Left(FilterUrls.Text, FilterUrls.Text.Length - 3);
                }

                n = 3;
                // If any Convert.ToInt32 below throws, the assignments that follow, including
                // LastUpdate, are skipped, while the earlier ones stay in Session.Cfg.
                Session.Cfg.IsSaveOnlyHasPhone = IsSaveOnlyHasPhone.Checked;
                Session.Cfg.IntervalListMin = Convert.ToInt32(IntervalListMin.Text);
                Session.Cfg.IntervalListMax = Convert.ToInt32(IntervalListMax.Text);

                Session.Cfg.IntervalNextPageMin = Convert.ToInt32(IntervalNextPageMin.Text);
                Session.Cfg.IntervalNextPageMax = Convert.ToInt32(IntervalNextPageMax.Text);

                Session.Cfg.IntervalDetailMin = Convert.ToInt32(IntervalDetailMin.Text);
                Session.Cfg.IntervalDetailMax = Convert.ToInt32(IntervalDetailMax.Text);

                Session.Cfg.FilterUrls = FilterUrls.Text;

                Session.LastUpdate = DateTime.Now;
            }
            catch (Exception ex)
            {
                App.Debug($"#{n} {ex.Message}", nameof(FrmDirektoribisnisIdSetting));
            }
        }


        private void FilterPhoneInitial_TextChanged(object sender, EventArgs e)
        {
            if (SdhInit) SetFilterPhoneInitial();
        }

        public void SetCfg(AppSettings cfg)
        {
            Username.Text = cfg.Username;
            // Cleared first so that a config with no password leaves the box empty rather than
            // keeping earlier text.
            Password.Text = "";

            FilterPhoneInitial.Text = cfg.FilterPhoneInitial;
            // FindStringExact returns -1 for a format that is not in the list, which clears the
            // selection.
            PhoneFormat.SelectedIndex = PhoneFormat.FindStringExact(cfg.PhoneFormat);

            if (string.IsNullOrEmpty(cfg.Password) == false)
            {
                // Only a non-empty stored password is passed to DecryptRSA, and the result is
                // shown as plain text in the box.
                Password.Text = cfg.Password.DecryptRSA("RSA_KEY_PLACEHOLDER");
            }

            IsSaveOnlyHasPhone.Checked = cfg.IsSaveOnlyHasPhone;
            IntervalListMin.Text = cfg.IntervalListMin.ToString();
            IntervalListMax.Text = cfg.IntervalListMax.ToString();

            IntervalNextPageMin.Text = cfg.IntervalNextPageMin.ToString();
            IntervalNextPageMax.Text = cfg.IntervalNextPageMax.ToString();

            IntervalDetailMin.Text = cfg.IntervalDetailMin.ToString();
            IntervalDetailMax.Text = cfg.IntervalDetailMax.ToString();

            FilterUrls.Text = cfg.FilterUrls;
        }
        public void TranslateForm()
        {
            // Captions come from the current TranslationText, so calling this again after that
            // object changes updates the form.
            var x = Sunny.UI.BaseConfig<TranslationText>.Current;
            Text = x.Options;
            TabOptions.Text = x.Options;
            TabFilters.Text = x.Filters;
            LblLogin.Text = x.Login;
            LblUsername.Text = x.Username;
            LblPassword.Text = x.Password;
            LblOptions.Text = x.Options;
            IsSaveOnlyHasPhone.Text = x.IsSaveOnlyHasPhone;
            LblInterval.Text = x.Interval;
            LblIntervalList.Text = x.GetDetail;
            LblIntervalNextPage.Text = x.NextPage;
            LblIntervalDetail.Text = x.GetDetail;
            LblSecond1.Text = x.Seconds;
            LblSecond2.Text = x.Seconds;
            LblSecond3.Text = x.Seconds;
            LblFilterUrls.Text = x.FilterBlockedUrls;
            BtnReset.Text = x.ResetDefault;

        }
        /// <summary>
        /// Builds the preview label for the phone-prefix filter and saves the filter text with its
        /// spaces removed into Session.Cfg.
        /// </summary>
        public void SetFilterPhoneInitial()
        {
            string str = "";

            try
            {
                // Changing the text here can raise TextChanged again, but the second pass finds no
                // spaces and sets the same text.
                FilterPhoneInitial.Text = FilterPhoneInitial.Text.Replace(" ", "");
                Session.Cfg.FilterPhoneInitial = FilterPhoneInitial.Text;

                if (string.IsNullOrEmpty(PhoneFormat.Text) == false && string.IsNullOrEmpty(FilterPhoneInitial.Text) == false)
                {
                    // The text GetBetween returns for the "{" and "}" markers is put before every
                    // prefix.
                    string left = PhoneFormat.Text.GetBetween("{", "}");

                    if (string.IsNullOrEmpty(FilterPhoneInitial.Text) == false)
                    {
                        // Prefixes are separated by "##" and empty segments are kept; with
                        // prefixes "0812##0813" and L from the format, the preview becomes
                        // "L0812///<br>L0813///".
                        string[] arr = FilterPhoneInitial.Text.Split("##", StringSplitOptions.None);
                        var et = new List<string>();

                        foreach (string item in arr)
                        {
                            et.Add($"{left}{item}///");
                        }
                        str = string.Join("<br>", et);
                    }
                }
            }
            catch (Exception ex)
            {
                App.Debug("SetFilterPhoneInitial " + ex.Message, nameof(FrmDirektoribisnisIdSetting));
            }
            // This always runs, even after an exception, so with no format or no prefixes the
            // label shows only "<br>" followed by the translated PhoneInitial text.
            FilterPhoneInitialInfo.Text = str + "<br>" + Sunny.UI.BaseConfig<TranslationText>.Current.PhoneInitial;
        }

        /// <summary>
        /// Releases the designer component container when disposing, then lets the base form
        /// dispose the rest.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
