namespace LogViewer.DetailSearch
{
    partial class Dialog_Search_Timestamp
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Dialog_Search_Timestamp));
            this.CB_StartTime = new System.Windows.Forms.CheckBox();
            this.DTP_Start = new System.Windows.Forms.DateTimePicker();
            this.NUD_StartH = new LogViewer.ORNumericUpDown();
            this.NUD_StartM = new LogViewer.ORNumericUpDown();
            this.NUD_StartS = new LogViewer.ORNumericUpDown();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.NUD_EndS = new LogViewer.ORNumericUpDown();
            this.NUD_EndM = new LogViewer.ORNumericUpDown();
            this.NUD_EndH = new LogViewer.ORNumericUpDown();
            this.DTP_End = new System.Windows.Forms.DateTimePicker();
            this.CB_EndTime = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.NUD_StartH)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NUD_StartM)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NUD_StartS)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NUD_EndS)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NUD_EndM)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.NUD_EndH)).BeginInit();
            this.SuspendLayout();
            // 
            // Button_Cancel
            // 
            resources.ApplyResources(this.Button_Cancel, "Button_Cancel");
            // 
            // Button_OK
            // 
            resources.ApplyResources(this.Button_OK, "Button_OK");
            this.Button_OK.Click += new System.EventHandler(this.Button_OK_Click);
            // 
            // CB_StartTime
            // 
            resources.ApplyResources(this.CB_StartTime, "CB_StartTime");
            this.CB_StartTime.Name = "CB_StartTime";
            this.CB_StartTime.UseVisualStyleBackColor = true;
            this.CB_StartTime.CheckedChanged += new System.EventHandler(this.Value_Changed);
            // 
            // DTP_Start
            // 
            resources.ApplyResources(this.DTP_Start, "DTP_Start");
            this.DTP_Start.Name = "DTP_Start";
            this.DTP_Start.ValueChanged += new System.EventHandler(this.Value_Changed);
            // 
            // NUD_StartH
            // 
            resources.ApplyResources(this.NUD_StartH, "NUD_StartH");
            this.NUD_StartH.Maximum = new decimal(new int[] {
            24,
            0,
            0,
            0});
            this.NUD_StartH.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.NUD_StartH.Name = "NUD_StartH";
            this.NUD_StartH.ValueChanged += new System.EventHandler(this.Value_Changed);
            // 
            // NUD_StartM
            // 
            resources.ApplyResources(this.NUD_StartM, "NUD_StartM");
            this.NUD_StartM.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.NUD_StartM.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.NUD_StartM.Name = "NUD_StartM";
            this.NUD_StartM.ValueChanged += new System.EventHandler(this.Value_Changed);
            // 
            // NUD_StartS
            // 
            resources.ApplyResources(this.NUD_StartS, "NUD_StartS");
            this.NUD_StartS.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.NUD_StartS.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.NUD_StartS.Name = "NUD_StartS";
            this.NUD_StartS.ValueChanged += new System.EventHandler(this.Value_Changed);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // NUD_EndS
            // 
            resources.ApplyResources(this.NUD_EndS, "NUD_EndS");
            this.NUD_EndS.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.NUD_EndS.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.NUD_EndS.Name = "NUD_EndS";
            this.NUD_EndS.ValueChanged += new System.EventHandler(this.Value_Changed);
            // 
            // NUD_EndM
            // 
            resources.ApplyResources(this.NUD_EndM, "NUD_EndM");
            this.NUD_EndM.Maximum = new decimal(new int[] {
            60,
            0,
            0,
            0});
            this.NUD_EndM.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.NUD_EndM.Name = "NUD_EndM";
            this.NUD_EndM.ValueChanged += new System.EventHandler(this.Value_Changed);
            // 
            // NUD_EndH
            // 
            resources.ApplyResources(this.NUD_EndH, "NUD_EndH");
            this.NUD_EndH.Maximum = new decimal(new int[] {
            24,
            0,
            0,
            0});
            this.NUD_EndH.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.NUD_EndH.Name = "NUD_EndH";
            this.NUD_EndH.ValueChanged += new System.EventHandler(this.Value_Changed);
            // 
            // DTP_End
            // 
            resources.ApplyResources(this.DTP_End, "DTP_End");
            this.DTP_End.Name = "DTP_End";
            this.DTP_End.ValueChanged += new System.EventHandler(this.Value_Changed);
            // 
            // CB_EndTime
            // 
            resources.ApplyResources(this.CB_EndTime, "CB_EndTime");
            this.CB_EndTime.Name = "CB_EndTime";
            this.CB_EndTime.UseVisualStyleBackColor = true;
            this.CB_EndTime.CheckedChanged += new System.EventHandler(this.Value_Changed);
            // 
            // Dialog_Search_Timestamp
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.NUD_EndS);
            this.Controls.Add(this.NUD_EndM);
            this.Controls.Add(this.NUD_EndH);
            this.Controls.Add(this.DTP_End);
            this.Controls.Add(this.CB_EndTime);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.NUD_StartS);
            this.Controls.Add(this.NUD_StartM);
            this.Controls.Add(this.NUD_StartH);
            this.Controls.Add(this.DTP_Start);
            this.Controls.Add(this.CB_StartTime);
            this.Name = "Dialog_Search_Timestamp";
            this.Controls.SetChildIndex(this.Button_OK, 0);
            this.Controls.SetChildIndex(this.Button_Cancel, 0);
            this.Controls.SetChildIndex(this.CB_StartTime, 0);
            this.Controls.SetChildIndex(this.DTP_Start, 0);
            this.Controls.SetChildIndex(this.NUD_StartH, 0);
            this.Controls.SetChildIndex(this.NUD_StartM, 0);
            this.Controls.SetChildIndex(this.NUD_StartS, 0);
            this.Controls.SetChildIndex(this.label1, 0);
            this.Controls.SetChildIndex(this.label2, 0);
            this.Controls.SetChildIndex(this.label3, 0);
            this.Controls.SetChildIndex(this.CB_EndTime, 0);
            this.Controls.SetChildIndex(this.DTP_End, 0);
            this.Controls.SetChildIndex(this.NUD_EndH, 0);
            this.Controls.SetChildIndex(this.NUD_EndM, 0);
            this.Controls.SetChildIndex(this.NUD_EndS, 0);
            this.Controls.SetChildIndex(this.label5, 0);
            this.Controls.SetChildIndex(this.label4, 0);
            ((System.ComponentModel.ISupportInitialize)(this.NUD_StartH)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NUD_StartM)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NUD_StartS)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NUD_EndS)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NUD_EndM)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.NUD_EndH)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.CheckBox CB_StartTime;
        private System.Windows.Forms.DateTimePicker DTP_Start;
        private ORNumericUpDown NUD_StartH;
        private ORNumericUpDown NUD_StartM;
        private ORNumericUpDown NUD_StartS;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private ORNumericUpDown NUD_EndS;
        private ORNumericUpDown NUD_EndM;
        private ORNumericUpDown NUD_EndH;
        private System.Windows.Forms.DateTimePicker DTP_End;
        private System.Windows.Forms.CheckBox CB_EndTime;
    }
}
