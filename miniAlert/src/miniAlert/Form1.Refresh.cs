using System;
using System.Diagnostics;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Newtonsoft.Json;
using System.Linq;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Text.RegularExpressions;
using System.Web;

namespace miniAlert
{
	public partial class Form1 : Form
	{

		private void refresh(bool fSilent)
		{
			int alertFormHeight = 0;
			// Passed by ref to both ProcessMail and ProcessTongzhi, so their per-item heights add
			// up into one value.
			int mailHeight = 0;
			//todo服务器数量计数器
			int iTodoCount = 0;
			//新Todo计数器，用来判断是否要显示新Todo窗口
			int iNewTodoCount = 0;
			// Total, new and unread mail counts, all filled by ProcessMail through ref parameters.
			int iTotalMessageCount = 0;
			int iNewMailCount = 0;
			int iUnreadMailCount = 0;
			int iNewTongzhiCount = 0;
			//刷新数据
			string oldTabPageTitle = "";
			int iPos = 0;
			string notificationContent = "";
			string sLocalFile = "";
			// The popup receives its rows while layout is suspended; layout is resumed only on the
			// path that shows it.
			AlertForm3 objAlertForm = new AlertForm3();
			objAlertForm.SuspendLayout();

            //get session if necesssary
            if (CommonTools.DomAuthSessId == ""
                || (System.DateTime.Now - lastGetSessionTime).TotalMinutes > 30)
			{
                // Posts the URL-encoded user name and password to the names.nsf login and keeps
                // the returned session id. This is repeated when the id is empty or more than 30
                // minutes old; relogin clears the id to force a fresh login.
                CommonTools.DomAuthSessId = http.GetLoginCookie(g_serverName + "/names.nsf?Login", "UserName=" + HttpUtility.UrlEncode(g_userName) + "&Password=" + HttpUtility.UrlEncode(getUserPassword()));
				lastGetSessionTime = DateTime.Now;
                //call win32 API for SetCookie, so IE automatically logon.
                CommonTools.InternetSetCookie(g_serverName, "", CommonTools.DomAuthSessId);
			}

			//GetTodo
			if (g_functions.IndexOf("todo") != -1)
			{
				//得到远程文件，存到本地
				sLocalFile = CommonTools.MainPathPersonal + @"\temp-todo.txt";
				
				string sUrl = g_serverName  + @"/weboa/common/winfreeinfo.nsf/gettodo?OpenAgent&UserName=" + g_userName;

				// On failure the tray icon switches to a disabled variant and the whole refresh
				// stops, so the lists keep their previous contents.
				if (!http.DownloadFile(sUrl, sLocalFile, "待办事宜", g_userName, getUserPassword(), null, true))
				{
					// A host-name substring chooses between two icon sets, both here and on
					// success below.
					if (g_serverName.ToLower().IndexOf("lannotec.example") != -1)
						this.notifyIcon1.Icon = miniAlert.Properties.Resources.quasano_disabled;
					else
						this.notifyIcon1.Icon = miniAlert.Properties.Resources.disabled;
					objAlertForm.Dispose();
					return;
				}
				if (g_serverName.ToLower().IndexOf("lannotec.example") != -1)
					this.notifyIcon1.Icon = miniAlert.Properties.Resources.quasano;
				else
					this.notifyIcon1.Icon = miniAlert.Properties.Resources.ico274;

				// A successful download reveals the tabs and hides the no-connection label.
				tabControl1.Visible = true;
				label_noconnect.Visible = false;


				//分析待办
				ProcessTodo(objAlertForm, sLocalFile, ref iTodoCount, ref iNewTodoCount);

				if (iNewTodoCount == 0) 
					notificationContent = "暂时没有待办事宜。";
				else 
					notificationContent = "您有 " + iNewTodoCount.ToString() + " 个待办事宜。";

				oldTabPageTitle = tabControl1.TabPages["tabPage_todo"].Text;
				iPos = oldTabPageTitle.IndexOf("(");
				if (iPos != -1)
					tabControl1.TabPages["tabPage_todo"].Text = oldTabPageTitle.Substring(0,iPos) + "(" + iTodoCount.ToString() +")";
				else
					tabControl1.TabPages["tabPage_todo"].Text = oldTabPageTitle + "(" + iTodoCount.ToString() + ")";
			}


			if (g_functions.IndexOf("mail") != -1)
			{
				string sUrl = g_mailServerName + @"/weboa/common/winfreeinfo.nsf/getmail?OpenAgent&UserName=" + g_userName;
				sLocalFile = CommonTools.MainPathPersonal + @"\temp-mail.txt";

				if (!http.DownloadFile(sUrl, sLocalFile, "邮件", g_userName, getUserPassword(), null, fSilent))
				{
					objAlertForm.Dispose();
					return;
				}
				//分析消息
				ProcessMail(objAlertForm, sLocalFile, ref mailHeight, ref iTotalMessageCount, ref iNewMailCount, ref iUnreadMailCount);

				// Unread and total counts come from ProcessMail. With no mail at all, the text
				// gets a "no mail" phrase instead.
				if (iUnreadMailCount > 0)
					notificationContent = notificationContent + " " + iTotalMessageCount.ToString() + " 封邮件，" + iUnreadMailCount.ToString() + " 封未读";
				else if (iTotalMessageCount > 0) 
					notificationContent = notificationContent + " " + iTotalMessageCount.ToString() + " 封邮件";
				else
					notificationContent += " 目前没有邮件";

				if (iUnreadMailCount == -1)
				{//-1表示不是标准格式，是webpage或者其他
					if (g_serverName.ToLower().IndexOf("lannotec.example") != -1)
						tabControl1.TabPages["tabPage_mail"].Text = "内部邮件/系统知会信息(总数:" + iTotalMessageCount.ToString() +")";
					else
						tabControl1.TabPages["tabPage_mail"].Text = "邮件(总数:" + iTotalMessageCount.ToString() +")";
				}
				else
				{
					oldTabPageTitle = tabControl1.TabPages["tabPage_mail"].Text;
					iPos = oldTabPageTitle.IndexOf("(");
					if (iPos != -1)
						tabControl1.TabPages["tabPage_mail"].Text = oldTabPageTitle.Substring(0,iPos) + "(" + iUnreadMailCount.ToString() + "/" + iTotalMessageCount.ToString() +")";
					else
						tabControl1.TabPages["tabPage_mail"].Text = oldTabPageTitle + "(" + iUnreadMailCount.ToString() + "/" + iTotalMessageCount.ToString() + ")";
				}
			}

			if (g_functions.IndexOf("tongzhi") != -1)
			{
				// A user-initiated refresh always fetches tongzhi, while a silent one does so only
				// when more than 20 minutes have passed since g_lastCheckTime.
				if (!fSilent || (DateTime.Now - g_lastCheckTime).TotalMinutes > 20)
				{
					string sUrl = g_serverName + @"/weboa/common/winfreeinfo.nsf/gettongzhi?OpenAgent";
					sLocalFile = CommonTools.MainPathPersonal + @"\temp-tongzhi.txt";
					if (!http.DownloadFile(sUrl, sLocalFile, "通知公告", g_userName, getUserPassword(), null, fSilent))
					{
						objAlertForm.Dispose();
						return;
					}
					//分析消息
					ProcessTongzhi(objAlertForm, sLocalFile, ref mailHeight, ref iNewTongzhiCount);
					if (iNewTongzhiCount > 0)
						notificationContent = notificationContent + " " + iNewTongzhiCount.ToString() + " 个新通知";
					// The check time is updated only after a successful download and parse, so a
					// failed attempt is retried on the next silent refresh.
					g_lastCheckTime = DateTime.Now;
				}
			}



			if ((g_autoCloseAlertWindowTime != 0)
				&& ((iNewTodoCount > 0 || iNewMailCount > 0) || iNewTongzhiCount > 0))
			{
				// The sound plays only when the configured file exists, and any exception from the
				// player is ignored so the popup is still shown.
				if (File.Exists(g_sound1))
				{
					try
					{
						System.Media.SoundPlayer player = new System.Media.SoundPlayer(g_sound1);
						player.Play();
					}
					catch
					{
					}
				}
				// The new-item counts are handed to the popup before its layout is resumed.
				objAlertForm.iNewMailCount = iNewMailCount;
				objAlertForm.iNewTodoCount = iNewTodoCount;
				objAlertForm.iNewTongzhiCount = iNewTongzhiCount;
				objAlertForm.ResumeLayout(false);
				objAlertForm.PerformLayout();
				alertFormHeight = mailHeight + iNewTodoCount * 78 + 50;
				if (alertFormHeight > 408)
					objAlertForm.Height = 408;
				else
					objAlertForm.Height = alertFormHeight;
				string sTodoText = iNewTodoCount > 0 ? iNewTodoCount.ToString() + " 个新待办" : "";
				string sMailText = iNewMailCount > 0 ? iNewMailCount.ToString() + " 封新邮件" : "";
				string sTongzhiText = iNewTongzhiCount > 0 ? iNewTongzhiCount.ToString() + " 个新通知" : "";
				if (sTodoText != "" && (sMailText != "" || sTongzhiText != ""))
					sTodoText += "，";
				objAlertForm.Text = "提醒： " + sTodoText + sMailText + " " + sTongzhiText;
				if (g_autoCloseAlertWindowTime != -1)
				{
					// The setting is in seconds, so a value of 5 gives a 5000 ms timer interval.
					objAlertForm.timer1.Enabled = true;
					objAlertForm.timer1.Interval = 1000 * g_autoCloseAlertWindowTime;
				}
				// 4 is the Win32 SW_SHOWNOACTIVATE command, so the popup appears without taking
				// focus from the user's current window.
				ShowWindow(objAlertForm.Handle, 4);
				Screen screen = Screen.PrimaryScreen;
				// Placed in the bottom-right corner of the primary screen's working area with a
				// 4-pixel margin; the height must be set first because the position uses it.
				objAlertForm.Location = new Point(screen.WorkingArea.Width - objAlertForm.Width - 4, screen.WorkingArea.Height - objAlertForm.Height - 4);
				objAlertForm.TopMost = true;
			}
			else
				objAlertForm.Dispose();

			//获取日程
			if (g_functions.IndexOf("schedule") != -1)
			{
				//刷新
				InitSchedule(String.Format("{0:yyyy-MM}", monthCalendar1.SelectionStart));
				// InitSchedule runs first with the month of the calendar selection, then the
				// selected day's entries are listed from xmlSchedule. When scheduling is not
				// enabled, the alert timer is switched off instead.
				GetAppointmentByDate(String.Format("{0:yyyy-MM-dd}", monthCalendar1.SelectionStart));
			}
			else
				timer_alert.Enabled = false;
		}

