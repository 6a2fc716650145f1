using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LogViewer.LogForm;

namespace LogViewer.Filter
{
    /// <summary>
    /// Drop-down window of a column filter, opened modeless under its header. OK closes it with
    /// DialogResult.OK; Cancel, Esc or a click into another window close it without. The filter is
    /// changed only by Set_FilterStatus, which the caller runs after OK.
    /// </summary>
    public class FilterBaseDialog : Form, IMessageFilter
    {
        protected Panel Panel_Content;
        protected Panel Panel_Buttons;
        protected Button Button_OK;
        protected Button Button_Cancel;

        private CheckListFilter _checkFilter;
        private CheckedListBox _checkList;
        private Point _headerLocation;
        private Size _headerSize;

        public FilterBaseDialog()
        {
            InitializeComponent();
            FontSetter.Fix(this);
        }

        /// <summary>
        /// location is the screen point of the header's left edge at the list's top, headerSize the
        /// column width and header height: the window opens just below the header.
        /// </summary>
        protected FilterBaseDialog(Point location, Size headerSize) : this()
        {
            _headerLocation = location;
            _headerSize = headerSize;
        }

        /// <summary>
        /// Placed once the derived window has its size, kept inside the screen's working area.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            Width = Math.Max(Width, _headerSize.Width);
            Rectangle area = Screen.GetWorkingArea(_headerLocation);
            Location = new Point(
                Math.Max(area.Left, Math.Min(_headerLocation.X, area.Right - Width)),
                Math.Max(area.Top, Math.Min(_headerLocation.Y + _headerSize.Height, area.Bottom - Height)));
            base.OnLoad(e);
        }

        /// <summary>
        /// Copies the window's choices into its filter. Check-list windows are handled here.
        /// </summary>
        public virtual void Set_FilterStatus()
        {
            if (_checkFilter == null) { return; }
            for (int i = 0; i < _checkList.Items.Count; i++)
            {
                _checkFilter.SetCheckState((string)_checkList.Items[i], _checkList.GetItemChecked(i));
            }
        }

        /// <summary>
        /// Fills the window with a check list of the filter's items; with onlyPresent the texts
        /// that the candidate rows show instead (a value not listed yet counts as ticked).
        /// </summary>
        protected void Create_CheckList(List<LogInfo> candidates, CheckListFilter filter, bool onlyPresent)
        {
            _checkFilter = filter;
            IEnumerable<string> items = filter.Items;
            if (onlyPresent)
            {
                items = candidates.Select(filter.GetText).Distinct().OrderBy(text => text, StringComparer.CurrentCulture);
            }
            foreach (string item in items)
            {
                _checkList.Items.Add(item, filter.IsChecked(item));
            }
            _checkList.Visible = true;
        }

        private void Button_OK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void Button_Cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Like a drop-down, the window closes (not OK) when the user clicks into another window.
        /// A message filter sees that on Windows and Mono alike, also without a window manager.
        /// </summary>
        public bool PreFilterMessage(ref Message m)
        {
            const int WM_LBUTTONDOWN = 0x0201, WM_RBUTTONDOWN = 0x0204, WM_NCLBUTTONDOWN = 0x00A1;
            if (m.Msg == WM_LBUTTONDOWN || m.Msg == WM_RBUTTONDOWN || m.Msg == WM_NCLBUTTONDOWN)
            {
                Control target = Control.FromChildHandle(m.HWnd);
                Form form = (target != null) ? target.TopLevelControl as Form : null;
                if (form != null && form != this && Visible)
                {
                    // Closed after the filter loop, which must not lose its filter meanwhile.
                    BeginInvoke(new Action(Close));
                }
            }
            return false;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            Application.AddMessageFilter(this);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            Application.RemoveMessageFilter(this);
            base.OnFormClosed(e);
        }

        private void InitializeComponent()
        {
            this.Panel_Content = new System.Windows.Forms.Panel();
            this.Panel_Buttons = new System.Windows.Forms.Panel();
            this.Button_OK = new System.Windows.Forms.Button();
            this.Button_Cancel = new System.Windows.Forms.Button();
            this._checkList = new System.Windows.Forms.CheckedListBox();
            this.Panel_Content.SuspendLayout();
            this.Panel_Buttons.SuspendLayout();
            this.SuspendLayout();
            //
            // _checkList
            //
            this._checkList.CheckOnClick = true;
            this._checkList.Dock = System.Windows.Forms.DockStyle.Fill;
            this._checkList.IntegralHeight = false;
            this._checkList.Name = "_checkList";
            this._checkList.Visible = false;
            //
            // Panel_Content
            //
            this.Panel_Content.Controls.Add(this._checkList);
            this.Panel_Content.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Panel_Content.Name = "Panel_Content";
            this.Panel_Content.Padding = new System.Windows.Forms.Padding(4);
            this.Panel_Content.BackColor = System.Drawing.SystemColors.Control;
            //
            // Button_OK
            //
            this.Button_OK.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.Button_OK.Location = new System.Drawing.Point(48, 4);
            this.Button_OK.Name = "Button_OK";
            this.Button_OK.Size = new System.Drawing.Size(70, 24);
            this.Button_OK.Text = "OK";
            this.Button_OK.UseVisualStyleBackColor = true;
            this.Button_OK.Click += new System.EventHandler(this.Button_OK_Click);
            //
            // Button_Cancel
            //
            this.Button_Cancel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.Button_Cancel.Location = new System.Drawing.Point(124, 4);
            this.Button_Cancel.Name = "Button_Cancel";
            this.Button_Cancel.Size = new System.Drawing.Size(70, 24);
            this.Button_Cancel.Text = "Cancel";
            this.Button_Cancel.UseVisualStyleBackColor = true;
            this.Button_Cancel.Click += new System.EventHandler(this.Button_Cancel_Click);
            //
            // Panel_Buttons
            //
            this.Panel_Buttons.Controls.Add(this.Button_OK);
            this.Panel_Buttons.Controls.Add(this.Button_Cancel);
            this.Panel_Buttons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.Panel_Buttons.Name = "Panel_Buttons";
            this.Panel_Buttons.Size = new System.Drawing.Size(200, 32);
            this.Panel_Buttons.BackColor = System.Drawing.SystemColors.Control;
            //
            // FilterBaseDialog
            //
            this.AcceptButton = this.Button_OK;
            this.CancelButton = this.Button_Cancel;
            this.ClientSize = new System.Drawing.Size(200, 220);
            this.Controls.Add(this.Panel_Content);
            this.Controls.Add(this.Panel_Buttons);
            this.BackColor = System.Drawing.SystemColors.ControlDark;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Padding = new System.Windows.Forms.Padding(1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FilterBaseDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.TopMost = true;
            this.Panel_Content.ResumeLayout(false);
            this.Panel_Buttons.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
