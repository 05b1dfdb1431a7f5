// Stand-in for the Sunny.UI control library (not served by any registry): thin subclasses of
// the WinForms controls, with only the members the plug-in calls.
using System;
using System.Windows.Forms;

namespace Sunny.UI
{
    public class UIForm : Form
    {
        public void ShowSuccessDialog(string message, bool showMask)
        {
            // showMask is ignored and the dialog opens without blocking here, unlike Sunny.UI,
            // whose success dialog is shown modally.
            var dialog = new Form { Text = "Success", Width = 400, Height = 150, StartPosition = FormStartPosition.CenterScreen };
            dialog.Controls.Add(new Label { Text = message, Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter });
            dialog.Show();
        }
    }

    public class UIEditForm : UIForm
    {
        public event EventHandler ButtonOkClick;

        public UIEditForm()
        {
            var bar = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.RightToLeft };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK" };
            ok.Click += (s, e) =>
            {
                ButtonOkClick?.Invoke(this, e);
                DialogResult = DialogResult.OK;
                Close();
            };
            bar.Controls.Add(cancel);
            bar.Controls.Add(ok);
            Controls.Add(bar);
            AcceptButton = ok;
            CancelButton = cancel;
        }
    }

    public class UITabControl : TabControl { }
    public class UITextBox : TextBox { }
    public class UILabel : Label { }
    public class UISymbolButton : Button { }
    public class UICheckBox : CheckBox { }
    public class UIComboBox : ComboBox { }

    public class BaseConfig<T> where T : new()
    {
        public static T Current { get; set; } = new T();
    }
}
