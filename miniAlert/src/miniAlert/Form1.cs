/*
 * Main tray window of the client. The constructor resets shared static state and picks an alert
 * auto-close default. Form1_Load sets up the schedule and list controls, downloads the address
 * book again when it is stale, and starts the periodic refresh timer. Init builds the tab set, the
 * extension menus, the saved sound, alert and recent-contact settings, and the m_winQ connection,
 * all from the static configuration fields. Events raised by m_winQ are passed to the UI thread
 * with BeginInvoke. Both Init and the recent-contact handler edit listView_adRecent under lock1.
 * jiami and jiemi convert the stored password to and from a digit string that uses seven
 * characters per byte.
 */
using System;
using System.Xml;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Security.Policy;
using System.Security.Permissions;
using System.Security.Principal;
using System.Threading;
using Microsoft.Win32;
using Newtonsoft.Json;
using GarvoTec;
using System.Web;

namespace miniAlert
{
	public partial class Form1 : System.Windows.Forms.Form
	{
		/// <summary>
		/// Shared by every instance because it is static; the constructor sets it back to null each
		/// time a form is built.
		/// </summary>
		public static AlertData []alertData;
		public XmlDocument xmlSchedule;
		/// <summary>
		/// Static HTTP helper. The constructor creates a new one, so building a second form
		/// replaces the one the first form was using.
		/// </summary>
		public static HttpTool http;
		private int iWinQLoginRetry = 0;
		/// <summary>
		/// Fallback auto-close time. The constructor uses it for the special server domain, and
		/// Init uses it when the saved value cannot be parsed.
		/// </summary>
		public int defaultCloseAlertWindowTime = 60;
		public string g_sAlertHTML = "";
		public StreamWriter g_sw = null;
		public DateTime g_currentDateTime = DateTime.Now;
		public bool g_Updating = false;
		public DateTime g_lastCheckTime = DateTime.Now;

		/// <summary>
		/// Account of the running process, captured once in the constructor.
		/// </summary>
		public WindowsIdentity id;

