using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using miniAlert;
using OAServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace miniAlert.Tests
{
    /// <summary>
    /// One UI thread for the whole test run. Message boxes that open on it are closed and their text kept in
    /// Messages; a form for which a handler is registered with OnForm is handed to that handler when it shows.
    /// </summary>
    public static class Ui
    {
        private static Control invoker;
        private static readonly object startLock = new object();
        private static readonly List<KeyValuePair<Type, Func<Form, bool>>> handlers = new List<KeyValuePair<Type, Func<Form, bool>>>();
        public static readonly List<string> Messages = new List<string>();
        /// <summary>True: message boxes are answered Yes (a confirm goes ahead) instead of being closed (No).</summary>
        public static bool AnswerYes;

        // Started on first use, not in a static constructor: the UI thread reads Ui's fields itself.
        private static void Start()
        {
            ManualResetEvent ready = new ManualResetEvent(false);
            Thread t = new Thread(() =>
            {
                invoker = new Control();
                invoker.CreateControl();
                System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += (s, e) => Watch();
                timer.Start();
                ready.Set();
                Application.Run();
            });
            t.SetApartmentState(ApartmentState.STA);
            t.IsBackground = true;
            t.Start();
            ready.WaitOne();
        }

        private static void Watch()
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
            {
                if (f.GetType().FullName == "System.Windows.Forms.MessageBox+MessageBoxForm")
                {
                    FieldInfo fi = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    lock (Messages) Messages.Add((string)fi.GetValue(f));
                    if (AnswerYes) f.DialogResult = DialogResult.Yes; else f.Close();
                    continue;
                }
                KeyValuePair<Type, Func<Form, bool>>[] list;
                lock (handlers) list = handlers.ToArray();
                foreach (var h in list)
                {
                    if (h.Key.IsInstanceOfType(f) && f.Visible && h.Value(f))
                    {
                        lock (handlers) handlers.Remove(h);
                        break;
                    }
                }
            }
        }

        /// <summary>Runs the handler on the next shown form of type T; it returns false to wait for another.</summary>
        public static void OnForm<T>(Func<T, bool> handler) where T : Form
        {
            lock (handlers) handlers.Add(new KeyValuePair<Type, Func<Form, bool>>(typeof(T), f => handler((T)f)));
        }

        public static void OnForm<T>(Action<T> handler) where T : Form
        {
            OnForm<T>(f => { handler(f); return true; });
        }

        public static T Run<T>(Func<T> f)
        {
            lock (startLock)
                if (invoker == null)
                    Start();
            T result = default(T);
            Exception error = null;
            invoker.Invoke(new MethodInvoker(() =>
            {
                try { result = f(); }
                catch (Exception e) { error = e; }
            }));
            if (error != null)
                throw new Exception("on the UI thread: " + error.Message, error);
            return result;
        }

        public static void Run(Action a)
        {
            Run<object>(() => { a(); return null; });
        }

        /// <summary>Polls cond on the UI thread until it holds or the time is up.</summary>
        public static bool WaitFor(Func<bool> cond, int ms = 10000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            while (DateTime.Now < end)
            {
                if (Run(cond))
                    return true;
                Thread.Sleep(100);
            }
            return false;
        }

        public static string[] TakeMessages()
        {
            lock (Messages)
            {
                string[] m = Messages.ToArray();
                Messages.Clear();
                return m;
            }
        }

        /// <summary>Calls a private member (a handler, say) as the program would.</summary>
        public static object Call(object target, string method, params object[] args)
        {
            Type t = target as Type ?? target.GetType();
            MethodInfo mi = t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static)
                .First(m => m.Name == method && m.GetParameters().Length == args.Length);
            try { return mi.Invoke(target is Type ? null : target, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
        }

        public static T Get<T>(object target, string field)
        {
            Type t = target as Type ?? target.GetType();
            FieldInfo fi = t.GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
            return (T)fi.GetValue(target is Type ? null : target);
        }
    }

    /// <summary>
    /// A fresh stand-in server and a fresh 小秘书 folder for each test, and the program's globals set as a
    /// login through the settings dialog sets them.
    /// </summary>
    public class Env : IDisposable
    {
        public static readonly string Root = FindRoot();
        public StandInServer Server;
        public string Home;
        public string BrowserLog;

        public Env()
        {
            Home = Path.Combine(Path.GetTempPath(), "miniAlert-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Home);
            CommonTools.MainPath = Path.Combine(Home, "小秘书");
            CommonTools.MainPathPersonal = CommonTools.MainPath;
            CommonTools.DomAuthSessId = "";
            Form1.mainPath = CommonTools.MainPath;
            Directory.CreateDirectory(CommonTools.MainPath);
            BrowserLog = Path.Combine(Home, "browser.log");
            Environment.SetEnvironmentVariable("XDG_OPEN_LOG", BrowserLog);
            string path = Environment.GetEnvironmentVariable("PATH");
            string stubs = Path.Combine(Root, "stubs");
            if (!path.StartsWith(stubs + ":"))
                Environment.SetEnvironmentVariable("PATH", stubs + ":" + path);
            Server = new StandInServer(Path.Combine(Root, "stubs", "data"));
            Server.Start(0, 0);
            Ui.TakeMessages();
            Ui.AnswerYes = false;
        }

        private static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "README.md")))
                dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }

        /// <summary>Sets the globals as SettingForm does, then checks the account as the program does.</summary>
        public bool Login(string user = "zhangsan", string password = "zs123")
        {
            Form1.g_serverName = Server.BaseUrl;
            Form1.g_mailServerName = Server.BaseUrl;
            Form1.g_userName = user;
            Form1.g_refreshInterval = 5;
            Form1.g_password = Form1.jiami(password);
            return CommonTools.GetUserInfo(user, password);
        }

        /// <summary>Logs in and opens the main window as Program.Main does after a successful login.</summary>
        public Form1 OpenMainWindow(string user = "zhangsan", string password = "zs123")
        {
            Assert.True(Login(user, password));
            Form1 frm = Ui.Run(() => new Form1());
            Ui.Run(() => frm.Show());
            return frm;
        }

        public string[] BrowserUrls()
        {
            return File.Exists(BrowserLog) ? File.ReadAllLines(BrowserLog) : new string[0];
        }

        public void Dispose()
        {
            Ui.Run(() =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                {
                    if (f is Form1 main)
                    {
                        foreach (FieldInfo fi in typeof(Form1).GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance))
                            if (fi.FieldType == typeof(System.Windows.Forms.Timer))
                                ((System.Windows.Forms.Timer)fi.GetValue(main)).Enabled = false;
                        main.notifyIcon1.Visible = false;
                    }
                    f.Dispose();
                }
            });
            if (Form1.m_winQ != null)
                Form1.m_winQ.Quit();
            Form1.m_winQ = null;
            Server.Stop();
        }
    }
}
