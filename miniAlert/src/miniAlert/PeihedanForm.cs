/*
 * Confirms creating a new flow document. The caller sets g_sFlowName and g_sUrl before showing the
 * dialog, and Load puts the name in the label. OK opens the URL through Form1.openUrl3, first
 * prefixing Form1.g_serverName when the URL starts with "/".
 */
using System;
using System.Windows.Forms;

namespace miniAlert
{
    /// <summary>
    /// 新建流程文档：显示流程名称，确定后在浏览器中打开流程的新建页面。
    /// </summary>
    public class PeihedanForm : System.Windows.Forms.Form
    {
        public string g_sUrl = "";
        public string g_sFlowName = "";
        private Label label1;
        private Button button_ok;
        private Button button_cancel;

        public PeihedanForm()
        {
            InitializeComponent();
        }

        private void PeihedanForm_Load(object sender, EventArgs e)
        {
            label1.Text = "新建流程：" + g_sFlowName;
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            if (g_sUrl.StartsWith("/"))
                Form1.openUrl3(Form1.g_serverName + g_sUrl);
            else
                Form1.openUrl3(g_sUrl);
            this.DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.button_ok = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(300, 40);
            // 
            // button_ok
            // 
            this.button_ok.Location = new System.Drawing.Point(156, 65);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(75, 25);
            this.button_ok.Text = "确定";
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // 
            // button_cancel
            // 
            this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_cancel.Location = new System.Drawing.Point(237, 65);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(75, 25);
            this.button_cancel.Text = "取消";
            // 
            // PeihedanForm
            // 
            this.AcceptButton = this.button_ok;
            this.CancelButton = this.button_cancel;
            this.ClientSize = new System.Drawing.Size(324, 102);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.button_cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PeihedanForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "新建";
            this.Load += new System.EventHandler(this.PeihedanForm_Load);
            this.ResumeLayout(false);
        }
    }
}
