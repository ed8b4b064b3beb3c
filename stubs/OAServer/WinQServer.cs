// Stand-in for the WinQ IM server (TCP, "[cmd:value]text§" frames in GB2312, winq-server.md "What the stand-in does") - not the real server
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace OAServer
{
    public partial class StandInServer
    {
        /// <summary>GB2312 (code page 936), the client's CommonTools.WinQEncoding.</summary>
        public static readonly Encoding WinQEncoding = Encoding.GetEncoding("GB2312");

        class ImConn
        {
            public TcpClient Client;
            public string Name, State = "在线";
            public bool Ready, Kicked;
            public readonly List<string> Pending = new List<string>();
        }

        TcpListener winqListener;
        volatile bool winqRunning;
        readonly object imSync = new object();
        readonly Dictionary<string, ImConn> online = new Dictionary<string, ImConn>();
        readonly List<ImConn> conns = new List<ImConn>();
        public int WinQPort { get; private set; }
        /// <summary>Every [to:] frame forwarded (or not: To offline) by the IM server.</summary>
        public List<ImMessage> ImMessages = new List<ImMessage>();

        /// <summary>Snapshot of the logged-in IM users: display name -> state.</summary>
        public Dictionary<string, string> ImUsers
        {
            get { lock (imSync) return online.ToDictionary(p => p.Key, p => p.Value.State); }
        }

        /// <summary>Sends a raw frame (e.g. "[from:张三#1]$FILEID:x§") to a logged-in user; false when offline.</summary>
        public bool SendImFrame(string name, string frame)
        {
            lock (imSync)
            {
                ImConn c;
                if (!online.TryGetValue(name, out c)) return false;
                Send(c, frame);
                return true;
            }
        }

        void StartWinQ(int port)
        {
            winqListener = new TcpListener(IPAddress.Loopback, port);
            winqListener.Start();
            WinQPort = ((IPEndPoint)winqListener.LocalEndpoint).Port;
            winqRunning = true;
            new Thread(() =>
            {
                while (winqRunning)
                {
                    try
                    {
                        var c = new ImConn { Client = winqListener.AcceptTcpClient() };
                        lock (imSync) conns.Add(c);
                        new Thread(() => ServeIm(c)) { IsBackground = true, Name = "OAServer winq client" }.Start();
                    }
                    catch { if (!winqRunning) break; }
                }
            }) { IsBackground = true, Name = "OAServer winq" }.Start();
        }

        void StopWinQ()
        {
            winqRunning = false;
            try { if (winqListener != null) winqListener.Stop(); } catch { }
            List<ImConn> all;
            lock (imSync) { all = conns.ToList(); online.Clear(); }
            foreach (var c in all) Close(c);
        }

        static void Close(ImConn c)
        {
            try { c.Client.Client.Shutdown(SocketShutdown.Both); } catch { }
            try { c.Client.Close(); } catch { }
        }

        /// <summary>Writes one frame in one write, or queues it until the client asked for the online users.</summary>
        void Send(ImConn c, string frame, bool now = false)
        {
            if (!c.Ready && !now) { c.Pending.Add(frame); return; }
            try
            {
                var b = WinQEncoding.GetBytes(frame);
                c.Client.GetStream().Write(b, 0, b.Length);
            }
            catch { }
        }

        void Broadcast(ImConn from, string frame)
        {
            foreach (var c in online.Values) if (c != from) Send(c, frame);
        }

        void ServeIm(ImConn c)
        {
            var dec = WinQEncoding.GetDecoder();
            var buf = new byte[4096];
            var text = new StringBuilder();
            try
            {
                c.Client.Client.SendTimeout = 5000;
                var s = c.Client.GetStream();
                while (true)
                {
                    int n = s.Read(buf, 0, buf.Length);
                    if (n <= 0) break;
                    var chars = new char[dec.GetCharCount(buf, 0, n)];
                    dec.GetChars(buf, 0, n, chars, 0);
                    text.Append(chars);
                    string all = text.ToString();
                    int end = all.LastIndexOf('§');
                    if (end < 0) continue;
                    text.Remove(0, end + 1);
                    foreach (string f in all.Substring(0, end).Split('§'))
                        if (f != "" && !HandleFrame(c, f)) return;
                }
            }
            catch { }
            finally
            {
                lock (imSync)
                {
                    conns.Remove(c);
                    ImConn cur;
                    if (c.Name != null && online.TryGetValue(c.Name, out cur) && cur == c)
                    {
                        online.Remove(c.Name);
                        Broadcast(c, "[userstate:xx]" + c.Name + ":离线§");
                    }
                }
                Close(c);
            }
        }

        /// <summary>Handles one frame "[cmd:value]text"; false closes the connection.</summary>
        bool HandleFrame(ImConn c, string f)
        {
            int lb = f.IndexOf('['), rb = f.IndexOf(']');
            if (lb < 0 || rb < lb) return c.Name != null;
            string inner = f.Substring(lb + 1, rb - lb - 1), body = f.Substring(rb + 1);
            int colon = inner.IndexOf(':');
            string cmd = colon < 0 ? inner : inner.Substring(0, colon), val = colon < 0 ? "" : inner.Substring(colon + 1);
            lock (imSync)
            {
                if (c.Name == null)
                {
                    if (cmd != "login" || val.Trim() == "") return false;
                    c.Name = val.Trim();
                    ImConn old;
                    if (online.TryGetValue(c.Name, out old))
                    {
                        old.Kicked = true;
                        Send(old, "[server:repeatlogin]xx§", true);
                        Close(old);
                    }
                    online[c.Name] = c;
                    Send(c, "[server:login]ok", true);
                    Broadcast(c, "[userstate:xx]" + c.Name + ":" + c.State + "§");
                    return true;
                }
                switch (cmd)
                {
                    case "getonlineuser":
                        c.Ready = true;
                        Send(c, "[server:onlineuser]" + string.Join(";", online.Values.Select(x => x.Name + ":" + x.State)) + "§");
                        foreach (string p in c.Pending) Send(c, p);
                        c.Pending.Clear();
                        break;
                    case "state":
                        if (val != "" && val != c.State) { c.State = val; Broadcast(c, "[userstate:xx]" + c.Name + ":" + val + "§"); }
                        break;
                    case "to":
                        int hash = val.LastIndexOf('#');
                        string peer = hash < 0 ? val : val.Substring(0, hash), id = hash < 0 ? "" : val.Substring(hash + 1);
                        ImMessages.Add(new ImMessage { From = c.Name, To = peer, ChatId = id, Text = body });
                        ImConn to;
                        if (online.TryGetValue(peer, out to)) Send(to, "[from:" + c.Name + "#" + id + "]" + body + "§");
                        break;
                }
            }
            return true;
        }
    }
}
