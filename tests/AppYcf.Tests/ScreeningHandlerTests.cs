/*
 * Drives the screening handler with form posts as operator czy01. It covers saving a screening
 * with its derived records, loading the form, deleting, searching, report data, statistics and the
 * screening centre desk. After each reply the tests read the stored rows with Sql, so they check
 * what was written as well as the response. Dates come from the current day, so the expected text
 * and patterns are built the same way.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    public class ScreeningHandlerTests : IClassFixture<Site>
    {
        private readonly Site _site;

        public ScreeningHandlerTests(Site site)
        {
            _site = site;
        }

        private JObject Post(string method, params string[] nv)
        {
            // nv holds alternating field names and values, as the calls below pass them.
            return _site.Post("ScreeningHandler", method, "czyid=czy01", Form(nv));
        }

        [Fact]
        public void AScreeningGetsItsNumberVisitOrderReportAndMidtermAppointment()
        {
            // The appointment date is 20 days ahead. The expected message below formats the same
            // day as yyyy年MM月dd日.
            string yyrq = DateTime.Now.AddDays(20).ToString("yyyy-MM-dd");
            JObject result = Post("csczSaveCallBack", "ycfid", "ycf91", "zdlb", "产前筛查", "scrq", Ago(2), "cyyz", "13+2", "fxl_21_v", "1:800",
                "fxl_21_jg", "低风险", "scjg", "低风险", "lcjy", "定期产检", "jcyyid", "dw01", "bgjg", "低风险", "yyrq", yyrq,
                "imgstr", Png);

            Assert.Equal("数据提交成功", (string)result["msg"]);
            string csid = Sql("select csid from sj_ycf_cscz where cyyz='13+2'");
            // The screening number must be 209, then today's date as yyMMdd, then eight more
            // digits.
            Assert.Matches("^209" + DateTime.Now.ToString("yyMMdd") + @"\d{8}$", Sql("select scbh from sj_ycf_cscz where csid='" + csid + "'"));
            // Saving also creates a completed 产前筛查 visit, linked to the screening through dyb and
            // dybid. The order and report-image checks that follow look up this visit.
            string jzid = Sql("select jzid from sj_fybj_jzjl where dyb='sj_ycf_cscz_cs' and dybid='" + csid + "' and jzlb='产前筛查' and process='已完成'");
            Assert.Equal("血清学产前筛查", Sql("select yzmc from sj_fybj_yzjl where jzid='" + jzid + "' and yzid='5101070000119111609332298545'"));
            Assert.Contains("/Photo/wybg/", Sql("select bgurl from sj_fybj_jzjl_wybg where jzid='" + jzid + "'"));
            Assert.Equal("王芳您好!您的早唐筛查为低风险,为了宝宝的健康,请您于" + DateTime.Now.AddDays(20).ToString("yyyy年MM月dd日") + "上午到妇幼保健院进行中期唐筛筛查",
                Sql("select yylr from sj_fybj_yytz where dyb='sj_ycf_cscz' and dybid='" + csid + "' and yyfl='中期筛查预约'"));
            Assert.Equal("没有找到对应的围产保健档案信息", (string)Post("csczSaveCallBack", "ycfid", "nope", "zdlb", "产前筛查")["msg"]);
        }

        [Fact]
        public void TheFormShowsASavedScreeningWithItsReportOrTheDefaultsOfANewOne()
        {
            JObject saved = (JObject)Post("csczInit", "type", "cs", "ycfid", "ycf91", "csid", "cs91")["data"];
            Assert.Equal("唐氏筛查", (string)saved["bgd"]["bgmc"]);
            Assert.Equal("jz98", (string)saved["jzid"]);

            JObject fresh = (JObject)Post("csczInit", "type", "cz", "ycfid", "ycf91")["data"];
            Assert.Equal("诊断", (string)fresh["title"]);
            // A new 诊断 form takes its screening period from the woman's current weeks, here 孕20周.
            Assert.Equal("孕20周", (string)fresh["cscz"]["scsd"]);
            Assert.Equal("没有找到对应的围产保健信息", (string)Post("csczInit", "type", "cs", "ycfid", "nope")["msg"]);
        }

        [Fact]
        public void AScreeningIsDeletedWithItsVisit()
        {
            Assert.Equal("数据删除成功", (string)Post("csczDelete", "ycfid", "ycf91", "csid", "cs93")["msg"]);

            // Adding the two zt values checks both rows in one query: the screening cs93 and its
            // visit jz99 together must give 2.
            Assert.Equal("2", Sql("select (select zt from sj_ycf_cscz where csid='cs93') + (select zt from sj_fybj_jzjl where jzid='jz99')"));
            Assert.Equal("没有找到需要删除的数据", (string)Post("csczDelete", "ycfid", "ycf91", "csid", "nope")["msg"]);
        }

        [Fact]
        public void ScreeningsAreSearchedByTypeAndResult()
        {
            JArray rows = (JArray)Post("csczSearch", "zdlb", "产前诊断")["data"]["rows"];
            Assert.Equal("王芳", (string)Assert.Single(rows)["xm"]);

            // The comprehensive query filters by type and by fields of that type. Here cs92 is the
            // only 羊膜腔穿刺 diagnosis, and no 高风险 screening is found.
            Assert.Equal("cs92", (string)Assert.Single((JArray)Post("QueryScreeningsComprehensive", "type", "cqzd", "cqzd_zdfs", "羊膜腔穿刺")["data"]["rows"])["csid"]);
            Assert.Empty((JArray)Post("QueryScreeningsComprehensive", "type", "cqsc", "fxl_21_jg", "高风险")["data"]["rows"]);
        }

        [Theory]
        [InlineData("cscz_dasy", "gwys[1].gwys", "妊娠期高血压")]
        [InlineData("cqsc_sqd", "[?(@.csid=='cs91')].ycs", "")]
        [InlineData("cqsc_bgd", "[?(@.csid=='cs91')].fxl_21_jg", "低风险")]
        [InlineData("cqzd_sqd", "[0].cqzd_zdfs", "羊膜腔穿刺")]
        [InlineData("cqzd_bgd", "rstzs", "46,XX")]
        [InlineData("cqzd_sfb", "[0].scjg", "正常核型")]
        public void TheReportsOfAScreeningFile(string type, string path, string expected)
        {
            JObject result = Post("GetReportData", "type", type, "ycfid", "ycf91");

            Assert.Equal("数据获取成功", (string)result["msg"]);
            // SelectToken reads a JSON path, so each case says where its value lies in that
            // report's data: a property, an index, or a filter on csid.
            Assert.Equal(expected, (string)result["data"].SelectToken(path));
        }

        [Fact]
        public void AReportNeedsTheFile()
        {
            Assert.Equal("没有找到门诊病历", (string)Post("GetReportData", "type", "cscz_dasy", "ycfid", "nope")["msg"]);
        }

        [Fact]
        public void ScreeningsAreCountedByRegionOrUnit()
        {
            JObject county = (JObject)Assert.Single((JArray)Post("GetScreeningStatistics", "tjlx", "4")["data"]["rows"]);
            Assert.Equal("青秀区", (string)county["dqmc"]);
            Assert.Equal(1, (int)county["cqzd_zs"]);
            Assert.Equal("1|1", county["cqzd_yc_zs"] + "|" + county["cqzd_zc_zs"]);
            // With tjlx 99 the dqmc column holds a unit name rather than a region.
            Assert.Equal("妇幼保健院", (string)((JArray)Post("GetScreeningStatistics", "tjlx", "99")["data"]["rows"])[0]["dqmc"]);
            // Operator czy51 is refused the same statistics.
            Assert.Equal("没有操作权限", (string)_site.Post("ScreeningHandler", "GetScreeningStatistics", "czyid=czy51", "tjlx=4")["msg"]);
        }

        [Fact]
        public void TheScreeningCentreDesk()
        {
            // A window of two months ending today, passed as rq1 and rq2 to the desk queries that
            // take a period. The tzxxdata call takes none.
            string period = "rq1=" + DateTime.Now.AddMonths(-2).ToString("yyyy-MM-dd") + "&rq2=" + DateTime.Now.ToString("yyyy-MM-dd");

            JObject totals = (JObject)_site.Call("ScreeningHandler", "cszxDataLoad", "czyid=czy01&type=datatatol&" + period)["data"];
            Assert.Equal("1", (string)totals["yy_sf_zs"]);
            JArray line = (JArray)_site.Call("ScreeningHandler", "cszxDataLoad", "czyid=czy01&type=linechart&" + period)["data"]["linedata"];
            // The chart points named 产诊人数 are summed, so the test does not depend on which day
            // holds the single record.
            Assert.Equal(1, line.Where(p => (string)p["name"] == "产诊人数").Sum(p => (int)p["value"]));
            Assert.Equal("tz01", (string)_site.Call("ScreeningHandler", "cszxDataLoad", "czyid=czy01&type=tzxxdata")["data"]["tipsdata"][0]["tzid"]);
            Assert.Contains("cs92", ((JArray)_site.Call("ScreeningHandler", "cszxDataLoad", "czyid=czy01&type=list&" + period)["data"]["rows"]).Select(r => (string)r["csid"]));
        }
    }
}
