// Stand-in for the OA web server (Lotus Domino agents/views/forms the 小秘书 client calls, E1-E21 of oa-server.md) - not the real server
// Command line: mono OAServer.exe <httpPort> <winqPort> [dataDir]   (dataDir defaults to stubs/data; ports 0 = any free port)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;

namespace OAServer
{
    public partial class StandInServer
    {
        Http http;
        public int HttpPort { get { return http == null ? 0 : http.Port; } }
        public string BaseUrl { get { return "http://127.0.0.1:" + HttpPort; } }

        /// <summary>Handlers keyed by "element?command" (lower-case, element = path after ".nsf/") or "*?command" as fallback.</summary>
        public readonly Dictionary<string, Action<Req>> Routes = new Dictionary<string, Action<Req>>();

        public StandInServer(string dataDir = null)
        {
            DataDir = dataDir ?? FindDataDir(AppDomain.CurrentDomain.BaseDirectory);
            LoadSeed();
            RegisterRoutes();
        }

        public void Start(int httpPort, int winqPort)
        {
            http = new Http(Dispatch);
            http.Start(httpPort);
            StartWinQ(winqPort);
        }

        public void Stop()
        {
            if (http != null) http.Stop();
            StopWinQ();
        }

        static string T(DateTime d, string f) { return d.ToString(f, CultureInfo.InvariantCulture); }
        static string Clean(string s) { return (s ?? "").Replace("§", "").Replace("\r", " ").Replace("\n", " "); }
        static bool Eq(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }
        static string El(string n, string v) { return "<" + n + ">" + Http.H(v) + "</" + n + ">"; }
        static string UnidIn(string s) { var m = Regex.Matches(s ?? "", "[0-9A-Fa-f]{32}"); return m.Count == 0 ? "" : m[m.Count - 1].Value.ToUpperInvariant(); }
        static List<string> Names(string s)
        {
            return (s ?? "").Split(new[] { ',', ';', '，', '；', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).Where(x => x != "").Distinct().ToList();
        }
        const string Success = "<html><body><!--SUCCESS--></body></html>";
        static string SuccessUnid(string unid) { return "<html><body><!--SUCCESS--><UNID>" + unid + "</UNID></body></html>"; }

        static readonly Random Rnd = new Random();
        /// <summary>The protocol's check key (Form1.Refresh CheckMaster/jiemi2): 40 digits A then 40 digits R, A_i = code(c) + R_i - 1084, over "yyyy-MM-dd".</summary>
        public static string CheckKey(DateTime now)
        {
            var a = new StringBuilder(); var r = new StringBuilder();
            lock (Rnd)
                foreach (char c in T(now, "yyyy-MM-dd"))
                {
                    int ri = Rnd.Next(1040, 9000);
                    a.Append((c + ri - 1084).ToString("D4")); r.Append(ri.ToString("D4"));
                }
            return a.ToString() + r;
        }

        void Dispatch(Req r)
        {
            lock (Sync)
            {
                Authenticate(r);
                // Wrong Basic credentials get status 200 and the _%INCORRECTPASSWORD%_ marker page
                // here. Domino answers failed Basic credentials with 401 and a WWW-Authenticate
                // challenge.
                if (r.AuthError == "_%INCORRECTPASSWORD%_") { r.Html("<html><body>_%INCORRECTPASSWORD%_</body></html>"); return; }
                if (r.Path == "/") { Home(r); return; }
                var uf = UpdateFiles.FirstOrDefault(f => Eq(f.Path, r.Path));
                if (uf != null) { r.ContentType = "application/octet-stream"; r.Out = uf.Data; return; }
                if (r.Path.ToLowerInvariant().Contains("/$file/")) { Attachment(r); return; }
                Action<Req> h;
                if (Routes.TryGetValue(r.Element.ToLowerInvariant() + "?" + r.Command, out h) || Routes.TryGetValue("*?" + r.Command, out h)) h(r);
                else r.NotFound();
            }
        }

        /// <summary>Preemptive Basic auth first, then the DomAuthSessId cookie.</summary>
        void Authenticate(Req r)
        {
            string a;
            if (r.Headers.TryGetValue("Authorization", out a) && a.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    string up = Encoding.UTF8.GetString(Convert.FromBase64String(a.Substring(6).Trim()));
                    int i = up.IndexOf(':');
                    var u = FindUser(up.Substring(0, i));
                    if (u != null && u.Password == up.Substring(i + 1)) { r.User = u; return; }
                }
                catch { }
                r.AuthError = "_%INCORRECTPASSWORD%_";
                return;
            }
            // Only the DomAuthSessId cookie is read here, and tokens stored in Sessions never
            // expire or get removed. A Domino server ends an idle session after its configured
            // timeout, and with multi-server session auth it uses an LtpaToken cookie, which this
            // stub ignores.
            string tok = r.Cookie("DomAuthSessId"), login;
            if (tok == null) r.AuthError = "nologin";
            else if (Sessions.TryGetValue(tok, out login) && (r.User = FindUser(login)) != null) { }
            else r.AuthError = "_%EXPIRED%_";
        }

