/*
 * Covers logging in through the settings dialog, switching user, and the silent relogins done when
 * the session cookie is missing or expired. FillSettings and Fill type the server URL and
 * credentials into SettingForm and click OK. The outcome is read from Form1's static fields,
 * CommonTools.DomAuthSessId and Settings.Default. LoginQueries wraps the server's names.nsf?login
 * route to record later queries. OpenWithCheckedCookie turns the cookie check on for one openUrl3
 * call and always turns it off again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using miniAlert;
using miniAlert.Properties;
using Xunit;

namespace miniAlert.Tests
{
    public class LoginTests
    {
        /// <summary>
        /// Creates and shows the dialog, then fills and submits it; the form is returned so its
        /// DialogResult can be read.
        /// </summary>
        private static SettingForm FillSettings(Env env, string password, string user = "zhangsan")
        {
            SettingForm form = Ui.Run(() => new SettingForm());
            Ui.Run(() =>
            {
                form.Show();
                Fill(form, env, password, user);
            });
            return form;
        }

        private static void Fill(SettingForm form, Env env, string password, string user)
        {
            form.textBox_oaUrl.Text = env.Server.BaseUrl;
            // The mail URL is left empty; the first test expects the mail server to be taken from
            // the OA URL.
            form.textBox_mailUrl.Text = "";
            form.textBox_userName.Text = user;
            form.textBox_password.Text = password;
            // Checked so that a successful login also stores AutoLogin and the encoded password,
            // which the first test reads back.
            form.checkBox_autoLogin.Checked = true;
            form.button_ok.PerformClick();
        }

        [Fact]
        public void SettingsDialogLogsInFillsProfileAndSavesSettings()
        {
            using (Env env = new Env())
            {
                // OAUrl is cleared first, so finding BaseUrl there afterwards proves the dialog
                // saved it.
                Settings.Default.OAUrl = "";
                SettingForm form = FillSettings(env, "zs123");
                Assert.Equal(DialogResult.OK, Ui.Run(() => form.DialogResult));
                Assert.Equal("张三", Form1.g_userName2);
                Assert.Equal(env.Server.BaseUrl, Form1.g_mailServerName);
                Assert.Contains("WinQ", Form1.g_functions);
                Assert.Equal(env.Server.WinQPort, Form1.g_winqPort);
                Assert.StartsWith("DomAuthSessId=", CommonTools.DomAuthSessId);
                Assert.Equal(env.Server.BaseUrl, Settings.Default.OAUrl);
                Assert.True(Settings.Default.AutoLogin);
                // The password is stored encoded; jiemi turns it back into the typed text.
                Assert.Equal("zs123", Form1.jiemi(Settings.Default.Password));
            }
        }

        [Fact]
        public void WrongPasswordKeepsDialogOpenAndSavesNothing()
        {
            using (Env env = new Env())
            {
                Settings.Default.OAUrl = "";
                Assert.True(env.Login());   // the login in use, which a failed relogin leaves as it was
                SettingForm form = FillSettings(env, "wrong", "lisi");
                // None means the dialog stayed open after the failed OK.
                Assert.Equal(DialogResult.None, Ui.Run(() => form.DialogResult));
                Assert.True(Ui.WaitFor(() => Ui.Messages.Count > 0));
                Assert.Contains("登录失败", Ui.TakeMessages()[0]);
                Assert.Equal("", Settings.Default.OAUrl);
                // The global user and password still belong to the earlier zhangsan login.
                Assert.Equal(new[] { "zhangsan", "zs123" }, new[] { Form1.g_userName, Form1.jiemi(Form1.g_password) });
            }
        }

        [Fact]
        public void ReloginAsAnotherUserQuitsThePreviousImConnection()
        {
            using (Env env = new Env())
            {
                Form1 frm = WinQTests.Open(env, "zhangsan", "zs123");
                WinQ ww = WinQTests.Client(env, frm, "王五");
                // Waits until 王五 sees 张三 online before switching users.
                Assert.True(Ui.WaitFor(() => ww.GetUserState("张三") != "离线"));
                // The OnForm handler fills the settings dialog as lisi when menu_openSetting_Click
                // opens it.
                Ui.OnForm<SettingForm>(f => Fill(f, env, "ls123", "lisi"));
                Ui.Run(() => Ui.Call(frm, "menu_openSetting_Click", null, EventArgs.Empty));
                Assert.Equal("李四", Form1.g_userName2);
                // After the switch, 王五 must see 张三 offline and 李四 online.
                Assert.True(Ui.WaitFor(() => ww.GetUserState("张三") == "离线" && ww.GetUserState("李四") != "离线"));
                ww.Quit();
            }
        }

        /// <summary>The query of each later names.nsf?Login request.</summary>
        private static List<string> LoginQueries(Env env)
        {
            List<string> q = new List<string>();
            lock (env.Server.Sync)
            {
                Action<OAServer.Req> login = env.Server.Routes["names.nsf?login"];
                // The original handler is kept and still called, so logins keep working while each
                // query, such as Login, is recorded.
                env.Server.Routes["names.nsf?login"] = r => { q.Add(r.RawQuery); login(r); };
            }
            // The list fills as requests arrive after this call; earlier logins are not in it.
            return q;
        }

        private static void OpenWithCheckedCookie(Env env, string url)
        {
            Settings.Default.CheckCookieBeforeOpen = true;
            try
            {
                // With the cookie check on, the test waits until the browser log shows the URL
                // passed through as RedirectTo.
                Ui.Run(() => Form1.openUrl3(url));
                Assert.True(Ui.WaitFor(() => env.BrowserUrls().Any(u => u.EndsWith("RedirectTo=" + url))));
            }
            finally { Settings.Default.CheckCookieBeforeOpen = false; }
        }

        [Fact]
        public void OpeningAPageLogsInWithoutThePasswordInTheUrl()
        {
            using (Env env = new Env())
            {
                Assert.True(env.Login());
                List<string> q = LoginQueries(env);
                // With no session cookie, opening a page must log in first, sending only Login as
                // the query so the password stays out of the URL.
                CommonTools.DomAuthSessId = "";
                Ui.Run(() => Form1.openUrl3(env.Server.BaseUrl + "/"));
                Assert.Equal(new[] { "Login" }, q);
                Assert.StartsWith("DomAuthSessId=", CommonTools.DomAuthSessId);
            }
        }

        [Fact]
        public void ExpiredSessionInTheMessagePollLogsInWithoutThePasswordInTheUrl()
        {
            using (Env env = new Env())
            {
                WinQTests.Open(env, "zhangsan", "zs123");
                List<string> q = LoginQueries(env);
                // The server rejects this cookie, so the next message poll must log in again; the
                // wait ends once a new cookie is set.
                CommonTools.DomAuthSessId = "DomAuthSessId=0";
                Assert.True(Ui.WaitFor(() => CommonTools.DomAuthSessId != "DomAuthSessId=0"));
                Assert.Equal("Login", q[0]);
                Assert.StartsWith("DomAuthSessId=", CommonTools.DomAuthSessId);
            }
        }

        [Fact]
        public void ExpiredCookieIsRenewedSilentlyBeforeOpening()
        {
            using (Env env = new Env())
            {
                Assert.True(env.Login());
                List<string> q = LoginQueries(env);
                CommonTools.DomAuthSessId = "DomAuthSessId=0";
                OpenWithCheckedCookie(env, env.Server.BaseUrl + "/");
                Assert.Equal(new[] { "Login" }, q);
                // The cookie is renewed without showing any message.
                Assert.Empty(Ui.TakeMessages());
            }
        }

        [Fact]
        public void FailedCookieCheckStillOpensThePage()
        {
            using (Env env = new Env())
            {
                Assert.True(env.Login());
                // The cookie-check route is made to throw, yet the page must still reach the
                // browser.
                lock (env.Server.Sync) env.Server.Routes["checkconnection?readform"] = r => { throw new Exception("down"); };
                OpenWithCheckedCookie(env, env.Server.BaseUrl + "/");
            }
        }

        [Fact]
        public void UnreachableServerFailsTheAccountCheck()
        {
            // Port 1 on loopback is expected to refuse the connection, so GetUserInfo must return
            // false rather than throw.
            Form1.g_serverName = "http://127.0.0.1:1";
            Assert.False(CommonTools.GetUserInfo("zhangsan", "zs123"));
        }
    }
}
