using System;
using System.Threading;
using System.Windows.Forms;

namespace LogViewer.DetailSearch
{
    /// <summary>
    /// Modal "please wait" window: runs the work on a worker thread once shown and closes itself when
    /// the work ends. The work marshals its UI updates with Invoke; an exception it throws is logged
    /// and ends the work, so it never reaches the thread.
    /// </summary>
    public class Dialog_DetailSearch_Progress : Form
    {
        private readonly Action _work;
        private bool _finished;
        private Label Label_Message;
        private ProgressBar ProgressBar_Wait;

        public Dialog_DetailSearch_Progress(Action work, Form owner)
        {
            _work = work;
            InitializeComponent();
            FontSetter.Fix(this);
            this.Owner = owner;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            Thread worker = new Thread(() =>
            {
                try
                {
                    _work();
                }
                catch (Exception ex)
                {
                    DebugLog.Output("Dialog_DetailSearch_Progress : {0}", ex.ToString());
                }
                _finished = true;
                this.BeginInvoke(new Action(this.Close));
            });
            worker.IsBackground = true;
            worker.Start();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The user can't close the window while the work still runs.
            e.Cancel = !_finished;
            base.OnFormClosing(e);
        }

        private void InitializeComponent()
        {
            this.Label_Message = new System.Windows.Forms.Label();
            this.ProgressBar_Wait = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // Label_Message
            // 
            this.Label_Message.AutoSize = true;
            this.Label_Message.Location = new System.Drawing.Point(12, 12);
            this.Label_Message.Name = "Label_Message";
            this.Label_Message.Text = "Please wait...";
            // 
            // ProgressBar_Wait
            // 
            this.ProgressBar_Wait.Location = new System.Drawing.Point(12, 36);
            this.ProgressBar_Wait.Name = "ProgressBar_Wait";
            this.ProgressBar_Wait.Size = new System.Drawing.Size(276, 18);
            this.ProgressBar_Wait.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            // 
            // Dialog_DetailSearch_Progress
            // 
            this.ClientSize = new System.Drawing.Size(300, 68);
            this.Controls.Add(this.Label_Message);
            this.Controls.Add(this.ProgressBar_Wait);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Dialog_DetailSearch_Progress";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = LogViewer.Properties.Resources.ApplicationName;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