        static string LoginPage(string msg)
        {
            return "<html><head><meta charset=\"utf-8\"><title>登录</title></head><body>" + Http.H(msg) +
                "<form method=\"post\" action=\"/names.nsf?Login\">用户名 <input name=\"UserName\"> 密码 <input type=\"password\" name=\"Password\"><input type=\"submit\"></form></body></html>";
        }

        bool NeedUser(Req r)
        {
            if (r.User != null) return true;
            if (r.AuthError == "_%EXPIRED%_") r.Html("<html><body>_%EXPIRED%_</body></html>");
            else r.Html(LoginPage("请先登录"));
            return false;
        }

        void RegisterRoutes()
        {
            var R = Routes;
            R["names.nsf?login"] = Login;
            R["loginhelper?openagent"] = LoginHelper;
            R["checkconnection?readform"] = r => r.Text(r.User != null ? "OK" : "_%EXPIRE%_");
            R["getuserinfo?openagent"] = GetUserInfo;
            R["gettodo?openagent"] = GetTodo;
            R["getmail?openagent"] = GetMail;
            R["gettongzhi?openagent"] = GetTongzhi;
            R["getschedulexml?openagent"] = GetSchedule;
            R["createnewtask?openagent"] = CreateTask;
            R["deleteperiodictask?openagent"] = DeletePeriodic;
            R["*?savedocument"] = r => { if (r.Db.ToLowerInvariant().EndsWith("/schedule.nsf")) SaveAppointment(r); else StoreReply(r, "reply"); };
            R["*?deletedocument"] = DeleteDocument;
            R["personxmlview/$first?opendocument"] = R["getpersonxml?openagent"] = PersonXml;
            R["getdeptxml?openagent"] = DeptXml;
            R["getquickmenuxml?openagent"] = QuickMenuXml;
            R["vupdate/$first?opendocument"] = r => { if (NeedUser(r)) r.Text(UpdateVersion + string.Concat(UpdateFiles.Select(f => "\n" + f.Path))); };
            R["deletemaildoc?openagent"] = DeleteMail;
            R["getavatar?openagent"] = Avatar;
            R["getmessage?openagent"] = GetMessage;
            R["sendmessage?openagent"] = SendMessage;
            R["fileuploadform?openform"] = r => r.Page("上传附件", "<form method=\"post\" enctype=\"multipart/form-data\" action=\"" + r.Db + "/FileUploadForm?CreateDocument\">" +
                "<input type=\"file\" name=\"" + WeiboField + "\"><input type=\"submit\"></form><div id=\"DIV_BodyField\">" + WeiboField + "</div>");
            R["fileuploadform?createdocument"] = WeiboUploadFiles;
            R["postcontent?openagent"] = WeiboPostContent;
            R["netdiskform?createdocument"] = NetdiskUpload;
            R["memo?createdocument"] = SendMail;
            R["formcommentlist?createdocument"] = r => StoreReply(r, "comment");
            R["reply?createdocument"] = r => StoreReply(r, "bbs");
            R["fileupload?createdocument"] = FileUpload;
            R["filerecvlist?openagent"] = FileRecvList;
            R["downloadfile?openagent"] = DownloadFile;
            R["mail picker?openpage"] = r => NetdiskPage(r, "-1", null);
            R["viewbycategory?openview"] = r => NetdiskPage(r, r.Q("RestrictToCategory"), null);
            R["($netdisksearchview)?searchview"] = r => NetdiskPage(r, "-1", r.Q("Query"));
            R["redirecttonetdisk?readform"] = r => r.Redirect(r.Db + "/viewByCategory?OpenView&RestrictToCategory=-1");
            R["redirecttomycategory?readform"] = r => r.Page("设置分类", "<div id=\"DIV_Category\">" + Http.H(string.Join("|", NetdiskCategories)) + "</div><ul>" +
                string.Concat(NetdiskCategories.Select(c => "<li>" + Http.H(c) + "</li>")) + "</ul>");
            R["getmycategory?readform"] = r => r.Text(string.Join("|", NetdiskCategories));
            R["*?opendocument"] = OpenDocument;
            R["*?openform"] = R["*?openpage"] = MenuPage;
        }

        // ---- session (E1-E3) and profile ----
        void Login(Req r)
        {
            var u = FindUser(r.F("UserName"));
            if (u == null || u.Password != r.F("Password")) { r.Html(LoginPage("用户名或密码不正确")); return; }
            string tok = NewUnid();
            Sessions[tok] = u.Login;
            r.OutHeaders.Add(new KeyValuePair<string, string>("Set-Cookie", "DomAuthSessId=" + tok + "; path=/"));
            if (r.Q("RedirectTo") != "") r.Redirect(r.Q("RedirectTo"));
            else r.Html("<html><body>登录成功：" + Http.H(u.Name) + "</body></html>");
        }

