using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Obsalin.Components;
using Sunny.UI;

namespace Obsalin
{
    partial class FrmDirektoribisnisId
    {
        private IContainer components = null;
        private UITabControl TabMain;
        private TabPage TabProcess;
        private TabPage TabResult;
        private TabPage TabLogs;
        private Panel PnlTop;
        private UILabel LblCategory;
        private UIComboBox Category;
        private UILabel LblLimitResults;
        private UITextBox LimitResults;
        private UILabel LblOptions;
        private UICheckBox IsDebug;
        private UICheckBox IsLoadImages;
        private UILabel LblData;
        private UILabel LblSaveToList;
        private UISymbolButton BtnProses;
        private UISymbolButton BtnContinue;
        private UISymbolButton BtnExportToExcel;
        private UISymbolButton BtnOtherOptions;
        private UISymbolButton BtnActions;
        private ContextMenuStrip MnActions;
        private ToolStripMenuItem MnClearCache;
        private ToolStripMenuItem MnTest;
        private ProgressBar Progres;
        private SplitContainer MainContainer;
        private ResultView Result;
        private LogView Log;
        private Timer timerSaveSetting;

        private void InitializeComponent()
        {
            components = new Container();
            TabMain = new UITabControl { Dock = DockStyle.Fill };
            TabProcess = new TabPage();
            TabResult = new TabPage();
            TabLogs = new TabPage();
            PnlTop = new Panel { Dock = DockStyle.Top, Height = 150 };
            LblCategory = new UILabel { Location = new Point(10, 13), Size = new Size(100, 23) };
            Category = new UIComboBox { Location = new Point(110, 10), Size = new Size(250, 23) };
            LblLimitResults = new UILabel { Location = new Point(380, 13), Size = new Size(100, 23) };
            LimitResults = new UITextBox { Location = new Point(480, 10), Size = new Size(60, 23), Text = "100" };
            LblOptions = new UILabel { Location = new Point(10, 48), Size = new Size(100, 23) };
            IsDebug = new UICheckBox { Location = new Point(110, 45), Size = new Size(120, 23) };
            IsLoadImages = new UICheckBox { Location = new Point(240, 45), Size = new Size(120, 23) };
            LblData = new UILabel { Location = new Point(380, 48), Size = new Size(100, 23) };
            LblSaveToList = new UILabel { Location = new Point(480, 48), Size = new Size(150, 23) };
            BtnProses = new UISymbolButton { Location = new Point(10, 80), Size = new Size(120, 30) };
            BtnContinue = new UISymbolButton { Location = new Point(135, 80), Size = new Size(120, 30) };
            BtnExportToExcel = new UISymbolButton { Location = new Point(260, 80), Size = new Size(120, 30) };
            BtnOtherOptions = new UISymbolButton { Location = new Point(385, 80), Size = new Size(120, 30) };
            MnClearCache = new ToolStripMenuItem();
            MnTest = new ToolStripMenuItem();
            MnActions = new ContextMenuStrip(components);
            MnActions.Items.AddRange(new ToolStripItem[] { MnClearCache, MnTest });
            BtnActions = new UISymbolButton { Location = new Point(510, 80), Size = new Size(120, 30), ContextMenuStrip = MnActions };
            Progres = new ProgressBar { Location = new Point(10, 118), Size = new Size(620, 20) };
            MainContainer = new SplitContainer { Dock = DockStyle.Fill, Panel2Collapsed = true };
            Result = new ResultView { Dock = DockStyle.Fill };
            Log = new LogView { Dock = DockStyle.Fill };
            timerSaveSetting = new Timer(components) { Interval = 2000 };

            BtnProses.Click += BtnProses_Click;
            BtnOtherOptions.Click += BtnOtherOptions_Click;
            timerSaveSetting.Tick += (sender, e) => SaveSession(false);

            PnlTop.Controls.AddRange(new Control[] { LblCategory, Category, LblLimitResults, LimitResults, LblOptions, IsDebug, IsLoadImages, LblData, LblSaveToList, BtnProses, BtnContinue, BtnExportToExcel, BtnOtherOptions, BtnActions, Progres });
            TabProcess.Controls.Add(MainContainer);
            TabProcess.Controls.Add(PnlTop);
            TabResult.Controls.Add(Result);
            TabLogs.Controls.Add(Log);
            TabMain.TabPages.AddRange(new[] { TabProcess, TabResult, TabLogs });
            Controls.Add(TabMain);
            ClientSize = new Size(984, 661);
            Text = "FrmDirektoribisnisId";
        }
    }
}
