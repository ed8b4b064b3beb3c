/*
 * Starts the desktop app. It refuses to start a second copy running from the same executable path
 * and brings the existing window forward instead. It then makes sure the data folder exists and
 * creates the shared HTTP helper. When auto-login is on and a password and server URL are saved,
 * those settings are copied into Form1's static fields. If auto-login is off or the saved
 * credentials fail the user check, the settings dialog must be confirmed before Form1 runs as the
 * main window, and cancelling it exits.
 */
using System;
using System.Windows.Forms;
using GarvoTec;

using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;


namespace miniAlert
{
    internal static class Program
    {
        /// <summary>
        /// Created once in Main before any form is shown, so later code can reach it through this
        /// static field.
        /// </summary>
        public static HttpTool xHttp;
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        static extern bool SetForegroundWindow(IntPtr hWnd);

        private static void HandleRunningInstance(Process instance)
        {
            // The value 1 makes the window show normally, so a minimized window is restored before
            // being brought to the front.
            ShowWindowAsync(instance.MainWindowHandle, 1); //调用api函数，正常显示窗口
            SetForegroundWindow(instance.MainWindowHandle); //将窗口放置最前端
        }

        private static Process RunningInstance()
        {
            Process current = Process.GetCurrentProcess();
            Process[] processes = Process.GetProcessesByName(current.ProcessName);

            //遍历与当前进程名称相同的进程列表 

            foreach (Process process in processes)
            {
                //如果实例已经存在则忽略当前进程 
                if (process.Id != current.Id)
                {
                    // Matching by process name alone could catch an unrelated program with the
                    // same name, so the executable path is compared too. Forward slashes become
                    // backslashes so the path matches the Windows form of MainModule.FileName.
                    if (Assembly.GetExecutingAssembly().
                    Location.Replace("/", "\\") ==
                    process.MainModule.FileName)
                    {
                        //返回已经存在的进程
                        return process;
                    }
                }
            }
            // Null means no other copy from this path is running, so Main continues.
            return null;
        }

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            {

                //保证程序运行时同时不已经存在的运行实例，如果已经存在
                //就取消当前进程的打开
                Process runningProc = RunningInstance();
                if (runningProc != null)
                {

                    MessageBox.Show(null, "您已经运行了一个小秘书，请点击屏幕右下角确认。\n\n这个程序即将退出。", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    HandleRunningInstance(runningProc);
                    return;
                }
            }
            // The folder is created before the settings dialog or Form1 runs.
            if (!Directory.Exists(CommonTools.MainPath))
                Directory.CreateDirectory(CommonTools.MainPath);

            xHttp = new HttpTool();
            bool useAutoLogin = false;
            System.IO.StreamReader sr = null;
            try
            {

                Properties.Settings setting = Properties.Settings.Default;
                if (setting.AutoLogin == true && setting.Password != "" && setting.OAUrl != "")
                {

                    Form1.g_serverName = setting.OAUrl;
                    Form1.g_mailServerName = setting.MailUrl;
                    // With no saved mail server, the OA server address is used for mail as well.
                    if (Form1.g_mailServerName == "" || Form1.g_mailServerName == null)
                        Form1.g_mailServerName = Form1.g_serverName;
                    Form1.g_userName = setting.UserName;
                    // On auto-login the refresh interval is fixed at 5 rather than read from
                    // settings.
                    Form1.g_refreshInterval = 5;
                    Form1.g_password = setting.Password;
                    useAutoLogin = true;
                }
            }
            catch (Exception ex)
            {
                // An error while reading settings is shown but does not end the program;
                // auto-login stays off, so the settings dialog opens next.
                MessageBox.Show(ex.Message);
            }
            finally
            {
                if (sr != null) sr.Close();
            }
            if (useAutoLogin)
            {
                // The stored password goes through Form1.jiemi before the check. On failure,
                // cancelling the settings dialog ends the program without showing Form1.
                if (CommonTools.GetUserInfo(Form1.g_userName, Form1.jiemi(Form1.g_password)) == false)
                {
                    SettingForm setting0 = new SettingForm();
                    DialogResult result0 = setting0.ShowDialog();
                    if (result0 == DialogResult.Cancel)
                        return;
                }
            }
            else
            {
                SettingForm setting = new SettingForm();
                DialogResult result = setting.ShowDialog();
                if (result == DialogResult.Cancel)
                    return;
            }

            Form1 frm = new Form1();
            Application.Run(frm);

        }
    }
}
