/*
 * Runs the calendar tab of the main form. It validates and submits new schedule entries, marks
 * entries done or deletes them, refreshes the views, raises alert windows when items come due, and
 * opens server pages in a browser. A new entry goes from handleNewAppointment to
 * createNewAppointment, which builds a GET query for the server agent and checks the reply. After
 * any change, InitSchedule runs for the selected month and then GetAppointmentByDate for the
 * selected day. The static openUrl helpers share CommonTools.DomAuthSessId as the login session:
 * openUrl3 gets or checks it, and _openUrl3 hands it to the server's login helper page.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Diagnostics;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using System.Net;
using System.Runtime.InteropServices;
using System.Web;
using System.Reflection.Emit;
using System.Reflection;
using Newtonsoft.Json; //JsonConvert.SerializeObject  JsonConvert.DeserializeObject
using miniAlert.Properties;

namespace miniAlert
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Asks for confirmation when the task repeats, then locks the OK button and the options
        /// panel while the request runs. Month and day are reloaded only when creation succeeds.
        /// Every path past the confirmation unlocks both controls again.
        /// </summary>
        private void handleNewAppointment()
        {
            // The repeat label holds 不重复 only when repetition is off, so any other text, with the
            // options shown, means a recurring task.
            if (checkBox_moreOption.Checked && linkLabel_repeatSetting.Text.IndexOf("不重复") == -1)
            {
                if (!CommonTools.confirm("您确认要创建一个周期性任务吗？系统只会安排本年度剩余日期，当前设置为：\n\n" + linkLabel_repeatSetting.Text + " 执行"))
                    return;
            }

            button_ok.Enabled = false;
            panel1.Enabled = false;
            // DoEvents lets the disabled controls repaint before the blocking HTTP call.
            Application.DoEvents(); 
            if (createNewAppointment())
            {                
                DateTime dt = monthCalendar1.SelectionStart;
                string s = String.Format("{0:yyyy-MM}", dt);                
                // The month view for the selected date is refreshed first, then the day list for
                // the same date.
                InitSchedule(s);
                s = String.Format("{0:yyyy-MM-dd}", dt);                
                GetAppointmentByDate(s);

                textBox_appointmentTitle.Focus();
            }
            button_ok.Enabled = true;
            panel1.Enabled = true;
        }
        /// <summary>
        /// Validates the input, builds the createNewTask agent URL with URL-encoded values, and
        /// sends it with the user's credentials. Returns true only when the reply, or the text
        /// inside its first HTML comment, is exactly SUCCESS. The title and related-person boxes
        /// are cleared only on success, so a failed submit keeps what the user typed.
        /// </summary>
        private bool createNewAppointment()
        {
            string serverAddr = "";
            string sType = "";
            string sContent = "";
            string re = "";
            string result = "";
            string contentUTF8 = "";
            string sRelatePerson = "";
            
            if (textBox_appointmentTitle.Text == "")
            {
                MessageBox.Show("请输入内容", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                textBox_appointmentTitle.Focus();
                return false;

            }
            // These checks run only while the extra options are shown; a plain entry needs just a
            // title.
            if (checkBox_moreOption.Checked)
            {
                if (radio_typeElse.Checked && textBox_calendarType2.Text.Length > 8)
                {
                    MessageBox.Show("自定义分类请不要超过八个字", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    textBox_calendarType2.Focus();
                    return false;
                }
                if (radio_typeElse.Checked && textBox_calendarType2.Text == "")
                {
                    MessageBox.Show("请指定分类", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    textBox_calendarType2.Focus();
                    return false;
                }
                // This check ignores checkBox_needAlert, so with the options shown, at least one
                // method must be ticked for every entry.
                if (!checkBox_alertPopup.Checked && !checkBox_alertSMS.Checked)
                {
                    MessageBox.Show("您选择要进行提醒，但是没有选择一种提醒方式。请至少选择弹出窗口或者短信方式。", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    checkBox_alertPopup.Focus();
                    return false;
                }

            }

            sContent = textBox_appointmentTitle.Text;
            // Example: a 130-character title shows this notice and is then cut to its first 100
            // characters before encoding.
            if (sContent.Length > 100)
                CommonTools.msgbox("提示：内容超过了100个字符，超过部分将会被自动截掉", "", "");
            sContent = sContent.Length > 100 ? sContent.Substring(0, 100) : sContent;
            contentUTF8 = (HttpUtility.UrlEncode(sContent));

            sContent = textBox_relatePerson.Text;
            // The related person is cut to 100 characters with no notice, unlike the title.
            sRelatePerson = sContent.Length > 100 ? sContent.Substring(0, 100) : sContent;

            // Content and Date are always sent; every other parameter is added only while the
            // options panel is checked.
            serverAddr = g_serverName + "/weboa/common/schedule.nsf/createNewTask?OpenAgent&Content=" + contentUTF8;
            serverAddr += "&Date=" + String.Format("{0:yyyy-MM-dd}", monthCalendar1.SelectionStart);

            
            if (checkBox_moreOption.Checked)
            {
                serverAddr += "&RelatePerson=" + HttpUtility.UrlEncode(sRelatePerson);                
                if (checkBox_needStartTime.Checked)
                {
                    // Start and end times go in exactly as the controls show them, without URL
                    // encoding.
                    serverAddr += "&StartTime=" + StartTime.Text + "&EndTime=" + EndTime.Text;
                }
                // The three fixed radio buttons map to built-in category names. Otherwise the
                // custom text is sent, which was already checked to be non-empty and at most eight
                // characters.
                if (radio_typeMeeting.Checked)
                    sType = "会议";
                else if (radio_typeMemo.Checked)
                    sType = "备忘";
                else if (radio_typeTodo.Checked)
                    sType = "待办事宜";
                else
                    sType = textBox_calendarType2.Text;
                serverAddr += "&Type=" + HttpUtility.UrlEncode(sType);
                            
            
                        
                if (checkBox_needAlert.Checked)
                {
                    serverAddr += "&IsAlert=Y";
                    serverAddr += "&Pre=" + numericUpDown_preAlertTime.Value.ToString();
                    // Only the unit 分钟 sends minute; any other selected unit sends day.
                    serverAddr += "&PreType=" + (comboBox_preAlertType.SelectedItem.ToString() == "分钟" ? "minute" : "day");
                    // The comma is always present: popup alone gives ",popup", SMS alone gives
                    // "sms,", and both give "sms,popup".
                    serverAddr += "&InformType=" + (checkBox_alertSMS.Checked ? "sms" :  ""  ) + "," + (checkBox_alertPopup.Checked? "popup" :  "" );
                }

                if (linkLabel_repeatSetting.Text.IndexOf("不重复") == -1)
                {
                    // The first two characters of the label become RepeatType. The rest lists
                    // weekdays as Chinese numerals, rewritten to digits from 日 as 1 through 六 as
                    // 7. Example: a label 每周一三 sends RepeatType 每周 and RepeatDays 24.
                    string s = linkLabel_repeatSetting.Text.Substring(2).Replace("日", "1");
                                       
                    s = s.Replace("一", "2");
                    s = s.Replace("二", "3");
                    s = s.Replace("三", "4");
                    s = s.Replace("四", "5");
                    s = s.Replace("五", "6");
                    s = s.Replace("六", "7");
                    serverAddr += "&RepeatType=" + linkLabel_repeatSetting.Text.Substring(0, 2);
                    serverAddr += "&RepeatDays=" + s;
                }
            }
               

            

             

            // A reply of FAIL returns false with no message shown from here.
            sContent = http.HTTPGet(serverAddr, g_userName, getUserPassword());
            if (sContent == "FAIL")
                return false;
            // The status may be wrapped in an HTML comment. The text between the first "<!--" and
            // the first "-->" is taken; if there is no closing marker, the whole reply is used.
            // Example: "<p><!--SUCCESS--></p>" gives "SUCCESS".
            int commentStart = sContent.IndexOf("<!--");
            if (commentStart != -1)
            {
                int commentEnd = sContent.IndexOf("-->");
                if (commentEnd != -1)
                    re = sContent.Substring(commentStart + 4, commentEnd - (commentStart + 4));
                else re = sContent;
            }
            else re = sContent;

            if (re != "SUCCESS")
            {
                // Any other reply is shown to the user exactly as received.
                MessageBox.Show(re);
                return false;
            }
            else
            {
                textBox_appointmentTitle.Text = "";
                textBox_relatePerson.Text = "";
                return true;
            }
        }
        private void button_ok_Click(object sender, EventArgs e)
        {

            handleNewAppointment();
        }
        /// <summary>
        /// Enter in the title box submits just like the OK button. The box is disabled and the tip
        /// label shows a connecting message until the call returns, then the label gets its earlier
        /// text back. SuppressKeyPress keeps the Enter key out of the text box.
        /// </summary>
        private void textBox_appointmentTitle_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                textBox_appointmentTitle.Enabled = false;
                string s = label_scheduleTip.Text;
                label_scheduleTip.Text = "正在连接服务器，请稍候......";
                Application.DoEvents();
                handleNewAppointment();
                textBox_appointmentTitle.Enabled = true;
                label_scheduleTip.Text = s;
                e.SuppressKeyPress = true;
            }
        }
        private void checkBox_moreOption_CheckedChanged(object sender, EventArgs e)
        {
            // The options panel and the tip label take turns: exactly one of them is visible.
            panel1.Visible = ((CheckBox)sender).Checked ? true : false; 
            label_scheduleTip.Visible = ((CheckBox)sender).Checked ? false : true; 
        }


        private void checkBox_alertSMS_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_alertSMS.Checked)
                toolStripStatusLabel1.Text = "提示：此功能需要有短信系统配合才能够生效";
            else
                toolStripStatusLabel1.Text = "";
        }

        private void textBox_appointmentTitle_Enter(object sender, EventArgs e)
        {
            toolStripStatusLabel1.Text = "※提示※ 您正在为【" + monthCalendar1.SelectionStart.ToShortDateString() + "】添加日程/备忘，写完之后直接按回车键就可以提交";
        }

        /// <summary>
        /// Sets tabs up the first time they are shown. The address book gives focus to the tree
        /// while its list is empty. The net-disk tab loads file categories only while its combo box
        /// is empty, and points the embedded browser at the mail picker page only when no URL is
        /// set yet.
        /// </summary>
        private void tabControl1_Selected(object sender, TabControlEventArgs e)
        {
            if (e.Action == TabControlAction.Selected && e.TabPage != null)
            {
                if (e.TabPage.Name == "tabPage_addbook" && listView_ad.Items.Count == 0)
                    treeView1.Select();

                if (e.TabPage.Name == "tabPage_netdisk")
                {
                    if (comboBox_uploadFileType.Items.Count <= 0)
                    {
                        toolStripStatusLabel1.Text = "正在初始化......";
                        Application.DoEvents();
                        MyFiles_GetCategoryDirect();
                    }


                    if (webBrowser1.Url == null)
                    {
                        webBrowser1.Url = new Uri(g_mailServerName + g_mailFileName  + "/Mail%20Picker?OpenPage"); 
                    }
                }

            }
        }

        /// <summary>
        /// The alert sub-controls can be edited only while alerts are on, and createNewAppointment
        /// reads them only in that case.
        /// </summary>
        private void checkBox_needAlert_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_needAlert.Checked )
            {
                numericUpDown_preAlertTime.Enabled = true;
                comboBox_preAlertType.Enabled =  true;
                checkBox_alertSMS.Enabled =  true;
                checkBox_alertPopup.Enabled = true;
            }
            else
            {
                numericUpDown_preAlertTime.Enabled = false;
                comboBox_preAlertType.Enabled = false;
                checkBox_alertSMS.Enabled = false;
                checkBox_alertPopup.Enabled = false;
            }
        }
        /// <summary>
        /// On each tick, checks every alertData entry whose time is earlier than the current minute
        /// and finds its ALERTITEM in xmlSchedule. If a window for that ID is already open, it
        /// replays that window's alert; otherwise it opens a new one. Does nothing when there is no
        /// data or when g_functions lacks "schedule".
        /// </summary>
        private void timer_alert_Tick(object sender, EventArgs e)
        {
            if (alertData == null)
                return;
            if (g_functions.IndexOf("schedule") == -1)
                return;

            int i = 0;
            int id = 0;
            string s = "";

            string sNow = "";

            bool bNotify = false;
            IntPtr hWnd = new IntPtr();


            // Both sides use the zero-padded yyyy-MM-dd HH:mm layout, so string order matches time
            // order. A value that holds only the date is a prefix of sNow on that day, so it
            // already counts as earlier.
            sNow = string.Format("{0:yyyy-MM-dd HH:mm}", DateTime.Now);

            AlertFormTodoCount f = null;
            XmlNode node = null;

            try
            {
                for (i = 0; i < alertData.Length; i++)
                {
                    if (id == -1)
                        continue;
                    s = alertData[i].sDateTime;
                    if (s != "" && s.Length >= 10 && s.CompareTo(sNow) < 0)
                    {

                        // The item is looked up by its UNID. Child nodes are read by position:
                        // child 0 gives the text and child 2 the start time.
                        node = xmlSchedule.SelectSingleNode("/SCHEDULE/ALERTITEM[UNID='" + alertData[i].sID +"']");
                        if (node != null)
                        {
                            bNotify = false;
                            hWnd = new IntPtr();
                            // Passing the last handle found back to FindWindowEx walks every
                            // top-level window with this title until it returns zero. So an
                            // overdue item replays its sound on each tick while its window stays
                            // open, and gets a fresh window if that one was closed.
                            do
                            {
                                hWnd = FindWindowEx(IntPtr.Zero, hWnd, IntPtr.Zero, "小秘书 - 日程提醒");
                                if (!hWnd.Equals(IntPtr.Zero))
                                {
                                    f = (AlertFormTodoCount)Control.FromHandle(hWnd);
                                    if (f.sID == alertData[i].sID)
                                    {
                                        f.PlaySoundAndWarning();
                                        bNotify = true;
                                    }
                                }

                            }
                            while (!hWnd.Equals(IntPtr.Zero));
                            if (!bNotify)
                            {
                                f = new AlertFormTodoCount();
                                f.sID = alertData[i].sID;
                                f.label1.Text = "开始时间：" + node.ChildNodes[2].InnerText;
                                f.textBox1.Text = node.ChildNodes[0].InnerText;
                                f.Show();
                               
                            }
                        }
                    }
                }
            
            }
            catch (Exception er)
            {
                // Any error during the pass is reported in a message box, and the rest of that
                // pass is skipped.
                CommonTools.msgbox("到时提醒：\n" + er.Message, "", "");
            }
        }
        /// <summary>
        /// The item-specific commands are enabled only when at least one schedule row is selected.
        /// </summary>
        private void contextMenu_richeng_Opening(object sender, CancelEventArgs e)
        {
            if (listView_richeng.SelectedIndices.Count <= 0)
            {
                menu_deleteAppointment.Enabled = false;
                menu_setAppointmentDone.Enabled = false;
                menu_copyText.Enabled = false;
                menu_toMail.Enabled = false;
            }
            else
            {
                menu_deleteAppointment.Enabled = true;
                menu_setAppointmentDone.Enabled = true;
                menu_copyText.Enabled = true;
                menu_toMail.Enabled = true;
            }
        }

        private void menuabout2_Click(object sender, EventArgs e)
        {
            AboutForm f = new AboutForm();
            f.ShowDialog();
        }



        /// <summary>
        /// Posts Status=1 through SaveDocument to each selected row's document, using the item Name
        /// as the document id. Stops at the first FAIL but still reloads the month and the day, so
        /// rows posted before it show their new state.
        /// </summary>
        private void menu_setAppointmentDone_Click(object sender, EventArgs e)
        {
            int i = 0;
            int n = listView_richeng.SelectedIndices.Count;
            int j = 0;
            string url = "";
            string re = "";
            
            listView_richeng.Enabled = false;
            Application.DoEvents();
            for (i = 0; i < n; i++)
            {
                j = listView_richeng.SelectedIndices[i];
                url = g_serverName + "/weboa/common/schedule.nsf/0/" + listView_richeng.Items[j].Name + "?SaveDocument";
                re = http.HTTPPost(url, "Status=1", g_userName, getUserPassword());
                if (re == "FAIL")
                {
                    break;
                }
            }
            InitSchedule(String.Format("{0:yyyy-MM}", monthCalendar1.SelectionStart));
            GetAppointmentByDate(String.Format("{0:yyyy-MM-dd}", monthCalendar1.SelectionStart));
            listView_richeng.Enabled = true;
        }

        /// <summary>
        /// Reloads the month only when the month number of the selection differs from
        /// g_currentDateTime. The day list is reloaded on every click.
        /// </summary>
        private void monthCalendar1_MouseUp(object sender, MouseEventArgs e)
        {
            if (g_currentDateTime.Month != monthCalendar1.SelectionStart.Month)

                InitSchedule(String.Format("{0:yyyy-MM}", monthCalendar1.SelectionStart));
            g_currentDateTime = monthCalendar1.SelectionStart;
            DateTime dt = monthCalendar1.SelectionStart;
            string s = String.Format("{0:yyyy-MM-dd}", dt);
            
            GetAppointmentByDate(s);

            listView_richeng.Focus();
        }

        /// <summary>
        /// Deletes the selected rows, at most twenty at a time. A single selected row with image
        /// index 4 is a periodic task, and the user may delete its whole series instead.
        /// </summary>
        private void menu_deleteAppointment_Click(object sender, EventArgs e)
        {
            int i = 0;
            int j = 0;
            int k = 0;
            string re = "";
            string url = "";
            string sUnid = "";

            int n = listView_richeng.SelectedIndices.Count;
            if (n <= 0)
                return;
            if (n > 20)
            {
                MessageBox.Show("最多一次可以删除二十个，现在选择了 " + n.ToString() + " 个，请减少选择的数目", "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            listView_richeng.Enabled = false;
            Application.DoEvents();

            k =  listView_richeng.SelectedIndices[0];
            // Because of short-circuit evaluation, the question is asked only for a single
            // periodic row. Choosing Cancel falls through to the per-document delete below.
            if (n == 1 && listView_richeng.Items[k].ImageIndex == 4 && CommonTools.confirm("此为周期性任务，您需要删除所有剩余天数的安排吗？\n\n按“确定”删除全部，按“取消”仅删除此项安排"))
            {
                string periodicDocUnid = "";
                XmlDocument tempDoc = new XmlDocument();
                // Reads the local schedule.xml under mainPath. Child node 8 of the matching ITEM
                // is used, and its last 32 characters are sent as PeriodicDocUNID.
                tempDoc.Load(mainPath + "\\schedule.xml");
                XmlNode node = tempDoc.SelectSingleNode("/SCHEDULE/ITEM[UNID='" + listView_richeng.Items[k].Name + "']");
                if (node != null)
                {
                    periodicDocUnid = node.ChildNodes[8].InnerText;
                    sUnid = periodicDocUnid.Substring(periodicDocUnid.Length - 32);
                    url = g_serverName + "/weboa/common/schedule.nsf/DeletePeriodicTask?OpenAgent&PeriodicDocUNID=" + sUnid;
                    re = http.HTTPGet(url, g_userName, getUserPassword());
                    // Success is recognised by 成功删除 in the reply; otherwise the reply is shown
                    // with the ERROR_ prefix removed.
                    if (re.IndexOf("成功删除") == -1)
                        CommonTools.msgbox(re.Replace("ERROR_", ""), "", "");
                    else
                        CommonTools.msgbox("成功取消", "", "info");
                }
                else
                    CommonTools.msgbox("无法获取此项目的数据，请尝试刷新", "", "");
                
            }
            else
            {            
                for ( i = 0; i < n; i++)
                {
                    j = listView_richeng.SelectedIndices[i];
                    url = g_serverName + "/weboa/common/schedule.nsf/Default/" + listView_richeng.Items[j].Name + "?DeleteDocument";
                    re = http.HTTPGet(url, g_userName, getUserPassword());
                    // A reply counts as deleted if it contains either Deleted or 已删除. The first
                    // failure stops the remaining deletions.
                    if (re.IndexOf("Deleted") == -1 && re.IndexOf("已删除") == -1)
                    {
                        CommonTools.msgbox("删除出错", "", "");
                        break;
                    }
                }
            }
            InitSchedule(String.Format("{0:yyyy-MM}", monthCalendar1.SelectionStart));
            GetAppointmentByDate(String.Format("{0:yyyy-MM-dd}", monthCalendar1.SelectionStart));
            listView_richeng.Enabled = true;
        }

        /// <summary>
        /// Ctrl+A selects every row. Delete reuses the menu handler with null arguments, which that
        /// handler never reads.
        /// </summary>
        private void listView_richeng_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.A && e.Control)
            {
                for (int i = 0; i < listView_richeng.Items.Count; i++)
                    listView_richeng.Items[i].Selected = true;
            }
            else if (e.KeyCode == Keys.Delete)
            {
                menu_deleteAppointment_Click(null, null);
            }
        }

        /// <summary>
        /// Starts the browser through the InternetExplorer.Application COM object, makes it visible
        /// and navigates to the URL. Any failure falls back to openUrl.
        /// </summary>
        public static void openUrl2(string u)
        {
            try
            {
                Type IE = Type.GetTypeFromProgID("InternetExplorer.Application");
                object ie = Activator.CreateInstance(IE);
                IE.InvokeMember("Visible", BindingFlags.SetProperty, null, ie, new object[] { true });
                IE.InvokeMember("Navigate", BindingFlags.InvokeMethod, null, ie, new object[] { u });
            }
            catch
            {
                openUrl(u);
            }

        }
        /// <summary>
        /// Makes sure a login session exists before opening the page. With no session, it logs in
        /// through names.nsf?Login, stores the cookie and passes it to
        /// CommonTools.InternetSetCookie. With a session and CheckCookieBeforeOpen set, it probes
        /// the server in the background and passes the URL as UserState for the handler; otherwise
        /// it opens at once.
        /// </summary>
        public static void openUrl3(string sUrl)
        {
            if (CommonTools.DomAuthSessId == "")
            {
                CommonTools.DomAuthSessId = http.GetLoginCookie(g_serverName + "/names.nsf?Login", "UserName=" + HttpUtility.UrlEncode(g_userName) + "&Password=" + HttpUtility.UrlEncode(getUserPassword()));
                lastGetSessionTime = DateTime.Now;
                CommonTools.InternetSetCookie(g_serverName, "", CommonTools.DomAuthSessId);
                _openUrl3(sUrl);
            }
            else
            {
                if (Settings.Default.CheckCookieBeforeOpen)
                {
                    WebClient wc = new WebClient();
                    wc.Headers["Cookie"] = CommonTools.DomAuthSessId;
                    wc.DownloadStringAsync(new Uri(g_serverName + "/oanames.nsf/CheckConnection?ReadForm"),sUrl);
                    wc.DownloadStringCompleted += new DownloadStringCompletedEventHandler(TestCookieBeforeOpen);
                }
                else
                    _openUrl3(sUrl);
            }

        }
        /// <summary>
        /// Logs in again when the probe reply reports an expired session or a wrong password, or
        /// contains a login link. A probe that failed with an error skips the login and keeps the
        /// old cookie. The URL is opened in every case.
        /// </summary>
        public static void TestCookieBeforeOpen(object sender, DownloadStringCompletedEventArgs e)
        {
            string sUrl = (string)e.UserState;
            if (e.Error == null && (e.Result.IndexOf("_%EXPIRE%_") != -1 || e.Result.IndexOf("_%INCORRECTPASSWORD%_") != -1 || e.Result.IndexOf("names.nsf?Login") != -1))
            {

                CommonTools.DomAuthSessId = http.GetLoginCookie(g_serverName + "/names.nsf?Login", "UserName=" + HttpUtility.UrlEncode(g_userName) + "&Password=" + HttpUtility.UrlEncode(getUserPassword()));
                lastGetSessionTime = DateTime.Now;
                CommonTools.InternetSetCookie(g_serverName, "", CommonTools.DomAuthSessId);
                
            }
            _openUrl3(sUrl);

        }
        /// <summary>
        /// Sends the session key and the target address to the LoginHelper agent, so the browser
        /// opens the page within that session. sUrl is appended here without encoding.
        /// </summary>
        public static void _openUrl3(string sUrl)
        {
            string loginUrl = g_serverName + "/domcfg.nsf/LoginHelper?OpenAgent&Key=" + CommonTools.DomAuthSessId + "&RedirectTo=" + sUrl;
            CommonTools.StartBrowser(loginUrl);
        }
        /// <summary>
        /// Tries three ways in order. First it runs iexplore.exe directly, but only when it exists
        /// and its major version is below 7. Next it shell-opens the URL with its registered
        /// handler. Last it calls CommonTools.StartBrowser. bResult records whether a step started
        /// something, and a message appears only when all three fail.
        /// </summary>
        public static void openUrl(string sUrl)
        {

            

            bool bResult = false;
            string sIEPath;
            sIEPath = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + "\\Internet Explorer\\iexplore.exe";
            try
            {
                if (File.Exists(sIEPath))
                {
                    FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(sIEPath);
                    // For version 7 and up the direct launch is skipped and bResult stays false,
                    // so the shell-open step runs.
                    if (fvi.FileMajorPart < 7)
                    {
                       
                        Process ieProcess = new Process();
                        ieProcess.StartInfo.Verb = "open";
                        ieProcess.StartInfo.Arguments = sUrl;
                        ieProcess.StartInfo.FileName = sIEPath;
                        ieProcess.StartInfo.WindowStyle = ProcessWindowStyle.Maximized;
                        ieProcess.Start();
                        bResult = true;
                    }
                }
            }
            catch
            {
                bResult = false;
            }

            if (!bResult)
            {
                bResult = true;
                try
                {
                    ProcessStartInfo startInfo = new ProcessStartInfo();
                    startInfo.Verb = "open";
                    startInfo.FileName = sUrl;
                    startInfo.UseShellExecute = true;
                    startInfo.WindowStyle = ProcessWindowStyle.Maximized;
                    System.Diagnostics.Process.Start(startInfo);
                }
                catch (Exception err)
                {
                    string sErrDescr = err.Message;
                    bResult = false;
                }
            }
            
            if (!bResult)
            {
                bResult = true;
                try
                {
                    CommonTools.StartBrowser(sUrl);
                }
                catch (Exception err)
                {
                    string sErrDescr = err.Message;
                    MessageBox.Show(sErrDescr);
                    bResult = false;
                }
                if (!bResult)
                {
                    MessageBox.Show("抱歉，无法打开IE浏览器。请检查IE浏览器是否安装正确，能否正常使用。");
                }
            }
        }

        /// <summary>
        /// The show-main-window item is disabled while the form is visible. The WinQ login item
        /// appears only when g_functions includes WinQ and m_winQ exists, and is enabled only while
        /// its state is 离线. Errors are swallowed so the menu still opens.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            try
            {
                if (Visible)
                    menu_showMainForm.Enabled = false;
                else menu_showMainForm.Enabled = true;
                if (g_functions.IndexOf("WinQ") != -1 && m_winQ != null)
                {
                    menu_loginWinQ.Visible = true;
                    if (m_winQ.UserState != "离线")
                        menu_loginWinQ.Enabled = false;
                    else
                        menu_loginWinQ.Enabled = true;
                }
                else
                    menu_loginWinQ.Visible = false; 
            }
            catch(Exception err)
            {
                string s = err.Message;
            }
        }

        /// <summary>
        /// Joins the text of each selected row, each line ending with CRLF, and puts the result on
        /// the clipboard as plain text.
        /// </summary>
        private void menu_copyText_Click(object sender, EventArgs e)
        {
            int i;
            string text = "";            
            for (i = 0; i < listView_richeng.SelectedItems.Count; i++)
                text += listView_richeng.SelectedItems[i].Text + "\r\n";
            Clipboard.SetData(DataFormats.Text, text);
            toolStripStatusLabel1.Text = "文本已经复制到剪贴板";
        }
    }
}
