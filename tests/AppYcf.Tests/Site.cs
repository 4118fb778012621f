using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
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
    /// Each site has its own outside services (stubs/Platform on a free port, with a copy of its records.json): the URL
    /// settings of the site's Web.config, and those of App.config that code called directly by a test reads, point at
    /// it; Posted tells what was posted to it.
    /// </summary>
    public class Site : IDisposable
    {
        private static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../.."));
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "appycf-" + Guid.NewGuid().ToString("N"));
        private readonly Runner _runner;
        private readonly Platform.Server _platform;

        public Site()
        {
            string site = Path.Combine(_dir, "site");
            Directory.CreateDirectory(Path.Combine(site, "bin"));
            Directory.CreateDirectory(Path.Combine(_dir, "db"));
            Directory.CreateDirectory(Path.Combine(_dir, "platform"));
            File.Copy(Path.Combine(Root, "stubs/Platform/records.json"), Path.Combine(_dir, "platform", "records.json"));
            _platform = Platform.Server.Start(FreePort(), Path.Combine(_dir, "platform"));
            File.WriteAllText(Path.Combine(site, "Web.config"),
                File.ReadAllText(Path.Combine(Root, "src/Web.config")).Replace(ConfiguredUrl, _platform.Url));
            PointSettingsAtPlatform();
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

        /// <summary>
        /// What the site posted to the outside services' route (e.g. "api/User/yyswQr"; null: every route), oldest first, as
        /// [{route, time, form:{field: value}}]; waits up to 10 s for at least atLeast entries (sends made in background tasks).
        /// </summary>
        public JArray Posted(string route, int atLeast = 0)
        {
            return _platform.Posted(route, atLeast);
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

        private const string ConfiguredUrl = "http://127.0.0.1:8081/";

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>App.config's URL settings set to this site's platform, in the configuration Mono loaded and keeps.</summary>
        private void PointSettingsAtPlatform()
        {
            object system = typeof(ConfigurationManager).GetProperty("ConfigurationSystem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var config = (Configuration)system.GetType().GetProperty("Configuration", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(system);
            foreach (string key in new[] { "WXURL", "CENTERURL", "AIURL", "OPENIFSURL", "SOCKETURL" })
            {
                config.AppSettings.Settings[key].Value = _platform.Url;
            }
        }

        public void Dispose()
        {
            _platform.Dispose();
            Db.Settle();
            Directory.Delete(_dir, true);
        }
    }
}
