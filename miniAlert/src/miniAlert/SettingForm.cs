/*
 * Edits the account and server settings. On load it fills the fields from Settings.Default. OK
 * first tries a login with the typed name and password against the new OA address through
 * CommonTools.GetUserInfo, which reads the server from Form1.g_serverName. Only when that succeeds
 * are the Form1 globals and Settings.Default updated and saved, and the dialog closes with OK. Any
 * failed check keeps the dialog open with nothing changed, and Cancel closes with Cancel through
 * the button's DialogResult.
 */
using System;
using System.Windows.Forms;
using miniAlert.Properties;

namespace miniAlert
{
    /// <summary>
    /// 系统设置：OA 服务器、邮件服务器、用户名和密码。确定时先验证帐号，成功后保存设置。
    /// </summary>
    public class SettingForm : System.Windows.Forms.Form
    {
        private Label label1;
        private Label label2;
        private Label label3;
        private Label label4;
        public TextBox textBox_oaUrl;
        public TextBox textBox_mailUrl;
        public TextBox textBox_userName;
        public TextBox textBox_password;
        public CheckBox checkBox_autoLogin;
        public CheckBox checkBox_checkCookie;
        public Button button_ok;
        private Button button_cancel;

        public SettingForm()
        {
            InitializeComponent();
        }

        private void SettingForm_Load(object sender, EventArgs e)
        {
            Settings setting = Settings.Default;
            textBox_oaUrl.Text = setting.OAUrl;
            textBox_mailUrl.Text = setting.MailUrl;
            textBox_userName.Text = setting.UserName;
            // The stored password is passed through Form1.jiemi before it is shown, while saving
            // passes the typed text through Form1.jiami.
            textBox_password.Text = Form1.jiemi(setting.Password);
            checkBox_autoLogin.Checked = setting.AutoLogin;
            checkBox_checkCookie.Checked = setting.CheckCookieBeforeOpen;
        }