		private System.ComponentModel.IContainer components = null;
		public System.Windows.Forms.Timer timer1;
		private ContextMenuStrip contextMenuStrip1;
		private ToolStripMenuItem menu_showMainForm;
		private ToolStripMenuItem menu_exit;
		private ToolStripMenuItem menu_openSetting;
		private ToolStripSeparator toolStripSeparator1;
		private ImageList imageList1;
		private ToolStripMenuItem menu_about;
		private ToolStripMenuItem menu_refresh;
		private ToolStripSeparator toolStripSeparator2;
		private ToolStripSeparator toolStripSeparator3;
		private StatusStrip statusStrip1;
		private ToolStripStatusLabel toolStripStatusLabel1;
		private System.Windows.Forms.Timer timer_alert;
		private ContextMenuStrip contextMenu_richeng;
		private ToolStripMenuItem menu_setAppointmentDone;
		private ToolStripMenuItem menu_deleteAppointment;
		private ToolStripSeparator toolStripSeparator5;
		private ToolStripMenuItem menuabout2;
		private ToolStripMenuItem menu_copyText;
		private ToolStripMenuItem menu_createMemo;
		private ContextMenuStrip contextMenu_person;
		private ToolStripMenuItem menu_sendMailToPerson;
		private ToolStripMenuItem menu_viewPersonDetail;
		private ToolStripSeparator toolStripSeparator6;
		private ToolStripMenuItem menu_about3;
		private ContextMenuStrip contextMenu_reply;
		private ToolStripMenuItem menu_replyExtraIdea;
		private ToolStripMenuItem menu_replyMail;
		private ToolStripSeparator toolStripSeparator7;
		private ToolStripMenuItem menu_about4;
		private OpenFileDialog openFileDialog1;
		private ToolStripMenuItem menu_toMail;
		private ContextMenuStrip contextMenu_CreateNewDoc;
		private ToolStripMenuItem menu_createNewMail;
		private ToolStripSeparator toolStripSeparator8;
		private ToolStripMenuItem menu_about5;
		private ToolStripMenuItem menu_deleteMailDoc;
		private ToolStripMenuItem menu_copyPersonData;
		private ToolStripMenuItem menu_openSavedMail;
		private ToolStripMenuItem menu_replyTopic;
		private ToolStripMenuItem menu_checkUpdate;
		private System.Windows.Forms.Timer timer_autoUpdate;
		private ToolStripMenuItem menu_replyDianping;
		public NotifyIcon notifyIcon1;
		private ToolStripMenuItem menu_createNewCommand;
		private ContextMenuStrip CreateNewCommandMenu;
		private TabPage tabPage_netdisk;
		private Button button_cancelUpload;
		private Label label_dragfile;
		private PictureBox pictureBox1;
		private Label label_uploadStatus;
		private Panel panel_uploadFile;
		private LinkLabel linkLabel1;
		private Button button_uploadFileSearch;
		private TextBox textBox_uploadFileSearch;
		private Label label10;
		private Button button_setCategory;
		private Button button_refreshMyFile;
		private Label label9;
		private RadioButton radio_promptForTitle;
		private RadioButton radio_autoTitle;
		private ComboBox comboBox_uploadFileType;
		private Label label7;
		private Button button_uploadFile;
		private WebBrowser webBrowser1;
		private ProgressBar progress_uploadFile;
		private TabPage tabPage_addbook;
		private TreeView treeView1;
		private TabPage tabPage_schedule;
		private Panel panel1;
		private LinkLabel linkLabel_repeatSetting;
		private Label label11;
		private RadioButton radio_typeElse;
		private RadioButton radio_typeTodo;
		private RadioButton radio_typeMemo;
		private RadioButton radio_typeMeeting;
		private CheckBox checkBox_needAlert;
		private CheckBox checkBox_alertPopup;
		private CheckBox checkBox_alertSMS;
		private ComboBox comboBox_preAlertType;
		private NumericUpDown numericUpDown_preAlertTime;
		private Label label8;
		private CheckBox checkBox_needStartTime;
		private DateTimePicker EndTime;
		private DateTimePicker StartTime;
		private Button button_ok;
		private Label label5;
		private Label label4;
		private TextBox textBox_calendarType2;
		private TextBox textBox_relatePerson;
		private Label label6;
		private Label label3;
		private CheckBox checkBox_moreOption;
		private TextBox textBox_appointmentTitle;
		private Label label2;
		private MonthCalendar monthCalendar1;
		private Label label_scheduleTip;
		private TabPage tabPage_mail;
		private ListView listView2;
		private ColumnHeader columnHeader6;
		private ColumnHeader columnHeader9;
		private ColumnHeader columnHeader8;
		private ColumnHeader columnHeader10;
		private TabPage tabPage_todo;
		private ListView listView1;
		private ColumnHeader columnHeader1;
		private ColumnHeader columnHeader2;
		private ColumnHeader columnHeader7;
		private ColumnHeader columnHeader12;
		private ColumnHeader columnHeader3;
		private ColumnHeader columnHeader4;
		private ColumnHeader columnHeader5;
		private TabPage tabPage_tongzhi;
		private ListView listView_tongzhi;
		private ColumnHeader head_tongzhi_time;
		private ColumnHeader head_type;
		private ColumnHeader head_tongzhi_title;
		private TabControl tabControl1;
		private ToolStripMenuItem menu_im;
		private ToolStripSeparator toolStripSeparator9;
		private ToolStripMenuItem menu_loginWinQ;
		private System.Windows.Forms.Timer Timer_AutoLoginWinQ;
		private ToolStripMenuItem menu_winQSetting;
		private ToolStripSeparator toolStripSeparator4;
		private ContextMenuStrip CreateNewCommandMenu2;
		private Label label_noconnect;
		private ImageList imageList2;
		private Button button1;
		private ListView listView_richeng;
		private ColumnHeader ch_text;
		private ToolStripMenuItem ViewMessageLogMenu;
		private ToolStrip toolStrip1;
		private ToolStripButton toolStripButton1;
		private ToolStripSeparator toolStripSeparator10;
		private ToolStripButton toolStripButton2;
		private ToolStripDropDownButton createNew;
		private ToolStripDropDownButton ic;
		private ToolStripLabel toolStripLabel1;
		private ToolStripTextBox toolStripTextBox1;
		private ToolStripMenuItem menu_login;
		private ToolStripMenuItem ToolStripMenuItem_openHome;
		private ToolStripSeparator toolStripSeparator12;
		private ToolStripMenuItem ToolStripMenuItem_loginWinQ;
		private ToolStripMenuItem ToolStripMenuItem_setting;
		private ToolStripSeparator toolStripSeparator13;
		private ToolStripMenuItem ToolStripMenuItem_relogin;
		private ToolStripMenuItem ToolStripMenuItem_checkUpdate;
		private ToolStripSeparator toolStripSeparator14;
		private ToolStripLabel winQLabel;
		private ToolStripMenuItem ToolStripMenuItem_exit;
		private ToolStripLabel label_WinQStatus;
		private ToolStripLabel toolStripLabel3;
		private SplitContainer splitContainer1;
		private ToolStripMenuItem MenuItem_UpdateAddressBook;
		private ToolStripMenuItem ToolStripMenuItem_weibo;
		private ToolStripSeparator toolStripSeparator15;
		private ToolStripMenuItem menuItem_SendFile;
		private ToolStripMenuItem MenuItem_OpenFileTransferLog;
		private System.Windows.Forms.Timer timerTodoCountAlert;
		private System.Windows.Forms.Timer GetMsgTimer;
		private TabControl tabControl2;
		private TabPage tabPage_ad;
		public ListView listView_ad;
		private ColumnHeader columnHeader11;
		private ColumnHeader columnHeader13;
		private ColumnHeader columnHeader24;
		private ColumnHeader columnHeader14;
		private ColumnHeader columnHeader15;
		private TabPage tabPage_online;
		private Label label_update_onlineuser;
		private LinkLabel link_updateOnlineUser;
		public ListView listView_adOnline;
		private ColumnHeader columnHeader16;
		private ColumnHeader columnHeader17;
		private ColumnHeader columnHeader18;
		private ColumnHeader columnHeader19;
		private TabPage tabPage_recent;
		public ListView listView_adRecent;
		private ColumnHeader columnHeader20;
		private ColumnHeader columnHeader21;
		private ColumnHeader columnHeader22;
		private ColumnHeader columnHeader23;

