/*
 * Edits a mail's five text fields and its attachment list, then either posts them to the mail
 * server or saves them as an XML draft, which the Load handler reads back when sFileName is set.
 * aFieldName and FieldBoxes list the same five fields in the same order, so index i pairs a name
 * with its box when loading, saving and sending. The three recipient buttons share one picker that
 * refills all three boxes.
 */
using System;
using System.IO;
using System.Xml;
using System.Windows.Forms;

namespace miniAlert
{
    /// <summary>
    /// 写邮件：收件人、抄送、密送、标题、正文和附件；可以发送，也可以暂存为 *.altavik。
    /// </summary>
    public class MemoForm : System.Windows.Forms.Form
    {
        public TextBox textBox_sendTo;
        public TextBox textBox_title;
        /// <summary>
        /// 暂存邮件的文件名，不为空时打开窗口就读入这封邮件。
        /// </summary>
        public string sFileName = "";
        private TextBox textBox_copyTo;
        private TextBox textBox_blindCopyTo;
        private TextBox textBox_body;
        private ListBox listBox_files;
        private Button button_sendTo;
        private Button button_copyTo;
        private Button button_blindCopyTo;
        private Label label1;
        private Button button_addFile;
        private Button button_delFile;
        private Button button_send;
        private Button button_save;
        private Button button_cancel;
        private ProgressBar progressBar1;
        private Label label_progress;
        private OpenFileDialog openFileDialog1;
        private GarvoTec.HttpTool xHttp = new GarvoTec.HttpTool();

        public MemoForm()
        {
            InitializeComponent();
        }

        private void MemoForm_Load(object sender, EventArgs e)
        {
            if (sFileName == "")
                return;
            XmlDocument doc = new XmlDocument();
            doc.Load(sFileName);
            TextBox[] boxes = FieldBoxes();
            for (int i = 0; i < aFieldName.Length; i++)
                boxes[i].Text = doc.DocumentElement[aFieldName[i]].InnerText;
            foreach (XmlNode n in doc.DocumentElement.SelectNodes("File"))
                listBox_files.Items.Add(n.InnerText);
        }

        // 三个按钮打开同一个选人对话框，确认后三栏都按它的结果重填
        private void button_selectPerson_Click(object sender, EventArgs e)
        {
            SelectPersonForm dlg = new SelectPersonForm();
            dlg.selectedSendTo = textBox_sendTo.Text;
            dlg.selectedCopyTo = textBox_copyTo.Text;
            dlg.selectedBlindCopyTo = textBox_blindCopyTo.Text;
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                TextBox[] boxes = FieldBoxes();
                // The first three top-level nodes of the picker's treeView2 map in order to
                // send-to, copy-to and blind-copy-to, and their child texts are joined with
                // commas, so children A and B give "A,B".
                for (int i = 0; i < 3; i++)
                {
                    string s = "";
                    foreach (TreeNode n in dlg.treeView2.Nodes[i].Nodes)
                        s += (s == "" ? "" : ",") + n.Text;
                    boxes[i].Text = s;
                }
            }
            // A form shown with ShowDialog is not disposed when it closes, so it is disposed here
            // after both OK and cancel.
            dlg.Dispose();
        }

        private void button_addFile_Click(object sender, EventArgs e)
        {
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
                listBox_files.Items.AddRange(openFileDialog1.FileNames);
        }

        private void button_delFile_Click(object sender, EventArgs e)
        {
            if (listBox_files.SelectedIndex != -1)
                listBox_files.Items.RemoveAt(listBox_files.SelectedIndex);
        }

        // 邮件的字段：发送时是表单的字段名，暂存时是 XML 的元素名
        private static readonly string[] aFieldName = { "SendTo", "CopyTo", "BlindCopyTo", "Subject", "Body" };

        private TextBox[] FieldBoxes()
        {
            return new TextBox[] { textBox_sendTo, textBox_copyTo, textBox_blindCopyTo, textBox_title, textBox_body };
        }

