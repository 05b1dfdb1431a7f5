/*
 * Tests the options dialog opened from the plug-in form. One test checks that OK stores each
 * field, fills blank detail intervals with defaults and shows the stored values on reopening; the
 * other checks the phone-prefix preview and the reset button. All control work runs on the shared
 * UI thread.
 */
using System.Linq;
using System.Windows.Forms;
using Sunny.UI;
using Xunit;

namespace Obsalin.Tests
{
    public class OptionsTests
    {
        /// <summary>Clicks Other options on the plug-in form and gives the dialog it opens.</summary>
        public static FrmDirektoribisnisIdSetting Open(AppPlugin plugin)
        {
            var button = Ui.Field<Button>(plugin.FrmPlugin, "BtnOtherOptions");
            // BeginInvoke queues the click and lets Run return at once; if the click shows the
            // dialog modally, a synchronous call would block here until it closed.
            Ui.Run(() => plugin.FrmPlugin.BeginInvoke(new MethodInvoker(button.PerformClick)));
            FrmDirektoribisnisIdSetting dialog = null;
            // Polls for up to 10 s; only a visible dialog counts, and the lambda keeps the one it
            // found.
            Assert.True(Ui.WaitFor(() => (dialog = Application.OpenForms.OfType<FrmDirektoribisnisIdSetting>().FirstOrDefault(f => f.Visible)) != null, 10));
            return dialog;
        }

        static T Box<T>(FrmDirektoribisnisIdSetting dialog, string name) => Ui.Field<T>(dialog, name);

        [Fact]
        public void OkStoresEveryFieldAndEmptyIntervalsTakeTheDefaults()
        {
            var plugin = Ui.Load("options");
            var dialog = Open(plugin);
            Ui.Run(() =>
            {
                Box<ComboBox>(dialog, "PhoneFormat").SelectedIndex = 1;
                Box<TextBox>(dialog, "FilterPhoneInitial").Text = "8##9";
                Box<CheckBox>(dialog, "IsSaveOnlyHasPhone").Checked = true;
                Box<TextBox>(dialog, "IntervalListMin").Text = "2";
                // These blank detail bounds are expected to be stored as 5 and 10.
                Box<TextBox>(dialog, "IntervalDetailMin").Text = "";
                Box<TextBox>(dialog, "IntervalDetailMax").Text = "";
                Box<TextBox>(dialog, "FilterUrls").Text = "ads.example";
                ((Button)dialog.AcceptButton).PerformClick();
            });
            var cfg = plugin.FrmPlugin.Session.Cfg;
            Assert.Equal("{62}", cfg.PhoneFormat);
            Assert.Equal("8##9", cfg.FilterPhoneInitial);
            Assert.True(cfg.IsSaveOnlyHasPhone);
            // The order is list min, list max, detail min, detail max: 2 was typed, list max is
            // untouched and expected at 5, and the blank detail pair became 5 and 10.
            Assert.Equal(new[] { 2, 5, 5, 10 }, new[] { cfg.IntervalListMin, cfg.IntervalListMax, cfg.IntervalDetailMin, cfg.IntervalDetailMax });
            Assert.Equal("ads.example", cfg.FilterUrls);

            var reopened = Open(plugin);
            Ui.Run(() =>
            {
                Assert.Equal("{62}", Box<ComboBox>(reopened, "PhoneFormat").Text);
                Assert.Equal("10", Box<TextBox>(reopened, "IntervalDetailMax").Text);
                Assert.False(Box<TextBox>(reopened, "Username").Enabled);
                reopened.Close();
                plugin.PluginForm().Close();
            });
        }

        [Fact]
        public void PhonePreviewFollowsFormatAndInitialsAndResetShowsDefaults()
        {
            var plugin = Ui.Load("preview");
            var dialog = Open(plugin);
            Ui.Run(() =>
            {
                Box<ComboBox>(dialog, "PhoneFormat").SelectedIndex = 0;
                Box<TextBox>(dialog, "FilterPhoneInitial").Text = "8 ## 9";
                // Format 0 with the initials 8 ## 9 is expected to preview +628/// and +629///,
                // each followed by <br>, and then the translated phone-initial hint.
                Assert.Equal("+628///<br>+629///<br>" + BaseConfig<TranslationText>.Current.PhoneInitial, Box<Label>(dialog, "FilterPhoneInitialInfo").Text);
                Box<TextBox>(dialog, "IntervalDetailMax").Text = "30";
                // Reset is expected to replace the typed 30 with 5 and to restore the initials of
                // a fresh AppSettings.
                Box<Button>(dialog, "BtnReset").PerformClick();
                Assert.Equal("5", Box<TextBox>(dialog, "IntervalDetailMax").Text);
                Assert.Equal(new AppSettings().FilterPhoneInitial, Box<TextBox>(dialog, "FilterPhoneInitial").Text);
                dialog.Close();
                plugin.PluginForm().Close();
            });
        }
    }
}
