/*
 * Shows the message filter's pattern in a text box under the column header; Set_FilterStatus, run
 * by the caller after OK, writes the text back, and an empty text turns the filter off.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using LogViewer.LogForm;
using LogViewer.Properties;

namespace LogViewer.Filter
{
    /// <summary>
    /// Message column: a wildcard pattern (* and ?); an empty pattern filters nothing.
    /// </summary>
    public class FilterDialog_Message : FilterBaseDialog
    {
        private readonly MessageFilter _filter;
        private ORTextBox TextBox_Message;
        private Label Label_WildCard;

        public FilterDialog_Message(List<LogInfo> candidates, MessageFilter filter, Point location, Size headerSize)
            : base(location, headerSize)
        {
            _filter = filter;
            InitializeComponent();
            // This must follow InitializeComponent, which creates the box; the filter itself stays
            // unchanged until Set_FilterStatus.
            TextBox_Message.Text = filter.Text;
        }

        public override void Set_FilterStatus()
        {
            _filter.Text = TextBox_Message.Text;
        }

        private void InitializeComponent()
        {
            this.TextBox_Message = new LogViewer.ORTextBox();
            this.Label_WildCard = new System.Windows.Forms.Label();
            this.SuspendLayout();
            //
            // TextBox_Message
            //
            this.TextBox_Message.Cue = Resources.WildCard;
            this.TextBox_Message.Dock = System.Windows.Forms.DockStyle.Top;
            this.TextBox_Message.Name = "TextBox_Message";
            //
            // Label_WildCard
            //
            this.Label_WildCard.Dock = System.Windows.Forms.DockStyle.Top;
            this.Label_WildCard.Name = "Label_WildCard";
            this.Label_WildCard.Size = new System.Drawing.Size(200, 22);
            this.Label_WildCard.Text = Resources.WildCard;
            this.Label_WildCard.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            //
            // FilterDialog_Message
            //
            this.Panel_Content.Controls.Add(this.Label_WildCard);
            this.Panel_Content.Controls.Add(this.TextBox_Message);
            this.ClientSize = new System.Drawing.Size(this.ClientSize.Width, 90);
            this.ActiveControl = this.TextBox_Message;
            this.ResumeLayout(false);
        }
    }
}
