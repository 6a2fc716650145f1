/*
 * Adds a FileName column in front of the base columns, so each row shows the file its entry came
 * from; the default sort still finds Timestamp, now at position 2.
 */
using LogViewer.Filter;
using System.Collections.Generic;
using System.Windows.Forms;

namespace LogViewer.FormItems
{
    class LogListView_Grep : LogListView
    {
        public LogListView_Grep()
        {

        }

        protected override List<LogListColumns> CreateColumnList()
        {
            return new List<LogListColumns>()
            {
                LogListColumns.FileName,
                LogListColumns.Level,
                LogListColumns.Timestamp,
                LogListColumns.EventType,
                LogListColumns.Model,
                LogListColumns.Ethernet,
                LogListColumns.Hostname,
                LogListColumns.Message,
            };
        }
    }
}
