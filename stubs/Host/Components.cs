// Stand-in for the host program's result and log controls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Sunny.UI;

namespace Obsalin.Components
{
    /// <summary>Shows each row's filled text properties, a column for each property name.</summary>
    public class ResultView : ListView
    {
        public List<Lead> Datas { get; } = new List<Lead>();

        public ResultView()
        {
            View = View.Details;
            FullRowSelect = true;
            Columns.Add("No", "#", 60);
        }

        public void AddData(object data)
        {
            var item = new ListViewItem((Items.Count + 1).ToString());
            foreach (var property in data.GetType().GetProperties().Where(p => p.PropertyType == typeof(string)))
            {
                if (!(property.GetValue(data) is string value) || value == "") continue;
                var column = Columns.Cast<ColumnHeader>().FirstOrDefault(c => c.Name == property.Name) ?? Columns.Add(property.Name, property.Name, 150);
                while (item.SubItems.Count <= column.Index) item.SubItems.Add("");
                item.SubItems[column.Index].Text = value;
            }
            Items.Add(item);
            if (data is Lead lead)
            {
                lead.Progres = 2;
                Datas.Add(lead);
            }
        }

        public void Translate()
        {
            Columns[0].Text = BaseConfig<TranslationText>.Current.Results;
        }
    }

    public class LogView : ListView
    {
        public List<Log> Datas { get; } = new List<Log>();

        public LogView()
        {
            View = View.Details;
            FullRowSelect = true;
            Columns.Add("Time", 80);
            Columns.Add("Category", 80);
            Columns.Add("Message", 800);
        }

        public void AddData(string tool, string message, string category, bool addToDebug)
        {
            var log = new Log { Time = DateTime.Now, Tool = tool, Message = message, Category = category };
            Datas.Add(log);
            Items.Add(new ListViewItem(new[] { log.Time.ToString("HH:mm:ss"), category, message }));
            if (addToDebug) App.Debug(message, tool);
        }

        public void Translate()
        {
            Columns[2].Text = BaseConfig<TranslationText>.Current.Logs;
        }
    }
}
