// Stand-in for the outside HTTP services the site posts to (JGeneral.HttpHelper.HttpPost, form fields), on 127.0.0.1:
// the WeChat platform (setting WXURL), the regional centre (CENTERURL), the speech service (AIURL), the message service
// behind AppOpenIFS.OpenIFS (OPENIFSURL) and the socket server behind AppSocket.messageSend (SOCKETURL).
// Routes (only those the code calls):
//   POST api/Audio/SpeechToHttpAudio (folderName, key, msg): speaks msg with espeak-ng (voice cmn) into
//        audio/<folderName>/<key>.wav and answers that file's URL as plain text; GET audio/… serves the file
//   POST sehr20_wx/api/Fn/GetFilesByIdCardAndCardNo (kh, sfz_hm): {statusCode:"200", data:{jbzl, jbqk}} of the
//        self-filed record in records.json with that card and ID number, else {statusCode:"404", message}
//   POST api/User/yyswQr, api/User/yyswAutoDelete, api/OpenIFS/MessageInfoSend, api/OpenIFS/ServiceScoreSend,
//        api/Socket/messageSend: answered {statusCode:"200"}
//   GET  posted[?route=api/User/yyswQr]: every POST received, oldest first, as [{route, time, form:{…}}]
// Every POST is appended to posted.jsonl. Usage: mono stubs/Platform/bin/Platform.exe <port> [folder]
// (folder holds records.json and gets posted.jsonl and audio/; it defaults to the folder above bin/).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Platform
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: mono Platform.exe <port> [folder]");
                return 2;
            }
            string folder = Path.GetFullPath(args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ".."));
            Server server = Server.Start(port, folder);
            Console.WriteLine("listening on " + server.Url + " (folder " + folder + ")");
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            return 0;
        }
    }

    public class Server : IDisposable
    {
        static readonly string[] Notices = { "api/User/yyswQr", "api/User/yyswAutoDelete", "api/OpenIFS/MessageInfoSend",
            "api/OpenIFS/ServiceScoreSend", "api/Socket/messageSend" };
        readonly HttpListener _listener = new HttpListener();
        readonly string _folder;
        readonly object _lock = new object();

        /// <summary>http://127.0.0.1:port/ — the value the site's URL settings take (they end in "/")</summary>
        public string Url { get; }

        Server(int port, string folder)
        {
            _folder = folder;
            Url = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(Url);
        }

        /// <summary>Listens on 127.0.0.1:port with folder holding records.json (posted.jsonl and audio/ are written there).</summary>
        public static Server Start(int port, string folder)
        {
            var server = new Server(port, folder);
            server._listener.Start();
            new System.Threading.Thread(server.Loop) { IsBackground = true }.Start();
            return server;
        }

        /// <summary>What was posted to route (every route when null), oldest first; waits up to 10 s for at least atLeast of them.</summary>
        public JArray Posted(string route, int atLeast = 0)
        {
            DateTime until = DateTime.Now.AddSeconds(10);
            JArray list = ReadPosted(route);
            while (list.Count < atLeast && DateTime.Now < until)
            {
                System.Threading.Thread.Sleep(50);
                list = ReadPosted(route);
            }
            return list;
        }

        void Loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = _listener.GetContext(); } catch { break; }
                System.Threading.ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            int status = 200;
            string type = "application/json", text;
            byte[] body = null;
            try
            {
                string route = ctx.Request.Url.AbsolutePath.Trim('/');
                if (ctx.Request.HttpMethod == "GET")
                {
                    if (route == "posted") text = ReadPosted(ctx.Request.QueryString["route"]).ToString();
                    else if (route.StartsWith("audio/") && File.Exists(AudioFile(route)))
                    {
                        type = "audio/wav"; text = null; body = File.ReadAllBytes(AudioFile(route));
                    }
                    else { status = 404; text = Answer("404", "没有找到 " + route); }
                }
                else
                {
                    string form;
                    using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) form = reader.ReadToEnd();
                    var values = ParseForm(form);
                    Keep(route, values);
                    if (route == "api/Audio/SpeechToHttpAudio") { type = "text/plain"; text = Speak(values); }
                    else if (route == "sehr20_wx/api/Fn/GetFilesByIdCardAndCardNo") text = SelfFiled(Value(values, "kh"), Value(values, "sfz_hm"));
                    else if (Notices.Contains(route)) text = Answer("200", null);
                    else { status = 404; text = Answer("404", "没有找到 " + route); }
                }
            }
            catch (Exception ex)
            {
                status = 500; type = "application/json"; text = Answer("500", ex.Message);
            }
            try
            {
                body = body ?? Encoding.UTF8.GetBytes(text);
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = type + (type.StartsWith("audio") ? "" : "; charset=utf-8");
                ctx.Response.ContentLength64 = body.Length;
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
            catch { }
        }

        static string Value(Dictionary<string, string> values, string name)
        {
            return values.TryGetValue(name, out string value) ? value : "";
        }

        static string Answer(string statusCode, string message)
        {
            var answer = new JObject { ["statusCode"] = statusCode };
            if (message != null) answer["message"] = message;
            return answer.ToString(Formatting.None);
        }

        // name=value&… URL-encoded (UTF-8); System.Web's parser is not used: in a test's own domain under Mono it swaps
        // the domain's configuration for System.Web's.
        static Dictionary<string, string> ParseForm(string form)
        {
            var values = new Dictionary<string, string>();
            foreach (string pair in form.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string name = eq < 0 ? pair : pair.Substring(0, eq), value = eq < 0 ? "" : pair.Substring(eq + 1);
                values[Uri.UnescapeDataString(name.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
            }
            return values;
        }

        void Keep(string route, Dictionary<string, string> values)
        {
            var form = new JObject();
            foreach (var pair in values) form[pair.Key] = pair.Value;
            var entry = new JObject { ["route"] = route, ["time"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), ["form"] = form };
            lock (_lock) File.AppendAllText(Path.Combine(_folder, "posted.jsonl"), entry.ToString(Formatting.None) + "\n");
        }

        JArray ReadPosted(string route)
        {
            string file = Path.Combine(_folder, "posted.jsonl");
            string[] lines;
            lock (_lock) lines = File.Exists(file) ? File.ReadAllLines(file) : new string[0];
            return new JArray(lines.Where(l => l.Length > 0).Select(JObject.Parse)
                .Where(e => route == null || (string)e["route"] == route.Trim('/')));
        }

        string AudioFile(string route)
        {
            string[] parts = route.Split('/');
            return parts.Length == 3 ? Path.Combine(_folder, "audio", Path.GetFileName(parts[1]), Path.GetFileName(parts[2])) : "";
        }

        string Speak(Dictionary<string, string> values)
        {
            string route = "audio/" + Path.GetFileName(Value(values, "folderName")) + "/" + Path.GetFileName(Value(values, "key")) + ".wav";
            string wav = AudioFile(route), txt = Path.ChangeExtension(wav, ".txt");
            Directory.CreateDirectory(Path.GetDirectoryName(wav));
            File.WriteAllText(txt, Value(values, "msg"), new UTF8Encoding(false));
            var psi = new ProcessStartInfo("espeak-ng", "-v cmn -w \"" + wav + "\" -f \"" + txt + "\"")
            {
                UseShellExecute = false, RedirectStandardError = true
            };
            using (Process p = Process.Start(psi))
            {
                string err = p.StandardError.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0) throw new Exception("espeak-ng: " + err);
            }
            return Url + route;
        }

        string SelfFiled(string kh, string sfz_hm)
        {
            var records = JArray.Parse(File.ReadAllText(Path.Combine(_folder, "records.json"), Encoding.UTF8));
            JToken record = records.FirstOrDefault(r => (string)r["kh"] == kh && (string)r["sfz_hm"] == sfz_hm);
            if (record == null) return Answer("404", "没有找到自助建档信息");
            var answer = new JObject { ["statusCode"] = "200", ["data"] = new JObject { ["jbzl"] = record["jbzl"], ["jbqk"] = record["jbqk"] } };
            return answer.ToString(Formatting.None);
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }
}
