using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LogViewer.DetailSearch;
using LogViewer.LogForm;

namespace LogViewer.Filter
{
    /// <summary>
    /// Time stamp column: start and end date-time. The window hosts Dialog_Search_Timestamp, whose
    /// controls, checks and OK/Cancel buttons it uses, on a copy of the filter; Set_FilterStatus
    /// copies that back.
    /// </summary>
    public class FilterDialog_TimeStamp : FilterBaseDialog
    {
        private readonly TimeStampFilter _filter;
        private readonly TimeStampFilter _edit = new TimeStampFilter();
        private Dialog_Search_Timestamp _timeDialog;

        public FilterDialog_TimeStamp(List<LogInfo> candidates, TimeStampFilter filter, Point location, Size headerSize)
            : base(location, headerSize)
        {
            _filter = filter;
            _edit.CopyFrom(filter);
            // A range never set starts at the first and last time of the candidate rows.
            if (_edit.StartTime == default(DateTime) && candidates.Count > 0)
            {
                _edit.StartTime = Truncate(candidates.Min(info => info.TimeStamp).ToLocalTime());
                _edit.EndTime = Truncate(candidates.Max(info => info.TimeStamp).ToLocalTime());
            }
            _timeDialog = new Dialog_Search_Timestamp(_edit);
            _timeDialog.TopLevel = false;
            _timeDialog.FormBorderStyle = FormBorderStyle.None;
            _timeDialog.Location = Point.Empty;
            // Its OK handlers close it and then store the times in _edit; it stays in this window,
            // and the handlers added here run last and close this window.
            _timeDialog.FormClosing += (s, e) => { e.Cancel = !IsDisposed; };
            Button innerOK = (Button)_timeDialog.Controls["Button_OK"];
            Button innerCancel = (Button)_timeDialog.Controls["Button_Cancel"];
            innerOK.Click += (s, e) => { DialogResult = DialogResult.OK; Close(); };
            innerCancel.Click += (s, e) => { DialogResult = DialogResult.Cancel; Close(); };
            AcceptButton = innerOK;
            CancelButton = innerCancel;
            Panel_Buttons.Visible = false;
            Panel_Content.Padding = Padding.Empty;
            Panel_Content.Controls.Add(_timeDialog);
            ClientSize = _timeDialog.Size + Padding.Size;
            _timeDialog.Show();
        }

        private static DateTime Truncate(DateTime time)
        {
            return new DateTime(time.Year, time.Month, time.Day, time.Hour, time.Minute, time.Second);
        }

        public override void Set_FilterStatus()
        {
            _filter.CopyFrom(_edit);
        }
    }
}
