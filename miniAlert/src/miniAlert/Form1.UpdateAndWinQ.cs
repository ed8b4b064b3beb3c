/*
 * Extends the main tray form with version checking and self-update, WinQ presence and chat
 * handling, online-user list upkeep, message polling and many menu handlers. Both update paths
 * read a server text list whose first line is a version and whose later lines are file paths.
 * checkUpdate hands that list to UpdateForm, while autoUpdateThread, driven by timer_autoUpdate,
 * downloads the files itself into an autoupdate folder; both then start update.exe and exit. WinQ
 * state changes drive a retry timer and label colors, and RefreshOnlineUserList and
 * UpdateOnlineUserDisplay share onlineUserLock while reading m_winQ's user list. Message polling
 * is a chain: GetMsgTimer fires one async request and disables itself, and GetMessageCompleted
 * turns it back on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Xml;
using System.Web;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using System.Diagnostics;
namespace miniAlert
{
	public partial class Form1 : System.Windows.Forms.Form
	{
		#region 版本检查和升级

		/// <summary>
		/// 检测该应用的新版本
		/// </summary>
		private string checkUpdate()
		{
			string fileList = http.HTTPGet(g_serverName+"/weboa/common/lorsaro.nsf/vUpdate/$First?OpenDocument", g_userName, getUserPassword());
			string[] files = fileList.Split(new char[] {'\n'});
			if(files.Length < 2)
			{
				return "";
			}
			string serverVersion = files[0].Trim();
			string clientVersion = getVersion();
			Version v;
			if(Version.TryParse(serverVersion, out v) && v.CompareTo(new Version(clientVersion)) > 0)
			{
				if (CommonTools.confirm("发现新版本的小秘书："+files[0]+"，是否现在更新？"))
				{
					try
					{
						// Both timers are paused so no alert or refresh fires while the modal
						// download dialog runs; the finally block turns them back on even if the
						// dialog or the launch throws.
						this.timer_alert.Enabled = false;
						this.timer1.Enabled = false;
						UpdateForm dl = new UpdateForm();
						// UpdateForm gets the whole list text, and only an OK result from it leads
						// on to the updater.
						dl.sFileList = fileList;					
						if (dl.ShowDialog () == DialogResult.OK)
						{
							
							string curentPath="";
							// The updater is looked for beside the executing assembly; if the
							// location has no separator, nothing is launched and the app keeps
							// running.
							string s = System.Reflection.Assembly.GetExecutingAssembly().Location;
							int i = s.LastIndexOf(Path.DirectorySeparatorChar);

							if(i!=-1)
							{
								curentPath = s.Substring(0,i);

								Process.Start(Path.Combine(curentPath, "update.exe"));

								Application.Exit();
							}
						}

					}
					catch(Exception ex)
					{
						CommonTools.msgbox(ex.Message, "伟峰小秘书", "error");
					}
					finally
					{
						this.timer_alert.Enabled = true;
						this.timer1.Enabled = true;
					}
				}	
				// The list is returned whenever the server version is newer, whether or not the
				// user accepted the update.
				return fileList;		
			}
			CommonTools.msgbox("已经是最新版本了。", "", "info");
			return "";
		}
		
		private void autoUpdateThread()
		{
			// g_Updating is a reentrancy flag, so a tick that arrives while a check is running
			// returns at once.
			if(g_Updating==true)
			{
				return;
			}
			
			g_Updating = true;
			//检测是否12点钟
			if(DateTime.Now.Hour!=12)
			{
				g_Updating = false;
				return;
			}
			//停定时器
			timer_autoUpdate.Enabled = false;
			//开自动更新线程
			string fileList = http.DownloadStringSilent(g_serverName+"/weboa/common/lorsaro.nsf/vUpdate/$First?OpenDocument", g_userName, getUserPassword());
			// Same list format as in checkUpdate: the version comes first, then one
			// server-relative file path per line.
			string[] files = fileList.Split(new char[] {'\n'});
			if(files.Length < 2)
			{
				return;
			}
			string serverVersion = files[0].Trim();
			string clientVersion = getVersion();
			Version v;
			// Goes on only when the server version parses and is strictly newer than the
			// executable's file version.
			if(!Version.TryParse(serverVersion, out v) || v.CompareTo(new Version(clientVersion)) <= 0)
			{
				g_Updating=false;
				return;
			}

			try
			{
				string localFile = "";
				// The autoupdate folder under mainPath is created on demand. updateDir is its full
				// path with a trailing separator, so the prefix test below cannot match a sibling
				// folder such as autoupdate2.
				if(!System.IO.Directory.Exists(mainPath+"\\autoupdate"))System.IO.Directory.CreateDirectory(mainPath+"\\autoupdate");
				string updateDir = Path.GetFullPath(mainPath+"\\autoupdate") + Path.DirectorySeparatorChar;

				// The status bar text and a three-second balloon tip tell the user that a
				// background download has started.
				this.toolStripStatusLabel1.Text = "正在下载升级文件，请稍候...";
				this.notifyIcon1.BalloonTipText = "小秘书正在下载新版程序...";
				this.notifyIcon1.BalloonTipTitle = "自动升级";
				this.notifyIcon1.BalloonTipIcon = System.Windows.Forms.ToolTipIcon.Info;
				this.notifyIcon1.ShowBalloonTip(3000);
		
				// Index 0 is the version line, so file entries start at 1. Empty lines, such as
				// the one after a trailing newline, are skipped.
				for (int i=1; i<files.Length; i++)
				{				
					if(files[i]!="")
					{
						// The local name is CommonTools.GetFileName of the server path, placed in
						// the autoupdate folder.
						localFile = mainPath+"\\autoupdate\\"+CommonTools.GetFileName(files[i]);
						// A name that resolves outside updateDir, for example one containing ..\,
						// ends the run before any more files are fetched. A failed download stops
						// it the same way, so update.exe is launched only after every listed file
						// has arrived.
						if(!Path.GetFullPath(localFile).StartsWith(updateDir, StringComparison.OrdinalIgnoreCase))
						{
							return;
						}
						if(http.DownloadFileSilent(g_serverName+files[i], localFile, g_userName, getUserPassword())==false)
						{
							return;
						}
					}
				}
			
				// The blocking message box holds back the updater launch until the user confirms.
				CommonTools.msgbox("小秘书已经下载了最新的升级文件，请点击“确认”进行更新", "伟峰小秘书升级提示", "info");
				//更新
				Process.Start(Path.Combine(Application.StartupPath, "update.exe"));
				//退出
				Application.Exit();
			}
			catch(Exception ex)
			{
				// Errors from creating the folder, downloading or launching are swallowed, and the
				// flag below is cleared so a later call passes the reentrancy check.
				string msg = ex.Message;
			}
			g_Updating=false;
		}

		private string getVersion()
		{
			// Both update paths compare against the file version resource of the running
			// executable, not the assembly version.
			FileVersionInfo myFileVersionInfo = FileVersionInfo.GetVersionInfo(Application.ExecutablePath);
			return myFileVersionInfo.FileVersion;
		}
		#endregion




		/// <summary>
		/// 菜单：检查更新
		/// </summary>
		private void menu_checkUpdate_Click(object sender, System.EventArgs e)
		{
			checkUpdate();	
		}

		/// <summary>
		/// 自动更新线程
		/// </summary>
		private void timer_autoUpdate_Tick(object sender, System.EventArgs e)
		{
			autoUpdateThread();

		}

		//回复点评
		private void menu_replyDianping_Click(object sender, System.EventArgs e)
		{
			int sel;
			string sUNID = "";
			string sUrl = "";
			string sDBPath = "";
			// Acts only when the menu was opened over listView2. Column 3 holds a link whose part
			// after the first '|' is the URL that carries ParentUNID.
			if(this.contextMenu_reply.SourceControl.Name=="listView2")
			{
				if(this.listView2.SelectedIndices.Count>0)
				{
					sel = this.listView2.SelectedIndices[0];
					sUrl = this.listView2.Items[sel].SubItems[3].Text;
					int loc = sUrl.IndexOf("|");
					if(loc!=-1)sUrl = sUrl.Substring(loc+1);
					sUNID = CommonTools.getParamValue("ParentUNID", sUrl);
					if(sUNID!="")
					{
						sDBPath = CommonTools.getDominoDBPath(sUrl);
						if(sDBPath!="")
						{
							// Example: ParentUNID=ABC and database path P give
							// g_serverName+P+"/formCommentList?CreateDocument&ParentUNID=ABC". A
							// missing UNID or path leaves the menu doing nothing.
							sUrl = g_serverName+sDBPath+"/formCommentList?CreateDocument&ParentUNID="+sUNID;
							ReplyForm dlg = new ReplyForm();
							dlg.sType = "dianping";
							dlg.sUrl = sUrl;
							// The dialog title strips the system-reminder prefix from column 2,
							// and column 1 fills the copy-to box.
							dlg.Text = "回复点评："+this.listView2.Items[sel].SubItems[2].Text.Replace("【系统提醒】","");
							dlg.textBox_copyTo.Text = this.listView2.Items[sel].SubItems[1].Text;
							dlg.ShowDialog();
							// A form shown with ShowDialog is not disposed when it closes, hence
							// the explicit Dispose.
							dlg.Dispose();
						}
					}
				}
			}
		}

		/// <summary>
		/// 沟通交谈
		/// </summary>
		private void menu_im_Click(object sender, System.EventArgs e)
		{
			ListView lv = (ListView)this.contextMenu_person.SourceControl;
			if (lv.SelectedItems.Count>0)
			{
				// The item text is compared with g_userName2 to refuse a chat with oneself.
				if (lv.SelectedItems[0].Text==g_userName2)
				{
					CommonTools.msgbox("不能和自己交谈", "", "info");
					return;
				}
				if(m_winQ!=null)
				{	
					m_winQ.OpenChatForm("", lv.SelectedItems[0].Text, "");
				}
			}
		}

		/// <summary>
		/// 处理WinQ用户状态变化
		/// </summary>
		private void HandleWinQStateChange(string sStateText)
		{

			//定位
			switch(sStateText)
			{
				// The first switch handles reconnection: any online-type state (online, away,
				// busy) resets the retry count and stops the auto-login timer.
				case "在线":
				case "离开":
				case "忙碌":{
								//停止计时器
								this.iWinQLoginRetry=0;
								if(Timer_AutoLoginWinQ.Enabled)Timer_AutoLoginWinQ.Stop();
								break;
							}
				// Going offline greys the status label and turns every address-book entry black.
				// Unless RepeatLogin is set, it also counts a retry and starts the timer; from the
				// 11th offline event on, the interval becomes 300000 ms.
				case "离线": {
					this.label_WinQStatus.ForeColor = Color.DarkGray;
					for(int i=0; i<this.listView_ad.Items.Count; i++)
					{
						this.listView_ad.Items[i].ForeColor = Color.Black;
					}
							if(m_winQ!=null)
							{
								if(!m_winQ.RepeatLogin)
								{
									//开始计时器
									this.iWinQLoginRetry++;
									if(iWinQLoginRetry>10)this.Timer_AutoLoginWinQ.Interval=300000;
									if(!Timer_AutoLoginWinQ.Enabled)Timer_AutoLoginWinQ.Start();
								}
							}
							break;
				}
				default: break;
			}

			// The second switch only colors the label. Offline was already set to DarkGray above,
			// and unknown states keep the previous color.
			switch(sStateText)
			{
				case "在线":	{
									this.label_WinQStatus.ForeColor = Color.Blue;
									break;
								}
				case "离开":	{
									this.label_WinQStatus.ForeColor = Color.BlueViolet;
									break;
								}
				case "忙碌":	{
									this.label_WinQStatus.ForeColor = Color.BlueViolet;
									break;
								}
				default: break;
			}

			this.label_WinQStatus.Text = sStateText;

			#region 设置本人图标
			// Marks the user's own entry in listView_ad: image 2 while away, and no image for any
			// other state.
			if(this.listView_ad.Items.Count>0)
			{
				ListViewItem li = this.listView_ad.FindItemWithText(g_userName2, false, 0);
				if(li!=null)
				{
					if(sStateText=="离开")
					{
						li.ImageIndex = 2;
					}
					else
					{
						li.ImageIndex = -1;
					}
							
				}
				this.listView_ad.Refresh();
			}
			#endregion
		}

		/// <summary>
		/// 登录WinQ
		/// </summary>
		private void menu_loginWinQ_Click(object sender, System.EventArgs e)
		{
			// Login is offered only when the function list contains WinQ and the WinQ object
			// exists.
			if(g_functions.IndexOf("WinQ")!=-1 && m_winQ!=null)m_winQ.Login();

		}


		private void Timer_AutoLoginWinQ_Tick(object sender, System.EventArgs e)
		{
			// Once the user is online again the timer turns itself off; until then each tick
			// retries Login.
			if(m_winQ.UserState=="在线")
			{
				Timer_AutoLoginWinQ.Enabled = false;
				return;
			}

			
			if(m_winQ!=null)
			{
				m_winQ.Login();
			}

		}



		/// <summary>
		/// WinQ设置
		/// </summary>
		private void menu_winQSetting_Click(object sender, System.EventArgs e)
		{
			WinQSettingForm frm = new WinQSettingForm();
			if (frm.ShowDialog()==DialogResult.OK)
			{
				if(m_winQ!=null)
				{
					// After the settings are saved, every open chat form rereads them.
					for(int i=0; i<m_winQ.chatFormList.Count;i++)
					{
						((ChatForm)m_winQ.chatFormList[i]).ReloadUserSetting();
					}
				}
			}
		}


		private void TestAsyncDownload_Click(object sender, System.EventArgs e)
		{	
			

			// Starts an async download of a fixed URL to a file named after the current second,
			// for example fawen-test07.rar at second 7.
			http.DownloadFileAsync("http://oa.example/fawen.rar", "d:\\temp\\fawen-test"+String.Format("{0:00}",  DateTime.Now.Second)+".rar", g_userName, getUserPassword(), null, null);

		}

		private string GetPersonInfoFromAddressBook(string sName)
		{
			if(this.g_addressXmlDoc==null)
			{
				return "";
			}
			// XPathLiteral quotes the name for the predicate. The first matching P node's first
			// four children are joined with '|', so values a, b, c, d give a|b|c|d. No address
			// book or no match gives an empty string.
			XmlNodeList ns = g_addressXmlDoc.SelectNodes("/NAMES/DEPT/P[N="+XPathLiteral(sName)+"]");
			if(ns.Count>0)
			{
				return ns[0].ChildNodes[0].InnerText+"|"+ns[0].ChildNodes[1].InnerText+"|"+ns[0].ChildNodes[2].InnerText+"|"+ns[0].ChildNodes[3].InnerText;
			}
			return "";
		}


		#region 在线用户更新
		private void GetAllOnlineUser()
		{
			// Counts every entry in m_winQUsers whatever its state, whereas RefreshOnlineUserList
			// counts only the online ones.
			tabPage_online.Text = Properties.Resources.TABLABEL_ONLINE_USER + "(" + m_winQ.m_winQUsers.Count.ToString() + ")";
		}

		private void RefreshOnlineUserList()
		{
			ListViewItem item;
			XmlNodeList ns;
			WinQUser user;
			int i = 0;
			this.label_update_onlineuser.Text = Properties.Resources.CONNECTING_PLEASE_WAIT;
			// DoEvents lets the connecting text paint before the loop blocks the UI thread.
			Application.DoEvents();
			try
			{
				listView_adOnline.BeginUpdate();
				int onlineCount = 0;
				// onlineUserLock guards the walk over m_winQUsers and is also taken by
				// UpdateOnlineUserDisplay.
				lock(onlineUserLock)
				{
					for (i=0; i<m_winQ.m_winQUsers.Count; i++ )
					{
						user = (WinQUser)m_winQ.m_winQUsers[i];
						// Any state other than offline or logging-in counts as online. Online
						// users missing from the list are added from the address book with four
						// columns; users absent from the address book are counted but not shown.
						// Other users are removed if present, so repeated refreshes keep the list
						// in step without clearing it.
						if (user.State!="离线" && user.State!="登录中..")
						{
							onlineCount++;
							//如果不存在则添加
							if (CommonTools.ListViewFindItemExact(listView_adOnline, user.Name)==null)
							{
								ns = g_addressXmlDoc.SelectNodes("/NAMES/DEPT/P[N="+XPathLiteral(user.Name)+"]");
								if(ns.Count>0)
								{
									item = new ListViewItem(ns[0].ChildNodes[0].InnerText);
									item.SubItems.Add(ns[0].ChildNodes[1].InnerText);
									item.SubItems.Add(ns[0].ChildNodes[2].InnerText);
									item.SubItems.Add(ns[0].ChildNodes[3].InnerText);
									listView_adOnline.Items.Add(item);
								}
							}					
						}
						else
						{
							//如果存在则删除								
							item = CommonTools.ListViewFindItemExact(listView_adOnline, user.Name);
							if(item!=null)item.Remove();
						}

					}
				}
				this.tabPage_online.Text = Properties.Resources.TABLABEL_ONLINE_USER+"("+onlineCount.ToString()+")";
				listView_adOnline.EndUpdate();
				// Colors are applied after EndUpdate by asking m_winQ for the state of each listed
				// user.
				UpdateOnlineUserDisplay(this.listView_adOnline);
				this.label_update_onlineuser.Text = "";
			}
			catch(Exception e)
			{
				// On error the list's update mode is closed and the message is shown in the status
				// label.
				string msg = e.Message;			
				listView_adOnline.EndUpdate();
				this.label_update_onlineuser.Text = msg;
			}
			
		}

		/// <summary>
		/// 更新在线用户列表
		/// </summary>
		/// <param name="lv"></param>
		private void UpdateOnlineUserDisplay(ListView lv)
		{
			int nlen = lv.Items.Count;
			string sState="";

			// Does nothing without the WinQ function or object. Each item's text is the user name
			// passed to GetUserState.
			if(g_functions.IndexOf("WinQ")==-1 || m_winQ==null)return;

			lock(onlineUserLock)
			{
				try
				{
					for(int i=0; i<nlen; i++)
					{
						sState = m_winQ.GetUserState(lv.Items[i].Text);
						// Offline gives black with no icon; away gives blue with image 2; every
						// other state gives blue with no icon. goTalk later tests this blue color
						// before it allows a chat.
						switch(sState)
						{
							case "离线":
							{
								lv.Items[i].ForeColor = Color.Black;
								lv.Items[i].ImageIndex = -1;
								break;
							}
							case "离开":  
							{
								lv.Items[i].ForeColor = Color.Blue;
								lv.Items[i].ImageIndex = 2;
								break;
							}
							default:
							{
								lv.Items[i].ForeColor = Color.Blue;
								lv.Items[i].ImageIndex = -1;
								break;
							}
						}

					}
				}
				catch(Exception e)
				{
					// Any error stops coloring for the remaining items and is ignored.
					string msg = e.Message;
				}
			}
		}

	
		#endregion


		/// <summary>
		/// 初始化设置文件
		/// </summary>
		public static void InitWinQSetting()
		{			
			// Writes a default WinQ.xml in GB2312 only when the file is missing or empty, so
			// existing settings are never overwritten; the XML declaration names the same
			// encoding.
			string sPath = mainPath+"\\WinQ.xml";
			StreamWriter sw=null;
			try
			{
				FileInfo f=new FileInfo(sPath);
				if(!File.Exists(sPath) || f.Length==0)
				{
					sw = new StreamWriter(sPath,false,System.Text.Encoding.GetEncoding("GB2312"));
					sw.WriteLine("<?xml version=\"1.0\" encoding=\"gb2312\"?>");
					sw.WriteLine("<WinQ>"); 
					sw.WriteLine("<SendMsgKey>CtrlAndEnterKey</SendMsgKey>");
					sw.WriteLine("<QuickReply></QuickReply>");
					sw.WriteLine("</WinQ>");   
					sw.Close();
				}		
			}
			catch(Exception e)
			{
				string msg = e.Message;
			}
		}

		#region 通讯录交谈事件
		/// <summary>
		/// 在线通讯录双击
		/// </summary>
		private void listView_ad_ItemActivate(object sender, System.EventArgs e)
		{
			goTalk((ListView)sender);
		}

		/// <summary>
		/// 在线临时地址本
		/// </summary>
		private void listView_adOnline_ItemActivate(object sender, System.EventArgs e)
		{
			goTalk((ListView)sender);
		}

		private void listView_adRecent_ItemActivate(object sender, System.EventArgs e)
		{
			goTalk((ListView)sender);
		}

		/// <summary>
		/// Shared by all three address lists. Only items colored blue, meaning users
		/// UpdateOnlineUserDisplay saw as not offline, open a chat, and selecting oneself is
		/// refused. The contact is first passed to WinQ_OnRecentContactChange, then the chat form
		/// opens.
		/// </summary>
		private void goTalk(ListView lv)
		{
			if(lv.SelectedItems[0].ForeColor==Color.Blue)
			{
				if (lv.SelectedItems[0].Text==g_userName2)
				{
					CommonTools.msgbox("不能和自己交谈", "", "info");
					return;
				}
				string sPerson = lv.SelectedItems[0].Text;
				RecentContactChangeEventArgs arg = new RecentContactChangeEventArgs(lv.SelectedItems[0].Text);
				this.WinQ_OnRecentContactChange(null, arg);	
				m_winQ.OpenChatForm("", sPerson, "");
			}
		}

		#endregion

		private void button1_Click(object sender, System.EventArgs e)
		{
			SelectPersonForm2 Dlg = new SelectPersonForm2();
			Dlg.selectedPersons = this.textBox_relatePerson.Text;
			if (Dlg.ShowDialog()==DialogResult.OK)
			{
				int count= Dlg.listBox1.Items.Count;
				string sPersons="";
				// Selected names are joined with commas and the trailing comma is trimmed, so A
				// and B give "A,B". An empty selection leaves the text box unchanged.
				for(int i=0; i<count; i++) sPersons = sPersons + Dlg.listBox1.Items[i].ToString()+",";
				if(sPersons!="") this.textBox_relatePerson.Text = sPersons.Substring(0, sPersons.Length-1);
			}
		}



		private void notifyIcon1_Click(object sender, System.EventArgs e)
		{
			// A left click toggles visibility; showing the form also restores a minimized window
			// and brings it forward.
			if(((MouseEventArgs)e).Button==MouseButtons.Left)
			{ 
				this.notifyIcon1.Visible = true;
				if(this.Visible)
				{
					this.Hide(); 
				}
				else
				{ 
					this.Show();
					if(this.WindowState== FormWindowState.Minimized)this.WindowState= FormWindowState.Normal; 
					this.Activate();
				}
			}

		}

		/// <summary>
		/// 查看与某人的会话记录
		/// </summary>
		private void ViewMessageLogMenu_Click(object sender, System.EventArgs e)
		{
			ListView lv = (ListView)this.contextMenu_person.SourceControl;
			if (lv.SelectedItems.Count<=0) return;

			// The file pattern prefilters by name prefix, then IsMessageLogOf narrows the matches
			// to that person.
			string[] logFiles = Directory.GetFiles(mainPath+"\\msglog", lv.SelectedItems[0].Text+"*.rtf");
			logFiles = Array.FindAll(logFiles, f => CommonTools.IsMessageLogOf(f, lv.SelectedItems[0].Text));

			if (logFiles.Length==0)
			{
				CommonTools.msgbox("没有相关的消息记录。", "提示", "");
				return;
			}

			int i;
			string f="";
			ListViewItem li;
			MessageLogForm frm = new MessageLogForm();
			for(i=0;i<logFiles.Length;i++)
			{
				// Only the file name after the last slash or backslash is listed.
				int j = logFiles[i].LastIndexOfAny(new char[] { '\\', '/' });
				if (j!=-1) f = logFiles[i].Substring(j+1); else f=logFiles[i];
				li = new ListViewItem(f);
				frm.listView1.Items.Add(li);
			}
			frm.Show();
		
		}



		private void toolStripButton1_Click(object sender, System.EventArgs e)
		{
			this.menu_refresh_Click(null, null);
		}

		private void toolStripButton2_Click(object sender, System.EventArgs e)
		{
			this.Hide();
		}

		private void ToolStripMenuItem_openHome_Click(object sender, System.EventArgs e)
		{
			loginHome();
		}

		private void ToolStripMenuItem_showMainForm_Click(object sender, System.EventArgs e)
		{
			this.Show();
			if(this.WindowState== FormWindowState.Minimized)this.WindowState= FormWindowState.Normal; 
			this.Activate();
		}

		private void ToolStripMenuItem_loginWinQ_Click(object sender, System.EventArgs e)
		{
			if(g_functions.IndexOf("WinQ")!=-1 && m_winQ!=null)m_winQ.Login();
		}

		private void ic_DropDownOpening(object sender, System.EventArgs e)
		{
			try
			{
				if(g_functions.IndexOf("WinQ")!=-1 && m_winQ!=null)
				{
					this.ToolStripMenuItem_loginWinQ.Visible = true;
					// The tray login item is enabled only while the state is offline.
					if(m_winQ.UserState!="离线") this.ToolStripMenuItem_loginWinQ.Enabled = false;
					else this.ToolStripMenuItem_loginWinQ.Enabled = true;
				}
				else
				{
					this.ToolStripMenuItem_loginWinQ.Visible = false;
				}
			}
			catch
			{

			}

		}

		private void ToolStripMenuItem_setting_Click(object sender, System.EventArgs e)
		{
			menu_winQSetting_Click(null, null);
		}

		private void ToolStripMenuItem_relogin_Click(object sender, System.EventArgs e)
		{
			relogin();
		}

		private void ToolStripMenuItem_checkUpdate_Click(object sender, System.EventArgs e)
		{
			checkUpdate();
		}

		private void ToolStripMenuItem_weibo_Click(object sender, System.EventArgs e)
		{
			WeiboForm frm = new WeiboForm();
			frm.Show();
		}

		private void ToolStripMenuItem_exit_Click(object sender, System.EventArgs e)
		{
			Application.Exit();
		}

		/// <summary>
		/// 快速搜索文本框KeyDown事件
		/// </summary>
		private void toolStripTextBox1_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode== Keys.Return) handleSearchADB();
		}

		private void MenuItem_UpdateAddressBook_Click(object sender, System.EventArgs e)
		{
			if(DownloadAddressBook())
			{
				InitAddressBook();
				CommonTools.msgbox("更新成功！", "", "info");
			}

		}

		private void link_updateOnlineUser_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			RefreshOnlineUserList();
		}

		private void menuItem_SendFile_Click(object sender, System.EventArgs e)
		{
			string sPersons = "";
			int j = 0;
			ListView lv = (ListView)this.contextMenu_person.SourceControl;
			if (lv.SelectedIndices.Count<=0) return;
			// All selected people are joined with commas to form the send-to list.
			for(j=0; j<lv.SelectedIndices.Count; j++) sPersons = sPersons + lv.Items[lv.SelectedIndices[j]].Text+",";
			if(sPersons!="") sPersons = sPersons.Substring(0, sPersons.Length-1);

			if (this.openFileDialog1.ShowDialog()==DialogResult.OK)
			{
				FileTransferForm frm = new FileTransferForm();
					frm.FileNames = this.openFileDialog1.FileNames;
					frm.sendTo = sPersons;
					frm.Show();
			}
		}

		private void MenuItem_OpenFileTransferLog_Click(object sender, System.EventArgs e)
		{
			bool fFind = false;
			// An open log form is found by Name and activated instead of a second one being
			// created.
			foreach(Form frm in Application.OpenForms)
			{
				if(frm.Name=="FileTransferLogForm")
				{
					fFind = true;
					frm.Activate();
				}
			}
			if(!fFind)
			{
				FileTransferLogForm logForm = new FileTransferLogForm();
				logForm.Show();     
			}
		}

		private void treeView1_NodeMouseClick(object sender, System.Windows.Forms.TreeNodeMouseClickEventArgs e)
		{
			// A single click toggles expansion.
			if(e.Node.IsExpanded)e.Node.Collapse(); else e.Node.Expand();
		}
		private void timerTodoCountAlert_Tick(object sender, System.EventArgs e)
		{
			//判断是否存在该窗体
			IntPtr hd=IntPtr.Zero;
			// Walks the top-level windows with the reminder caption; finding one means an alert is
			// already shown, so no new one is made.
			do
			{
				hd=FindWindowEx(IntPtr.Zero,hd, IntPtr.Zero, "小秘书提醒");
				if(!hd.Equals(IntPtr.Zero))
				{
					return;
				} 
			}
			while(!hd.Equals(IntPtr.Zero));
			//如果不存在
			//新建窗体

			if(listView1.Items.Count>0)
			{
				AlertFormTodo frm = new AlertFormTodo();
				frm.label1.Text = "您有" + listView1.Items.Count.ToString()+"个待办事宜尚未处理！";

				// An empty g_todoCountAlertText falls back to the default reminder text.
				frm.textBox1.Text = g_todoCountAlertText=="" ? "请尽快办理！" : g_todoCountAlertText;
				
				
				ShowWindow(frm.Handle, 4);
				Screen sr = Screen.PrimaryScreen;
				//获得显示屏幕右下角坐标
				frm.Location=new Point(sr.WorkingArea.Width-frm.Width-4, sr.WorkingArea.Height-frm.Height-4);
				frm.TopMost = true;

			}
		}

		private void GetMsgTimer_Tick(object sender, System.EventArgs e)
		{
			WebClient wc = new WebClient();
			// The session cookie in CommonTools.DomAuthSessId authenticates the poll, and the
			// current time makes each request URL different.
			wc.Headers["Cookie"] = CommonTools.DomAuthSessId;
			wc.Encoding=System.Text.Encoding.UTF8;
			string url = g_serverName+"/weboa/winq/dispatch_renvono.nsf/GetMessage?OpenAgent&Time="+DateTime.Now.ToLongTimeString();
			wc.DownloadStringAsync(new Uri(url));
			wc.DownloadStringCompleted += new DownloadStringCompletedEventHandler(GetMessageCompleted); 
			// The timer is off while a request is in flight, so only one poll runs at a time;
			// GetMessageCompleted turns it back on.
			this.GetMsgTimer.Enabled = false;
		}

		private void GetMessageCompleted(object sender, DownloadStringCompletedEventArgs e)
		{
			try
			{
				// On the expired marker, a fresh login cookie is fetched and set for the server,
				// and a new poll starts at once without waiting for the timer.
				if(e.Result.IndexOf("_%EXPIRED%_")!=-1)
				{
					CommonTools.DomAuthSessId = http.GetLoginCookie(g_serverName+"/names.nsf?Login", "UserName="+HttpUtility.UrlEncode(g_userName)+"&Password="+HttpUtility.UrlEncode(getUserPassword()));
					bool ret = CommonTools.InternetSetCookie(g_serverName, "", CommonTools.DomAuthSessId);      
					this.GetMsgTimer_Tick(null, null);
					return;
				}
				// The password or authorization markers stop polling and the refresh timer and
				// send the user to relogin.
				if(e.Result.IndexOf("_%INCORRECTPASSWORD%_")!=-1||e.Result.IndexOf("_%NOTAUTHORIZE%_")!=-1 )
				{
					this.GetMsgTimer.Enabled = false;
					this.timer1.Enabled = false;
					CommonTools.msgbox("密码不正确，或者没有权限，请重新登录小秘书", "提示", "");
					relogin();
					return;
				}
				// A result without ERROR_ goes to HandleNewMessage unless it begins with "()"; a
				// result with ERROR_ is shown raw.
				if(e.Result.IndexOf("ERROR_")==-1)
				{
					if(e.Result.Substring(0,2)!="()")HandleNewMessage(e.Result, true);
				}
				else MessageBox.Show(e.Result);
				this.GetMsgTimer.Interval = 2000;//成功后，间隔时间变成2秒
				//重新启动新的GetMessage线程
				this.GetMsgTimer.Enabled = true;
			}
			catch(Exception ex)
			{
				// Any failure is logged with its inner message and polling resumes. This includes
				// a failed request, whose Result throws when read.
				string err = "GetMessageCompleted Error:"+ex.Message;
				if(ex.InnerException!=null)err = err + "\r\n" + ex.InnerException.Message;
				CommonTools.LogDebugInfo(err);
				this.GetMsgTimer.Enabled = true;
			}

		}

		private void HandleNewMessage(string json, bool fFrom)
		{
			bool fFound = false;
			WinQMainForm frm=null;
			// The last open form named WinQMainForm is reused; if none is open, one is created and
			// shown.
			foreach(Form f in Application.OpenForms)
			{
				if(f.Name=="WinQMainForm")
				{
					frm = (WinQMainForm)f;
					fFound = true;
				}
			}

			if(!fFound)
			{
				frm = new WinQMainForm();
				frm.Show();
			}
			frm.HandleNewMessage(json, fFrom);

		}

		private void ReloadGroup()
		{

		}

		private void CreateGroupLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{

			GroupForm f = new GroupForm();
			if (f.ShowDialog()==DialogResult.OK)
			{
				this.ReloadGroup();
			}

		}

		private void tabControl2_Selected(object sender, System.Windows.Forms.TabControlEventArgs e)
		{
		}

		private void listView_group_ItemActivate(object sender, System.EventArgs e)
		{

		}

		/// <summary>
		/// Unlike HandleNewMessage, this stops at the first match and activates it, then opens the
		/// session and selects that user's tab.
		/// </summary>
		private WinQMainForm OpenChatSession(string userName, string groupId)
		{
			WinQMainForm frm=null;
			foreach(Form f in Application.OpenForms)
			{
				if(f.Name=="WinQMainForm")
				{
					frm = (WinQMainForm)f;
					break;
				}
			}
			if(frm==null)
			{
				frm = new WinQMainForm();
				frm.Show();
			}
			else frm.Activate();
			frm.OpenSession(userName, groupId);
			frm.ActivateUserTab(userName);
			return frm;
		}

		private void toolStrip1_ItemClicked(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
		{
			
			
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// 清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit dispose, while the base class is
			// always called.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

	}
}