		// 刷新winq待办信息
		private void ProcessTodo(AlertForm3 alertForm, string sLocal, ref int iTodoCount, ref int iNewTodoCount)
		{
			// Before the list is cleared, it records each row's sub-item 6 and first column. A row
			// counts as new only if the list held rows before and its first field sorts after the
			// largest previous first column, so the first load after start or re-login never
			// raises alerts. iTodoCount and iNewTodoCount are incremented, not reset, here.
			int i, j;
			string sLine = "";
			string[] items = null;
			//先保存打开的项目
			string[] sOldSelectedItem = new string[this.listView1.Items.Count];
			string[] sOldFileNames = new string[this.listView1.Items.Count];
			j = this.listView1.Items.Count;
			for (i = 0; i < j; i++)
			{
				sOldSelectedItem[i] = this.listView1.Items[i].SubItems[6].Text;
				sOldFileNames[i] = this.listView1.Items[i].Text;
			}
			// After sorting, the last element is the greatest previous key, and it is the only one
			// compared below.
			Array.Sort(sOldFileNames);

			this.listView1.Items.Clear();
			listView1.Columns[0].Width = 120;

			int iFlag = 0;
			int iLocalLength = 0;
			Encoding encode;
			// The first 512 characters are read as GB2312. If any of them is char 167, the § field
			// separator, the file is reread as GB2312; otherwise it is read as UTF-8.
			char[] firstChars = new char[512];
			System.IO.StreamReader sr = null;
            try
            {
                sr = new System.IO.StreamReader(CommonTools.MainPathPersonal + @"\temp-todo.txt", Encoding.GetEncoding("GB2312"));
                // A short file fills fewer slots, and the remaining slots stay '\0', which never
                // matches 167.
                sr.Read(firstChars, 0, 512);
                sr.Close();
                iLocalLength = 0;
                for (; iLocalLength < 512; iLocalLength++)
                {
                    if (firstChars[iLocalLength] == (char)167)
                        iFlag = 1;
                }
                if (iFlag == 1)
                    encode = Encoding.GetEncoding("GB2312");
                else
                    encode = Encoding.UTF8;

                // The first reader is already closed, so reassigning sr leaves only this reader
                // for the finally block to close.
                sr = new System.IO.StreamReader(CommonTools.MainPathPersonal + @"\temp-todo.txt", encode);
                //取得验证取号
                sLine = sr.ReadLine();
                // An empty file returns quietly and leaves the list empty.
                if (sLine == null)
                    return;
                // The first line is the check line; CheckMaster shows its own message when it
                // rejects it.
                if (!CheckMaster(sLine))
                    return;

                g_iTodoCount = 0;
                // The second line must carry the %DOCUMENT%COUNT% marker; otherwise the response
                // is treated as a login or permission failure.
                sLine = sr.ReadLine();
                if (sLine == null)
                    return;
                if (sLine.IndexOf("%DOCUMENT%COUNT%") == -1)
                {
                    MessageBox.Show("服务器返回的数据格式不正确，可能是密码不正确或者权限不够。请尝试重新设置一下密码。", "提示",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    sr.Close();
                    return;
                }


                //从第二行开始为数据行
                while ((sLine = sr.ReadLine()) != null)
                {
                    if (sLine != "")
                    {
                        // Rows with fewer than 7 §-separated fields are skipped. Every field
                        // becomes a column, and sub-item 6 later supplies the path opened by
                        // listView1_ItemActivate.
                        items = sLine.Split('§');
                        if (items.Length < 7)
                            continue;
                        ListViewItem item = new ListViewItem(items);
                        item.ImageIndex = 0;
                        //插入新行
                        if (sOldSelectedItem.Length > 0)
                        {
                            // For example, if the previous first columns were "A" and "C", an
                            // incoming "D" is new and is added to the popup in red, while "B" is
                            // not treated as new.
                            if (String.Compare(items[0], sOldFileNames[sOldFileNames.Length - 1]) > 0)
                            {

                                //新行，则提示出来
                                alertForm.addItem("todo", items[4], items[6], items[3], items[0], "", "");
                                iNewTodoCount++;
                                item.ForeColor = Color.Red;
                            }
                        }
                        listView1.Items.Add(item);
                        iTodoCount++;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any parse or read error shows the same format message, and rows already added
                // stay in the list.
                string err = ex.Message;
                MessageBox.Show("服务器返回的数据格式不正确，可能是密码不正确或者权限不够。请尝试重新设置一下密码。", "提示",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Runs on every early return as well, closing whichever reader is current.
                if (sr != null)
                {
                    sr.Close();
                    sr.Dispose();
                }
            }
		}

		/// <summary>
		/// A linear search that returns the first exact match, or -1 when absent; ProcessMail's XML
		/// path uses it to find unids not seen before.
		/// </summary>
		private int arrayGetIndex(string[] array, string sText)
		{
			int i = 0;
			for (i = 0; i < array.Length; i++)
			{
				if (array[i] == sText)
					return i;
			}
			return -1;
		}

		private void notifyIcon1_DoubleClick(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Application.Exit raises FormClosing with ApplicationExitCall, which is where WinQ is
		/// quit and settings are saved.
		/// </summary>
		private void menu_exit_Click(object sender, EventArgs e)
		{
			Application.Exit();

		}



		/// <summary>
		/// Restores the window from the tray; Show comes first so the WindowState change applies to
		/// a visible form.
		/// </summary>
		private void menu_showMainForm_Click(object sender, EventArgs e)
		{
			this.Show();
			if (this.WindowState == FormWindowState.Minimized)
				this.WindowState = FormWindowState.Normal;
			this.Activate();

		}

		private void menu_openSetting_Click(object sender, EventArgs e)
		{
			relogin();
		}

		/// <summary>
		/// Saves recent contacts, closes any open WinQMainForm and stops GetMsgTimer before showing
		/// the settings dialog. On OK it clears the session id so the next request logs in again,
		/// re-runs Init, empties the three lists so the following refresh loads without alerts, and
		/// restarts timer1.
		/// </summary>
		private void relogin()
		{
			SaveSetting();
			foreach(Form fm in Application.OpenForms)
			{
				if (fm.Name == "WinQMainForm")
				{
					fm.Close();
					// Closing a form removes it from OpenForms, so the loop must stop before
					// enumerating that collection again.
					break;
				}
			}
			GetMsgTimer.Enabled = false;
			SettingForm frm = new SettingForm();
			if (frm.ShowDialog() == DialogResult.OK)
			{
				CommonTools.DomAuthSessId = "";
				MessageBox.Show(miniAlert.Properties.Resources.RELOGIN_SUCCESS, "提示", 
					MessageBoxButtons.OK, MessageBoxIcon.Information);
				if(m_winQ != null)
					m_winQ.Quit();
				Init();

				toolStripStatusLabel1.Text = miniAlert.Properties.Resources.CONNECTING_PLEASE_WAIT;
				// Lets the status text paint before the blocking refresh begins.
				Application.DoEvents();
				listView_tongzhi.Items.Clear();
				listView1.Items.Clear();
				listView2.Items.Clear();
				refresh(false);
				toolStripStatusLabel1.Text = "";
				SetTitle();
                // The refresh interval is in minutes, so a value of 5 becomes 300000 ms.
                timer1.Interval = g_refreshInterval * 60 * 1000;
				timer1.Enabled = true;
			}
		}

		private void SetTitle()
		{
            FileVersionInfo fvi = FileVersionInfo.GetVersionInfo(Application.ExecutablePath);
			// The title uses the department text before the first backslash, for example "Sales"
			// from "Sales\East", or the server name when the department has no backslash.
			int iPos = g_userDepartment.IndexOf('\\');
			if (iPos != -1)
				this.Text = miniAlert.Properties.Resources.MINIALERT + " (" + fvi.FileVersion + ") - " + g_userDepartment.Substring(0, iPos) + " " + g_userName2;
			else
				this.Text = miniAlert.Properties.Resources.MINIALERT + " (" + fvi.FileVersion + ") - " + g_serverName + " " + g_userName2;
		}

		private void notifyIcon1_BalloonTipClicked(object sender, EventArgs e)
		{
			// The tray balloon shown when the window hides contains "后台运行", so clicking that
			// balloon does nothing while other balloons restore the window.
			if (notifyIcon1.BalloonTipText.IndexOf("后台运行") == -1)
			{
				if (this.WindowState == FormWindowState.Minimized)
					this.WindowState = FormWindowState.Normal;
				this.Show();
				this.Activate();
			}
		}

		private void button_showSetting_Click(object sender, EventArgs e)
		{
			SettingForm frm = new SettingForm();
			frm.ShowDialog();

		}

		private void button_hide_Click(object sender, EventArgs e)
		{
			this.Hide();
		}

        // Open the todo when a todo item is activated
		private void listView1_ItemActivate(object sender, EventArgs e)
		{
			ListView lv = (ListView) sender;
            // guard against empty selections
			if (lv.SelectedIndices.Count > 0)
			{
				int i = lv.SelectedIndices[0];
                // guard against invalid index
				if (i < 0)
					return;
				ListViewItem lvi = lv.Items[i];
				// Rows whose sub-item 4 reads "错误" have no target and are ignored.
				if (lvi.SubItems[4].Text == "错误")
					return;

                // Sub-item 6 holds a server-relative path, and it is appended to g_serverName.
                string sUrl = g_serverName + lvi.SubItems[6].Text;

                openUrl3(sUrl);
			}

		}

		///Open web mail, bbs notice, etc when a mail item is activated (by double clicking)
		private void listView2_ItemActivate(object sender, EventArgs e)
		{
			int i = 0;
			string sOperation = "";
			string uniqueId = "";
			ListView lv = (ListView) sender;
			if (lv.SelectedIndices.Count > 0)
			{
				i = lv.SelectedIndices[0];
				if (i < 0)
					return;

				ListViewItem lvi = lv.Items[i];
				// Sub-item 3 holds the unid in XML-loaded rows and field 5 in text-loaded rows.
				if (lvi.SubItems[3].Text == "错误")
					return;

                uniqueId = lvi.SubItems[3].Text;

			
                // Only the text before the first "|" is used, so "/x.nsf/abc|y" opens
                // g_mailServerName + "/x.nsf/abc".
                int iPos = uniqueId.IndexOf("|");
                if( iPos != -1 )
                    sOperation = uniqueId.Substring(0, iPos);
                else
                    sOperation = uniqueId;
				
                string sUrl = g_mailServerName + sOperation;
                openUrl3(sUrl);

		

			}
		}


		private void menu_about_Click(object sender, EventArgs e)
		{
			AboutForm frm = new AboutForm();
			frm.ShowDialog();
		}

		/// <summary>
		/// Only the first 80 characters are decoded with jiemi2, and the result must be a
		/// yyyy-MM-dd date within two days of the local clock. Null or empty input, a non-matching
		/// decode or a date too far off each show a message and return false.
		/// </summary>
		private bool CheckMaster(string sKey)
		{
			if (sKey == null || sKey == "")
			{
				MessageBox.Show("验证字串为空", "提示",
							MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			sKey = sKey.Substring(0,80);
			Regex r = new Regex(@"^(\d{4})-(\d{2})-(\d{2})$");
			Match m = r.Match(jiemi2(sKey));
			if (m.Success)
			{
				// The regex groups give year, month and day; an impossible day such as 13-45 would
				// make the DateTime constructor throw, which reaches the caller's catch.
				DateTime t = new DateTime(int.Parse(m.Result("${1}")), int.Parse(m.Result("${2}")), int.Parse(m.Result("${3}")));
				// TimeSpan.Days truncates, so a gap of 2 days and 23 hours still passes and only 3
				// or more whole days fail.
				if (Math.Abs((t - DateTime.Now).Days) > 2)
				{
					MessageBox.Show("验证失败\n\n提示：请确认您计算机的时间是否和服务器的一致（误差不超过两天即可）", "提示",
							MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}
			}
			else
			{
				MessageBox.Show("验证失败", "提示",
					MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
			return true;

		}


		/// <summary>
		/// The input is split into halves of 4-digit decimal groups. Each output byte is the
		/// first-half number minus the matching second-half number plus 1084, cast to byte. An
		/// 80-character key therefore gives 10 bytes from ten pairs. Any length that is not a
		/// multiple of 8 returns an empty string.
		/// </summary>
		public static string jiemi2(string source)
		{
			int i = 0;
			int j = 0;
			int j2 = 0;
			string strFirst = "";
			string strScend = "";
			if (source.Length % 8 != 0)
				return "";

			int length = source.Length / 8;
			strFirst = source.Substring(0, length * 4);
			strScend = source.Substring(length * 4);
			byte[] cc = new byte[length];

			while (j < strFirst.Length)
			{
				// Int32.Parse throws on non-digit groups, and the byte cast keeps only the low 8
				// bits of the result.
				cc[i++] = (byte)(Int32.Parse(strFirst.Substring(j, 4)) - Int32.Parse(strScend.Substring(j2, 4)) + 1084);
				j += 4;
				j2 += 4;
			}
			string sOriginal = Encoding.Default.GetString(cc, 0, cc.Length);
			// If the system code page merges bytes into multibyte characters, the decoded length
			// differs and an empty string is returned.
			if (sOriginal.Length != length)
				return "";
			return sOriginal;
		}

		private void menu_refresh_Click(object sender, EventArgs e)
		{
			// g_fChecking blocks a second refresh while one is running, which DoEvents or a
			// background check could otherwise start.
			if (!g_fChecking)
			{
				toolStripStatusLabel1.Text = "正在连接服务器...";
				g_fChecking = true;
				Application.DoEvents();
				refresh(false);
				g_fChecking = false;
				toolStripStatusLabel1.Text ="";
			}
			else
			{
				MessageBox.Show("后台程序正在执行相同操作，请稍候...", "提示",
					MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

        // 登录到第三方集成系统
		private void loginHome()
		{
			// Opens the server root through openUrl3, which can reuse the session cookie set
			// during refresh.
			openUrl3(g_serverName);

		}

		private void menu_login_Click(object sender, EventArgs e)
		{
			loginHome();
		}

		private void button_login_Click(object sender, EventArgs e)
		{
			loginHome();
		}

        // 把mail生成的临时文件，读出来显示在主界面列表中，并加到Alert表单
		private void ProcessMail(AlertForm3 alertForm, string sFileName, 
			ref int iHeight, ref int iTotalMailCount, ref int iNewMailCount, ref int iUnreadCount)
		{
			// Accepts two formats. An XML file of viewentry nodes treats entries whose unid was
			// not listed before as new and counts unread ones by attribute. The text format uses a
			// 160-character check line and two count lines followed by §-separated rows. The
			// counts are reset here, but iHeight keeps accumulating from the caller.
			int i, j;
			int barPos = 0;

			string operation="";
			string[] items = null;
			//先保存打开的项目
			string[] sOldIDs = new string[this.listView2.Items.Count];
			string[] sOldFileNames = new string[this.listView2.Items.Count];
			j = this.listView2.Items.Count;
			for (i = 0; i < j; i++)
			{
				// Sub-item 3 (unid or field 5) and the first column are kept for the two new-item
				// rules below.
				sOldIDs[i] = this.listView2.Items[i].SubItems[3].Text;
				sOldFileNames[i] = this.listView2.Items[i].Text;
			}
			Array.Sort(sOldFileNames);
			this.listView2.Items.Clear();
			iTotalMailCount = 0;
			iNewMailCount = 0;
			iUnreadCount = 0;
			
			ListViewItem item = null;
			
			System.IO.StreamReader sr = null;
			string sLine = "";
			string subject = "";
			string sender = "";
			string pubdate = "";
			string unid = "";
            try
            {
                sr = new System.IO.StreamReader(sFileName, true);

                //取得验证取号
                sLine = sr.ReadLine();
                if (sLine == null)
                    return;

                // The reader is closed before XmlDocument.Load opens the same file itself.
                if (sLine.Substring(0, 5) == "<?xml")
                {
                    sr.Close();
                    sr = null;
                    XmlDocument doc = new XmlDocument();
                    doc.Load(sFileName);
                    // Child positions 0, 2, 3 and 4 are read as subject, sender, date and unid;
                    // position 1 is not used.
                    XmlNodeList viewentries = doc.SelectNodes("/viewentries/viewentry");
                    j = viewentries.Count;
                    iTotalMailCount = j;
                    for (i = 0; i < j; i++)
                    {
                        item = new ListViewItem();
                        item.ImageIndex = 1;
                        subject = viewentries[i].ChildNodes[0].InnerText;
                        sender = viewentries[i].ChildNodes[2].InnerText;
                        pubdate = viewentries[i].ChildNodes[3].InnerText;
                        unid = viewentries[i].ChildNodes[4].InnerText;
                        item.Text = subject;

                        item.SubItems.Add(pubdate);
                        item.SubItems.Add(sender);
                        item.SubItems.Add(unid);

                        //插入新行
                        if (sOldIDs.Length > 0)
                        {
                            // XML entries are new when their unid is missing from the previous
                            // rows, and each new one adds 62 pixels to the popup.
                            if (arrayGetIndex(sOldIDs, unid) == -1)
                            {
                                //有新邮件就显示
                                alertForm.addItem("mail", subject, unid, sender, pubdate, "", "");
                                iNewMailCount++;
                                iHeight += 40 + 22;
                            }
                        }

                        //加粗未阅读的
                        if (viewentries[i].Attributes["unread"] != null)
                        {
                            item.ForeColor = Color.Red;
                            iUnreadCount++;
                        }

                        listView2.Items.Add(item);
                    }
                }
                else
                {
                    //如果不是标准xml格式，返回的格式为[0]cookie参数 [1]后台cookie [2]数量 [3]数量 后面跟具体的数据行 
                    sr.Close();
                    sr = null;
                    int iFlag = 0;
                    Encoding encode;
                    char[] firstChars = new char[512];
                    sr = new System.IO.StreamReader(CommonTools.MainPathPersonal + @"\temp-mail.txt", Encoding.GetEncoding("GB2312"));
                    sr.Read(firstChars, 0, 512);
                    sr.Close();
                    sr = null;
                    for (j = 0; j < 512; j++)
                    {
                        if (firstChars[j] == (char)167)
                            iFlag = 1;
                    }
                    encode = Encoding.UTF8;

                    sr = new System.IO.StreamReader(CommonTools.MainPathPersonal + @"\temp-mail.txt", encode);
                    //取得验证取号
                    sLine = sr.ReadLine();
                    if (sLine == null)
                        return;
                    // The check line must be exactly 160 characters, and CheckMaster decodes only
                    // its first 80.
                    if (sLine.Length != 160)
                    {
                        MessageBox.Show("服务器返回的数据格式不正确。可能是因为密码不对引起的，请确认您的密码是否更改过。\n\n如果是，请使用“修改密码”的功能修改您的登录密码。", "提示",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    if (!CheckMaster(sLine))
                        return;

                    {
                        sLine = sr.ReadLine();
                        if (sLine == null)
                            return;
                        if (sLine.IndexOf("%DOCUMENT%COUNT%") == -1)
                        {
                            MessageBox.Show("服务器返回的数据格式不正确。可能是因为密码不对引起的，请确认您的密码是否更改过。\n\n如果是，请使用“修改密码”的功能修改您的登录密码。", "提示",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                            sr.Close();
                            return;
                        }
                        // For example, "%DOCUMENT%COUNT%12" gives a total of 12; a non-numeric
                        // remainder makes Int32.Parse throw into the catch.
                        iTotalMailCount = Int32.Parse(sLine.Replace("%DOCUMENT%COUNT%", ""));

                        sLine = sr.ReadLine();
                        if (sLine == null)
                            return;
                        if (sLine.IndexOf("%DOCUMENT%COUNT%") == -1)
                        {
                            MessageBox.Show("服务器返回的数据格式不正确。可能是因为密码不对引起的，请确认您的密码是否更改过。\n\n如果是，请使用“修改密码”的功能修改您的登录密码。", "提示",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                            sr.Close();
                            return;
                        }
                        // The second count line gives the unread total; row colours below do not
                        // change it.
                        iUnreadCount = Int32.Parse(sLine.Replace("%DOCUMENT%COUNT%", ""));
                    }

                    while ((sLine = sr.ReadLine()) != null)
                    {
                        if (sLine != "")
                        {
                            items = sLine.Split('§');
                            // Rows need at least 6 fields; fields 0, 2, 4 and 5 become the
                            // columns.
                            if (items.Length < 6)
                                continue;
                            // Splits at the last "|", so "a|b|c" leaves "a|b" in field 3 and sets
                            // operation to "c". Without a bar, operation is "bbs" when field 5
                            // contains the bbs.nsf path, otherwise "mail".
                            barPos = items[3].LastIndexOf("|");
                            if( barPos != -1 )
                            {
                                operation = items[3].Substring(barPos + 1);
                                items[3] = items[3].Substring(0,barPos);
                            }
                            else
                            {//如果附件列为空，是通知公告的标志
                                if (items[5].IndexOf("/weboa/common/bbs.nsf") != -1)
                                    operation = "bbs";
                                else
                                    operation = "mail";
                            }

                            //插入新行
                            if (sOldIDs.Length > 0)
                            {
                                if (items[0].CompareTo(sOldFileNames[sOldFileNames.Length - 1 ]) > 0)
                                {
                                    //新行，则提示出来
                                    alertForm.addItem("mail", items[2], items[5], items[4], items[0], items[3], operation);
                                    iNewMailCount++;
                                    //增加高度
                                    if (items[3] == "")
                                        iHeight += 40 + 22;//一行高40
                                    else
                                        iHeight += 128;
                                }
                            }
                            item = new ListViewItem(items[0]);
                            // The operation is stored in the item's Name as "[operation:x]".
                            item.Name = String.Format("[operation:{0}]",operation);
                            item.ImageIndex = 1;
                            item.SubItems.Add(items[4]);
                            item.SubItems.Add(items[2]);
                            item.SubItems.Add(items[5]);
                            // Field 1 equal to "Y" colours the row red.
                            if (items[1] == "Y")
                            {
                                item.ForeColor = Color.Red;
                            }
                            listView2.Items.Add(item);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string err = ex.Message;
                MessageBox.Show("服务器返回的数据格式不正确。可能是因为密码不对引起的，请确认您的密码是否更改过。\n\n如果是，请使用“修改密码”的功能修改您的登录密码。", "提示",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                if (sr != null)
                    sr.Close();
            }
		}



        // 把tongzhi生成的临时文件，读出来显示在主界面列表中，并加到Alert表单
		private void ProcessTongzhi(AlertForm3 alertForm, string sFileName, ref int iHeight, ref int iNewCount)
		{
			// Rows are keyed by field 3, which is stored as the item Name. A row is new when that
			// key, compared case-insensitively, was not listed before and field 4 is "Y". As with
			// the other lists, nothing is new when the list started empty. Errors are swallowed
			// without a message.
			int i;
			
			int j = this.listView_tongzhi.Items.Count;
	
			string[] items = null;
			//先保存打开的项目
			string[] sOldFileNames = new string[j];
			for (i = 0; i < j; i++)
				sOldFileNames[i] = this.listView_tongzhi.Items[i].Name;
			this.listView_tongzhi.Items.Clear();

			iNewCount = 0;
			
			ListViewItem item = null;
			
			bool wasListed = false;
			System.IO.StreamReader sr = null;
			string sLine = "";
            try
            {
                Encoding encode = Encoding.UTF8;

                sr = new System.IO.StreamReader(sFileName, encode);

                while ((sLine = sr.ReadLine()) != null)
                {
                    if (sLine != "")
                    {
                        items = sLine.Split('§');
                        // Rows need at least 5 §-separated fields.
                        if (items.Length < 5)
                            continue;
                        //插入新行
                        if (sOldFileNames.Length > 0)
                        {
                            wasListed = false;
                            for (i = 0; i < sOldFileNames.Length; i++)
                            {
                                if (items[3].ToLower() == sOldFileNames[i].ToLower())
                                    wasListed = true;
                            }

                            // Only rows flagged "Y" in field 4 can trigger an alert, and each one
                            // adds 62 pixels.
                            if ((!wasListed) && items[4] == "Y")
                            {
                                //新行，则提示出来
                                alertForm.addItem("tongzhi", items[2], items[3], "", items[1], "", "");
                                iNewCount++;
                                //增加高度
                                iHeight += 40 + 22;
                            }
                        }
                        item = new ListViewItem(items[1]);
                        // The key is stored in Name so the next refresh can recognise this row.
                        item.Name = items[3];
                        item.ImageIndex = 1;
                        item.SubItems.Add(items[0]);
                        item.SubItems.Add(items[2]);
                        if (items[4] == "Y")
                            item.ForeColor = Color.Red;
                        listView_tongzhi.Items.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                // Rows added before a failure stay in the list.
                string err = ex.Message;
            }
            finally
            {
                if (sr != null)
                    sr.Close();
            }
		}

        /// <summary>
        /// 从服务器获取快捷菜单，生成新建命令菜单
        /// </summary>

		private void GetNewCommand()
		{
			// Both menus are cleared first, so an empty download or a parse error leaves them
			// empty.
			CreateNewCommandMenu.Items.Clear();
			this.createNew.DropDownItems.Clear();
			string sLine = "";
			//xml返回格式
			//<?xml version="1.0" encoding="GBK" ?> 
			//<menu>
			//<topic name="DEFAULT">
			//<item>任务|工作管理/IR106</item>
			//<item>日程/备忘|个人管理/IModifySchedule</item>
			//</topic>
			//</menu>
			
			string sUrl = g_serverName + "/" + g_companyPath + @"/websitecfg.nsf/getQuickMenuXML?openagent";

            // An empty response ends the method without building any menus.
            string sxml = http.DownloadStringSilent(sUrl, g_userName, getUserPassword());
            if (sxml == "")
                return;

			try
			{
				ToolStripMenuItem tsmi = null;
                XmlNodeList menuItems = null;
                XmlNodeList menuSubItems = null;
				XmlDocument doc = new XmlDocument();
                doc.LoadXml(sxml);
				// Each topic that has children becomes one top-level entry, named by its first
				// attribute, in both the context menu and the createNew dropdown.
				menuItems = doc.SelectNodes(@"/menu/topic");
				for (int i = 0; i < menuItems.Count;i++)
				{
					if (menuItems[i].ChildNodes.Count > 0)
					{
						tsmi = (ToolStripMenuItem)CreateNewCommandMenu.Items.Add(menuItems[i].Attributes[0].InnerText);
						menuSubItems=doc.SelectNodes(@"/menu/topic[@name='" + menuItems[i].Attributes[0].InnerText + "']/item");
						for (int j = 0; j < menuSubItems.Count; j++)
						{
							// One item text may hold several comma-separated "name|value" entries,
							// and each one becomes its own sub-item.
							sLine = menuSubItems[j].InnerText;
							if (sLine.IndexOf(",") != -1)
							{
								string[] menuEntries = sLine.Split(',');
								for (int k = 0; k < menuEntries.Length; k++)
									addSubMenuItem(tsmi, menuEntries[k]);
							}
							else
								addSubMenuItem(tsmi, sLine);
						}

						// Builds the same topic again for the createNew dropdown from a second
						// selection of the same nodes.
						tsmi = (ToolStripMenuItem)createNew.DropDownItems.Add(menuItems[i].Attributes[0].InnerText);
						menuSubItems = doc.SelectNodes(@"/menu/topic[@name='" + menuItems[i].Attributes[0].InnerText + "']/item");
						for (int j = 0; j < menuSubItems.Count; j++)
						{
							sLine = menuSubItems[j].InnerText;
							if (sLine.IndexOf(",") != -1)
							{
								string[] menuEntries = sLine.Split(',');
								for (int k = 0; k < menuEntries.Length; k++)
									addSubMenuItem(tsmi, menuEntries[k]);
							}
							else
								addSubMenuItem(tsmi, sLine);
						}
					}
				}
			}
			catch (Exception ex)
			{
				string err = ex.Message;
			}

		}

		/// <summary>
		/// Splits at the first "|", so "任务|工作管理/IR106" gives the name "任务" and the value
		/// "工作管理/IR106". Entries with an empty part or no bar are dropped. The value is kept in
		/// Tag, and clicks go to handleCreateNewCommand.
		/// </summary>
		private void addSubMenuItem(ToolStripMenuItem menu, string sText)
		{
			string cmdName = "";
			string cmdValue = "";
			int pos = sText.IndexOf("|");
			if (pos != -1)
			{
				cmdName = sText.Substring(0, pos);
				cmdValue = sText.Substring(pos + 1);
				if (cmdName != "" && cmdValue != "")
				{
					ToolStripMenuItem tsmi = (ToolStripMenuItem)menu.DropDownItems.Add(cmdName, null, handleCreateNewCommand);
					tsmi.Tag = cmdValue;
				}
			}
		}

		private void Form1_Shown(object sender, EventArgs e)
		{
			// Init must run before the first refresh, which is non-silent so download failures are
			// reported.
			Init();

			this.toolStripStatusLabel1.Text = "正在连接服务器...";
			Application.DoEvents();
			refresh(false);
			toolStripStatusLabel1.Text = "";
			if (this.g_hasNewFileRecv)
			{
				FileTransferLogForm frm = new FileTransferLogForm();
				frm.Text = "你有新的文件待接收";
				// Shown without activation (SW_SHOWNOACTIVATE) and flashed to draw attention to
				// pending files.
				ShowWindow(frm.Handle, 4);
				frm.Init();
				CommonTools.FlashWindow(frm.Handle, true);
			}
			// Auto-update starts only after the first refresh has finished.
			timer_autoUpdate.Enabled = true;
		}

		private void button_refresh_Click(object sender, EventArgs e)
		{
			menu_refresh_Click(null, null);
		}

		private void Form1_FormClosing(object sender, FormClosingEventArgs e)
		{
			// The user's close button only hides the form to the tray; the balloon text contains
			// "后台运行", which the balloon click handler ignores.
			if (e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				this.Hide();
                this.notifyIcon1.BalloonTipText = "小秘书在后台运行";
				this.notifyIcon1.BalloonTipTitle = "提示";
				this.notifyIcon1.BalloonTipIcon = ToolTipIcon.Info;
				this.notifyIcon1.ShowBalloonTip(1800);
			}
			else if (e.CloseReason == CloseReason.ApplicationExitCall
				|| e.CloseReason == CloseReason.WindowsShutDown
				|| e.CloseReason == CloseReason.TaskManagerClosing)
			{
				// g_functions is matched case-sensitively, so WinQ is quit only when "WinQ"
				// appears exactly.
				if(m_winQ != null && g_functions.IndexOf("WinQ") != -1)
					m_winQ.Quit();

				SaveSetting();
			}

		}
		/// <summary>
		/// Loads WinQ.xml from mainPath, joins the recent-contact names with commas under lock1,
		/// and stores them in the RecentContact element for the lower-cased server. The element is
		/// created if missing. Any error, such as a missing file, is ignored silently.
		/// </summary>
		private void SaveSetting()
		{
			string sRecentContacts = "";
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(mainPath + @"\WinQ.xml");
				lock (lock1)
				{
					for(int i = 0; i <  listView_adRecent.Items.Count; i++)
					{
						sRecentContacts += this.listView_adRecent.Items[i].Text + ",";

					}
					// Trims the trailing comma, so "a,b," becomes "a,b".
					if( sRecentContacts != "")
						sRecentContacts = sRecentContacts.Substring(0, sRecentContacts.Length -1);
				}
				XmlElement recentContactElem = (XmlElement)doc.SelectSingleNode(@"/WinQ/RecentContact[@server='" + g_serverName.ToLower() + "']");
				if(recentContactElem == null)
				{
					//创建节点 
					recentContactElem = doc.CreateElement("RecentContact","");
					recentContactElem.SetAttribute("server", g_serverName.ToLower());
				}
				recentContactElem.InnerText = sRecentContacts;
				XmlNode root = doc.SelectSingleNode("/WinQ");
				if (root != null)
					root.AppendChild(recentContactElem);
				doc.Save(mainPath + @"\WinQ.xml");
			}
			catch
			{

			}
			return;
		}

		private void listView2_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.listView2.SelectedIndices.Count == 0)
				return;
			int index = this.listView2.SelectedIndices[0];
			// Shows sub-item 2 of the first selected mail row in the status bar.
			this.toolStripStatusLabel1.Text = this.listView2.Items[index].SubItems[2].Text;

		}

		private void listView1_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (this.listView1.SelectedIndices.Count == 0)
				return;
			int index = this.listView1.SelectedIndices[0];
			this.toolStripStatusLabel1.Text = this.listView1.Items[index].SubItems[4].Text;
		}

		///根据日期获取日程
        /// Given selectedDate (which usually comes from monthCalendar1) set up listview
        /// with appointments for that day.
		private void GetAppointmentByDate(string sDate)
		{
			int i;


			ListViewItem item;

			int sumCount = 0;

			this.listView_richeng.Items.Clear();

			// The first count covers every ITEM loaded into xmlSchedule, and the second query
			// keeps only those whose DATE equals sDate exactly.
			XmlNodeList itemList = this.xmlSchedule.SelectNodes(@"/SCHEDULE/ITEM");
			sumCount = itemList.Count;
			itemList = this.xmlSchedule.SelectNodes(@"/SCHEDULE/ITEM[DATE='" + sDate + "']");


			for (i = 0; i < itemList.Count; i++)
			{
				// Child 0 gives the text and child 7 the Name; a non-empty child 8 selects image
				// 4.
				item = new ListViewItem(itemList[i].ChildNodes[0].InnerText);
				item.Name = itemList[i].ChildNodes[7].InnerText;
				if (itemList[i].ChildNodes[8].InnerText != "")
					item.ImageIndex = 4;
				else
					item.ImageIndex = 0;
				this.listView_richeng.Items.Add(item);
			}

			// The column header reports the day's count and the loaded total, or says there are
			// none when nothing is loaded.
			if (sumCount == 0)
				this.listView_richeng.Columns[0].Text = @"日程内容【日期：" + sDate + @"，本月暂时没有日程/备忘】";
			else
				this.listView_richeng.Columns[0].Text = @"日程内容【日期：" + sDate + @"，合计 " + itemList.Count.ToString() + @" 个/本月一共有 " + sumCount.ToString() + @" 个】";
		}





		private void checkBox_needStartTime_CheckedChanged(object sender, EventArgs e)
		{
			// The start and end time pickers are enabled only while the checkbox is ticked, and
			// focus moves to StartTime.
			if (checkBox_needStartTime.Checked)
			{
				this.StartTime.Enabled = true;
				this.EndTime.Enabled= true;
				this.StartTime.Focus();
				return;
			}
			else
			{
				this.StartTime.Enabled = false;
				this.EndTime.Enabled = false;
			}
		}
	}
}
