/*
 * Drives the network-disk tab of Form1 against the server held by Env. OpenNetdisk selects the tab
 * and picks the 合同 category. Each test then calls HandleUploadFile through Ui.Call with a file
 * list and checks two things: the messages gathered by Ui.TakeMessages, and the documents recorded
 * in env.Server.NetdiskDocs. Dialogs that an upload opens are answered by handlers registered
 * beforehand with Ui.OnForm, so each registration has to come before the call that shows its form.
 * The tests cover the title prompt, the open-file dialog's settings, the 20 MB batch limit,
 * cancelling and HttpTool's temppost.dat.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GarvoTec;
using miniAlert;
using Xunit;

namespace miniAlert.Tests
{
    public class NetdiskTests
    {
        // Selecting the tab fills the folder combo from the server's categories, 我的文件 first.
        private static Form1 OpenNetdisk(Env env)
        {
            Form1 frm = env.OpenMainWindow();
            Ui.Run(() =>
            {
                Ui.Get<TabControl>(frm, "tabControl1").SelectedTab = Ui.Get<TabPage>(frm, "tabPage_netdisk");
                ComboBox combo = Ui.Get<ComboBox>(frm, "comboBox_uploadFileType");
                // The combo must list exactly these four entries in this order. Choosing 合同 makes
                // later uploads land in that category, which the first upload test checks on the
                // server.
                Assert.Equal(new[] { "我的文件", "全部", "合同", "照片" }, combo.Items.Cast<string>());
                combo.SelectedItem = "合同";
            });
            return frm;
        }

        [Fact]
        public void UploadAsksTitleAndStoresDocumentInCategory()
        {
            using (Env env = new Env())
            {
                Form1 frm = OpenNetdisk(env);
                string file = Path.Combine(env.Home, "报价单.txt");
                File.WriteAllText(file, "价格表");
                string offered = null;
                // This handler is registered before the upload starts. When the title prompt
                // appears, it records the proposed title, which should be the file name, replaces
                // it and presses OK.
                Ui.OnForm<TextInputForm>(f =>
                {
                    offered = f.textBox1.Text;
                    f.textBox1.Text = "年度报价";
                    ((Button)f.AcceptButton).PerformClick();
                });
                Ui.Run(() =>
                {
                    // Checking radio_promptForTitle makes the upload ask for a title. The array is
                    // cast to object so it travels to HandleUploadFile as one argument.
                    Ui.Get<RadioButton>(frm, "radio_promptForTitle").Checked = true;
                    Ui.Call(frm, "HandleUploadFile", (object)new[] { file });
                });
                Assert.Equal("报价单.txt", offered);
                Assert.Contains("文件上传成功！", Ui.TakeMessages());
                // Server collections are read under env.Server.Sync, as everywhere in these tests.
                lock (env.Server.Sync)
                {
                    var doc = Assert.Single(env.Server.NetdiskDocs);
                    Assert.Equal(new[] { "zhangsan", "年度报价", "合同" }, new[] { doc.Owner, doc.Title, doc.Category });
                    Assert.Equal("价格表", System.Text.Encoding.UTF8.GetString(Assert.Single(doc.Files).Data));
                }
                // After a successful upload, the temp post file in HttpTool's sMainPath must be
                // gone.
                Assert.False(File.Exists(Path.Combine(Ui.Get<HttpTool>(frm, "http").sMainPath, "temppost.dat")));
            }
        }

        [Fact]
        public void UploadDialogTakesAnyFilesAfterASavedMailWasOpened()
        {
            using (Env env = new Env())
            {
                Form1 frm = OpenNetdisk(env);
                OpenFileDialog dlg = Ui.Get<OpenFileDialog>(frm, "openFileDialog1");
                string shown = null;
                // The handler returns true only for a DialogForm. It appends the open-file
                // dialog's Multiselect and Filter at the moment that form shows, then closes it,
                // so each dialog leaves one "value;" entry.
                Func<Form, bool> cancel = f => { if (f.GetType().Name != "DialogForm") return false; shown += dlg.Multiselect + dlg.Filter + ";"; f.Close(); return true; };
                Ui.OnForm(cancel);
                Ui.Run(() => Ui.Call(frm, "menu_openSavedMail_Click", null, EventArgs.Empty));
                Ui.OnForm(cancel);
                Ui.Run(() => Ui.Call(frm, "HandleUploadFile", (object)null));
                // Trace: the saved-mail dialog showed single select with the .altavik filter, and
                // the upload dialog afterwards showed multiselect with an empty filter. Opening a
                // saved mail must therefore not leave its settings on the shared dialog.
                Assert.Equal("False邮件暂存文件(*.altavik)|*.altavik;True;", shown);
            }
        }

        [Fact]
        public void BatchOverSizeLimitIsRefused()
        {
            using (Env env = new Env())
            {
                Form1 frm = OpenNetdisk(env);
                string[] files = { Path.Combine(env.Home, "a.bin"), Path.Combine(env.Home, "b.bin") };
                foreach (string file in files)
                    using (FileStream fs = File.Create(file))
                        fs.SetLength(11 * 1024 * 1024);   // sparse: two files of 11 MB, together over the 20 MB limit
                // 2 × 11 MB = 22 MB, which is over 20 MB, so the refusal must be the only message
                // and nothing may reach the server.
                Ui.Run(() => Ui.Call(frm, "HandleUploadFile", (object)files));
                Assert.Equal(new[] { "上传文件的总大小不能超过 20MB，请分批上传。" }, Ui.TakeMessages());
                lock (env.Server.Sync)
                    Assert.Empty(env.Server.NetdiskDocs);
            }
        }

        [Fact]
        public void MissingAttachmentLeavesTheTempFileFreeForTheNextUpload()
        {
            using (Env env = new Env())
            {
                string file = Path.Combine(env.Home, "a.txt");
                File.WriteAllText(file, "x");
                HttpTool http = Ui.Run(() => new HttpTool());
                // A missing attachment makes WriteTempPostData return false. The next call with an
                // existing file must still succeed, so the failed call may not leave temppost.dat
                // unusable.
                Assert.False(Ui.Run(() => http.WriteTempPostData(null, null, new[] { file + ".gone" }, "NetdiskFile")));
                Assert.True(Ui.Run(() => http.WriteTempPostData(null, null, new[] { file }, "NetdiskFile")));
                // HttpTool is called directly here and no upload follows, so the test deletes the
                // temp file itself.
                File.Delete(Path.Combine(http.sMainPath, "temppost.dat"));
            }
        }

        [Fact]
        public void CancelStopsTheUpload()
        {
            using (Env env = new Env())
            {
                Form1 frm = OpenNetdisk(env);
                string file = Path.Combine(env.Home, "big.bin");
                File.WriteAllBytes(file, new byte[16 << 20]);   // long enough for the 100 ms watch to see the cancel button
                // While the upload runs, this handler clicks button_cancelUpload as soon as the
                // button is visible.
                Ui.OnForm<Form1>(f =>
                {
                    Button cancel = Ui.Get<Button>(f, "button_cancelUpload");
                    if (cancel.Visible)
                        cancel.PerformClick();
                    return cancel.Visible;
                });
                Ui.Run(() => Ui.Call(frm, "HandleUploadFile", (object)new[] { file }));
                // Cancelling reports 用户取消了操作 and the server stores no document.
                Assert.Contains("用户取消了操作", Ui.TakeMessages());
                lock (env.Server.Sync)
                    Assert.Empty(env.Server.NetdiskDocs);
            }
        }
    }
}
