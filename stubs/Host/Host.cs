// Stand-in for the host program that loads the plug-in: its plug-in contract, account, windows,
// shared settings and data classes, with only the members the plug-in calls.
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using Sunny.UI;

namespace Obsalin
{
    public interface IPlugin2
    {
        string Name();
        FrmTemplate PluginForm();
        Task Start();
        void Stop();
        void ResetCount();
    }

    public class Account
    {
        public string Code { get; set; }
        public string Id { get; set; }
    }

    /// <summary>The host's menu window; the plug-in reports each account's count to it.</summary>
    public class FrmMenu : DynamicObject
    {
        public Account Account { get; private set; }
        public string Count { get; private set; }

        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            Account = args.Length > 0 ? args[0] as Account : null;
            Count = args.Length > 1 ? args[1] as string : null;
            result = null;
            return true;
        }
    }

    public class FrmTemplate : Form
    {
        public FrmTemplate(Account account, object menu, Form plugin)
        {
            Text = account.Code + " " + account.Id;
            Width = 1000;
            Height = 700;
            plugin.TopLevel = false;
            plugin.FormBorderStyle = FormBorderStyle.None;
            plugin.Dock = DockStyle.Fill;
            Controls.Add(plugin);
            plugin.Show();
        }
    }

    public class FrmWithWaiting : UIForm
    {
        public void ShowWaiting(int seconds)
        {
            (TopLevelControl ?? this).Text = $"Waiting {seconds} s";
        }
    }

    public class FrmWithCallBack : FrmWithWaiting { }

    public static class App
    {
        public static string PathSessions = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Sessions") + Path.DirectorySeparatorChar;
        public static List<Form> TranslateForms = new List<Form>();

        public static void Debug(string message, string source)
        {
            System.Diagnostics.Debug.WriteLine($"[{source}] {message}");
        }
    }

    public class TranslationText : BaseConfig<TranslationText>
    {
        public string Category { get; set; } = "Category";
        public string LimitResults { get; set; } = "Limit results";
        public string Data { get; set; } = "Data";
        public string SaveToList { get; set; } = "Save to list";
        public string Options { get; set; } = "Options";
        public string IsDebug { get; set; } = "Debug";
        public string IsLoadImages { get; set; } = "Load images";
        public string Start { get; set; } = "Start";
        public string Stop { get; set; } = "Stop";
        public string Continue { get; set; } = "Continue";
        public string ExportToExcel { get; set; } = "Export to Excel";
        public string OtherOptions { get; set; } = "Other options";
        public string Actions { get; set; } = "Actions";
        public string ClearCache { get; set; } = "Clear cache";
        public string Test { get; set; } = "Test";
        public string Process { get; set; } = "Process";
        public string Results { get; set; } = "Results";
        public string Logs { get; set; } = "Logs";
        public string GetDetail { get; set; } = "Get detail";
        public string DetailDataNotFound { get; set; } = "Detail data not found";
        public string LinkToUserNotFound { get; set; } = "Link to user not found";
        public string DuplicateData { get; set; } = "Duplicate data";
        public string Completed { get; set; } = "Process completed";
        public string Filters { get; set; } = "Filters";
        public string Login { get; set; } = "Login";
        public string Username { get; set; } = "Username";
        public string Password { get; set; } = "Password";
        public string IsSaveOnlyHasPhone { get; set; } = "Save only leads with a phone";
        public string Interval { get; set; } = "Interval";
        public string NextPage { get; set; } = "Next page";
        public string Seconds { get; set; } = "seconds";
        public string FilterBlockedUrls { get; set; } = "Blocked URLs";
        public string ResetDefault { get; set; } = "Reset default";
        public string PhoneInitial { get; set; } = "Phone initials, separated by ##";
    }

    public class LeadTarget
    {
        public string Url { get; set; }
        public string Name { get; set; }
    }

    public class Lead
    {
        public string Url { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Postal { get; set; }
        public string Country { get; set; }
        public string Category { get; set; }
        public string ExtId { get; set; }
        public string Phone { get; set; }
        public string Phone2 { get; set; }
        public string Rating { get; set; }
        public string Reviews { get; set; }
        public string Photo { get; set; }
        public string Location { get; set; }
        public string Longitude { get; set; }
        public string Latitude { get; set; }
        public string Website { get; set; }
        public string Email { get; set; }
        public int Progres { get; set; }
    }

    public class Log
    {
        public DateTime Time { get; set; }
        public string Tool { get; set; }
        public string Message { get; set; }
        public string Category { get; set; }
    }

    public class AxData
    {
        public string Url { get; set; }
    }

    /// <summary>The host's record of visited URLs, kept in memory.</summary>
    public static class ResultEntity
    {
        static readonly HashSet<string> Urls = new HashSet<string>();

        public static void Insert(AxData data)
        {
            Urls.Add(data.Url);
        }

        public static bool IsExist(string url)
        {
            return Urls.Contains(url);
        }
    }
}