        private void button_send_Click(object sender, EventArgs e)
        {
            // Only a blank send-to blocks sending; copy-to, blind copy, subject and body may all
            // be empty.
            if (textBox_sendTo.Text.Trim() == "")
            {
                CommonTools.msgbox("请填写收件人", "", "");
                return;
            }
            string[] aFileList = new string[listBox_files.Items.Count];
            listBox_files.Items.CopyTo(aFileList, 0);

            // The post is made directly from the click handler, so the button is enabled again
            // only after HTTPPost2 returns.
            button_send.Enabled = false;
            string sUrl = Form1.g_mailServerName + "/" + Form1.g_mailFileName + "/Memo?CreateDocument";
            // HTTPPost2 reports its own message and returns "FAIL" when an attachment cannot be read.
            string sRet = xHttp.HTTPPost2(sUrl, aFieldName, Array.ConvertAll(FieldBoxes(), b => b.Text), aFileList, Form1.g_mailBodyField, progressBar1, label_progress, Form1.g_userName, Form1.getUserPassword());
            button_send.Enabled = true;
            // Success is judged by a marker comment in the server's reply; setting DialogResult
            // closes the modal form.
            if (sRet.IndexOf("<!--SUCCESS-->") != -1)
            {
                CommonTools.msgbox("邮件发送成功！", "", "info");
                DialogResult = DialogResult.OK;
            }
            else if (sRet != "FAIL")
                CommonTools.msgbox("邮件发送失败：\n\n" + sRet, "", "");
        }

