using System;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Media;
using System.Drawing;
using System.Drawing.Imaging;
using System.Web;
using Microsoft.Win32;
using System.Net.Sockets;
using System.Collections.Generic;
using miniAlert.Properties;
using System.Resources;
using System.ComponentModel;

namespace miniAlert
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Builds the form's controls and layout from resources; only timer_alert starts enabled
        /// (60000 ms), timer_autoUpdate waits 3600000 ms (one hour) per tick.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.label_noconnect = new System.Windows.Forms.Label();
            this.tabControl2 = new System.Windows.Forms.TabControl();
            this.tabPage_ad = new System.Windows.Forms.TabPage();
            this.listView_ad = new System.Windows.Forms.ListView();
            this.columnHeader11 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader13 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader24 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader14 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader15 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.contextMenu_person = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menu_im = new System.Windows.Forms.ToolStripMenuItem();
            this.ViewMessageLogMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.menuItem_SendFile = new System.Windows.Forms.ToolStripMenuItem();
            this.menu_sendMailToPerson = new System.Windows.Forms.ToolStripMenuItem();
            this.menu_copyPersonData = new System.Windows.Forms.ToolStripMenuItem();
            this.menu_viewPersonDetail = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.menu_about3 = new System.Windows.Forms.ToolStripMenuItem();
            this.tabPage_online = new System.Windows.Forms.TabPage();
            this.label_update_onlineuser = new System.Windows.Forms.Label();
            this.link_updateOnlineUser = new System.Windows.Forms.LinkLabel();
            this.listView_adOnline = new System.Windows.Forms.ListView();
            this.columnHeader16 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader17 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader18 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader19 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.tabPage_recent = new System.Windows.Forms.TabPage();
            this.listView_adRecent = new System.Windows.Forms.ListView();
            this.columnHeader20 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader21 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader22 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader23 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.contextMenu_reply = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menu_replyDianping = new System.Windows.Forms.ToolStripMenuItem();
            this.menu_replyExtraIdea = new System.Windows.Forms.ToolStripMenuItem();
            this.menu_replyMail = new System.Windows.Forms.ToolStripMenuItem();
            this.menu_replyTopic = new System.Windows.Forms.ToolStripMenuItem();
            this.menu_deleteMailDoc = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.menu_about4 = new System.Windows.Forms.ToolStripMenuItem();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menu_login = new System.Windows.Forms.ToolStripMenuItem();
            this.menu_showMainForm = new System.Windows.Forms.ToolStripMenuItem();
            this.menu_refresh = new System.Windows.Forms.ToolStripMenuItem();
            this.menu_createMemo = new System.Windows.Forms.ToolStripMenuItem();
            this.menu_createNewCommand = new System.Windows.Forms.ToolStripMenuItem();
            this.CreateNewCommandMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.menu_loginWinQ = new System.Windows.Forms.ToolStripMenuItem();
            this.menu_winQSetting = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.menu_openSetting = new System.Windows.Forms.ToolStripMenuItem();
            this.menu_checkUpdate = new System.Windows.Forms.ToolStripMenuItem();
            this.menu_about = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.menu_exit = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.contextMenu_richeng = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menu_setAppointmentDone = new System.Windows.Forms.ToolStripMenuItem();
            this.menu_deleteAppointment = new System.Windows.Forms.ToolStripMenuItem();
            this.menu_copyText = new System.Windows.Forms.ToolStripMenuItem();
            this.menu_toMail = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.menuabout2 = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.timer_alert = new System.Windows.Forms.Timer(this.components);
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.contextMenu_CreateNewDoc = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menu_createNewMail = new System.Windows.Forms.ToolStripMenuItem();
            this.menu_openSavedMail = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.menu_about5 = new System.Windows.Forms.ToolStripMenuItem();
            this.timer_autoUpdate = new System.Windows.Forms.Timer(this.components);
            this.tabPage_netdisk = new System.Windows.Forms.TabPage();
            this.button_cancelUpload = new System.Windows.Forms.Button();
            this.label_dragfile = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.label_uploadStatus = new System.Windows.Forms.Label();
            this.panel_uploadFile = new System.Windows.Forms.Panel();
            this.linkLabel1 = new System.Windows.Forms.LinkLabel();
            this.button_uploadFileSearch = new System.Windows.Forms.Button();
            this.textBox_uploadFileSearch = new System.Windows.Forms.TextBox();
            this.label10 = new System.Windows.Forms.Label();
            this.button_setCategory = new System.Windows.Forms.Button();
            this.button_refreshMyFile = new System.Windows.Forms.Button();
            this.label9 = new System.Windows.Forms.Label();
            this.radio_promptForTitle = new System.Windows.Forms.RadioButton();
            this.radio_autoTitle = new System.Windows.Forms.RadioButton();
            this.comboBox_uploadFileType = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.button_uploadFile = new System.Windows.Forms.Button();
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.progress_uploadFile = new System.Windows.Forms.ProgressBar();
            this.tabPage_addbook = new System.Windows.Forms.TabPage();
            this.tabPage_schedule = new System.Windows.Forms.TabPage();
            this.listView_richeng = new System.Windows.Forms.ListView();
            this.ch_text = new System.Windows.Forms.ColumnHeader();
            this.panel1 = new System.Windows.Forms.Panel();
            this.button1 = new System.Windows.Forms.Button();
            this.linkLabel_repeatSetting = new System.Windows.Forms.LinkLabel();
            this.label11 = new System.Windows.Forms.Label();
            this.radio_typeElse = new System.Windows.Forms.RadioButton();
            this.radio_typeTodo = new System.Windows.Forms.RadioButton();
            this.radio_typeMemo = new System.Windows.Forms.RadioButton();
            this.radio_typeMeeting = new System.Windows.Forms.RadioButton();
            this.checkBox_needAlert = new System.Windows.Forms.CheckBox();
            this.checkBox_alertPopup = new System.Windows.Forms.CheckBox();
            this.checkBox_alertSMS = new System.Windows.Forms.CheckBox();
            this.comboBox_preAlertType = new System.Windows.Forms.ComboBox();
            this.numericUpDown_preAlertTime = new System.Windows.Forms.NumericUpDown();
            this.label8 = new System.Windows.Forms.Label();
            this.checkBox_needStartTime = new System.Windows.Forms.CheckBox();
            this.EndTime = new System.Windows.Forms.DateTimePicker();
            this.StartTime = new System.Windows.Forms.DateTimePicker();
            this.button_ok = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.textBox_calendarType2 = new System.Windows.Forms.TextBox();
            this.textBox_relatePerson = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.checkBox_moreOption = new System.Windows.Forms.CheckBox();
            this.textBox_appointmentTitle = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.monthCalendar1 = new System.Windows.Forms.MonthCalendar();
            this.label_scheduleTip = new System.Windows.Forms.Label();
            this.tabPage_mail = new System.Windows.Forms.TabPage();
            this.listView2 = new System.Windows.Forms.ListView();
            this.columnHeader6 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader9 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader8 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader10 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.imageList2 = new System.Windows.Forms.ImageList(this.components);
            this.tabPage_todo = new System.Windows.Forms.TabPage();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader2 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader7 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader12 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader3 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader4 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader5 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.tabPage_tongzhi = new System.Windows.Forms.TabPage();
            this.listView_tongzhi = new System.Windows.Forms.ListView();
            this.head_tongzhi_time = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.head_type = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.head_tongzhi_title = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.Timer_AutoLoginWinQ = new System.Windows.Forms.Timer(this.components);
            this.CreateNewCommandMenu2 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.ic = new System.Windows.Forms.ToolStripDropDownButton();
            this.ToolStripMenuItem_openHome = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItem_UpdateAddressBook = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem_weibo = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator12 = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripMenuItem_loginWinQ = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItem_OpenFileTransferLog = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem_setting = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator13 = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripMenuItem_relogin = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolStripMenuItem_checkUpdate = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator14 = new System.Windows.Forms.ToolStripSeparator();
            this.ToolStripMenuItem_exit = new System.Windows.Forms.ToolStripMenuItem();
            this.createNew = new System.Windows.Forms.ToolStripDropDownButton();
            this.toolStripButton1 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator15 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButton2 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator10 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripLabel1 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripLabel3 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripTextBox1 = new System.Windows.Forms.ToolStripTextBox();
            this.label_WinQStatus = new System.Windows.Forms.ToolStripLabel();
            this.winQLabel = new System.Windows.Forms.ToolStripLabel();
            this.timerTodoCountAlert = new System.Windows.Forms.Timer(this.components);
            this.GetMsgTimer = new System.Windows.Forms.Timer(this.components);
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tabControl2.SuspendLayout();
            this.tabPage_ad.SuspendLayout();
            this.contextMenu_person.SuspendLayout();
            this.tabPage_online.SuspendLayout();
            this.tabPage_recent.SuspendLayout();
            this.contextMenu_reply.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.contextMenu_richeng.SuspendLayout();
            this.contextMenu_CreateNewDoc.SuspendLayout();
            this.tabPage_netdisk.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.panel_uploadFile.SuspendLayout();
            this.tabPage_addbook.SuspendLayout();
            this.tabPage_schedule.SuspendLayout();
            this.panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_preAlertTime)).BeginInit();
            this.tabPage_mail.SuspendLayout();
            this.tabPage_todo.SuspendLayout();
            this.tabPage_tongzhi.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.treeView1);
            this.splitContainer1.Panel1.Controls.Add(this.label_noconnect);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.tabControl2);
            // 
            // treeView1
            // 
            resources.ApplyResources(this.treeView1, "treeView1");
            this.treeView1.FullRowSelect = true;
            this.treeView1.HideSelection = false;
            this.treeView1.HotTracking = true;
            this.treeView1.ImageList = this.imageList1;
            this.treeView1.ItemHeight = 18;
            this.treeView1.Name = "treeView1";
            this.treeView1.ShowLines = false;
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            this.treeView1.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.treeView1_NodeMouseClick);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "LegendHS.png");
            this.imageList1.Images.SetKeyName(1, "TaskHS.png");
            this.imageList1.Images.SetKeyName(2, "离开.gif");
            this.imageList1.Images.SetKeyName(3, "tabicons_034.gif");
            this.imageList1.Images.SetKeyName(4, "Refresh.png");
            this.imageList1.Images.SetKeyName(5, "saveHS.png");
            this.imageList1.Images.SetKeyName(6, "addbook.png");
            this.imageList1.Images.SetKeyName(7, "Calendar_scheduleHS.png");
            this.imageList1.Images.SetKeyName(8, "error.png");
            this.imageList1.Images.SetKeyName(9, "EditCodeHS.png");
            this.imageList1.Images.SetKeyName(10, "LegendHS.png");
            this.imageList1.Images.SetKeyName(11, "StopHS.png");
            this.imageList1.Images.SetKeyName(12, "HomeHS.png");
            this.imageList1.Images.SetKeyName(13, "PlayHS.png");
            // 
            // label_noconnect
            // 
            resources.ApplyResources(this.label_noconnect, "label_noconnect");
            this.label_noconnect.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.label_noconnect.ForeColor = System.Drawing.Color.Red;
            this.label_noconnect.Name = "label_noconnect";
            // 
            // tabControl2
            // 
            this.tabControl2.Controls.Add(this.tabPage_ad);
            this.tabControl2.Controls.Add(this.tabPage_online);
            this.tabControl2.Controls.Add(this.tabPage_recent);
            resources.ApplyResources(this.tabControl2, "tabControl2");
            this.tabControl2.ImageList = this.imageList1;
            this.tabControl2.Name = "tabControl2";
            this.tabControl2.SelectedIndex = 0;
            // 
            // tabPage_ad
            // 
            this.tabPage_ad.Controls.Add(this.listView_ad);
            resources.ApplyResources(this.tabPage_ad, "tabPage_ad");
            this.tabPage_ad.Name = "tabPage_ad";
            this.tabPage_ad.UseVisualStyleBackColor = true;
            // 
            // listView_ad
            // 
            this.listView_ad.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader11,
            this.columnHeader13,
            this.columnHeader24,
            this.columnHeader14,
            this.columnHeader15});
            this.listView_ad.ContextMenuStrip = this.contextMenu_person;
            resources.ApplyResources(this.listView_ad, "listView_ad");
            this.listView_ad.FullRowSelect = true;
            this.listView_ad.GridLines = true;
            this.listView_ad.HideSelection = false;
            this.listView_ad.Name = "listView_ad";
            this.listView_ad.SmallImageList = this.imageList1;
            this.listView_ad.UseCompatibleStateImageBehavior = false;
            this.listView_ad.View = System.Windows.Forms.View.Details;
            this.listView_ad.ItemActivate += new System.EventHandler(this.listView_ad_ItemActivate);
            this.listView_ad.SelectedIndexChanged += new System.EventHandler(this.listView_ad_SelectedIndexChanged);
            this.listView_ad.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView_ad_KeyDown);
            // 
            // columnHeader11
            // 
            resources.ApplyResources(this.columnHeader11, "columnHeader11");
            // 
            // columnHeader13
            // 
            resources.ApplyResources(this.columnHeader13, "columnHeader13");
            // 
            // columnHeader24
            // 
            resources.ApplyResources(this.columnHeader24, "columnHeader24");
            // 
            // columnHeader14
            // 
            resources.ApplyResources(this.columnHeader14, "columnHeader14");
            // 
            // columnHeader15
            // 
            resources.ApplyResources(this.columnHeader15, "columnHeader15");
            // 
            // contextMenu_person
            // 
            this.contextMenu_person.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menu_im,
            this.ViewMessageLogMenu,
            this.toolStripSeparator9,
            this.menuItem_SendFile,
            this.menu_sendMailToPerson,
            this.menu_copyPersonData,
            this.menu_viewPersonDetail,
            this.toolStripSeparator6,
            this.menu_about3});
            this.contextMenu_person.Name = "contextMenu_person";
            resources.ApplyResources(this.contextMenu_person, "contextMenu_person");
            this.contextMenu_person.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenu_person_Opening);
            // 
            // menu_im
            // 
            this.menu_im.Name = "menu_im";
            resources.ApplyResources(this.menu_im, "menu_im");
            this.menu_im.Click += new System.EventHandler(this.menu_im_Click);
            // 
            // ViewMessageLogMenu
            // 
            this.ViewMessageLogMenu.Name = "ViewMessageLogMenu";
            resources.ApplyResources(this.ViewMessageLogMenu, "ViewMessageLogMenu");
            this.ViewMessageLogMenu.Click += new System.EventHandler(this.ViewMessageLogMenu_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            resources.ApplyResources(this.toolStripSeparator9, "toolStripSeparator9");
            // 
            // menuItem_SendFile
            // 
            this.menuItem_SendFile.Name = "menuItem_SendFile";
            resources.ApplyResources(this.menuItem_SendFile, "menuItem_SendFile");
            this.menuItem_SendFile.Click += new System.EventHandler(this.menuItem_SendFile_Click);
            // 
            // menu_sendMailToPerson
            // 
            this.menu_sendMailToPerson.Name = "menu_sendMailToPerson";
            resources.ApplyResources(this.menu_sendMailToPerson, "menu_sendMailToPerson");
            this.menu_sendMailToPerson.Click += new System.EventHandler(this.menu_sendMailToPerson_Click);
            // 
            // menu_copyPersonData
            // 
            this.menu_copyPersonData.Name = "menu_copyPersonData";
            resources.ApplyResources(this.menu_copyPersonData, "menu_copyPersonData");
            this.menu_copyPersonData.Click += new System.EventHandler(this.menu_copyPersonData_Click);
            // 
            // menu_viewPersonDetail
            // 
            this.menu_viewPersonDetail.Name = "menu_viewPersonDetail";
            resources.ApplyResources(this.menu_viewPersonDetail, "menu_viewPersonDetail");
            this.menu_viewPersonDetail.Click += new System.EventHandler(this.menu_viewPersonDetail_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            // 
            // menu_about3
            // 
            this.menu_about3.Name = "menu_about3";
            resources.ApplyResources(this.menu_about3, "menu_about3");
            this.menu_about3.Click += new System.EventHandler(this.menu_about3_Click);
            // 
            // tabPage_online
            // 
            this.tabPage_online.Controls.Add(this.label_update_onlineuser);
            this.tabPage_online.Controls.Add(this.link_updateOnlineUser);
            this.tabPage_online.Controls.Add(this.listView_adOnline);
            resources.ApplyResources(this.tabPage_online, "tabPage_online");
            this.tabPage_online.Name = "tabPage_online";
            this.tabPage_online.UseVisualStyleBackColor = true;
            // 
            // label_update_onlineuser
            // 
            resources.ApplyResources(this.label_update_onlineuser, "label_update_onlineuser");
            this.label_update_onlineuser.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.label_update_onlineuser.Name = "label_update_onlineuser";
            // 
            // link_updateOnlineUser
            // 
            resources.ApplyResources(this.link_updateOnlineUser, "link_updateOnlineUser");
            this.link_updateOnlineUser.Name = "link_updateOnlineUser";
            this.link_updateOnlineUser.TabStop = true;
            this.link_updateOnlineUser.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.link_updateOnlineUser_LinkClicked);
            // 
            // listView_adOnline
            // 
            resources.ApplyResources(this.listView_adOnline, "listView_adOnline");
            this.listView_adOnline.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader16,
            this.columnHeader17,
            this.columnHeader18,
            this.columnHeader19});
            this.listView_adOnline.ContextMenuStrip = this.contextMenu_person;
            this.listView_adOnline.FullRowSelect = true;
            this.listView_adOnline.GridLines = true;
            this.listView_adOnline.HideSelection = false;
            this.listView_adOnline.Name = "listView_adOnline";
            this.listView_adOnline.SmallImageList = this.imageList1;
            this.listView_adOnline.UseCompatibleStateImageBehavior = false;
            this.listView_adOnline.View = System.Windows.Forms.View.Details;
            this.listView_adOnline.ItemActivate += new System.EventHandler(this.listView_adOnline_ItemActivate);
            // 
            // columnHeader16
            // 
            resources.ApplyResources(this.columnHeader16, "columnHeader16");
            // 
            // columnHeader17
            // 
            resources.ApplyResources(this.columnHeader17, "columnHeader17");
            // 
            // columnHeader18
            // 
            resources.ApplyResources(this.columnHeader18, "columnHeader18");
            // 
            // columnHeader19
            // 
            resources.ApplyResources(this.columnHeader19, "columnHeader19");
            // 
            // tabPage_recent
            // 
            this.tabPage_recent.Controls.Add(this.listView_adRecent);
            resources.ApplyResources(this.tabPage_recent, "tabPage_recent");
            this.tabPage_recent.Name = "tabPage_recent";
            this.tabPage_recent.UseVisualStyleBackColor = true;
            // 
            // listView_adRecent
            // 
            this.listView_adRecent.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader20,
            this.columnHeader21,
            this.columnHeader22,
            this.columnHeader23});
            this.listView_adRecent.ContextMenuStrip = this.contextMenu_person;
            resources.ApplyResources(this.listView_adRecent, "listView_adRecent");
            this.listView_adRecent.FullRowSelect = true;
            this.listView_adRecent.GridLines = true;
            this.listView_adRecent.HideSelection = false;
            this.listView_adRecent.Name = "listView_adRecent";
            this.listView_adRecent.SmallImageList = this.imageList1;
            this.listView_adRecent.UseCompatibleStateImageBehavior = false;
            this.listView_adRecent.View = System.Windows.Forms.View.Details;
            this.listView_adRecent.ItemActivate += new System.EventHandler(this.listView_adRecent_ItemActivate);
            // 
            // columnHeader20
            // 
            resources.ApplyResources(this.columnHeader20, "columnHeader20");
            // 
            // columnHeader21
            // 
            resources.ApplyResources(this.columnHeader21, "columnHeader21");
            // 
            // columnHeader22
            // 
            resources.ApplyResources(this.columnHeader22, "columnHeader22");
            // 
            // columnHeader23
            // 
            resources.ApplyResources(this.columnHeader23, "columnHeader23");
            // 
            // contextMenu_reply
            // 
            this.contextMenu_reply.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menu_replyDianping,
            this.menu_replyExtraIdea,
            this.menu_replyMail,
            this.menu_replyTopic,
            this.menu_deleteMailDoc,
            this.toolStripSeparator7,
            this.menu_about4});
            this.contextMenu_reply.Name = "contextMenu_reply";
            resources.ApplyResources(this.contextMenu_reply, "contextMenu_reply");
            this.contextMenu_reply.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenu_reply_Opening);
            // 
            // menu_replyDianping
            // 
            this.menu_replyDianping.Name = "menu_replyDianping";
            resources.ApplyResources(this.menu_replyDianping, "menu_replyDianping");
            this.menu_replyDianping.Click += new System.EventHandler(this.menu_replyDianping_Click);
            // 
            // menu_replyExtraIdea
            // 
            this.menu_replyExtraIdea.Name = "menu_replyExtraIdea";
            resources.ApplyResources(this.menu_replyExtraIdea, "menu_replyExtraIdea");
            this.menu_replyExtraIdea.Click += new System.EventHandler(this.menu_replyExtraIdea_Click);
            // 
            // menu_replyMail
            // 
            this.menu_replyMail.Name = "menu_replyMail";
            resources.ApplyResources(this.menu_replyMail, "menu_replyMail");
            this.menu_replyMail.Click += new System.EventHandler(this.menu_replyMail_Click);
            // 
            // menu_replyTopic
            // 
            this.menu_replyTopic.Name = "menu_replyTopic";
            resources.ApplyResources(this.menu_replyTopic, "menu_replyTopic");
            this.menu_replyTopic.Click += new System.EventHandler(this.menu_replyTopic_Click);
            // 
            // menu_deleteMailDoc
            // 
            this.menu_deleteMailDoc.Name = "menu_deleteMailDoc";
            resources.ApplyResources(this.menu_deleteMailDoc, "menu_deleteMailDoc");
            this.menu_deleteMailDoc.Click += new System.EventHandler(this.menu_deleteMailDoc_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
            // 
            // menu_about4
            // 
            this.menu_about4.Name = "menu_about4";
            resources.ApplyResources(this.menu_about4, "menu_about4");
            this.menu_about4.Click += new System.EventHandler(this.menu_about4_Click);
            // 
            // timer1
            // 
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.notifyIcon1, "notifyIcon1");
            this.notifyIcon1.BalloonTipClicked += new System.EventHandler(this.notifyIcon1_BalloonTipClicked);
            this.notifyIcon1.Click += new System.EventHandler(this.notifyIcon1_Click);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menu_login,
            this.menu_showMainForm,
            this.menu_refresh,
            this.menu_createMemo,
            this.menu_createNewCommand,
            this.toolStripSeparator2,
            this.menu_loginWinQ,
            this.menu_winQSetting,
            this.toolStripSeparator1,
            this.menu_openSetting,
            this.menu_checkUpdate,
            this.menu_about,
            this.toolStripSeparator3,
            this.menu_exit});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // menu_login
            // 
            this.menu_login.Name = "menu_login";
            resources.ApplyResources(this.menu_login, "menu_login");
            this.menu_login.Click += new System.EventHandler(this.menu_login_Click);
            // 
            // menu_showMainForm
            // 
            this.menu_showMainForm.Name = "menu_showMainForm";
            resources.ApplyResources(this.menu_showMainForm, "menu_showMainForm");
            this.menu_showMainForm.Click += new System.EventHandler(this.menu_showMainForm_Click);
            // 
            // menu_refresh
            // 
            this.menu_refresh.Name = "menu_refresh";
            resources.ApplyResources(this.menu_refresh, "menu_refresh");
            this.menu_refresh.Click += new System.EventHandler(this.menu_refresh_Click);
            // 
            // menu_createMemo
            // 
            resources.ApplyResources(this.menu_createMemo, "menu_createMemo");
            this.menu_createMemo.Name = "menu_createMemo";
            this.menu_createMemo.Click += new System.EventHandler(this.menu_createMemo_Click);
            // 
            // menu_createNewCommand
            // 
            this.menu_createNewCommand.DropDown = this.CreateNewCommandMenu;
            this.menu_createNewCommand.Name = "menu_createNewCommand";
            resources.ApplyResources(this.menu_createNewCommand, "menu_createNewCommand");
            // 
            // CreateNewCommandMenu
            // 
            this.CreateNewCommandMenu.Name = "CreateNewCommandMenu";
            this.CreateNewCommandMenu.OwnerItem = this.menu_createNewCommand;
            resources.ApplyResources(this.CreateNewCommandMenu, "CreateNewCommandMenu");
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // menu_loginWinQ
            // 
            this.menu_loginWinQ.Name = "menu_loginWinQ";
            resources.ApplyResources(this.menu_loginWinQ, "menu_loginWinQ");
            this.menu_loginWinQ.Click += new System.EventHandler(this.menu_loginWinQ_Click);
            // 
            // menu_winQSetting
            // 
            this.menu_winQSetting.Name = "menu_winQSetting";
            resources.ApplyResources(this.menu_winQSetting, "menu_winQSetting");
            this.menu_winQSetting.Click += new System.EventHandler(this.menu_winQSetting_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // menu_openSetting
            // 
            this.menu_openSetting.Name = "menu_openSetting";
            resources.ApplyResources(this.menu_openSetting, "menu_openSetting");
            this.menu_openSetting.Click += new System.EventHandler(this.menu_openSetting_Click);
            // 
            // menu_checkUpdate
            // 
            this.menu_checkUpdate.Name = "menu_checkUpdate";
            resources.ApplyResources(this.menu_checkUpdate, "menu_checkUpdate");
            this.menu_checkUpdate.Click += new System.EventHandler(this.menu_checkUpdate_Click);
            // 
            // menu_about
            // 
            this.menu_about.Name = "menu_about";
            resources.ApplyResources(this.menu_about, "menu_about");
            this.menu_about.Click += new System.EventHandler(this.menu_about_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            // 
            // menu_exit
            // 
            this.menu_exit.Name = "menu_exit";
            resources.ApplyResources(this.menu_exit, "menu_exit");
            this.menu_exit.Click += new System.EventHandler(this.menu_exit_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // contextMenu_richeng
            // 
            this.contextMenu_richeng.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menu_setAppointmentDone,
            this.menu_deleteAppointment,
            this.menu_copyText,
            this.menu_toMail,
            this.toolStripSeparator5,
            this.menuabout2});
            this.contextMenu_richeng.Name = "contextMenu_richeng";
            resources.ApplyResources(this.contextMenu_richeng, "contextMenu_richeng");
            this.contextMenu_richeng.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenu_richeng_Opening);
            // 
            // menu_setAppointmentDone
            // 
            resources.ApplyResources(this.menu_setAppointmentDone, "menu_setAppointmentDone");
            this.menu_setAppointmentDone.Name = "menu_setAppointmentDone";
            this.menu_setAppointmentDone.Click += new System.EventHandler(this.menu_setAppointmentDone_Click);
            // 
            // menu_deleteAppointment
            // 
            resources.ApplyResources(this.menu_deleteAppointment, "menu_deleteAppointment");
            this.menu_deleteAppointment.Name = "menu_deleteAppointment";
            this.menu_deleteAppointment.Click += new System.EventHandler(this.menu_deleteAppointment_Click);
            // 
            // menu_copyText
            // 
            resources.ApplyResources(this.menu_copyText, "menu_copyText");
            this.menu_copyText.Name = "menu_copyText";
            this.menu_copyText.Click += new System.EventHandler(this.menu_copyText_Click);
            // 
            // menu_toMail
            // 
            resources.ApplyResources(this.menu_toMail, "menu_toMail");
            this.menu_toMail.Name = "menu_toMail";
            this.menu_toMail.Click += new System.EventHandler(this.menu_toMail_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // menuabout2
            // 
            this.menuabout2.Name = "menuabout2";
            resources.ApplyResources(this.menuabout2, "menuabout2");
            this.menuabout2.Click += new System.EventHandler(this.menuabout2_Click);
            // 
            // statusStrip1
            // 
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
            this.statusStrip1.SizingGrip = false;
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            resources.ApplyResources(this.toolStripStatusLabel1, "toolStripStatusLabel1");
            // 
            // timer_alert
            // 
            this.timer_alert.Enabled = true;
            this.timer_alert.Interval = 60000;
            this.timer_alert.Tick += new System.EventHandler(this.timer_alert_Tick);
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            this.openFileDialog1.Multiselect = true;
            // 
            // contextMenu_CreateNewDoc
            // 
            this.contextMenu_CreateNewDoc.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menu_createNewMail,
            this.menu_openSavedMail,
            this.toolStripSeparator8,
            this.menu_about5});
            this.contextMenu_CreateNewDoc.Name = "contextMenu_CreateNewDoc";
            resources.ApplyResources(this.contextMenu_CreateNewDoc, "contextMenu_CreateNewDoc");
            // 
            // menu_createNewMail
            // 
            resources.ApplyResources(this.menu_createNewMail, "menu_createNewMail");
            this.menu_createNewMail.Name = "menu_createNewMail";
            this.menu_createNewMail.Click += new System.EventHandler(this.menu_createNewMail_Click);
            // 
            // menu_openSavedMail
            // 
            resources.ApplyResources(this.menu_openSavedMail, "menu_openSavedMail");
            this.menu_openSavedMail.Name = "menu_openSavedMail";
            this.menu_openSavedMail.Click += new System.EventHandler(this.menu_openSavedMail_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
            // 
            // menu_about5
            // 
            this.menu_about5.Name = "menu_about5";
            resources.ApplyResources(this.menu_about5, "menu_about5");
            this.menu_about5.Click += new System.EventHandler(this.menu_about5_Click);
            // 
            // timer_autoUpdate
            // 
            this.timer_autoUpdate.Interval = 3600000;
            this.timer_autoUpdate.Tick += new System.EventHandler(this.timer_autoUpdate_Tick);
            // 
            // tabPage_netdisk
            // 
            this.tabPage_netdisk.Controls.Add(this.button_cancelUpload);
            this.tabPage_netdisk.Controls.Add(this.label_dragfile);
            this.tabPage_netdisk.Controls.Add(this.pictureBox1);
            this.tabPage_netdisk.Controls.Add(this.label_uploadStatus);
            this.tabPage_netdisk.Controls.Add(this.panel_uploadFile);
            this.tabPage_netdisk.Controls.Add(this.webBrowser1);
            this.tabPage_netdisk.Controls.Add(this.progress_uploadFile);
            resources.ApplyResources(this.tabPage_netdisk, "tabPage_netdisk");
            this.tabPage_netdisk.Name = "tabPage_netdisk";
            this.tabPage_netdisk.UseVisualStyleBackColor = true;
            // 
            // button_cancelUpload
            // 
            resources.ApplyResources(this.button_cancelUpload, "button_cancelUpload");
            this.button_cancelUpload.Name = "button_cancelUpload";
            this.button_cancelUpload.UseVisualStyleBackColor = true;
            this.button_cancelUpload.Click += new System.EventHandler(this.button_cancelUpload_Click);
            // 
            // label_dragfile
            // 
            this.label_dragfile.AllowDrop = true;
            resources.ApplyResources(this.label_dragfile, "label_dragfile");
            this.label_dragfile.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.label_dragfile.Name = "label_dragfile";
            this.label_dragfile.DragDrop += new System.Windows.Forms.DragEventHandler(this.label_dragfile_DragDrop);
            this.label_dragfile.DragEnter += new System.Windows.Forms.DragEventHandler(this.label_dragfile_DragEnter);
            // 
            // pictureBox1
            // 
            resources.ApplyResources(this.pictureBox1, "pictureBox1");
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.TabStop = false;
            // 
            // label_uploadStatus
            // 
            resources.ApplyResources(this.label_uploadStatus, "label_uploadStatus");
            this.label_uploadStatus.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label_uploadStatus.Name = "label_uploadStatus";
            // 
            // panel_uploadFile
            // 
            this.panel_uploadFile.Controls.Add(this.linkLabel1);
            this.panel_uploadFile.Controls.Add(this.button_uploadFileSearch);
            this.panel_uploadFile.Controls.Add(this.textBox_uploadFileSearch);
            this.panel_uploadFile.Controls.Add(this.label10);
            this.panel_uploadFile.Controls.Add(this.button_setCategory);
            this.panel_uploadFile.Controls.Add(this.button_refreshMyFile);
            this.panel_uploadFile.Controls.Add(this.label9);
            this.panel_uploadFile.Controls.Add(this.radio_promptForTitle);
            this.panel_uploadFile.Controls.Add(this.radio_autoTitle);
            this.panel_uploadFile.Controls.Add(this.comboBox_uploadFileType);
            this.panel_uploadFile.Controls.Add(this.label7);
            this.panel_uploadFile.Controls.Add(this.button_uploadFile);
            resources.ApplyResources(this.panel_uploadFile, "panel_uploadFile");
            this.panel_uploadFile.Name = "panel_uploadFile";
            // 
            // linkLabel1
            // 
            resources.ApplyResources(this.linkLabel1, "linkLabel1");
            this.linkLabel1.Name = "linkLabel1";
            this.linkLabel1.TabStop = true;
            this.linkLabel1.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
            // 
            // button_uploadFileSearch
            // 
            resources.ApplyResources(this.button_uploadFileSearch, "button_uploadFileSearch");
            this.button_uploadFileSearch.Name = "button_uploadFileSearch";
            this.button_uploadFileSearch.UseVisualStyleBackColor = true;
            this.button_uploadFileSearch.Click += new System.EventHandler(this.button_uploadFileSearch_Click);
            // 
            // textBox_uploadFileSearch
            // 
            resources.ApplyResources(this.textBox_uploadFileSearch, "textBox_uploadFileSearch");
            this.textBox_uploadFileSearch.Name = "textBox_uploadFileSearch";
            this.textBox_uploadFileSearch.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_uploadFileSearch_KeyDown);
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // button_setCategory
            // 
            resources.ApplyResources(this.button_setCategory, "button_setCategory");
            this.button_setCategory.Name = "button_setCategory";
            this.button_setCategory.UseVisualStyleBackColor = true;
            this.button_setCategory.Click += new System.EventHandler(this.button_setCategory_Click);
            // 
            // button_refreshMyFile
            // 
            resources.ApplyResources(this.button_refreshMyFile, "button_refreshMyFile");
            this.button_refreshMyFile.Name = "button_refreshMyFile";
            this.button_refreshMyFile.UseVisualStyleBackColor = true;
            this.button_refreshMyFile.Click += new System.EventHandler(this.button_refreshMyFile_Click);
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.label9.Name = "label9";
            // 
            // radio_promptForTitle
            // 
            resources.ApplyResources(this.radio_promptForTitle, "radio_promptForTitle");
            this.radio_promptForTitle.Name = "radio_promptForTitle";
            this.radio_promptForTitle.UseVisualStyleBackColor = true;
            // 
            // radio_autoTitle
            // 
            resources.ApplyResources(this.radio_autoTitle, "radio_autoTitle");
            this.radio_autoTitle.Checked = true;
            this.radio_autoTitle.Name = "radio_autoTitle";
            this.radio_autoTitle.TabStop = true;
            this.radio_autoTitle.UseVisualStyleBackColor = true;
            // 
            // comboBox_uploadFileType
            // 
            this.comboBox_uploadFileType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_uploadFileType.FormattingEnabled = true;
            resources.ApplyResources(this.comboBox_uploadFileType, "comboBox_uploadFileType");
            this.comboBox_uploadFileType.Name = "comboBox_uploadFileType";
            this.comboBox_uploadFileType.SelectedIndexChanged += new System.EventHandler(this.comboBox_uploadFileType_SelectedIndexChanged);
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // button_uploadFile
            // 
            resources.ApplyResources(this.button_uploadFile, "button_uploadFile");
            this.button_uploadFile.Name = "button_uploadFile";
            this.button_uploadFile.UseVisualStyleBackColor = true;
            this.button_uploadFile.Click += new System.EventHandler(this.button_uploadFile_Click);
            // 
            // webBrowser1
            // 
            resources.ApplyResources(this.webBrowser1, "webBrowser1");
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.ScriptErrorsSuppressed = true;
            this.webBrowser1.DocumentCompleted += new System.Windows.Forms.WebBrowserDocumentCompletedEventHandler(this.webBrowser1_DocumentCompleted);
            this.webBrowser1.Navigating += new System.Windows.Forms.WebBrowserNavigatingEventHandler(this.webBrowser1_Navigating);
            // 
            // progress_uploadFile
            // 
            resources.ApplyResources(this.progress_uploadFile, "progress_uploadFile");
            this.progress_uploadFile.Name = "progress_uploadFile";
            // 
            // tabPage_addbook
            // 
            this.tabPage_addbook.Controls.Add(this.splitContainer1);
            resources.ApplyResources(this.tabPage_addbook, "tabPage_addbook");
            this.tabPage_addbook.Name = "tabPage_addbook";
            this.tabPage_addbook.UseVisualStyleBackColor = true;
            // 
            // tabPage_schedule
            // 
            this.tabPage_schedule.BackColor = System.Drawing.Color.Transparent;
            this.tabPage_schedule.Controls.Add(this.listView_richeng);
            this.tabPage_schedule.Controls.Add(this.panel1);
            this.tabPage_schedule.Controls.Add(this.checkBox_moreOption);
            this.tabPage_schedule.Controls.Add(this.textBox_appointmentTitle);
            this.tabPage_schedule.Controls.Add(this.label2);
            this.tabPage_schedule.Controls.Add(this.monthCalendar1);
            this.tabPage_schedule.Controls.Add(this.label_scheduleTip);
            resources.ApplyResources(this.tabPage_schedule, "tabPage_schedule");
            this.tabPage_schedule.Name = "tabPage_schedule";
            this.tabPage_schedule.UseVisualStyleBackColor = true;
            // 
            // listView_richeng
            // 
            resources.ApplyResources(this.listView_richeng, "listView_richeng");
            this.listView_richeng.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.ch_text});
            this.listView_richeng.ContextMenuStrip = this.contextMenu_richeng;
            this.listView_richeng.HideSelection = false;
            this.listView_richeng.Name = "listView_richeng";
            this.listView_richeng.SmallImageList = this.imageList1;
            this.listView_richeng.UseCompatibleStateImageBehavior = false;
            this.listView_richeng.View = System.Windows.Forms.View.Details;
            this.listView_richeng.ItemActivate += new System.EventHandler(this.listView_richeng_ItemActivate);
            this.listView_richeng.SelectedIndexChanged += new System.EventHandler(this.listView_richeng_SelectedIndexChanged);
            this.listView_richeng.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView_richeng_KeyDown);
            // 
            // ch_text
            // 
            resources.ApplyResources(this.ch_text, "ch_text");
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.button1);
            this.panel1.Controls.Add(this.linkLabel_repeatSetting);
            this.panel1.Controls.Add(this.label11);
            this.panel1.Controls.Add(this.radio_typeElse);
            this.panel1.Controls.Add(this.radio_typeTodo);
            this.panel1.Controls.Add(this.radio_typeMemo);
            this.panel1.Controls.Add(this.radio_typeMeeting);
            this.panel1.Controls.Add(this.checkBox_needAlert);
            this.panel1.Controls.Add(this.checkBox_alertPopup);
            this.panel1.Controls.Add(this.checkBox_alertSMS);
            this.panel1.Controls.Add(this.comboBox_preAlertType);
            this.panel1.Controls.Add(this.numericUpDown_preAlertTime);
            this.panel1.Controls.Add(this.label8);
            this.panel1.Controls.Add(this.checkBox_needStartTime);
            this.panel1.Controls.Add(this.EndTime);
            this.panel1.Controls.Add(this.StartTime);
            this.panel1.Controls.Add(this.button_ok);
            this.panel1.Controls.Add(this.label5);
            this.panel1.Controls.Add(this.label4);
            this.panel1.Controls.Add(this.textBox_calendarType2);
            this.panel1.Controls.Add(this.textBox_relatePerson);
            this.panel1.Controls.Add(this.label6);
            this.panel1.Controls.Add(this.label3);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // linkLabel_repeatSetting
            // 
            resources.ApplyResources(this.linkLabel_repeatSetting, "linkLabel_repeatSetting");
            this.linkLabel_repeatSetting.Name = "linkLabel_repeatSetting";
            this.linkLabel_repeatSetting.TabStop = true;
            this.linkLabel_repeatSetting.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel_repeatSetting_LinkClicked);
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // radio_typeElse
            // 
            resources.ApplyResources(this.radio_typeElse, "radio_typeElse");
            this.radio_typeElse.Name = "radio_typeElse";
            this.radio_typeElse.UseVisualStyleBackColor = true;
            this.radio_typeElse.CheckedChanged += new System.EventHandler(this.radio_typeElse_CheckedChanged);
            // 
            // radio_typeTodo
            // 
            resources.ApplyResources(this.radio_typeTodo, "radio_typeTodo");
            this.radio_typeTodo.Name = "radio_typeTodo";
            this.radio_typeTodo.UseVisualStyleBackColor = true;
            // 
            // radio_typeMemo
            // 
            resources.ApplyResources(this.radio_typeMemo, "radio_typeMemo");
            this.radio_typeMemo.Checked = true;
            this.radio_typeMemo.Name = "radio_typeMemo";
            this.radio_typeMemo.TabStop = true;
            this.radio_typeMemo.UseVisualStyleBackColor = true;
            // 
            // radio_typeMeeting
            // 
            resources.ApplyResources(this.radio_typeMeeting, "radio_typeMeeting");
            this.radio_typeMeeting.Name = "radio_typeMeeting";
            this.radio_typeMeeting.UseVisualStyleBackColor = true;
            // 
            // checkBox_needAlert
            // 
            resources.ApplyResources(this.checkBox_needAlert, "checkBox_needAlert");
            this.checkBox_needAlert.Name = "checkBox_needAlert";
            this.checkBox_needAlert.UseVisualStyleBackColor = true;
            this.checkBox_needAlert.CheckedChanged += new System.EventHandler(this.checkBox_needAlert_CheckedChanged);
            // 
            // checkBox_alertPopup
            // 
            resources.ApplyResources(this.checkBox_alertPopup, "checkBox_alertPopup");
            this.checkBox_alertPopup.Checked = true;
            this.checkBox_alertPopup.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox_alertPopup.Name = "checkBox_alertPopup";
            this.checkBox_alertPopup.UseVisualStyleBackColor = true;
            this.checkBox_alertPopup.CheckedChanged += new System.EventHandler(this.checkBox_alertSMS_CheckedChanged);
            // 
            // checkBox_alertSMS
            // 
            resources.ApplyResources(this.checkBox_alertSMS, "checkBox_alertSMS");
            this.checkBox_alertSMS.Checked = true;
            this.checkBox_alertSMS.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBox_alertSMS.Name = "checkBox_alertSMS";
            this.checkBox_alertSMS.UseVisualStyleBackColor = true;
            this.checkBox_alertSMS.CheckedChanged += new System.EventHandler(this.checkBox_alertSMS_CheckedChanged);
            // 
            // comboBox_preAlertType
            // 
            this.comboBox_preAlertType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_preAlertType.FormattingEnabled = true;
            this.comboBox_preAlertType.Items.AddRange(new object[] {
            resources.GetString("comboBox_preAlertType.Items"),
            resources.GetString("comboBox_preAlertType.Items1")});
            resources.ApplyResources(this.comboBox_preAlertType, "comboBox_preAlertType");
            this.comboBox_preAlertType.Name = "comboBox_preAlertType";
            // 
            // numericUpDown_preAlertTime
            // 
            resources.ApplyResources(this.numericUpDown_preAlertTime, "numericUpDown_preAlertTime");
            this.numericUpDown_preAlertTime.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this.numericUpDown_preAlertTime.Name = "numericUpDown_preAlertTime";
            this.numericUpDown_preAlertTime.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // checkBox_needStartTime
            // 
            resources.ApplyResources(this.checkBox_needStartTime, "checkBox_needStartTime");
            this.checkBox_needStartTime.Name = "checkBox_needStartTime";
            this.checkBox_needStartTime.UseVisualStyleBackColor = true;
            this.checkBox_needStartTime.CheckedChanged += new System.EventHandler(this.checkBox_needStartTime_CheckedChanged);
            // 
            // EndTime
            // 
            resources.ApplyResources(this.EndTime, "EndTime");
            this.EndTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.EndTime.Name = "EndTime";
            this.EndTime.ShowUpDown = true;
            // 
            // StartTime
            // 
            resources.ApplyResources(this.StartTime, "StartTime");
            this.StartTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.StartTime.Name = "StartTime";
            this.StartTime.ShowUpDown = true;
            // 
            // button_ok
            // 
            this.button_ok.ForeColor = System.Drawing.Color.Red;
            resources.ApplyResources(this.button_ok, "button_ok");
            this.button_ok.Name = "button_ok";
            this.button_ok.UseVisualStyleBackColor = true;
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // textBox_calendarType2
            // 
            resources.ApplyResources(this.textBox_calendarType2, "textBox_calendarType2");
            this.textBox_calendarType2.Name = "textBox_calendarType2";
            // 
            // textBox_relatePerson
            // 
            resources.ApplyResources(this.textBox_relatePerson, "textBox_relatePerson");
            this.textBox_relatePerson.Name = "textBox_relatePerson";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // checkBox_moreOption
            // 
            resources.ApplyResources(this.checkBox_moreOption, "checkBox_moreOption");
            this.checkBox_moreOption.Name = "checkBox_moreOption";
            this.checkBox_moreOption.UseVisualStyleBackColor = true;
            this.checkBox_moreOption.CheckedChanged += new System.EventHandler(this.checkBox_moreOption_CheckedChanged);
            // 
            // textBox_appointmentTitle
            // 
            resources.ApplyResources(this.textBox_appointmentTitle, "textBox_appointmentTitle");
            this.textBox_appointmentTitle.Name = "textBox_appointmentTitle";
            this.textBox_appointmentTitle.Enter += new System.EventHandler(this.textBox_appointmentTitle_Enter);
            this.textBox_appointmentTitle.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBox_appointmentTitle_KeyDown);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // monthCalendar1
            // 
            this.monthCalendar1.BackColor = System.Drawing.SystemColors.Window;
            this.monthCalendar1.ForeColor = System.Drawing.SystemColors.WindowText;
            resources.ApplyResources(this.monthCalendar1, "monthCalendar1");
            this.monthCalendar1.MaxSelectionCount = 1;
            this.monthCalendar1.Name = "monthCalendar1";
            this.monthCalendar1.MouseUp += new System.Windows.Forms.MouseEventHandler(this.monthCalendar1_MouseUp);
            // 
            // label_scheduleTip
            // 
            resources.ApplyResources(this.label_scheduleTip, "label_scheduleTip");
            this.label_scheduleTip.ForeColor = System.Drawing.SystemColors.ActiveCaption;
            this.label_scheduleTip.Name = "label_scheduleTip";
            // 
            // tabPage_mail
            // 
            this.tabPage_mail.Controls.Add(this.listView2);
            resources.ApplyResources(this.tabPage_mail, "tabPage_mail");
            this.tabPage_mail.Name = "tabPage_mail";
            this.tabPage_mail.UseVisualStyleBackColor = true;
            // 
            // listView2
            // 
            this.listView2.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader6,
            this.columnHeader9,
            this.columnHeader8,
            this.columnHeader10});
            this.listView2.ContextMenuStrip = this.contextMenu_reply;
            resources.ApplyResources(this.listView2, "listView2");
            this.listView2.FullRowSelect = true;
            this.listView2.HideSelection = false;
            this.listView2.Name = "listView2";
            this.listView2.SmallImageList = this.imageList2;
            this.listView2.UseCompatibleStateImageBehavior = false;
            this.listView2.View = System.Windows.Forms.View.Details;
            this.listView2.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView2_ColumnClick);
            this.listView2.ItemActivate += new System.EventHandler(this.listView2_ItemActivate);
            this.listView2.SelectedIndexChanged += new System.EventHandler(this.listView2_SelectedIndexChanged);
            this.listView2.KeyDown += new System.Windows.Forms.KeyEventHandler(this.listView2_KeyDown);
            // 
            // columnHeader6
            // 
            resources.ApplyResources(this.columnHeader6, "columnHeader6");
            // 
            // columnHeader9
            // 
            resources.ApplyResources(this.columnHeader9, "columnHeader9");
            // 
            // columnHeader8
            // 
            resources.ApplyResources(this.columnHeader8, "columnHeader8");
            // 
            // columnHeader10
            // 
            resources.ApplyResources(this.columnHeader10, "columnHeader10");
            // 
            // imageList2
            // 
            this.imageList2.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList2.ImageStream")));
            this.imageList2.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList2.Images.SetKeyName(0, "folder_newhot.gif");
            this.imageList2.Images.SetKeyName(1, "folder_new.gif");
            // 
            // tabPage_todo
            // 
            this.tabPage_todo.Controls.Add(this.listView1);
            resources.ApplyResources(this.tabPage_todo, "tabPage_todo");
            this.tabPage_todo.Name = "tabPage_todo";
            this.tabPage_todo.UseVisualStyleBackColor = true;
            // 
            // listView1
            // 
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader7,
            this.columnHeader12,
            this.columnHeader3,
            this.columnHeader4,
            this.columnHeader5});
            this.listView1.ContextMenuStrip = this.contextMenu_reply;
            resources.ApplyResources(this.listView1, "listView1");
            this.listView1.FullRowSelect = true;
            this.listView1.HideSelection = false;
            this.listView1.Name = "listView1";
            this.listView1.SmallImageList = this.imageList2;
            this.listView1.Sorting = System.Windows.Forms.SortOrder.Descending;
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView1_ColumnClick);
            this.listView1.ItemActivate += new System.EventHandler(this.listView1_ItemActivate);
            this.listView1.SelectedIndexChanged += new System.EventHandler(this.listView1_SelectedIndexChanged);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // columnHeader7
            // 
            resources.ApplyResources(this.columnHeader7, "columnHeader7");
            // 
            // columnHeader12
            // 
            resources.ApplyResources(this.columnHeader12, "columnHeader12");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // columnHeader4
            // 
            resources.ApplyResources(this.columnHeader4, "columnHeader4");
            // 
            // columnHeader5
            // 
            resources.ApplyResources(this.columnHeader5, "columnHeader5");
            // 
            // tabPage_tongzhi
            // 
            this.tabPage_tongzhi.Controls.Add(this.listView_tongzhi);
            resources.ApplyResources(this.tabPage_tongzhi, "tabPage_tongzhi");
            this.tabPage_tongzhi.Name = "tabPage_tongzhi";
            this.tabPage_tongzhi.UseVisualStyleBackColor = true;
            // 
            // listView_tongzhi
            // 
            this.listView_tongzhi.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.head_tongzhi_time,
            this.head_type,
            this.head_tongzhi_title});
            resources.ApplyResources(this.listView_tongzhi, "listView_tongzhi");
            this.listView_tongzhi.FullRowSelect = true;
            this.listView_tongzhi.HideSelection = false;
            this.listView_tongzhi.Name = "listView_tongzhi";
            this.listView_tongzhi.SmallImageList = this.imageList2;
            this.listView_tongzhi.Sorting = System.Windows.Forms.SortOrder.Descending;
            this.listView_tongzhi.UseCompatibleStateImageBehavior = false;
            this.listView_tongzhi.View = System.Windows.Forms.View.Details;
            this.listView_tongzhi.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.listView_tongzhi_ColumnClick);
            this.listView_tongzhi.ItemActivate += new System.EventHandler(this.listView_tongzhi_ItemActivate);
            // 
            // head_tongzhi_time
            // 
            resources.ApplyResources(this.head_tongzhi_time, "head_tongzhi_time");
            // 
            // head_type
            // 
            resources.ApplyResources(this.head_type, "head_type");
            // 
            // head_tongzhi_title
            // 
            resources.ApplyResources(this.head_tongzhi_title, "head_tongzhi_title");
            // 
            // tabControl1
            // 
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Controls.Add(this.tabPage_tongzhi);
            this.tabControl1.Controls.Add(this.tabPage_todo);
            this.tabControl1.Controls.Add(this.tabPage_mail);
            this.tabControl1.Controls.Add(this.tabPage_schedule);
            this.tabControl1.Controls.Add(this.tabPage_addbook);
            this.tabControl1.Controls.Add(this.tabPage_netdisk);
            this.tabControl1.ImageList = this.imageList1;
            this.tabControl1.Multiline = true;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            this.tabControl1.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControl1_Selected);
            // 
            // Timer_AutoLoginWinQ
            // 
            this.Timer_AutoLoginWinQ.Interval = 60000;
            this.Timer_AutoLoginWinQ.Tick += new System.EventHandler(this.Timer_AutoLoginWinQ_Tick);
            // 
            // CreateNewCommandMenu2
            // 
            this.CreateNewCommandMenu2.Name = "CreateNewCommandMenu2";
            resources.ApplyResources(this.CreateNewCommandMenu2, "CreateNewCommandMenu2");
            // 
            // toolStrip1
            // 
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ic,
            this.createNew,
            this.toolStripButton1,
            this.toolStripSeparator15,
            this.toolStripButton2,
            this.toolStripSeparator10,
            this.toolStripLabel1,
            this.toolStripLabel3,
            this.toolStripTextBox1,
            this.label_WinQStatus,
            this.winQLabel});
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.ContextMenuStrip = this.contextMenu_CreateNewDoc;
            // 
            // ic
            // 
            this.ic.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ToolStripMenuItem_openHome,
            this.MenuItem_UpdateAddressBook,
            this.ToolStripMenuItem_weibo,
            this.toolStripSeparator12,
            this.ToolStripMenuItem_loginWinQ,
            this.MenuItem_OpenFileTransferLog,
            this.ToolStripMenuItem_setting,
            this.toolStripSeparator13,
            this.ToolStripMenuItem_relogin,
            this.ToolStripMenuItem_checkUpdate,
            this.toolStripSeparator14,
            this.ToolStripMenuItem_exit});
            this.ic.Image = global::miniAlert.Properties.Resources._327_Options_24x24_72;
            resources.ApplyResources(this.ic, "ic");
            this.ic.Name = "ic";
            this.ic.DropDownOpening += new System.EventHandler(this.ic_DropDownOpening);
            // 
            // ToolStripMenuItem_openHome
            // 
            this.ToolStripMenuItem_openHome.Name = "ToolStripMenuItem_openHome";
            resources.ApplyResources(this.ToolStripMenuItem_openHome, "ToolStripMenuItem_openHome");
            this.ToolStripMenuItem_openHome.Click += new System.EventHandler(this.ToolStripMenuItem_openHome_Click);
            // 
            // MenuItem_UpdateAddressBook
            // 
            this.MenuItem_UpdateAddressBook.Name = "MenuItem_UpdateAddressBook";
            resources.ApplyResources(this.MenuItem_UpdateAddressBook, "MenuItem_UpdateAddressBook");
            this.MenuItem_UpdateAddressBook.Click += new System.EventHandler(this.MenuItem_UpdateAddressBook_Click);
            // 
            // ToolStripMenuItem_weibo
            // 
            this.ToolStripMenuItem_weibo.Name = "ToolStripMenuItem_weibo";
            resources.ApplyResources(this.ToolStripMenuItem_weibo, "ToolStripMenuItem_weibo");
            this.ToolStripMenuItem_weibo.Click += new System.EventHandler(this.ToolStripMenuItem_weibo_Click);
            // 
            // toolStripSeparator12
            // 
            this.toolStripSeparator12.Name = "toolStripSeparator12";
            resources.ApplyResources(this.toolStripSeparator12, "toolStripSeparator12");
            // 
            // ToolStripMenuItem_loginWinQ
            // 
            this.ToolStripMenuItem_loginWinQ.Name = "ToolStripMenuItem_loginWinQ";
            resources.ApplyResources(this.ToolStripMenuItem_loginWinQ, "ToolStripMenuItem_loginWinQ");
            this.ToolStripMenuItem_loginWinQ.Click += new System.EventHandler(this.ToolStripMenuItem_loginWinQ_Click);
            // 
            // MenuItem_OpenFileTransferLog
            // 
            this.MenuItem_OpenFileTransferLog.Name = "MenuItem_OpenFileTransferLog";
            resources.ApplyResources(this.MenuItem_OpenFileTransferLog, "MenuItem_OpenFileTransferLog");
            this.MenuItem_OpenFileTransferLog.Click += new System.EventHandler(this.MenuItem_OpenFileTransferLog_Click);
            // 
            // ToolStripMenuItem_setting
            // 
            this.ToolStripMenuItem_setting.Name = "ToolStripMenuItem_setting";
            resources.ApplyResources(this.ToolStripMenuItem_setting, "ToolStripMenuItem_setting");
            this.ToolStripMenuItem_setting.Click += new System.EventHandler(this.ToolStripMenuItem_setting_Click);
            // 
            // toolStripSeparator13
            // 
            this.toolStripSeparator13.Name = "toolStripSeparator13";
            resources.ApplyResources(this.toolStripSeparator13, "toolStripSeparator13");
            // 
            // ToolStripMenuItem_relogin
            // 
            this.ToolStripMenuItem_relogin.Name = "ToolStripMenuItem_relogin";
            resources.ApplyResources(this.ToolStripMenuItem_relogin, "ToolStripMenuItem_relogin");
            this.ToolStripMenuItem_relogin.Click += new System.EventHandler(this.ToolStripMenuItem_relogin_Click);
            // 
            // ToolStripMenuItem_checkUpdate
            // 
            this.ToolStripMenuItem_checkUpdate.Name = "ToolStripMenuItem_checkUpdate";
            resources.ApplyResources(this.ToolStripMenuItem_checkUpdate, "ToolStripMenuItem_checkUpdate");
            this.ToolStripMenuItem_checkUpdate.Click += new System.EventHandler(this.ToolStripMenuItem_checkUpdate_Click);
            // 
            // toolStripSeparator14
            // 
            this.toolStripSeparator14.Name = "toolStripSeparator14";
            resources.ApplyResources(this.toolStripSeparator14, "toolStripSeparator14");
            // 
            // ToolStripMenuItem_exit
            // 
            this.ToolStripMenuItem_exit.Name = "ToolStripMenuItem_exit";
            resources.ApplyResources(this.ToolStripMenuItem_exit, "ToolStripMenuItem_exit");
            this.ToolStripMenuItem_exit.Click += new System.EventHandler(this.ToolStripMenuItem_exit_Click);
            // 
            // createNew
            // 
            this.createNew.Image = global::miniAlert.Properties.Resources._126_Edit_24x24_72;
            resources.ApplyResources(this.createNew, "createNew");
            this.createNew.Name = "createNew";
            // 
            // toolStripButton1
            // 
            this.toolStripButton1.Image = global::miniAlert.Properties.Resources._112_RefreshArrow_Blue_24x24_72;
            resources.ApplyResources(this.toolStripButton1, "toolStripButton1");
            this.toolStripButton1.Name = "toolStripButton1";
            this.toolStripButton1.Click += new System.EventHandler(this.toolStripButton1_Click);
            // 
            // toolStripSeparator15
            // 
            this.toolStripSeparator15.Name = "toolStripSeparator15";
            resources.ApplyResources(this.toolStripSeparator15, "toolStripSeparator15");
            // 
            // toolStripButton2
            // 
            this.toolStripButton2.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            resources.ApplyResources(this.toolStripButton2, "toolStripButton2");
            this.toolStripButton2.Name = "toolStripButton2";
            this.toolStripButton2.Click += new System.EventHandler(this.toolStripButton2_Click);
            // 
            // toolStripSeparator10
            // 
            this.toolStripSeparator10.Name = "toolStripSeparator10";
            resources.ApplyResources(this.toolStripSeparator10, "toolStripSeparator10");
            // 
            // toolStripLabel1
            // 
            this.toolStripLabel1.Name = "toolStripLabel1";
            resources.ApplyResources(this.toolStripLabel1, "toolStripLabel1");
            // 
            // toolStripLabel3
            // 
            this.toolStripLabel3.Name = "toolStripLabel3";
            resources.ApplyResources(this.toolStripLabel3, "toolStripLabel3");
            // 
            // toolStripTextBox1
            // 
            this.toolStripTextBox1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.toolStripTextBox1.Name = "toolStripTextBox1";
            this.toolStripTextBox1.TextBox.MinimumSize = new System.Drawing.Size(130, 0);
            resources.ApplyResources(this.toolStripTextBox1, "toolStripTextBox1");
            this.toolStripTextBox1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.toolStripTextBox1_KeyDown);
            // 
            // label_WinQStatus
            // 
            this.label_WinQStatus.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.label_WinQStatus.ForeColor = System.Drawing.Color.Blue;
            this.label_WinQStatus.Name = "label_WinQStatus";
            resources.ApplyResources(this.label_WinQStatus, "label_WinQStatus");
            // 
            // winQLabel
            // 
            this.winQLabel.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.winQLabel.Name = "winQLabel";
            resources.ApplyResources(this.winQLabel, "winQLabel");
            // 
            // timerTodoCountAlert
            // 
            this.timerTodoCountAlert.Tick += new System.EventHandler(this.timerTodoCountAlert_Tick);
            // 
            // GetMsgTimer
            // 
            this.GetMsgTimer.Tick += new System.EventHandler(this.GetMsgTimer_Tick);
            // 
            // Form1
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ContextMenuStrip = this.contextMenuStrip1;
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.tabControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "Form1";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.Shown += new System.EventHandler(this.Form1_Shown);
            this.Resize += new System.EventHandler(this.Form1_Resize);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.tabControl2.ResumeLayout(false);
            this.tabPage_ad.ResumeLayout(false);
            this.contextMenu_person.ResumeLayout(false);
            this.tabPage_online.ResumeLayout(false);
            this.tabPage_online.PerformLayout();
            this.tabPage_recent.ResumeLayout(false);
            this.contextMenu_reply.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.contextMenu_richeng.ResumeLayout(false);
            this.contextMenu_CreateNewDoc.ResumeLayout(false);
            this.tabPage_netdisk.ResumeLayout(false);
            this.tabPage_netdisk.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.panel_uploadFile.ResumeLayout(false);
            this.panel_uploadFile.PerformLayout();
            this.tabPage_addbook.ResumeLayout(false);
            this.tabPage_schedule.ResumeLayout(false);
            this.tabPage_schedule.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDown_preAlertTime)).EndInit();
            this.tabPage_mail.ResumeLayout(false);
            this.tabPage_todo.ResumeLayout(false);
            this.tabPage_tongzhi.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