        public void button_ok_Click(object sender, EventArgs e)
        {
            string sOAUrl = textBox_oaUrl.Text.Trim().TrimEnd('/');
            string sMailUrl = textBox_mailUrl.Text.Trim().TrimEnd('/');
            string sUserName = textBox_userName.Text.Trim();
            if (sOAUrl == "")
            {
                CommonTools.msgbox("请输入OA服务器的地址", "", "");
                return;
            }
            if (sUserName == "")
            {
                CommonTools.msgbox("请输入用户名", "", "");
                return;
            }

            // 验证失败时正在使用的登录不受影响：验证只用到服务器地址，其余设置在成功后才换
            string sOldServer = Form1.g_serverName;
            Form1.g_serverName = sOAUrl;
            this.Cursor = Cursors.WaitCursor;
            bool bOK = CommonTools.GetUserInfo(sUserName, textBox_password.Text);
            this.Cursor = Cursors.Default;
            if (!bOK)
            {
                Form1.g_serverName = sOldServer;
                CommonTools.msgbox("登录失败：用户名或密码不正确，或者无法连接服务器 " + sOAUrl + "。", "", "");
                return;
            }
            // An empty mail address falls back to the OA address for the running session, while
            // MailUrl is saved exactly as typed, possibly empty.
            Form1.g_mailServerName = sMailUrl == "" ? sOAUrl : sMailUrl;
            Form1.g_userName = sUserName;
            Form1.g_refreshInterval = 5;
            Form1.g_password = Form1.jiami(textBox_password.Text);

            Settings setting = Settings.Default;
            setting.OAUrl = sOAUrl;
            setting.MailUrl = sMailUrl;
            setting.UserName = sUserName;
            setting.Password = Form1.g_password;
            setting.AutoLogin = checkBox_autoLogin.Checked;
            setting.CheckCookieBeforeOpen = checkBox_checkCookie.Checked;
            setting.Save();
            // Setting DialogResult closes the modal dialog; the early returns above leave it open
            // so the user can correct the input.
            this.DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.textBox_oaUrl = new System.Windows.Forms.TextBox();
            this.textBox_mailUrl = new System.Windows.Forms.TextBox();
            this.textBox_userName = new System.Windows.Forms.TextBox();
            this.textBox_password = new System.Windows.Forms.TextBox();
            this.checkBox_autoLogin = new System.Windows.Forms.CheckBox();
            this.checkBox_checkCookie = new System.Windows.Forms.CheckBox();
            this.button_ok = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 18);
            this.label1.Name = "label1";
            this.label1.Text = "OA服务器：";
            // 
            // textBox_oaUrl
            // 
            this.textBox_oaUrl.Location = new System.Drawing.Point(110, 15);
            this.textBox_oaUrl.Name = "textBox_oaUrl";
            this.textBox_oaUrl.Size = new System.Drawing.Size(250, 21);
            this.textBox_oaUrl.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 48);
            this.label2.Name = "label2";
            this.label2.Text = "邮件服务器：";
            // 
            // textBox_mailUrl
            // 
            this.textBox_mailUrl.Location = new System.Drawing.Point(110, 45);
            this.textBox_mailUrl.Name = "textBox_mailUrl";
            this.textBox_mailUrl.Size = new System.Drawing.Size(250, 21);
            this.textBox_mailUrl.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 78);
            this.label3.Name = "label3";
            this.label3.Text = "用户名：";
            // 
            // textBox_userName
            // 
            this.textBox_userName.Location = new System.Drawing.Point(110, 75);
            this.textBox_userName.Name = "textBox_userName";
            this.textBox_userName.Size = new System.Drawing.Size(250, 21);
            this.textBox_userName.TabIndex = 2;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 108);
            this.label4.Name = "label4";
            this.label4.Text = "密码：";
            // 
            // textBox_password
            // 
            this.textBox_password.Location = new System.Drawing.Point(110, 105);
            this.textBox_password.Name = "textBox_password";
            this.textBox_password.PasswordChar = '*';
            this.textBox_password.Size = new System.Drawing.Size(250, 21);
            this.textBox_password.TabIndex = 3;
            // 
            // checkBox_autoLogin
            // 
            this.checkBox_autoLogin.AutoSize = true;
            this.checkBox_autoLogin.Location = new System.Drawing.Point(110, 135);
            this.checkBox_autoLogin.Name = "checkBox_autoLogin";
            this.checkBox_autoLogin.TabIndex = 4;
            this.checkBox_autoLogin.Text = "自动登录";
            // 
            // checkBox_checkCookie
            // 
            this.checkBox_checkCookie.AutoSize = true;
            this.checkBox_checkCookie.Location = new System.Drawing.Point(110, 160);
            this.checkBox_checkCookie.Name = "checkBox_checkCookie";
            this.checkBox_checkCookie.TabIndex = 5;
            this.checkBox_checkCookie.Text = "打开网页前检查登录状态";
            // 
            // button_ok
            // 
            this.button_ok.Location = new System.Drawing.Point(204, 192);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(75, 25);
            this.button_ok.TabIndex = 6;
            this.button_ok.Text = "确定";
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // 
            // button_cancel
            // 
            this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_cancel.Location = new System.Drawing.Point(285, 192);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(75, 25);
            this.button_cancel.TabIndex = 7;
            this.button_cancel.Text = "取消";
            // 
            // SettingForm
            // 
            this.AcceptButton = this.button_ok;
            this.CancelButton = this.button_cancel;
            this.ClientSize = new System.Drawing.Size(376, 230);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox_oaUrl);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.textBox_mailUrl);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.textBox_userName);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.textBox_password);
            this.Controls.Add(this.checkBox_autoLogin);
            this.Controls.Add(this.checkBox_checkCookie);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.button_cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SettingForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "小秘书 - 系统设置";
            this.Load += new System.EventHandler(this.SettingForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
