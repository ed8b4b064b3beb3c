/*
 * Shows the program name from resources and the running executable's file version; the OK button
 * is the accept button and closes the dialog.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace miniAlert
{
    /// <summary>
    /// 关于：程序的名称和版本。
    /// </summary>
    public class AboutForm : System.Windows.Forms.Form
    {
        private Label label1;
        private Label label_version;
        private Button button_ok;

        public AboutForm()
        {
            InitializeComponent();
            // The version comes from the executable file's version resource.
            FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(Application.ExecutablePath);
            label_version.Text = "版本：" + fvi.FileVersion;
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label_version = new System.Windows.Forms.Label();
            this.button_ok = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(24, 24);
            this.label1.Name = "label1";
            this.label1.Text = Properties.Resources.MINIALERT;
            // 
            // label_version
            // 
            this.label_version.AutoSize = true;
            this.label_version.Location = new System.Drawing.Point(24, 54);
            this.label_version.Name = "label_version";
            // 
            // button_ok
            // 
            this.button_ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.button_ok.Location = new System.Drawing.Point(187, 90);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(75, 25);
            this.button_ok.Text = "确定";
            // 
            // AboutForm
            // 
            this.AcceptButton = this.button_ok;
            this.ClientSize = new System.Drawing.Size(280, 130);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.label_version);
            this.Controls.Add(this.button_ok);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "关于小秘书";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