        void LoginHelper(Req r)
        {
            string key = r.Q("Key");
            string tok = key.Substring(key.IndexOf('=') + 1);
            if (tok != "") r.OutHeaders.Add(new KeyValuePair<string, string>("Set-Cookie", "DomAuthSessId=" + tok + "; path=/"));
            r.Redirect(r.Q("RedirectTo") == "" ? "/" : r.Q("RedirectTo"));
        }

        void GetUserInfo(Req r)
        {
            if (!NeedUser(r)) return;
            var u = r.User;
            r.Text("<USERINFO>" + El("NAME", u.Name) + El("DEPARTMENT", u.Department) + El("MAILFILE", u.MailFile) + El("COMPANYPATH", u.CompanyPath) +
                El("FUNCTIONS", u.Functions) + El("EXTENDMENU", u.ExtendMenu) + El("WINQSERVER", "127.0.0.1") + El("WINQPORT", WinQPort.ToString()) +
                El("TODOCOUNTALERTINTERVAL", u.TodoCountAlertInterval) + El("TODOCOUNTALERTTEXT", u.TodoCountAlertText) + El("OPENHOMEPAGE", u.OpenHomePage) +
                El("DOWNLOADADDRESSBOOKDAYS", u.DownloadAddressBookDays) + El("VIEWOTHERCOMPANY", u.ViewOtherCompany) + "</USERINFO>", "text/xml");
        }

        // ---- lists (E4-E7) ----
        public TimeSpan KeyClockOffset = TimeSpan.Zero;   // the clock the check key is made from (tests: a server whose date is off)
        public bool MailXml;                               // getmail answers in its XML form

        void GetTodo(Req r)
        {
            if (!NeedUser(r)) return;
            var l = Todos.Where(t => Eq(t.Owner, r.User.Login)).OrderByDescending(t => t.Time).ToList();
            var sb = new StringBuilder(CheckKey(DateTime.Now + KeyClockOffset) + "\r\n%DOCUMENT%COUNT%" + l.Count + "\r\n");
            foreach (var t in l)
                sb.Append(string.Join("§", T(t.Time, "yyyy-MM-dd HH:mm"), Clean(t.Category), Clean(t.Status), Clean(t.Sender), Clean(t.Title), Clean(t.Level), t.Url)).Append("\r\n");
            r.Text(sb.ToString());
        }

        string MailFileOf(User u) { return u.MailFile != "" ? u.MailFile : "/mail/" + u.Login + ".nsf"; }
        string OpenPathOf(MailItem m, User owner)
        {
            return m.OpenPath != "" ? m.OpenPath.Replace("{unid}", m.Unid) : MailFileOf(owner) + "/0/" + m.Unid + "?OpenDocument";
        }

        void GetMail(Req r)
        {
            if (!NeedUser(r)) return;
            var l = MailOf(r.User.Login).OrderByDescending(m => m.Date).ToList();
            if (MailXml)
            {
                r.Text("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n<viewentries>" + string.Concat(l.Select(m => "<viewentry" + (m.Unread ? " unread=\"true\">" : ">") +
                    El("subject", m.Subject) + El("op", m.Op) + El("sender", m.Sender) + El("date", T(m.Date, "yyyy-MM-dd HH:mm:ss")) + El("id", OpenPathOf(m, r.User)) + "</viewentry>")) + "</viewentries>", "text/xml");
                return;
            }
            string key = CheckKey(DateTime.Now + KeyClockOffset);
            var sb = new StringBuilder(key + key + "\r\n%DOCUMENT%COUNT%" + l.Count + "\r\n%DOCUMENT%COUNT%" + l.Count(m => m.Unread) + "\r\n");
            foreach (var m in l)
                sb.Append(string.Join("§", T(m.Date, "yyyy-MM-dd HH:mm:ss"), m.Unread ? "Y" : "N", Clean(m.Subject),
                    Clean(string.Join(",", m.Attachments.Select(a => a.Name)).Replace("|", "")) + "|" + m.Op, Clean(m.Sender),
                    OpenPathOf(m, r.User) + (m.ReplyPath != "" ? "|" + m.ReplyPath.Replace("{unid}", m.Unid) : ""))).Append("\r\n");
            r.Text(sb.ToString());
        }

        void GetTongzhi(Req r)
        {
            if (!NeedUser(r)) return;
            var sb = new StringBuilder();
            foreach (var n in Notices.OrderByDescending(n => n.Time))
                sb.Append(string.Join("§", Clean(n.Type), T(n.Time, "yyyy-MM-dd HH:mm"), Clean(n.Title), n.Url, n.ReadBy.Contains(r.User.Login) ? "N" : "Y")).Append("\r\n");
            r.Text(sb.ToString());
        }

