/*
 * Tests chat file transfer and the web message poll against the in-process OA server kept by Env.
 * A test opens the main window as one user with WinQTests.Open and may start a second IM client
 * with WinQTests.Client. It then drives handlers such as ChatForm_DragDrop, or the file log's
 * Navigating, through Ui.Call. Uploads, IM frames and polls finish on their own schedule, so
 * env.Server and the open forms are read only after Ui.WaitFor. The receiving side is played in
 * the same process by logging in again and pointing CommonTools.MainPathPersonal at that user's
 * folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using miniAlert;
using OAServer;
using Xunit;

namespace miniAlert.Tests
{
    public class FileTransferTests
    {
        [Fact]
        public void FileDroppedOnChatWindowReachesThePeersFileRecv()
        {
            using (Env env = new Env())
            {
                Form1 frm = WinQTests.Open(env, "zhangsan", "zs123");
                // A second IM client for 李四, so the $FILEID frame has a connected receiver.
                WinQ ls = WinQTests.Client(env, frm, "李四");
                string file = Path.Combine(env.Home, "报告.txt");
                File.WriteAllText(file, "季度报告");
                // Opening the chat with 李四 makes it the first entry of chatFormList, which the
                // cast then returns.
                ChatForm chat = Ui.Run(() => { Form1.m_winQ.OpenChatForm("", "李四", ""); return (ChatForm)Form1.m_winQ.chatFormList[0]; });
                // A FileDrop data object with one path, with Link as both the allowed and the
                // chosen effect, imitates dropping the file on the window.
                Ui.Run(() => Ui.Call(chat, "ChatForm_DragDrop", chat, new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { file }),
                    0, 0, 0, DragDropEffects.Link, DragDropEffects.Link)));
                // 李四 is told by a $FILEID frame, which opens his file log
                Assert.True(Ui.WaitFor(() => Application.OpenForms.OfType<FileTransferLogForm>().Any(f => f.Text == "张三发给你文件")));
                // Single asserts that exactly one upload was stored; its Id is the value the IM
                // frame must carry.
                TransferFile sent = env.Server.TransferFiles.Single();
                Assert.Contains(env.Server.ImMessages, m => m.To == "李四" && m.Text == "$FILEID:" + sent.Id);

                // on 李四's side: his session and folder; the list page read as plain HTML, its link followed in the form
                Assert.True(env.Login("lisi", "ls123"));
                // The download destination follows MainPathPersonal, so it is pointed at 李四's
                // folder, and FileRecv is created before the link is followed.
                CommonTools.MainPathPersonal = CommonTools.MainPath + "\\李四";
                Directory.CreateDirectory(CommonTools.MainPathPersonal + "\\FileRecv");
                WebClient wc = new WebClient { Encoding = Encoding.UTF8 };
                // The session cookie from the relogin above goes in the Cookie header, so the list
                // agent answers for 李四.
                wc.Headers["Cookie"] = CommonTools.DomAuthSessId;
                string page = wc.DownloadString(env.Server.BaseUrl + "/weboa/winq/dispatch_renvono.nsf/FileRecvList?OpenAgent");
                // Takes the first href containing DownloadFile; the captured group is a relative
                // link that is then joined to BaseUrl.
                string href = Regex.Match(page, "href=\"([^\"]*DownloadFile[^\"]*)\"").Groups[1].Value;
                FileTransferLogForm log = Ui.Run(() => Application.OpenForms.OfType<FileTransferLogForm>().First());
                WebBrowserNavigatingEventArgs nav = new WebBrowserNavigatingEventArgs(new Uri(env.Server.BaseUrl + href), "");
                // The log form's Navigating handler must take over the download: it cancels the
                // navigation and writes the file itself.
                Ui.Run(() => Ui.Call(log, "webBrowser1_Navigating", log.webBrowser1, nav));
                Assert.True(nav.Cancel);
                string got = CommonTools.MainPathPersonal + "\\FileRecv\\报告.txt";
                // The download runs in the background, so the test waits for the file before
                // checking its content.
                Assert.True(Ui.WaitFor(() => File.Exists(got)));
                Assert.Equal("季度报告", File.ReadAllText(got));
                ls.Quit();
            }
        }

        [Fact]
        public void FailedUploadIsReportedAndNobodyIsTold()
        {
            using (Env env = new Env())
            {
                WinQTests.Open(env, "zhangsan", "zs123");
                string file = Path.Combine(env.Home, "a.txt");
                File.WriteAllText(file, "x");
                // The transfer form is shown with an empty sendTo and the upload is expected to
                // fail: a message appears, no IM message goes out and the form closes.
                Ui.Run(() => new FileTransferForm { FileNames = new[] { file }, sendTo = "" }.Show());
                Assert.True(Ui.WaitFor(() => Ui.Messages.Count > 0));
                Assert.Contains("发送失败", Ui.TakeMessages()[0]);
                Assert.Empty(env.Server.ImMessages);
                Assert.False(Ui.Run(() => Application.OpenForms.OfType<FileTransferForm>().Any()));
            }
        }

        [Fact]
        public void WebMessagesShowUnderTheSendersOrGroupsTabAfterTheNextPoll()
        {
            using (Env env = new Env())
            {
                Form1 frm = WinQTests.Open(env, "lisi", "ls123");
                System.Windows.Forms.Timer poll = Ui.Get<System.Windows.Forms.Timer>(frm, "GetMsgTimer");
                // an answered poll sets the 2 s interval; the empty queue "()" shows nothing
                Assert.True(Ui.WaitFor(() => poll.Interval == 2000));
                Assert.False(Ui.Run(() => Application.OpenForms.OfType<WinQMainForm>().Any()));
                // Two queued messages, one direct and one for group g1 named 办公室群, must each open
                // a tab after the next poll.
                env.Server.QueueWebMessage("张三", "李四", "下午三点开会");
                env.Server.QueueWebMessage("王五", "李四", "周报已发", "g1", "办公室群");
                // Waiting for two tabs shows that both messages went into the same main window.
                Assert.True(Ui.WaitFor(() => Application.OpenForms.OfType<WinQMainForm>().Any(f => f.panel_tabs.Controls.Count == 2)));
                WinQUserTab[] tabs = Ui.Run(() => Application.OpenForms.OfType<WinQMainForm>().Single().panel_tabs.Controls.OfType<WinQUserTab>().ToArray());
                Assert.Equal(new[] { "张三", "办公室群" }, tabs.Select(t => t.UserName));
                // A direct message's tab has an empty GroupId; the group tab carries the group id.
                Assert.Equal(new[] { "", "g1" }, tabs.Select(t => t.GroupId));
                Assert.True(tabs[0].Selected);
                // Each tab keeps its transcript box in Tag; the group transcript must name the
                // sender 王五.
                Assert.Contains("下午三点开会", Ui.Run(() => ((RichTextBox)tabs[0].Tag).Text));
                Assert.Contains("王五", Ui.Run(() => ((RichTextBox)tabs[1].Tag).Text));
            }
        }

        [Fact]
        public void FileDroppedAfterTheImConnectionBrokeIsReported()
        {
            using (Env env = new Env())
            {
                Form1 frm = WinQTests.Open(env, "zhangsan", "zs123");
                string file = Path.Combine(env.Home, "a.txt");
                File.WriteAllText(file, "x");
                // The first client is held in a local so its state can still be read after the
                // second login.
                WinQ first = Form1.m_winQ;
                ChatForm chat = Ui.Run(() => { first.OpenChatForm("", "李四", ""); return (ChatForm)first.chatFormList[0]; });
                // a second login of 张三: the server drops the first one's connection
                WinQ second = WinQTests.Client(env, frm, "张三");
                // RepeatLogin set and fWinQLogon cleared show that the first client learned its
                // connection was taken over.
                Assert.True(Ui.WaitFor(() => first.RepeatLogin && !first.fWinQLogon));
                // Messages raised by the drop are discarded, so the next assertion sees only what
                // the file drop reports.
                Ui.TakeMessages();
                Ui.Run(() => Ui.Call(chat, "ChatForm_DragDrop", chat, new DragEventArgs(new DataObject(DataFormats.FileDrop, new[] { file }),
                    0, 0, 0, DragDropEffects.Link, DragDropEffects.Link)));
                Assert.Contains(Ui.TakeMessages(), m => m.Contains("消息发送不成功"));
                second.Quit();
            }
        }
    }
}
