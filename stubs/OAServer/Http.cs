// Small HTTP/1.1 server for the stand-in OA web server (replaces the Domino HTTP task; not it): raw Domino URLs, 100-continue, tolerant multipart
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace OAServer
{
    /// <summary>One request and its reply. Db = path up to ".nsf", Element = rest (decoded), Command = first query token, lower-cased.</summary>
    public class Req
    {
        public string Method = "GET", Target = "", Path = "", Db = "", Element = "", Command = "", RawQuery = "";
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, string> Query = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, string> Form = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public List<StoredFile> Files = new List<StoredFile>();
        public byte[] Body = new byte[0];
        public User User;
        public string AuthError = "";   // "" | _%INCORRECTPASSWORD%_ | _%EXPIRED%_ | nologin

        public int Status = 200;
        public string ContentType = "text/html";
        public List<KeyValuePair<string, string>> OutHeaders = new List<KeyValuePair<string, string>>();
        public byte[] Out = new byte[0];

        public string Q(string k) { string v; return Query.TryGetValue(k, out v) ? v : ""; }
        public string F(string k) { string v; return Form.TryGetValue(k, out v) ? v : (Query.TryGetValue(k, out v) ? v : ""); }
        public void Text(string s, string type = "text/plain") { ContentType = type; Out = Encoding.UTF8.GetBytes(s); }
        public void Html(string s) { Text(s, "text/html"); }
        public void Page(string title, string body)
        {
            Html("<html><head><meta charset=\"utf-8\"><title>" + Http.H(title) + "</title></head><body><h1>" + Http.H(title) + "</h1>\n" + body + "\n</body></html>");
        }
        public void Redirect(string url) { Status = 302; OutHeaders.Add(new KeyValuePair<string, string>("Location", url)); Html("<html><body>Redirect</body></html>"); }
        public void NotFound() { Status = 404; Html("<html><body><h1>404</h1>Not found: " + Http.H(Path) + "</body></html>"); }
        public string Cookie(string name)
        {
            string c;
            if (!Headers.TryGetValue("Cookie", out c)) return null;
            foreach (var p in c.Split(';'))
            {
                int i = p.IndexOf('=');
                if (i > 0 && p.Substring(0, i).Trim().Equals(name, StringComparison.OrdinalIgnoreCase)) return p.Substring(i + 1).Trim();
            }
            return null;
        }
    }

    public class Http
    {
        TcpListener listener;
        readonly Action<Req> handler;
        volatile bool running;
        public int Port;

        public Http(Action<Req> handler) { this.handler = handler; }

        public void Start(int port)
        {
            // Listens on the loopback address only, so only clients on the same machine can
            // connect; a Domino HTTP task by default accepts connections on all of the host's
            // interfaces.
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            running = true;
            new Thread(() =>
            {
                while (running)
                {
                    try { var c = listener.AcceptTcpClient(); new Thread(() => Serve(c)) { IsBackground = true }.Start(); }
                    catch { if (!running) break; }
                }
            }) { IsBackground = true, Name = "OAServer http" }.Start();
        }

        public void Stop() { running = false; try { listener.Stop(); } catch { } }

        void Serve(TcpClient c)
        {
            try
            {
                c.ReceiveTimeout = 30000; c.SendTimeout = 30000;
                var s = c.GetStream();
                var r = Read(s);
                if (r == null) return;
                try { handler(r); }
                catch (Exception ex) { r.Status = 500; r.OutHeaders.Clear(); r.Html("<html><body>ERROR_" + H(ex.Message) + "</body></html>"); Console.Error.WriteLine(ex); }
                var sb = new StringBuilder();
                sb.Append("HTTP/1.1 ").Append(r.Status).Append(r.Status == 200 ? " OK" : r.Status == 302 ? " Found" : r.Status == 404 ? " Not Found" : " Error").Append("\r\n");
                sb.Append("Content-Type: ").Append(r.ContentType).Append("; charset=utf-8\r\n");
                foreach (var h in r.OutHeaders) sb.Append(h.Key).Append(": ").Append(h.Value).Append("\r\n");
                // Every reply carries Connection: close, and the socket is shut after this one
                // request and reply. Domino's HTTP task can keep a connection open for further
                // requests.
                sb.Append("Content-Length: ").Append(r.Method == "HEAD" ? 0 : r.Out.Length).Append("\r\nConnection: close\r\n\r\n");
                var head = Encoding.UTF8.GetBytes(sb.ToString());
                s.Write(head, 0, head.Length);
                if (r.Method != "HEAD") s.Write(r.Out, 0, r.Out.Length);
                s.Flush();
                c.Client.Shutdown(SocketShutdown.Send);
            }
            catch { }
            finally { try { c.Close(); } catch { } }
        }

        static Req Read(NetworkStream s)
        {
            var buf = new MemoryStream();
            var one = new byte[8192];
            int headEnd = -1;
            while (headEnd < 0)
            {
                int n = s.Read(one, 0, one.Length);
                if (n <= 0) return null;
                buf.Write(one, 0, n);
                headEnd = IndexOf(buf.GetBuffer(), (int)buf.Length, CrLf2, 0);
                if (buf.Length > 1 << 20) return null;
            }
            byte[] all = buf.ToArray();
            string[] lines = Encoding.UTF8.GetString(all, 0, headEnd).Split(new[] { "\r\n" }, StringSplitOptions.None);
            string[] rl = lines[0].Split(' ');
            if (rl.Length < 2) return null;
            var r = new Req { Method = rl[0].ToUpperInvariant(), Target = rl[1] };
            for (int i = 1; i < lines.Length; i++)
            {
                int k = lines[i].IndexOf(':');
                if (k <= 0) continue;
                string name = lines[i].Substring(0, k).Trim(), val = lines[i].Substring(k + 1).Trim();
                r.Headers[name] = r.Headers.ContainsKey(name) ? r.Headers[name] + (name.Equals("Cookie", StringComparison.OrdinalIgnoreCase) ? "; " : ", ") + val : val;
            }
            var body = new MemoryStream();
            body.Write(all, headEnd + 4, all.Length - headEnd - 4);
            string v;
            long len = r.Headers.TryGetValue("Content-Length", out v) ? long.Parse(v) : 0;
            if (len > 0 && body.Length == 0 && r.Headers.TryGetValue("Expect", out v) && v.ToLowerInvariant().Contains("100-continue"))
            {
                var cont = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                s.Write(cont, 0, cont.Length);
            }
            while (body.Length < len) { int n = s.Read(one, 0, one.Length); if (n <= 0) break; body.Write(one, 0, n); }
            r.Body = body.ToArray();
            ParseTarget(r);
            ParseBody(r);
            return r;
        }

        /// <summary>Splits the raw target into path (decoded, // collapsed), Db, Element, Command and the raw query values.</summary>
        static void ParseTarget(Req r)
        {
            string t = r.Target;
            var m = Regex.Match(t, "^[a-zA-Z]+://[^/]*");
            if (m.Success) t = t.Substring(m.Length);
            int q = t.IndexOf('?');
            string path = q < 0 ? t : t.Substring(0, q);
            r.RawQuery = q < 0 ? "" : t.Substring(q + 1);
            path = Regex.Replace(Dec(path, false), "/{2,}", "/");
            if (!path.StartsWith("/")) path = "/" + path;
            r.Path = path;
            int nsf = path.ToLowerInvariant().IndexOf(".nsf");
            if (nsf >= 0 && (nsf + 4 == path.Length || path[nsf + 4] == '/'))
            {
                r.Db = path.Substring(0, nsf + 4);
                r.Element = nsf + 4 < path.Length ? path.Substring(nsf + 5).Trim('/') : path.Substring(path.LastIndexOf('/') + 1);
            }
            else r.Element = path;
            string[] toks = r.RawQuery.Split('&');
            int first = 0, off = 0;
            if (toks[0].IndexOf('=') < 0) { r.Command = Dec(toks[0], true).ToLowerInvariant(); first = 1; }
            for (int i = 0; i < first; i++) off += toks[i].Length + 1;
            for (int i = first; i < toks.Length; off += toks[i].Length + 1, i++)
            {
                int e = toks[i].IndexOf('=');
                string k = e < 0 ? toks[i] : toks[i].Substring(0, e);
                if (k.Equals("RedirectTo", StringComparison.OrdinalIgnoreCase))
                {   // everything after RedirectTo= is the target URL, raw
                    r.Query["RedirectTo"] = e < 0 ? "" : r.RawQuery.Substring(off + e + 1);
                    break;
                }
                if (k != "") r.Query[Dec(k, true)] = e < 0 ? "" : Dec(toks[i].Substring(e + 1), true);
            }
        }

        static void ParseBody(Req r)
        {
            if (r.Body.Length == 0) return;
            string ct;
            r.Headers.TryGetValue("Content-Type", out ct);
            ct = ct ?? "";
            var bm = Regex.Match(ct, "boundary=\"?([^\";]+)\"?", RegexOptions.IgnoreCase);
            string boundary = bm.Success ? bm.Groups[1].Value.Trim() : null;
            if (boundary == null && r.Body.Length > 2 && r.Body[0] == '-' && r.Body[1] == '-')
            {
                int e = IndexOf(r.Body, r.Body.Length, CrLf, 0);
                if (e > 2) boundary = Encoding.ASCII.GetString(r.Body, 2, e - 2);
            }
            if (boundary != null) ParseMultipart(r, boundary);
            else ParseForm(r.Form, r.Body);
        }

        /// <summary>urlencoded body; in a body holding raw non-ASCII bytes (sent unencoded) '+' stays '+'.</summary>
        public static void ParseForm(Dictionary<string, string> form, byte[] body)
        {
            bool raw = Array.Exists(body, b => b >= 0x80);
            foreach (string tok in Encoding.UTF8.GetString(body).Split('&'))
            {
                if (tok == "") continue;
                int e = tok.IndexOf('=');
                string k = e < 0 ? "" : tok.Substring(0, e), v = e < 0 ? tok : tok.Substring(e + 1);
                form[Dec(k, !raw)] = Dec(v, !raw);
            }
        }

        static void ParseMultipart(Req r, string boundary)
        {
            byte[] b = r.Body, delim = Encoding.ASCII.GetBytes("--" + boundary);
            int pos = IndexOf(b, b.Length, delim, 0);
            while (pos >= 0)
            {
                int s = pos + delim.Length;
                if (s + 1 < b.Length && b[s] == '-' && b[s + 1] == '-') break;
                int next = IndexOf(b, b.Length, delim, s), end = next < 0 ? b.Length : next;
                if (s < end && b[s] == '\r') s++;
                if (s < end && b[s] == '\n') s++;
                int he = IndexOf(b, end, CrLf2, s);
                if (he >= 0)
                {
                    string head = Encoding.UTF8.GetString(b, s, he - s);
                    int cs = he + 4, ce = end;
                    if (ce - 2 >= cs && b[ce - 2] == '\r' && b[ce - 1] == '\n') ce -= 2;
                    var nm = Regex.Match(head, "\\bname=\"([^\"]*)\"", RegexOptions.IgnoreCase);
                    var fn = Regex.Match(head, "filename=\"([^\"]*)\"", RegexOptions.IgnoreCase);
                    string field = nm.Success ? nm.Groups[1].Value : "";
                    byte[] data = new byte[ce - cs];
                    Buffer.BlockCopy(b, cs, data, 0, data.Length);
                    if (fn.Success)
                    {
                        string name = StandInServer.FileNameOf(fn.Groups[1].Value);
                        if (name != "" || data.Length > 0) r.Files.Add(new StoredFile { Field = field, Name = name, Data = data });
                    }
                    else r.Form[field] = Encoding.UTF8.GetString(data);
                }
                pos = next;
            }
        }

        static readonly byte[] CrLf = { 13, 10 }, CrLf2 = { 13, 10, 13, 10 };

        static int IndexOf(byte[] hay, int len, byte[] needle, int start)
        {
            for (int i = start; i <= len - needle.Length; i++)
            {
                int j = 0;
                while (j < needle.Length && hay[i + j] == needle[j]) j++;
                if (j == needle.Length) return i;
            }
            return -1;
        }

        /// <summary>Decodes %XX (UTF-8) and, when plus is set, '+' as space; anything else is kept as is.</summary>
        public static string Dec(string s, bool plus)
        {
            if (s.IndexOf('%') < 0 && !(plus && s.IndexOf('+') >= 0)) return s;
            var bytes = new List<byte>();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '%' && i + 2 < s.Length && Uri.IsHexDigit(s[i + 1]) && Uri.IsHexDigit(s[i + 2]))
                { bytes.Add(Convert.ToByte(s.Substring(i + 1, 2), 16)); i += 2; }
                else if (c == '+' && plus) bytes.Add(32);
                else if (char.IsHighSurrogate(c) && i + 1 < s.Length) { bytes.AddRange(Encoding.UTF8.GetBytes(s.Substring(i, 2))); i++; }
                else bytes.AddRange(Encoding.UTF8.GetBytes(c.ToString()));
            }
            return Encoding.UTF8.GetString(bytes.ToArray());
        }

        /// <summary>Escapes &amp; &lt; &gt; " for HTML and XML text.</summary>
        public static string H(string s) { return (s ?? "").Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;"); }
    }
}
