/*
 * Base dialog with OK and Cancel buttons. Each button sets the matching DialogResult and closes
 * the form, so a ShowDialog caller reads the user's choice from the returned result.
 */
namespace LogViewer.DetailSearch {
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class Dialog_Search_Base : System.Windows.Forms.Form {
        private System.ComponentModel.IContainer components;
        protected Button Button_Cancel;
        protected Button Button_OK;

        public Dialog_Search_Base() {
            this.InitializeComponent();
            FontSetter.Fix(this);
        }

        /// <summary>
        /// DialogResult is set before Close so the result is in place when the form closes.
        /// </summary>
        private void Button_Cancel_Click(object sender, EventArgs e) {
            base.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            base.Close();
        }

        private void Button_OK_Click(object sender, EventArgs e) {
            base.DialogResult = System.Windows.Forms.DialogResult.OK;
            base.Close();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (this.components != null)) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Dialog_Search_Base));
            this.Button_Cancel = new System.Windows.Forms.Button();
            this.Button_OK = new System.Windows.Forms.Button();
            base.SuspendLayout();
            resources.ApplyResources(this.Button_Cancel, "Button_Cancel");
            this.Button_Cancel.Name = "Button_Cancel";
            this.Button_Cancel.UseVisualStyleBackColor = true;
            this.Button_Cancel.Click += new System.EventHandler(this.Button_Cancel_Click);
            resources.ApplyResources(this.Button_OK, "Button_OK");
            this.Button_OK.Name = "Button_OK";
            this.Button_OK.UseVisualStyleBackColor = true;
            this.Button_OK.Click += new System.EventHandler(this.Button_OK_Click);
            resources.ApplyResources(this, "$this");
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            base.Controls.Add(this.Button_Cancel);
            base.Controls.Add(this.Button_OK);
            base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "Dialog_Search_Base";
            base.ShowIcon = false;
            base.ShowInTaskbar = false;
            base.ResumeLayout(false);
        }
    }
}