		/// <summary>
		/// Clears the static m_winQ and the instance schedule state before InitializeComponent
		/// builds the controls. The auto-close default depends on g_serverName, so that field
		/// should be set before the form is constructed. With the empty default, IndexOf returns -1
		/// and the time becomes -1, the same value Init stores when the setting is switched off.
		/// </summary>
		public Form1()
		{
			m_winQ = null;
            alertData = null;
            xmlSchedule = null;
			ScheduleInitialized = false;
			http = new HttpTool();
			id = WindowsIdentity.GetCurrent();
			if (g_serverName.ToLower().IndexOf("lannotec.com") != -1)
				g_autoCloseAlertWindowTime = defaultCloseAlertWindowTime;
			else
				g_autoCloseAlertWindowTime = -1;
			InitializeComponent();
		}
		/// <summary>
		/// May be raised off the UI thread, so the new state is passed to HandleWinQStateChange
		/// through BeginInvoke. Any exception from BeginInvoke, for example while the form has no
		/// window handle, is swallowed.
		/// </summary>
		private void WinQ_StateChange(object sender, WinQEventArgs e)
		{
			try
			{
				this.BeginInvoke(new MyWinQStateChangeDelegate(HandleWinQStateChange),
					new object[]{e.UserState});
			}
			catch (Exception ex)
			{
				string m = ex.Message;
			}
		}
		/// <summary>
		/// Queues two separate UI-thread refreshes, one for the address list and one for the recent
		/// list. listView_adOnline is not touched here. Unlike the state handler, this one has no
		/// try block around BeginInvoke.
		/// </summary>
		private void WinQ_OnlineUserChange(object sender, WinQEventArgs e)
		{
			this.BeginInvoke(
				new UpdateOnlineUserDisplayDelegate(UpdateOnlineUserDisplay),
				new object[]{listView_ad});
			this.BeginInvoke(
				new UpdateOnlineUserDisplayDelegate(UpdateOnlineUserDisplay),
				new object[]{listView_adRecent});
		}
		/// <summary>
		/// Runs once the form loads. It sets default control values, prepares the per-user and
		/// address-book folders, re-downloads the address book when needed, and turns on the
		/// refresh timer last, so the first tick comes after the address book is initialized.
		/// </summary>
		private void Form1_Load(object sender, System.EventArgs e)
		{
            if (g_todoCountAlertInterval > 0)
            {
                this.timerTodoCountAlert.Enabled = true;
                this.timerTodoCountAlert.Interval = g_todoCountAlertInterval * 60 * 1000;
            }
            Win7StyleHelper.ApplyTreeViewThemeStyles(treeView1);
            // The homepage login runs only when the option is on, the user is not one of the
            // listed administrative accounts, and the server is neither the loopback address nor
            // the special domain.
            if (g_openHomepage && g_userName != "renvono" && g_userName != "admin" && g_userName != "oaadmin" && g_userName != "admindc" && g_serverName.IndexOf("127.0.0.1") == -1 && g_serverName.ToLower().IndexOf("lannotec.com") == -1)
                loginHome();

			// Delegate kept so that progress updates can be routed to UpdateProgressBar.
			pUpdateProgressBar=new UpdateProgressBarDelegate(
				this.UpdateProgressBar);
			DateTime baseDate=DateTime.Now;
			// The new-appointment window defaults to today from 08:00 to 18:00.
			StartTime.Value = new DateTime(baseDate.Year,baseDate.Month,baseDate.Day,8,0,0);
			EndTime.Value = new DateTime(baseDate.Year,baseDate.Month,baseDate.Day,18,0,0);
			numericUpDown_preAlertTime.Value = 5;
			comboBox_preAlertType.SelectedIndex = 0;
			label_uploadStatus.Text="";

			// The alert-detail controls start disabled and the needs-start-time box starts
			// checked.
			numericUpDown_preAlertTime.Enabled = false;
			comboBox_preAlertType.Enabled = false;
			checkBox_alertSMS.Enabled = false;
			checkBox_alertPopup.Enabled = false;
			checkBox_needStartTime.Checked=true;

			this.listView1.Columns[0].Width = 98;
			this.listView1.Columns[2].Width = 68;
			this.listView1.Columns[3].Width = 68;
			this.listView1.Columns[4].Width = 270;
										
			this.listView2.Columns[0].Width = 126;
			this.listView2.Columns[1].Width = 92;
			this.listView2.Columns[2].Width = 468;

           
			this.listView_tongzhi.Columns[1].Width = 78;
			this.listView_tongzhi.Columns[2].Width = 500;

			g_iCounter = 0;
			notifyIcon1.Visible = true;

			g_fAutoLogin = true;

			// Per-user folder under the main path. CreateDirectory also creates any missing parent
			// folders, so FileRecv exists after this call.
			CommonTools.MainPathPersonal  = CommonTools.MainPath + @"\" + g_userName2;
			Directory.CreateDirectory(CommonTools.MainPathPersonal + @"\FileRecv");

			//首先根据原则判断是否要下次通讯录
            mainPath = CommonTools.MainPath;
            Directory.CreateDirectory(mainPath + @"\AddressBook");
            if (!File.Exists(mainPath + @"\AddressBook\通讯录.xml"))
                DownloadAddressBook();
            else
            {
                FileInfo fi = new FileInfo(mainPath + @"\AddressBook\通讯录.xml");
                // TimeSpan.Days counts whole days only. With the default of 7, a file written 6
                // days and 23 hours ago gives 6 and is kept; at 7 full days it is downloaded
                // again.
                if ((DateTime.Now - fi.LastWriteTime).Days >= g_downloadAddressBookDays)
                    DownloadAddressBook();
            }

    		listView_adOnline.Items.Clear();
			listView_adRecent.Items.Clear();
            InitAddressBook();

            // g_refreshInterval is in minutes. The default of 150 gives 9000000 ms between calls
            // to timer1_Tick.
            timer1.Interval = g_refreshInterval * 60 * 1000;
            timer1.Enabled = true;
            SetTitle();
		}
		/// <summary>
		/// Assigned only in Form1_Load here; until then it is empty, so Init's WinQ.xml path
		/// depends on Form1_Load having run.
		/// </summary>
		public static string mainPath="";
		/// <summary>
		/// Rebuilds feature-dependent UI from the static settings. Tabs are removed or re-added,
		/// and extension menu items are removed before being added again, so repeated calls do not
		/// create duplicates. It then reads WinQ.xml and, when g_functions enables it, creates and
		/// logs in the m_winQ client.
		/// </summary>
		private void Init()
		{
			// Week numbers are hidden on Windows versions whose major number is below 6.
			if (Environment.OSVersion.Version.Major < 6)
				monthCalendar1.ShowWeekNumbers = false;
			if (g_serverName.ToLower().IndexOf("lannotec.com") != -1)
			{
				notifyIcon1.Icon = Properties.Resources.quasano;
				this.Icon = Properties.Resources.quasano;

			}
			else
			{
				notifyIcon1.Icon = Properties.Resources.ico274;
				this.Icon = Properties.Resources.ico274;
			}
			// Holds a menu's item count so the removal loops below can walk backwards.
			int j;
			try
			{
				if (g_functions.IndexOf("netdisk") == -1)
					tabControl1.TabPages.Remove(tabPage_netdisk);
				else
				{
					if (!tabControl1.TabPages.Contains(tabPage_netdisk))
						tabControl1.TabPages.Insert(0,tabPage_netdisk);
				}

				if (g_functions.IndexOf("ad") == -1)
				{
					tabControl1.TabPages.Remove(tabPage_addbook);
					toolStripLabel3.Visible = false;
					toolStripTextBox1.Visible = false;
 
				}
				else
				{
					if (!tabControl1.TabPages.Contains(tabPage_addbook))
					{
						tabControl1.TabPages.Insert(0,tabPage_addbook);
						toolStripLabel3.Visible = true;
						toolStripTextBox1.Visible = true;
					}
				}

				if (g_functions.IndexOf("schedule") == -1)
					tabControl1.TabPages.Remove(tabPage_schedule);
				else
				{
					if (!tabControl1.TabPages.Contains(tabPage_schedule))
						tabControl1.TabPages.Insert(0,tabPage_schedule);
				}

				if (g_functions.IndexOf("mail") == -1)
					tabControl1.TabPages.Remove(tabPage_mail);
				else
				{
					if (!tabControl1.TabPages.Contains(tabPage_mail))
						tabControl1.TabPages.Add(tabPage_mail);
				}
         
				if (g_functions.IndexOf("todo") == -1)
					tabControl1.TabPages.Remove(tabPage_todo);
				else
				{
					if (!tabControl1.TabPages.Contains(tabPage_todo))
						tabControl1.TabPages.Add(tabPage_todo);
				}

				if (g_functions.IndexOf("tongzhi") == -1)
					tabControl1.TabPages.Remove(tabPage_tongzhi);
				else
				{
					if (!tabControl1.TabPages.Contains(tabPage_tongzhi))
						tabControl1.TabPages.Insert(0,tabPage_tongzhi);
				}
			}
			catch (Exception e)
			{
				string m = e.Message;
			}

			InitWinQSetting();
			GetNewCommand();

			j = contextMenuStrip1.Items.Count;
			// Removal runs backwards so that RemoveAt does not shift items the loop has not
			// reached yet.
			for (int i = j - 1; i >= 0; i--)
			{
				if (contextMenuStrip1.Items[i].Name == "ExtendMenu")
				{
					contextMenuStrip1.Items.RemoveAt(i);
				}
			}
			// g_extendMenu holds entries separated by '§', each in the form name|url. Entries
			// missing either part are skipped. Every entry is inserted at index 1, so the input A,
			// B shows as B above A.
			string[] itemAndUrl = g_extendMenu.Split('§');
			string itemName = "";
			string itemUrl = "";
			for (int i = 0; i < itemAndUrl.Length; i++)
			{
				itemName = CommonTools.Left(itemAndUrl[i], "|");
				itemUrl = CommonTools.Right(itemAndUrl[i], "|");
				if (itemName != "" && itemUrl != "")
				{
                    ToolStripMenuItem extendMenuItem = new ToolStripMenuItem(itemName, null, handleOpenUrlCommand);
                    extendMenuItem.Tag = itemUrl;
                    extendMenuItem.Name = "ExtendMenu";
                    contextMenuStrip1.Items.Insert(1, extendMenuItem);
				}
			}

            // Same rebuild for the toolbar dropdown, using the same parsed entries.
            j = ic.DropDownItems.Count;
            for (int i = j - 1; i >= 0; i--)
            {
                if (ic.DropDownItems[i].Name == "ExtendMenu")
                {
                    ic.DropDownItems.RemoveAt(i);
                }
            }
            for (int i = 0; i < itemAndUrl.Length; i++)
            {
                itemName = CommonTools.Left(itemAndUrl[i], "|");
                itemUrl = CommonTools.Right(itemAndUrl[i], "|");
                if (itemName != "" && itemUrl != "")
                {
                    ToolStripMenuItem extendMenuItem = new ToolStripMenuItem(itemName, null, handleOpenUrlCommand);
                    extendMenuItem.Tag = itemUrl;
                    extendMenuItem.Name = "ExtendMenu";
                    ic.DropDownItems.Insert(1, extendMenuItem);
                }
            }
			string sFile = mainPath + @"\WinQ.xml";
			if (File.Exists(sFile))
			{
				System.Xml.XmlDocument xmlWinQSetting=null;
				System.Xml.XmlNode xmlnode;
				
				try
				{
					xmlWinQSetting = new System.Xml.XmlDocument();
					xmlWinQSetting.Load(sFile);
					xmlnode = xmlWinQSetting.SelectSingleNode("/WinQ/Sound1");
					if(xmlnode!=null)
					{
						// A node's first attribute acts as an on/off flag. When it is "1" the node
						// text is used; otherwise the sound is cleared.
						if(xmlnode.Attributes[0].InnerText=="1")
							g_sound1 = xmlnode.InnerText;
						else
							g_sound1 = "";
					}
					xmlnode = xmlWinQSetting.SelectSingleNode("/WinQ/Sound2");
					if(xmlnode!=null)
					{
						if(xmlnode.Attributes[0].InnerText=="1")
							g_sound2 = xmlnode.InnerText;
						else
							g_sound2 = "";
					}
					xmlnode = xmlWinQSetting.SelectSingleNode("/WinQ/AutoCloseAlertWindowTime");
					if(xmlnode!=null)
					{
						try
						{
							if(xmlnode.Attributes[0].InnerText=="1")
							{
								// Saved values below 5 are read as minutes and converted to
								// seconds, so "3" becomes 180 while "30" stays 30. A disabled flag
								// stores -1, and a parse failure falls back to 60.
								g_autoCloseAlertWindowTime = int.Parse(xmlnode.InnerText);
								if (g_autoCloseAlertWindowTime < 5)
									g_autoCloseAlertWindowTime = 60 * g_autoCloseAlertWindowTime;
							}
							else 
								g_autoCloseAlertWindowTime = -1;
						}
						catch (Exception ex)
						{
							string m = ex.Message;
							g_autoCloseAlertWindowTime = defaultCloseAlertWindowTime;
						}
					}

					// The recent list is stored per server, keyed by the lower-cased server name,
					// as comma-separated entries. Each entry is looked up in the address book and
					// kept only if the lookup returns exactly four '|'-separated fields.
					xmlnode = xmlWinQSetting.SelectSingleNode("/WinQ/RecentContact[@server='" + g_serverName.ToLower() + "']");
					if (xmlnode != null)
					{
						if (xmlnode.InnerText != "")
						{
							ListViewItem item;
							// lock1 is the same lock WinQ_OnRecentContactChange takes before it
							// edits listView_adRecent.
							lock (lock1)
							{
                                string[] sRecents = xmlnode.InnerText.Split(',');
                                for (int i = 0; i < sRecents.Length; i++)
                                {
                                    string[] info = GetPersonInfoFromAddressBook(sRecents[i]).Split('|');
                                    if (info.Length == 4)
                                    {
                                        item = new ListViewItem(info[0]);
                                        item.SubItems.Add(info[1]);
                                        item.SubItems.Add(info[2]);
                                        item.SubItems.Add(info[3]);
                                        listView_adRecent.Items.Add(item);
                                    }
                                }
							}
						}
					}
				}
				catch (Exception ex)
				{
					string m = ex.Message;
				}
			}

			if (g_functions.IndexOf("WinQ") != -1)
			{
				// An empty WinQ server setting falls back to the main server name.
				if(g_winQServer == null || g_winQServer == "")
					g_winQServer = g_serverName;
				label_WinQStatus.Visible = true;
				winQLabel.Visible = true;

				// The handlers are subscribed before Login, and GetMsgTimer starts only on this
				// branch.
				m_winQ = new WinQ(this,g_userName2,g_winQServer,g_winqPort);
				m_winQ.WinQStateChange+=new EventHandler<WinQEventArgs>(WinQ_StateChange);
				m_winQ.WinQOnlineUserChange+=new EventHandler<WinQEventArgs>(WinQ_OnlineUserChange);
				m_winQ.RecentContactChange+=new EventHandler<RecentContactChangeEventArgs>(WinQ_OnRecentContactChange);
				m_winQ.Login();
				GetMsgTimer.Enabled = true;
			}
			else
				m_winQ = null;

			label_WinQStatus.Visible = false;
			winQLabel.Visible = false;
		}

