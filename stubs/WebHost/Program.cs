// Stand-in for IIS: serves the web site in src/ through System.Web's own pipeline
// (HttpRuntime.ProcessRequest in an ASP.NET app domain), fed by an HttpListener on 127.0.0.1.
// Usage: mono src/bin/WebHost.exe <port> [siteDir]   (siteDir defaults to the folder above bin/)
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Web;
using System.Web.Hosting;

namespace WebHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 1 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: mono WebHost.exe <port> [siteDir]");
                return 2;
            }
            string exeDir = AppDomain.CurrentDomain.BaseDirectory;
            string siteDir = Path.GetFullPath(args.Length > 1 ? args[1] : Path.Combine(exeDir, ".."));
            var runner = (Runner)ApplicationHost.CreateApplicationHost(typeof(Runner), "/", siteDir);
            runner.Port = port;

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.CancelKeyPress += (s, e) => { listener.Close(); Environment.Exit(0); };
            Console.WriteLine("listening on http://127.0.0.1:" + port + "/ (site " + siteDir + ")");

            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); } catch { break; }
                System.Threading.ThreadPool.QueueUserWorkItem(_ =>
                {
                    try { Handle(runner, ctx); }
                    catch (Exception ex)
                    {
                        Console.Error.WriteLine(ex);
                        try { ctx.Response.StatusCode = 500; ctx.Response.Close(); } catch { }
                    }
                });
            }
            return 0;
        }

        static void Handle(Runner runner, HttpListenerContext ctx)
        {
            var req = ctx.Request;
            byte[] body;
            using (var ms = new MemoryStream())
            {
                if (req.HasEntityBody) req.InputStream.CopyTo(ms);
                body = ms.ToArray();
            }
            string raw = req.RawUrl ?? "/";
            int q = raw.IndexOf('?');
            string path = Uri.UnescapeDataString(q < 0 ? raw : raw.Substring(0, q));
            string query = q < 0 ? "" : raw.Substring(q + 1);

            var res = runner.Process(req.HttpMethod, path, query, req.ContentType, body);

            var resp = ctx.Response;
            resp.StatusCode = res.Status;
            for (int i = 0; i + 1 < res.Headers.Length; i += 2)
            {
                string name = res.Headers[i], value = res.Headers[i + 1];
                if (name.Equals("Content-Length", StringComparison.OrdinalIgnoreCase) ||
                    name.Equals("Transfer-Encoding", StringComparison.OrdinalIgnoreCase) ||
                    name.Equals("Connection", StringComparison.OrdinalIgnoreCase) ||
                    name.Equals("Server", StringComparison.OrdinalIgnoreCase)) continue;
                // Unlike IIS, a header that HttpListener refuses to add is dropped without any
                // error.
                if (name.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) resp.ContentType = value;
                else try { resp.AddHeader(name, value); } catch { }
            }
            resp.ContentLength64 = res.Body.Length;
            resp.OutputStream.Write(res.Body, 0, res.Body.Length);
            resp.Close();
        }
    }

    [Serializable]
    public class RunResult
    {
        public int Status = 200;
        public string[] Headers = new string[0]; // name, value, name, value, ...
        public byte[] Body = new byte[0];
    }

    // Lives in the ASP.NET app domain; called across the domain boundary.
    public class Runner : MarshalByRefObject
    {
        public override object InitializeLifetimeService() { return null; }

        // The listener's port, for the URLs the site builds (Request.Url); 80 when unset.
        public int Port = 80;

        public RunResult Process(string verb, string path, string query, string contentType, byte[] body)
        {
            var wr = new Request(verb, path, query, contentType, body, Port);
            HttpRuntime.ProcessRequest(wr);
            wr.Done.WaitOne(TimeSpan.FromMinutes(5));
            return new RunResult { Status = wr.Status, Headers = wr.Headers.ToArray(), Body = wr.Output.ToArray() };
        }
    }

    class Request : SimpleWorkerRequest
    {
        readonly string verb, contentType, path;
        readonly byte[] body;
        readonly int port;
        public int Status = 200;
        public readonly List<string> Headers = new List<string>();
        public readonly MemoryStream Output = new MemoryStream();
        public readonly System.Threading.ManualResetEvent Done = new System.Threading.ManualResetEvent(false);

        public Request(string verb, string path, string query, string contentType, byte[] body, int port)
            : base(path.TrimStart('/'), query, new StringWriter())
        {
            this.verb = verb; this.contentType = contentType; this.body = body ?? new byte[0];
            this.path = "/" + path.TrimStart('/'); this.port = port;
        }

        // The whole path is the file's (SimpleWorkerRequest would take what follows its first segment as path info).
        public override string GetUriPath() { return path; }
        public override string GetFilePath() { return path; }
        public override string GetPathInfo() { return ""; }
        public override string GetFilePathTranslated() { return Path.Combine(HttpRuntime.AppDomainAppPath, path.TrimStart('/')); }
        public override int GetLocalPort() { return port; }

        public override string GetHttpVerbName() { return verb; }
        public override byte[] GetPreloadedEntityBody() { return body; }
        public override int GetPreloadedEntityBodyLength() { return body.Length; }
        public override int GetTotalEntityBodyLength() { return body.Length; }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }
        /// <summary>
        /// The whole request body is read from the listener before ASP.NET runs, and the body is
        /// reported as fully preloaded. So the runtime is not expected to read more, and this
        /// returns 0. IIS, by contrast, can hand over a large body in pieces.
        /// </summary>
        public override int ReadEntityBody(byte[] buffer, int size) { return 0; }

        public override string GetKnownRequestHeader(int index)
        {
            if (index == HeaderContentType) return contentType;
            if (index == HeaderContentLength) return body.Length > 0 ? body.Length.ToString() : null;
            return base.GetKnownRequestHeader(index);
        }

        public override void SendStatus(int statusCode, string statusDescription) { Status = statusCode; }
        public override void SendKnownResponseHeader(int index, string value)
        {
            Headers.Add(GetKnownResponseHeaderName(index)); Headers.Add(value);
        }
        public override void SendUnknownResponseHeader(string name, string value)
        {
            Headers.Add(name); Headers.Add(value);
        }
        public override void SendResponseFromMemory(byte[] data, int length) { Output.Write(data, 0, length); }
        public override void SendResponseFromMemory(IntPtr data, int length)
        {
            var buf = new byte[length];
            System.Runtime.InteropServices.Marshal.Copy(data, buf, 0, length);
            Output.Write(buf, 0, length);
        }
        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            using (var f = File.OpenRead(filename))
            {
                if (length < 0) length = f.Length - offset;
                f.Seek(offset, SeekOrigin.Begin);
                var buf = new byte[length];
                int n = f.Read(buf, 0, buf.Length);
                Output.Write(buf, 0, n);
            }
        }
        /// <summary>
        /// This does nothing here. The response is collected in Output and reaches the client in
        /// one piece after EndOfRequest. Unlike IIS, flushed output is never sent early.
        /// </summary>
        public override void FlushResponse(bool finalFlush) { }
        public override void EndOfRequest() { Done.Set(); }
    }
}
