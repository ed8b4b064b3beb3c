/*
 * Shows web messages grouped by conversation: each WinQUserTab in panel_tabs owns, through its
 * Tag, a hidden RichTextBox in panel_messages. HandleNewMessage parses a JSON batch, finds or
 * creates the tab with OpenSession, and appends a blue header plus the styled message text.
 * ActivateUserTab shows only the selected tab's box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Newtonsoft.Json;

namespace miniAlert
{
    /// <summary>
    /// 网页消息：左边每个联系人或群组一个标签，右边显示选中标签的消息。
    /// </summary>
    public class WinQMainForm : System.Windows.Forms.Form
    {
        public FlowLayoutPanel panel_tabs;
        private Panel panel_messages;

        public WinQMainForm()
        {
            InitializeComponent();
        }

        // json 是 NewWinQMessage 的数组，外面可能有一对括号；fFrom 为真时按发送人归类，否则按接收人
        public void HandleNewMessage(string json, bool fFrom)
        {
            json = json.Trim();
            // A wrapped payload such as "([...])" is reduced to "[...]"; an empty result means
            // there are no messages.
            if (json.StartsWith("(") && json.EndsWith(")"))
                json = json.Substring(1, json.Length - 2).Trim();
            if (json == "")
                return;
            PersonalizeInfo info = new PersonalizeInfo();
            foreach (NewWinQMessage msg in JsonConvert.DeserializeObject<List<NewWinQMessage>>(json))
            {
                // A message with a non-empty GroupId goes under its GroupName, otherwise under
                // From or SendTo depending on fFrom.
                string sName = msg.GroupId != "" ? msg.GroupName : (fFrom ? msg.From : msg.SendTo);
                WinQUserTab tab = OpenSession(sName, msg.GroupId);
                RichTextBox rtb = (RichTextBox)tab.Tag;
                // 字体为 CSS 写法：样式 粗细 大小 字体列表
                string[] font = (msg.FontStyle != "" ? msg.FontStyle : info.FontStyle).Split(' ');
                if (rtb.Text != "")
                    rtb.AppendText("\r\n");
                rtb.SelectionFont = new Font("宋体", 9, FontStyle.Regular);
                rtb.SelectionColor = Color.Blue;
                rtb.AppendText(msg.From + " " + msg.DateTime + ":\r\n");
                // For "italic bold 14px 宋体,Arial" this gives the first family 宋体 at 14 pixels,
                // italic and bold; any other first or second word gives Regular.
                rtb.SelectionFont = new Font(font[3].Split(',')[0], float.Parse(font[2].Replace("px", "")),
                    (font[0] == "italic" ? FontStyle.Italic : FontStyle.Regular) | (font[1] == "bold" ? FontStyle.Bold : FontStyle.Regular), GraphicsUnit.Pixel);
                rtb.SelectionColor = ColorTranslator.FromHtml(msg.Color != "" ? msg.Color : info.Color);
                rtb.AppendText(msg.Message);
                rtb.ScrollToCaret();
                // While only one conversation exists it is shown automatically, since new boxes
                // start hidden.
                if (panel_messages.Controls.Count == 1)
                    ActivateUserTab(sName);
            }
        }

        // 找到或新建一个联系人（groupId 不为空时是群组）的标签
        public WinQUserTab OpenSession(string userName, string groupId)
        {
            foreach (WinQUserTab t in panel_tabs.Controls)
            {
                // A tab matches only when both name and group id are equal, so a person and a
                // group with the same name get separate tabs.
                if (t.UserName == userName && t.GroupId == groupId)
                    return t;
            }
            WinQUserTab tab = new WinQUserTab();
            tab.UserName = userName;
            tab.GroupId = groupId;
            RichTextBox rtb = new RichTextBox();
            rtb.Dock = DockStyle.Fill;
            rtb.ReadOnly = true;
            rtb.BackColor = Color.White;
            rtb.Visible = false;
            tab.Tag = rtb;
            // Clicking a tab activates it by its UserName.
            tab.Click += new EventHandler(tab_Click);
            panel_messages.Controls.Add(rtb);
            panel_tabs.Controls.Add(tab);
            return tab;
        }

        public void ActivateUserTab(string userName)
        {
            foreach (WinQUserTab t in panel_tabs.Controls)
            {
                t.Selected = t.UserName == userName;
                ((Control)t.Tag).Visible = t.Selected;
            }
        }

        private void tab_Click(object sender, EventArgs e)
        {
            ActivateUserTab(((WinQUserTab)sender).UserName);
        }

        private void InitializeComponent()
        {
            this.panel_tabs = new System.Windows.Forms.FlowLayoutPanel();
            this.panel_messages = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // panel_tabs
            // 
            this.panel_tabs.AutoScroll = true;
            this.panel_tabs.Dock = System.Windows.Forms.DockStyle.Left;
            this.panel_tabs.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.panel_tabs.Name = "panel_tabs";
            this.panel_tabs.Size = new System.Drawing.Size(150, 420);
            this.panel_tabs.WrapContents = false;
            // 
            // panel_messages
            // 
            this.panel_messages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel_messages.Name = "panel_messages";
            // 
            // WinQMainForm
            // 
            this.ClientSize = new System.Drawing.Size(600, 420);
            this.Controls.Add(this.panel_messages);
            this.Controls.Add(this.panel_tabs);
            this.Name = "WinQMainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "消息";
            this.ResumeLayout(false);
        }
    }
}