		/// <summary>
		/// Moves a contact to the top of the recent list. A contact already in the list is removed
		/// and then re-inserted at the top. A new contact first trims the list: with 23 items the
		/// loop removes item 20 three times, leaving 20, and then the new entry is inserted above
		/// them. Contacts the address book does not know, which return "", are ignored.
		/// </summary>
		private void WinQ_OnRecentContactChange(object sender,RecentContactChangeEventArgs e)
		{
			lock(lock1)
			{
				string info = GetPersonInfoFromAddressBook(e.NewPerson);
				if (info != "")
				{
					ListViewItem li = CommonTools.ListViewFindItemExact(listView_adRecent,e.NewPerson);
					if (li!=null) //找到有重复项
					{
						li.Remove();
					}
					else
					{
						int max = 20;
					    if(listView_adRecent.Items.Count > max)
						{
							for (int i = listView_adRecent.Items.Count ; i > max ; i --)
								listView_adRecent.Items[max].Remove();
						}
					}
					string[] str = info.Split('|');
					if (str.Length == 4)
					{
						ListViewItem item = new ListViewItem(str[0]);
						item.SubItems.Add(str[1]);
						item.SubItems.Add(str[2]);
						item.SubItems.Add(str[3]);
						listView_adRecent.Items.Insert(0,item);
					
					}
				}
			}
		}
 
