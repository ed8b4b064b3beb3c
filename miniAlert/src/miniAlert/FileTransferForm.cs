/*
 * Uploads the chosen files one at a time. Load creates an HttpTool with the session cookie and
 * starts the first upload. Each completion event reads the file's UNID from the server reply,
 * sends a file notice to every recipient over the WinQ socket, then starts the next file.
 * m_iCurrentFile is the shared cursor. FileNames and sendTo must be set before showing the form,
 * which closes with OK after the last file, or early on a failed upload or Cancel.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using GarvoTec;

namespace miniAlert
{
    /// <summary>
    /// 发送文件：把文件逐个上传到服务器，再通过即时通讯通知每个接收人。
    /// </summary>
    public class FileTransferForm : System.Windows.Forms.Form
    {
        public string[] FileNames;
        public string sendTo = "";
        /// <summary>
        /// Index in FileNames of the file currently being uploaded.
        /// </summary>
        private int m_iCurrentFile = 0;
        private HttpTool http;
        private Label label_sendTo;
        private Label label_file;
        private ProgressBar progressBar1;
        private Button button_cancel;

        public FileTransferForm()
        {
            InitializeComponent();
        }

        private void FileTransferForm_Load(object sender, EventArgs e)
        {
            label_sendTo.Text = "发送给：" + sendTo;
            http = new HttpTool();
            http.AuthCookie = CommonTools.DomAuthSessId;
            http.OnHttpStateChange += new HttpTool.HttpStateChange(http_OnHttpStateChange);
            // Reads FileNames[0] at once, so FileNames must hold at least one file.
            UploadFile();
        }

        // 上传第 m_iCurrentFile 个文件
        private void UploadFile()
        {
            FileToUpload file = new FileToUpload();
            // This object rides along as the request's user state, so the completion handler knows
            // which file and which recipients it belongs to.
            file.FileName = FileNames[m_iCurrentFile];
            file.SendTo = sendTo;
            label_file.Text = "正在发送：" + Path.GetFileName(file.FileName);
            progressBar1.Value = 0;
            WinFormData formData = new WinFormData();
            formData.AppendField("SendTo", sendTo);
            formData.AppendFile("File", file.FileName);
            http.PostAsync(Form1.g_serverName + "/weboa/winq/dispatch_renvono.nsf/FileUpload?CreateDocument", formData, file);
        }

        private void http_OnHttpStateChange(object sender, RenvoNoHttpEventArgs e)
        {
            // ProgressBar throws when Value exceeds its Maximum (100 by default), so the
            // percentage is capped.
            progressBar1.Value = Math.Min(e.Percent, 100);
            if (e.State != WinHttpState.Complete)
                return;
            FileToUpload file = (FileToUpload)e.UserState;
            // Only a 32-hex-digit UNID in the reply counts as success. Anything else shows the
            // reply, with trailing NUL characters trimmed, and stops the remaining files.
            Match m = Regex.Match(e.ServerResponse, "<UNID>([0-9a-fA-F]{32})</UNID>");
            if (!m.Success)
            {
                CommonTools.msgbox("文件 " + file.FileName + " 发送失败：\n\n" + e.ServerResponse.TrimEnd('\0'), "", "error");
                this.Close();
                return;
            }
            try
            {
                // 通知接收人：[to:接收人#文件ID]$FILEID:文件ID§
                foreach (string sPerson in file.SendTo.Split(','))
                {
                    // One message per comma-separated recipient, so "张三,李四" sends two.
                    // WinQ.EndChar ends each message.
                    byte[] bytes = CommonTools.WinQEncoding.GetBytes("[to:" + sPerson + "#" + m.Groups[1].Value + "]$FILEID:" + m.Groups[1].Value + WinQ.EndChar);
                    Form1.m_winQ.socket.Send(bytes, bytes.Length, SocketFlags.None);
                }
            }
            catch (Exception ex)
            {
                // A failed notice is only reported; the remaining files still upload.
                CommonTools.msgbox("文件已上传，但通知对方失败：" + ex.Message, "", "error");
            }
            // Pre-increment and then compare: with 3 files, finishing index 2 makes the cursor 3,
            // which is not below 3, so the form closes with OK.
            if (++m_iCurrentFile < FileNames.Length)
            {
                UploadFile();
                return;
            }
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void button_cancel_Click(object sender, EventArgs e)
        {
            // Stops the transfer in progress; closing without setting DialogResult means the
            // caller does not see OK.
            http.Cancel();
            this.Close();
        }

        private void InitializeComponent()
        {
            this.label_sendTo = new System.Windows.Forms.Label();
            this.label_file = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.button_cancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label_sendTo
            // 
            this.label_sendTo.AutoEllipsis = true;
            this.label_sendTo.Location = new System.Drawing.Point(12, 12);
            this.label_sendTo.Name = "label_sendTo";
            this.label_sendTo.Size = new System.Drawing.Size(320, 18);
            // 
            // label_file
            // 
            this.label_file.AutoEllipsis = true;
            this.label_file.Location = new System.Drawing.Point(12, 36);
            this.label_file.Name = "label_file";
            this.label_file.Size = new System.Drawing.Size(320, 18);
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(12, 60);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(320, 18);
            // 
            // button_cancel
            // 
            this.button_cancel.Location = new System.Drawing.Point(257, 88);
            this.button_cancel.Name = "button_cancel";
            this.button_cancel.Size = new System.Drawing.Size(75, 25);
            this.button_cancel.Text = "取消";
            this.button_cancel.Click += new System.EventHandler(this.button_cancel_Click);
            // 
            // FileTransferForm
            // 
            this.CancelButton = this.button_cancel;
            this.ClientSize = new System.Drawing.Size(344, 125);
            this.Controls.Add(this.label_sendTo);
            this.Controls.Add(this.label_file);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.button_cancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FileTransferForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "发送文件";
            this.Load += new System.EventHandler(this.FileTransferForm_Load);
            this.ResumeLayout(false);
        }
    }
}
