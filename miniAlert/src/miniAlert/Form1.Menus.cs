/*
 * Event handlers and helpers for the main window: context menus and reply or mail dialogs for the
 * message lists, a network-disk panel built around the embedded browser, a category combo and a
 * file upload, schedule and address-book downloads, and click-to-sort list columns. Most server
 * calls build a URL from g_serverName or g_mailServerName and send g_userName with
 * getUserPassword() through the shared http helper. The disk panel works as a cycle: navigating
 * shows the busy picture, and DocumentCompleted hides it, re-enables the upload panel and may fill
 * or select the category combo. That selection can in turn navigate the browser again.
 * HandleUploadFile depends on that cycle, because it reads hidden data from the page the browser
 * last loaded.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Web;
using System.Windows.Forms;
using System.IO;

using System.Xml;

namespace miniAlert
{
    public partial class Form1 : Form
    {
        //✈下载通讯录
        bool DownloadAddressBook()
        {
            // Both files go under mainPath's AddressBook folder; each download overwrites the
            // local copy of the same name.
            String sFilePath = mainPath + "\\AddressBook\\通讯录.xml";
            String sUrl = g_serverName + "/weboa/common/altavikinfo.nsf/PersonXMLView/$First?OpenDocument";

            // The download stops at the first failure, so if the person list fails the department
            // structure is never fetched and the method returns false.
            if(!http.DownloadFile(sUrl, sFilePath, "通讯录", g_userName, getUserPassword(), null, false))
            {
                return false;
            }

            //下载组织架构
            sFilePath = mainPath + "\\AddressBook\\组织架构.xml";
            sUrl = g_serverName + "/weboa/common/altavikinfo.nsf/GetDeptXml?OpenAgent";

            if (!http.DownloadFile(sUrl, sFilePath, "公司的组织架构", g_userName, getUserPassword(), null, false))
            {
                return false;
            }

            return true;
        }

        private void contextMenu_reply_Opening(object sender, CancelEventArgs e)
        {
            // The menu is shared by two lists, so the control that opened it decides which items
            // apply; the two checks are independent and each sets its own items.
            if (contextMenu_reply.SourceControl.Name == "listView1")
            {
                menu_deleteMailDoc.Enabled = false;
                menu_replyTopic.Enabled = false;
                menu_replyDianping.Enabled = false;
                if (listView1.SelectedIndices.Count > 0)
                {
                    // The extra-reply item is offered only when the server name, compared in lower
                    // case, does not contain one particular domain.
                    if (g_serverName.ToLower().IndexOf("lannotec.com") == -1)
                        menu_replyExtraIdea.Enabled = true;
                    else
                        menu_replyExtraIdea.Enabled = false;
                    menu_replyMail.Enabled = false;
                }
                else
                {
                    menu_replyExtraIdea.Enabled = false;
                    menu_replyMail.Enabled = false;
                }
            }

            // Every item starts disabled here, so each item stays disabled unless a test below
            // turns it on.
            if (contextMenu_reply.SourceControl.Name == "listView2")
            {
                menu_deleteMailDoc.Enabled = false;
                menu_replyDianping.Enabled = false;
                menu_replyMail.Enabled = false;
                menu_replyExtraIdea.Enabled = false;
                menu_replyTopic.Enabled = false;

                if (listView2.SelectedIndices.Count > 0)
                {
                    // Delete works for any number of selected rows, but a reply needs exactly one.
                    menu_deleteMailDoc.Enabled = true;

                    if (listView2.SelectedIndices.Count == 1)
                    {
                        // The item's Name carries a tag such as "[operation:bbs]" that picks the
                        // single reply kind. The tags are tested in order bbs, mail, dianping, and
                        // an item with none of them falls through to the extra-reply rule.
                        if (listView2.SelectedItems[0].Name.IndexOf("[operation:bbs]") != -1)
                        {
                            menu_replyTopic.Enabled = true;
                        }
                        else if (listView2.SelectedItems[0].Name.IndexOf("[operation:mail]") != -1)
                        {
                            menu_replyMail.Enabled = true;
                        }
                        else if (listView2.SelectedItems[0].Name.IndexOf("[operation:dianping]") != -1)
                        {
                            menu_replyDianping.Enabled = true;
                        }
                        else
                        {
                            if (g_serverName.ToLower().IndexOf("lannotec.com") == -1)
                                menu_replyExtraIdea.Enabled = true;
                            else
                                menu_replyExtraIdea.Enabled = false;
                        }
                    }
                }                
            }
        }
        //✈回复邮件
        private void menu_replyExtraIdea_Click(object sender, EventArgs e)
        {
            String sUrl = "";
            int loc = 0;
            int selItem = 0;
            // Each list keeps the same data in different columns: listView1 holds the URL in
            // column 6, the title in 4 and the copy-to names in 3, while listView2 uses 3, 2 and
            // 1.
            if (contextMenu_reply.SourceControl.Name == "listView1")
            {
                selItem = listView1.SelectedIndices[0];
                sUrl = listView1.Items[selItem].SubItems[6].Text;
                // The whole relative URL is lower-cased and its open action swapped for a save
                // action, then prefixed with the server; for example "/a.nsf/X?OpenDocument"
                // becomes g_serverName + "/a.nsf/x?savedocument".
                sUrl = g_serverName + sUrl.ToLower().Replace("?opendocument", "?savedocument");
                ReplyForm frm = new ReplyForm();
                frm.sUrl = sUrl;
                frm.Text = "回复：" + listView1.Items[selItem].SubItems[4].Text.Replace("【系统提醒】", "");
                frm.textBox_copyTo.Text = listView1.Items[selItem].SubItems[3].Text;
                // The dialog is modal, so it is disposed only after the user closes it.
                frm.ShowDialog();
                frm.Dispose();
            }

            if (contextMenu_reply.SourceControl.Name == "listView2")
            {
                selItem = listView2.SelectedIndices[0];
                sUrl = listView2.Items[selItem].SubItems[3].Text;
                // In listView2 the URL column may carry a prefix up to a '|', and only the text
                // after the first '|' is used; a value with no '|' is used whole.
                loc = sUrl.IndexOf("|");
                if (loc != -1)
                    sUrl = sUrl.Substring(loc + 1);
                sUrl = g_serverName + sUrl.ToLower().Replace("?opendocument", "?savedocument");
                ReplyForm frm = new ReplyForm();
                frm.sUrl = sUrl;
                frm.Text = "回复：" +  listView2.Items[selItem].SubItems[2].Text.Replace("【系统提醒】", "");
                frm.textBox_copyTo.Text = listView2.Items[selItem].SubItems[1].Text;
                frm.ShowDialog();
                frm.Dispose();
            }
        }

        //✈写邮件
        private void menu_replyMail_Click(object sender, EventArgs e)
        {
            String sUrl = "";
            int idx = 0;
            if (contextMenu_reply.SourceControl.Name == "listView2")
            {
                if (listView2.SelectedIndices.Count > 0)
                {
                    // Only the first selected row is used; the reply takes its title from column
                    // 2, with the system-reminder marker removed, and its recipient from column 1.
                    idx = listView2.SelectedIndices[0];
                    sUrl = g_mailServerName + "/" + g_mailFileName + "/Memo?CreateDocument";
                    MemoForm frm = new MemoForm();
                    frm.textBox_title.Text = "回复：" + listView2.Items[idx].SubItems[2].Text.Replace("【系统提醒】", "");
                    frm.textBox_sendTo.Text = listView2.Items[idx].SubItems[1].Text;
                    frm.ShowDialog();
                    frm.Dispose();
                }
            }
        }

        private void menu_about4_Click(object sender, EventArgs e)
        {
            AboutForm frm = new AboutForm();
            frm.ShowDialog();
            frm.Dispose();
        }

        private void listView_richeng_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listView_richeng.SelectedIndices.Count > 0)
            {
                // The status bar shows a usage hint only while a schedule row is selected and
                // clears when none is.
                toolStripStatusLabel1.Text = "提示：按鼠标右键有更多关于日程安排的选项；直接双击鼠标可以进入高级模式";
            }
            else
                toolStripStatusLabel1.Text = "";
        }

        private void button_uploadFile_Click(object sender, EventArgs e)
        {
            // Passing null makes HandleUploadFile ask for files through the open dialog, unlike a
            // drag and drop, which passes the dropped names.
            HandleUploadFile(null);
        }

        private void MyFiles_GetCategory()
        {
            String sUrl;
            // The page the browser is showing decides whether the category list can be read from
            // it.
            sUrl = webBrowser1.Url.ToString().ToLower();

            if (sUrl.IndexOf(g_mailFileName + "/viewbycategory?openview") != -1)
            {
                HtmlElement ele = webBrowser1.Document.GetElementById("DIV_Category");
                // The page supplies its categories as '|'-separated text inside DIV_Category.
                // Names already in the combo are skipped by an exact match, so repeat page loads
                // add no duplicates.
                String[] sEles = ele.InnerText.Split(new char[] { '|' });

                for (int i = 0; i < sEles.Length; i++)
                {
                    if (comboBox_uploadFileType.FindStringExact(sEles[i]) == -1)
                        comboBox_uploadFileType.Items.Add(sEles[i]);
                }
            }
        }

        //✈我的文件分类信息
        private void MyFiles_GetCategoryDirect()
        {
            String sUrl, sRet;

            // The list is rebuilt from scratch, and the fixed first entry at index 0 stands for
            // all files; the selection handler treats index 0 that way.
            comboBox_uploadFileType.Items.Clear();
            comboBox_uploadFileType.Items.Add("我的文件");

            sUrl = g_serverName + "/weboa/zongbu/myfiles.nsf/GetMyCategory?ReadForm";
            

            sRet = http.HTTPGet(sUrl, g_userName, getUserPassword());
            // "FAIL" is the helper's failure result, and a lone newline is treated as an empty
            // reply; in either case only the fixed first entry remains.
            if (sRet != "FAIL" && sRet != "\n")
            {
                String[] sEles = sRet.Split(new char[] { '|' });

                for (int i = 0; i < sEles.Length; i++)
                {
                    if (comboBox_uploadFileType.FindStringExact(sEles[i]) == -1)
                        comboBox_uploadFileType.Items.Add(sEles[i]);
                }
            }
        }

        private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            String sUrl;
            sUrl = e.Url.ToString().ToLower();

            // Only the unrestricted view (category -1) is used to collect categories from the
            // page; the URL was lower-cased above, so the match ignores case.
            if (sUrl.IndexOf(g_mailFileName + "/viewbycategory?openview&restricttocategory=-1") != -1)
            {
                MyFiles_GetCategory();
            }

            toolStripStatusLabel1.Text = "完成";
            // This undoes the busy state set in webBrowser1_Navigating and re-enables the upload
            // controls once any page has loaded.
            pictureBox1.Visible = false;
            panel_uploadFile.Enabled = true;

            // Selecting index 0 when nothing is selected raises the combo's selection handler,
            // which may navigate the browser to the matching view.
            if (comboBox_uploadFileType.SelectedIndex == -1)
                comboBox_uploadFileType.SelectedIndex = 0;
        }

        private void button_refreshMyFile_Click(object sender, EventArgs e)
        {
            String sUrl = g_mailFileName + "/RedirectToNetdisk?ReadForm";
            // The browser posts the login form to names.nsf and is redirected to the network disk, so
            // the page opens with the user's session and the password stays out of the URL.
            webBrowser1.Navigate(new Uri(g_serverName + "/names.nsf?Login&RedirectTo=" + sUrl), null, System.Text.Encoding.UTF8.GetBytes("UserName=" + Uri.EscapeDataString(g_userName) + "&Password=" + Uri.EscapeDataString(getUserPassword())), "Content-Type: application/x-www-form-urlencoded\r\n");
        }

        private void comboBox_uploadFileType_SelectedIndexChanged(object sender, EventArgs e)
        {
            String sUrl = "";
            // With no selected item the handler returns at once, so clearing the combo triggers no
            // navigation.
            String sType = comboBox_uploadFileType.SelectedItem == null ? "" : comboBox_uploadFileType.SelectedItem.ToString();

            if (sType == "")
                return;

            // Index 0 maps to category -1, the unrestricted view; any other entry passes its own
            // text as the category.
            if (comboBox_uploadFileType.SelectedIndex != 0)
                sUrl = g_mailFileName + "/viewByCategory?OpenView&RestrictToCategory=" + sType;
            else
                sUrl = g_mailFileName + "/viewByCategory?OpenView&RestrictToCategory=-1";

            sUrl = g_serverName + sUrl;

            // The browser navigates only when it already has a page and the target differs,
            // ignoring case. This keeps a reselect from reloading the same view while
            // DocumentCompleted selects index 0.
            if (webBrowser1.Url != null)
            {
                if (webBrowser1.Url.ToString().ToLower() != sUrl.ToLower())
                    webBrowser1.Url = new Uri(sUrl);
            }
        }

        private void button_setCategory_Click(object sender, EventArgs e)
        {
            String sUrl = g_mailFileName + "/RedirectToMyCategory?ReadForm";
            // The login post and redirect follow the same pattern as the disk home-page button,
            // landing on the category settings page.
            toolStripStatusLabel1.Text = "正在打开，请稍候......";
            webBrowser1.Navigate(new Uri(g_serverName + "/names.nsf?Login&RedirectTo=" + sUrl), null, System.Text.Encoding.UTF8.GetBytes("UserName=" + Uri.EscapeDataString(g_userName) + "&Password=" + Uri.EscapeDataString(getUserPassword())), "Content-Type: application/x-www-form-urlencoded\r\n");
        }

        private void webBrowser1_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            toolStripStatusLabel1.Text = "正在打开，请稍后......";
            // The busy picture stays visible until webBrowser1_DocumentCompleted hides it.
            pictureBox1.Visible = true;
        }

        private void label10_DragDrop(object sender, DragEventArgs e)
        {
            String strUrl = e.Data.ToString();
        }

        private void button_uploadFileSearch_Click(object sender, EventArgs e)
        {
            handleSearchMyFiles();
        }

        void handleSearchMyFiles()
        {
            // Surrounding spaces are trimmed, so text of only spaces counts as empty and starts no
            // search.
            String sContent = textBox_uploadFileSearch.Text.Trim();
            if (sContent == "")
            {
                CommonTools.msgbox("请输入要搜索的文字", "", "info");
                textBox_uploadFileSearch.Focus();
                return;
            }

            // The search text goes into the query escaped, and results are limited to 250.
            string sSearch = g_serverName + g_mailFileName + "/($NetdiskSearchView)?SearchView&Query=" + Uri.EscapeDataString(sContent);
            sSearch += "&SearchMax=250";
            webBrowser1.Url = new Uri(sSearch);
        }
        private void textBox_uploadFileSearch_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
                handleSearchMyFiles();
        }

        private void label_dragfile_DragEnter(object sender, DragEventArgs e)
        {
            // Only file drops are accepted, shown with the link cursor; any other data gets no
            // drop effect.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effect = DragDropEffects.Link;
            else
                e.Effect = DragDropEffects.None;
        }

        private void label_dragfile_DragDrop(object sender, DragEventArgs e)
        {
            int i;

            // The dropped names come as an untyped array and are copied one by one into a string
            // array for the upload method.
            Array aDragFileNames = (Array)e.Data.GetData(DataFormats.FileDrop);

            string[] aFilenames = new string[aDragFileNames.Length];

            for (i = 0; i < aDragFileNames.Length; i++)
                aFilenames[i] = aDragFileNames.GetValue(i).ToString();

            // BeginInvoke queues the upload on the UI thread to run after this drop handler
            // returns, so its dialogs and the long upload do not run inside the drag-and-drop
            // event.
            BeginInvoke(new ProcessUploadFileDelegate(HandleUploadFile), new object[] { aFilenames });
        }
        /// <summary>
        /// 上传文件操作
        /// </summary>
        /// <param name="aFiles">要上传的文件</param>
        private void HandleUploadFile(String[] aFiles)
        {
            // A category must be chosen first, because its text is sent as the document's Category
            // field.
            if (comboBox_uploadFileType.SelectedItem == null)
            {
                CommonTools.msgbox("请先选择文件夹", "", "info");
                comboBox_uploadFileType.Select();
                return;
            }

            string[] sFileNames;
            if (aFiles == null)
            {
                openFileDialog1.Title = "选择文件 ★提示★ 鼠标拖动可以同时选择多个文件";
                if (openFileDialog1.ShowDialog() == DialogResult.Cancel)
                    return;

                // The open dialog is shared, and its Multiselect setting decides whether several
                // files can be chosen here.
                sFileNames = openFileDialog1.FileNames;
            }
            else
                sFileNames = aFiles;

            int i;
            String strFileName = "";
            String binaryDoc = "";
            System.IO.FileInfo f;
            long lFileSizeSum = 0;

            // The first file's name, without its folder, becomes the default title even when
            // several files are sent as one document.
            f = new System.IO.FileInfo(sFileNames[0]);
            strFileName = f.Name;

            // The size check uses the total of all files; for example, files of 3 MB and 4 MB are
            // checked as 7 MB.
            for (i = 0; i < sFileNames.Length; i++)
            {
                f = new System.IO.FileInfo(sFileNames[i]);
                lFileSizeSum += f.Length;
            }

            if (!CommonTools.CheckUploadFileSize(lFileSizeSum))
                return;

            // When asking for a title is selected, the dialog is prefilled with the default title
            // and cancelling it stops the upload.
            if (radio_promptForTitle.Checked)
            {
                TextInputForm dlg = new TextInputForm();
                if (sFileNames.Length == 1)
                    dlg.label1.Text = "请输入文档的标题：";
                else
                    dlg.label1.Text = "请输入文档的标题(一共选择了 " + sFileNames.Length + " 个文件)：";
                dlg.textBox1.Text = strFileName;
                dlg.textBox1.SelectAll();

                if (dlg.ShowDialog() == DialogResult.OK)
                    strFileName = dlg.textBox1.Text;
                else
                    return;
            }

            // One Title, Category and Status form field is sent for the whole batch, with Status
            // fixed at "1".
            String[] aFormItem = new String[3];
            aFormItem[0] = "Title";
            aFormItem[1] = "Category";
            aFormItem[2] = "Status";

            String[] aFormValue = new String[3];
            aFormValue[0] = strFileName;
            aFormValue[1] = comboBox_uploadFileType.SelectedItem.ToString();
            aFormValue[2] = "1";

            String strFormUrl = g_serverName + g_mailFileName + "/NetdiskForm?CreateDocument";

            try
            {
                // The disk page must be loaded in the browser, because its hidden DIV_BodyField
                // text is sent with the upload; a missing element or empty text stops the upload
                // with a prompt.
                HtmlElement ele = webBrowser1.Document.GetElementById("DIV_BodyField");
                if (ele == null)
                {
                    CommonTools.msgbox("请点击“网络硬盘首页”按钮，等网络硬盘的页面正常打开之后再来上传文件", "", "info");
                    return;
                }

                binaryDoc = ele.InnerText;

                if (binaryDoc == "" || binaryDoc == null)
                {
                    CommonTools.msgbox("请点击“网络硬盘首页”按钮，等网络硬盘的页面正常打开之后再来上传文件", "", "info");
                    return;
                }
            }
            catch (Exception e)
            {
                // The message includes the exception text after the prompt so the user can report
                // it.
                string s = "网络硬盘的页面似乎发生了一点问题，请尝试点击“网络硬盘首页”的按钮，等页面正常打开之后再重新尝试上传文件";
                s += "\n\n详细技术信息：\n" + e.Message;
                MessageBox.Show(s, "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            toolStripStatusLabel1.Text = "正在准备临时文件......";
            // DoEvents lets the status text repaint before the temporary post data is written.
            Application.DoEvents();
            
            // The upload runs only if the temporary post file was written; otherwise the code goes
            // straight to restoring the controls.
            if (http.WriteTempPostData(aFormItem, aFormValue, sFileNames, binaryDoc))
            {
                // While the upload runs, the cancel button is shown and the upload panel is
                // disabled, which blocks a second upload.
                button_cancelUpload.Visible = true; //显示取消按钮
                label_dragfile.Visible = false; //隐藏至上拉文件抬头
                panel_uploadFile.Enabled = false;
                progress_uploadFile.Value = 0;
                progress_uploadFile.Visible = true;

                toolStripStatusLabel1.Text = "开始连接服务器......";
                Application.DoEvents();

                string sRet = "";

                // HTTPPost2 reports progress through the progress bar and status label passed in
                // and returns the server reply as text.
                sRet = http.HTTPPost2(strFormUrl, aFormItem, aFormValue, sFileNames, binaryDoc, progress_uploadFile, label_uploadStatus, g_userName, getUserPassword());
                // Success is detected only when the reply holds both an opening and a closing UNID
                // tag; "USER_CANCELED" is the result after the cancel button, and any other text
                // is shown as the error.
                if (sRet.IndexOf("<UNID>") != -1 && sRet.IndexOf("</UNID>") != -1)
                {
                    if (WindowState == FormWindowState.Normal)
                        Activate();

                    // The window is brought forward first only when it is in the normal state, so
                    // the success message appears over it.
                    CommonTools.msgbox("文件上传成功！", "", "info");
                    pictureBox1.Visible = true;
                    toolStripStatusLabel1.Text = "正在刷新......";
                    Application.DoEvents();
                    // The browser reloads the current page so the new document appears in the
                    // listing.
                    webBrowser1.Refresh();
                }
                else if (sRet == "USER_CANCELED")
                {
                    CommonTools.msgbox("用户取消了操作", "", "");
                    toolStripStatusLabel1.Text = "";
                }
                else
                {
                    CommonTools.msgbox("上传失败。错误信息：\n\n" + sRet, "", "");
                    toolStripStatusLabel1.Text = "";
                }
            }

            // Every path that reaches this point restores the controls, whether the upload
            // succeeded, failed or never started.
            toolStripStatusLabel1.Text = "";
            label_uploadStatus.Text = "";
            progress_uploadFile.Visible = false;
            panel_uploadFile.Enabled = true;
            label_dragfile.Visible = true; //显示至上拉文件抬头
            button_cancelUpload.Visible = false; //隐藏取消按钮

            try
            {
                // The temporary post file lives in the http helper's main folder and is removed
                // after every attempt; a failed delete is only reported.
                if (File.Exists(http.sMainPath + "\\temppost.dat"))
                    File.Delete(http.sMainPath + "\\temppost.dat");
            }
            catch (Exception error)
            {
                CommonTools.msgbox("删除上传的临时文件出错：\n" + error.Message, "", "");
            }
        }

        public static void _messagebox(String sText, String sTitle, String sType)
        {
            String sMboxTitle = "";

            // An empty title falls back to a default caption.
            if (sTitle == "")
                sMboxTitle = "小秘书";
            else
                sMboxTitle = sTitle;

            // Only the type "info" gets the information icon; any other value, including "", shows
            // the error icon.
            if (sType == "info")
                MessageBox.Show(sText, sMboxTitle, MessageBoxButtons.OK, MessageBoxIcon.Information);
            else
                MessageBox.Show(sText, sMboxTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void button_cancelUpload_Click(object sender, EventArgs e)
        {
            // The cancel call goes to the shared helper, which makes a running HTTPPost2 return
            // "USER_CANCELED".
            if(http != null)
                http.Cancel(); //取消上传
        }

        private void button2_Click(object sender, EventArgs e)
        {
            ScheduleForm frm = new ScheduleForm();
            frm.Show();
        }
        private bool DownloadScheduleData(String sYearMonth)
        {
            // The month is sent in the "yyyy-MM" form that InitSchedule receives from its callers;
            // the reply overwrites schedule.xml in mainPath.
            String sUrl = g_serverName + "/weboa/common/altavikinfo.nsf/getScheduleXml?OpenAgent&YearMonth=" + sYearMonth;
            String sDestFile = mainPath + "\\schedule.xml";

            if (!http.DownloadFileSilent(sUrl, sDestFile, g_userName, getUserPassword()))
            {
                return false;
            }
            return true;
        }
        private void InitSchedule(String sYearMonth)
        {
            if (!DownloadScheduleData(sYearMonth))
            {
                return;
            }

            int i, c;
            int loc = 0;
            int x = 0;

            // The flag is set before parsing and cleared by the catch below, so it stays true only
            // when the file loads and parses without an uncaught error.
            ScheduleInitialized = true;

            // Duplicates are tracked in a comma-delimited string that starts and ends with commas,
            // so ",x," matches a whole entry and never part of a longer one.
            String sCalendarDouble = ",";
            XmlNodeList nodes = null;

            //设置有日程或备忘录的黑体日期
            DateTime[] boldedDates = new DateTime[31];

            try
            {
                xmlSchedule = null;

                if (xmlSchedule == null)
                {
                    xmlSchedule = new XmlDocument();
                    xmlSchedule.Load(mainPath + "\\schedule.xml");
                }

                nodes = xmlSchedule.SelectNodes("/SCHEDULE/ITEM/DATE");

                c = nodes.Count;
                x = 0;

                for (i = 0; i < c; i++)
                {
                    // Each distinct DATE text is used once, however many items share that day.
                    if (sCalendarDouble.IndexOf("," + nodes[i].InnerText + ",") == -1)
                    {
                        sCalendarDouble = sCalendarDouble + nodes[i].InnerText + ",";

                        try
                        {
                            // The date is read by fixed position: four-digit year at 0, month at 5
                            // and day at 8, so text such as "yyyy-MM-dd" parses whatever the
                            // separators are.
                            int year = int.Parse(nodes[i].InnerText.Substring(0, 4));
                            int month = int.Parse(nodes[i].InnerText.Substring(5, 2));
                            int day = int.Parse(nodes[i].InnerText.Substring(8, 2));
                            boldedDates[x++] = new DateTime(year, month, day);
                        }
                        catch (Exception error)
                        {
                            String msg = error.Message;
                            // A date that fails to parse is reported and skipped, and the loop
                            // goes on to the next item.
                            CommonTools.msgbox("日程/备忘的日期格式有错：" + nodes[i].InnerText + "，此日期下的日程将不能显示", "", "");
                        }
                    }
                }

                // Set for every month, so a date whose last item went is no longer bold. Unused
                // slots keep the default DateTime value.
                monthCalendar1.BoldedDates = boldedDates;

                //读提醒日期
                String sAlertDoubleCheck = ",";
                nodes = xmlSchedule.SelectNodes("/SCHEDULE/ALERTITEM");
                c = nodes.Count;
                if (c > 0)
                {
                    // The array is sized to the number of ALERTITEM nodes, but duplicate IDs are
                    // skipped, so slots past the last filled index stay null.
                    alertData = new AlertData[c];
                    sAlertDoubleCheck = ",";
                    x = 0;
                    String vDateTime = "";
                    String vAlertDateTime = "";

                    for (i = 0; i < c; i++)
                    {
                        // Children are read by position: child 6 holds the alert time, possibly
                        // followed by '|' and more text, and child 7 holds the item's ID.
                        vDateTime = nodes[i].ChildNodes[6].InnerText;

                        loc = vDateTime.IndexOf("|");
                        // Only the text before the first '|' is kept as the alert time.
                        if (loc != -1)
                            vAlertDateTime = vDateTime.Substring(0, loc);
                        else
                            vAlertDateTime = vDateTime;

                        // An alert whose ID has already been seen is skipped, so the first entry
                        // for each ID wins.
                        if (sAlertDoubleCheck.IndexOf("," + nodes[i].ChildNodes[7].InnerText + ",") == -1)
                        {
                            sAlertDoubleCheck = sAlertDoubleCheck + nodes[i].ChildNodes[7].InnerText + ",";
                            alertData[x] = new AlertData();
                            alertData[x].sDateTime = vAlertDateTime;
                            alertData[x++].sID = nodes[i].ChildNodes[7].InnerText;
                        }
                    }
                }
                else
                    alertData = null;
            }
            catch (Exception)
            {
                ScheduleInitialized = false;
            }
        }

        private void listView_richeng_ItemActivate(object sender, EventArgs e)
        {
            // Each schedule row's Name holds the item's UNID, which is used to look the item up in
            // the loaded XML.
            int idx = listView_richeng.SelectedIndices[0];
            String sUnid = listView_richeng.Items[idx].Name;
            XmlNode node = xmlSchedule.SelectSingleNode("/SCHEDULE/ITEM[UNID='" + sUnid + "']");

            if (node != null)
            {
                ScheduleForm frm = new ScheduleForm();
                frm.sID = sUnid;

                if (frm.ShowDialog() == DialogResult.OK)
                {
                    // After the schedule dialog returns OK, the month of the selected calendar
                    // date is reloaded first, and then that day's appointments are listed.
                    InitSchedule(String.Format("{0:yyyy-MM}", monthCalendar1.SelectionStart));
                    GetAppointmentByDate(String.Format("{0:yyyy-MM-dd}", monthCalendar1.SelectionStart));
                }
                frm.Dispose();
            }
        }

        private void radio_typeElse_CheckedChanged(object sender, EventArgs e)
        {
            if (((RadioButton)sender).Checked)
            {
                // The text box is shown with prompt text already selected, so typing replaces it.
                textBox_calendarType2.Text = "请输入自定义类型";
                textBox_calendarType2.Focus();
                textBox_calendarType2.SelectAll();
                textBox_calendarType2.Visible = true;
            }
            else
                textBox_calendarType2.Visible = false;
        }

        private void menu_toMail_Click(object sender, EventArgs e)
        {
            if (listView_richeng.SelectedIndices.Count > 0)
            {
                MemoForm frm = new MemoForm();
                int idx = listView_richeng.SelectedIndices[0];
                // The new mail takes the schedule row's text as its title; no recipient is filled
                // in.
                frm.textBox_title.Text = listView_richeng.Items[idx].Text;
                frm.ShowDialog();
                frm.Dispose();
            }
        }

        private void listView1_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            ListViewItemSorter((ListView)sender, e.Column);
        }

        private void ListViewItemSorter(ListView lv, int iColumn)
        {
            String sColumnText = lv.Columns[iColumn].Text;
            // The header's last character records the current sort: "↑", "↓" or neither.
            String sSortType = sColumnText.Substring(sColumnText.Length - 1, 1);

            if (sSortType != "↑" && sSortType != "↓")
                sSortType = "";

            // A header ending in "↑" switches to the second comparer; a header with "↓" or no
            // arrow uses the first.
            if (sSortType == "↑")
            {
                lv.ListViewItemSorter = new ListViewItemComparer2(iColumn);
            }
            else
            {
                lv.ListViewItemSorter = new ListViewItemComparer(iColumn);
            }

            //清除其它项目标记
            for (int i = 0; i < lv.Columns.Count; i++)
            {
                sColumnText = lv.Columns[i].Text;
                if (sColumnText.Substring(sColumnText.Length - 1, 1) == "↑" || sColumnText.Substring(sColumnText.Length - 1, 1) == "↓")
                    lv.Columns[i].Text = sColumnText.Substring(0, sColumnText.Length - 1);
            }

            //设置本栏的排序方式
            if (sSortType == "↓" || sSortType == "")
                lv.Columns[iColumn].Text += "↑";
            else
                lv.Columns[iColumn].Text += "↓";
        }

        private void listView2_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            ListViewItemSorter((ListView)sender, e.Column);
        }


        private void menu_createNewMail_Click(object sender, EventArgs e)
        {
            MemoForm frm = new MemoForm();
            frm.ShowDialog();
            frm.Dispose();
        }

        private void menu_about5_Click(object sender, EventArgs e)
        {
            AboutForm frm = new AboutForm();
            frm.ShowDialog();
            frm.Dispose();
        }

        private void button_createNewDoc_Click(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            // The menu opens at the button's lower-left corner, just below it.
            CreateNewCommandMenu2.Show(btn, new Point(0, btn.Height));
        }

        private void button_showMainMenu_Click(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            contextMenuStrip1.Show(btn, new Point(0, btn.Height));
        }

        private void menu_deleteMailDoc_Click(object sender, EventArgs e)
        {
            if (listView2.SelectedIndices.Count <= 0)
            {
                MessageBox.Show("请选择要删除的邮件");
                return;
            }
            else
            {
                // One request deletes at most 20 mails; a larger selection is refused before the
                // confirmation.
                if (listView2.SelectedIndices.Count > 20)
                {
                    MessageBox.Show("每次最多删除二十个，您当前选择了" + listView2.SelectedIndices.Count.ToString() + "。请减少选择的数量。");
                    return;
                }
            }

            if (MessageBox.Show("您确认要删除选定的邮件吗？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.No)
                return;

            int i;
            int loc = 0;
            String sUrl = "";
            String sCollectUnid = "";
            String sData;

            for (i = 0; i < listView2.SelectedIndices.Count; i++)
            {
                sData = listView2.Items[listView2.SelectedIndices[i]].SubItems[3].Text;
                // A row contributes the 32 characters just before "?OpenDocument" in its URL
                // column; rows without that text are skipped.
                loc = sData.IndexOf("?OpenDocument");
                if (loc != -1)
                    sCollectUnid += sData.Substring(loc - 32, 32);
            }

            if (sCollectUnid != "")
            {
                sUrl = g_mailServerName + "/" + g_mailFileName + "/DeleteMailDoc?OpenAgent&DocID=" + sCollectUnid;
                String sRet = http.HTTPGet(sUrl, g_userName, getUserPassword());

                // Success is detected only by this Chinese phrase in the agent's reply. A reply of
                // "FAIL" or any other text leaves the list as it is, with no refresh. Any text other
                // than "FAIL" (which HTTPGet returns after its own message) is shown as the error.
                if (sRet.IndexOf("成功删除") != -1)
                {
                    CommonTools.msgbox("删除成功", "", "info");
                    refresh(true);
                }
                else if (sRet != "FAIL")
                {
                    CommonTools.msgbox("删除失败。错误信息：\n\n" + sRet, "", "");
                }
            }
        }
        /// <summary>
        /// 复制人员数据到剪贴板
        /// </summary>
        private void menu_copyPersonData_Click(object sender, EventArgs e)
        {
            int i = 0;
            String sPersonData = "";
            // The menu is shared, so the list that opened it supplies the selection.
            ListView lv = (ListView)contextMenu_person.SourceControl;

            int iSelected = lv.SelectedItems.Count;

            try
            {
                for (i = 0; i < iSelected; i++)
                {
                    // Each selected person becomes one line of four tab-separated columns ending
                    // in CRLF, which pastes as a table row.
                    sPersonData = sPersonData + lv.SelectedItems[i].Text + "\t" + lv.SelectedItems[i].SubItems[1].Text + "\t" + lv.SelectedItems[i].SubItems[2].Text + "\t" + lv.SelectedItems[i].SubItems[3].Text + "\r\n";
                }
                Clipboard.SetData(DataFormats.Text, sPersonData);
                toolStripStatusLabel1.Text = "选中的人员信息已经复制到剪贴板";
            }
            catch (Exception error)
            {
                CommonTools.msgbox(error.Message, "", "");
            }
        }

        private void contextMenu_person_Opening(object sender, CancelEventArgs e)
        {
            ListView lv = (ListView)contextMenu_person.SourceControl;
            if (lv.SelectedIndices.Count > 0)
            {
                //是否具有商务通的功能
                if (g_functions.IndexOf("WinQ") != -1 && m_winQ != null)
                {
                    if (lv.SelectedItems[0].ForeColor == Color.Blue)
                        menu_im.Enabled = true;
                    else
                        menu_im.Enabled = false;
                }
                else
                {
                    menu_im.Enabled = false;
                }

                menu_copyPersonData.Enabled = true;
                menu_sendMailToPerson.Enabled = true;
                menu_viewPersonDetail.Enabled = true;
            }
            else
            {
                menu_im.Enabled = false;
                menu_copyPersonData.Enabled = false;
                menu_sendMailToPerson.Enabled = false;
                menu_viewPersonDetail.Enabled = false;
            }
        }
        //========================================================
        #region 快捷键功能
        private void listView2_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+A selects every row, as it does in listView_ad below.
            if (e.Control && e.KeyCode == Keys.A)
                CommonTools.ListViewSelectAllItems(listView2);
        }

        private void listView_ad_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control && e.KeyCode == Keys.A)
                CommonTools.ListViewSelectAllItems(listView_ad);
        }
        #endregion
        //====================================================================

        //✈窗口大小发生变化时
        private void Form1_Resize(object sender, EventArgs e)
        {
            // Minimizing hides the window instead of leaving it on the taskbar and shows a tray
            // balloon for 1800 ms.
            if (WindowState == FormWindowState.Minimized)
            {
                this.Hide();
                notifyIcon1.BalloonTipText = "小秘书在后台运行";
                notifyIcon1.BalloonTipTitle = "提示";
                notifyIcon1.BalloonTipIcon = ToolTipIcon.Info;
                notifyIcon1.ShowBalloonTip(1800);
            }
        }

        private void linkLabel_repeatSetting_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            RepeatSettingForm frm = new RepeatSettingForm();
            // The link's own text stores the repeat setting; text with the no-repeat phrase
            // selects that option, and otherwise the week or month choice is read from it and the
            // full text is handed to the dialog.
            String s = linkLabel_repeatSetting.Text;
            if (s.IndexOf("不重复") != -1)
                frm.radio_NoRepeat.Checked = true;
            else
            {
                if (s.IndexOf("每周") != -1)
                    frm.radio_RepeatWeek.Checked = true;
                if (s.IndexOf("每月") != -1)
                    frm.radio_repeatMonth.Checked = true;

                frm.sRepeatData = s;
            }


            // On OK the link shows either the no-repeat text or the dialog's returned repeat data.
            if (frm.ShowDialog() == DialogResult.OK)
            {
                if (frm.radio_NoRepeat.Checked)
                    linkLabel_repeatSetting.Text = "不重复（点击设置）";
                else
                    linkLabel_repeatSetting.Text = frm.sRepeatData;
            }
        }

        private void menu_openSavedMail_Click(object sender, EventArgs e)
        {
            String sDir = mainPath + "\\暂存邮件";
            // The saved-mail folder is created if missing so the dialog can open in it.
            if (!Directory.Exists(sDir))
                Directory.CreateDirectory(sDir);

            openFileDialog1.Multiselect = false;
            openFileDialog1.Filter = "邮件暂存文件(*.altavik)|*.altavik";
            openFileDialog1.InitialDirectory = sDir;
            openFileDialog1.FileName = "";
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                MemoForm frm = new MemoForm();
                frm.sFileName = openFileDialog1.FileName;
                frm.ShowDialog();
                frm.Dispose();
            }
            // The dialog is shared with the upload and send-file buttons, which choose any files, several at once.
            openFileDialog1.Multiselect = true;
            openFileDialog1.Filter = "";
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            string s = "为了提高系统的性能，您刚刚上传不超过一个小时的文件是搜索不到的。\n";
            s += "一般来说系统会在一两个小时之后将新建的文档添加到索引中，这时候才可以搜索得到。\n\n";
            s += "※提示※\n如果您想找最近新建的文档，请直接在视图中查找，新建的文档会排列在最前面，很容易就找到。";
            CommonTools.msgbox(s, "", "info");
        }

        private void menu_replyTopic_Click(object sender, EventArgs e)
        {
            String sUrl = "";
            String sTitle = "";
            String sSender = "";
            int loc = 0;
            int selItem = 0;

            // Only the first selected row of listView2 is used, and its URL column may carry a
            // prefix up to a '|', which is dropped.
            selItem = listView2.SelectedIndices[0];
            sTitle = listView2.Items[selItem].SubItems[2].Text;
            sSender = listView2.Items[selItem].SubItems[1].Text;
            sUrl = listView2.Items[selItem].SubItems[3].Text;
            loc = sUrl.IndexOf("|");
            if (loc != -1)
                sUrl = sUrl.Substring(loc + 1);

            // The URL must end with a four-digit BoardID followed by MainTopicUNID; for example
            // "...BoardID=0012&MainTopicUNID=AB12" gives board "0012" and topic "AB12".
            System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(@"BoardID=(\d{4})\&MainTopicUNID=(\S+)$");
            System.Text.RegularExpressions.Match m = reg.Match(sUrl);
            if (m.Success)
            {
                String sBoardID = m.Result("${1}");
                String sTopicId = m.Result("${2}");
                // The two captured values build a new reply-creation URL on the server.
                sUrl = g_serverName + "/weboa/common/bbs.nsf/Reply?CreateDocument&BoardID=" + sBoardID + "&MainTopicUNID=" + sTopicId;

                ReplyBBSForm frm = new ReplyBBSForm();
                frm.sUrl = sUrl;
                frm.Text = "论坛回复：" + sTitle.Replace("【论坛】", "");
                frm.textBox_copyTo.Text = sSender;
                frm.ShowDialog();
                frm.Dispose();
            }
            else {
                // A URL that does not match the pattern opens no reply dialog and shows an error
                // instead.
                CommonTools.msgbox("抱歉，数据格式有误，不能回复主题", "", "");
            }
        }

        private void listView_tongzhi_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            ListViewItemSorter((ListView)sender, e.Column);
        }

        private void listView_tongzhi_ItemActivate(object sender, EventArgs e)
        {
            ListView lv = (ListView)sender;
            if (lv.SelectedIndices.Count > 0)
            {
                int idx = lv.SelectedIndices[0];
                if (idx >= 0)
                {
                    ListViewItem lvi = lv.Items[idx];
                    // Each notice row's Name holds a path relative to the server, which is
                    // prefixed with g_serverName before opening.
                    string sURI = g_serverName + lvi.Name;
                    openUrl3(sURI);
                }
            }
        }
    }
}
