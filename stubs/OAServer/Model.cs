// In-memory state of the stand-in OA/WinQ server (users, mail, todo, schedule, ...) and its seed loader; replaces the real Domino databases, not them
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace OAServer
{
    public class Person
    {
        public string Name = "", Department = "", Phone = "", Mobile = "", Email = "", Title = "";
    }

    public class User : Person
    {
        public string Login = "", Password = "", MailFile = "", CompanyPath = "weboa", Functions = "", ExtendMenu = "";
        public string TodoCountAlertInterval = "0", TodoCountAlertText = "", OpenHomePage = "N", DownloadAddressBookDays = "7", ViewOtherCompany = "N";
    }

    public class StoredFile
    {
        public string Field = "", Name = "";
        public byte[] Data = new byte[0];
    }

    public class TodoItem
    {
        public string Unid = StandInServer.NewUnid(), Owner = "", Category = "", Status = "", Sender = "", Title = "", Level = "普通", Db = "/weboa/flow/gw.nsf", Body = "";
        public DateTime Time = DateTime.Now;
        public string Url { get { return Db + "/0/" + Unid + "?OpenDocument"; } }
    }

    public class MailItem
    {
        public string Unid = StandInServer.NewUnid(), Subject = "", Body = "", Sender = "", SendTo = "", CopyTo = "", BlindCopyTo = "", Op = "mail";
        public string OpenPath = "", ReplyPath = "";   // "" = <mailfile>/0/<unid>?OpenDocument ; {unid} is replaced
        public bool Unread = true;
        public DateTime Date = DateTime.Now;
        public List<StoredFile> Attachments = new List<StoredFile>();
    }

    public class Notice
    {
        public string Unid = StandInServer.NewUnid(), Type = "通知", Title = "", Body = "", Db = "/weboa/common/tongzhi.nsf";
        public DateTime Time = DateTime.Now;
        public HashSet<string> ReadBy = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        public string Url { get { return Db + "/0/" + Unid + "?OpenDocument"; } }
    }

    public class Appointment
    {
        public string Unid = StandInServer.NewUnid(), Owner = "", Title = "", Date = "", Start = "", End = "", Type = "备忘", Related = "", Planner = "";
        public bool IsAlert, Done;
        public int Pre;
        public string PreType = "minute", InformType = "popup";
        public string PeriodicUnid = "", PeriodicType = "", PeriodicDays = "";   // e.g. 每周, "2|4"
        public string Periodic { get { return PeriodicUnid == "" ? "" : PeriodicType + "|" + PeriodicDays + "|" + PeriodicUnid; } }
        public DateTime StartTime
        {
            get
            {
                DateTime d; DateTime.TryParse(Date + " " + (Start == "" ? "00:00" : Start), CultureInfo.InvariantCulture, DateTimeStyles.None, out d); return d;
            }
        }
        public DateTime AlertTime { get { return PreType == "day" ? StartTime.AddDays(-Pre) : StartTime.AddMinutes(-Pre); } }
    }

    public class Reply
    {
        public string Kind = "", User = "", UserName = "", Path = "", Unid = "", BoardId = "", Body = "", CopyTo = "";
        public DateTime Time = DateTime.Now;
    }

    public class NetdiskDoc
    {
        public string Unid = StandInServer.NewUnid(), Owner = "", Title = "", Category = "", Status = "";
        public DateTime Time = DateTime.Now;
        public List<StoredFile> Files = new List<StoredFile>();
    }

    public class WeiboUpload
    {
        public string Unid = StandInServer.NewUnid(), Owner = "";
        public List<StoredFile> Files = new List<StoredFile>();
    }

    public class WeiboPost
    {
        public string Unid = StandInServer.NewUnid(), Owner = "", Text = "", AttachUnid = "", GroupId = "", Type = "";
        public DateTime Time = DateTime.Now;
        public List<StoredFile> Files = new List<StoredFile>();
    }

    public class TransferFile
    {
        public string Id = StandInServer.NewUnid(), From = "", Name = "";
        public List<string> To = new List<string>();
        public byte[] Data = new byte[0];
        public DateTime Time = DateTime.Now;
    }

    /// <summary>Same fields as the client's NewWinQMessage (newWinQData.cs).</summary>
    public class WebMessage
    {
        public string SessionId = "", GroupId = "", GroupName = "", From = "", SendTo = "", Message = "", Id = "", DateTime = "", Portrait = "";
        public string FontStyle = "normal normal 14px Arial,微软雅黑", Bubble = "default", Color = "#333";
    }

    public class UpdateFile
    {
        public string Path = "";
        public byte[] Data = new byte[0];
    }

    public class ImMessage
    {
        public string From = "", To = "", ChatId = "", Text = "";
        public DateTime Time = DateTime.Now;
    }

    public partial class StandInServer
    {
        /// <summary>
        /// All state lives in these in-memory collections. They are filled from seed.json when the
        /// server is constructed and are lost when the process ends, whereas Domino keeps its
        /// documents in .nsf databases on disk.
        /// </summary>
        public readonly object Sync = new object();   // lock this when touching the state from a test
        public string DataDir;
        public List<User> Users = new List<User>();
        public List<Person> Persons = new List<Person>();           // address-book entries that are not users
        public List<string> Departments = new List<string>();
        public string LimitPerson = "", CanViewPerson = "";
        public List<TodoItem> Todos = new List<TodoItem>();
        public Dictionary<string, List<MailItem>> Mail = new Dictionary<string, List<MailItem>>(StringComparer.OrdinalIgnoreCase); // login -> inbox
        public List<MailItem> SentMail = new List<MailItem>();
        public List<Notice> Notices = new List<Notice>();
        public List<Appointment> Appointments = new List<Appointment>();
        public Dictionary<string, List<string>> QuickMenu = new Dictionary<string, List<string>>(); // topic -> items "name|/url[,name|/url]"
        public List<string> NetdiskCategories = new List<string>();
        public List<NetdiskDoc> NetdiskDocs = new List<NetdiskDoc>();
        public List<Reply> Replies = new List<Reply>();
        public List<WeiboUpload> WeiboUploads = new List<WeiboUpload>();
        public List<WeiboPost> WeiboPosts = new List<WeiboPost>();
        public List<TransferFile> TransferFiles = new List<TransferFile>();
        public Dictionary<string, List<WebMessage>> WebMessages = new Dictionary<string, List<WebMessage>>(); // display name -> queue
        public string UpdateVersion = "";
        public List<UpdateFile> UpdateFiles = new List<UpdateFile>();
        public Dictionary<string, string> Sessions = new Dictionary<string, string>(); // DomAuthSessId token -> login

        public static string NewUnid() { return Guid.NewGuid().ToString("N").ToUpperInvariant(); }

        public User FindUser(string loginOrName)
        {
            if (string.IsNullOrEmpty(loginOrName)) return null;
            loginOrName = loginOrName.Trim();
            return Users.FirstOrDefault(u => string.Equals(u.Login, loginOrName, StringComparison.OrdinalIgnoreCase))
                ?? Users.FirstOrDefault(u => u.Name == loginOrName);
        }

        public List<MailItem> MailOf(string login)
        {
            List<MailItem> l;
            if (!Mail.TryGetValue(login, out l)) Mail[login] = l = new List<MailItem>();
            return l;
        }

        /// <summary>Queues a web message (E19) from one display name to another.</summary>
        public WebMessage QueueWebMessage(string from, string to, string text, string groupId = "", string groupName = "")
        {
            var m = new WebMessage
            {
                SessionId = groupId != "" ? groupId : from, GroupId = groupId, GroupName = groupName, From = from, SendTo = to, Message = text,
                Id = NewUnid(), DateTime = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                Portrait = "/weboa/common/altavikinfo.nsf/GetAvatar?OpenAgent&UserName=" + Uri.EscapeDataString(from)
            };
            lock (Sync)
            {
                List<WebMessage> q;
                if (!WebMessages.TryGetValue(to, out q)) WebMessages[to] = q = new List<WebMessage>();
                q.Add(m);
            }
            return m;
        }

        /// <summary>Finds stubs/data: the "data" folder (holding seed.json) next to or above dir.</summary>
        public static string FindDataDir(string dir)
        {
            for (var d = new DirectoryInfo(dir); d != null; d = d.Parent)
            {
                foreach (string p in new[] { Path.Combine(d.FullName, "data"), Path.Combine(d.FullName, "stubs", "data") })
                    if (File.Exists(Path.Combine(p, "seed.json"))) return p;
            }
            return Path.Combine(dir, "data");
        }

        /// <summary>Loads data/seed.json. Times are relative: MinutesAgo before now; schedule Day = days from today, kept inside this month.</summary>
        void LoadSeed()
        {
            var j = JObject.Parse(File.ReadAllText(Path.Combine(DataDir, "seed.json")));
            DateTime now = DateTime.Now;
            Func<string, IEnumerable<JToken>> arr = k => (IEnumerable<JToken>)j[k] ?? new JArray();
            Func<JToken, DateTime> ago = o => now.AddMinutes(-((int?)o["MinutesAgo"] ?? 0));
            Users = arr("Users").Select(o => o.ToObject<User>()).ToList();
            foreach (var u in Users) MailOf(u.Login);
            Persons = arr("Persons").Select(o => o.ToObject<Person>()).ToList();
            Departments = arr("Departments").Select(t => (string)t).ToList();
            LimitPerson = (string)j.SelectToken("LimitItem.LimitPerson") ?? "";
            CanViewPerson = (string)j.SelectToken("LimitItem.CanViewPerson") ?? "";
            foreach (var o in arr("Todos")) { var t = o.ToObject<TodoItem>(); t.Time = ago(o); Todos.Add(t); }
            foreach (var o in arr("Mails"))
            {
                var m = o.ToObject<MailItem>();
                m.Date = ago(o);
                m.Attachments = (o["AttachmentNames"] ?? new JArray()).Select(t => new StoredFile { Name = (string)t }).ToList();
                MailOf((string)o["Owner"]).Add(m);
            }
            foreach (var o in arr("Notices")) { var n = o.ToObject<Notice>(); n.Time = ago(o); Notices.Add(n); }
            foreach (var o in arr("Schedule"))
            {
                int off = (int?)o["Day"] ?? 0;
                DateTime d = now.Date.AddDays(off);
                if (d.Month != now.Month) d = now.Date.AddDays(-off);
                if (d.Month != now.Month) d = now.Date;
                var a = o.ToObject<Appointment>();
                a.Date = d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                Appointments.Add(a);
            }
            if (j["QuickMenu"] != null) QuickMenu = j["QuickMenu"].ToObject<Dictionary<string, List<string>>>();
            NetdiskCategories = arr("NetdiskCategories").Select(t => (string)t).ToList();
            UpdateVersion = (string)j.SelectToken("Update.Version") ?? "";
            foreach (var t in (IEnumerable<JToken>)j.SelectToken("Update.Files") ?? new JArray())
            {
                string f = Path.Combine(DataDir, "update", FileNameOf((string)t));
                UpdateFiles.Add(new UpdateFile { Path = (string)t, Data = File.Exists(f) ? File.ReadAllBytes(f) : new byte[0] });
            }
        }

        /// <summary>The file name at the end of a path, split on both / and \.</summary>
        public static string FileNameOf(string path)
        {
            int i = Math.Max(path.LastIndexOf('/'), path.LastIndexOf('\\'));
            return path.Substring(i + 1);
        }
    }
}
