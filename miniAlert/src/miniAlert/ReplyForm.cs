/*
 * The caller sets sUrl and sType before showing the form. OK posts the body and copy-to list with
 * the current user name and password. The dialog closes only when the reply text contains the
 * success marker.
 */
using System;
using System.Web;
using System.Windows.Forms;

namespace miniAlert
{
    /// <summary>
    /// 回复意见：把输入的意见和抄送人提交到 sUrl（待办或邮件的 ?savedocument，点评为评论列表的 ?CreateDocument）。
    /// </summary>
    public class ReplyForm : System.Windows.Forms.Form
    {
        public string sUrl = "";
        /// <summary>
        /// "dianping" 表示回复点评，其它为回复待办或邮件。
        /// </summary>
        public string sType = "";
        public TextBox textBox_copyTo;
        private TextBox textBox_body;
        protected Label label1;
        private Label label2;
        private Button button_ok;
        private Button button_cancel;
        private GarvoTec.HttpTool xHttp = new GarvoTec.HttpTool();

        public ReplyForm()
        {
            InitializeComponent();
        }

        private void ReplyForm_Load(object sender, EventArgs e)
        {
            if (sType == "dianping")
                label1.Text = "点评回复：";
        }

        private void button_ok_Click(object sender, EventArgs e)
        {
            // Both fields are URL-encoded so that ampersands, commas and Chinese text survive in
            // the form body.
            string sRet = xHttp.HTTPPost(sUrl, "Body=" + HttpUtility.UrlEncode(textBox_body.Text) + "&CopyTo=" + HttpUtility.UrlEncode(textBox_copyTo.Text),
                Form1.g_userName, Form1.getUserPassword());
            // HTTPPost has already shown the reason when it returns "FAIL".
            if (sRet == "FAIL")
                return;
            // Any other reply is shown as-is and the dialog stays open, so the reply can be sent
            // again.
            if (sRet.IndexOf("保存成功") != -1)
            {
                CommonTools.msgbox("回复成功！", "", "info");
                DialogResult = DialogResult.OK;
            }
            else
                CommonTools.msgbox(sRet, "", "");
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.textBox_body = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBox_copyTo = new System.Windows.Forms.TextBox();
            this.button_ok = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 12);
            this.label1.Name = "label1";
            this.label1.Text = "回复意见：";
            // 
            // textBox_body
            // 
            this.textBox_body.Location = new System.Drawing.Point(14, 32);
            this.textBox_body.Multiline = true;
            this.textBox_body.Name = "textBox_body";
            this.textBox_body.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox_body.Size = new System.Drawing.Size(400, 150);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 195);
            this.label2.Name = "label2";
            this.label2.Text = "抄送：";
            // 
            // textBox_copyTo
            // 
            this.textBox_copyTo.Location = new System.Drawing.Point(60, 192);
            this.textBox_copyTo.Name = "textBox_copyTo";
            this.textBox_copyTo.Size = new System.Drawing.Size(354, 21);
            // 
            // button_ok
            // 
            this.button_ok.Location = new System.Drawing.Point(258, 225);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(75, 25);
            this.button_ok.Text = "确定";
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // 
            // button_cancel
            // 
            this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_cancel.Location = new System.Drawing.Point(339, 225);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(75, 25);
            this.button_cancel.Text = "取消";
            // 
            // ReplyForm
            // 
            this.CancelButton = this.button_cancel;
            this.ClientSize = new System.Drawing.Size(428, 262);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox_body);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBox_copyTo);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.button_cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ReplyForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "回复";
            this.Load += new System.EventHandler(this.ReplyForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