        private void button_save_Click(object sender, EventArgs e)
        {
            // Drafts go to a fixed folder under mainPath, created if missing; the subject is the
            // file name, so saving again with the same subject replaces the earlier draft.
            string sDir = Form1.mainPath + "\\暂存邮件";
            Directory.CreateDirectory(sDir);
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateElement("MEMO"));
            TextBox[] boxes = FieldBoxes();
            for (int i = 0; i < aFieldName.Length; i++)
                doc.DocumentElement.AppendChild(doc.CreateElement(aFieldName[i])).InnerText = boxes[i].Text;
            foreach (string f in listBox_files.Items)
                doc.DocumentElement.AppendChild(doc.CreateElement("File")).InnerText = f;
            doc.Save(sDir + "\\" + textBox_title.Text + ".altavik");
            CommonTools.msgbox("邮件已暂存到：\n" + sDir + "\\" + textBox_title.Text + ".altavik", "", "info");
        }

        private void InitializeComponent()
        {
            this.button_sendTo = new System.Windows.Forms.Button();
            this.button_copyTo = new System.Windows.Forms.Button();
            this.button_blindCopyTo = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.textBox_sendTo = new System.Windows.Forms.TextBox();
            this.textBox_copyTo = new System.Windows.Forms.TextBox();
            this.textBox_blindCopyTo = new System.Windows.Forms.TextBox();
            this.textBox_title = new System.Windows.Forms.TextBox();
            this.textBox_body = new System.Windows.Forms.TextBox();
            this.listBox_files = new System.Windows.Forms.ListBox();
            this.button_addFile = new System.Windows.Forms.Button();
            this.button_delFile = new System.Windows.Forms.Button();
            this.button_send = new System.Windows.Forms.Button();
            this.button_save = new System.Windows.Forms.Button();
            this.button_cancel = new System.Windows.Forms.Button();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.label_progress = new System.Windows.Forms.Label();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.SuspendLayout();
            // 
            // button_sendTo
            // 
            this.button_sendTo.Location = new System.Drawing.Point(12, 12);
            this.button_sendTo.Name = "button_sendTo";
            this.button_sendTo.Size = new System.Drawing.Size(75, 23);
            this.button_sendTo.Text = "收件人...";
            this.button_sendTo.Click += new System.EventHandler(this.button_selectPerson_Click);
            // 
            // button_copyTo
            // 
            this.button_copyTo.Location = new System.Drawing.Point(12, 41);
            this.button_copyTo.Name = "button_copyTo";
            this.button_copyTo.Size = new System.Drawing.Size(75, 23);
            this.button_copyTo.Text = "抄送...";
            this.button_copyTo.Click += new System.EventHandler(this.button_selectPerson_Click);
            // 
            // button_blindCopyTo
            // 
            this.button_blindCopyTo.Location = new System.Drawing.Point(12, 70);
            this.button_blindCopyTo.Name = "button_blindCopyTo";
            this.button_blindCopyTo.Size = new System.Drawing.Size(75, 23);
            this.button_blindCopyTo.Text = "密送...";
            this.button_blindCopyTo.Click += new System.EventHandler(this.button_selectPerson_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 103);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(75, 18);
            this.label1.Text = "标题：";
            // 
            // textBox_sendTo
            // 
            this.textBox_sendTo.Location = new System.Drawing.Point(93, 13);
            this.textBox_sendTo.Name = "textBox_sendTo";
            this.textBox_sendTo.Size = new System.Drawing.Size(435, 21);
            // 
            // textBox_copyTo
            // 
            this.textBox_copyTo.Location = new System.Drawing.Point(93, 42);
            this.textBox_copyTo.Name = "textBox_copyTo";
            this.textBox_copyTo.Size = new System.Drawing.Size(435, 21);
            // 
            // textBox_blindCopyTo
            // 
            this.textBox_blindCopyTo.Location = new System.Drawing.Point(93, 71);
            this.textBox_blindCopyTo.Name = "textBox_blindCopyTo";
            this.textBox_blindCopyTo.Size = new System.Drawing.Size(435, 21);
            // 
            // textBox_title
            // 
            this.textBox_title.Location = new System.Drawing.Point(93, 100);
            this.textBox_title.Name = "textBox_title";
            this.textBox_title.Size = new System.Drawing.Size(435, 21);
            // 
            // textBox_body
            // 
            this.textBox_body.Location = new System.Drawing.Point(12, 130);
            this.textBox_body.Multiline = true;
            this.textBox_body.Name = "textBox_body";
            this.textBox_body.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox_body.Size = new System.Drawing.Size(516, 220);
            // 
            // listBox_files
            // 
            this.listBox_files.Location = new System.Drawing.Point(12, 358);
            this.listBox_files.Name = "listBox_files";
            this.listBox_files.Size = new System.Drawing.Size(435, 56);
            // 
            // button_addFile
            // 
            this.button_addFile.Location = new System.Drawing.Point(453, 358);
            this.button_addFile.Name = "button_addFile";
            this.button_addFile.Size = new System.Drawing.Size(75, 23);
            this.button_addFile.Text = "添加附件";
            this.button_addFile.Click += new System.EventHandler(this.button_addFile_Click);
            // 
            // button_delFile
            // 
            this.button_delFile.Location = new System.Drawing.Point(453, 387);
            this.button_delFile.Name = "button_delFile";
            this.button_delFile.Size = new System.Drawing.Size(75, 23);
            this.button_delFile.Text = "删除附件";
            this.button_delFile.Click += new System.EventHandler(this.button_delFile_Click);
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(12, 424);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(160, 18);
            // 
            // label_progress
            // 
            this.label_progress.Location = new System.Drawing.Point(178, 426);
            this.label_progress.Name = "label_progress";
            this.label_progress.Size = new System.Drawing.Size(100, 18);
            // 
            // button_send
            // 
            this.button_send.Location = new System.Drawing.Point(291, 421);
            this.button_send.Name = "button_send";
            this.button_send.Size = new System.Drawing.Size(75, 25);
            this.button_send.Text = "发送";
            this.button_send.Click += new System.EventHandler(this.button_send_Click);
            // 
            // button_save
            // 
            this.button_save.Location = new System.Drawing.Point(372, 421);
            this.button_save.Name = "button_save";
            this.button_save.Size = new System.Drawing.Size(75, 25);
            this.button_save.Text = "暂存";
            this.button_save.Click += new System.EventHandler(this.button_save_Click);
            // 
            // button_cancel
            // 
            this.button_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.button_cancel.Location = new System.Drawing.Point(453, 421);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(75, 25);
            this.button_cancel.Text = "取消";
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Multiselect = true;
            // 
            // MemoForm
            // 
            this.CancelButton = this.button_cancel;
            this.ClientSize = new System.Drawing.Size(540, 458);
            this.Controls.Add(this.button_sendTo);
            this.Controls.Add(this.button_copyTo);
            this.Controls.Add(this.button_blindCopyTo);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBox_sendTo);
            this.Controls.Add(this.textBox_copyTo);
            this.Controls.Add(this.textBox_blindCopyTo);
            this.Controls.Add(this.textBox_title);
            this.Controls.Add(this.textBox_body);
            this.Controls.Add(this.listBox_files);
            this.Controls.Add(this.button_addFile);
            this.Controls.Add(this.button_delFile);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.label_progress);
            this.Controls.Add(this.button_send);
            this.Controls.Add(this.button_save);
            this.Controls.Add(this.button_cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "MemoForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "写邮件";
            this.Load += new System.EventHandler(this.MemoForm_Load);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
