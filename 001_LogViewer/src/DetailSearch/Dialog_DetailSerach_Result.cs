/*
 * Shows the result of a detail search as a filterable list and leaves saving to whoever subscribes
 * to its two save events. Set_NewLog must be called first: it stores the log, resets its filters,
 * loads entries inside a progress dialog and fills the list. Every other member then works through
 * _log and its filter manager. A column header's dropdown opens a modeless filter dialog for that
 * column. When that dialog closes with OK, its handler applies the filter, updates the column's
 * check mark and refilters a clone of the log list into _filteringLogList, which the list view and
 * status bar display.
 */
namespace LogViewer.DetailSearch
{
    using LogViewer.Filter;
    using LogViewer.Log;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class Dialog_DetailSerach_Result : System.Windows.Forms.Form
    {
        /// <summary>
        /// Limit passed to Set_LogInfo; when the reported record count exceeds it, Set_NewLog warns
        /// the user after loading and shows the actual count.
        /// </summary>
        private const int MAX_RECORDS = 10000;
        /// <summary>
        /// Set by Set_NewLog; every handler dereferences it, so none of them may run before a log
        /// has been set.
        /// </summary>
        private LogViewer.Log.DetailSearchLog _log;
        /// <summary>
        /// Current filtered view: null until Set_NewLog runs, then replaced on each refilter and
        /// handed to the list view as its contents.
        /// </summary>
        private List<LogInfo> _filteringLogList;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button Button_Close;
        private System.Windows.Forms.Button Button_SaveToCsv;
        private System.Windows.Forms.Button Button_SaveToLogViewer;
        private System.Windows.Forms.Panel Panel_Main;
        private LogViewer.FormItems.LogListView_Grep _ListView;
        private System.Windows.Forms.ImageList ImageList_Icon;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel StatusLabel;
        private System.Windows.Forms.ImageList imageList1;

        /// <summary>
        /// FontSetter.Fix runs after InitializeComponent so the designer's controls already exist;
        /// the list view's small icons come from imageList1.
        /// </summary>
        public Dialog_DetailSerach_Result()
        {
            this.InitializeComponent();
            FontSetter.Fix(this);
            this._ListView.SmallImageList = this.imageList1;
        }

        private void Dialog_DetailSerach_Result_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Reads the column widths currently on the list view, the counterpart of what
        /// Set_DisplayStatus applies from SearchListColumnWidth.
        /// </summary>
        public ColumnsWidth ColumnsWidthSet
        {
            get
            {
                return this._ListView.ColumnsWidth;
            }
        }

        public LogViewer.FormItems.LogListView LogListView
        {
            get
            {
                return this._ListView;
            }
        }

        public LogViewer.Log.DetailSearchLog Log
        {
            get
            {
                return this._log;
            }
        }

        /// <summary>
        /// The list built by the latest filtering pass; save-event subscribers can read it
        /// alongside Log.
        /// </summary>
        public List<LogInfo> FilteringResult
        {
            get
            {
                return this._filteringLogList;
            }
        }

        /// <summary>
        /// Sizes the window from the settings, then either centres it on parent or restores a saved
        /// position clamped into the working area; column widths are applied in both cases.
        /// Centring example: parent Left 100 and Width 1000 with this Width 600 give Left = 100 +
        /// (1000 - 600) / 2 = 300.
        /// </summary>
        public void Set_DisplayStatus(Form parent, WindowSettings setting)
        {
            this.Size = setting.SearchWindowSize;
            if (setting.SearchWindowFirst)
            {
                this.Left = parent.Left + (parent.Width - this.Width) / 2;
                this.Top = parent.Top + (parent.Height - this.Height) / 2;
            }
            else
            {
                // Negative coordinates are clamped to 0 first, then a window whose far edge passes
                // the working area is pulled back. Example: location (-50, 900), size 800x600 and
                // working area 1920x1040 give X 0 and Y 1040 - 600 = 440. The clamped values are
                // written into setting before being applied.
                if (setting.SearchWindowLocation.X < 0)
                {
                    setting.SearchWindowLocation.X = 0;
                }
                if (setting.SearchWindowLocation.Y < 0)
                {
                    setting.SearchWindowLocation.Y = 0;
                }
                if ((setting.SearchWindowLocation.X + setting.SearchWindowSize.Width) > Screen.GetWorkingArea(this).Width)
                {
                    setting.SearchWindowLocation.X = Screen.GetWorkingArea(this).Width - setting.SearchWindowSize.Width;
                }
                if ((setting.SearchWindowLocation.Y + setting.SearchWindowSize.Height) > Screen.GetWorkingArea(this).Height)
                {
                    setting.SearchWindowLocation.Y = Screen.GetWorkingArea(this).Height - setting.SearchWindowSize.Height;
                }
                this.Location = setting.SearchWindowLocation;
            }
            this._ListView.ColumnsWidth = setting.SearchListColumnWidth;
        }

        /// <summary>
        /// Loads a detail-search log into the dialog. Filters and column check marks are cleared
        /// and sorting is turned off before loading, so no state from an earlier log carries over
        /// to the new list.
        /// </summary>
        public void Set_NewLog(LogViewer.Log.DetailSearchLog log)
        {
            // These locals are captured by the loading delegate and read after ShowDialog returns,
            // so the over-limit warning can only appear once the progress dialog has closed.
            bool recordOver = false;
            int recordCount = 0;
            this._log = log;
            this._log.FileInfo.FilterMgr.ClearFilter();
            this._ListView.SetColumnChekced(this._log.FileInfo.FilterMgr);
            this._ListView.SetSortStatus(-1, System.Windows.Forms.SortOrder.None);
            // The delegate goes to the progress dialog together with this form. It loads entries,
            // gives the loaded list to the model, Ethernet address and host name filters, filters
            // a clone of it and then refreshes the view.
            Dialog_DetailSearch_Progress form = new Dialog_DetailSearch_Progress(new Action(delegate {
                int foundCount = 0;
                this._log.Set_LogInfo(MAX_RECORDS, ref recordCount, ref foundCount);
                if (recordCount > MAX_RECORDS)
                {
                    recordOver = true;
                }
                this._log.FileInfo.FilterMgr.ModelFilter.Add(this._log.LogList, false);
                this._log.FileInfo.FilterMgr.EthernetAddressFilter.Add(this._log.LogList, false);
                this._log.FileInfo.FilterMgr.HostNameFilter.Add(this._log.LogList, false);
                this._filteringLogList = this._log.FileInfo.FilterMgr.Filtering_Log(LogInfoCollection.Get_CloneLogList(this._log.LogList));
                // Invoke runs the list reload and the label update on the thread that owns this
                // form's handle, as Windows Forms controls require.
                base.Invoke(new Action(delegate {
                    this._ListView.Reload(this._filteringLogList);
                    this.Set_StatusLabel();
                }));
            }), this);
            form.Owner = this;
            form.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            // ShowDialog blocks here until the progress dialog closes, and the dialog is disposed
            // straight after.
            form.ShowDialog();
            form.Dispose();
            if (recordOver)
            {
                System.Windows.Forms.MessageBox.Show(string.Format(Properties.Resources.Msg_DetailLogOver, recordCount), Properties.Resources.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Refilters a fresh clone of the full LogList with the filter manager's current state and
        /// redisplays it; the filter dialogs' close handlers call this after a filter changes.
        /// </summary>
        private void Reload_ListView()
        {
            this._filteringLogList = this._log.FileInfo.FilterMgr.Filtering_Log(LogInfoCollection.Get_CloneLogList(this._log.LogList));
            this._ListView.Reload(this._filteringLogList);
            this.Set_StatusLabel();
        }

        /// <summary>
        /// When Filtering_To_Grep is false, only the total is shown. Otherwise both the total and
        /// the filtered count appear: 500 loaded entries with 42 passing the filters fill the
        /// filtering text with 500 and 42.
        /// </summary>
        private void Set_StatusLabel()
        {
            if (!this._log.FileInfo.FilterMgr.Filtering_To_Grep)
            {
                this.StatusLabel.Text = string.Format(Properties.Resources.StatusBar_Text_Default, this._log.LogList.Count);
            }
            else
            {
                this.StatusLabel.Text = string.Format(Properties.Resources.StatusBar_Text_Filtering, this._log.LogList.Count, this._filteringLogList.Count);
            }
        }

        private void Button_SaveToLogViewer_Click(object sender, EventArgs e)
        {
            this.Save_To_LogViewer();
        }

        private void Button_SaveToCsv_Click(object sender, EventArgs e)
        {
            this.Save_To_CSV();
        }

        private void Button_Close_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        /// <summary>
        /// Opens the filter dialog for the clicked column just below its header. The screen
        /// position adds up the form location, border and caption sizes, panel and list margins,
        /// the top item's X (which shifts with horizontal scrolling) and the column's X offset. The
        /// top item's Y serves as the header height in the size.
        /// </summary>
        private void _ListView_HeaderDropdown(object sender, SpritButtonListView.HeaderDropdownArgs e)
        {
            ColumnHeader header = this._ListView.Columns[e.Column];
            bool dummy_isset = false;
            // An empty list has no TopItem, so a dummy row is added just long enough to read its
            // bounds and is removed again before any dialog opens.
            if (this._ListView.TopItem == null)
            {
                this._ListView.CreateDummyItem();
                dummy_isset = true;
            }
            int pos_x = ((((this.Location.X + SystemInformation.FrameBorderSize.Width) + this.Panel_Main.Location.X) + this.Panel_Main.Margin.Left) + this._ListView.Margin.Left) + this._ListView.TopItem.Bounds.X + this._ListView.Column_PointX(e.Column);
            int pos_y = ((this.Location.Y + SystemInformation.FrameBorderSize.Height) + SystemInformation.CaptionHeight) + this.Panel_Main.Location.Y + this.Panel_Main.Margin.Top + this._ListView.Margin.Top;
            Point pos = new Point(pos_x, pos_y);
            Size size = new Size(header.Width, this._ListView.TopItem.Bounds.Y);
            if (dummy_isset)
            {
                this._ListView.DeleteDummyItem();
            }
            // Columns are matched by their displayed header text against the resource column
            // names, so a header text that matches none of them opens no dialog.
            string text = header.Text;
            FilterBaseDialog dialog = null;
            if (string.Compare(text, Properties.Resources.Column_FileName) == 0)
            {
                // Each dialog receives the list from Filtering_Log_WithoutMe, given a clone of
                // LogList and the column's own filter, together with that filter and the computed
                // position and size.
                dialog = new FilterDialog_Filename(this._log.FileInfo.FilterMgr.Filtering_Log_WithoutMe(LogInfoCollection.Get_CloneLogList(this._log.LogList), this._log.FileInfo.FilterMgr.FileNameFilter), this._log.FileInfo.FilterMgr.FileNameFilter, pos, size);
                dialog.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.fileName_FormClosed);
            }
            else if (string.Compare(text, Properties.Resources.Column_Level) == 0)
            {
                dialog = new FilterDialog_Level(this._log.FileInfo.FilterMgr.Filtering_Log_WithoutMe(LogInfoCollection.Get_CloneLogList(this._log.LogList), this._log.FileInfo.FilterMgr.LevelFilter), this._log.FileInfo.FilterMgr.LevelFilter, pos, size);
                dialog.FormClosed += new FormClosedEventHandler(this.level_FormClosed);
            }
            else if (string.Compare(text, Properties.Resources.Column_TimeStamp) == 0)
            {
                dialog = new FilterDialog_TimeStamp(this._log.FileInfo.FilterMgr.Filtering_Log_WithoutMe(LogInfoCollection.Get_CloneLogList(this._log.LogList), this._log.FileInfo.FilterMgr.TimeStampFilter), this._log.FileInfo.FilterMgr.TimeStampFilter, pos, size);
                dialog.FormClosed += new FormClosedEventHandler(this.time_FormClosed);
            }
            else if (string.Compare(text, Properties.Resources.Column_EventType) == 0)
            {
                dialog = new FilterDialog_EventType(this._log.FileInfo.FilterMgr.Filtering_Log_WithoutMe(LogInfoCollection.Get_CloneLogList(this._log.LogList), this._log.FileInfo.FilterMgr.EventTypeFilter), this._log.FileInfo.FilterMgr.EventTypeFilter, pos, size);
                dialog.FormClosed += new FormClosedEventHandler(this.eType_FormClosed);
            }
            else if (string.Compare(text, Properties.Resources.Column_Model) == 0)
            {
                dialog = new FilterDialog_Model(this._log.FileInfo.FilterMgr.Filtering_Log_WithoutMe(LogInfoCollection.Get_CloneLogList(this._log.LogList), this._log.FileInfo.FilterMgr.ModelFilter), this._log.FileInfo.FilterMgr.ModelFilter, pos, size);
                dialog.FormClosed += new FormClosedEventHandler(this.model_FormClosed);
            }
            else if (string.Compare(text, Properties.Resources.Column_EthernetAddr) == 0)
            {
                dialog = new FilterDialog_EthernetAddr(this._log.FileInfo.FilterMgr.Filtering_Log_WithoutMe(LogInfoCollection.Get_CloneLogList(this._log.LogList), this._log.FileInfo.FilterMgr.EthernetAddressFilter), this._log.FileInfo.FilterMgr.EthernetAddressFilter, pos, size);
                dialog.FormClosed += new FormClosedEventHandler(this.ether_FormClosed);
            }
            else if (string.Compare(text, Properties.Resources.Column_HostName) == 0)
            {
                dialog = new FilterDialog_HostName(this._log.FileInfo.FilterMgr.Filtering_Log_WithoutMe(LogInfoCollection.Get_CloneLogList(this._log.LogList), this._log.FileInfo.FilterMgr.HostNameFilter), this._log.FileInfo.FilterMgr.HostNameFilter, pos, size);
                dialog.FormClosed += new FormClosedEventHandler(this.host_FormClosed);
            }
            else if (string.Compare(text, Properties.Resources.Column_Message) == 0)
            {
                dialog = new FilterDialog_Message(this._log.FileInfo.FilterMgr.Filtering_Log_WithoutMe(LogInfoCollection.Get_CloneLogList(this._log.LogList), this._log.FileInfo.FilterMgr.MessageFilter), this._log.FileInfo.FilterMgr.MessageFilter, pos, size);
                dialog.FormClosed += new FormClosedEventHandler(this.msg_FormClosed);
            }
            if (dialog != null)
            {
                // The column index travels in Tag so the close handler knows which header check
                // mark to update. Show is modeless, so all further work happens in the FormClosed
                // handler.
                dialog.Tag = e.Column;
                dialog.Show();
            }
        }

        /// <summary>
        /// Applies the dialog's choices only on OK. Set_FilterStatus runs first so the check mark
        /// reads the filter's updated Filtering flag, and the list is then refiltered. The dialog
        /// is disposed on every close, OK or not, and the other close handlers repeat these steps
        /// for their own filter.
        /// </summary>
        private void fileName_FormClosed(object sender, FormClosedEventArgs e)
        {
            LogViewer.Filter.FilterDialog_Filename dialog = (LogViewer.Filter.FilterDialog_Filename) sender;
            int column_idx = (int) dialog.Tag;
            if (dialog.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                dialog.Set_FilterStatus();
                this._ListView.SetCheckStatus(column_idx, this._log.FileInfo.FilterMgr.FileNameFilter.Filtering);
                this.Reload_ListView();
            }
            dialog.Dispose();
        }

        private void level_FormClosed(object sender, FormClosedEventArgs e)
        {
            LogViewer.Filter.FilterDialog_Level dialog = (LogViewer.Filter.FilterDialog_Level) sender;
            int column_idx = (int) dialog.Tag;
            if (dialog.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                dialog.Set_FilterStatus();
                this._ListView.SetCheckStatus(column_idx, this._log.FileInfo.FilterMgr.LevelFilter.Filtering);
                this.Reload_ListView();
            }
            dialog.Dispose();
        }

        private void time_FormClosed(object sender, FormClosedEventArgs e)
        {
            LogViewer.Filter.FilterDialog_TimeStamp dialog = (LogViewer.Filter.FilterDialog_TimeStamp) sender;
            int column_idx = (int) dialog.Tag;
            if (dialog.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                dialog.Set_FilterStatus();
                this._ListView.SetCheckStatus(column_idx, this._log.FileInfo.FilterMgr.TimeStampFilter.Filtering);
                this.Reload_ListView();
            }
            dialog.Dispose();
        }

        private void eType_FormClosed(object sender, FormClosedEventArgs e)
        {
            LogViewer.Filter.FilterDialog_EventType dialog = (LogViewer.Filter.FilterDialog_EventType) sender;
            int column_idx = (int) dialog.Tag;
            if (dialog.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                dialog.Set_FilterStatus();
                this._ListView.SetCheckStatus(column_idx, this._log.FileInfo.FilterMgr.EventTypeFilter.Filtering);
                this.Reload_ListView();
            }
            dialog.Dispose();
        }

        private void model_FormClosed(object sender, FormClosedEventArgs e)
        {
            LogViewer.Filter.FilterDialog_Model dialog = (LogViewer.Filter.FilterDialog_Model) sender;
            int column_idx = (int) dialog.Tag;
            if (dialog.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                dialog.Set_FilterStatus();
                this._ListView.SetCheckStatus(column_idx, this._log.FileInfo.FilterMgr.ModelFilter.Filtering);
                this.Reload_ListView();
            }
            dialog.Dispose();
        }

        private void ether_FormClosed(object sender, FormClosedEventArgs e)
        {
            LogViewer.Filter.FilterDialog_EthernetAddr dialog = (LogViewer.Filter.FilterDialog_EthernetAddr) sender;
            int column_idx = (int) dialog.Tag;
            if (dialog.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                dialog.Set_FilterStatus();
                this._ListView.SetCheckStatus(column_idx, this._log.FileInfo.FilterMgr.EthernetAddressFilter.Filtering);
                this.Reload_ListView();
            }
            dialog.Dispose();
        }

        private void host_FormClosed(object sender, FormClosedEventArgs e)
        {
            LogViewer.Filter.FilterDialog_HostName dialog = (LogViewer.Filter.FilterDialog_HostName) sender;
            int column_idx = (int) dialog.Tag;
            if (dialog.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                dialog.Set_FilterStatus();
                this._ListView.SetCheckStatus(column_idx, this._log.FileInfo.FilterMgr.HostNameFilter.Filtering);
                this.Reload_ListView();
            }
            dialog.Dispose();
        }

        private void msg_FormClosed(object sender, FormClosedEventArgs e)
        {
            LogViewer.Filter.FilterDialog_Message dialog = (LogViewer.Filter.FilterDialog_Message) sender;
            int column_idx = (int) dialog.Tag;
            if (dialog.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                dialog.Set_FilterStatus();
                this._ListView.SetCheckStatus(column_idx, this._log.FileInfo.FilterMgr.MessageFilter.Filtering);
                this.Reload_ListView();
            }
            dialog.Dispose();
        }

        /// <summary>
        /// Raised by the Save to LogViewer button with this form as sender; the saving itself is
        /// left to the subscriber, which can read Log and FilteringResult.
        /// </summary>
        public event System.EventHandler<System.EventArgs> SaveToLogViewer;

        public event System.EventHandler<System.EventArgs> SaveToCSV;

        /// <summary>
        /// Nothing happens when no handler is attached.
        /// </summary>
        private void Save_To_LogViewer()
        {
            if (this.SaveToLogViewer != null)
            {
                this.SaveToLogViewer(this, new System.EventArgs());
            }
        }

        private void Save_To_CSV()
        {
            if (this.SaveToCSV != null)
            {
                this.SaveToCSV(this, new System.EventArgs());
            }
        }

        /// <summary>
        /// Disposes the designer container, which owns both image lists, before the base form's own
        /// cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls from resources. The list view starts in virtual, owner-drawn details
        /// mode with a descending sort on index 2, which Set_NewLog resets to no sort.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Dialog_DetailSerach_Result));
            this.Button_Close = new System.Windows.Forms.Button();
            this.Button_SaveToCsv = new System.Windows.Forms.Button();
            this.Button_SaveToLogViewer = new System.Windows.Forms.Button();
            this.Panel_Main = new System.Windows.Forms.Panel();
            this._ListView = new LogViewer.FormItems.LogListView_Grep();
            this.ImageList_Icon = new System.Windows.Forms.ImageList(this.components);
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.StatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.Panel_Main.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            base.SuspendLayout();
            resources.ApplyResources(this.Button_Close, "Button_Close");
            this.Button_Close.Name = "Button_Close";
            this.Button_Close.UseVisualStyleBackColor = true;
            this.Button_Close.Click += new System.EventHandler(this.Button_Close_Click);
            resources.ApplyResources(this.Button_SaveToCsv, "Button_SaveToCsv");
            this.Button_SaveToCsv.Name = "Button_SaveToCsv";
            this.Button_SaveToCsv.UseVisualStyleBackColor = true;
            this.Button_SaveToCsv.Click += new System.EventHandler(this.Button_SaveToCsv_Click);
            resources.ApplyResources(this.Button_SaveToLogViewer, "Button_SaveToLogViewer");
            this.Button_SaveToLogViewer.Name = "Button_SaveToLogViewer";
            this.Button_SaveToLogViewer.UseVisualStyleBackColor = true;
            this.Button_SaveToLogViewer.Click += new System.EventHandler(this.Button_SaveToLogViewer_Click);
            resources.ApplyResources(this.Panel_Main, "Panel_Main");
            this.Panel_Main.Controls.Add(this._ListView);
            this.Panel_Main.Name = "Panel_Main";
            resources.ApplyResources(this._ListView, "_ListView");
            this._ListView.FullRowSelect = true;
            this._ListView.Name = "_ListView";
            this._ListView.OwnerDraw = true;
            this._ListView.SortIndex = 2;
            this._ListView.SortOrder = System.Windows.Forms.SortOrder.Descending;
            this._ListView.UseCompatibleStateImageBehavior = false;
            this._ListView.View = System.Windows.Forms.View.Details;
            this._ListView.VirtualMode = true;
            this._ListView.HeaderDropdown += new System.EventHandler<SpritButtonListView.HeaderDropdownArgs>(this._ListView_HeaderDropdown);
            this.ImageList_Icon.ImageStream = (System.Windows.Forms.ImageListStreamer) resources.GetObject("ImageList_Icon.ImageStream");
            this.ImageList_Icon.TransparentColor = System.Drawing.Color.Transparent;
            this.ImageList_Icon.Images.SetKeyName(0, "Error.png");
            this.ImageList_Icon.Images.SetKeyName(1, "Warining.png");
            this.ImageList_Icon.Images.SetKeyName(2, "Information.png");
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.StatusLabel });
            this.statusStrip1.Name = "statusStrip1";
            resources.ApplyResources(this.StatusLabel, "StatusLabel");
            this.StatusLabel.Name = "StatusLabel";
            this.imageList1.ImageStream = (System.Windows.Forms.ImageListStreamer) resources.GetObject("imageList1.ImageStream");
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "Error.png");
            this.imageList1.Images.SetKeyName(1, "Warining.png");
            this.imageList1.Images.SetKeyName(2, "Information.png");
            resources.ApplyResources(this, "$this");
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            base.Controls.Add(this.statusStrip1);
            base.Controls.Add(this.Panel_Main);
            base.Controls.Add(this.Button_SaveToLogViewer);
            base.Controls.Add(this.Button_SaveToCsv);
            base.Controls.Add(this.Button_Close);
            base.Name = "Dialog_DetailSerach_Result";
            base.Load += new System.EventHandler(this.Dialog_DetailSerach_Result_Load);
            this.Panel_Main.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            base.ResumeLayout(false);
            base.PerformLayout();
        }
    }
}
