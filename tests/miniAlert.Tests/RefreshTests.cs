using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using miniAlert;
using OAServer;
using Xunit;

namespace miniAlert.Tests
{
    public class RefreshTests
    {
        private static string Titles(Form1 frm)
        {
            return string.Join("|", Ui.Get<TabControl>(frm, "tabControl1").TabPages.Cast<TabPage>().Select(p => p.Text));
        }

        private static AlertForm3 Alert()
        {
            // Exactly one visible AlertForm3 is expected; Single throws if the refresh left none
            // or several.
            return Application.OpenForms.OfType<AlertForm3>().Single(a => a.Visible);
        }

        private static string AlertText(AlertForm3 a)
        {
            // The controls of panel1 are joined in control order, which gives texts such as "[待办]
            // title|sender  ".
            return string.Join("|", a.panel1.Controls.Cast<Control>().Select(c => c.Text));
        }

        [Fact]
        public void RefreshFillsTheListsAndAlertsNewItems()
        {
            using (Env env = new Env())
            {
                Form1 frm = env.OpenMainWindow();
                // The server's seeded data gives 待办事宜(2), 邮件(3/4) and two notices once the first
                // refresh has finished.
                Assert.True(Ui.WaitFor(() => Titles(frm).Contains("待办事宜(2)|邮件(3/4)")));
                Assert.Equal(2, Ui.Run(() => Ui.Get<ListView>(frm, "listView_tongzhi").Items.Count));
                TodoItem todo = new TodoItem { Owner = "zhangsan", Sender = "李四", Title = "新请示" };
                lock (env.Server.Sync)
                {
                    env.Server.Todos.Add(todo);
                    env.Server.MailOf("zhangsan").Add(new MailItem { Subject = "新邮件", Sender = "王五" });
                    env.Server.Notices.Add(new Notice { Title = "新通知" });
                }
                Ui.Run(() => Ui.Call(frm, "menu_refresh_Click", null, null));
                Assert.Contains("待办事宜(3)|邮件(4/5)", Ui.Run(() => Titles(frm)));
                AlertForm3 a = Ui.Run(() => Alert());
                Assert.Equal(new[] { 1, 1, 1 }, new[] { a.iNewTodoCount, a.iNewMailCount, a.iNewTongzhiCount });
                string text = Ui.Run(() => AlertText(a));
                Assert.Contains("[待办] 新请示|李四  ", text);
                Assert.Contains("[邮件] 新邮件|王五  ", text);
                Assert.Contains("[通知] 新通知", text);
                Rectangle area = Screen.PrimaryScreen.WorkingArea;
                // The alert's bottom-right corner sits 4 pixels in from the bottom-right of the
                // primary screen's working area.
                Assert.Equal(new Point(area.Width - 4, area.Height - 4), Ui.Run(() => new Point(a.Right, a.Bottom)));
                Ui.Run(() => Ui.Call(a, "link_LinkClicked", a.panel1.Controls.OfType<LinkLabel>().First(), null));
                Assert.True(Ui.WaitFor(() => env.BrowserUrls().Length > 0));
                Assert.Matches("/domcfg.nsf/LoginHelper\\?OpenAgent&Key=DomAuthSessId=\\w+&RedirectTo=" + env.Server.BaseUrl + todo.Url.Replace("?", "\\?"), env.BrowserUrls()[0]);
                Assert.Contains("<h1>新请示</h1>", System.IO.File.ReadAllText(env.BrowserLog + ".html"));
                // One tick of timer1 closes the alert, which leaves it disposed.
                Ui.Run(() => Ui.Call(a, "timer1_Tick", null, EventArgs.Empty));
                Assert.True(Ui.Run(() => a.IsDisposed));
            }
        }

        [Fact]
        public void WrongCheckKeyShowsTheMessageAndTheNextRefreshWorks()
        {
            using (Env env = new Env())
            {
                // Moving the server's key clock five days makes the check key fail. The first
                // refresh then shows zero counts and two failure messages that ask the user to
                // check the computer's time.
                env.Server.KeyClockOffset = TimeSpan.FromDays(5);
                Form1 frm = env.OpenMainWindow();
                Assert.True(Ui.WaitFor(() => Titles(frm).Contains("待办事宜(0)|邮件(0/0)")));
                string[] messages = Ui.TakeMessages();
                Assert.Equal(2, messages.Count(m => m.StartsWith("验证失败\n\n提示：请确认您计算机的时间")));
                env.Server.KeyClockOffset = TimeSpan.Zero;
                // With the offset back at zero, toolStripButton1 refreshes again and gets the
                // normal counts.
                Ui.Run(() => Ui.Call(frm, "toolStripButton1_Click", null, EventArgs.Empty));
                Assert.Contains("待办事宜(2)|邮件(3/4)", Ui.Run(() => Titles(frm)));
            }
        }

