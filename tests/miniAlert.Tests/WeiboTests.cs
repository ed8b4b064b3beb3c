/*
 * Drives the microblog form opened from the main window's menu, fills in text and an optional
 * attachment, clicks publish, and then checks what env.Server recorded as posts and uploads. It
 * also covers the error message when the server address cannot be reached, and an HttpTool whose
 * Cancel ran before any upload still completing a later post. Each test owns an Env in a using
 * block, so its server and files go away when the test ends.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GarvoTec;
using miniAlert;
using OAServer;
using Xunit;

namespace miniAlert.Tests
{
    public class WeiboTests
    {
        /// <summary>
        /// The menu handler runs inside Ui.Run, and the single open WeiboForm is returned; Single
        /// throws if none or more than one is open, so each test opens the form once.
        /// </summary>
        static WeiboForm Open(Form1 frm)
        {
            return Ui.Run(() =>
            {
                Ui.Call(frm, "ToolStripMenuItem_weibo_Click", null, EventArgs.Empty);
                return Application.OpenForms.OfType<WeiboForm>().Single();
            });
        }

        [Fact]
        public void PostWithAttachmentIsStoredWithItsText()
        {
            using (Env env = new Env())
            {
                Form1 frm = env.OpenMainWindow();
                string file = Path.Combine(env.Home, "周报.txt");
                File.WriteAllText(file, "本周完成");
                WeiboForm weibo = Open(frm);
                // Publishing only after bodyFieldName is non-empty keeps the click from racing the
                // form's own loading.
                Assert.True(Ui.WaitFor(() => Ui.Get<string>(weibo, "bodyFieldName") != ""));
                Ui.Run(() =>
                {
                    Ui.Call(weibo, "addFile", file);
                    // Spaces, "&" and "%" in the text check that the body reaches the server
                    // unchanged.
                    weibo.textBox1.Text = "今天 发布 新版本 & 100%";
                    Ui.Call(weibo, "button1_Click", null, EventArgs.Empty);
                });
                // WaitFor polls until one post exists; the list is read under env.Server.Sync, the
                // same lock the assertions below hold.
                Assert.True(Ui.WaitFor(() => { lock (env.Server.Sync) return env.Server.WeiboPosts.Count == 1; }));
                lock (env.Server.Sync)
                {
                    var post = env.Server.WeiboPosts[0];
                    Assert.Equal(new[] { "zhangsan", "今天 发布 新版本 & 100%", "working" }, new[] { post.Owner, post.Text, post.Type });
                    // The post points at its attachment through AttachUnid, which must equal the
                    // Unid of the only upload.
                    Assert.Equal(env.Server.WeiboUploads.Single().Unid, post.AttachUnid);
                    Assert.Equal("周报.txt", Assert.Single(post.Files).Name);
                }
                // the user is told, and the progress bar goes
                Assert.True(Ui.WaitFor(() => Ui.Messages.Contains("发布成功！")));
                Assert.False(Ui.Run(() => Ui.Get<ProgressBar>(weibo, "progressBar1").Visible));
            }
        }

        [Fact]
        public void TextWithoutAttachmentIsPosted()
        {
            using (Env env = new Env())
            {
                WeiboForm weibo = Open(env.OpenMainWindow());
                Ui.Run(() =>
                {
                    weibo.textBox1.Text = "只有文字";
                    Ui.Call(weibo, "button1_Click", null, EventArgs.Empty);
                });
                Assert.True(Ui.WaitFor(() => { lock (env.Server.Sync) return env.Server.WeiboPosts.Count == 1; }));
                lock (env.Server.Sync) Assert.Equal("只有文字", env.Server.WeiboPosts[0].Text);
            }
        }

        [Fact]
        public void UnreachableServerIsReportedWhenTheFormOpens()
        {
            using (Env env = new Env())
            {
                Form1 frm = env.OpenMainWindow();
                // The static server name is changed after the main window is open, so only the
                // form's own request goes to the port with no listener; StartsWith is used because
                // more text follows the prefix.
                Form1.g_serverName = "http://127.0.0.1:1";
                Open(frm);
                Assert.True(Ui.WaitFor(() => Ui.Messages.Any(m => m.StartsWith("无法打开发布页面"))));
            }
        }

        [Fact]
        public void UploadAfterACancelOnTheSameToolCompletes()
        {
            using (Env env = new Env())
            {
                Assert.True(env.Login());
                string file = Path.Combine(env.Home, "图.txt");
                File.WriteAllText(file, "x");
                WinFormData data = new WinFormData();
                data.AppendFile(StandInServer.WeiboField, file);
                string reply = null;
                HttpTool http = Ui.Run(() => new HttpTool { AuthCookie = CommonTools.DomAuthSessId });
                // reply is set only on the Complete state, so a stuck upload makes the WaitFor
                // below time out and the test fail.
                http.OnHttpStateChange += (s, e) => { if (e.State == WinHttpState.Complete) reply = e.ServerResponse; };
                http.Cancel();   // as the cancel button of an earlier upload does
                Ui.Run(() => http.PostAsync(env.Server.BaseUrl + "/weboa/km/kmblog.nsf/FileUploadForm?CreateDocument", data, null));
                Assert.True(Ui.WaitFor(() => reply != null));
                // The stored bytes must decode to the file's single character "x", so the whole
                // file body went through.
                lock (env.Server.Sync) Assert.Equal("x", System.Text.Encoding.UTF8.GetString(env.Server.WeiboUploads.Single().Files.Single().Data));
            }
        }
    }
}
