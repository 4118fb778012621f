/*
 * Tests the fetal monitoring handler through the shared Site fixture. Stream builds a JSON array
 * of monitoring points. Save posts that array to tejhSave, which only queues it, and then polls
 * the database until the session row appears, so later checks read what the background save wrote.
 * The tests check the stored points and their fhr1 trend marks, the nst_ values that
 * tejhLoadResult computes, and the refusals for short, unknown and empty sessions. They also read,
 * search and count the seeded session tj51 and the day two days ago.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    public class FetalMonitorHandlerTests : IClassFixture<Site>
    {
        private readonly Site _site;

        public FetalMonitorHandlerTests(Site site)
        {
            _site = site;
        }

        /// <summary>A stream of n points 30 s apart from 01:00 UTC yesterday; at the 11th a fetal movement lifts fhr1 from 140 to 160 and back.</summary>
        private static string Stream(string ycfid, int n, bool hasValue = true)
        {
            DateTime t0 = DateTime.UtcNow.Date.AddDays(-1).AddHours(1);
            int[] rise = { 145, 160, 150, 138 };
            // The first point is marked begin, the last end, and the rest run. Indices 10 to 13
            // take rise in order (145, 160, 150, 138), so a stream needs at least 14 points to
            // hold the whole rise; with n = 10 every point stays at 140. Only index 10 carries
            // hasAfm and afm 5.
            return new JArray(Enumerable.Range(0, n).Select(i => new JObject
            {
                { "state", i == 0 ? "begin" : i == n - 1 ? "end" : "run" }, { "tjid", "" }, { "ycfid", ycfid }, { "Status", "app" },
                { "time", t0.AddSeconds(30 * i).ToString("yyyy-MM-ddTHH:mm:ssZ") }, { "hasValue", hasValue }, { "hasAfm", i == 10 },
                { "fhr1", i >= 10 && i < 14 ? rise[i - 10] : 140 }, { "toco", 10 }, { "afm", i == 10 ? 5 : 0 }
            })).ToString();
        }

        private string Save(string ycfid, int n, bool hasValue = true)
        {
            Assert.Equal("数据进行提交队列", (string)_site.Post("FetalMonitorHandler", "tejhSave", "", "yhid=yh01&dwid=dw01&list=" + Uri.EscapeDataString(Stream(ycfid, n, hasValue)))["msg"]);
            // The where clause makes a stream of 40 or more points wait for its row to have nst =
            // 1, while a shorter stream is done once any row exists. After 10 s SqlSoon returns an
            // empty tjid, and the checks that follow then fail.
            return SqlSoon("select tjid from sj_ycf_tejh where ycfid='" + ycfid + "' and (nst=1 or " + n + "<40)");
        }

        [Fact]
        public void AStreamIsStoredWithTrendsAndAnalysed()
        {
            // 43 points 30 s apart span 42 × 30 s = 21 minutes, just over the 20 minutes a result
            // needs.
            string tjid = Save("ycf51s", 43);

            Assert.Equal("43", Sql("select count(*) from sj_ycf_tejh_mx where tjid='" + tjid + "'"));
            // Only index 11 has fhr1 160. The expected ↑15 equals 160 minus the 145 of the point
            // before it, not its rise over the 140 of the other points.
            Assert.Equal("↑15", Sql("select fhr1_state || fhr1_state_value from sj_ycf_tejh_mx where tjid='" + tjid + "' and fhr1=160"));
            JObject tejh = (JObject)_site.Call("FetalMonitorHandler", "tejhLoadResult", "czyid=czy01&tjid=" + tjid)["data"];
            // 140 is the fhr1 of every point outside indices 10 to 13.
            Assert.Equal(140, (int)tejh["nst_jxl"]);
            Assert.Equal(20, (int)tejh["nst_zf"]);
            Assert.Equal(30, (int)tejh["nst_td_up"]);
            Assert.Equal(5, (int)tejh["nst_td_bpm"]);
            Assert.Equal(7, (int)tejh["nst_pf"]);
            Assert.Equal("可疑型", (string)tejh["nst_lx"]);
            // Without a list field the handler answers at once that there is nothing to store.
            Assert.Equal("没有需要存储的数据", (string)_site.Call("FetalMonitorHandler", "tejhSave", "yhid=yh01&dwid=dw01")["msg"]);

            // without a unit the background save fails: its error is logged
            Assert.Equal("数据进行提交队列", (string)_site.Post("FetalMonitorHandler", "tejhSave", "", "yhid=yh01&list=" + Uri.EscapeDataString(Stream("ycf53s", 3)))["msg"]);
            // The failure is found by polling rz_excption for a row whose ff is tejhSave; its nr
            // must name the exception.
            Assert.Contains("NullReferenceException", SqlSoon("select nr from rz_excption where ff='tejhSave'"));
        }

        [Fact]
        public void TheResultIsComputedFromTheStoredPointsOfLongSessionsOnly()
        {
            JObject tejh = (JObject)_site.Call("FetalMonitorHandler", "tejhLoadResult", "czyid=czy01&tjid=tj51")["data"];
            Assert.Equal(18, (int)tejh["nst_zf"]);
            Assert.Equal(20, (int)tejh["nst_td_up"]);
            Assert.Equal("可疑型", (string)tejh["nst_lx"]);

            string tjid = Save("ycf52s", 10);
            // 10 points span 9 × 30 s = 270 s, which is under 20 minutes, so no result is given.
            Assert.Equal("胎监时长不足20分钟", (string)_site.Call("FetalMonitorHandler", "tejhLoadResult", "czyid=czy01&tjid=" + tjid)["msg"]);
            Assert.Equal("没有对应的胎儿监护数据", (string)_site.Call("FetalMonitorHandler", "tejhLoadResult", "czyid=czy01&tjid=nope")["msg"]);

            // points flagged without values keep none; with no baseline points the result is still computed
            tjid = Save("ycf54s", 43, false);
            // count(fhr1) counts only non-null values, so 0 means none of the 43 points kept an
            // fhr1; every hasValue is stored as 0.
            Assert.Equal("0|0", Sql("select count(fhr1), sum(hasValue) from sj_ycf_tejh_mx where tjid='" + tjid + "'"));
            Assert.Equal(0, (int)_site.Call("FetalMonitorHandler", "tejhLoadResult", "czyid=czy01&tjid=" + tjid)["data"]["nst_jxl"]);
        }

        [Fact]
        public void ASessionIsReadWithMotherScoresAndCurves()
        {
            JObject tejh = (JObject)_site.Call("FetalMonitorHandler", "tejhRead", "czyid=czy01&dwid=dw01&tjid=tj51")["data"];

            Assert.Equal("王芳", (string)tejh["xm"]);
            Assert.Equal(25, (int)tejh["tjsc"]);
            Assert.Equal(15, ((JArray)tejh["list"]).Count);
            Assert.Equal("没有对应的胎儿监护数据", (string)_site.Call("FetalMonitorHandler", "tejhRead", "czyid=czy01&dwid=dw01&tjid=nope")["msg"]);
        }

        [Fact]
        public void SearchAndStatistics()
        {
            Assert.Equal("tj51", (string)_site.Call("FetalMonitorHandler", "tejhSearch", "czyid=czy01&kh=K51")["data"]["rows"][0]["tjid"]);
            Assert.Equal(0, (int)_site.Call("FetalMonitorHandler", "tejhSearch", "czyid=czy01&kh=K99")["data"]["total"]);

            // The same date is sent as both ends of the range, so the statistics cover only the
            // day two days ago.
            string rq = DateTime.Today.AddDays(-2).ToString("yyyy-MM-dd");
            JObject mz = (JObject)_site.Call("FetalMonitorHandler", "GetStatistics", "czyid=czy01&rq=" + rq + "," + rq)["data"]["rows"][0];
            Assert.Equal("mz", (string)mz["mc"]);
            Assert.Equal(1, (int)mz["rc"]);
            // This method takes the range as rq1 and rq2 instead of one comma-joined rq.
            JObject line = (JObject)_site.Call("FetalMonitorHandler", "tejhzxDataLoad", "czyid=czy01&type=linechart&rq1=" + rq + "&rq2=" + rq)["data"];
            Assert.Equal(1, (int)line["pieone"][1]["count"]);
            Assert.Equal(1, (int)line["piethree"][1]["count"]);
            JObject tips = (JObject)_site.Call("FetalMonitorHandler", "tejhzxDataLoad", "czyid=czy01&type=tzxxdata&rq1=" + rq + "&rq2=" + rq)["data"];
            Assert.Equal("tz01", (string)tips["msgdata"][0]["tzid"]);
        }
    }
}