		/// <summary>
		/// The menu item's Tag is used as the URL and its Text as the flow name. Dispose is called
		/// explicitly because a form shown with ShowDialog is not disposed when it closes.
		/// </summary>
		private void menu_handleCreateNewDoc(object sender, System.EventArgs e)
		{
			PeihedanForm f = new PeihedanForm();
			f.g_sUrl = ((ToolStripMenuItem)sender).Tag.ToString();
			f.g_sFlowName = ((ToolStripMenuItem)sender).Text;
			f.ShowDialog();
			f.Dispose();
		}

		/// <summary>
		/// Rewrites the FlowName parameter nested inside the URL-encoded Tag, then opens the result
		/// under a server prefix. The parameter value lies between "FlowName%3D" (11 characters)
		/// and the next "%26", and holds decimal character codes, each preceded by "%24". For
		/// example "%2465%2466" splits into "", "65" and "66", which gives "AB". That text is
		/// URL-encoded and put back in place of the codes.
		/// </summary>
		private void handleCreateNewCommand(object sender, System.EventArgs e)
		{
 
			int flowNameStart; int flowNameEnd;
			string sFlowNameString = "";
			string url = ((ToolStripMenuItem)sender).Tag.ToString();
			flowNameStart = url.IndexOf("FlowName%3D");
 
			// The marker must appear after index 0 and must be followed by "%26"; otherwise the
			// URL is used unchanged. A segment that is not a number makes int.Parse throw out of
			// this handler.
			if (flowNameStart > 0)
			{
				flowNameEnd = url.IndexOf("%26",flowNameStart+1);
				if (flowNameEnd > 0)
				{
					sFlowNameString = url.Substring(flowNameStart+11,flowNameEnd-(flowNameStart+11));
					string[] charCodes= sFlowNameString.Split(new string[] {"%24"},StringSplitOptions.None);
					sFlowNameString="";
					for(int i=0;i<charCodes.Length;i++)
					{
						if(charCodes[i]!="")
							sFlowNameString += ((char)int.Parse(charCodes[i])).ToString();
					}
 
					if(sFlowNameString!="")
					{
						if (g_adAuthendicated)
							sFlowNameString = HttpUtility.UrlEncode(sFlowNameString);
						else
							sFlowNameString = HttpUtility.UrlEncode(sFlowNameString);
						url = (url.Substring(0,flowNameStart) + "FlowName%3D" + sFlowNameString + url.Substring(flowNameEnd));
					}
				}
			}

			string urlPrefix = "";
			// The exact tag "memo", in any letter case, is opened on the mail server. Every other
			// tag is opened on the main server.
			if (url.ToLower() == "memo")
				urlPrefix = g_mailServerName;
			else
				urlPrefix = g_serverName;
			openUrl3(urlPrefix + url);
		}
		/// <summary>
		/// Tags that begin with '/' are treated as paths on the main server and go through
		/// openUrl3. Any other tag goes to openUrl as it is. Init only creates these items with a
		/// non-empty URL, so url[0] has a character to read.
		/// </summary>
		private void handleOpenUrlCommand(object sender, System.EventArgs e)
		{
			string url = ((ToolStripMenuItem)sender).Tag.ToString();
			if (url[0] == '/')
			{
				openUrl3(g_serverName + url);
			}
			else
				openUrl(url);
        }
        public int g_iCounter;
		public bool ScheduleInitialized;
		public XmlDocument g_addressXmlDoc;

