using System;
using System.IO;
using System.Text;
using System.Web.Hosting;
using Newtonsoft.Json.Linq;
using WebHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AppYcf.Tests
{
    /// <summary>
    /// The site of src/ (its Web.config, the built assemblies and db/*.sql) copied into a fresh folder and started as
    /// stubs/WebHost starts it, so each test class has its own database; requests go through the start handler.
    /// </summary>
    public class Site : IDisposable
    {
        private static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "appycf-" + Guid.NewGuid().ToString("N"));
        private readonly Runner _runner;

        public Site()
        {
            string site = Path.Combine(_dir, "site");
            Directory.CreateDirectory(Path.Combine(site, "bin"));
            Directory.CreateDirectory(Path.Combine(_dir, "db"));
            File.Copy(Path.Combine(Root, "src/Web.config"), Path.Combine(site, "Web.config"));
            foreach (string file in new[] { "AppYcf.dll", "SqlServerStub.dll", "Newtonsoft.Json.dll", "WebHost.exe" })
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(site, "bin", file));
            }
            foreach (string file in Directory.GetFiles(Path.Combine(Root, "db"), "*.sql"))
            {
                File.Copy(file, Path.Combine(_dir, "db", Path.GetFileName(file)));
            }
            AppDomain.CurrentDomain.SetData("DataDirectory", Path.Combine(site, "App_Data"));
            _runner = (Runner)ApplicationHost.CreateApplicationHost(typeof(Runner), "/", site);
        }

        /// <summary>GET api.ashx?class=…&amp;method=…&amp;query, answered as JSON (empty when the job answers nothing)</summary>
        public JObject Call(string cls, string method, string query)
        {
            return Send(cls, method, query, null, null);
        }

        /// <summary>POST of form fields (name=value&amp;…, values URL-encoded) to api.ashx?class=…&amp;method=…&amp;query</summary>
        public JObject Post(string cls, string method, string query, string form)
        {
            return Send(cls, method, query, "application/x-www-form-urlencoded", form);
        }

        /// <summary>POST of a JSON body to api.ashx?class=…&amp;method=…</summary>
        public JObject PostJson(string cls, string method, string json)
        {
            return Send(cls, method, "", "application/json", json);
        }

        private JObject Send(string cls, string method, string query, string contentType, string body)
        {
            RunResult result = _runner.Process(body == null ? "GET" : "POST", "/api.ashx", "class=" + cls + "&method=" + method + "&" + query,
                contentType, body == null ? null : Encoding.UTF8.GetBytes(body));
            string text = Encoding.UTF8.GetString(result.Body);
            return text.Length == 0 ? new JObject() : JObject.Parse(text);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }
    }
}
