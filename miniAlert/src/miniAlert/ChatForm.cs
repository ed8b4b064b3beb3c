/*
 * Runs the chat window for one contact. Typed or quick-reply text is truncated, wrapped in a
 * "[to:name#id]" header, sent on the shared socket and then echoed into richTextBox1 in styled
 * RTF. On load the form lists the contact's saved RTF logs for the hidden history panel, reads
 * quick replies and the send key from WinQ.xml, and shows a cached avatar or fetches one on a
 * worker thread. On closing it appends the session to the contact's log, moving on to a new
 * numbered file once a log passes 1 MiB, and then unregisters itself from Form1.m_winQ. Dropped or
 * chosen files are handed to FileTransferForm.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Media;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using GarvoTec;
using System.Web;
using System.Diagnostics;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace miniAlert
{
    public partial class ChatForm : Form
    {
        private PictureBox pictureBox1;
        /// <summary>
        /// Conversation id placed after "#" in every outgoing header. It is either passed in or
        /// generated in the constructor, and it is exposed read-only through ID.
        /// </summary>
        private string m_sID = "";
        /// <summary>
        /// The value "CtrlAndEnterKey" makes Ctrl+Enter send. Any other value makes plain Enter
        /// send. ReloadUserSetting may replace it from WinQ.xml.
        /// </summary>
        public string SendMsgKey = "CtrlAndEnterKey";
        /// <summary>
        /// Set and cleared by the Activated/Deactivate handlers, so code outside this class can
        /// tell whether this window is the active one.
        /// </summary>
        public bool fActivated = false;
        public HttpTool http;
        /// <summary>
        /// Socket supplied by the caller. This form only sends on it and never opens or closes it.
        /// </summary>
        public Socket socket;
        private Panel panel1;
        private RichTextBox richTextBox2;
        private ComboBox comboBox1;
        private Label label_selectLog;
        /// <summary>
        /// Popup shown under BTNShowMenu. ReloadUserSetting fills its quick-reply entries and tags
        /// each one "QuickReplyItem" so they can be told apart from other items.
        /// </summary>
        public ContextMenuStrip contextMenuStrip1;
        private Panel panel2;
        private Button button1;
        private Button BTNShowMenu;
        public RichTextBox richTextBox1;
        private Button BTNClose;
        public TextBox textBox2;
        public Button BTNSendMsg;
        private ContextMenuStrip contextMenuStrip2;
        private ToolStripMenuItem menu_copy;
        private ToolStripMenuItem menu_copyAll;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem menu_about;
        private ToolStripMenuItem SendFileMenuItem;
        private ToolStripMenuItem FileTransferLogMenuItem;
        private Button btn_sendFile;
        private OpenFileDialog openFileDialog1;
        private ContextMenuStrip FileTransferMenu;
        public string ID
        {
            get { return this.m_sID; }
        }
        /// <summary>
        /// Contact name. It is used in the message header, the window title, the log file names and
        /// the avatar file name.
        /// </summary>
        public string sTalkWith = "";
        string sMyName = "";
        /// <summary>
        /// Created only when no cached avatar exists; FormClosing checks it so the download does
        /// not keep running after the form closes.
        /// </summary>
        private Thread LoadAvatarThread = null;
        /// <summary>
        /// The title set here is reset by InitializeComponent to "ChatForm", which is why
        /// ChatForm_Load sets the title again.
        /// </summary>
        public ChatForm(string sMyName,string sName, string sID, Socket socket)
        {
            if (sID == "")
            {
                // A GUID string has the form 8-4-4-4-12 hex digits, so keeping the text after the
                // last "-" leaves a 12-character hex id.
                Guid id = Guid.NewGuid();
                this.m_sID = id.ToString();
                this.m_sID = this.m_sID.Substring(this.m_sID.LastIndexOf("-") + 1);
            }
            else
                this.m_sID = sID;

            this.sMyName = sMyName;
            this.sTalkWith = sName;
            this.socket = socket;
            this.Text = "与" + sName + "聊天中";
            InitializeComponent();
        }
        /// <summary>
        /// Sends textBox2 and echoes it locally. A blank or whitespace-only box does nothing. The
        /// box is cleared only after the send succeeds, so the text is kept for a retry if the send
        /// fails.
        /// </summary>
        private void BTNSendMsg_Click(object sender, EventArgs e)
        {
            if (this.textBox2.Text.Trim() != "")
            {
                try
                {
                    // 过长的消息限制为700字，多余的丢弃
                    int len = 700;
                    string s = "";
                    // Length is counted in .NET chars. For example, 750 typed characters become
                    // the first 700, and only those 700 are sent and echoed.
                    if (this.textBox2.Text.Length > len)
                        s = this.textBox2.Text.Substring(0, len);
                    else
                        s = this.textBox2.Text;
                    // 替换掉不能传输的字符
                    s = s.Replace(WinQ.EndChar, ' ');
                    
                    // Wire form, for example: "[to:X#abc]hello" followed by WinQ.EndChar. EndChar
                    // is stripped from the body above so that it only ever appears as this
                    // terminator.
                    byte[] bytes = CommonTools.WinQEncoding.GetBytes("[to:" + this.sTalkWith + "#" + this.m_sID + "]" + s + WinQ.EndChar);
                    // A send that blocks longer than 2000 ms throws a SocketException, which is
                    // shown by the first catch below.
                    this.socket.SendTimeout = 2000; // 发送超时时间
                    this.socket.Send(bytes, bytes.Length, SocketFlags.None);

                    // A line break is added only between entries, so the first message has no
                    // leading blank line.
                    if (richTextBox1.Text != "")
                        richTextBox1.AppendText("\r\n");

                    // The selection style must be set before each AppendText, because the appended
                    // text takes the current selection style: blue name, gray timestamp, then
                    // black indented body.
                    this.richTextBox1.SelectionFont = new Font("宋体", 11, FontStyle.Regular);
                    this.richTextBox1.SelectionIndent = 2;
                    this.richTextBox1.SelectionColor = Color.Blue;
                    this.richTextBox1.AppendText(this.sMyName);

                    this.richTextBox1.SelectionFont = new Font("宋体", 9, FontStyle.Regular);
                    this.richTextBox1.SelectionColor = Color.Gray;
                    this.richTextBox1.AppendText(" " + String.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now) + ":\r\n");
                    this.richTextBox1.SelectionFont = new Font("宋体", 10.5F, FontStyle.Regular);
                    this.richTextBox1.SelectionColor = Color.Black;
                    this.richTextBox1.SelectionIndent = 15;
                    this.richTextBox1.AppendText(s);                    
                    this.richTextBox1.ScrollToCaret();
                    
                    this.textBox2.Text = "";
                }catch(SocketException ex)
                {
                    // Any socket failure leaves the text in textBox2 and nothing is echoed,
                    // because Send throws before the echo code runs.
                    int iErrorCode = ex.ErrorCode;
                    CommonTools.msgbox("提示：对方下线或者网络连接有问题，消息发送不成功。\n\n建议关闭聊天窗口，确认网络连接之后再试。", "", "error"); ;
                }
                catch (Exception ex)
                {
                    CommonTools.msgbox("提示：对方下线或者网络连接有问题，消息发送不成功。\n\n建议关闭聊天窗口，确认网络连接之后再试。\n\n详细信息：\n" + ex.Message, "", "error"); ;
                }

            }

        }

        /// <summary>
        /// Runs after the constructor. It builds the history list, loads the settings and starts or
        /// skips the avatar download.
        /// </summary>
        private void ChatForm_Load(object sender, EventArgs e)
        {
            this.Text = "与 " + this.sTalkWith + " 聊天中";
            this.textBox2.Focus();

            // 聊天记录
            int p = 0;
            string fileName = "";
            if (!Directory.Exists(CommonTools.MainPath + "\\msglog"))
                Directory.CreateDirectory(CommonTools.MainPath + "\\msglog");
            // The pattern "name*.rtf" also matches numbered rollover files such as "name_1.rtf",
            // so every part of the history is listed. It also matches other contacts whose names
            // begin with this one ("name2.rtf"), so only "name.rtf" and "name_N.rtf" are kept.
            string[] logFiles = Directory.GetFiles(CommonTools.MainPath + "\\msglog", this.sTalkWith + "*.rtf");
            for (int i = 0; i < logFiles.Length; i++)
            {
                p = logFiles[i].LastIndexOfAny(new char[] { '\\', '/' });
                if (p != -1)
                    fileName = logFiles[i].Substring(p + 1);
                else
                    fileName = logFiles[i];
                if (!CommonTools.IsMessageLogOf(fileName, this.sTalkWith))
                    continue;
                this.comboBox1.Items.Add(fileName);
            }
            if (this.comboBox1.Items.Count > 0)
            {
                // Setting the index raises comboBox1_SelectedIndexChanged, which is wired in
                // InitializeComponent, so the first log is loaded into richTextBox2 while the
                // panel is still hidden.
                this.comboBox1.SelectedIndex = 0;
            }

            // This also runs when no WinQ.xml exists, so the quick-reply menu always gets at least
            // the two default entries.
            ReloadUserSetting();
           
            // A cached avatar file is reused as is. A download is started only when none exists,
            // and LoadAvatar deletes a failed download so the next open retries it.
            fileName = Form1.mainPath + "\\Avatar\\" + sTalkWith + ".jpg";
            if (!File.Exists(fileName))
            {
                LoadAvatarThread = new Thread(new ThreadStart(this.LoadAvatar));
                LoadAvatarThread.Start();
            }
            else
            {
                this.pictureBox1.ImageLocation = fileName;
            }

        }
      

        public delegate void LoadAvatarDelegate();
        /// <summary>
        /// Runs on LoadAvatarThread. It downloads the contact's avatar with the user's credentials
        /// from Form1 into the Avatar folder, and it creates that folder first if needed.
        /// </summary>
        private void LoadAvatar()
        {
            string name = HttpUtility.UrlEncode(this.sTalkWith);           
            string url = Form1.g_serverName + "/weboa/common/altavikinfo.nsf/GetAvatar?OpenAgent&UserName="+name;
            string sAvatarLocal = Form1.mainPath + "\\Avatar\\" + sTalkWith + ".jpg";

            Directory.CreateDirectory(Form1.mainPath + "\\Avatar");
            http = new HttpTool();

            http.DownloadFileSilent(url, sAvatarLocal, Form1.g_userName, Form1.getUserPassword());
                        
            // 如果文件下载到了本地，显示头像
            if (File.Exists(sAvatarLocal))
            {
                // Only the first 100 characters are read. That is enough to spot the server's
                // error marker at the start of the body without loading a whole image.
                StreamReader sr = new StreamReader(sAvatarLocal, true);
                char[] chars = new char[101];
                sr.Read(chars, 0, 100);

                sr.Close();
                StringBuilder sb = new StringBuilder();
                sb.Append(chars);
                if (sb.ToString().IndexOf("ERROR_") != -1)
                {// 当出错时文件开头有 ERROR_ 字样
                    // The bad file is removed so that File.Exists in ChatForm_Load fails next time
                    // and the download is tried again.
                    File.Delete(sAvatarLocal);
                }
                else
                {
                    // This runs on the worker thread, so the picture box is set on the UI thread.
                    this.BeginInvoke(new LoadAvatarDelegate(delegate { this.pictureBox1.ImageLocation = sAvatarLocal; }));
                }
            }
        }

        /// <summary>
        /// Puts the menu item's caption into textBox2 and runs the normal send path, so truncation,
        /// clearing and the error dialogs behave exactly as for typed text.
        /// </summary>
        private void handleQuickReply(Object sender, EventArgs e)
        {
            ToolStripMenuItem toolStripMenu = (ToolStripMenuItem)sender;
            this.textBox2.Text = toolStripMenu.Text; ;
            this.BTNSendMsg_Click(null, null);
        }

        /// <summary>
        /// Only absolute http, https, ftp and mailto links are opened. Relative text and any other
        /// scheme are ignored.
        /// </summary>
        private void richTextBox1_LinkClicked(object sender, LinkClickedEventArgs e)
        {
            Uri uri;
            if (!Uri.TryCreate(e.LinkText, UriKind.Absolute, out uri))
                return;
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps
                && uri.Scheme != Uri.UriSchemeFtp && uri.Scheme != Uri.UriSchemeMailto)
                return;
            CommonTools.StartBrowser(uri.AbsoluteUri);
        }

        /// <summary>
        /// Saves the session's RTF to disk, then unregisters the form and stops an unfinished
        /// avatar download.
        /// </summary>
        private void ChatForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // 聊天记录
            int no=0;
            string sPath = CommonTools.MainPath + "\\msglog" + ""; ;
            if (!Directory.Exists(sPath))
                Directory.CreateDirectory(sPath);
            sPath = sPath + "\\" + this.sTalkWith + ".rtf";
            // Finds the first log under 1 MiB. Example: name.rtf is 1.2 MiB, so the path becomes
            // name_1.rtf. If that is also too large, "_1.rtf" becomes "_2.rtf", and so on until a
            // file is small enough or does not exist.
            while (File.Exists(sPath))
            {
                FileInfo fi = new FileInfo(sPath);
                if (fi.Length > 1048576)
                {
                    if (no == 0)
                        sPath = sPath.Replace(".rtf", "_1.rtf");
                    else
                        sPath = sPath.Replace("_" + no.ToString() + ".rtf", "_" + (no + 1).ToString() + ".rtf");
                    no++;
                }
                else
                {
                    break;
                }
            }

            string s = "";
            string s1 = "";
            // The existing log is cut at its last "}", which removes the closing brace of its
            // outer RTF group so that more content can follow.
            if (File.Exists(sPath))
            {
                StreamReader sr;
                sr = new StreamReader(sPath, Encoding.ASCII);
                s = sr.ReadToEnd();
                sr.Close();
                int p = s.LastIndexOf("}");
                if (p != -1)
                    s = s.Substring(0, p);
            }
            // When there is old content, the new RTF's leading "{" is dropped, so the old body and
            // the new document share one outer brace pair. An empty or missing log gets the full
            // RTF.
            if (s != "")
                s1 = this.richTextBox1.Rtf.Substring(1);
            else
                s1 = this.richTextBox1.Rtf;

            StreamWriter sw;
            // The file is rewritten whole (append is false) with the old content and the new
            // content joined.
            sw = new StreamWriter(sPath, false, Encoding.ASCII);            
            sw.Write(s + s1);
            sw.Close();

            // 把自己从窗体表里面清除
            Form1.m_winQ.RemoveChatForm(this);
            // The thread is aborted only if it is still running.
            if (LoadAvatarThread != null)
            {
                if (LoadAvatarThread.IsAlive)
                    LoadAvatarThread.Abort();
            }
        }

        /// <summary>
        /// Loads the chosen log file into the history box by its file name within msglog. An empty
        /// name is skipped, and load errors leave the box unchanged.
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.comboBox1.SelectedItem.ToString() != "")
                    this.richTextBox2.LoadFile(CommonTools.MainPath + "\\msglog\\" + this.comboBox1.SelectedItem.ToString());
            }
            catch (Exception ex)
            {
                string str = ex.Message;
            }
        }

        /// <summary>
        /// Shows or hides the history panel. Each step in the show branch is undone with the
        /// opposite sign in the hide branch, so the 170-pixel changes to panel2, panel1 and the
        /// form width must stay paired.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            int offset = 170;
            // The button's own caption holds the toggle state. A caption containing ">>" means the
            // panel is hidden, so changing either caption text changes this check.
            if (((Button)sender).Text.IndexOf(">>") != -1)
            {
                this.panel2.Width -= offset;
                this.panel1.Left -= offset;
                this.panel1.Width += offset;
                this.panel1.Visible = true;
                this.Width += offset;
                this.pictureBox1.Visible = false;
                ((Button)sender).Text = "隐藏记录<<";

                // 首次加载的话，自动加载第一条聊天记录
                if (richTextBox2.Text == "" && comboBox1.Items.Count > 0 && comboBox1.SelectedItem!=null)
                    this.richTextBox2.LoadFile(CommonTools.MainPath + "\\msglog\\" + this.comboBox1.SelectedItem.ToString());
            }
            else
            {
                this.panel2.Width += offset;
                this.panel1.Left += offset;
                this.panel1.Width -= offset;
                this.panel1.Visible = false;
                this.Width -= offset;
                this.pictureBox1.Visible = true;
                ((Button)sender).Text = "聊天记录>>";
            }
        }

        private void BTNClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void ChatForm_Activated(object sender, EventArgs e)
        {
            this.fActivated = true;
        }

        private void ChatForm_Deactivate(object sender, EventArgs e)
        {
            this.fActivated = false;
        }

        /// <summary>
        /// The menu opens just below the button's bottom-left corner. Its quick-reply entries come
        /// from ReloadUserSetting.
        /// </summary>
        private void BTNShowMenu_Click(object sender, EventArgs e)
        {
            Button btnSender = (Button)sender;
            //创建一个Point类型的位置，Point类型表示一个位置( point ) ，这是一个整数 x 坐标和一个整数 y 坐标对.
            Point ptScreen = new Point(0, btnSender.Height);
            //根据button控件，在指定位置（当前是button的左下角）显示contextMenuStrip1控件(已设定有菜单项).
            contextMenuStrip1.Show(btnSender, ptScreen);
        }

        /// <summary>
        /// Catches the send key before textBox2 gets it. Returning true marks the key as handled,
        /// so the multiline box does not also insert a newline.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            bool sendBtnWillKeyEvent = false;

            // The send keys are only special while the input box has focus. Everywhere else Enter
            // keeps its usual meaning.
            if (!this.textBox2.Focused)
                return base.ProcessCmdKey(ref msg, keyData);

            // For example, with SendMsgKey "CtrlAndEnterKey", Ctrl+Enter sends and plain Enter
            // adds a line. With any other value, plain Enter sends.
            if (this.SendMsgKey == "CtrlAndEnterKey")
            {
                if (keyData == (Keys.Enter | Keys.Control))
                    sendBtnWillKeyEvent = true;
            }
            else
            {
                if (keyData == Keys.Enter)
                    sendBtnWillKeyEvent = true;
            }
            if (sendBtnWillKeyEvent)
            {
                this.BTNSendMsg_Click(null, null);
                return true;
            }
            else
                return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Reads WinQ.xml for the send key and the quick replies. It is public so the window's
        /// settings can be reloaded from outside after ChatForm_Load's first call.
        /// </summary>
        public void ReloadUserSetting()
        {
            // 自定义快捷短语
            string setFile = CommonTools.MainPath + "\\WinQ.xml";
            // With no settings file, two defaults are added. Each Insert(0) puts its item on top,
            // so "知道了。" ends up above "好的".
            if (!File.Exists(setFile))
            {
                ToolStripMenuItem toolStripMenu = new ToolStripMenuItem("好的", null, new EventHandler(this.handleQuickReply));
                toolStripMenu.Tag = "QuickReplyItem";
                contextMenuStrip1.Items.Insert(0, toolStripMenu);

                ToolStripMenuItem toolStripMenu1 = new ToolStripMenuItem("知道了。", null, new EventHandler(this.handleQuickReply));
                toolStripMenu1.Tag = "QuickReplyItem";
                contextMenuStrip1.Items.Insert(0, toolStripMenu1);
            }
            else
            {

                try
                {
                    XmlDocument xmlDoc = new XmlDocument();
                    xmlDoc.Load(setFile);
                    // If the file fails to load or parse, the catch is reached before anything
                    // changes, so SendMsgKey and the menu keep their previous state.
                    XmlNode xmlNode = xmlDoc.SelectSingleNode("/WinQ/SendMsgKey");
                    if (xmlNode != null)
                        this.SendMsgKey = xmlNode.InnerText;
                    XmlNodeList nodeList = xmlDoc.SelectNodes("/WinQ/QuickReply/item");

                    // 移除原来已经生成的控件
                    for (int i = 0; i < contextMenuStrip1.Items.Count; i++)
                    {
                        // Only tagged quick-reply items are removed. Decrementing i after RemoveAt
                        // keeps the next item, which has shifted into index i, from being skipped.
                        if ((string)contextMenuStrip1.Items[i].Tag == "QuickReplyItem")
                        {
                            contextMenuStrip1.Items.RemoveAt(i);
                            --i;
                        }
                    }

                    if (nodeList.Count > 0)
                    {
                        // Items are inserted at index 0 in reverse order, so they appear at the
                        // top of the menu in the same order as in the XML.
                        for (int i = nodeList.Count - 1; i >= 0; --i)
                        {
                            ToolStripMenuItem toolStripMenu = new ToolStripMenuItem(nodeList[i].InnerText, null, new EventHandler(this.handleQuickReply));
                            toolStripMenu.Tag = "QuickReplyItem";
                            contextMenuStrip1.Items.Insert(0, toolStripMenu);
                        }
                    }
                    else
                    {
                        ToolStripMenuItem toolStripMenu = new ToolStripMenuItem("好的", null, new EventHandler(this.handleQuickReply));
                        toolStripMenu.Tag = "QuickReplyItem";
                        contextMenuStrip1.Items.Insert(0, toolStripMenu);

                        ToolStripMenuItem toolStripMenu1 = new ToolStripMenuItem("知道了。", null, new EventHandler(this.handleQuickReply));
                        toolStripMenu1.Tag = "QuickReplyItem";
                        contextMenuStrip1.Items.Insert(0, toolStripMenu1);
                    }
                }
                catch(Exception ex)
                {
                   string ss= ex.Message;

                }
            }
        }

        private void contextMenuStrip2_Opening(object sender, CancelEventArgs e)
        {
            // 当没有选中任何内容时禁用相关按钮
            RichTextBox r = (RichTextBox)contextMenuStrip2.SourceControl;

            // contextMenuStrip2 is shared by richTextBox1 and richTextBox2. SourceControl gives
            // the box that was right-clicked, and Copy is disabled in that box when nothing is
            // selected.
            if (r.SelectedText == "")
                this.menu_copy.Enabled = false;
            else
                this.menu_copy.Enabled = true;
        }

        private void menu_copy_Click(object sender, EventArgs e)
        {
            RichTextBox r = (RichTextBox)contextMenuStrip2.SourceControl;

            // Only plain text is placed on the clipboard, so colors and fonts are dropped.
            Clipboard.SetData(DataFormats.Text, r.SelectedText);

        }

        private void menu_copyAll_Click(object sender, EventArgs e)
        {
            RichTextBox r = (RichTextBox)contextMenuStrip2.SourceControl;
            Clipboard.SetData(DataFormats.Text, r.Text);
        }

        private void menu_about_Click(object sender, EventArgs e)
        {
            AboutForm f = new AboutForm();
            f.ShowDialog();
        }

        /// <summary>
        /// Opens the send-file or transfer-log menu just below the button.
        /// </summary>
        private void btn_sendFile_Click(object sender, EventArgs e)
        {
            Control btnSender = (Control )sender;
            //创建一个Point类型的位置，Point类型表示一个位置( point ) ，这是一个整数 x 坐标和一个整数 y 坐标对.
            Point ptScreen = new Point(0, btnSender.Height);
            //根据button控件，在指定位置（当前是button的左下角）显示FileTransferMenu控件(已设定有菜单项).
            FileTransferMenu.Show(btnSender, ptScreen);
        }

        /// <summary>
        /// Collects the dropped paths and opens FileTransferForm modally. Only after it returns OK
        /// is a chat line naming the first file sent.
        /// </summary>
        private void ChatForm_DragDrop(object sender, DragEventArgs e)
        {
            Array droppedFiles = (Array)(e.Data.GetData(DataFormats.FileDrop));
            string[] FileNames = new string[droppedFiles.Length];
            for (int i = 0; i < droppedFiles.Length; i++)
                FileNames[i] = droppedFiles.GetValue(i).ToString();
            FileTransferForm transferForm = new FileTransferForm();
            transferForm.FileNames = FileNames;
            transferForm.sendTo = sTalkWith;
            if (transferForm.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    // SendMsg does not catch errors itself, so the socket failure is reported
                    // here.
                    SendMsg("发送文件：" + FileNames[0]);
                }
                catch (Exception ex)
                {
                    CommonTools.msgbox("提示：对方下线或者网络连接有问题，消息发送不成功。\n\n建议关闭聊天窗口，确认网络连接之后再试。\n\n详细信息：\n" + ex.Message, "", "error");
                }
            }
        }

        private void ChatForm_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                Array droppedFiles = (Array)(e.Data.GetData(DataFormats.FileDrop));
                // The whole drop is refused when any item's attributes include Directory. Otherwise
                // the link effect is shown.
                for (int i = 0; i < droppedFiles.Length; i++)
                {
                    FileInfo fi = new FileInfo(droppedFiles.GetValue(i).ToString());
                    if ((fi.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
                    {
                        e.Effect = DragDropEffects.None;
                        return;
                    }
                    else
                        e.Effect = DragDropEffects.Link;
                }
                // Reached only when no dropped item is a directory. DragDrop is raised only for a
                // non-None effect, so folders never reach ChatForm_DragDrop.
                e.Effect = DragDropEffects.Link;
            }
            else
                e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// Uses the same truncation, header and styled echo as BTNSendMsg_Click, but takes the text
        /// as an argument, leaves textBox2 untouched and lets send exceptions reach the caller.
        /// </summary>
        private void SendMsg(string text)
        {
            // 过长的消息限制为700字，多余的丢弃
            int len = 700;
            string s = "";
            if (text.Length > len)
                s = text.Substring(0, len);
            else
                s = text;
            // 替换掉不能传输的字符
            s = s.Replace(WinQ.EndChar, ' ');

            byte[] bytes = CommonTools.WinQEncoding.GetBytes("[to:" + this.sTalkWith + "#" + this.m_sID + "]" + s + WinQ.EndChar);
            this.socket.SendTimeout = 2000; // 发送超时时间
            this.socket.Send(bytes, bytes.Length, SocketFlags.None);

            if (richTextBox1.Text != "")
                richTextBox1.AppendText("\r\n");

            this.richTextBox1.SelectionFont = new Font("宋体", 11, FontStyle.Regular);
            this.richTextBox1.SelectionIndent = 2;
            this.richTextBox1.SelectionColor = Color.Blue;
            this.richTextBox1.AppendText(this.sMyName);

            this.richTextBox1.SelectionFont = new Font("宋体", 9, FontStyle.Regular);
            this.richTextBox1.SelectionColor = Color.Gray;
            this.richTextBox1.AppendText(" " + String.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now) + ":\r\n");
            this.richTextBox1.SelectionFont = new Font("宋体", 10.5F, FontStyle.Regular);
            this.richTextBox1.SelectionColor = Color.Black;
            this.richTextBox1.SelectionIndent = 15;
            this.richTextBox1.AppendText(s);
            this.richTextBox1.ScrollToCaret();
        }

        /// <summary>
        /// Lets the user pick a single file and opens FileTransferForm without a modal wait. Unlike
        /// drag-and-drop, no chat line is sent.
        /// </summary>
        private void SendFileMenuItem_Click(object sender, EventArgs e)
        {
            openFileDialog1.Multiselect = false;
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                 FileTransferForm transferForm = new FileTransferForm();
                transferForm.FileNames = openFileDialog1.FileNames;
                transferForm.sendTo = sTalkWith;
                transferForm.Show();   
            }
        }

        private void FileTransferLogMenuItem_Click(object sender, EventArgs e)
        {
            bool hasShow = false;

            // Reuses an open log window by matching its Name to "FileTransferLogForm". A second
            // log window is created only when no such form is found.
            foreach (Form f in Application.OpenForms)
            {
                if (f.Name == "FileTransferLogForm")
                {
                    hasShow = true;
                    f.Activate();
                }
            }

            if (!hasShow)
            { 
            FileTransferLogForm logForm = new FileTransferLogForm();
            logForm.Show();
            }

        }

        

        private void panel2_Paint(object sender, PaintEventArgs e)
        {

        }

       
    }
}
