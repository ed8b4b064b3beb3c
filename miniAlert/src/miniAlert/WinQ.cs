/*
 * Keeps a TCP connection to a chat server for one user, turns server messages into chat windows,
 * file notices and a shared list of users and states, and reports the user's own state. Login
 * starts a worker thread that connects and sends a login line; on the reply "[server:login]ok" it
 * starts RecvThread, which issues one BeginReceive at a time and waits on waitEvent until
 * RecvCallback finishes. RecvCallback decodes the bytes, rebuilds messages that end with EndChar,
 * and passes each one to ProcessCommand, which parses the "[name:value]text" form. Form work is
 * queued to parentForm with BeginInvoke, and m_winQUsers is guarded by Form1.onlineUserLock. Two
 * thread-pool timers watch for idle input and resend the current state while logged on.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace miniAlert
{
    /// <summary>
    /// Every own-state change goes through OnWinQStateChange, so subscribers and the chat controls
    /// follow m_sUserState; the state strings are compared literally throughout, so a new state
    /// value must be handled at each comparison.
    /// </summary>
    public class WinQ
    {
        /// <summary>
        /// Ends every message in both directions: outgoing lines are built with it appended, and
        /// RecvCallback splits incoming text on it, so it must not appear inside a message body.
        /// </summary>
        public const char EndChar = '§';

        public event EventHandler<RecentContactChangeEventArgs> RecentContactChange;
        /// <summary>
        /// Raised synchronously on the caller's thread; OpenChatForm calls it on the UI thread
        /// before looking for a chat window.
        /// </summary>
        protected virtual void OnRecentContactChange(RecentContactChangeEventArgs e)
        {
            if (RecentContactChange != null)
            {
                RecentContactChange(this, e);
            }
        }

        public event EventHandler<WinQEventArgs> WinQStateChange;
        /// <summary>
        /// Can be called from the login, receive or timer thread, so chat controls are changed
        /// through parentForm.BeginInvoke rather than directly; the handler is copied first so a
        /// subscriber leaving after the null check cannot cause a null call.
        /// </summary>
        protected virtual void OnWinQStateChange(WinQEventArgs e)
        {
            EventHandler<WinQEventArgs> handler = WinQStateChange;
            //disable the chatform's control
            try
            {
                // Any exception here, such as a form without a live handle, is swallowed so the
                // state event still reaches subscribers.
                parentForm.BeginInvoke(new DisableChatControlDelegate(DisableChatControl), new object[] { e.UserState });
            }
            catch (Exception ex)
            {
                string s = ex.Message;
            }
            // Entering "离线" empties the user list under the same lock ProcessCommand uses, so
            // GetUserState then returns "离线" for every name.
            if (e.UserState == "离线")
                lock (Form1.onlineUserLock) m_winQUsers.Clear();
            if (handler != null)
            {
                handler(this, e);
            }
        }

        public event EventHandler<WinQEventArgs> WinQOnlineUserChange;
        /// <summary>
        /// ProcessCommand raises this with a null argument, so handlers must not read e.
        /// </summary>
        protected virtual void OnWinQOnlineUserChange(WinQEventArgs e)
        {
            EventHandler<WinQEventArgs> handler = WinQOnlineUserChange;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Folder of the running assembly; LogDebugInfo writes its log file here.
        /// </summary>
        public string sMainPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
        /// <summary>
        /// Holds the host part only; the constructor strips scheme, port and path.
        /// </summary>
        public string serverName = "";
        public string userName = "";
        public int iPort = 0;

        /// <summary>
        /// Paces RecvThread: it is reset before each BeginReceive and set in RecvCallback's finally
        /// block or by Quit, so only one receive is outstanding at a time.
        /// </summary>
        public AutoResetEvent waitEvent = new AutoResetEvent(false);
        /// <summary>
        /// True only between a successful login reply and a disconnect; Login and both timer
        /// callbacks check it.
        /// </summary>
        public bool fWinQLogon = false;
        /// <summary>
        /// Loop condition of RecvThread; clearing it ends the loop after the current receive
        /// completes.
        /// </summary>
        private bool KeepAlive = true;

        private Form1 parentForm = null;
        /// <summary>
        /// Serializes LogDebugInfo writes coming from different threads.
        /// </summary>
        private object LogFileLock = 88;
        /// <summary>
        /// Open ChatForm instances, added by OpenChatForm and removed by RemoveChatForm;
        /// DisableChatControl and OpenChatForm read it on the UI thread.
        /// </summary>
        public ArrayList chatFormList = null;
        /// <summary>
        /// WinQUser entries with name and state; every read and write in this class takes
        /// Form1.onlineUserLock first.
        /// </summary>
        public ArrayList m_winQUsers = new ArrayList(1);

        /// <summary>
        /// Every ChatForm created by OpenChatForm receives this same socket instance.
        /// </summary>
        public Socket socket = null;

        private string m_sUserState = "";
        private bool m_fRepeatLogin = false;

        /// <summary>
        /// Holds the text after the last EndChar of a read, which is the start of a message not yet
        /// complete; RecvCallback puts it in front of the next complete part.
        /// </summary>
        private StringBuilder g_stringBuffer = new StringBuilder(4096);
        /// <summary>
        /// Kept across reads for that reason and reset on each new login, so leftover bytes from an
        /// earlier connection are not joined to the new stream.
        /// </summary>
        private Decoder g_decoder = CommonTools.WinQEncoding.GetDecoder();//a character may be split across two reads

        //for detect user's action
        private System.Threading.Timer Timer_CheckInputState;
        /// <summary>
        /// Both timers run from construction on thread-pool threads, also while logged off; their
        /// callbacks do nothing unless fWinQLogon is true.
        /// </summary>
        private System.Threading.Timer Timer_SendMyState;
        /// <summary>
        /// Layout for GetLastInputInfo; cbSize must be set to the struct size before the call.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        struct LASTINPUTINFO
        {
            [MarshalAs(UnmanagedType.U4)]
            public Int32 cbSize;
            /// <summary>
            /// dwTime is the tick count of the last input event, compared with
            /// Environment.TickCount in Timer_CheckInputState_Tick.
            /// </summary>
            [MarshalAs(UnmanagedType.U4)]
            public UInt32 dwTime;
        }
        [DllImport("user32.dll")]
        static extern bool GetLastInputInfo(ref LASTINPUTINFO plii);

        /// <summary>
        /// Single receive buffer reused by every BeginReceive; waitEvent keeps only one read
        /// writing into it at a time.
        /// </summary>
        private byte[] buffWinQ = new byte[4096];//buffer for WinQServer


        /// <summary>
        /// Own state as last set by the login flow, the receive path or the idle timer;
        /// Timer_SendMyState_Tick sends this value.
        /// </summary>
        public string UserState
        {
            get
            {
                return m_sUserState;
            }
        }

        /// <summary>
        /// Set when the server sends "[server:repeatlogin]" and cleared on the next successful
        /// login.
        /// </summary>
        public bool RepeatLogin
        {
            get
            {
                return m_fRepeatLogin;
            }
        }

        //constructors
        public WinQ(Form form, string sYourName, string server, int port)
        {
            serverName = server.ToLower().Replace("http://", "");
            serverName = serverName.Replace("https://", "");

            int i = serverName.IndexOf(":");
            if (i != -1)
                serverName = serverName.Substring(0, i);
            // The '/' cut handles a path with no port, so "host/app" becomes "host".
            i = serverName.IndexOf("/");
            if (i != -1)
                serverName = serverName.Substring(0, i);

            userName = sYourName;
            iPort = port;
            // The cast requires the form to be a Form1; any other Form throws InvalidCastException
            // here.
            parentForm = (Form1)form;

            m_sUserState = "离线";

            //检测用户操作的计时器
            Timer_CheckInputState = new System.Threading.Timer(
                new System.Threading.TimerCallback(Timer_CheckInputState_Tick), null, 0, 5000);
            // Both timers have due time 0, so the first idle check runs before any login and
            // returns at once because fWinQLogon is still false.
            Timer_SendMyState = new System.Threading.Timer(
                new System.Threading.TimerCallback(Timer_SendMyState_Tick), null, 0, 30000);
            chatFormList = new ArrayList();
        }

        //立即显示传文件的log界面
        public void OpenFileTransferLog(Form f, string from)
        {
            // Runs on the UI thread, queued by ProcessCommand. An existing log form is refreshed
            // and retitled instead of opening a second one, and in both cases its window is
            // flashed.
            if (f != null)
            {
                FileTransferLogForm newForm = (FileTransferLogForm)f;
                newForm.webBrowser1.Refresh();
                newForm.Text = from + "发给你文件";
                CommonTools.FlashWindow(newForm.Handle, true);
            }
            else
            {
                FileTransferLogForm newForm = new FileTransferLogForm();
                newForm.Text = from + "发给你文件";
                newForm.Show();
                CommonTools.FlashWindow(newForm.Handle, true);
            }
        }
        //获取一个用户的状态
        public string GetUserState(string name)
        {
            // Returns "離线"-style default "离线" for a name that is not in the list; if a name
            // appears twice, the first entry wins.
            string state = "离线";
            lock (Form1.onlineUserLock)
            {
                for (int j = 0; j < m_winQUsers.Count; j++)
                {
                    WinQUser user = (WinQUser)m_winQUsers[j];
                    if (user.Name == name)
                    {
                        state = user.State;
                        break;
                    }
                }
            }

            return state;
        }

        //登录WinQ服务器
        public void Login()
        {
            // Does nothing with an empty user name or when already logged on; the connect runs on
            // a new thread so the caller is not blocked by DNS, the connect or the wait for the
            // reply.
            if (userName != "" && !fWinQLogon)
            {
                System.Threading.Thread nThread = new System.Threading.Thread(new ThreadStart(LoginThreadProc));
                nThread.Start();
            }
        }
        private void LoginThreadProc()
        {
            try
            {
                // "登录中.." is published first so chat input is disabled during the attempt.
                m_sUserState = "登录中..";
                WinQEventArgs ee = new WinQEventArgs(m_sUserState);
                OnWinQStateChange(ee);

                //login
                IPAddress hostadd = Array.Find(Dns.GetHostAddresses(serverName), a => a.AddressFamily == AddressFamily.InterNetwork);
                // hostadd is the first IPv4 address of serverName; if there is none it is null,
                // the IPEndPoint constructor throws, and the catch publishes "离线".
                IPEndPoint ep = new IPEndPoint(hostadd, iPort);

                socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // Applies to the synchronous Receive of the login reply: if the server stays
                // silent for 15 seconds, Receive throws and control goes to the catch.
                socket.ReceiveTimeout = 15000;//15 seconds
                socket.Connect(ep);

                // The login line has the form "[login:name]" followed by Form1.g_password and
                // EndChar.
                Byte[] msg = CommonTools.WinQEncoding.GetBytes(@"[login:" + userName + "]" + Form1.g_password + EndChar);

                int bytesSent = socket.Send(msg, 0, msg.Length, SocketFlags.None);

                string text = "";
                byte[] buffer = new byte[1024];
                // The reply is read in one Receive of at most 1024 bytes and must equal
                // "[server:login]ok" exactly, with no EndChar; a reply split across reads or with
                // extra data counts as a failure.
                int i = socket.Receive(buffer, buffer.Length, SocketFlags.None);
                if (i > 0)
                    text = CommonTools.WinQEncoding.GetString(buffer, 0, i);

                if (text != "[server:login]ok")
                {
                    socket.Close();
                    KeepAlive = false;
                    fWinQLogon = false;

                    m_sUserState = "离线";
                    ee = new WinQEventArgs(m_sUserState);
                    OnWinQStateChange(ee);
                    return;
                }
                else
                {
                    KeepAlive = true;
                    fWinQLogon = true;
                    m_fRepeatLogin = false;

                    m_sUserState = "在线";
                    ee = new WinQEventArgs(m_sUserState);
                    OnWinQStateChange(ee);

                    g_decoder.Reset();//a new connection starts no character
                    //创建receive thread
                    System.Threading.Thread nThread = new System.Threading.Thread(new ThreadStart(RecvThread));
                    // From here on RecvThread reads all incoming data; the login reply is the only
                    // synchronous Receive.
                    nThread.Start();

                    // Requests the user list; the reply comes back as a "server" command with
                    // value "onlineuser" and is merged in ProcessCommand.
                    msg = CommonTools.WinQEncoding.GetBytes(@"[getonlineuser:xx]xx" + EndChar);
                    socket.Send(msg, 0, msg.Length, SocketFlags.None);
                }
            }
            catch (Exception ex)
            {
                // A failure in DNS, connect, send or receive ends here: the socket is closed if it
                // was created, and the state becomes "离线".
                string s = ex.Message;
                if (socket != null) socket.Close();
                KeepAlive = false;
                fWinQLogon = false;

                m_sUserState = "离线";
                WinQEventArgs ee = new WinQEventArgs(m_sUserState);
                OnWinQStateChange(ee);
            }
        }
        //接受响应 --- using thread
        private void RecvThread()
        {
            // Each pass issues one BeginReceive and blocks until RecvCallback signals waitEvent,
            // so callbacks never overlap. KeepAlive is checked again after every callback, which
            // is how the error paths and Quit stop the loop.
            try
            {
                while (KeepAlive)
                {
                    waitEvent.Reset();
                    socket.BeginReceive(buffWinQ, 0, buffWinQ.Length, SocketFlags.None,
                        new AsyncCallback(RecvCallback), null);
                    waitEvent.WaitOne();
                }
            }
            catch (Exception ex)
            {
                string s = ex.Message;
                // An exception from BeginReceive, for instance on a closed socket, is shown in a
                // message box.
                CommonTools.msgbox(ex.Message, "RecvThreadAsync:", "error");
            }
            finally
            {
                // The finally block always publishes "离线" when the loop ends, even if a callback
                // already did, so subscribers can see that state twice.
                fWinQLogon = false;
                m_sUserState = "离线";
                WinQEventArgs ee = new WinQEventArgs(m_sUserState);
                OnWinQStateChange(ee);
            }
        }
        //接受响应 --- method Called by BeginReceive
        public void RecvCallback(IAsyncResult ar)
        {
            int i;
            int j = 0;
            string gb_text = "";
            string gb_text1 = "";

            try
            {
                // EndReceive returns 0 when the server closes the connection, which leads to the
                // else branch below.
                int bytesReceived = socket.EndReceive(ar);
                if (bytesReceived > 0)
                {
                    // GetCharCount does not change the decoder's state, so the count matches what
                    // GetChars then produces, including bytes carried over from the previous read.
                    char[] chars = new char[g_decoder.GetCharCount(buffWinQ, 0, bytesReceived)];
                    gb_text = new string(chars, 0, g_decoder.GetChars(buffWinQ, 0, bytesReceived, chars, 0));
                    // Only the last EndChar matters: text before it holds whole messages, text
                    // after it starts the next one. With the buffer holding "ab" and a read of
                    // "c§d§e", j is 3, gb_text1 becomes "abc§d", and the buffer is cleared and
                    // then holds "e".
                    j = gb_text.LastIndexOf(@"§");
                    if (j == -1)
                    {
                        // There is no terminator in this read, so the whole text waits for a later
                        // read and nothing is dispatched.
                        g_stringBuffer.Append(gb_text);
                    }
                    else
                    {
                        gb_text1 = gb_text.Substring(0, j);
                        if (g_stringBuffer.Length > 0)
                        {
                            gb_text1 = g_stringBuffer.ToString() + gb_text1;
                            g_stringBuffer.Remove(0, g_stringBuffer.Length);
                        }
                        if (j < gb_text.Length - 1)
                        {
                            g_stringBuffer.Append(gb_text.Substring(j + 1));
                        }
                    }

                    // The split gives one entry per message, handled on this callback thread
                    // before waitEvent is set. A read of "x§§" dispatches "x" and an empty entry,
                    // which ProcessCommand ignores because its name parses as "".
                    if (gb_text1 != "")
                    {
                        string[] commands = gb_text1.Split(EndChar);
                        for (i = 0; i < commands.Length; i++)
                        {
                            ProcessCommand(commands[i]);
                        }
                    }
                }
                else
                {
                    // When the server closes the connection, the socket is shut down, the list is
                    // cleared and "离线" is published; the return still runs finally, which lets
                    // RecvThread see KeepAlive as false.
                    try
                    {
                        socket.Shutdown(SocketShutdown.Both);
                        socket.Close();
                    }
                    catch (Exception ee)
                    {
                        gb_text1 = ee.Message;
                    }
                    lock (Form1.onlineUserLock) m_winQUsers.Clear();
                    KeepAlive = false;
                    fWinQLogon = false;

                    m_sUserState = "离线";
                    WinQEventArgs eee = new WinQEventArgs(m_sUserState);
                    OnWinQStateChange(eee);
                    return;
                }
            }
            catch (ObjectDisposedException dex)
            {
                // After Quit or another path closes the socket, a disposed socket only changes
                // state and logs nothing; other disposed objects are ignored.
                if (dex.ObjectName.IndexOf("Socket") != -1)
                {
                    KeepAlive = false;
                    fWinQLogon = false;
                    m_sUserState = "离线";
                    WinQEventArgs eee = new WinQEventArgs(m_sUserState);
                    OnWinQStateChange(eee);
                }
            }
            catch (Exception ex)
            {
                // Other errors are written to the debug log and end the connection in the same way
                // as a close by the server.
                LogDebugInfo("RecvCallBack:\r\n" +
                    ex.Message + "\r\n" + ex.StackTrace);
                try { socket.Shutdown(SocketShutdown.Both); socket.Close(); } catch (Exception ee) { gb_text1 = ee.Message; }

                KeepAlive = false;
                fWinQLogon = false;
                m_sUserState = "离线";
                WinQEventArgs eee = new WinQEventArgs(m_sUserState);
                OnWinQStateChange(eee);
                return;
            }
            finally
            {
                // Always signals RecvThread, on success and on every failure path, so its WaitOne
                // returns after each callback.
                waitEvent.Set();
            }
        }
        //响应命令行
        private void ProcessCommand(string sText)
        {
            // Handles one message without its EndChar, in the form "[name:value]text"; for
            // "[from:peer#3]hello" the name is "from", the value is "peer#3" and the text is
            // "hello".
            Console.WriteLine("WinQ ProcessCommand:" + sText);
            int i = 0;
            int j = 0;
            int iEnd = 0;
            string sCommandType = "";
            string sCommandValue = "";

            string sChatFormID = "";
            string sTalkWith = "";
            string sState = "";
            string sText1 = "";
            bool isInForm = false;

            try
            {
                sCommandType = GetCommandName(sText);
                sCommandValue = GetCommandValue(sText);
                sText1 = GetText(sText);

                // Any message whose text is exactly "$USEROFFLINE$" is dropped before dispatch.
                if (sText1 == "$USEROFFLINE$")
                    return;

                switch (sCommandType)
                {
                    case "from":
                        // The value is split at its last '#': "peer#3" gives sender "peer" and
                        // chat form ID "3". A value without '#' is the sender alone with an empty
                        // ID, so a sender name may itself contain '#'.
                        iEnd = sCommandValue.LastIndexOf("#");
                        if (iEnd != -1)
                        {
                            sChatFormID = sCommandValue.Substring(iEnd + 1);
                            sTalkWith = sCommandValue.Substring(0, iEnd);
                        }
                        else
                        {
                            sChatFormID = "";
                            sTalkWith = sCommandValue;
                        }

                        // A text that contains "$FILEID:" is a file notice rather than chat; the
                        // log form is shown for the sender instead of a chat window.
                        if (sText1.IndexOf("$FILEID:") != -1)//文件传输无需显示在界面
                        {
                            string fileid = CommonTools.Right(sText1, ":");
                            bool isFormOpened = false;
                            // Each open form named "FileTransferLogForm" gets a refresh queued to
                            // the UI thread, and a new log form is opened only when none is found.
                            foreach (Form f in Application.OpenForms)
                            {
                                if (f.Name == "FileTransferLogForm")
                                {
                                    isFormOpened = true;
                                    parentForm.BeginInvoke(new OpenFileTransferLogDelegate(
                                        OpenFileTransferLog), new object[] { f, sTalkWith });
                                }
                            }
                            if (!isFormOpened)
                                parentForm.BeginInvoke(new OpenFileTransferLogDelegate(
                                    OpenFileTransferLog), new object[] { null, sTalkWith });
                        }
                        else
                            parentForm.BeginInvoke(new OpenChatFormDelegate(
                        OpenChatForm), new object[] { sChatFormID, sTalkWith, sText1 });
                        break;
                    case "server":
                        // The whole merge runs under Form1.onlineUserLock, so GetUserState never
                        // sees a half-updated list.
                        lock (Form1.onlineUserLock)
                        {
                            if (sCommandValue == "onlineuser")//服务器返回的在线用户列表
                            {
                                // The text is a ';'-separated list of "name:state" items:
                                // "u1:离开;u2" sets u1 to "离开" and u2, which has no ':', to "在线".
                                // Every entry that matches a name is updated in place and new
                                // names are appended; users missing from the list keep their
                                // entries.
                                string[] texts = sText1.Split(';');
                                for (i = 0; i < texts.Length; i++)
                                {
                                    iEnd = texts[i].IndexOf(":");
                                    if (iEnd != -1)
                                    {
                                        sTalkWith = texts[i].Substring(0, iEnd);
                                        sState = texts[i].Substring(iEnd + 1);
                                    }
                                    else
                                    {
                                        sTalkWith = texts[i];
                                        sState = "在线";
                                    }

                                    isInForm = false;
                                    for (j = 0; j < m_winQUsers.Count; j++)
                                    {
                                        WinQUser user = (WinQUser)m_winQUsers[j];
                                        if (user.Name == sTalkWith)
                                        {
                                            isInForm = true;
                                            user.State = sState;
                                            m_winQUsers[j] = user;
                                        }
                                    }
                                    if (!isInForm)
                                        m_winQUsers.Add(new WinQUser(sTalkWith, sState));
                                }
                                // Raised once per list while still inside the lock; a handler on
                                // this thread can take Form1.onlineUserLock again, because Monitor
                                // locks are re-entrant.
                                OnWinQOnlineUserChange(null);
                            }
                            else if (sCommandValue == "repeatlogin")
                                m_fRepeatLogin = true;
                        }
                        break;
                    // Uses the same "name:state" list as "onlineuser", but an item without ':'
                    // means "离线" instead of "在线", and the change event is raised after the lock is
                    // released.
                    case "userstate":
                        lock (Form1.onlineUserLock)
                        {
                            string[] texts = sText1.Split(';');
                            for (i = 0; i < texts.Length; i++)
                            {
                                isInForm = false;
                                iEnd = texts[i].IndexOf(":");
                                if (iEnd != -1)
                                {
                                    sTalkWith = texts[i].Substring(0, iEnd);
                                    sState = texts[i].Substring(iEnd + 1);
                                }
                                else
                                {
                                    sTalkWith = texts[i];
                                    sState = "离线";
                                }

                                for (j = 0; j < m_winQUsers.Count; j++)
                                {
                                    WinQUser user = (WinQUser)m_winQUsers[j];
                                    if (user.Name == sTalkWith)
                                    {
                                        isInForm = true;
                                        user.State = sState;
                                        m_winQUsers[j] = user;
                                    }
                                }
                                if (!isInForm)
                                    m_winQUsers.Add(new WinQUser(sTalkWith, sState));
                            }
                        }
                        OnWinQOnlineUserChange(null);
                        break;
                    default:
                        break;
                }
            }
            catch (ObjectDisposedException dex)
            {
                // As in RecvCallback, only a disposed socket changes the state here.
                if (dex.ObjectName.IndexOf("Socket") != -1)
                {
                    KeepAlive = false;
                    fWinQLogon = false;
                    m_sUserState = "离线";
                    WinQEventArgs eee = new WinQEventArgs(m_sUserState);
                    OnWinQStateChange(eee);
                }
            }
            catch (Exception ex)
            {
                // Other errors are logged and close the connection; KeepAlive set to false ends
                // RecvThread once the enclosing callback sets waitEvent.
                LogDebugInfo("ProcessCommand:\r\n" +
                    ex.Message + "\r\n" + ex.StackTrace);
                socket.Shutdown(SocketShutdown.Both);
                socket.Close();

                KeepAlive = false;
                fWinQLogon = false;
                m_sUserState = "离线";
                WinQEventArgs eee = new WinQEventArgs(m_sUserState);
                OnWinQStateChange(eee);
            }

        }

        //移除一个ChatForm
        public void RemoveChatForm(ChatForm f)
        {
            // ArrayList.Remove compares with Equals and removes only the first occurrence; a form
            // that is not in the list is ignored.
            chatFormList.Remove(f);
        }

        //退出程序
        public void Quit()
        {
            // The flags are cleared before closing, so a pending receive that fails on the closed
            // socket finds KeepAlive false; waitEvent.Set then wakes RecvThread in case it is
            // still waiting. If no socket exists yet, the null reference is caught and ignored.
            KeepAlive = false;
            fWinQLogon = false;
            try
            {
                socket.Shutdown(SocketShutdown.Both);
                socket.Close();
            }
            catch (Exception ex)
            {
                string s = ex.Message;
            }

            waitEvent.Set();
        }
        /// <summary>
        /// Delegate types passed to Control.BeginInvoke to queue work onto parentForm's UI thread.
        /// </summary>
        public delegate void UpdateOnlineUserDisplayDelegate();
        public delegate void UpdateMessageLogDelegate(string s);
        public delegate void OpenChatFormDelegate(string sChatFormID, string sTalkWith, string sText);
        public delegate void OpenFileTransferLogDelegate(Form form, string from);
        public delegate void LoginWinQDelegate();
        public delegate void DisableChatControlDelegate(string sUserState);

        //向RichTextBox中增添富文本
        public void AppendRTFText(RichTextBox rtb, string sName, string sText)
        {
            if (rtb.Text != "")
                rtb.AppendText("\r\n");
            rtb.SelectionFont = new System.Drawing.Font("宋体", 11, System.Drawing.FontStyle.Regular); ;
            rtb.SelectionIndent = 2;
            rtb.SelectionColor = System.Drawing.Color.Blue;
            rtb.AppendText(sName);

            rtb.SelectionFont = new System.Drawing.Font("宋体", 9, System.Drawing.FontStyle.Regular); ;
            rtb.SelectionColor = System.Drawing.Color.Gray;
            rtb.AppendText(" " + string.Format("{0:yyyy-MM-dd HH:mm:ss}", DateTime.Now) + ":\r\n");

            rtb.SelectionFont = new System.Drawing.Font("宋体", 10.5f, System.Drawing.FontStyle.Regular); ;
            rtb.SelectionColor = System.Drawing.Color.Black;
            rtb.SelectionIndent = 15;
            rtb.AppendText(sText);
            rtb.ScrollToCaret();
        }
        public void DisableChatControl(string sUserState)
        {
            // Chat input is enabled for every state except "离线" and "登录中..", so "离开" still allows
            // sending.
            bool v = (sUserState == "离线" || sUserState == "登录中..") ? false : true;
            for (int i = 0; i < chatFormList.Count; i++)
            {
                ((ChatForm)chatFormList[i]).textBox2.Enabled = v;
                ((ChatForm)chatFormList[i]).BTNSendMsg.Enabled = v;
            }
        }
        //显示新的聊天窗口
        public void OpenChatForm(string sChatFormID, string sTalkWith, string sText)
        {
            // Runs on the UI thread; the recent-contact event fires for every incoming message,
            // before the window lookup.
            RecentContactChangeEventArgs ee = new RecentContactChangeEventArgs(sTalkWith);
            OnRecentContactChange(ee);

            bool gotit = false;
            ChatForm chatForm;
            for (int i = 0; i < chatFormList.Count; i++)
            {
                chatForm = ((ChatForm)chatFormList[i]);
                // A window matches by partner name or by chat form ID when either is non-empty;
                // once gotit is set the loop uses that window and stops, so the first match in
                // list order wins.
                if (chatForm.sTalkWith == sTalkWith && sTalkWith != "")
                    gotit = true;
                if (chatForm.ID == sChatFormID && sChatFormID != "")
                    gotit = true;
                if (gotit)
                {
                    // The window is flashed only when chatForm.fActivated is false.
                    if (!chatForm.fActivated)
                        CommonTools.FlashWindow(chatForm.Handle, true);
                    if (sText != "")
                    {
                        if (sText == "$USEROFFLINE$")
                            AppendRTFText(((ChatForm)chatFormList[i]).richTextBox1, "(服务器信息)", "用户不在线");
                        else
                            AppendRTFText(((ChatForm)chatFormList[i]).richTextBox1, sTalkWith, sText);
                    }
                    break;
                }
            }

            if (!gotit)
            {
                // A new window gets the shared socket and is added to chatFormList, so later
                // messages, DisableChatControl and RemoveChatForm can find it.
                ChatForm form = new ChatForm(userName, sTalkWith, sChatFormID, socket);
                form.Show();
                if (sText != "")
                {
                    if (sText == "$USEROFFLINE$")
                        AppendRTFText(form.richTextBox1, "(服务器信息)", "用户不在线");
                    else
                        AppendRTFText(form.richTextBox1, sTalkWith, sText);
                }

                chatFormList.Add(form);
            }

        }
        //发送在线状态
        public void Timer_SendMyState_Tick(object state)
        {
            try
            {
                // Sends the current UserState as "[state:在线]§", for example; the socket is passed
                // as the async state so SendCallback can complete the send.
                if (fWinQLogon)
                {
                    Byte[] data = CommonTools.WinQEncoding.GetBytes(
                        string.Format(@"[state:{0}]{1}",
                        UserState, EndChar));
                    socket.BeginSend(data, 0, data.Length, SocketFlags.None, new AsyncCallback(SendCallback), socket);
                }
            }
            catch (Exception ex)
            {
                // Errors when starting the send are ignored, and the next tick tries again 30
                // seconds later.
                string s = ex.Message;
            }
        }
        //检测用户的操作，用来更新在线状态
        private void Timer_CheckInputState_Tick(object state)
        {
            string s = "";
            // 20 times 1000 gives 20000 ms, which is compared with the time since the last
            // keyboard or mouse input.
            int idleSeconds = 20;//用户20秒不操作就切换到离开状态

            if (!fWinQLogon)//没登录了，不需要做操作
                return;

            LASTINPUTINFO vLastInputInfo = new LASTINPUTINFO();
            vLastInputInfo.cbSize = Marshal.SizeOf(vLastInputInfo);
            if (!GetLastInputInfo(ref vLastInputInfo))
                return;
            // Both operands are unsigned, so the difference stays right when the tick counter
            // wraps: with the cast TickCount at 5 and dwTime at 4294967290, the subtraction gives
            // 11 ms, not a negative number.
            if ((uint)Environment.TickCount - vLastInputInfo.dwTime > idleSeconds * 1000)
                s = "离开";
            else
                s = "在线";

            // The event fires only on a change; since this runs only while fWinQLogon is true, it
            // also replaces any other state value with "在线" or "离开".
            if (s != m_sUserState)
            {
                m_sUserState = s;
                WinQEventArgs ee = new WinQEventArgs(m_sUserState);
                OnWinQStateChange(ee);
            }
        }
        //SendCallback
        public void SendCallback(IAsyncResult ar)
        {
            try
            {
                // Completes a BeginSend whose state object is the socket; failures are shown in a
                // message box and do not end the connection.
                Socket handle = (Socket)ar.AsyncState;
                int bytesSent = handle.EndSend(ar);
            }
            catch (Exception ex)
            {
                CommonTools.msgbox(ex.Message, "", "error");
            }
        }
        //write log
        private void LogDebugInfo(string s)
        {
            // Appends one timestamped line to WinQDebuglog.txt beside the assembly. A file larger
            // than 102400 bytes is deleted first, so the log starts over instead of growing; any
            // I/O error is swallowed.
            string logPath = sMainPath + "\\WinQDebuglog.txt";
            lock (LogFileLock)
            {
                StreamWriter sw = null;
                FileInfo fi = null;
                try
                {
                    if (File.Exists(logPath))
                    {
                        fi = new FileInfo(logPath);
                        if (fi.Length > 1024 * 100)
                        {
                            File.Delete(logPath);
                        }
                    }

                    sw = new StreamWriter(logPath, true, CommonTools.WinQEncoding);
                    sw.Write(string.Format("{0:yyyy-MM-dd HH:mm:ss}\t{1}\r\n", DateTime.Now, s));
                }
                catch (Exception ex)
                {
                    string err = ex.Message;
                }
                finally
                {
                    if (sw != null) sw.Close();
                }
            }

        }

        /// <summary>
        /// Takes the text between the first '[' and the first ']' and returns the part before its
        /// first ':'; "[server:login]ok" gives "server", and a missing bracket or colon gives "".
        /// </summary>
        private string GetCommandName(string s)
        {
            int start = s.IndexOf("[");
            int end = s.IndexOf("]");

            if (start != -1 && end != -1)
            {
                string innertext = s.Substring(start + 1, end - start - 1);
                start = innertext.IndexOf(":");
                if (start != -1)
                {
                    return innertext.Substring(0, start);
                }
                else
                    return "";
            }
            else
                return "";
        }
        /// <summary>
        /// Uses the same bracket and colon search as GetCommandName but returns the part after the
        /// first ':', so "[from:peer:x#2]" gives "peer:x#2".
        /// </summary>
        private string GetCommandValue(string s)
        {
            int start = s.IndexOf("[");
            int end = s.IndexOf("]");

            if (start != -1 && end != -1)
            {
                string innertext = s.Substring(start + 1, end - start - 1);
                start = innertext.IndexOf(":");
                if (start != -1)
                {
                    return innertext.Substring(start + 1);
                }
                else
                    return "";
            }
            else
                return "";
        }
        /// <summary>
        /// Returns everything after the first ']' when both brackets exist, otherwise the whole
        /// string; "[server:onlineuser]u1;u2" gives "u1;u2".
        /// </summary>
        private string GetText(string s)
        {
            int start = s.IndexOf("[");
            int end = s.IndexOf("]");

            if (start != -1 && end != -1)
            {
                return s.Substring(end + 1);
            }
            else
                return s;
        }
    }
}
