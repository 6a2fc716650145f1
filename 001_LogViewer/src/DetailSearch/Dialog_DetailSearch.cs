/*
 * Lets the user pick which log files to search and which row conditions to apply, keeping the
 * choices in a DetailSearchLog that the caller passes by reference. The constructor puts a new log
 * into the caller's variable when it gets null, then fills the target lists and the condition
 * controls in that order. Each check box enables its own controls through Update_Enabled, which
 * also allows OK only when a date range or at least one history file is chosen. Button_OK_Click
 * builds the file list and calls Get_Conditions to copy each control back into InnerFilter. The
 * time-stamp condition is edited on a private copy until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using LogViewer.Filter;
using LogViewer.Log;
using LogViewer.LogForm;
using LogViewer.Properties;

namespace LogViewer.DetailSearch
{
    /// <summary>
    /// Detail search conditions: which dated files (a range of dates) and/or history files to search,
    /// and the conditions of DetailSearchLog.InnerFilter. The dialog opens with the previous search's
    /// choices; only OK writes them back, as DetailSearchLog.Set_LogInfo expects them.
    /// </summary>
    public class Dialog_DetailSearch : Dialog_Search_Base
    {
        private readonly DetailSearchLog _log;
        private readonly List<LogFileInfo> _dateFiles;
        private readonly List<LogFileInfo> _historyFiles;
        /// <summary>Edited by Dialog_Search_Timestamp; copied into the filter on OK only.</summary>
        private readonly TimeStampFilter _timeStamp = new TimeStampFilter();

        private GroupBox GroupBox_Target;
        private CheckBox CB_Date;
        private ComboBox Combo_DateFrom;
        private Label Label_DateTo;
        private ComboBox Combo_DateTo;
        private CheckBox CB_File;
        private CheckedListBox CLB_File;
        private GroupBox GroupBox_Condition;
        private CheckBox CB_Level;
        private CheckedListBox CLB_Level;
        private CheckBox CB_EventType;
        private CheckedListBox CLB_EventType;
        private CheckBox CB_TimeStamp;
        private Button Button_TimeStamp;
        private Label Label_TimeStamp;
        private CheckBox CB_Model;
        private ORTextBox TB_Model;
        private CheckBox CB_EthernetAddr;
        private EthernetTextBox[] TB_EthernetAddr;
        private CheckBox CB_HostName;
        private ORTextBox TB_HostName;
        private Label Label_Message;
        private ORTextBox TB_Message;

        public Dialog_DetailSearch(ref DetailSearchLog log, List<LogFileInfo> dateFiles, List<LogFileInfo> historyFiles)
        {
            if (log == null)
            {
                log = new DetailSearchLog();
            }
            _log = log;
            // Only entries with a Date are kept, sorted by it, so combo index i is _dateFiles[i]
            // and a higher index is a later date.
            _dateFiles = dateFiles.Where(info => !string.IsNullOrEmpty(info.Date)).OrderBy(info => info.Date).ToList();
            _historyFiles = historyFiles;

            InitializeComponent();
            Set_Targets();
            CLB_File.ItemCheck += CLB_File_ItemCheck;
            Set_Conditions();
            // Called directly because a check box whose value did not change raises no
            // CheckedChanged, so its controls would otherwise keep their designer state.
            Update_Enabled(null, EventArgs.Empty);
        }

        /// <summary>
        /// Fills the date range and history lists, selecting what the previous search used.
        /// </summary>
        private void Set_Targets()
        {
            foreach (LogFileInfo info in _dateFiles)
            {
                Combo_DateFrom.Items.Add(info.Name);
                Combo_DateTo.Items.Add(info.Name);
            }
            // Indices of the previous search's files that are still listed here, matched on both
            // Date and FilePath; history files and vanished files give -1 and are dropped.
            List<int> previous = _log.FileList
                .Select(info => _dateFiles.FindIndex(date => date.Date == info.Date && date.FilePath == info.FilePath))
                .Where(index => index >= 0).ToList();
            int last = _dateFiles.Count - 1;
            // With previous indices {3, 1, 4} the range shows 1 to 4; with none, both combos pick
            // the newest date, and with no dated files last is -1, which leaves both empty.
            Combo_DateFrom.SelectedIndex = previous.Count > 0 ? previous.Min() : last;
            Combo_DateTo.SelectedIndex = previous.Count > 0 ? previous.Max() : last;

            foreach (LogFileInfo info in _historyFiles)
            {
                // A history file is ticked again when any previously searched file has the same
                // path, compared case-sensitively.
                bool used = _log.FileList.Any(file => string.Compare(file.FilePath, info.FilePath) == 0);
                CLB_File.Items.Add(info.Name + "  (" + info.FilePath + ")", used);
            }

            // Before the first search (Used is false) Date is ticked whenever dated files exist;
            // afterwards the saved check box states come back.
            CB_Date.Checked = _log.Used ? _log.Checked_Date : _dateFiles.Count > 0;
            CB_File.Checked = _log.Used && _log.Checked_File;
            CB_Date.Enabled = _dateFiles.Count > 0;
            CB_File.Enabled = _historyFiles.Count > 0;
        }

        /// <summary>
        /// Shows the conditions the DetailSearchLog carries.
        /// </summary>
        private void Set_Conditions()
        {
            FilterManager filter = _log.InnerFilter;
            CB_Level.Checked = Set_CheckList(CLB_Level, filter.LevelFilter);
            CB_EventType.Checked = Set_CheckList(CLB_EventType, filter.EventTypeFilter);

            // Edits go to the copy, so Cancel leaves the filter's own time stamp untouched.
            _timeStamp.CopyFrom(filter.TimeStampFilter);
            CB_TimeStamp.Checked = filter.TimeStampFilter.Enabled;
            Set_TimeStampLabel();

            CB_Model.Checked = filter.ModelFilter.Enabled;
            TB_Model.Text = filter.ModelFilter.Text;
            CB_HostName.Checked = filter.HostNameFilter.Enabled;
            TB_HostName.Text = filter.HostNameFilter.Text;
            CB_EthernetAddr.Checked = filter.EthernetAddressFilter.Enabled;
            // The pattern holds six two-character bytes joined by '?': "00?1A?????..." ("??" = any byte).
            string mac = filter.EthernetAddressFilter.Text;
            for (int i = 0; i < TB_EthernetAddr.Length; i++)
            {
                // Byte i starts at i * 3: for "00?1A?..." byte 1 is Substring(3, 2) = "1A"; a
                // pattern too short gives "??" for the missing bytes, and "??" boxes are left as
                // the control created them.
                string part = (mac.Length >= i * 3 + 2) ? mac.Substring(i * 3, 2) : "??";
                if (part != "??")
                {
                    TB_EthernetAddr[i].Text = part;
                    TB_EthernetAddr[i].ForeColor = System.Drawing.SystemColors.WindowText;
                }
            }
            TB_Message.Text = filter.MessageFilter.Text;
        }

        /// <summary>
        /// Lists every item of the filter with its check state and returns Enabled for the caller's
        /// check box.
        /// </summary>
        private static bool Set_CheckList(CheckedListBox list, CheckListFilter filter)
        {
            foreach (string item in filter.Items)
            {
                list.Items.Add(item, filter.IsChecked(item));
            }
            return filter.Enabled;
        }

        /// <summary>
        /// Writes the chosen conditions into InnerFilter: a condition that is ticked enables its filter.
        /// </summary>
        private void Get_Conditions()
        {
            FilterManager filter = _log.InnerFilter;
            Get_CheckList(CLB_Level, CB_Level.Checked, filter.LevelFilter);
            Get_CheckList(CLB_EventType, CB_EventType.Checked, filter.EventTypeFilter);

            filter.TimeStampFilter.CopyFrom(_timeStamp);
            filter.TimeStampFilter.Enabled = CB_TimeStamp.Checked;

            filter.ModelFilter.Enabled = CB_Model.Checked;
            // Unticked conditions are stored with empty text, so a reopened dialog shows an empty
            // box.
            filter.ModelFilter.Text = CB_Model.Checked ? TB_Model.Text.Trim() : "";
            filter.HostNameFilter.Enabled = CB_HostName.Checked;
            filter.HostNameFilter.Text = CB_HostName.Checked ? TB_HostName.Text.Trim() : "";
            filter.EthernetAddressFilter.Enabled = CB_EthernetAddr.Checked;
            // Boxes "0", "1a", "", "**", "ff", "3" give "00?1A??????FF?03", which Set_Conditions
            // reads back at offsets 0, 3, 6 and so on.
            filter.EthernetAddressFilter.Text = CB_EthernetAddr.Checked
                ? string.Join("?", TB_EthernetAddr.Select(box => Get_MacByte(box.Text))) : "";
            // The message condition always applies; an empty text matches every row.
            filter.MessageFilter.Text = TB_Message.Text.Trim();
        }

        private static void Get_CheckList(CheckedListBox list, bool enabled, CheckListFilter filter)
        {
            for (int i = 0; i < list.Items.Count; i++)
            {
                // The item text is the key, so each listed item gets its state written whether or
                // not the condition is ticked.
                filter.SetCheckState((string)list.Items[i], list.GetItemChecked(i));
            }
            filter.Enabled = enabled;
        }

        /// <summary>
        /// One byte of the MAC pattern: "**" or an empty box is any byte, "5" becomes "05".
        /// </summary>
        private static string Get_MacByte(string text)
        {
            text = text.Trim();
            if (text.Length == 0 || text == "**")
            {
                return "??";
            }
            return text.PadLeft(2, '0').ToUpperInvariant();
        }

        private void Update_Enabled(object sender, EventArgs e)
        {
            Combo_DateFrom.Enabled = Combo_DateTo.Enabled = CB_Date.Checked;
            CLB_File.Enabled = CB_File.Checked;
            CLB_Level.Enabled = CB_Level.Checked;
            CLB_EventType.Enabled = CB_EventType.Checked;
            Button_TimeStamp.Enabled = CB_TimeStamp.Checked;
            TB_Model.Enabled = CB_Model.Checked;
            TB_HostName.Enabled = CB_HostName.Checked;
            foreach (EthernetTextBox box in TB_EthernetAddr)
            {
                box.Enabled = CB_EthernetAddr.Checked;
            }
            // Date ticked with no dated file selected (index -1) and no history file ticked leaves
            // OK disabled.
            Button_OK.Enabled = (CB_Date.Checked && Combo_DateFrom.SelectedIndex >= 0)
                || (CB_File.Checked && CLB_File.CheckedIndices.Count > 0);
        }

        private void CLB_File_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // CheckedIndices changes only after this event, so re-evaluate once it has.
            BeginInvoke(new EventHandler(Update_Enabled), sender, e);
        }

        private void Button_TimeStamp_Click(object sender, EventArgs e)
        {
            using (Dialog_Search_Timestamp dlg = new Dialog_Search_Timestamp(_timeStamp))
            {
                dlg.ShowDialog(this);
            }
            // The label is refreshed after the time-stamp dialog closes, whatever it returned.
            Set_TimeStampLabel();
        }

        private void Set_TimeStampLabel()
        {
            const string format = "yyyy/MM/dd HH:mm:ss";
            // An end time alone shows " - " followed by it; neither time gives just " - ".
            Label_TimeStamp.Text = string.Format("{0} - {1}",
                _timeStamp.EnableStartTime ? _timeStamp.StartTime.ToString(format) : "",
                _timeStamp.EnableEndTime ? _timeStamp.EndTime.ToString(format) : "");
        }

        private void Button_OK_Click(object sender, EventArgs e)
        {
            // Files: the dated files between the two chosen dates, newest first (Set_LogInfo stops
            // adding once its cap is reached, so the newest rows are kept), then the ticked history files.
            List<LogFileInfo> files = new List<LogFileInfo>();
            if (CB_Date.Checked)
            {
                // Min and Max allow the two combos in either order: From 5 and To 2 give
                // GetRange(2, 4), the files at 2 to 5, added as 5, 4, 3, 2.
                int from = Math.Min(Combo_DateFrom.SelectedIndex, Combo_DateTo.SelectedIndex);
                int to = Math.Max(Combo_DateFrom.SelectedIndex, Combo_DateTo.SelectedIndex);
                // AsEnumerable makes Reverse the LINQ version, which returns a new sequence;
                // List.Reverse would reverse in place and return nothing.
                files.AddRange(_dateFiles.GetRange(from, to - from + 1).AsEnumerable().Reverse());
            }
            if (CB_File.Checked)
            {
                // CheckedIndices follow list order, and the list was filled in _historyFiles
                // order, so each index maps straight to its file.
                foreach (int index in CLB_File.CheckedIndices)
                {
                    files.Add(_historyFiles[index]);
                }
            }
            _log.FileList = files;
            _log.Checked_Date = CB_Date.Checked;
            _log.Checked_File = CB_File.Checked;
            Get_Conditions();
            // Set last, so the next opening restores the saved check box states instead of the
            // first-use defaults.
            _log.Used = true;
        }

        /// <summary>
        /// Button_OK and Button_Cancel come from the base dialog; the six MAC boxes are 44 pixels
        /// apart with a ":" label before each one after the first.
        /// </summary>
        private void InitializeComponent()
        {
            this.GroupBox_Target = new System.Windows.Forms.GroupBox();
            this.CB_Date = new System.Windows.Forms.CheckBox();
            this.Combo_DateFrom = new System.Windows.Forms.ComboBox();
            this.Label_DateTo = new System.Windows.Forms.Label();
            this.Combo_DateTo = new System.Windows.Forms.ComboBox();
            this.CB_File = new System.Windows.Forms.CheckBox();
            this.CLB_File = new System.Windows.Forms.CheckedListBox();
            this.GroupBox_Condition = new System.Windows.Forms.GroupBox();
            this.CB_Level = new System.Windows.Forms.CheckBox();
            this.CLB_Level = new System.Windows.Forms.CheckedListBox();
            this.CB_EventType = new System.Windows.Forms.CheckBox();
            this.CLB_EventType = new System.Windows.Forms.CheckedListBox();
            this.CB_TimeStamp = new System.Windows.Forms.CheckBox();
            this.Button_TimeStamp = new System.Windows.Forms.Button();
            this.Label_TimeStamp = new System.Windows.Forms.Label();
            this.CB_Model = new System.Windows.Forms.CheckBox();
            this.TB_Model = new LogViewer.ORTextBox();
            this.CB_EthernetAddr = new System.Windows.Forms.CheckBox();
            this.TB_EthernetAddr = new LogViewer.EthernetTextBox[6];
            this.CB_HostName = new System.Windows.Forms.CheckBox();
            this.TB_HostName = new LogViewer.ORTextBox();
            this.Label_Message = new System.Windows.Forms.Label();
            this.TB_Message = new LogViewer.ORTextBox();
            this.GroupBox_Target.SuspendLayout();
            this.GroupBox_Condition.SuspendLayout();
            this.SuspendLayout();
            // 
            // GroupBox_Target
            // 
            this.GroupBox_Target.Controls.Add(this.CB_Date);
            this.GroupBox_Target.Controls.Add(this.Combo_DateFrom);
            this.GroupBox_Target.Controls.Add(this.Label_DateTo);
            this.GroupBox_Target.Controls.Add(this.Combo_DateTo);
            this.GroupBox_Target.Controls.Add(this.CB_File);
            this.GroupBox_Target.Controls.Add(this.CLB_File);
            this.GroupBox_Target.Location = new System.Drawing.Point(12, 12);
            this.GroupBox_Target.Name = "GroupBox_Target";
            this.GroupBox_Target.Size = new System.Drawing.Size(576, 180);
            this.GroupBox_Target.TabIndex = 0;
            this.GroupBox_Target.Text = "Search target";
            // 
            // CB_Date
            // 
            this.CB_Date.AutoSize = true;
            this.CB_Date.Location = new System.Drawing.Point(12, 24);
            this.CB_Date.Name = "CB_Date";
            this.CB_Date.Text = "Date";
            this.CB_Date.CheckedChanged += new System.EventHandler(this.Update_Enabled);
            // 
            // Combo_DateFrom
            // 
            this.Combo_DateFrom.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Combo_DateFrom.Location = new System.Drawing.Point(140, 22);
            this.Combo_DateFrom.Name = "Combo_DateFrom";
            this.Combo_DateFrom.Size = new System.Drawing.Size(140, 21);
            // 
            // Label_DateTo
            // 
            this.Label_DateTo.AutoSize = true;
            this.Label_DateTo.Location = new System.Drawing.Point(290, 25);
            this.Label_DateTo.Name = "Label_DateTo";
            this.Label_DateTo.Text = "-";
            // 
            // Combo_DateTo
            // 
            this.Combo_DateTo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Combo_DateTo.Location = new System.Drawing.Point(308, 22);
            this.Combo_DateTo.Name = "Combo_DateTo";
            this.Combo_DateTo.Size = new System.Drawing.Size(140, 21);
            // 
            // CB_File
            // 
            this.CB_File.AutoSize = true;
            this.CB_File.Location = new System.Drawing.Point(12, 56);
            this.CB_File.Name = "CB_File";
            this.CB_File.Text = "File";
            this.CB_File.CheckedChanged += new System.EventHandler(this.Update_Enabled);
            // 
            // CLB_File
            // 
            this.CLB_File.CheckOnClick = true;
            this.CLB_File.HorizontalScrollbar = true;
            this.CLB_File.Location = new System.Drawing.Point(140, 54);
            this.CLB_File.Name = "CLB_File";
            this.CLB_File.Size = new System.Drawing.Size(424, 114);
            // 
            // GroupBox_Condition
            // 
            this.GroupBox_Condition.Controls.Add(this.CB_Level);
            this.GroupBox_Condition.Controls.Add(this.CLB_Level);
            this.GroupBox_Condition.Controls.Add(this.CB_EventType);
            this.GroupBox_Condition.Controls.Add(this.CLB_EventType);
            this.GroupBox_Condition.Controls.Add(this.CB_TimeStamp);
            this.GroupBox_Condition.Controls.Add(this.Button_TimeStamp);
            this.GroupBox_Condition.Controls.Add(this.Label_TimeStamp);
            this.GroupBox_Condition.Controls.Add(this.CB_Model);
            this.GroupBox_Condition.Controls.Add(this.TB_Model);
            this.GroupBox_Condition.Controls.Add(this.CB_EthernetAddr);
            this.GroupBox_Condition.Controls.Add(this.CB_HostName);
            this.GroupBox_Condition.Controls.Add(this.TB_HostName);
            this.GroupBox_Condition.Controls.Add(this.Label_Message);
            this.GroupBox_Condition.Controls.Add(this.TB_Message);
            this.GroupBox_Condition.Location = new System.Drawing.Point(12, 200);
            this.GroupBox_Condition.Name = "GroupBox_Condition";
            this.GroupBox_Condition.Size = new System.Drawing.Size(576, 320);
            this.GroupBox_Condition.TabIndex = 1;
            this.GroupBox_Condition.Text = "Search conditions";
            // 
            // CB_Level
            // 
            this.CB_Level.AutoSize = true;
            this.CB_Level.Location = new System.Drawing.Point(12, 24);
            this.CB_Level.Name = "CB_Level";
            this.CB_Level.Text = "Level";
            this.CB_Level.CheckedChanged += new System.EventHandler(this.Update_Enabled);
            // 
            // CLB_Level
            // 
            this.CLB_Level.CheckOnClick = true;
            this.CLB_Level.Location = new System.Drawing.Point(12, 48);
            this.CLB_Level.Name = "CLB_Level";
            this.CLB_Level.Size = new System.Drawing.Size(260, 112);
            // 
            // CB_EventType
            // 
            this.CB_EventType.AutoSize = true;
            this.CB_EventType.Location = new System.Drawing.Point(290, 24);
            this.CB_EventType.Name = "CB_EventType";
            this.CB_EventType.Text = "Event type";
            this.CB_EventType.CheckedChanged += new System.EventHandler(this.Update_Enabled);
            // 
            // CLB_EventType
            // 
            this.CLB_EventType.CheckOnClick = true;
            this.CLB_EventType.Location = new System.Drawing.Point(290, 48);
            this.CLB_EventType.Name = "CLB_EventType";
            this.CLB_EventType.Size = new System.Drawing.Size(274, 112);
            // 
            // CB_TimeStamp
            // 
            this.CB_TimeStamp.AutoSize = true;
            this.CB_TimeStamp.Location = new System.Drawing.Point(12, 172);
            this.CB_TimeStamp.Name = "CB_TimeStamp";
            this.CB_TimeStamp.Text = "Time stamp";
            this.CB_TimeStamp.CheckedChanged += new System.EventHandler(this.Update_Enabled);
            // 
            // Button_TimeStamp
            // 
            this.Button_TimeStamp.Location = new System.Drawing.Point(140, 168);
            this.Button_TimeStamp.Name = "Button_TimeStamp";
            this.Button_TimeStamp.Size = new System.Drawing.Size(80, 23);
            this.Button_TimeStamp.Text = "Set...";
            this.Button_TimeStamp.UseVisualStyleBackColor = true;
            this.Button_TimeStamp.Click += new System.EventHandler(this.Button_TimeStamp_Click);
            // 
            // Label_TimeStamp
            // 
            this.Label_TimeStamp.AutoSize = true;
            this.Label_TimeStamp.Location = new System.Drawing.Point(230, 173);
            this.Label_TimeStamp.Name = "Label_TimeStamp";
            // 
            // CB_Model
            // 
            this.CB_Model.AutoSize = true;
            this.CB_Model.Location = new System.Drawing.Point(12, 204);
            this.CB_Model.Name = "CB_Model";
            this.CB_Model.Text = "Model";
            this.CB_Model.CheckedChanged += new System.EventHandler(this.Update_Enabled);
            // 
            // TB_Model
            // 
            this.TB_Model.Location = new System.Drawing.Point(140, 202);
            this.TB_Model.Name = "TB_Model";
            this.TB_Model.Size = new System.Drawing.Size(424, 20);
            this.TB_Model.Cue = Resources.WildCard;
            // 
            // CB_EthernetAddr
            // 
            this.CB_EthernetAddr.AutoSize = true;
            this.CB_EthernetAddr.Location = new System.Drawing.Point(12, 234);
            this.CB_EthernetAddr.Name = "CB_EthernetAddr";
            this.CB_EthernetAddr.Text = "Ethernet address";
            this.CB_EthernetAddr.CheckedChanged += new System.EventHandler(this.Update_Enabled);
            // 
            // TB_EthernetAddr
            // 
            for (int i = 0; i < this.TB_EthernetAddr.Length; i++)
            {
                this.TB_EthernetAddr[i] = new LogViewer.EthernetTextBox();
                this.TB_EthernetAddr[i].Location = new System.Drawing.Point(140 + i * 44, 232);
                this.TB_EthernetAddr[i].MaxLength = 2;
                this.TB_EthernetAddr[i].Name = "TB_EthernetAddr" + i;
                this.TB_EthernetAddr[i].Size = new System.Drawing.Size(32, 20);
                this.GroupBox_Condition.Controls.Add(this.TB_EthernetAddr[i]);
                if (i > 0)
                {
                    Label separator = new System.Windows.Forms.Label();
                    separator.AutoSize = true;
                    separator.Location = new System.Drawing.Point(140 + i * 44 - 11, 235);
                    separator.Text = ":";
                    this.GroupBox_Condition.Controls.Add(separator);
                }
            }
            // 
            // CB_HostName
            // 
            this.CB_HostName.AutoSize = true;
            this.CB_HostName.Location = new System.Drawing.Point(12, 264);
            this.CB_HostName.Name = "CB_HostName";
            this.CB_HostName.Text = "Host name";
            this.CB_HostName.CheckedChanged += new System.EventHandler(this.Update_Enabled);
            // 
            // TB_HostName
            // 
            this.TB_HostName.Location = new System.Drawing.Point(140, 262);
            this.TB_HostName.Name = "TB_HostName";
            this.TB_HostName.Size = new System.Drawing.Size(424, 20);
            this.TB_HostName.Cue = Resources.WildCard;
            // 
            // Label_Message
            // 
            this.Label_Message.AutoSize = true;
            this.Label_Message.Location = new System.Drawing.Point(30, 294);
            this.Label_Message.Name = "Label_Message";
            this.Label_Message.Text = "Message";
            // 
            // TB_Message
            // 
            this.TB_Message.Location = new System.Drawing.Point(140, 292);
            this.TB_Message.Name = "TB_Message";
            this.TB_Message.Size = new System.Drawing.Size(424, 20);
            this.TB_Message.Cue = Resources.WildCard;
            // 
            // Button_OK
            // 
            this.Button_OK.Location = new System.Drawing.Point(420, 530);
            this.Button_OK.Size = new System.Drawing.Size(80, 25);
            this.Button_OK.TabIndex = 2;
            this.Button_OK.Click += new System.EventHandler(this.Button_OK_Click);
            // 
            // Button_Cancel
            // 
            this.Button_Cancel.Location = new System.Drawing.Point(508, 530);
            this.Button_Cancel.Size = new System.Drawing.Size(80, 25);
            this.Button_Cancel.TabIndex = 3;
            // 
            // Dialog_DetailSearch
            // 
            this.AcceptButton = this.Button_OK;
            this.CancelButton = this.Button_Cancel;
            this.ClientSize = new System.Drawing.Size(600, 566);
            this.Controls.Add(this.GroupBox_Target);
            this.Controls.Add(this.GroupBox_Condition);
            this.Name = "Dialog_DetailSearch";
            this.Text = "Detail Search";
            this.GroupBox_Target.ResumeLayout(false);
            this.GroupBox_Target.PerformLayout();
            this.GroupBox_Condition.ResumeLayout(false);
            this.GroupBox_Condition.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