        [Fact]
        public void MailInXmlFormIsListedAlertedAndOpened()
        {
            using (Env env = new Env())
            {
                // With MailXml set, the server answers mail in XML. Listing, alert text and the
                // opened URL must behave as in the plain-text case.
                env.Server.MailXml = true;
                Form1 frm = env.OpenMainWindow();
                Assert.True(Ui.WaitFor(() => Titles(frm).Contains("邮件(3/4)")));
                MailItem mail = new MailItem { Subject = "新邮件", Sender = "王五" };
                lock (env.Server.Sync) env.Server.MailOf("zhangsan").Add(mail);
                Ui.Run(() => Ui.Call(frm, "menu_refresh_Click", null, null));
                Assert.Contains("邮件(4/5)", Ui.Run(() => Titles(frm)));
                // After the sender, the alert line must carry a date that starts with a four-digit
                // year.
                Assert.Matches("^\\[邮件\\] 新邮件\\|王五  \\d{4}-", Ui.Run(() => AlertText(Alert())));
                ListView lv = Ui.Get<ListView>(frm, "listView2");
                Ui.Run(() => { Ui.Get<TabControl>(frm, "tabControl1").SelectedTab = (TabPage)lv.Parent; lv.Items[0].Selected = true; });
                Ui.Run(() => Ui.Call(frm, "listView2_ItemActivate", lv, EventArgs.Empty));
                Assert.True(Ui.WaitFor(() => env.BrowserUrls().Length > 0));
                // The opened URL redirects to the user's mail database path, followed by the new
                // mail's Unid and ?OpenDocument.
                Assert.EndsWith("&RedirectTo=" + env.Server.BaseUrl + "/mail/zs.nsf/0/" + mail.Unid + "?OpenDocument", env.BrowserUrls()[0]);
            }
        }

        [Fact]
        public void TodoCountReminderShowsOnce()
        {
            using (Env env = new Env())
            {
                Form1 frm = env.OpenMainWindow();
                Assert.True(Ui.WaitFor(() => Titles(frm).Contains("待办事宜(2)")));
                // The timer ticks twice, but Single requires that only one AlertFormTodo is open.
                Ui.Run(() => Ui.Call(frm, "timerTodoCountAlert_Tick", null, EventArgs.Empty));
                Ui.Run(() => Ui.Call(frm, "timerTodoCountAlert_Tick", null, EventArgs.Empty));
                AlertFormTodo f = Ui.Run(() => Application.OpenForms.OfType<AlertFormTodo>().Single());
                Assert.Equal("您有2个待办事宜尚未处理！|请尽快办理！|True", Ui.Run(() => f.label1.Text + "|" + f.textBox1.Text + "|" + f.Visible));
            }
        }

        /// <summary>The stand-in's reply on route, passed through change.</summary>
        private static void Change(Env env, string route, Func<string, string> change)
        {
            // Change wraps the existing handler for the route: the handler runs first, then its
            // UTF-8 output is passed through change and written again with r.Text. Calling Change
            // again wraps the already changed handler.
            Action<Req> get = env.Server.Routes[route];
            env.Server.Routes[route] = r => { get(r); r.Text(change(System.Text.Encoding.UTF8.GetString(r.Out))); };
        }

        private static string AfterCounts(string reply, string line)
        {
            // Inserts line just after the CRLF that ends the line holding the last
            // %DOCUMENT%COUNT% marker.
            return reply.Insert(reply.IndexOf("\r\n", reply.LastIndexOf("%DOCUMENT%COUNT%")) + 2, line + "\r\n");
        }

        [Fact]
        public void TodoLineWithTooFewFieldsIsSkippedAndAnUnreadableReplyIsReported()
        {
            using (Env env = new Env())
            {
                Form1 frm = env.OpenMainWindow();
                Assert.True(Ui.WaitFor(() => Titles(frm).Contains("待办事宜(2)")));
                Change(env, "gettodo?openagent", s => AfterCounts(s, "2099-01-01 00:00§短行"));
                Ui.Run(() => Ui.Call(frm, "menu_refresh_Click", null, null));
                Assert.Contains("待办事宜(2)", Ui.Run(() => Titles(frm)));
                Ui.TakeMessages();
                // An HTML page in place of the data makes the refresh report the message about a
                // wrong password or missing permission.
                env.Server.Routes["gettodo?openagent"] = r => r.Html("<html><body>错误</body></html>");
                Ui.Run(() => Ui.Call(frm, "menu_refresh_Click", null, null));
                Assert.Contains("服务器返回的数据格式不正确，可能是密码不正确或者权限不够。请尝试重新设置一下密码。", Ui.TakeMessages());
            }
        }

        [Fact]
        public void MailLineWithTooFewFieldsIsSkippedAndABadCountIsReported()
        {
            using (Env env = new Env())
            {
                Form1 frm = env.OpenMainWindow();
                Assert.True(Ui.WaitFor(() => Titles(frm).Contains("邮件(3/4)")));
                // The short mail line is skipped, so the list keeps four items.
                Change(env, "getmail?openagent", s => AfterCounts(s, "2099-01-01 00:00:00§Y§短行"));
                Ui.Run(() => Ui.Call(frm, "menu_refresh_Click", null, null));
                Assert.Equal(4, Ui.Run(() => Ui.Get<ListView>(frm, "listView2").Items.Count));
                Ui.TakeMessages();
                // This wraps the previous Change, so the short line is still added. The count
                // becomes 三 instead of 3, which must be reported as bad data.
                Change(env, "getmail?openagent", s => s.Replace("%DOCUMENT%COUNT%3", "%DOCUMENT%COUNT%三"));
                Ui.Run(() => Ui.Call(frm, "menu_refresh_Click", null, null));
                Assert.Contains(Ui.TakeMessages(), m => m.StartsWith("服务器返回的数据格式不正确。"));
            }
        }
    }
}
