using System;
using System.Reflection;
using System.Windows.Forms;
using LogViewer.Properties;

namespace LogViewer
{
    /// <summary>
    /// Help > Version: application name, "Version x.y.z" of the assembly and its copyright.
    /// </summary>
    public class Dialog_VersionInfo : Form
    {
        private Label Label_Name;
        private Label Label_Version;
        private Label Label_Copyright;
        private Button Button_OK;

        public Dialog_VersionInfo()
        {
            InitializeComponent();
            // Applied after InitializeComponent so it sees every control.
            FontSetter.Fix(this);

            Assembly assembly = Assembly.GetExecutingAssembly();
            Version version = assembly.GetName().Version;
            AssemblyCopyrightAttribute copyright =
                (AssemblyCopyrightAttribute)Attribute.GetCustomAttribute(assembly, typeof(AssemblyCopyrightAttribute));

            this.Text = Resources.ApplicationName;
            this.Label_Name.Text = Resources.ApplicationName;
            // Only three parts are shown; the revision number is left out.
            this.Label_Version.Text = string.Format("Version {0}.{1}.{2}", version.Major, version.Minor, version.Build);
            // Without an AssemblyCopyright attribute the line stays empty.
            this.Label_Copyright.Text = copyright != null ? copyright.Copyright : "";
        }

        private void InitializeComponent()
        {
            this.Label_Name = new System.Windows.Forms.Label();
            this.Label_Version = new System.Windows.Forms.Label();
            this.Label_Copyright = new System.Windows.Forms.Label();
            this.Button_OK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // Label_Name
            // 
            this.Label_Name.AutoSize = true;
            this.Label_Name.Location = new System.Drawing.Point(20, 20);
            this.Label_Name.Name = "Label_Name";
            // 
            // Label_Version
            // 
            this.Label_Version.AutoSize = true;
            this.Label_Version.Location = new System.Drawing.Point(20, 46);
            this.Label_Version.Name = "Label_Version";
            // 
            // Label_Copyright
            // 
            this.Label_Copyright.AutoSize = true;
            this.Label_Copyright.Location = new System.Drawing.Point(20, 72);
            this.Label_Copyright.Name = "Label_Copyright";
            // 
            // Button_OK
            // 
            this.Button_OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.Button_OK.Location = new System.Drawing.Point(222, 104);
            this.Button_OK.Name = "Button_OK";
            this.Button_OK.Size = new System.Drawing.Size(80, 25);
            this.Button_OK.Text = "OK";
            this.Button_OK.UseVisualStyleBackColor = true;
            // 
            // Dialog_VersionInfo
            // 
            this.AcceptButton = this.Button_OK;
            this.CancelButton = this.Button_OK;
            this.ClientSize = new System.Drawing.Size(320, 142);
            this.Controls.Add(this.Label_Name);
            this.Controls.Add(this.Label_Version);
            this.Controls.Add(this.Label_Copyright);
            this.Controls.Add(this.Button_OK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Dialog_VersionInfo";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
