/*
 * Wraps an account and a menu object as a plugin, builds a plugin form and a template form linked
 * to it, and forwards start, stop and reset calls to the plugin form.
 */
using System.Threading.Tasks;
using Microsoft.CSharp.RuntimeBinder;

namespace Obsalin
{
	public class AppPlugin : IPlugin2
	{
		public readonly Account Account;

		public readonly FrmDirektoribisnisId FrmPlugin;

		public readonly FrmTemplate FrmTemplate;

		public AppPlugin(Account account, object frmMenu)
		{
			Account = account;
			FrmPlugin = new FrmDirektoribisnisId(account, (dynamic)frmMenu);
			// FrmPlugin must already exist, since the template form receives it.
			FrmTemplate = new FrmTemplate(account, (dynamic)frmMenu, FrmPlugin);
		}

		public string Name()
		{
			// Joins the account code and id with a separator decoded by SERT.
			return Account.Code + Module1.SERT("\uf31a", 2101343027) + Account.Id;
		}

		public FrmTemplate PluginForm()
		{
			return FrmTemplate;
		}

		public async Task Start()
		{
			FrmPlugin.Start();
		}

		public void Stop()
		{
			FrmPlugin.Close();
		}

		public void ResetCount()
		{
			FrmPlugin.ResetCount();
		}
	}
}
