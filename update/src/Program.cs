/*
 * Updater that waits until no top-level window title contains "小秘书 (". It then moves every file
 * from the 小秘书\autoupdate folder under the user's documents into its own folder, replacing
 * same-named files. After the copy it shows the completion dialog and, if OK is pressed, starts
 * miniAlert.exe from that folder.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using System.Text;
namespace update
{
    static class Program
    {
        public delegate bool CallBack(int hwnd, int lParam);
        [DllImport("user32.dll", EntryPoint = "EnumWindows")]
        //该函数枚举所有屏幕上的顶层窗口，并将窗口句柄传送给应用程序定义的回调函数
        //BOOL EnumWindows(增强版回调函数地址，应用程序提供的值);
        public static extern int EnumWindows(CallBack callback, int lParam);
        [DllImport("user32", EntryPoint = "GetWindowText")]
        //该函数将获得指定窗口的标题栏文本（如果存在的话）
        //intGetWindowText(窗口句柄，获得的信息字符串，字符串的字符数目)
        public static extern int GetWindowText(int hwnd, StringBuilder lptrString, int nMaxCount);

        /// <summary>
        /// EnumWindows callback: it returns false, which stops the enumeration, at the first window
        /// whose title contains the marker, and true to keep going.
        /// </summary>
        public static bool renvono(int hwnd, int lParam)
        {
            StringBuilder title = new StringBuilder(512);
            GetWindowText(hwnd, title, 512);
            if (title.ToString().IndexOf("小秘书 (") == -1)
                return true;
            else
                return false;
        }

        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Thread.Sleep(1000);
            Thread.Sleep(1000);
            string filename = "";
            string updatepath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string savepath = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "\\小秘书";
            while (true)
            {
                // EnumWindows returns nonzero only when every callback returned true, meaning no
                // matching window was found, so the update may go ahead. Otherwise the user can
                // retry every 2 s or cancel.
                if (EnumWindows(new CallBack(renvono), 0) != 0)
                {
                    break;
                }
                if (MessageBox.Show("提示：小秘书程序还在运行，暂时无法更新。您可以：\n\n1、按“重试”按钮继续等待\n2、又或者按“取消”按钮退出更新程序。之后请重新运行小秘书，然后再尝试检查更新。", "提示", MessageBoxButtons.RetryCancel) != DialogResult.Retry)
                {
                    return;
                }
                Thread.Sleep(2000);
            }
            Thread.Sleep(2000);
            try
            {
                string[] afile = Directory.GetFiles(savepath + "\\autoupdate\\", "*.*");
                if (afile.Length == 0)
                {
                    MessageBox.Show("错误：没有找到可供更新的文件");
                    return;
                }
                for (int i = 0; i < afile.Length; i++)
                {
                    // Strips the folder prefix to get the bare name: ...\autoupdate\miniAlert.exe
                    // becomes miniAlert.exe.
                    filename = afile[i].Replace(savepath + "\\autoupdate\\", "");
                    // File.Copy without overwrite throws if the target exists, so the old file is
                    // deleted first.
                    if (File.Exists(updatepath + "\\" + filename))
                        File.Delete(updatepath + "\\" + filename);
                    File.Copy(afile[i], updatepath + "\\" + filename);
                    // Each source file is removed once copied, so files handled before an error
                    // stay replaced.
                    File.Delete(afile[i]);
                }
                Form1 frm = new Form1();
                if (frm.ShowDialog() == DialogResult.OK)
                    Process.Start(Path.Combine(updatepath, "miniAlert.exe"), "");
            }
            catch (IOException err)
            {
                // An IOException from a delete or copy leaves the files already moved in place;
                // the second box tells the user how to retry.
                MessageBox.Show(err.Message);
                MessageBox.Show("更新文件的时候遇到错误，可能小秘书程序仍在运行，所以不能替换更新。\n\n建议手工退出小秘书之后，重新运行小秘书，然后再次检查更新。", "提示", MessageBoxButtons.OK);
            }
            catch (Exception err)
            {
                MessageBox.Show(err.Message);
            }
        }
    }
}
