using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using JDBGeneral;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AppYcf.Tests
{
    /// <summary>What the tests read and write in the site's database, the values they post and how they check an answer.</summary>
    internal static class Db
    {
        /// <summary>The operator of a body posted to MaternalBasicInfo.WriteData</summary>
        public const string User = "\"User\":{\"yhid\":\"yh01\",\"dwid\":\"dw01\",\"dwmc\":\"妇幼保健院\",\"ryid\":\"ry01\",\"ryxm\":\"张医生\"}";

        /// <summary>A 1×1 image as the pages post it</summary>
        public const string Png = "data:image/png;base64,iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==";

        /// <summary>The first row's values joined by '|', or "" when there is none</summary>
        public static string Sql(string sql)
        {
            DataTable dt = DbHelper.Query(sql).Tables[0];
            return dt.Rows.Count == 0 ? "" : string.Join("|", dt.Rows[0].ItemArray);
        }

        /// <summary>Every row's values joined by '|', the rows by ';'</summary>
        public static string Rows(string sql)
        {
            return string.Join(";", DbHelper.Query(sql).Tables[0].Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)));
        }

        /// <summary>Sql(sql) once it gives expected (without one: once it gives a row), for what background tasks write; waits up to 10 s</summary>
        public static string SqlSoon(string sql, string expected = null)
        {
            string value = Sql(sql);
            for (int i = 0; i < 100 && (expected == null ? value == "" : value != expected); i++)
            {
                Thread.Sleep(100);
                value = Sql(sql);
            }
            return value;
        }

        /// <summary>Waits (up to 10 s) until the site's database has not changed for half a second. A test that calls a job in this
        /// process calls it last: the tasks the job starts in the background write to the database the tests' settings point at,
        /// which the next test class's Site points at its own.</summary>
        public static void Settle()
        {
            string file = Path.Combine((string)AppDomain.CurrentDomain.GetData("DataDirectory"), "appycf.db");
            Func<string> state = () => File.GetLastWriteTimeUtc(file).Ticks + "|" + File.Exists(file + "-journal");
            string last = state();
            for (int quiet = 0, i = 0; quiet < 5 && i < 100; i++)
            {
                Thread.Sleep(100);
                string now = state();
                quiet = now == last ? quiet + 1 : 0;
                last = now;
            }
        }

        /// <summary>The statements in one transaction</summary>
        public static void Run(params string[] sql)
        {
            DbHelper.ExecuteSqlTran(new ArrayList(sql));
        }

        /// <summary>The date days from today, yyyy-MM-dd</summary>
        public static string Day(int days)
        {
            return DateTime.Today.AddDays(days).ToString("yyyy-MM-dd");
        }

        /// <summary>The time hours ago, yyyy-MM-dd HH:mm:ss</summary>
        public static string Ago(double hours)
        {
            return DateTime.Now.AddHours(-hours).ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>name, value, name, value… as a URL-encoded form</summary>
        public static string Form(params string[] nv)
        {
            return string.Join("&", Enumerable.Range(0, nv.Length / 2).Select(i => nv[2 * i] + "=" + WebUtility.UrlEncode(nv[2 * i + 1])));
        }

        public static void Ok(JObject result, string msg)
        {
            Assert.Equal(msg, (string)result["msg"]);
            Assert.Equal("200", (string)result["code"]);
        }

        public static void Refused(JObject result, string msg)
        {
            Assert.Equal(msg, (string)result["msg"]);
            Assert.Equal("400", (string)result["code"]);
        }
    }
}
