/*
 * Tests the update path. menu_checkUpdate_Click asks the server for a version and compares it with
 * getVersion. If the server's version is newer, it downloads the server's UpdateFiles into the
 * autoupdate folder under MainPath before trying to start update.exe. Each test sets the server's
 * UpdateVersion under its Sync lock and then reads the messages gathered by Ui. The last test runs
 * update.exe itself under mono with a separate home folder and checks that it copies the
 * autoupdate files over its own program folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using miniAlert;
using OAServer;
using Xunit;

namespace miniAlert.Tests
{
    public class UpdateTests
    {
        [Fact]
        public void ManualCheckDownloadsTheNewerVersionIntoAutoupdate()
        {
            using (Env env = new Env())
            {
                // The tests load miniAlert.exe from xunit's shadow folder, which holds no update.exe: checkUpdate stops
                // where it starts the updater (its catch reports the missing file) and never reaches Application.Exit.
                Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(typeof(Form1).Assembly.Location), "update.exe")));
                Form1 frm = env.OpenMainWindow();
                // getVersion reads Application.ExecutablePath, here the test host (18.x), not miniAlert.exe (1.0.0.0)
                lock (env.Server.Sync) env.Server.UpdateVersion = "99.9.9.9";
                // Clears the messages from the window's first load, so that only the check's
                // messages are counted.
                Ui.TakeMessages();
                // The queued OK accepts the offered update.
                Ui.Answer(DialogResult.OK);
                Ui.Run(() => Ui.Call(frm, "menu_checkUpdate_Click", null, EventArgs.Empty));
                string[] m = Ui.TakeMessages();
                Assert.StartsWith("发现新版本的小秘书：99.9.9.9，", m[0]);
                Assert.Equal(2, m.Length);   // then UpdateForm closed with OK, and starting update.exe failed as above
                lock (env.Server.Sync)
                {
                    Assert.Equal(2, env.Server.UpdateFiles.Count);
                    foreach (UpdateFile f in env.Server.UpdateFiles)
                        Assert.Equal(f.Data, File.ReadAllBytes(Path.Combine(CommonTools.MainPath, "autoupdate", CommonTools.GetFileName(f.Path))));
                }
            }
        }

        [Fact]
        public void VersionThatIsNotNewerChangesNothing()
        {
            using (Env env = new Env())
            {
                Form1 frm = env.OpenMainWindow();
                lock (env.Server.Sync) env.Server.UpdateVersion = "0.0.0.1";
                Ui.TakeMessages();
                Ui.Run(() => Ui.Call(frm, "menu_checkUpdate_Click", null, EventArgs.Empty));
                Assert.Equal(new[] { "已经是最新版本了。" }, Ui.TakeMessages());
                // When the server's version is not newer, no autoupdate folder is created.
                Assert.False(Directory.Exists(Path.Combine(CommonTools.MainPath, "autoupdate")));
            }
        }

        [Fact]
        public void SameVersionEndingInCarriageReturnIsNotNewer()
        {
            using (Env env = new Env())
            {
                Form1 frm = env.OpenMainWindow();
                // The server returns getVersion's own result plus a trailing \r, and that trailing
                // character must not make the version count as newer.
                lock (env.Server.Sync) env.Server.UpdateVersion = (string)Ui.Run(() => Ui.Call(frm, "getVersion")) + "\r";
                Ui.TakeMessages();
                Ui.Run(() => Ui.Call(frm, "menu_checkUpdate_Click", null, EventArgs.Empty));
                Assert.Equal(new[] { "已经是最新版本了。" }, Ui.TakeMessages());
            }
        }

        [Fact]
        public void UpdaterCopiesTheDownloadedFilesOverItsFolder()
        {
            // A unique temp folder keeps runs apart; the finally block deletes it.
            string tmp = Path.Combine(Path.GetTempPath(), "miniAlert-update-" + Guid.NewGuid().ToString("N"));
            string prog = Path.Combine(tmp, "prog"), home = Path.Combine(tmp, "home"), auto = Path.Combine(home, "小秘书", "autoupdate");
            Directory.CreateDirectory(prog);
            Directory.CreateDirectory(auto);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "update.exe"), Path.Combine(prog, "update.exe"));
            File.WriteAllText(Path.Combine(prog, "readme.txt"), "旧版");
            File.WriteAllText(Path.Combine(auto, "readme.txt"), "新版");
            File.WriteAllText(Path.Combine(auto, "changes.txt"), "更新说明");
            // HOME points the updater at the temp home that holds 小秘书/autoupdate, MONO_IOMAP is
            // set to all, and LD_LIBRARY_PATH points at the native libraries under Env.Root.
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + Path.Combine(prog, "update.exe") + "\"") { UseShellExecute = false };
            psi.EnvironmentVariables["HOME"] = home;
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            psi.EnvironmentVariables["LD_LIBRARY_PATH"] = Path.Combine(Env.Root, "stubs", "native", "lib");
            Process p = Process.Start(psi);
            try
            {
                // The updater waits 4 s, copies, then shows its dialog and waits there.
                Assert.True(Ui.WaitFor(() => Directory.GetFiles(auto).Length == 0, 30000));
                Assert.Equal("新版", File.ReadAllText(Path.Combine(prog, "readme.txt")));
                Assert.Equal("更新说明", File.ReadAllText(Path.Combine(prog, "changes.txt")));
                // The updater is still waiting in its dialog. The finally block kills it and waits
                // for it to exit before the folder is deleted.
                Assert.False(p.HasExited);
            }
            finally
            {
                if (!p.HasExited)
                    p.Kill();
                p.WaitForExit();
                Directory.Delete(tmp, true);
            }
        }
    }
}
