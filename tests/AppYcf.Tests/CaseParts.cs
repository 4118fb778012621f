using System;
using System.Collections;
using System.Data;
using System.Threading;
using JDBGeneral;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AppYcf.Tests
{
    /// <summary>Reading rows and answers in the tests of the case-file parts (rows of db/5_caseparts.sql).</summary>
    internal static class CaseParts
    {
        /// <summary>The first row's values joined by '|', or "" when there is none</summary>
        public static string Sql(string sql)
        {
            DataTable dt = DbHelper.Query(sql).Tables[0];
            return dt.Rows.Count == 0 ? "" : string.Join("|", dt.Rows[0].ItemArray);
        }

        /// <summary>Sql(sql) once it gives expected (what background tasks write), waiting up to 10 s</summary>
        public static string SqlSoon(string sql, string expected)
        {
            string value = Sql(sql);
            for (int i = 0; i < 100 && value != expected; i++)
            {
                Thread.Sleep(100);
                value = Sql(sql);
            }
            return value;
        }

        public static void Run(string sql)
        {
            DbHelper.ExecuteSqlTran(new ArrayList { sql });
        }

        public static string Day(int days)
        {
            return DateTime.Now.AddDays(days).ToString("yyyy-MM-dd");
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