		/// <summary>
		/// Process-wide settings shared through static fields. Other code reads them directly, so
		/// changing a value affects every form.
		/// </summary>
		public static string	g_userName ="";
		public static string	g_userName2 ="";
		public static string	g_userDepartment = "";
		public static string	g_userCurrentDepartment = "";
		public static string	g_mailFileName = "";
		public static string	g_mailBodyField = "";
		public static string	g_fileBodyField = "";
		public static string	g_configFileName = "";
    	public static string	g_serverName = "";
    	public static string	g_mailServerName = "";
        public static string    g_fileServerName = "";
		/// <summary>
		/// Stored in the digit format produced by jiami; getUserPassword decodes it.
		/// </summary>
		public static string    g_password = "";
		public static string	g_signature = "";
		public static string	g_functions = "";
		public static string	g_createList = "";
        public static string    g_companyPath = "";
        public static string    g_sound1 = "";
        public static string    g_sound2 = "";
        public static string    g_recentContact = "";
		public static string	g_activeDirectoryServer = "";
		public static string    g_extendMenu = "";
		public static string	g_winQServer = "";
		public static string	g_cookie = "";
		public static int		g_autoCloseAlertWindowTime = 60;
		public static bool		g_adAuthendicated = false;
		public static int		g_refreshInterval = 150;
		public static bool		g_fAutoLogin = false;
		/// <summary>
		/// Keeps timer1_Tick from starting a new refresh while one is still running.
		/// </summary>
		public static bool		g_fChecking = false;
		public static int		g_iMailCount = 0;
		public static int		g_iTodoCount = 0;
		public static int		g_winqPort = 0;
		public static int		g_todoCountAlertInterval = 0;
		public static string	g_todoCountAlertText = "";
		public static bool		g_openHomepage = false;
		public static int		g_downloadAddressBookDays = 7;
		public static bool		g_viewOtherCompany = false;
		public static DateTime	lastGetSessionTime = DateTime.Now;
		public static WinQ		m_winQ = null;
		public static object	onlineUserLock = new object();
		/// <summary>
		/// Guards listView_adRecent between Init and the recent-contact event handler.
		/// </summary>
		public object			lock1 = new object();
		public bool				g_hasNewFileRecv = false;
		public UpdateProgressBarDelegate pUpdateProgressBar;
		/// <summary>
		/// ProgressBar.Value throws if p is outside the bar's Minimum to Maximum range.
		/// </summary>
		public void UpdateProgressBar(int p)
		{
			this.progress_uploadFile.Value=p;
		}
		[DllImport("user32.dll")]
		private static extern bool ShowWindow(IntPtr hWnd, int nCmdShow); 
		[DllImport("coredll.dll", SetLastError=true)]
		private static extern bool SHCreateShortcut(string shortcut, string target);
		/// <summary>
		/// Declared with IntPtr for the class name so that IntPtr.Zero can be passed to match
		/// windows of any class.
		/// </summary>
		[DllImport("user32.dll")]
		public static extern IntPtr FindWindowEx(IntPtr hParent, IntPtr hChildAfter, IntPtr pClassName, string title);

