/*
 * Exercises LabResultHandler: listing an order's lab items, deleting an item, writing lab results
 * back into screening rows, and loading results into the case file. The first three tests go
 * through the Site fixture. The last inserts its own result rows in one transaction and calls the
 * static hyjgLoad directly. The writeback counts are read with SqlSoon, which is given the value
 * it waits for, and both writing tests end with Settle.
 */
using System.Collections;
using System.Linq;
using DataAccess;
using JDBGeneral;
using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    /// <summary>Lab results of 王丽 (db/5_orders.sql): prenatal screening yzyz06 (items yzmx61..63) and OGTT yzyz03 (done) on visit yzjz01.</summary>
    public class LabResultHandlerTests : IClassFixture<Site>
    {
        private readonly Site _site;

        public LabResultHandlerTests(Site site)
        {
            _site = site;
        }

        [Fact]
        public void ItemListGivesTheOrdersResults()
        {
            // The reply's data.rows carry each item's name xmmc, its result jg and its order
            // yzsjid.
            JObject result = _site.Call("LabResultHandler", "hymxList", "czyid=czy01&yzid=yz004&jzid=yzjz01");

            // Items must come in this order, and each is compared as "name|result".
            Assert.Equal(new[] { "空腹血糖|4.6", "餐后1小时|10.6", "餐后2小时|7.9" }, result["data"]["rows"].Select(r => r["xmmc"] + "|" + r["jg"]));
            Assert.Equal("yzyz03", (string)result["data"]["rows"][0]["yzsjid"]);
        }

        [Fact]
        public void ItemDeleteRemovesAnItemOfAnOpenOrderOnly()
        {
            // yzmx12 is not an item of order yzyz06, so the delete is refused, and the next check
            // confirms that the row is still there.
            Assert.Equal("没有找到对应的医嘱指标", (string)_site.Call("LabResultHandler", "hymxDeleteCallBack", "czyid=czy01&jzid=yzjz01&yzsjid=yzyz06&sjid=yzmx12")["msg"]);
            Assert.Equal("1", Sql("select count(*) from sj_fybj_yzjl_hyjc_mx where sjid='yzmx12'"));
            JObject result = _site.Call("LabResultHandler", "hymxDeleteCallBack", "czyid=czy01&jzid=yzjz01&yzsjid=yzyz06&sjid=yzmx63");

            Assert.Equal("医嘱指标删除完成", (string)result["msg"]);
            Assert.Equal("0", Sql("select count(*) from sj_fybj_yzjl_hyjc_mx where sjid='yzmx63'"));
            // The delete is logged in the rz_ copy of the table with rz_czfs "delete".
            Assert.Equal("delete", Sql("select rz_czfs from rz_sj_fybj_yzjl_hyjc_mx where sjid='yzmx63'"));
            // yzyz03 is finished, so its items cannot be deleted.
            Assert.Equal("已完成的医嘱不能删除", (string)_site.Call("LabResultHandler", "hymxDeleteCallBack", "czyid=czy01&jzid=yzjz01&yzsjid=yzyz03&sjid=yzmx33")["msg"]);
        }

        [Fact]
        public void WriteBackMakesOneScreeningRowFromTheRatiosAndEditsItLater()
        {
            // jzjlList carries percent-encoded JSON, as the form would send it.
            const string query = "dwid=dw01&yhid=yh01&dwmc=x&jzjlList=%5B%7B%22daid%22%3A%22yzycf01%22%7D%5D";
            const string logs = "select count(*) from rz_sj_ycf_cscz where ycfid='yzycf01'";
            // Log rows are counted first so the checks do not depend on earlier runs. If before is
            // 3, then once is "4" and twice is "5".
            int before = int.Parse(Sql(logs));
            string once = (before + 1).ToString(), twice = (before + 2).ToString();

            _site.Call("LabResultHandler", "yzjlWriteBack", query);
            Assert.Equal(once, SqlSoon(logs, once));
            string rows = Sql("select count(*) from sj_ycf_cscz where ycfid='yzycf01'");
            _site.Call("LabResultHandler", "yzjlWriteBack", query);
            Assert.Equal(twice, SqlSoon(logs, twice));

            // The second writeback must not add a screening row; it edits the existing one, as the
            // newest log entry's "edit" shows.
            Assert.Equal(rows, Sql("select count(*) from sj_ycf_cscz where ycfid='yzycf01'"));
            Assert.Equal("edit", Sql("select rz_czfs from rz_sj_ycf_cscz order by rz_czsj desc limit 1"));
            Settle();
        }

        [Fact]
        public void ResultsSetTheScreeningFieldsAndTheRiskOfTheNewestRatios()
        {
            // visit yzjz03's results: HIV positive twice over, TP negative, AFP with a high trisomy-21 and a low NTD risk
            ArrayList sql = new ArrayList { new SqlItem("insert into sj_fybj_yzjl_hyjc (yhid, hyid, jzid, yzid, dwid, zxsj, last_modified, zt) values ('yh01', 'hy9', 'yzjz03', 'yz001', 'dw01', '2025-12-14 09:00', '2025-12-14 11:00', 0)") };
            // Each string supplies the sjid, ywsx and jg values of one result row of the hy9
            // record.
            foreach (string item in new[] { "'a','HIV','阳性(+)'", "'b','HIV','阳性(+)'", "'c','TPPA','阴性'", "'d','AFP','2.8'", "'e','21三体风险','1:200'", "'f','NTD风险','1.2'" })
            {
                sql.Add(new SqlItem("insert into sj_fybj_yzjl_hyjc_mx (yhid, hyid, jzid, yzid, dwid, zt, xmmc, sjid, ywsx, jg) values ('yh01', 'hy9', 'yzjz03', 'yz001', 'dw01', 0, 'x', " + item + ")"));
            }
            DbHelper.ExecuteSqlTran(sql);

            // The case is loaded from the repository, the operator from czy01, and null is passed
            // as the last argument.
            LabResultHandler.hyjgLoad(CaseFileRepository.GetModel("yh01", "yzycf01"), bLoginCzy.LoadCzy("czy01", null), null);

            Assert.Equal("1|阳性(+)|1|阴性|2025-12-14 08:30:00.000|28", Sql("select sbsc || '|' || sbsc_hiv_jg || '|' || sbsc_hiv_yxqz || '|' || sbsc_tp_jg || '|' || sbsc_scrq || '|' || sbsc_yz from sj_ycf_jbzl where ycfid='yzycf01'"));
            // The expected values follow the newest ratios: 1:200 gives a high trisomy-21 risk,
            // 1.2 gives a low NTD risk, the overall result is high, and the item named is AFP.
            Assert.Equal("高风险|低风险|高风险|AFP", Sql("select fxl_21_jg || '|' || fxl_ntd_jg || '|' || scjg || '|' || scxm from sj_ycf_cscz where jzid='yzjz03'"));
            Settle();
        }
    }
}