        void GetSchedule(Req r)
        {
            if (!NeedUser(r)) return;
            string ym = r.Q("YearMonth") != "" ? r.Q("YearMonth") : T(DateTime.Now, "yyyy-MM");
            var mine = Appointments.Where(a => Eq(a.Owner, r.User.Login) && !a.Done).ToList();
            var sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n<SCHEDULE>\r\n");
            foreach (var a in mine.Where(a => a.Date.StartsWith(ym)).OrderBy(a => a.Date).ThenBy(a => a.Start))
                sb.Append("<ITEM>" + El("T", a.Title) + El("DATE", a.Date) + El("S", a.Start) + El("E", a.End) + El("K", a.Type) + El("R", a.Related) +
                    El("A", a.IsAlert ? "Y|" + a.Pre + "|" + a.PreType + "|" + a.InformType : "") + El("UNID", a.Unid) + El("P", a.Periodic) + "</ITEM>\r\n");
            foreach (var a in mine.Where(a => a.IsAlert && a.AlertTime <= DateTime.Now).OrderBy(a => a.AlertTime))
                sb.Append("<ALERTITEM>" + El("T", a.Title) + "<DATE></DATE>" + El("S", a.Start) + "<E></E><K></K><R></R>" + El("AT", T(a.AlertTime, "yyyy-MM-dd HH:mm")) +
                    El("UNID", a.Unid) + "</ALERTITEM>\r\n");
            r.Text(sb.Append("</SCHEDULE>").ToString(), "text/xml");
        }

        // ---- schedule changes (E8-E12) ----
        static string InformType(string s) { return string.Join(",", s.Split(',').Select(x => x.Trim()).Where(x => x != "")); }

        static List<int> RepeatDays(string s, bool weekly)
        {
            var l = new List<int>();
            foreach (Match m in Regex.Matches(s ?? "", "\\d+|[日一二三四五六]"))
            {
                int v = char.IsDigit(m.Value[0]) ? int.Parse(m.Value) : "日一二三四五六".IndexOf(m.Value[0]) + 1;
                if (v >= 1 && v <= (weekly ? 7 : 31) && !l.Contains(v)) l.Add(v);
            }
            return l;
        }

