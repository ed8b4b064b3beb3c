/*
 * Shows the server's list of files received by this user in an embedded browser, opened through a
 * login helper URL that carries the session key. Download links are intercepted so the program
 * fetches the file itself with the session cookie. The file is then written into FileRecv under
 * MainPathPersonal.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace miniAlert
{
    /// <summary>
    /// 文件接收记录：显示服务器上发给本人的文件，点击链接下载到 FileRecv 目录。
    /// </summary>
    public class FileTransferLogForm : System.Windows.Forms.Form
    {
        public WebBrowser webBrowser1;

        public FileTransferLogForm()
        {
            InitializeComponent();
        }

        public void Init()
        {
            string sUrl = Form1.g_serverName + "/weboa/winq/dispatch_renvono.nsf/FileRecvList?OpenAgent";
            // The login helper gets the session value as Key and the list address as RedirectTo.
            webBrowser1.Navigate(Form1.g_serverName + "/domcfg.nsf/LoginHelper?OpenAgent&Key=" + CommonTools.DomAuthSessId + "&RedirectTo=" + sUrl);
        }

        private void FileTransferLogForm_Load(object sender, EventArgs e)
        {
            Init();
        }

        // 下载链接由程序下载，保存到 FileRecv 目录
        private void webBrowser1_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            // Only URLs containing /DownloadFile?OpenAgent, in any letter case, are taken over;
            // every other navigation proceeds in the browser.
            if (e.Url.ToString().IndexOf("/DownloadFile?OpenAgent", StringComparison.OrdinalIgnoreCase) == -1)
                return;
            e.Cancel = true;
            DownloadFileInfo info = new DownloadFileInfo();
            // The FileID query value is stored and passed as the download's user state.
            info.MessageId = CommonTools.getParamValue("FileID", e.Url.ToString());
            WebClient wc = new WebClient();
            wc.Headers["Cookie"] = CommonTools.DomAuthSessId;
            wc.DownloadDataCompleted += new DownloadDataCompletedEventHandler(DownloadCompleted);
            // Runs asynchronously; DownloadCompleted receives the bytes and the same info object.
            wc.DownloadDataAsync(e.Url, info);
        }

        private void DownloadCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
            DownloadFileInfo info = (DownloadFileInfo)e.UserState;
            if (e.Error != null)
            {
                CommonTools.msgbox("下载文件出错：" + e.Error.Message, "", "error");
                return;
            }
            // 文件名在 Content-Disposition 中，头部按字节读入，还原成 UTF-8
            string sFileName = Regex.Match(((WebClient)sender).ResponseHeaders["Content-Disposition"], "filename\\*?=\"?(?:UTF-8'')?([^\";]+)", RegexOptions.IgnoreCase).Groups[1].Value;
            // Re-encoding as ISO-8859-1 gives back the raw header bytes, which are then decoded as
            // UTF-8. Percent escapes from the filename* form are undone last.
            sFileName = Uri.UnescapeDataString(Encoding.UTF8.GetString(Encoding.GetEncoding("ISO-8859-1").GetBytes(sFileName)));
            // Path.GetFileName keeps only the last path part, so the file lands directly in
            // FileRecv. WriteAllBytes replaces an existing file of the same name.
            info.LocalFilePath = CommonTools.MainPathPersonal + "\\FileRecv\\" + Path.GetFileName(sFileName);
            File.WriteAllBytes(info.LocalFilePath, e.Result);
            CommonTools.msgbox("文件已保存到：\n" + info.LocalFilePath, "", "info");
        }

        private void InitializeComponent()
        {
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();
            // 
            // webBrowser1
            // 
            this.webBrowser1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.webBrowser1_Navigating);
            // 
            // FileTransferLogForm
            // 
            this.ClientSize = new System.Drawing.Size(600, 420);
            this.Controls.Add(this.webBrowser1);
            this.Name = "FileTransferLogForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "文件接收记录";
            this.Load += new System.EventHandler(this.FileTransferLogForm_Load);
            this.ResumeLayout(false);
        }
    }
}
