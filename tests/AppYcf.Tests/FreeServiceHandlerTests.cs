/*
 * Tests the free-service handler and the record logic beneath it against rows of sj_fybj_gmsfw.
 * The tests cover which items a visit may take at a given week and which it has already used, the
 * ledgers and reports built from those rows, and freezing rows so they can no longer be deleted.
 * The last test writes its rows with DataAccess.FreeServiceRecordLogic and commits them before it
 * calls the handler.
 */
using System;
using System.Collections;
using System.Linq;
using JDBGeneral;
using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    public class FreeServiceHandlerTests : IClassFixture<Site>
    {
        /// <summary>
        /// The name is already percent-encoded because this string is sent as a raw query.
        /// </summary>
        private const string Wang = "czyid=czy52&xm=%E7%8E%8B%E8%8A%B3";
        private readonly Site _site;

        public FreeServiceHandlerTests(Site site)
        {
            _site = site;
        }

        /// <summary>
        /// Asserts code 200 before returning data, so a refused call fails here instead of at a
        /// later index into missing data.
        /// </summary>
        private JToken Data(string method, string query)
        {
            JObject result = _site.Call("FreeServiceHandler", method, query);
            Assert.Equal("200", (string)result["code"]);
            return result["data"];
        }

        [Fact]
        public void AVisitSeesTheItemsOfItsWeekAndWhatWasEnjoyed()
        {
            // 20%2B3 sends 20+3, because a bare + in a query reads as a space. Given this
            // checkup's dyb and dybid, exactly one item is offered: temp_fw52.
            JObject free = (JObject)Assert.Single(Data("jzjlFreeService", "czyid=czy01&daid=ycf51&value=20%2B3&dw=%E5%91%A8&dwid=dw01&dyb=sj_ycf_cqjc&dybid=cq51"));
            Assert.Equal("temp_fw52", (string)free["sjid"]);
            Assert.Equal("可免费享受该服务", (string)free["tips"]);

            // At week 12 with no checkup given, two items come back in the order gm51, gm52, and
            // both are marked as used and disabled.
            JArray enjoyed = (JArray)Data("jzjlFreeService", "czyid=czy01&daid=ycf51&value=12&dw=%E5%91%A8&dwid=dw01");
            Assert.Equal(new[] { "gm51", "gm52" }, enjoyed.Select(i => (string)i["sjid"]).ToArray());
            Assert.StartsWith("该免费服务已经于", (string)enjoyed[0]["tips"]);
            Assert.True((bool)enjoyed[0]["disabled"]);
        }

        [Fact]
        public void LedgersMarkTheServicesEnjoyed()
        {
            JObject ledger = (JObject)Data("GetServiceLedger", Wang);
            // The header must hold exactly twelve entries: ten skipped columns, then the two group
            // titles.
            Assert.Equal(new[] { "孕期服务", "产后服务" }, ledger["header"].Skip(10).Select(h => (string)h["title"]).ToArray());
            // Row 1 is the visit at 孕12周 with its marks; row 0 shows the same columns empty.
            JObject row = (JObject)ledger["result"][1];
            Assert.Equal("孕12周", (string)row["fwsd"]);
            Assert.Equal("", (string)ledger["result"][0]["fnbj_jc_zyjc"]);
            Assert.Equal("√", (string)row["fnbj_jc_zyjc"]);
            Assert.Equal("2", (string)row["fnbj_ys"]);
            Assert.Equal("", (string)row["fnbj_jc_yzq"]);

            JObject county = (JObject)Data("SearchServiceLedger", Wang);
            Assert.EndsWith("青秀区“县级”孕产妇健康管理购买式服务台账", (string)county["title"]);
            Assert.Equal("√", (string)county["result"][1]["fw53"]);
            Assert.Equal("", (string)county["result"][0]["fw53"]);

            JObject day42 = (JObject)Data("GetPostpartum42DayReport", Wang);
            Assert.Equal("产后38天", (string)Assert.Single(day42["result"])["fwsd"]);

            // a region outside the operator's county narrows to nothing rather than replacing it
            Run("insert into sj_fybj_gmsfw (yhid, sjid, daid, dqid, nf, dm, fwdm, dyb, dybid, fwjgid, fwjgmc, fwsd, fwrq, fw_cs, tj)"
                + " values ('yh01', 'gm59', 'ycf51', '450102', year(getdate()), 'fw54', 'fnbj_jc42_dj', 'sj_ycf_chfs_cffs', 'fs59', 'dw02', N'兴宁区', N'产后40天', getdate(), 1, 0)");
            Assert.Empty(Data("GetPostpartum42DayReport", Wang + "&dqid=450102")["result"]);
        }

        [Fact]
        public void TheMonthlyReportCountsPeopleAndFolicAcid()
        {
            JObject unit = (JObject)Assert.Single(Data("GetServiceMonthlyReport", Wang));
            JObject first = (JObject)unit["list"][0];

            Assert.Equal("早孕建册", (string)first["fwmc"]);
            Assert.Equal(1, (int)first["fwrs"]);
            Assert.Equal(2, (int)first["jcdsl"]);
            Assert.Equal(50m, (decimal)first["zje"]);
            // The unit's zje must equal the sum of the zje values in its list.
            Assert.Equal(unit["list"].Sum(l => (decimal)l["zje"]), (decimal)unit["zje"]);
        }

        [Fact]
        public void FrozenServicesCannotBeDeleted()
        {
            var czy = DataAccess.bLoginCzy.LoadCzy("czy01", null);
            // The item reuses temp_fw52, the sjid offered at 20+3, for region 450103 in the
            // current year.
            string item = "[{\"dqid\":\"450103\",\"nf\":" + DateTime.Now.Year + ",\"dm\":\"fw52\",\"fwdm\":\"fnbj_jc_yzq\",\"sjid\":\"temp_fw52\"}]";
            // ExecuteSqlTran then runs everything both saves added to sql in one transaction.
            ArrayList sql = new ArrayList();
            DataAccess.FreeServiceRecordLogic.GmsfwSave(czy, "ycf52", "sj_ycf_cqjc", "cq52", DateTime.Now, "dw01", "ry01", "孕20周", 20, item, sql);
            DataAccess.FreeServiceRecordLogic.GmsfwSave(czy, "ycf52", "sj_ycf_cqjc", "cq53", DateTime.Now, "dw01", "ry01", "孕21周", 21, item, sql);
            DbHelper.ExecuteSqlTran(sql);
            // The cq52 row is matched on fwr as well, so the save must record the name of doctor
            // ry01.
            string first = Sql("select sjid from sj_fybj_gmsfw where dybid='cq52' and fwr='张医生'");
            string second = Sql("select sjid from sj_fybj_gmsfw where dybid='cq53'");

            // The first row is not frozen yet, so it can be deleted and is gone afterwards.
            Assert.Equal("已享受服务删除完成", (string)_site.Call("FreeServiceHandler", "GmsfwDelete", "czyid=czy01&sjid=" + first)["msg"]);
            Assert.Equal("", Sql("select sjid from sj_fybj_gmsfw where sjid='" + first + "'"));
            Assert.Equal("操作级别不够", (string)_site.Call("FreeServiceHandler", "FreezeServiceRecords", "czyid=czy51")["msg"]);
            // czy52 freezes the rows matched by its xm filter. The second row then has tj = 1 with
            // tjr set, and deleting it is refused.
            Assert.Equal("数据处理完成", (string)_site.Call("FreeServiceHandler", "FreezeServiceRecords", "czyid=czy52&xm=%E5%88%98%E4%B8%BD")["msg"]);
            Assert.Equal("陈医生", Sql("select tjr from sj_fybj_gmsfw where sjid='" + second + "' and tj=1"));
            Assert.Equal("已审核统计的免费服务不能删除", (string)_site.Call("FreeServiceHandler", "GmsfwDelete", "czyid=czy01&sjid=" + second)["msg"]);
        }
    }
}