		/// <summary>
		/// Returns an empty string when the stored text is not in jiami's format, for example when
		/// its length is not a multiple of 7.
		/// </summary>
		public static string getUserPassword()
		{
			return jiemi(g_password);
		}


		/// <summary>
		/// The refresh runs synchronously on the UI thread. The flag is set around the call so that
		/// a timer tick arriving during a long refresh is skipped, and the status text is cleared
		/// afterwards.
		/// </summary>
		private void timer1_Tick(object sender, System.EventArgs e)
		{
			if (!g_fChecking)
			{
				toolStripStatusLabel1.Text = "正在连接服务器...";
				g_fChecking = true;
				refresh(true);
				g_fChecking = false;
				toolStripStatusLabel1.Text = "";
			}
		}

		/// <summary>
		/// Reverses jiami. The first four-sevenths of the input are 4-digit sums and the rest are
		/// 3-digit offsets, one pair per byte. For example "0185120" has one pair: 185 - 120 gives
		/// byte 65. The bytes are decoded with the system default encoding, and the result is
		/// rejected if it does not re-encode to the same number of bytes. An empty input returns an
		/// empty string, and a non-digit character makes int.Parse throw.
		/// </summary>
		public static string jiemi(string source)
		{
			int j = 0;
			int k = 0;
			int n = 0;
			int max = 0;
			string s1="";
			string s2="";

			if (source.Length % 7 != 0)
				return "";

			max = source.Length / 7;
			s1 = source.Substring(0,max*4);
			s2 = source.Substring(max*4);
			byte[] result = new byte[max];

			while (k< s1.Length)
			{
				// k walks s1 in steps of 4 and n walks s2 in steps of 3, so each byte pairs with
				// the offset in the same position.
				result[j++] = (byte)(int.Parse(s1.Substring(k,4)) - int.Parse(s2.Substring(n,3)));
				k+=4;
				n+=3;
			}
			
			string decoded = System.Text.Encoding.Default.GetString(result,0,result.Length);
			if (System.Text.Encoding.Default.GetByteCount(decoded) != max)
				return "";
			return decoded;
		}


		/// <summary>
		/// Turns each byte of the default-encoded text into a 4-digit sum of the byte and a random
		/// offset from 0 to 999, which stays below 1255, and records the offset as 3 digits. All
		/// sums come first and all offsets follow, which is the layout jiemi expects. Because the
		/// offsets are random, the same input encodes differently on each call.
		/// </summary>
		public static string jiami(string source)
		{
			int j = 0;
			Random r = new Random();

			int n = r.Next(10);
			string source1 = "";
			string source2 = "";

			byte[] srcByte = System.Text.Encoding.Default.GetBytes(source);
			
 
			int[]b = new int[srcByte.Length];

			for (j = 0;j < srcByte.Length; j++)
			{
				n = r.Next(1000);
				b[j] = srcByte[j] + n;
				source1 += string.Format("{0:0000}",b[j]);
				source2 += string.Format("{0:000}",n);
			}
			return source1 + source2;
		}
	}
}
