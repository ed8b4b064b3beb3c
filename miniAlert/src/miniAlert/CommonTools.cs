/*
 * Static helpers used across the forms: opening a browser, message boxes, splitting strings on a
 * separator, list view lookups, a size-capped debug log, and regex parsing of URLs and HTML.
 * GetUserInfo is the step that fills Form1's global user settings and stores the Domino session
 * cookie in DomAuthSessId. The file forms then send that cookie with their requests. MainPath sits
 * under the user's Documents folder and holds the debug log.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Xml;
using GarvoTec;

namespace miniAlert
{
    /// <summary>
    /// Helpers shared by every form: paths, the OA session cookie, message boxes and small
    /// string tools.
    /// </summary>
    public static class CommonTools
    {
        /// <summary>
        /// Empty until GetUserInfo logs in; FileTransferForm and FileTransferLogForm send it as the
        /// cookie on their requests.
        /// </summary>
        public static string DomAuthSessId = "";
        public static string MainPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\小秘书";
        /// <summary>
        /// Starts equal to MainPath; received files are saved under its FileRecv folder.
        /// </summary>
        public static string MainPathPersonal = MainPath;
        /// <summary>
        /// Used for the debug log text and for the bytes of messages sent over the WinQ socket.
        /// </summary>
        public static Encoding WinQEncoding = Encoding.GetEncoding("GB2312");
        // 一批上传文件的总大小上限
        public const long MaxUploadFileSize = 20 * 1024 * 1024;
        /// <summary>
        /// Serialises log appends so concurrent callers do not write to the file at the same time.
        /// </summary>
        private static object LogFileLock = new object();

        [DllImport("user32.dll")]
        public static extern bool FlashWindow(IntPtr hWnd, bool bInvert);
        [DllImport("wininet.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern bool InternetSetCookie(string lpszUrlName, string lbszCookieName, string lpszCookieData);

        // 用默认浏览器打开网址。Linux 上的 Mono 不能用 Process.Start(url) 打开网址，所以直接交给 xdg-open。
        public static void StartBrowser(string sUrl)
        {
            if (Environment.OSVersion.Platform == PlatformID.Unix)
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("xdg-open", "'" + sUrl.Replace("'", "'\\''") + "'") { UseShellExecute = false });
            else
                System.Diagnostics.Process.Start(sUrl);
        }

        public static void msgbox(string sText, string sTitle, string sType)
        {
            // sType is passed through unchanged; callers here use "error", "info" or "".
            Form1._messagebox(sText, sTitle, sType);
        }

        public static bool confirm(string sText)
        {
            // True only when OK is pressed; Cancel or closing the box gives false.
            return MessageBox.Show(sText, "小秘书", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK;
        }

        // 分隔符左边的内容，没有分隔符时返回空
        public static string Left(string s, string sep)
        {
            // Splits at the first occurrence: Left("a\b\c", "\") is "a".
            int i = s.IndexOf(sep);
            return i == -1 ? "" : s.Substring(0, i);
        }

        // 分隔符右边的内容，没有分隔符时返回空
        public static string Right(string s, string sep)
        {
            // Also uses the first occurrence: Right("a\b\c", "\") is "b\c".
            int i = s.IndexOf(sep);
            return i == -1 ? "" : s.Substring(i + sep.Length);
        }

        public static ListViewItem ListViewFindItemExact(ListView lv, string sText)
        {
            foreach (ListViewItem item in lv.Items)
            {
                // Exact, case-sensitive match on the first column; the first match wins and null
                // means none.
                if (item.Text == sText)
                    return item;
            }
            return null;
        }

        public static void ListViewSelectAllItems(ListView lv)
        {
            foreach (ListViewItem item in lv.Items)
                item.Selected = true;
        }

        public static void LogDebugInfo(string s)
        {
            string logPath = MainPath + "\\debuglog.txt";
            lock (LogFileLock)
            {
                try
                {
                    // Once the log exceeds 100 KB (102,400 bytes), it is deleted before the next
                    // line, so it starts over. The size check runs before the append, so the file
                    // can pass the limit by one line.
                    if (File.Exists(logPath) && new FileInfo(logPath).Length > 1024 * 100)
                        File.Delete(logPath);
                    File.AppendAllText(logPath, string.Format("{0:yyyy-MM-dd HH:mm:ss}\t{1}\r\n", DateTime.Now, s), WinQEncoding);
                }
                catch (Exception ex)
                {
                    // Every error is caught, so logging never throws into the caller.
                    string err = ex.Message;
                }
            }
        }

        // 验证OA帐号，并读取用户的配置信息
        public static bool GetUserInfo(string sUserName, string sPassword)
        {
            HttpTool http = new HttpTool();
            string sXml = http.DownloadStringSilent(Form1.g_serverName + "/weboa/common/winfreeinfo.nsf/GetUserInfo?OpenAgent&UserName=" + sUserName, sUserName, sPassword);
            // Without a USERINFO element the login counts as failed, and none of Form1's settings
            // are changed.
            if (sXml.IndexOf("<USERINFO>") == -1)
                return false;
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(sXml);
            XmlNode info = doc.DocumentElement;
            Form1.g_userName2 = info["NAME"].InnerText;
            Form1.g_userDepartment = info["DEPARTMENT"].InnerText;
            // The current department starts as the whole department value; InitAddressBook treats
            // that value as a '|'-separated list.
            Form1.g_userCurrentDepartment = info["DEPARTMENT"].InnerText;
            Form1.g_mailFileName = info["MAILFILE"].InnerText;
            Form1.g_companyPath = info["COMPANYPATH"].InnerText;
            Form1.g_functions = info["FUNCTIONS"].InnerText;
            Form1.g_extendMenu = info["EXTENDMENU"].InnerText;
            Form1.g_winQServer = info["WINQSERVER"].InnerText;
            // TryParse leaves the target at 0 when the text is not a number.
            int.TryParse(info["WINQPORT"].InnerText, out Form1.g_winqPort);
            int.TryParse(info["TODOCOUNTALERTINTERVAL"].InnerText, out Form1.g_todoCountAlertInterval);
            Form1.g_todoCountAlertText = info["TODOCOUNTALERTTEXT"].InnerText;
            // Only the exact text "Y" turns these flags on.
            Form1.g_openHomepage = info["OPENHOMEPAGE"].InnerText == "Y";
            int.TryParse(info["DOWNLOADADDRESSBOOKDAYS"].InnerText, out Form1.g_downloadAddressBookDays);
            Form1.g_viewOtherCompany = info["VIEWOTHERCOMPANY"].InnerText == "Y";
            // Posts the login form with URL-encoded credentials and keeps the returned cookie for
            // later requests; lastGetSessionTime records when it was obtained.
            DomAuthSessId = http.GetLoginCookie(Form1.g_serverName + "/names.nsf?Login", "UserName=" + System.Web.HttpUtility.UrlEncode(sUserName) + "&Password=" + System.Web.HttpUtility.UrlEncode(sPassword));
            Form1.lastGetSessionTime = DateTime.Now;
            return true;
        }

        /// <summary>
        /// Whether a msglog file (a bare name or a path) is one of sName's logs: "name.rtf" or a rollover
        /// "name_N.rtf". The search pattern "name*.rtf" also matches contacts whose names begin with sName.
        /// </summary>
        public static bool IsMessageLogOf(string sFile, string sName)
        {
            // For sName 张三 this matches "张三.rtf" and "C:\log\张三_2.rtf", but not "张三丰.rtf". The
            // name must follow a start of text or a slash.
            return Regex.IsMatch(sFile, "(^|[\\\\/])" + Regex.Escape(sName) + "(_[0-9]+)?\\.rtf$", RegexOptions.IgnoreCase);
        }

        public static bool CheckUploadFileSize(long lSize)
        {
            // Exactly 20 MB still passes, because the test is <=.
            if (lSize <= MaxUploadFileSize)
                return true;
            msgbox("上传文件的总大小不能超过 " + (MaxUploadFileSize / 1024 / 1024) + "MB，请分批上传。", "", "");
            return false;
        }

        // 服务器路径最后的文件名
        public static string GetFileName(string sServerPath)
        {
            // Without a '/', LastIndexOf gives -1, and the +1 makes it return the whole string.
            return sServerPath.Substring(sServerPath.LastIndexOf('/') + 1);
        }

        public static string getParamValue(string sName, string sUrl)
        {
            // The name matches without regard to case, and the value runs to the next '&' without
            // URL decoding. For FileID in "...?OpenAgent&FileID=ab12", this returns "ab12".
            Match m = Regex.Match(sUrl, "[?&]" + Regex.Escape(sName) + "=([^&]*)", RegexOptions.IgnoreCase);
            return m.Success ? m.Groups[1].Value : "";
        }

        // 网址中数据库的路径，例如 /weboa/common/bbs.nsf
        public static string getDominoDBPath(string sUrl)
        {
            Match m = Regex.Match(sUrl, @"^(?:https?://[^/]+)?(/[^?]*?\.nsf)", RegexOptions.IgnoreCase);
            return m.Success ? m.Groups[1].Value : "";
        }

        // 网页中上传文件控件的名称
        public static string GetBodyFieldName(string sHtml)
        {
            foreach (Match m in Regex.Matches(sHtml, "<input[^>]*>", RegexOptions.IgnoreCase))
            {
                // The first input whose type begins with "file" wins. If that tag has no name
                // attribute, the empty group value "" is returned.
                if (Regex.IsMatch(m.Value, "type\\s*=\\s*[\"']?file", RegexOptions.IgnoreCase))
                    return Regex.Match(m.Value, "name\\s*=\\s*[\"']?([^\"'\\s>]+)", RegexOptions.IgnoreCase).Groups[1].Value;
            }
            return "";
        }

        public static Icon GetFileIcon(string sPath)
        {
            return Icon.ExtractAssociatedIcon(sPath);
        }

        // 无法识别的日期返回 0001-01-01
        public static DateTime TextToDate(string s)
        {
            DateTime dt;
            // Parsing follows the current culture's date formats.
            if (DateTime.TryParse(s, out dt))
                return dt;
            return new DateTime(1, 1, 1);
        }

        // 整理逗号分隔的名单：统一分隔符，去掉空白和空项
        public static string VerifyCommaString(string s)
        {
            // Full-width commas and both kinds of semicolon become ','; " 张三，李四;;王五 " turns into
            // "张三,李四,王五".
            string[] items = s.Replace("，", ",").Replace(";", ",").Replace("；", ",").Split(',');
            StringBuilder sb = new StringBuilder();
            foreach (string item in items)
            {
                if (item.Trim() == "")
                    continue;
                if (sb.Length > 0)
                    sb.Append(",");
                sb.Append(item.Trim());
            }
            return sb.ToString();
        }
    }
}