        void CreateTask(Req r)
        {
            if (!NeedUser(r)) return;
            string title = r.Q("Content").Trim();
            if (title == "") { r.Html("<html><body><!--ERROR_请输入内容--></body></html>"); return; }
            DateTime date;
            if (!DateTime.TryParseExact(r.Q("Date"), "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out date)) date = DateTime.Today;
            int pre; int.TryParse(r.Q("Pre"), out pre);
            Func<DateTime, Appointment> make = d => new Appointment
            {
                Owner = r.User.Login, Planner = r.User.Name, Title = title, Date = T(d, "yyyy-MM-dd"), Start = r.Q("StartTime"), End = r.Q("EndTime"),
                Type = r.Q("Type") == "" ? "备忘" : r.Q("Type"), Related = r.Q("RelatePerson"), IsAlert = r.Q("IsAlert") == "Y", Pre = pre,
                PreType = r.Q("PreType") == "day" ? "day" : "minute", InformType = InformType(r.Q("InformType"))
            };
            string rt = r.Q("RepeatType");
            if (rt == "") Appointments.Add(make(date));
            else
            {
                bool weekly = !rt.StartsWith("每月");
                var days = RepeatDays(r.Q("RepeatDays"), weekly);
                if (days.Count == 0) days.Add(weekly ? (int)date.DayOfWeek + 1 : date.Day);
                string pid = NewUnid();
                for (DateTime d = date; d.Year == date.Year; d = d.AddDays(1))
                    if (days.Contains(weekly ? (int)d.DayOfWeek + 1 : d.Day))
                    {
                        var a = make(d);
                        a.PeriodicUnid = pid; a.PeriodicType = rt; a.PeriodicDays = string.Join("|", days);
                        Appointments.Add(a);
                    }
            }
            r.Html(Success);
        }

        Appointment FindAppointment(Req r)
        {
            string unid = UnidIn(r.Element);
            return Appointments.FirstOrDefault(a => Eq(a.Unid, unid) && Eq(a.Owner, r.User.Login));
        }

        void SaveAppointment(Req r)
        {
            if (!NeedUser(r)) return;
            var a = FindAppointment(r);
            if (a == null) { r.NotFound(); return; }
            if (r.Form.ContainsKey("Status")) a.Done = r.F("Status") == "1";   // E9
            if (r.Form.ContainsKey("Title"))                                   // E12
            {
                a.Title = r.F("Title"); a.Planner = r.F("Planner"); a.Type = r.F("AppointmentKey"); a.Start = r.F("StartTime"); a.End = r.F("EndTime");
                if (r.F("CurDate") != "") a.Date = r.F("CurDate");
                a.IsAlert = r.F("IsAlert") == "Y";
                if (a.IsAlert)
                {
                    int.TryParse(r.F("pre"), out a.Pre);
                    a.PreType = r.F("pre_type") == "day" ? "day" : "minute"; a.InformType = InformType(r.F("InformType"));
                }
                a.Related = r.F("RelatedPerson");
            }
            r.Html("<html><body>保存成功</body></html>");
        }

        void DeleteDocument(Req r)
        {
            if (!NeedUser(r)) return;
            string unid = UnidIn(r.Element);
            // Domino's ?DeleteDocument acts only on the document in the database named in the URL.
            // Here the UNID is looked up in the user's appointments, the user's inbox and the
            // user's netdisk documents, whatever Db is.
            int n = Appointments.RemoveAll(a => Eq(a.Unid, unid) && Eq(a.Owner, r.User.Login)) + MailOf(r.User.Login).RemoveAll(m => Eq(m.Unid, unid))
                + NetdiskDocs.RemoveAll(d => Eq(d.Unid, unid) && Eq(d.Owner, r.User.Login));
            if (n == 0) r.NotFound(); else r.Html("<html><body><h1>Document Deleted</h1>已删除</body></html>");
        }

        void DeletePeriodic(Req r)
        {
            if (!NeedUser(r)) return;
            string pid = r.Q("PeriodicDocUNID");
            int n = pid == "" ? 0 : Appointments.RemoveAll(a => Eq(a.PeriodicUnid, pid) && Eq(a.Owner, r.User.Login));
            r.Html(n > 0 ? "<html><body>成功删除 " + n + " 项安排</body></html>" : "<html><body>ERROR_找不到这个周期性任务</body></html>");
        }

        // ---- address book, menus (E13-E15) ----
        List<Person> AllPersons() { return Users.Cast<Person>().Concat(Persons).ToList(); }

        List<string> AllDepartments()
        {
            var l = new List<string>();
            foreach (string d in Departments.Concat(AllPersons().Select(p => p.Department)).Where(d => d != ""))
            {
                string[] parts = d.Split('\\');
                for (int i = 1; i <= parts.Length; i++)
                {
                    string x = string.Join("\\", parts.Take(i));
                    if (!l.Contains(x)) l.Add(x);
                }
            }
            return l;
        }

        void PersonXml(Req r)
        {
            if (!NeedUser(r)) return;
            var sb = new StringBuilder("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n<NAMES>\r\n");
            var all = AllPersons();
            foreach (string d in AllDepartments())
            {
                var ps = all.Where(p => p.Department == d).ToList();
                if (ps.Count == 0) continue;
                sb.Append("<DEPT name=\"" + Http.H(d) + "\">");
                foreach (var p in ps) sb.Append("<P>" + El("N", p.Name) + El("A", p.Phone) + El("B", p.Mobile) + El("C", p.Email) + El("D", p.Title) + "</P>");
                sb.Append("</DEPT>\r\n");
            }
            if (LimitPerson != "") sb.Append("<LimitItem>" + El("LimitPerson", LimitPerson) + El("CanViewPerson", CanViewPerson) + "</LimitItem>\r\n");
            r.Text(sb.Append("</NAMES>").ToString(), "text/xml");
        }

        void DeptXml(Req r)
        {
            if (NeedUser(r)) r.Text("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n<NAMES>" + string.Concat(AllDepartments().Select(d => El("DEPT", d))) + "</NAMES>", "text/xml");
        }

        void QuickMenuXml(Req r)
        {
            if (NeedUser(r)) r.Text("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n<menu>" + string.Concat(QuickMenu.Select(t =>
                "<topic name=\"" + Http.H(t.Key) + "\">" + string.Concat(t.Value.Select(i => El("item", i))) + "</topic>")) + "</menu>", "text/xml");
        }

        /// <summary>Quick-menu and extend-menu targets: a plain page; any other OpenForm/OpenPage is 404.</summary>
        void MenuPage(Req r)
        {
            var urls = QuickMenu.SelectMany(t => t.Value).SelectMany(i => i.Split(',')).Concat(Users.SelectMany(u => u.ExtendMenu.Split('§')))
                .Select(i => i.Substring(i.IndexOf('|') + 1).Split('?')[0]).ToList();
            // Only a form or page whose path appears in a quick-menu or extend-menu entry is
            // shown, and any other ?OpenForm or ?OpenPage gives 404. Domino would render the named
            // design element.
            if (!urls.Any(u => Eq(Regex.Replace(Http.Dec(u, false), "/{2,}", "/"), r.Path))) { r.NotFound(); return; }
            r.Page(r.Element, "<p>" + Http.H(r.Path) + "?" + Http.H(r.Command) + "</p><p>用户：" + Http.H(r.User == null ? "" : r.User.Name) + "</p>");
        }

        // ---- mail (send, delete), replies, avatar ----
        void SendMail(Req r)
        {
            if (!NeedUser(r)) return;
            var names = Names(r.F("SendTo")).Concat(Names(r.F("CopyTo"))).Concat(Names(r.F("BlindCopyTo"))).Distinct().ToList();
            var to = names.Select(FindUser).Where(u => u != null).Distinct().ToList();
            if (to.Count == 0) { r.Html("<html><body>ERROR_收件人不存在：" + Http.H(string.Join(",", names)) + "</body></html>"); return; }
            Func<bool, MailItem> make = unread => new MailItem
            {
                Sender = r.User.Name, SendTo = r.F("SendTo"), CopyTo = r.F("CopyTo"), Subject = r.F("Subject"), Body = r.F("Body"), Unread = unread,
                Attachments = r.Files.Select(f => new StoredFile { Field = f.Field, Name = f.Name, Data = f.Data }).ToList()
            };
            var sent = make(false);
            sent.BlindCopyTo = r.F("BlindCopyTo");
            SentMail.Add(sent);
            foreach (var u in to) MailOf(u.Login).Add(make(true));
            r.Html(SuccessUnid(sent.Unid));
        }

        void DeleteMail(Req r)
        {
            if (!NeedUser(r)) return;
            string ids = r.Q("DocID");
            var l = Enumerable.Range(0, ids.Length / 32).Select(i => ids.Substring(i * 32, 32)).ToList();
            int n = MailOf(r.User.Login).RemoveAll(m => l.Any(id => Eq(id, m.Unid)));
            r.Html(n > 0 ? "<html><body>成功删除 " + n + " 封邮件</body></html>" : "<html><body>ERROR_没有找到要删除的邮件</body></html>");
        }

        void StoreReply(Req r, string kind)
        {
            if (!NeedUser(r)) return;
            var rep = new Reply
            {
                Kind = kind, User = r.User.Login, UserName = r.User.Name, Path = r.Path, CopyTo = r.F("CopyTo"),
                Body = r.F("Body") != "" ? r.F("Body") : r.F("Content"), BoardId = r.Q("BoardID"),
                Unid = (kind == "comment" ? r.Q("ParentUNID") : kind == "bbs" ? r.Q("MainTopicUNID") : UnidIn(r.Element)).ToUpperInvariant()
            };
            if (rep.Unid == "") { r.NotFound(); return; }
            Replies.Add(rep);
            r.Html("<html><body>保存成功</body></html>");
        }

        void Avatar(Req r)
        {
            string name = r.Q("UserName");
            foreach (string ext in new[] { ".jpg", ".png" })
            {
                string f = Path.Combine(DataDir, "avatar", name + ext);
                if (name != "" && name.IndexOfAny(new[] { '/', '\\' }) < 0 && File.Exists(f)) { r.ContentType = "image/" + (ext == ".png" ? "png" : "jpeg"); r.Out = File.ReadAllBytes(f); return; }
            }
            r.Text("ERROR_没有头像");
        }

        // ---- web messages (E19) and file transfer ----
        void GetMessage(Req r)
        {
            if (!NeedUser(r)) return;
            List<WebMessage> q;
            if (WebMessages.TryGetValue(r.User.Name, out q) && q.Count > 0)
            {
                r.Text("(" + JsonConvert.SerializeObject(q) + ")", "application/json");
                WebMessages.Remove(r.User.Name);
            }
            else r.Text("()", "application/json");
        }

        void SendMessage(Req r)
        {
            if (!NeedUser(r)) return;
            var to = Names(r.F("To"));
            if (to.Count == 0 || r.F("Message") == "") { r.Html("<html><body>ERROR_缺少收件人或内容</body></html>"); return; }
            foreach (string n in to)
            {
                var u = FindUser(n);
                QueueWebMessage(r.User.Name, u != null ? u.Name : n, r.F("Message"), r.F("GroupId"), r.F("GroupName"));
            }
            r.Html(Success);
        }

        void FileUpload(Req r)
        {
            if (!NeedUser(r)) return;
            var to = Names(r.F("SendTo")).Select(n => FindUser(n) != null ? FindUser(n).Name : n).ToList();
            if (to.Count == 0 || r.Files.Count == 0) { r.Html("<html><body>ERROR_缺少接收人或文件</body></html>"); return; }
            var sb = new StringBuilder("<html><body><!--SUCCESS-->");
            foreach (var f in r.Files)
            {
                var tf = new TransferFile { From = r.User.Name, To = to, Name = f.Name, Data = f.Data };
                TransferFiles.Add(tf);
                sb.Append("<UNID>" + tf.Id + "</UNID>");
            }
            r.Html(sb.Append("</body></html>").ToString());
        }

        void FileRecvList(Req r)
        {
            if (!NeedUser(r)) return;
            var sb = new StringBuilder("<table border=\"1\"><tr><th>文件</th><th>发送人</th><th>时间</th><th>大小</th></tr>\n");
            foreach (var f in TransferFiles.Where(f => f.To.Contains(r.User.Name)).OrderByDescending(f => f.Time))
                sb.Append("<tr><td><a href=\"/weboa/winq/dispatch_renvono.nsf/DownloadFile?OpenAgent&FileID=" + f.Id + "\">" + Http.H(f.Name) + "</a></td><td>" +
                    Http.H(f.From) + "</td><td>" + T(f.Time, "yyyy-MM-dd HH:mm:ss") + "</td><td>" + f.Data.Length + "</td></tr>\n");
            r.Page("文件接收记录 - " + r.User.Name, sb.Append("</table>").ToString());
        }

        void SendBytes(Req r, string name, byte[] data)
        {
            r.ContentType = "application/octet-stream";
            r.OutHeaders.Add(new KeyValuePair<string, string>("Content-Disposition", "attachment; filename=" + Uri.EscapeDataString(name)));
            r.Out = data;
        }

        void DownloadFile(Req r)
        {
            var f = TransferFiles.FirstOrDefault(x => Eq(x.Id, r.Q("FileID")));
            if (f == null) r.NotFound(); else SendBytes(r, f.Name, f.Data);
        }

        /// <summary>.../&lt;unid&gt;/$FILE/&lt;name&gt;: an attachment of a netdisk doc, mail, weibo upload or transferred file.</summary>
        void Attachment(Req r)
        {
            // The database and view parts of the path are ignored, and the UNID is searched in
            // netdisk documents, all mailboxes, sent mail, weibo uploads and transfer files.
            // Domino serves a $FILE only from the document in the named database.
            string unid = UnidIn(r.Path.Substring(0, r.Path.ToLowerInvariant().IndexOf("/$file/"))), name = r.Path.Substring(r.Path.LastIndexOf('/') + 1);
            var files = NetdiskDocs.Where(d => Eq(d.Unid, unid)).SelectMany(d => d.Files)
                .Concat(Mail.Values.SelectMany(b => b).Concat(SentMail).Where(m => Eq(m.Unid, unid)).SelectMany(m => m.Attachments))
                .Concat(WeiboUploads.Where(w => Eq(w.Unid, unid)).SelectMany(w => w.Files))
                .Concat(TransferFiles.Where(t => Eq(t.Id, unid)).Select(t => new StoredFile { Name = t.Name, Data = t.Data }));
            var f = files.FirstOrDefault(x => x.Name == name);
            if (f == null) r.NotFound(); else SendBytes(r, f.Name, f.Data);
        }

        // ---- weibo (E20) and netdisk (E21) ----
        public const string WeiboField = "%%File.1", NetdiskField = "NetdiskFile";

        void WeiboUploadFiles(Req r)
        {
            if (!NeedUser(r)) return;
            var w = new WeiboUpload { Owner = r.User.Login, Files = r.Files };
            WeiboUploads.Add(w);
            r.Html(SuccessUnid(w.Unid));
        }

        void WeiboPostContent(Req r)
        {
            if (!NeedUser(r)) return;
            string text = r.Form.ContainsKey("Content") ? r.F("Content") : r.F("");
            var up = WeiboUploads.FirstOrDefault(w => Eq(w.Unid, r.Q("AttachUNID")));
            WeiboPosts.Add(new WeiboPost
            {
                Owner = r.User.Login, Text = text.TrimEnd('§'), AttachUnid = r.Q("AttachUNID"), GroupId = r.Q("GroupId"), Type = r.F("Type"),
                Files = up != null ? up.Files : new List<StoredFile>()
            });
            r.Html(Success);
        }

        User OwnerOfDb(Req r) { return Users.FirstOrDefault(u => Eq(MailFileOf(u), r.Db)) ?? r.User; }

        void NetdiskUpload(Req r)
        {
            var owner = OwnerOfDb(r);
            if (owner == null) { NeedUser(r); return; }
            if (r.Files.Count == 0) { r.Html("<html><body>ERROR_没有上传文件</body></html>"); return; }
            var d = new NetdiskDoc { Owner = owner.Login, Title = r.F("Title") != "" ? r.F("Title") : r.Files[0].Name, Category = r.F("Category"), Status = r.F("Status"), Files = r.Files };
            NetdiskDocs.Add(d);
            if (d.Category != "" && !NetdiskCategories.Contains(d.Category)) NetdiskCategories.Add(d.Category);
            r.Html(SuccessUnid(d.Unid));
        }

        void NetdiskPage(Req r, string cat, string query)
        {
            var owner = OwnerOfDb(r);
            if (owner == null) { r.NotFound(); return; }
            bool all = cat == "" || cat == "-1" || cat == "全部";
            // The search text is matched as a plain case-insensitive substring of the title,
            // category and file names. It is not parsed as a Domino full-text query.
            var docs = NetdiskDocs.Where(d => Eq(d.Owner, owner.Login) && (all || d.Category == cat) &&
                (query == null || (d.Title + " " + d.Category + " " + string.Join(" ", d.Files.Select(f => f.Name))).IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0))
                .OrderByDescending(d => d.Time);
            var sb = new StringBuilder("<div id=\"DIV_Category\">" + Http.H(string.Join("|", NetdiskCategories)) + "</div>\n<div id=\"DIV_BodyField\">" + NetdiskField + "</div>\n<p>");
            foreach (string c in NetdiskCategories)
                sb.Append("<a href=\"" + r.Db + "/viewByCategory?OpenView&RestrictToCategory=" + Uri.EscapeDataString(c) + "\">" + Http.H(c) + "</a> ");
            sb.Append("</p><table border=\"1\"><tr><th>标题</th><th>分类</th><th>时间</th><th>文件</th></tr>\n");
            foreach (var d in docs)
                sb.Append("<tr><td>" + Http.H(d.Title) + "</td><td>" + Http.H(d.Category) + "</td><td>" + T(d.Time, "yyyy-MM-dd HH:mm") + "</td><td>" +
                    string.Concat(d.Files.Select(f => "<a href=\"" + r.Db + "/0/" + d.Unid + "/$FILE/" + Uri.EscapeDataString(f.Name) + "\">" + Http.H(f.Name) + "</a> ")) + "</td></tr>\n");
            sb.Append("</table>\n<form method=\"post\" enctype=\"multipart/form-data\" action=\"" + r.Db + "/NetdiskForm?CreateDocument\">标题 <input name=\"Title\"> 分类 <input name=\"Category\">" +
                "<input type=\"hidden\" name=\"Status\" value=\"1\"><input type=\"file\" name=\"" + NetdiskField + "\"><input type=\"submit\"></form>");
            r.Page("网络硬盘 - " + owner.Name + (query != null ? " 搜索：" + query : all ? "" : " - " + cat), sb.ToString());
        }

        // ---- pages shown in a browser ----
        static string Li(string href, string text) { return "<li><a href=\"" + href + "\">" + Http.H(text) + "</a></li>"; }

        void Home(Req r)
        {
            if (r.User == null) { r.Html(LoginPage("小秘书 OA 首页（stand-in）")); return; }
            r.Page("OA 首页 - " + r.User.Name, "<h2>待办事宜</h2><ul>" + string.Concat(Todos.Where(t => Eq(t.Owner, r.User.Login)).Select(t => Li(t.Url, t.Title))) +
                "</ul><h2>邮件</h2><ul>" + string.Concat(MailOf(r.User.Login).Select(m => Li(OpenPathOf(m, r.User), m.Subject + " - " + m.Sender))) +
                "</ul><h2>通知公告</h2><ul>" + string.Concat(Notices.Select(n => Li(n.Url, n.Title))) + "</ul>");
        }

        void OpenDocument(Req r)
        {
            string el = r.Element, unid = UnidIn(el) != "" ? UnidIn(el) : UnidIn(r.RawQuery), info = null, title = null, body = "";
            if (el.StartsWith("($VIMPeopleByLastName)/", StringComparison.OrdinalIgnoreCase))
            {
                string name = el.Substring(el.IndexOf('/') + 1).Replace('+', ' ').Trim();
                var p = AllPersons().FirstOrDefault(x => x.Name == name);
                if (p != null) { title = p.Name; info = string.Join(" | ", "部门：" + p.Department, "电话：" + p.Phone, "手机：" + p.Mobile, "E-mail：" + p.Email, "职务：" + p.Title); }
            }
            else
            {
                var t = Todos.FirstOrDefault(x => Eq(x.Unid, unid));
                if (t != null) { title = t.Title; info = t.Category + " " + t.Status + " 发送人：" + t.Sender + " " + T(t.Time, "yyyy-MM-dd HH:mm"); body = t.Body; }
                foreach (var box in Mail)
                    foreach (var m in box.Value.Where(x => Eq(x.Unid, unid)))
                    {
                        if (r.User != null && Eq(r.User.Login, box.Key)) m.Unread = false;
                        title = m.Subject; body = m.Body;
                        info = "发件人：" + m.Sender + " 收件人：" + m.SendTo + " " + T(m.Date, "yyyy-MM-dd HH:mm:ss") + " 附件：" + string.Join(",", m.Attachments.Select(x => x.Name));
                    }
                var n = Notices.FirstOrDefault(x => Eq(x.Unid, unid));
                if (n != null) { if (r.User != null) n.ReadBy.Add(r.User.Login); title = n.Title; info = n.Type + " " + T(n.Time, "yyyy-MM-dd HH:mm"); body = n.Body; }
                var a = Appointments.FirstOrDefault(x => Eq(x.Unid, unid));
                if (a != null) { title = a.Title; info = a.Date + " " + a.Start + "-" + a.End + " " + a.Type + " 相关人员：" + a.Related; }
            }
            if (title == null) { r.NotFound(); return; }
            r.Page(title, "<p>" + Http.H(info) + "</p><div>" + Http.H(body) + "</div><h2>回复</h2><ul>" + string.Concat(Replies.Where(x => unid != "" && Eq(x.Unid, unid)).Select(x =>
                "<li>" + Http.H(x.UserName + " " + T(x.Time, "yyyy-MM-dd HH:mm") + "：" + x.Body + (x.CopyTo != "" ? "（抄送：" + x.CopyTo + "）" : "")) + "</li>")) + "</ul>");
        }
    }
}
