using System;
using System.Windows.Forms;
using Obsalin;

// Does the host program's part: makes an account and the menu, loads the plug-in and shows its
// window; with the argument "start" it also starts a run once the window shows.
static class Program
{
    [STAThread]
    static void Main(string[] args)
    {
        var plugin = new AppPlugin(new Account { Code = "DBI", Id = "1" }, new FrmMenu());
        var window = plugin.PluginForm();
        if (args.Length > 0 && args[0] == "start")
            window.Shown += (sender, e) => plugin.Start();
        Application.Run(window);
    }
}
