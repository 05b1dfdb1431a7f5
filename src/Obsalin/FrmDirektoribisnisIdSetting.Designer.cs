using System.Drawing;
using System.Windows.Forms;
using Sunny.UI;

namespace Obsalin
{
    partial class FrmDirektoribisnisIdSetting
    {
        private void InitializeComponent()
        {
            Tab1 = new UITabControl { Dock = DockStyle.Fill };
            TabOptions = new TabPage();
            TabFilters = new TabPage();
            LblLogin = new UILabel { Location = new Point(10, 10), Size = new Size(150, 23) };
            LblUsername = new UILabel { Location = new Point(20, 40), Size = new Size(120, 23) };
            Username = new UITextBox { Location = new Point(140, 37), Size = new Size(200, 23) };
            LblPassword = new UILabel { Location = new Point(20, 70), Size = new Size(120, 23) };
            Password = new UITextBox { Location = new Point(140, 67), Size = new Size(200, 23), UseSystemPasswordChar = true };
            LblOptions = new UILabel { Location = new Point(10, 105), Size = new Size(150, 23) };
            LblPhoneFormat = new UILabel { Location = new Point(20, 135), Size = new Size(120, 23), Text = "Phone format" };
            PhoneFormat = new UIComboBox { Location = new Point(140, 132), Size = new Size(200, 23), DropDownStyle = ComboBoxStyle.DropDownList };
            PhoneFormat.Items.AddRange(new object[] { "{+62}", "{62}", "{0}" });
            LblFilterPhoneInitial = new UILabel { Location = new Point(20, 165), Size = new Size(120, 23), Text = "Phone initials" };
            FilterPhoneInitial = new UITextBox { Location = new Point(140, 162), Size = new Size(200, 23) };
            FilterPhoneInitialInfo = new UILabel { Location = new Point(350, 135), Size = new Size(220, 80) };
            IsSaveOnlyHasPhone = new UICheckBox { Location = new Point(140, 192), Size = new Size(300, 23) };
            LblInterval = new UILabel { Location = new Point(10, 230), Size = new Size(150, 23) };
            LblIntervalList = new UILabel { Location = new Point(20, 260), Size = new Size(120, 23) };
            IntervalListMin = new UITextBox { Location = new Point(140, 257), Size = new Size(50, 23) };
            LblIntervalListTo = new UILabel { Location = new Point(195, 260), Size = new Size(15, 23), Text = "-" };
            IntervalListMax = new UITextBox { Location = new Point(210, 257), Size = new Size(50, 23) };
            LblSecond1 = new UILabel { Location = new Point(265, 260), Size = new Size(80, 23) };
            LblIntervalNextPage = new UILabel { Location = new Point(20, 290), Size = new Size(120, 23) };
            IntervalNextPageMin = new UITextBox { Location = new Point(140, 287), Size = new Size(50, 23) };
            LblIntervalNextPageTo = new UILabel { Location = new Point(195, 290), Size = new Size(15, 23), Text = "-" };
            IntervalNextPageMax = new UITextBox { Location = new Point(210, 287), Size = new Size(50, 23) };
            LblSecond2 = new UILabel { Location = new Point(265, 290), Size = new Size(80, 23) };
            LblIntervalDetail = new UILabel { Location = new Point(20, 320), Size = new Size(120, 23) };
            IntervalDetailMin = new UITextBox { Location = new Point(140, 317), Size = new Size(50, 23) };
            LblIntervalDetailTo = new UILabel { Location = new Point(195, 320), Size = new Size(15, 23), Text = "-" };
            IntervalDetailMax = new UITextBox { Location = new Point(210, 317), Size = new Size(50, 23) };
            LblSecond3 = new UILabel { Location = new Point(265, 320), Size = new Size(80, 23) };
            BtnReset = new UISymbolButton { Location = new Point(440, 312), Size = new Size(130, 30) };
            LblFilterUrls = new UILabel { Location = new Point(10, 10), Size = new Size(300, 23) };
            FilterUrls = new UITextBox { Location = new Point(10, 40), Size = new Size(560, 300), Multiline = true, ScrollBars = ScrollBars.Vertical };

            Load += FrmDirektoribisnisIdSetting_Load;
            PhoneFormat.SelectedIndexChanged += PhoneFormat_SelectedIndexChanged;
            FilterPhoneInitial.TextChanged += FilterPhoneInitial_TextChanged;
            IsSaveOnlyHasPhone.CheckedChanged += IsSaveOnlyHasPhone_CheckedChanged;
            BtnReset.Click += BtnReset_Click;
            ButtonOkClick += btnOK_Click;

            TabOptions.Controls.AddRange(new Control[] { LblLogin, LblUsername, Username, LblPassword, Password, LblOptions, LblPhoneFormat, PhoneFormat, LblFilterPhoneInitial, FilterPhoneInitial, FilterPhoneInitialInfo, IsSaveOnlyHasPhone, LblInterval, LblIntervalList, IntervalListMin, LblIntervalListTo, IntervalListMax, LblSecond1, LblIntervalNextPage, IntervalNextPageMin, LblIntervalNextPageTo, IntervalNextPageMax, LblSecond2, LblIntervalDetail, IntervalDetailMin, LblIntervalDetailTo, IntervalDetailMax, LblSecond3, BtnReset });
            TabFilters.Controls.AddRange(new Control[] { LblFilterUrls, FilterUrls });
            Tab1.TabPages.AddRange(new[] { TabOptions, TabFilters });
            Controls.Add(Tab1);
            Tab1.BringToFront();
            ClientSize = new Size(600, 430);
            StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
