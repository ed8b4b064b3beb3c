/*
 * Provides a posting window where the user types text, collects attachment files from disk or
 * pastes a clipboard image, and publishes them to the server. On load it fills any empty shared
 * server and credential values on Form1 and logs in once, caching the session cookie in
 * CommonTools.DomAuthSessId. It then fetches the upload form to learn bodyFieldName. Publishing
 * sends all listed files under that field name, and on completion posts the text with the
 * attachment id taken from the server's reply. The fetch must finish before publishing, or the
 * files are sent under an empty field name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Net;
using System.Text.RegularExpressions;
using System.Web;
using System.IO;
using GarvoTec;

namespace miniAlert
{
    public class WeiboForm : Form
    {
        private ImageList imageList;
        private LinkLabel linkLabel_faceIcon;
        private LinkLabel linkLabel_pasteImage;
        private LinkLabel linkLabel_attachment;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.ProgressBar progressBar1;
        private miniAlert.FaceSelector faceSelector1;
        public System.Windows.Forms.TextBox textBox1;
        /// <summary>
        /// Field name for the uploaded files; it is read from the fetched upload form and stays
        /// empty until that download succeeds.
        /// </summary>
        string bodyFieldName = "";
        private IContainer components = null;

        public WeiboForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Appends the file's icon and then an item pointing at it; Count-1 is the icon just added.
        /// The full path lives in ToolTipText, which button1_Click reads back as the file to
        /// upload.
        /// </summary>
        private void addFile(string filePath)
        {
            System.Windows.Forms.ListViewItem item;
            imageList.Images.Add(CommonTools.GetFileIcon(filePath));
            item = new System.Windows.Forms.ListViewItem();
            item.Text = Path.GetFileName(filePath);
            item.ToolTipText = filePath;
            item.ImageIndex = imageList.Images.Count-1;
            listView1.Items.Add(item);
        }

        private void linkLabel_attachment_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // The dialog allows multiple selection, so every chosen file is added in dialog order.
            if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                for (int i = 0; i < openFileDialog1.FileNames.Length; i++)
                {
                    addFile(openFileDialog1.FileNames[i]);
                }
            }
        }


        /// <summary>
        /// Only empty or null values are replaced, so anything Form1 already set is kept.
        /// </summary>
        private void WeiboForm_Load(object sender, EventArgs e)
        {
	        if (Form1.g_serverName==null||Form1.g_serverName=="")
                Form1.g_serverName = "http://192.168.1.3";
            if (Form1.g_userName==null||Form1.g_userName == "")
                Form1.g_userName = Properties.Settings.Default.UserName;
            if (Form1.g_password==null||Form1.g_password == "")
                Form1.g_password = Properties.Settings.Default.Password;

            imageList = new ImageList();
            // Icons are shown at 64x64 in listView1's large-icon view.
            imageList.ImageSize = new Size(64, 64);
            listView1.LargeImageList = imageList;

            WebClient web = new WebClient();
            // The cookie is cached on CommonTools, so a login runs only when no session is stored
            // yet.
            if (CommonTools.DomAuthSessId == ""||CommonTools.DomAuthSessId==null)
            {
                HttpTool http = new HttpTool();
                // Both values are URL-encoded so characters such as & or = in a name or password
                // cannot split the form fields.
                CommonTools.DomAuthSessId = http.GetLoginCookie(Form1.g_serverName + "/names.nsf?Login", "UserName=" + HttpUtility.UrlEncode(Form1.g_userName) + "&Password=" + HttpUtility.UrlEncode(Form1.getUserPassword()));

            }
            web.Headers["Cookie"] = CommonTools.DomAuthSessId;
            string url = "";
            if (Form1.g_serverName == null)
                url = "http://192.168.1.3/weboa/km/kmblog.nsf/FileUploadForm?OpenForm";
            else
                url = Form1.g_serverName + "/weboa/km/kmblog.nsf/FileUploadForm?OpenForm";
            web.DownloadStringAsync(new Uri(url));
            web.DownloadStringCompleted += new DownloadStringCompletedEventHandler(web_DownloadStringCompleted);
        }

        /// <summary>
        /// On success, bodyFieldName is extracted from the form's HTML; on error a message is shown
        /// and the field keeps its previous value.
        /// </summary>
        void web_DownloadStringCompleted(object sender, DownloadStringCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                CommonTools.msgbox("无法打开发布页面：" + e.Error.Message, "提示", "");
                return;
            }
            bodyFieldName = CommonTools.GetBodyFieldName(e.Result);
        }

        private void linkLabel_pasteImage_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (Clipboard.ContainsImage())
            {
                // The Temp folder under MainPath is created on first use.
                if (!Directory.Exists(CommonTools.MainPath+"\\Temp"))
                    Directory.CreateDirectory(CommonTools.MainPath + "\\Temp");
                Random rnd = new Random();
                // The name is the date in yyyyMMdd form followed by Random.Next(9999), a number
                // from 0 to 9998.
                String FilePath = CommonTools.MainPath + "\\Temp\\伟峰截图_"+String.Format("{0:yyyyMMdd}", DateTime.Now)+rnd.Next(9999) + ".png";
                Image img = Clipboard.GetImage();
                img.Save(FilePath, System.Drawing.Imaging.ImageFormat.Png);
                // Only the saved file path is kept, so the clipboard image is disposed right after
                // saving.
                img.Dispose();
                addFile(FilePath);
            }
            else
            {
                CommonTools.msgbox("剪贴板中没有图片！", "提示", "");
            }
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // With files, one request carries them all and http_OnHttpStateChange receives
            // progress and completion; with no files but non-blank text, the text is posted
            // directly; with neither, nothing happens.
            if (listView1.Items.Count > 0)
            {
                string url = "";
                if (Form1.g_serverName == null)
                    url = "http://192.168.1.3/weboa/km/kmblog.nsf/FileUploadForm?CreateDocument";
                else
                    url = Form1.g_serverName + "/weboa/km/kmblog.nsf/FileUploadForm?CreateDocument";
                GarvoTec.WinFormData httpContent = new WinFormData();
                for (int i = 0; i < listView1.Items.Count; i++)
                    httpContent.AppendFile(bodyFieldName, listView1.Items[i].ToolTipText);
                HttpTool http = new HttpTool();
                http.AuthCookie = CommonTools.DomAuthSessId;
                http.OnHttpStateChange += new HttpTool.HttpStateChange(http_OnHttpStateChange);
                http.PostAsync(url, httpContent, null);
                progressBar1.Visible = true;
            }
            else if (textBox1.Text.Trim() != "")
            {
                // 没有附件时只发文字：按上传完成处理，AttachUNID 为空
                GarvoTec.RenvoNoHttpEventArgs noAttachment = new GarvoTec.RenvoNoHttpEventArgs();
                noAttachment.State = GarvoTec.WinHttpState.Complete;
                noAttachment.ServerResponse = "";
                http_OnHttpStateChange(this, noAttachment);
            }
        }

        /// <summary>
        /// Any state other than Complete only moves the progress bar to e.Percent.
        /// </summary>
        void http_OnHttpStateChange(object sender, GarvoTec.RenvoNoHttpEventArgs e)
        {
            if (e.State == GarvoTec.WinHttpState.Complete)
            {
                string attachmentUNID = "";
                // Takes the first run of 32 hexadecimal characters, in either case, in the reply
                // as the attachment id; if none is found the id stays empty and the text is still
                // posted.
                Regex r = new Regex(@"[0-9a-f]{32}", RegexOptions.IgnoreCase);
                Match m = r.Match(e.ServerResponse);
                if (m.Success)
                    attachmentUNID = m.Captures[0].Value;

                string newUrl = Form1.g_serverName+"/weboa/km/kmblog.nsf/PostContent?OpenAgent&AttachUNID=" + attachmentUNID + "&GroupId=";
                // The § marker is appended before encoding, and + is swapped for %20 so spaces are
                // sent as %20 rather than +; the fixed fields follow.
                string postData = HttpUtility.UrlEncode(textBox1.Text + "§").Replace("+", "%20") + "&Type=working&$Notify=&HasAnswer=";
                WebClient web = new WebClient();
                web.Headers["Cookie"] = CommonTools.DomAuthSessId;
                web.UploadStringAsync(new Uri(newUrl), postData);
                web.UploadStringCompleted += new UploadStringCompletedEventHandler(web_UploadStringCompleted);
            }
            else
                progressBar1.Value = e.Percent;
        }

        /// <summary>
        /// Ends the publish flow for both the attachment and text-only paths by hiding the progress
        /// bar and reporting the result of the text post.
        /// </summary>
        void web_UploadStringCompleted(object sender, UploadStringCompletedEventArgs e)
        {
            progressBar1.Visible = false;
            if (e.Error != null)
                CommonTools.msgbox("发布失败：" + e.Error.Message, "提示", "");
            else
                CommonTools.msgbox("发布成功！", "提示", "info");
        }

        private void button2_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Delete removes every selected item, then reselects the item before the first removed
        /// one, or the first item, so pressing Delete again keeps working. Icons remain in
        /// imageList; each remaining item keeps its own ImageIndex.
        /// </summary>
        private void listView1_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                if (listView1.SelectedItems.Count > 0)
                {
                    // Captured before removal because the indexes of later items shift.
                    int idx = listView1.SelectedItems[0].Index;
                    int n = listView1.SelectedItems.Count;
                    for (int i = 0; i < n; i++)
                        listView1.Items.Remove(listView1.SelectedItems[0]);
                    if (listView1.Items.Count > 0)
                    {
                        if (idx > 0)
                            listView1.Items[idx-1].Selected = true;
                        else
                            listView1.Items[0].Selected = true;

                    }
                }
            }
        }

        /// <summary>
        /// Opens the face picker just below the link; the link's client position is converted to
        /// screen coordinates. The picker writes into textBox1 through resultField.
        /// </summary>
        private void linkLabel_faceIcon_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            SelectFaceForm selForm = new SelectFaceForm();
            Point localPt = new Point(linkLabel_faceIcon.Left, linkLabel_faceIcon.Top + linkLabel_faceIcon.Height);
            Point screenPt = this.PointToScreen(localPt);
            selForm.Left = screenPt.X;
            selForm.Top = screenPt.Y;
            selForm.resultField = textBox1;
            selForm.Show();
        }

        private void WeiboForm_MouseClick(object sender, MouseEventArgs e)
        {
            // Clicking the form background hides the embedded selector.
            faceSelector1.Visible = false;
        }

        private void faceSelector1_MouseClick(object sender, MouseEventArgs e)
        {
            // Replaces the whole text with the selected index number rather than inserting at the
            // cursor.
            textBox1.Text = faceSelector1.SelectedIndex.ToString();
            faceSelector1.Visible = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        private void InitializeComponent()
        {
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.linkLabel_faceIcon = new System.Windows.Forms.LinkLabel();
            this.linkLabel_pasteImage = new System.Windows.Forms.LinkLabel();
            this.linkLabel_attachment = new System.Windows.Forms.LinkLabel();
            this.button1 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            this.listView1 = new System.Windows.Forms.ListView();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.faceSelector1 = new miniAlert.FaceSelector();
            this.SuspendLayout();
            // 
            // textBox1
            // 
            this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox1.Location = new System.Drawing.Point(13, 14);
            this.textBox1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox1.Size = new System.Drawing.Size(641, 204);
            this.textBox1.TabIndex = 0;
            // 
            // linkLabel_faceIcon
            // 
            this.linkLabel_faceIcon.AutoSize = true;
            this.linkLabel_faceIcon.Location = new System.Drawing.Point(13, 223);
            this.linkLabel_faceIcon.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.linkLabel_faceIcon.Name = "linkLabel_faceIcon";
            this.linkLabel_faceIcon.Size = new System.Drawing.Size(37, 20);
            this.linkLabel_faceIcon.TabIndex = 1;
            this.linkLabel_faceIcon.TabStop = true;
            this.linkLabel_faceIcon.Text = "表情";
            this.linkLabel_faceIcon.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_faceIcon_LinkClicked);
            // 
            // linkLabel_pasteImage
            // 
            this.linkLabel_pasteImage.AutoSize = true;
            this.linkLabel_pasteImage.Location = new System.Drawing.Point(74, 223);
            this.linkLabel_pasteImage.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.linkLabel_pasteImage.Name = "linkLabel_pasteImage";
            this.linkLabel_pasteImage.Size = new System.Drawing.Size(37, 20);
            this.linkLabel_pasteImage.TabIndex = 1;
            this.linkLabel_pasteImage.TabStop = true;
            this.linkLabel_pasteImage.Text = "贴图";
            this.linkLabel_pasteImage.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_pasteImage_LinkClicked);
            // 
            // linkLabel_attachment
            // 
            this.linkLabel_attachment.AutoSize = true;
            this.linkLabel_attachment.Location = new System.Drawing.Point(140, 223);
            this.linkLabel_attachment.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.linkLabel_attachment.Name = "linkLabel_attachment";
            this.linkLabel_attachment.Size = new System.Drawing.Size(37, 20);
            this.linkLabel_attachment.TabIndex = 1;
            this.linkLabel_attachment.TabStop = true;
            this.linkLabel_attachment.Text = "附件";
            this.linkLabel_attachment.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_attachment_LinkClicked);
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(12, 390);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(83, 28);
            this.button1.TabIndex = 2;
            this.button1.Text = "发布";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(571, 390);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(83, 28);
            this.button2.TabIndex = 2;
            this.button2.Text = "取消";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // listView1
            // 
            this.listView1.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.listView1.Location = new System.Drawing.Point(13, 250);
            this.listView1.Name = "listView1";
            this.listView1.Size = new System.Drawing.Size(642, 126);
            this.listView1.TabIndex = 3;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.KeyUp += new System.Windows.Forms.KeyEventHandler(this.listView1_KeyUp);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            this.openFileDialog1.Multiselect = true;
            // 
            // progressBar1
            // 
            this.progressBar1.Location = new System.Drawing.Point(122, 390);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(204, 28);
            this.progressBar1.TabIndex = 4;
            this.progressBar1.Visible = false;
            // 
            // faceSelector1
            // 
            this.faceSelector1.FaceImage = null;
            this.faceSelector1.Location = new System.Drawing.Point(343, 390);
            this.faceSelector1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.faceSelector1.Name = "faceSelector1";
            this.faceSelector1.Size = new System.Drawing.Size(426, 206);
            this.faceSelector1.TabIndex = 5;
            this.faceSelector1.Visible = false;
            this.faceSelector1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.faceSelector1_MouseClick);
            // 
            // WeiboForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 20F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(667, 441);
            this.Controls.Add(this.faceSelector1);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.button2);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.linkLabel_attachment);
            this.Controls.Add(this.linkLabel_pasteImage);
            this.Controls.Add(this.linkLabel_faceIcon);
            this.Controls.Add(this.textBox1);
            this.Font = new System.Drawing.Font("微软雅黑", 10.5F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.Name = "WeiboForm";
            this.Text = "WeiboForm";
            this.Load += new System.EventHandler(this.WeiboForm_Load);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.WeiboForm_MouseClick);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
