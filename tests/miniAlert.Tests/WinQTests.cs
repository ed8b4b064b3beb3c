/*
 * Exercises the WinQ instant-messaging client that the main window logs in at start, often with a
 * second WinQ in the same process as another user, so both ends of a conversation are observed.
 * The helpers wait for fWinQLogon and find list items and open ChatForms by peer name. Tests drive
 * controls, call handlers by name through Ui.Call, or push raw frames with env.Server.SendImFrame,
 * then poll with Ui.WaitFor for the effect. Form1.m_winQ and Form1.mainPath are static, so every
 * test reaches the main client and its data folder through them.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using miniAlert;
using Xunit;

namespace miniAlert.Tests
{
    public class WinQTests
    {
        /// <summary>Opens the main window, whose Init logs in to the IM server, and waits for the login.</summary>
        internal static Form1 Open(Env env, string user, string password)
        {
            Form1 frm = env.OpenMainWindow(user, password);
            // m_winQ is static and set during login, so the wait checks it for null before reading
            // fWinQLogon.
            Assert.True(Ui.WaitFor(() => Form1.m_winQ != null && Form1.m_winQ.fWinQLogon));
            return frm;
        }

        /// <summary>A second IM client in the same process; its windows belong to the same main window.</summary>
        internal static WinQ Client(Env env, Form1 frm, string name)
        {
            // The client is built inside Ui.Run and pointed at env.Server's base URL and IM port;
            // Login is called afterwards and the wait confirms it succeeded.
            WinQ q = Ui.Run(() => new WinQ(frm, name, env.Server.BaseUrl, env.Server.WinQPort));
            q.Login();
            Assert.True(Ui.WaitFor(() => q.fWinQLogon));
            return q;
        }

        private static ListViewItem Person(Form1 frm, string name)
        {
            // First throws when no item has that text, so callers need the contact list already
            // filled.
            return Ui.Get<ListView>(frm, "listView_ad").Items.Cast<ListViewItem>().First(i => i.Text == name);
        }

        private static ChatForm ChatWith(WinQ q, string name)
        {
            // Returns null when no window for that peer is open, so callers test for null before
            // using the result.
            return q.chatFormList.Cast<ChatForm>().FirstOrDefault(f => f.sTalkWith == name);
        }

        [Fact]
        public void BothLogInAndEachSeesTheOtherOnline()
        {
            using (Env env = new Env())
            {
                Form1 frm = Open(env, "lisi", "ls123");
                WinQ zs = Client(env, frm, "张三");
                // Presence is checked from both sides: 张三's client no longer sees 李四 as 离线, and
                // the main window draws 张三 in blue.
                Assert.True(Ui.WaitFor(() => zs.GetUserState("李四") != "离线" && Person(frm, "张三").ForeColor == Color.Blue));
                // Clicking the refresh link fills listView_adOnline, which is read next.
                Ui.Run(() => Ui.Call(frm, "link_updateOnlineUser_LinkClicked", null, null));
                Assert.Contains("张三", Ui.Run(() => Ui.Get<ListView>(frm, "listView_adOnline").Items.Cast<ListViewItem>().Select(i => i.Text).ToArray()));
                zs.Quit();
            }
        }

        [Fact]
        public void MessageOpensChatWindowAtPeerAndTheReplyComesBack()
        {
            using (Env env = new Env())
            {
                Form1 frm = Open(env, "lisi", "ls123");
                WinQ zs = Client(env, frm, "张三");
                ChatForm a = Ui.Run(() =>
                {
                    // The window is opened with empty first and last arguments, so no message is
                    // shown yet.
                    zs.OpenChatForm("", "李四", "");
                    ChatForm f = ChatWith(zs, "李四");
                    f.textBox2.Text = "你好";
                    f.BTNSendMsg.PerformClick();
                    return f;
                });
                // The main client must create its own window for 张三, make it visible and show the
                // text, all without any action on its side.
                Assert.True(Ui.WaitFor(() => ChatWith(Form1.m_winQ, "张三") != null && ChatWith(Form1.m_winQ, "张三").Visible
                    && ChatWith(Form1.m_winQ, "张三").richTextBox1.Text.Contains("你好")));
                Ui.Run(() =>
                {
                    ChatWith(Form1.m_winQ, "张三").textBox2.Text = "收到";
                    ChatWith(Form1.m_winQ, "张三").BTNSendMsg.PerformClick();
                });
                // The reply has to land in the window that sent the first message.
                Assert.True(Ui.WaitFor(() => a.richTextBox1.Text.Contains("收到")));
                zs.Quit();
            }
        }

        [Fact]
        public void ChatWindowKeepsThePeersAvatarInTheAvatarFolder()
        {
            using (Env env = new Env())
            {
                Open(env, "lisi", "ls123");
                // Pointing the server's DataDir at Home makes it serve the avatar file written
                // under Home\avatar.
                env.Server.DataDir = env.Home;
                Directory.CreateDirectory(Path.Combine(env.Home, "avatar"));
                new Bitmap(8, 8).Save(Path.Combine(env.Home, "avatar", "张三.jpg"), ImageFormat.Jpeg);
                // The client is expected to keep a downloaded avatar under mainPath\Avatar, named
                // after the peer.
                string saved = Form1.mainPath + "\\Avatar\\张三.jpg";
                bool? fromWorker = null;
                ChatForm chat = Ui.Run(() =>
                {
                    Form1.m_winQ.OpenChatForm("", "张三", "");
                    PictureBox pb = Ui.Get<PictureBox>(ChatWith(Form1.m_winQ, "张三"), "pictureBox1");
                    // LoadCompleted records InvokeRequired, so false shows the image was set from
                    // the UI thread.
                    pb.LoadCompleted += (s, e) => fromWorker = pb.InvokeRequired;
                    return ChatWith(Form1.m_winQ, "张三");
                });
                Assert.True(Ui.WaitFor(() => File.Exists(saved) && Ui.Get<PictureBox>(chat, "pictureBox1").ImageLocation == saved));
                Assert.True(Ui.WaitFor(() => fromWorker != null));
                Assert.False(fromWorker.Value);   // the downloaded avatar is set on the UI thread
                // the next window shows the saved file without asking the server
                File.Delete(Path.Combine(env.Home, "avatar", "张三.jpg"));
                // The first window is closed before reopening, so the window checked here is
                // opened after the server's copy was deleted.
                ChatForm again = Ui.Run(() => { chat.Close(); Form1.m_winQ.OpenChatForm("", "张三", ""); return ChatWith(Form1.m_winQ, "张三"); });
                Assert.Equal(saved, Ui.Run(() => Ui.Get<PictureBox>(again, "pictureBox1").ImageLocation));
            }
        }

        [Fact]
        public void LongMessageSplitAcrossReadsKeepsItsText()
        {
            using (Env env = new Env())
            {
                Open(env, "lisi", "ls123");
                // 13 header bytes, so the 4096-byte read ends inside a two-byte character
                string text = new string('中', 3000);
                // Worked numbers: 13 + 3000×2 = 6013 bytes before "§"; the first read holds 4096 −
                // 13 = 4083 body bytes, which is 2041 characters and one byte of the next.
                env.Server.SendImFrame("李四", "[from:张三#7]" + text + "§");
                // Contains(text) needs all 3000 characters intact, so the split character must be
                // joined across the two reads.
                Assert.True(Ui.WaitFor(() => ChatWith(Form1.m_winQ, "张三") != null && ChatWith(Form1.m_winQ, "张三").richTextBox1.Text.Contains(text)));
            }
        }

        [Fact]
        public void RefusedLoginClosesTheConnection()
        {
            using (Env env = new Env())
            {
                Form1 frm = Open(env, "lisi", "ls123");
                // Port 0 makes the system pick a free port, which is read back from LocalEndpoint.
                TcpListener server = new TcpListener(IPAddress.Loopback, 0);
                server.Start();
                int port = ((IPEndPoint)server.LocalEndpoint).Port;
                // The client talks to this listener rather than env.Server, so the test writes the
                // login reply itself.
                WinQ q = Ui.Run(() => new WinQ(frm, "张三", "http://127.0.0.1", port));
                q.Login();
                using (TcpClient conn = server.AcceptTcpClient())
                {
                    // The 5000 ms timeout bounds the wait; if the client never closes, Read throws
                    // and the test fails.
                    conn.ReceiveTimeout = 5000;
                    NetworkStream st = conn.GetStream();
                    // The buffer holding the refusal is reused for the reads below.
                    byte[] b = Encoding.ASCII.GetBytes("[server:login]no");
                    st.Write(b, 0, b.Length);
                    while (st.Read(b, 0, b.Length) > 0) { }   // a refused client closes; a timeout throws
                }
                server.Stop();
            }
        }

        [Fact]
        public void StateChangeShowsAtTheOtherSide()
        {
            using (Env env = new Env())
            {
                Form1 frm = Open(env, "lisi", "ls123");
                WinQ zs = Client(env, frm, "张三");
                // no input for 20 s (the X server's idle time) turns 张三 to 离开; the keep-alive sends it
                Assert.True(Ui.WaitFor(() => { Ui.Call(zs, "Timer_CheckInputState_Tick", (object)null); return zs.UserState == "离开"; }, 30000));
                // Sending the state now means the test does not wait for the keep-alive timer.
                zs.Timer_SendMyState_Tick(null);
                // The change must reach both the main client's state table and the ImageIndex of
                // 张三's item in the contact list.
                Assert.True(Ui.WaitFor(() => Form1.m_winQ.GetUserState("张三") == "离开" && Person(frm, "张三").ImageIndex == 2));
                // a state in the online-user list replaces the one already known
                env.Server.SendImFrame("李四", "[server:onlineuser]张三:忙碌§");
                Assert.True(Ui.WaitFor(() => Form1.m_winQ.GetUserState("张三") == "忙碌"));
                zs.Quit();
            }
        }

        [Fact]
        public void SecondLoginOfTheSameUserStopsTheFirstFromRetrying()
        {
            using (Env env = new Env())
            {
                Form1 frm = Open(env, "lisi", "ls123");
                WinQ first = Form1.m_winQ;
                // The second client logs in under the same user, 李四, as the main client.
                WinQ second = Client(env, frm, "李四");
                // The first client must flag RepeatLogin and show 离线 in the status label.
                Assert.True(Ui.WaitFor(() => first.RepeatLogin && Ui.Get<ToolStripLabel>(frm, "label_WinQStatus").Text == "离线"));
                // The auto-login timer must be off, so the first client does not log back in over
                // the second.
                Assert.False(Ui.Run(() => Ui.Get<System.Windows.Forms.Timer>(frm, "Timer_AutoLoginWinQ").Enabled));
                Assert.True(second.fWinQLogon);
                second.Quit();
            }
        }

        [Fact]
        public void HistoryFormListsAndShowsTheSavedHistory()
        {
            using (Env env = new Env())
            {
                Form1 frm = Open(env, "lisi", "ls123");
                // a received message, kept in msglog\张三.rtf when the chat window closes
                Ui.Run(() => { Form1.m_winQ.OpenChatForm("", "张三", "see you at 3"); ChatWith(Form1.m_winQ, "张三").Close(); });
                // 张三丰 begins with the same characters as 张三, so a listing that matched by prefix
                // would show it too.
                File.WriteAllText(Form1.mainPath + "\\msglog\\张三丰.rtf", @"{\rtf1 x}");   // another contact's log
                ListView ad = Ui.Get<ListView>(frm, "listView_ad");
                ContextMenuStrip menu = Ui.Get<ContextMenuStrip>(frm, "contextMenu_person");
                Ui.Run(() =>
                {
                    // The address-book tab is selected and 张三 marked there, since the menu action
                    // works on the selected contact.
                    Ui.Get<TabControl>(frm, "tabControl1").SelectedTab = Ui.Get<TabPage>(frm, "tabPage_addbook");
                    Person(frm, "张三").Selected = true;
                    Ui.Call(menu, "SetSourceControl", ad); // what a right click on the list does (Mono)
                    Ui.Call(frm, "ViewMessageLogMenu_Click", null, EventArgs.Empty);
                });
                MessageLogForm log = Ui.Run(() => Application.OpenForms.OfType<MessageLogForm>().Single());
                // Only the exact contact's log is listed; 张三丰.rtf is left out.
                Assert.Equal(new[] { "张三.rtf" }, Ui.Run(() => log.listView1.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray()));
                Ui.Run(() => log.listView1.Items[0].Selected = true);
                // Selecting the item loads that log into richTextBox1.
                Assert.True(Ui.WaitFor(() => log.richTextBox1.Text.Contains("see you at 3")));
            }
        }

        [Fact]
        public void SettingsDialogSavesWinQXmlAndOpenChatWindowsReloadIt()
        {
            using (Env env = new Env())
            {
                Form1 frm = Open(env, "lisi", "ls123");
                ChatForm chat = Ui.Run(() => { Form1.m_winQ.OpenChatForm("", "张三", ""); return ChatWith(Form1.m_winQ, "张三"); });
                // The handler is registered before the click that opens the dialog, so the dialog
                // is filled in and confirmed as soon as it appears.
                Ui.OnForm<WinQSettingForm>(f =>
                {
                    f.checkBox_sound1.Checked = true;
                    f.textBox_sound1.Text = "new.wav";
                    f.radioButton_enter.Checked = true;
                    // The two CRLF-separated lines must become two quick-reply menu items.
                    f.textBox_quickReply.Text = "马上到\r\n稍等";
                    f.button_ok.PerformClick();
                });
                Ui.Run(() => Ui.Call(frm, "ToolStripMenuItem_setting_Click", null, EventArgs.Empty));
                // The chat window opened earlier takes the new send key without being reopened.
                Assert.Equal("EnterKey", chat.SendMsgKey);
                Assert.Equal(new[] { "马上到", "稍等" }, Ui.Run(() => chat.contextMenuStrip1.Items.Cast<ToolStripItem>()
                    .Where(i => (string)i.Tag == "QuickReplyItem").Select(i => i.Text).ToArray()));
                XmlDocument doc = new XmlDocument();
                doc.Load(Form1.mainPath + "\\WinQ.xml");
                XmlNode sound = doc.SelectSingleNode("/WinQ/Sound1");
                // The first attribute of Sound1 holds "1" for a checked box, and the node text
                // holds the file name.
                Assert.Equal("1", sound.Attributes[0].InnerText);
                Assert.Equal("new.wav", sound.InnerText);
            }
        }

        [Fact]
        public void NewRecentContactTrimsALongListToTheLimit()
        {
            using (Env env = new Env())
            {
                Form1 frm = Open(env, "lisi", "ls123");
                ListView recent = frm.listView_adRecent;
                // Thirty old entries are placed above the limit before the change.
                Ui.Run(() => { for (int i = 0; i < 30; i++) recent.Items.Add("旧" + i); });
                Ui.Run(() => Ui.Call(frm, "WinQ_OnRecentContactChange", null, new RecentContactChangeEventArgs("张三")));
                // Worked numbers: 30 old entries plus 张三 makes 31, and the handler cuts the list
                // to 21.
                Assert.Equal(21, Ui.Run(() => recent.Items.Count));
            }
        }

        [Fact]
        public void ChatHistoryListsOnlyThisContactsLogs()
        {
            using (Env env = new Env())
            {
                Open(env, "lisi", "ls123");
                Directory.CreateDirectory(Form1.mainPath + "\\msglog");
                // 张三_1 must be listed as one of 张三's logs, while 张三丰 must not.
                foreach (string n in new[] { "张三", "张三_1", "张三丰" })
                    File.WriteAllText(Form1.mainPath + "\\msglog\\" + n + ".rtf", @"{\rtf1 x}");
                ChatForm chat = Ui.Run(() => { Form1.m_winQ.OpenChatForm("", "张三", ""); return ChatWith(Form1.m_winQ, "张三"); });
                // The names are sorted ordinally because only the set of entries is asserted, not
                // their order in the box.
                Assert.Equal(new[] { "张三.rtf", "张三_1.rtf" }, Ui.Run(() => Ui.Get<ComboBox>(chat, "comboBox1").Items.Cast<string>()
                    .OrderBy(n => n, StringComparer.Ordinal).ToArray()));
            }
        }
    }
}
