/*
 * Builds a scrolling list of alert entries inside panel1, one block per addItem call. Each entry
 * stacks a subject link, a grey sender and date line and, when attachments exist, an attachment
 * line. iTop carries the next free vertical position between calls. Clicking a link opens its URL
 * through Form1.openUrl3, and timer1 closes the window on its first tick.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace miniAlert
{
    /// <summary>
    /// 新待办、新邮件和新通知的提醒窗口。每一项的标题是链接，点击后在浏览器中打开；调用者负责窗口的
    /// 大小、位置和显示。
    /// </summary>
    public class AlertForm3 : System.Windows.Forms.Form
    {
        public int iNewTodoCount = 0;
        public int iNewMailCount = 0;
        public int iNewTongzhiCount = 0;
        public System.Windows.Forms.Timer timer1;
        public Panel panel1;
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// Next free y position in panel1; it starts at 4 and only grows, so entries are never laid
        /// over each other.
        /// </summary>
        private int iTop = 4;

        public AlertForm3()
        {
            InitializeComponent();
        }

        // 增加一项提醒：sType 为 todo、mail 或 tongzhi
        public void addItem(string sType, string sSubject, string sLink, string sFrom, string sDate, string sAttachments, string sOperation)
        {
            string sTypeName = sType == "todo" ? "待办" : (sType == "mail" ? "邮件" : "通知");
            LinkLabel link = new LinkLabel();
            link.Text = "[" + sTypeName + "] " + sSubject;
            // For mail, only the part before the first '|' is used. Appending "|" first makes a
            // link without '|' come back whole: "x|y" gives "x", and "x" becomes "x|" and gives
            // "x".
            link.Tag = sType == "mail" ? Form1.g_mailServerName + CommonTools.Left(sLink + "|", "|") : Form1.g_serverName + sLink;
            link.Location = new Point(6, iTop);
            link.Size = new Size(panel1.Width - 28, 18);
            link.AutoEllipsis = true;
            link.LinkClicked += new LinkLabelLinkClickedEventHandler(link_LinkClicked);
            panel1.Controls.Add(link);
            // Each line takes 20 pixels, and 141 adds a 4-pixel gap between entries. An entry is
            // therefore 44 pixels high, or 64 with attachments.
            iTop += 20;

            Label label = new Label();
            label.Text = (sFrom + "  " + sDate).Trim();
            label.ForeColor = Color.Gray;
            label.Location = new Point(18, iTop);
            label.Size = new Size(panel1.Width - 40, 18);
            panel1.Controls.Add(label);
            iTop += 20;

            if (sAttachments != "")
            {
                Label attachments = new Label();
                attachments.Text = "附件：" + sAttachments;
                attachments.Location = new Point(18, iTop);
                attachments.Size = new Size(panel1.Width - 40, 18);
                attachments.AutoEllipsis = true;
                panel1.Controls.Add(attachments);
                iTop += 20;
            }
            iTop += 4;
        }

        private void link_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Tag holds the full server-prefixed URL that addItem stored.
            Form1.openUrl3((string)((LinkLabel)sender).Tag);
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // The caller sets the interval and enables the timer. Disabling it first makes the
            // close run only once.
            timer1.Enabled = false;
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.panel1 = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.BackColor = System.Drawing.Color.White;
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Name = "panel1";
            // 
            // AlertForm3
            // 
            this.ClientSize = new System.Drawing.Size(320, 200);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "AlertForm3";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "提醒";
            this.ResumeLayout(false);
        }
    }
}
