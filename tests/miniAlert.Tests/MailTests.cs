/*
 * Exercises writing, saving, deleting and refreshing mail and replying to a to-do. Dialogs are
 * filled through Ui.OnForm handlers, and menu commands are reached through the list's context
 * menu. An OnForm handler fills a form when it opens and queues the button click with ClickLater,
 * so the click runs after the handler returns. Results are checked both in the window, through
 * Ui.TakeMessages and list contents, and on the server's mail, reply and sent lists under
 * env.Server.Sync. One test runs a raw TCP listener that sends a broken chunked response, to check
 * that the list recovers on the next refresh.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using miniAlert;
using OAServer;
using Xunit;

namespace miniAlert.Tests
{
    public class MailTests
    {
        // Clicks a button after the OnForm handler has returned, so a message box it shows is closed as usual.
        private static void ClickLater(Form f, string button)
        {
            // BeginInvoke posts the click to the form's message loop instead of running it at
            // once.
            f.BeginInvoke(new MethodInvoker(() => Ui.Get<Button>(f, button).PerformClick()));
        }

        // Opens the list's context menu as the menu key does (WM_CONTEXTMENU at -1,-1) and clicks one of its items.
        private static void ContextMenuClick(Form1 frm, ListView list, string item)
        {
            Message m = Message.Create(list.Handle, 0x7B, list.Handle, (IntPtr)(-1));
            Ui.Call(list, "WndProc", m);
            // Clicking the item runs its handler against the list's current selection; the menu is
            // closed afterwards.
            Ui.Get<ToolStripMenuItem>(frm, item).PerformClick();
            Ui.Get<ContextMenuStrip>(frm, "contextMenu_reply").Close();
        }

        [Fact]
        public void NewMailWithAttachmentReachesTheRecipient()
        {
            using (Env env = new Env())
            {
                Form1 frm = env.OpenMainWindow();
                string file = Path.Combine(env.Home, "附件.txt");
                File.WriteAllText(file, "附件内容");
                // Registered before the menu click, so it fills the MemoForm the click opens;
                // sending happens through ClickLater.
                Ui.OnForm<MemoForm>(f =>
                {
                    f.textBox_sendTo.Text = "李四";
                    f.textBox_title.Text = "测试邮件";
                    Ui.Get<TextBox>(f, "textBox_body").Text = "正文";
                    Ui.Get<ListBox>(f, "listBox_files").Items.Add(file);
                    ClickLater(f, "button_send");
                });
                Ui.Run(() => Ui.Call(frm, "menu_createNewMail_Click", null, EventArgs.Empty));
                Assert.Contains("邮件发送成功！", Ui.TakeMessages());
                lock (env.Server.Sync)
                {
                    // The mail is looked up in lisi's box by subject; Single fails if it arrived
                    // twice.
                    MailItem m = env.Server.MailOf("lisi").Single(x => x.Subject == "测试邮件");
                    Assert.Equal("张三", m.Sender);
                    Assert.Equal("正文", m.Body);
                    Assert.Equal("附件.txt", m.Attachments.Single().Name);
                    // The attachment bytes are decoded as UTF-8 to compare them with the written
                    // text.
                    Assert.Equal("附件内容", System.Text.Encoding.UTF8.GetString(m.Attachments[0].Data));
                }
            }
        }

        [Fact]
        public void EmptyRecipientIsRefused()
        {
            using (Env env = new Env())
            {
                Assert.True(env.Login());
                Ui.Run(() =>
                {
                    MemoForm f = new MemoForm();
                    f.Show();
                    f.textBox_title.Text = "没有收件人";
                    Ui.Get<Button>(f, "button_send").PerformClick();
                });
                // The refusal is the only message, and nothing reaches SentMail.
                Assert.Equal(new[] { "请填写收件人" }, Ui.TakeMessages());
                lock (env.Server.Sync) Assert.Empty(env.Server.SentMail);
            }
        }

        [Fact]
        public void DraftIsSavedAndReopened()
        {
            using (Env env = new Env())
            {
                Ui.Run(() =>
                {
                    MemoForm f = new MemoForm();
                    f.Show();
                    f.textBox_sendTo.Text = "李四,王五";
                    f.textBox_title.Text = "草稿";
                    Ui.Get<TextBox>(f, "textBox_body").Text = "未写完";
                    Ui.Get<Button>(f, "button_save").PerformClick();
                });
                // Saving writes the draft under 暂存邮件, named by the subject with .altavik as the
                // extension.
                string draft = Path.Combine(CommonTools.MainPath, "暂存邮件", "草稿.altavik");
                Assert.True(File.Exists(draft));
                // Setting sFileName before Show makes the form load the draft into its fields.
                MemoForm g = Ui.Run(() => new MemoForm { sFileName = draft });
                Ui.Run(() => g.Show());
                Assert.Equal("李四,王五", Ui.Run(() => g.textBox_sendTo.Text));
                Assert.Equal("草稿", Ui.Run(() => g.textBox_title.Text));
                Assert.Equal("未写完", Ui.Run(() => Ui.Get<TextBox>(g, "textBox_body").Text));
            }
        }

        [Fact]
        public void CommentOnATodoIsStoredWithIt()
        {
            using (Env env = new Env())
            {
                Form1 frm = env.OpenMainWindow();
                ListView todo = Ui.Get<ListView>(frm, "listView1");
                string url = Ui.Run(() =>
                {
                    // The first to-do is selected so the reply applies to it; subitem 6 holds its
                    // URL.
                    todo.Items[0].Selected = true;
                    return todo.Items[0].SubItems[6].Text;
                });
                Ui.OnForm<ReplyForm>(f =>
                {
                    Ui.Get<TextBox>(f, "textBox_body").Text = "同意";
                    ClickLater(f, "button_ok");
                });
                Ui.Run(() => ContextMenuClick(frm, todo, "menu_replyExtraIdea"));
                Assert.Contains("回复成功！", Ui.TakeMessages());
                lock (env.Server.Sync)
                {
                    Reply r = env.Server.Replies.Single();
                    Assert.Equal("同意", r.Body);
                    Assert.Equal("张三", r.UserName);
                    // The stored Unid must appear in the to-do URL, compared in upper case.
                    Assert.Contains(r.Unid, url.ToUpperInvariant());
                }
            }
        }

        [Fact]
        public void TwoDeletedMailsAreGoneAfterTheRefresh()
        {
            using (Env env = new Env())
            {
                Form1 frm = env.OpenMainWindow();
                ListView mail = Ui.Get<ListView>(frm, "listView2");
                string[] gone = Ui.Run(() =>
                {
                    Ui.Get<TabControl>(frm, "tabControl1").SelectedTab = Ui.Get<TabPage>(frm, "tabPage_mail");
                    // The first two items are selected, so one delete removes two mails.
                    mail.Items[0].Selected = mail.Items[1].Selected = true;
                    return new[] { mail.Items[0].SubItems[2].Text, mail.Items[1].SubItems[2].Text };
                });
                // Ui.Answer supplies Yes to the confirmation box, whose text is recorded as the
                // first message.
                Ui.Answer(DialogResult.Yes);
                Ui.Run(() => ContextMenuClick(frm, mail, "menu_deleteMailDoc"));
                Assert.Equal(new[] { "您确认要删除选定的邮件吗？", "删除成功" }, Ui.TakeMessages());
                string[] left = Ui.Run(() => mail.Items.Cast<ListViewItem>().Select(i => i.SubItems[2].Text).ToArray());
                // The box held four mails, so two must remain, both in the list and on the server.
                Assert.Equal(2, left.Length);
                Assert.Empty(left.Intersect(gone));
                lock (env.Server.Sync) Assert.Equal(2, env.Server.MailOf("zhangsan").Count);
            }
        }

        [Fact]
        public void MailListLoadsAgainAfterADownloadBrokeOff()
        {
            using (Env env = new Env())
            {
                Form1 frm = env.OpenMainWindow();
                // a mail server that drops the connection in the middle of the list
                TcpListener l = new TcpListener(IPAddress.Loopback, 0);
                l.Start();
                new Thread(() =>
                {
                    using (TcpClient c = l.AcceptTcpClient())
                    {
                        c.GetStream().Read(new byte[8192], 0, 8192);
                        // The header announces a chunk of 0x2000 = 8192 bytes, but only 5000 are
                        // sent before the socket closes, so the read breaks off midway.
                        byte[] b = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nTransfer-Encoding: chunked\r\n\r\n2000\r\n" + new string('x', 5000));
                        c.GetStream().Write(b, 0, b.Length);
                    }
                }).Start();
                Form1.g_mailServerName = "http://127.0.0.1:" + ((IPEndPoint)l.LocalEndpoint).Port;
                // This refresh runs against the broken server and must fail without leaving the
                // form unable to reload.
                Ui.Run(() => Ui.Call(frm, "refresh", true));
                l.Stop();
                // The real server is restored and given a fifth mail, so a full reload must show
                // the new count.
                Form1.g_mailServerName = env.Server.BaseUrl;
                lock (env.Server.Sync) env.Server.MailOf("zhangsan").Add(new MailItem { Subject = "新邮件", Sender = "王五" });
                Ui.Run(() => Ui.Call(frm, "refresh", true));
                // The tab title must reflect the mail added after the failed load, which a stale
                // list would not.
                Assert.Equal("邮件(4/5)", Ui.Run(() => Ui.Get<TabControl>(frm, "tabControl1").TabPages["tabPage_mail"].Text));
            }
        }

        [Fact]
        public void DeletingAMailGoneFromTheServerReportsTheError()
        {
            using (Env env = new Env())
            {
                Form1 frm = env.OpenMainWindow();
                ListView mail = Ui.Get<ListView>(frm, "listView2");
                Ui.Run(() =>
                {
                    Ui.Get<TabControl>(frm, "tabControl1").SelectedTab = Ui.Get<TabPage>(frm, "tabPage_mail");
                    mail.Items[0].Selected = true;
                });
                lock (env.Server.Sync) env.Server.MailOf("zhangsan").Clear();   // deleted meanwhile in the browser
                Ui.Answer(DialogResult.Yes);
                Ui.Run(() => ContextMenuClick(frm, mail, "menu_deleteMailDoc"));
                // Last is taken because the confirmation text comes first.
                Assert.StartsWith("删除失败", Ui.TakeMessages().Last());
            }
        }
    }
}
