/*
 * Checks the maternal statistics reports against fixed seed rows, calling each one for the whole
 * province over 2024 as operator czy1401. Figures runs a report twice, grouped by tjlx 3 and then
 * by tjlx 99. For each grouping it puts that grouping's city or unit name in front of every
 * expected row and compares the result with the returned rows' dqmc and the chosen columns, in
 * order. Refused and Ok are given the message a response must carry. Where a test changes seed
 * rows through Run, it restores them before the next report is read, because the fixture's data is
 * shared by the class.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    /// <summary>The statistics of 2024 over the rows of db/5_perinatal.sql, by the provincial operator czy1401: 海口 (dw1401, 秀英区
    /// 460105) and 三亚 (dw1402, 海棠区 460202). Filed: 吴芳 (10 weeks, dw1401), 郑丽 (13, dw1401, HIV positive, high risk red),
    /// 林梅 (8, dw1401), 何静 (12, dw1402). Delivered: 吴芳 at dw1401 (a boy), 何静 at dw1402 (caesarean, a girl of 4100 g, 600 ml
    /// bleeding), 林梅 at dw1402 (twins at 35 weeks: a boy of 2300 g, a stillborn girl; high risk yellow managed by dw1402).
    /// Each report is checked grouped by city (tjlx 3) and by unit (99), one unit in each city.</summary>
    public class MaternalStatsReportTests : IClassFixture<Site>
    {
        /// <summary>
        /// Region 460000 and the 2024 range, ending in '&amp;' so a caller can append its own
        /// parameters. Reports that filter on another date key (csrq, fmsj, fmrq) build their query
        /// without it.
        /// </summary>
        private const string Year = "dqid=460000&rq=2024-01-01,2024-12-31&";
        private readonly Site _site;

        public MaternalStatsReportTests(Site site)
        {
            _site = site;
        }

        /// <summary>
        /// The operator id goes first, so Year + "tjfl=ZYJD" is sent as
        /// czyid=czy1401&amp;dqid=460000&amp;rq=2024-01-01,2024-12-31&amp;tjfl=ZYJD.
        /// </summary>
        private JObject Call(string method, string query)
        {
            return _site.Call("MaternalStatsReport", method, "czyid=czy1401&" + query);
        }

        /// <summary>The rows' columns as "a b|c d", grouped by city and by unit, each row preceded by its name.</summary>
        private void Figures(string method, string query, string expected, params string[] columns)
        {
            // With one unit in each city, both groupings must give the same figures; only the row
            // names differ.
            foreach (string tjlx in new[] { "3", "99" })
            {
                JObject result = Call(method, query + "&tjlx=" + tjlx);
                Ok(result, "数据获取成功");
                // Rows are expected in this order, 海口 first, so a change in the report's sort
                // order fails the test.
                string[] names = tjlx == "3" ? new[] { "海口市", "三亚市" } : new[] { "海口市妇幼保健院", "三亚市妇幼保健院" };
                // Example: "3 2|1 1" grouped by city becomes "海口市 3 2|三亚市 1 1". A column missing
                // from a returned row reads as null and joins as an empty field.
                string[] rows = expected.Split('|');
                // The whole table is compared as one string, so a missing, extra or reordered row
                // fails just as a wrong number does.
                Assert.Equal(string.Join("|", rows.Select((r, i) => names[i] + " " + r)),
                    string.Join("|", result["data"]["rows"].Select(r => r["dqmc"] + " " + string.Join(" ", columns.Select(c => (string)r[c])))));
            }
        }

        [Fact]
        public void FilingScreeningAndBirths()
        {
            // Early filing counts filings made before 13 weeks. dw1401 has three filings, at 10,
            // 13 and 8 weeks, giving 3 and 2; dw1402 has one at 12 weeks, giving 1 and 1.
            Figures("GetMaternalManagementReport", Year + "tjfl=ZYJD", "3 2|1 1", "jdzs", "zyjdzs");
            // Deliveries follow the filing unit: two of the dw1401 filings delivered (at dw1401
            // and at dw1402), and the one dw1402 filing delivered at dw1402.
            Figures("GetMaternalManagementReport", Year + "tjfl=ZYFM", "2 2 2|1 1 0", "fmzs", "zyfmzs", "cjhgs");
            // An unknown tjfl is refused with a message rather than answered with an empty table.
            Refused(Call("GetMaternalManagementReport", Year + "tjfl=XX"), "没有对应的统计类型");
            Figures("GetScreeningReport", Year, "2 1 2 1 2 1 0 2|1 1 1 0 1 1 0 1", "sbsc_zs", "sbsc_zs_13", "sbsc_zs_29", "sbsc_hiv_yx_zs", "sbsc_hiv_zs", "sbsc_hiv_zs_13",
                "sbsc_hiv_yx_zs_13", "sbsc_hiv_zs_29");
            // dw1402's three newborns are the twins (a boy and a stillborn girl) and the caesarean
            // girl, giving 3 in all, 1 boy and 2 girls.
            Figures("GetBirthSituationReport", Year, "1 1 0 1 0|3 1 2 0 1", "hj_zs", "hj_zs_nan", "hj_zs_nv", "hj_zs_1_nan", "hj_zs_1_nv");
            // 本市(海口 4601)户籍: 林梅的双胎; 何静之女为外市
            Figures("GetBirthSituationReport", Year + "hjlxStatus=bshi", "1 0|2 1", "hj_zs", "fhj_zs");
            Figures("GetNewbornScreeningReport", "dqid=460000&csrq=2024-01-01,2024-12-31", "1 1 1 1 1|2 1 1 0 0", "hcs", "pku_scs", "ch_scs", "g6pd_scs", "tlsc_scs");
            Figures("GetCertificateIssueReport", "dqid=460000&fmsj=2024-01-01,2024-12-31", "1 1 1 1 0|2 2 1 0 1", "cfs", "hcs", "qfs", "jgn_qf", "jgn_bf");
        }

        [Fact]
        public void Deliveries()
        {
            Figures("GetDeliveryRegistrationReport", Year + "type=gzqk", "1 1 0 1 1 0 0 0 0 0|2 1 1 2 1 1 1 2 1 1",
                "cf_zs", "cf_zs_0", "cf_zs_1", "cf_hc_zs", "cf_sc_zs", "cf_pgc_zs", "cf_chcx_zs", "xse_dtz_zs", "cf_dt_zs", "xse_st_zs");
            // 林梅 not of the region (dqfl 否), filed elsewhere
            Run("update sj_ycf_jbzl set dqfl=N'否' where ycfid='ycf1404'");
            // With the twins' mother marked not of the region, dw1402's count moves from cf_zs_1
            // (1 before) to cf_zs_3.
            Figures("GetDeliveryRegistrationReport", Year + "type=gzqk", "0 0|0 1", "cf_zs_1", "cf_zs_3");
            // Restored at once, because later calls and tests read the same row.
            Run("update sj_ycf_jbzl set dqfl=N'是' where ycfid='ycf1404'");
            Figures("GetDeliveryRegistrationReport", Year + "type=pgc", "1 0 0|2 1 1", "cf_zs", "cf_pgc_zs", "cf_zz_jde_zs");
            // Asked directly rather than through Figures, since with dqfl 3 only the dw1402 row
            // comes back.
            JToken rows = Call("GetDeliveryRegistrationReport", Year + "type=gzqk&dqfl=3&tjlx=99")["data"]["rows"];
            Assert.Equal("三亚市妇幼保健院 1 2", string.Join("|", rows.Select(r => r["dqmc"] + " " + r["cf_zs"] + " " + r["xse_zc_zs"])));
            // 早孕(建档孕周)缺省为13周前建档
            Figures("GetHospitalDeliveryRatioReport", Year, "1 1 1 1|2 2 2 1", "cfs", "jd_cfs", "jd_zycfs", "cj_hgs");
            Figures("GetHighRiskGaStatistics", Year, "1 1 1 1|2 2 2 1", "cfs", "jd_cfs", "jd_zycfs", "cj_hgs");
            Figures("GetHospitalDeliveryStatus", "dqid=460000&fmrq=2024-01-01,2024-12-31", "1 1 1 0|2 2 2 1", "cfs", "zyfms", "hcs", "pgcs");
            Figures("GetInstitutionDeliveryStatus", "dqid=460000&csrq=2024-01-01,2024-12-31", "1 1 0 0 0|2 2 1 1 2", "cfs", "hcs", "stscs", "pgcs", "zces");
        }

        [Fact]
        public void ServicesAndWorkload()
        {
            // 医嘱: 吴芳10周的免费血常规与产后的B超(非免费), 何静12周的B超
            Figures("GetHealthServiceReport", Year + "bblx=tjfx", "2 1 2 3 3 1 1 1 1 1 0 1 0|1 0 0 0 0 0 1 0 0 0 1 0 0",
                "cqjc_14", "cqjc_free_14", "cqjc_20", "cqjc_24", "cqjc_36", "cqjc_40", "chfs_cs", "jc42_cs", "xcg_cs", "xcg_free_cs", "bc_cs", "bc_ch_cs", "bc_ch_free_cs");
            // Without tjlx the rows come back named by unit; they are checked on their own
            // columns.
            JToken rows = Call("GetHealthServiceReport", Year + "gwycf=1")["data"]["rows"];
            Assert.Equal("海口市妇幼保健院 7 0 0|三亚市妇幼保健院 0 0 1", string.Join("|", rows.Select(r => r["dqmc"] + " " + r["cqjc_cs"] + " " + r["yzjl_cs"] + " " + r["chfs_cs"])));
            Figures("GetCompletionStatusReport", Year, "3 2 3 12 1 1 1|1 1 1 1 2 1 0", "jdrs", "zyjdrs", "cqjcrs", "cqjccs", "fms", "chfsrs", "jc42rs");
            // 十一月: 两癌筛查本月与本年(海口三月另有一例), 叶酸服用按建档(三月、四月)只在本年
            Figures("GetMonthlyKeyCareReport", "dqid=460000&rq=2024-11-01,2024-11-30", "0 1 1 2|0 1 1 1", "ysfy_by", "ysfy_nc", "lasc_by", "lasc_nc");
        }

        /// <summary>High-risk cases of the province (dqlx gldz: the managing unit's region) and their follow-up list.</summary>
        [Fact]
        public void HighRisk()
        {
            Figures("GetHighRiskReport", "rq=2024-01-01,2024-12-31&dqlx=gldz&type=gwgl_1", "1 1 0 1 0 1 0|1 1 1 0 1 1 1",
                "gw_zs", "gw_jd_zs", "gw_bshi_zs", "gw_gl_shi_zs", "gw_gl_xiang_zs", "gw_hdys_zg_cz_zs", "gw_fm_stsc_zs");
            // the range's last day counts: 林梅's case was filed on 2024-09-20
            Figures("GetHighRiskReport", "rq=2024-01-01,2024-09-20&dqlx=gldz&type=gwgl_1", "1|1", "gw_jd_zs");
            Figures("GetHighRiskReport", "rq=2024-01-01,2024-12-31&dqlx=gldz&type=gwgl_2", "1 1 0 1 1|0 0 1 0 0", "yf_zs", "yf_tsgw_xz_zs", "gd_zs", "hd_zs", "gd_zcys_zs");
            // The follow-up list is checked field by field in this column order. Empty fields join
            // as blanks, which gives the second row its trailing spaces.
            JToken rows = Call("GetHighRiskReport", "rq=2024-01-01,2024-12-31&dqlx=gldz&type=gwga")["data"]["rows"];
            Assert.Equal("1 ycf1404 5 1 1 √ √ √|2 ycf1402 2 0 0   ", string.Join("|", rows.Select(r => string.Join(" ",
                new[] { "xh", "ycfid", "cjcs", "cjcs_13", "fscs", "xtgl", "csjj_hc", "csjj_st" }.Select(c => (string)r[c])))));

            // hkdz is asked with no date range.
            rows = Call("GetFollowUpTrackingReport", "dqlx=hkdz")["data"]["rows"];
            Assert.Equal("ycf1402 机构管理;县管; 24年10月02日孕22周海口市妇幼保健院门诊 |ycf1404 机构管理;  √|ycf1405   ",
                string.Join("|", rows.Select(r => r["ycfid"] + " " + r["glzt"] + " " + r["gwsf"] + " " + r["csjj_stsc"])));
        }

        [Fact]
        public void ReportingSummaryOfACityOrAUnitAndTheDbfExport()
        {
            // A summary by city takes a city's dqid (4601 here); only the first row is read.
            JToken row = Call("GetReportingSummary", "dqid=4601&rq=2024-01-01,2024-12-31&tjlx=3")["data"]["rows"][0];
            Assert.Equal("3 2 1 1 1 0", string.Join(" ", new[] { "jdrs", "zyjdrs", "cfs", "hcs", "gwrs", "swrs" }.Select(c => (string)row[c])));
            row = Call("GetReportingSummary", Year + "tjlx=99&dwid=dw1402")["data"]["rows"][0];
            Assert.Equal("1 1 2 2 1", string.Join(" ", new[] { "jdrs", "zyjdrs", "cfs", "hcs", "gwrs" }.Select(c => (string)row[c])));
            // Each grouping needs its own selector: a unit id for tjlx 99, a city-level dqid for
            // tjlx 3; the province id alone is refused.
            Refused(Call("GetReportingSummary", Year + "tjlx=99"), "按单位统计需要选择单位才能统计");
            Refused(Call("GetReportingSummary", Year + "tjlx=3"), "按市统计需要选择指定的市");

            // Called on the site directly as czy1402 rather than through Call, so the export runs
            // for that operator's unit and the file path carries dw1402.
            JObject result = _site.Call("MaternalStatsReport", "fmdjDbfExport", "czyid=czy1402&JG_TBR=lin&fmrq=2024-01-01,2024-12-31");
            Ok(result, "数据获取成功");
            Assert.EndsWith("/DBF/dw1402/N052_三亚市妇幼保健院.dbf", (string)result["data"]["url"]);
            // Through Call, as czy1401, over 2023, where the seed rows hold no delivery.
            Refused(Call("fmdjDbfExport", "fmrq=2023-01-01,2023-12-31"), "没有找到分娩数据");
        }
    }
}
