/*
 * Reads and writes the instant messaging options in WinQ.xml under Form1.mainPath. Load copies
 * each node it finds into the controls and leaves designer defaults for missing ones. OK loads the
 * file again or starts a new WinQ document, rewrites each node through SetNode, saves and closes
 * with OK, so unrelated nodes in the file are kept.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace miniAlert
{
    /// <summary>
    /// 即时通讯的设置：提示音、提醒窗口自动关闭时间、发送消息的按键、快捷回复，保存在 WinQ.xml。
    /// </summary>
    public class WinQSettingForm : System.Windows.Forms.Form
    {
        public CheckBox checkBox_sound1;
        public TextBox textBox_sound1;
        public CheckBox checkBox_sound2;
        public TextBox textBox_sound2;
        public CheckBox checkBox_autoClose;
        public NumericUpDown numericUpDown_autoClose;
        private Label label_second;
        public RadioButton radioButton_ctrlEnter;
        public RadioButton radioButton_enter;
        private Label label_quickReply;
        public TextBox textBox_quickReply;
        public Button button_ok;
        private Button button_cancel;

        public WinQSettingForm()
        {
            InitializeComponent();
        }

        private void WinQSettingForm_Load(object sender, EventArgs e)
        {
            string sFile = Form1.mainPath + @"\WinQ.xml";
            // Without the file every control keeps its designer default, such as 60 seconds and
            // Ctrl+Enter.
            if (!File.Exists(sFile))
                return;
            XmlDocument doc = new XmlDocument();
            doc.Load(sFile);
            XmlNode node = doc.SelectSingleNode("/WinQ/Sound1");
            if (node != null)
            {
                // The first attribute is read as the switch, "1" meaning checked; SetNode writes
                // it as the on attribute.
                checkBox_sound1.Checked = node.Attributes[0].InnerText == "1";
                textBox_sound1.Text = node.InnerText;
            }
            node = doc.SelectSingleNode("/WinQ/Sound2");
            if (node != null)
            {
                checkBox_sound2.Checked = node.Attributes[0].InnerText == "1";
                textBox_sound2.Text = node.InnerText;
            }
            node = doc.SelectSingleNode("/WinQ/AutoCloseAlertWindowTime");
            if (node != null)
            {
                checkBox_autoClose.Checked = node.Attributes[0].InnerText == "1";
                int i;
                // Values under 5 are multiplied by 60, then the result is clamped to 5..3600: 2
                // gives 120, 0 gives 5 and 5000 gives 3600.
                if (int.TryParse(node.InnerText, out i))
                    numericUpDown_autoClose.Value = Math.Max(numericUpDown_autoClose.Minimum, Math.Min(numericUpDown_autoClose.Maximum, i < 5 ? 60 * i : i));
            }
            node = doc.SelectSingleNode("/WinQ/SendMsgKey");
            // Enter is chosen only when the node exists and holds something other than
            // CtrlAndEnterKey; otherwise the Ctrl+Enter button stays checked from its default.
            radioButton_enter.Checked = node != null && node.InnerText != "CtrlAndEnterKey";
            foreach (XmlNode item in doc.SelectNodes("/WinQ/QuickReply/item"))
                textBox_quickReply.AppendText(item.InnerText + "\r\n");
        }

        // 设置一个节点的内容和开关属性
        private XmlElement SetNode(XmlDocument doc, string sName, string sText, string sOn)
        {
            XmlElement elem = (XmlElement)doc.DocumentElement.SelectSingleNode(sName);
            // A missing child of the root element is created and appended, so a file lacking some
            // settings still gets them on save.
            if (elem == null)
                elem = (XmlElement)doc.DocumentElement.AppendChild(doc.CreateElement(sName));
            elem.InnerText = sText;
            if (sOn != null)
                elem.SetAttribute("on", sOn);
            return elem;
        }

        public void button_ok_Click(object sender, EventArgs e)
        {
            string sFile = Form1.mainPath + @"\WinQ.xml";
            XmlDocument doc = new XmlDocument();
            // A new document starts with a gb2312 declaration, which decides the encoding doc.Save
            // writes.
            if (File.Exists(sFile))
                doc.Load(sFile);
            else
                doc.LoadXml("<?xml version=\"1.0\" encoding=\"gb2312\"?><WinQ></WinQ>");
            SetNode(doc, "Sound1", textBox_sound1.Text.Trim(), checkBox_sound1.Checked ? "1" : "0");
            SetNode(doc, "Sound2", textBox_sound2.Text.Trim(), checkBox_sound2.Checked ? "1" : "0");
            SetNode(doc, "AutoCloseAlertWindowTime", numericUpDown_autoClose.Value.ToString(), checkBox_autoClose.Checked ? "1" : "0");
            SetNode(doc, "SendMsgKey", radioButton_enter.Checked ? "EnterKey" : "CtrlAndEnterKey", null);
            // Setting the InnerText to empty removes the old item children before the current
            // lines are appended.
            XmlElement quickReply = SetNode(doc, "QuickReply", "", null);
            foreach (string s in textBox_quickReply.Lines)
            {
                // Lines that are blank after trimming are dropped, so the trailing line break left
                // by Load adds no empty item.
                if (s.Trim() != "")
                    quickReply.AppendChild(doc.CreateElement("item")).InnerText = s.Trim();
            }
            doc.Save(sFile);
            this.DialogResult = DialogResult.OK;
        }

        private void InitializeComponent()
        {
            this.checkBox_sound1 = new System.Windows.Forms.CheckBox();
            this.textBox_sound1 = new System.Windows.Forms.TextBox();
            this.checkBox_sound2 = new System.Windows.Forms.CheckBox();
            this.textBox_sound2 = new System.Windows.Forms.TextBox();
            this.checkBox_autoClose = new System.Windows.Forms.CheckBox();
            this.numericUpDown_autoClose = new System.Windows.Forms.NumericUpDown();
            this.label_second = new System.Windows.Forms.Label();
            this.radioButton_ctrlEnter = new System.Windows.Forms.RadioButton();
            this.radioButton_enter = new System.Windows.Forms.RadioButton();
            this.label_quickReply = new System.Windows.Forms.Label();
            this.textBox_quickReply = new System.Windows.Forms.TextBox();
            this.button_ok = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_autoClose)).BeginInit();
            this.SuspendLayout();
            // 
            // checkBox_sound1
            // 
            this.checkBox_sound1.AutoSize = true;
            this.checkBox_sound1.Location = new System.Drawing.Point(12, 15);
            this.checkBox_sound1.Name = "checkBox_sound1";
            this.checkBox_sound1.Text = "新消息提示音：";
            // 
            // textBox_sound1
            // 
            this.textBox_sound1.Location = new System.Drawing.Point(130, 13);
            this.textBox_sound1.Name = "textBox_sound1";
            this.textBox_sound1.Size = new System.Drawing.Size(230, 21);
            // 
            // checkBox_sound2
            // 
            this.checkBox_sound2.AutoSize = true;
            this.checkBox_sound2.Location = new System.Drawing.Point(12, 45);
            this.checkBox_sound2.Name = "checkBox_sound2";
            this.checkBox_sound2.Text = "待办提醒提示音：";
            // 
            // textBox_sound2
            // 
            this.textBox_sound2.Location = new System.Drawing.Point(130, 43);
            this.textBox_sound2.Name = "textBox_sound2";
            this.textBox_sound2.Size = new System.Drawing.Size(230, 21);
            // 
            // checkBox_autoClose
            // 
            this.checkBox_autoClose.AutoSize = true;
            this.checkBox_autoClose.Location = new System.Drawing.Point(12, 75);
            this.checkBox_autoClose.Name = "checkBox_autoClose";
            this.checkBox_autoClose.Text = "提醒窗口自动关闭：";
            // 
            // numericUpDown_autoClose
            // 
            this.numericUpDown_autoClose.Location = new System.Drawing.Point(150, 73);
            this.numericUpDown_autoClose.Maximum = new decimal(new int[] { 3600, 0, 0, 0 });
            this.numericUpDown_autoClose.Minimum = new decimal(new int[] { 5, 0, 0, 0 });
            this.numericUpDown_autoClose.Name = "numericUpDown_autoClose";
            this.numericUpDown_autoClose.Size = new System.Drawing.Size(60, 21);
            this.numericUpDown_autoClose.Value = new decimal(new int[] { 60, 0, 0, 0 });
            // 
            // label_second
            // 
            this.label_second.AutoSize = true;
            this.label_second.Location = new System.Drawing.Point(216, 77);
            this.label_second.Name = "label_second";
            this.label_second.Text = "秒";
            // 
            // radioButton_ctrlEnter
            // 
            this.radioButton_ctrlEnter.AutoSize = true;
            this.radioButton_ctrlEnter.Checked = true;
            this.radioButton_ctrlEnter.Location = new System.Drawing.Point(12, 105);
            this.radioButton_ctrlEnter.Name = "radioButton_ctrlEnter";
            this.radioButton_ctrlEnter.Text = "按Ctrl+Enter发送消息";
            // 
            // radioButton_enter
            // 
            this.radioButton_enter.AutoSize = true;
            this.radioButton_enter.Location = new System.Drawing.Point(190, 105);
            this.radioButton_enter.Name = "radioButton_enter";
            this.radioButton_enter.Text = "按Enter发送消息";
            // 
            // label_quickReply
            // 
            this.label_quickReply.AutoSize = true;
            this.label_quickReply.Location = new System.Drawing.Point(12, 137);
            this.label_quickReply.Name = "label_quickReply";
            this.label_quickReply.Text = "快捷回复（每行一条）：";
            // 
            // textBox_quickReply
            // 
            this.textBox_quickReply.Location = new System.Drawing.Point(12, 157);
            this.textBox_quickReply.AcceptsReturn = true;
            this.textBox_quickReply.Multiline = true;
            this.textBox_quickReply.Name = "textBox_quickReply";
            this.textBox_quickReply.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox_quickReply.Size = new System.Drawing.Size(348, 110);
            // 
            // button_ok
            // 
            this.button_ok.Location = new System.Drawing.Point(204, 280);
            this.button_ok.Name = "button_ok";
            this.button_ok.Size = new System.Drawing.Size(75, 25);
            this.button_ok.Text = "确定";
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // 
            // button_cancel
            // 
            this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_cancel.Location = new System.Drawing.Point(285, 280);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(75, 25);
            this.button_cancel.Text = "取消";
            // 
            // WinQSettingForm
            // 
            this.AcceptButton = this.button_ok;
            this.CancelButton = this.button_cancel;
            this.ClientSize = new System.Drawing.Size(374, 317);
            this.Controls.Add(this.checkBox_sound1);
            this.Controls.Add(this.textBox_sound1);
            this.Controls.Add(this.checkBox_sound2);
            this.Controls.Add(this.textBox_sound2);
            this.Controls.Add(this.checkBox_autoClose);
            this.Controls.Add(this.numericUpDown_autoClose);
            this.Controls.Add(this.label_second);
            this.Controls.Add(this.radioButton_ctrlEnter);
            this.Controls.Add(this.radioButton_enter);
            this.Controls.Add(this.label_quickReply);
            this.Controls.Add(this.textBox_quickReply);
            this.Controls.Add(this.button_ok);
            this.Controls.Add(this.button_cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "WinQSettingForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "设置";
            this.Load += new System.EventHandler(this.WinQSettingForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_autoClose)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
