/*
 * Drives the HighRiskLedgerHandler endpoints through the shared Site fixture: batch management of
 * ledgers, transfers out and in, the transfer-request lists with their answers, and supervision
 * reminders with their feedback. Every request goes through Call, which puts the operator id in
 * front of the query. Each effect is then checked by reading the touched tables back as
 * pipe-joined column values, or by reading fields of the JSON reply.
 */
using System;
using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    /// <summary>The high-risk management ledger on the rows of db/5_gwycf.sql: each test works on its own ledger.</summary>
    public class HighRiskLedgerHandlerTests : IClassFixture<Site>
    {
        /// <summary>
        /// xUnit makes one Site for the whole class and hands it to each test instance through the
        /// constructor, so every test here shares that Site.
        /// </summary>
        private readonly Site _site;

        public HighRiskLedgerHandlerTests(Site site)
        {
            _site = site;
        }

        /// <summary>
        /// Builds "czyid=&lt;operator&gt;&amp;&lt;query&gt;", so Call("BatchManageLedgers",
        /// "status=gl&amp;gwycfid=gw02&amp;tzid=") sends
        /// "czyid=czy01&amp;status=gl&amp;gwycfid=gw02&amp;tzid=". czy01 is the default; passing
        /// czy03 runs the request as an operator of another unit.
        /// </summary>
        private JObject Call(string method, string query, string czyid = "czy01")
        {
            return _site.Call("HighRiskLedgerHandler", method, "czyid=" + czyid + "&" + query);
        }

        [Fact]
        public void BatchManagement()
        {
            // With status=gl, a high-risk case id and an empty tzid, every ledger of gw02 is
            // managed: both the gl_shi and gl_xian flags are set, with dw03 and dw02 as their
            // confirming units.
            Ok(Call("BatchManageLedgers", "status=gl&gwycfid=gw02&tzid="), "批量管理成功");
            Assert.Equal("True|dw03|True|dw02", Sql("select gl_shi, gl_shi_qr_dwid, gl_xian, gl_xian_qr_dwid from sj_ycf_gwycf_gltz where gwycfid='gw02'"));

            // bzsm is escaped because it holds non-ASCII text, and it must come back unchanged as
            // gl_zz_yy.
            Ok(Call("BatchManageLedgers", "status=zz&gwycfid=&tzid=tz07&bzsm=" + Uri.EscapeDataString("孕妇迁出")), "批量终止成功");
            Assert.Equal("True|孕妇迁出", Sql("select gl_zz, gl_zz_yy from sj_ycf_gwycf_gltz where tzid='tz07'"));

            Ok(Call("BatchManageLedgers", "status=ja&gwycfid=&tzid=tz08&bzsm=" + Uri.EscapeDataString("产后结案")), "批量结案成功");
            // The join checks both rows, because status=ja sets gl_zz on the ledger and also
            // closes the high-risk case itself with the given text.
            Assert.Equal("True|True|产后结案", Sql("select gltz.gl_zz, gwycf.gwja, gwycf.gwjasm from sj_ycf_gwycf_gltz gltz join sj_ycf_gwycf gwycf on gwycf.gwycfid=gltz.gwycfid where tzid='tz08'"));

            Ok(Call("BatchManageLedgers", "status=dd&gwycfid=&tzid=tz06&bzsm=" + Uri.EscapeDataString("请按期随访")), "批量督导成功");
            // status=dd records a reminder from ry01 to ry03 that has no feedback yet (fk=0), and
            // the next check expects a notice addressed to ry03.
            Assert.Equal("ry03|青秀区妇幼保健院", Sql("select js_ryid, js_dwmc from sj_fybj_ddjl where dybid='tz06' and dd_ryid='ry01' and fk=0"));
            Assert.Equal("ry03", Sql("select yd.ryid from sj_fybj_tzxx tz join sj_fybj_tzxx_yd yd on yd.tzid=tz.tzid where tz.dybid='tz06'"));

            // A status outside gl, zz, ja and dd must be refused.
            Refused(Call("BatchManageLedgers", "status=xx&gwycfid=&tzid=tz06"), "");
        }

        [Fact]
        public void TransfersOutAndIn()
        {
            Ok(Call("BatchTransferLedgers", "status=zc&tzid=tz04&sq_fc_dwid=dw02&sm=x"), "批量转出成功");
            // When no receiving unit is given, the transfer out clears the ledger's gl_xian flags
            // at once, and its request is stored as already accepted.
            Assert.Equal("False|False|", Sql("select gl_xian, gl_xian_qr, gl_xian_qr_dwid from sj_ycf_gwycf_gltz where tzid='tz04'"));
            Assert.Equal("sqzc|True|转出不再管理", Sql("select sqlx, sq_js, sq_js_sm from sj_ycf_gwycf_gltz_zd where tzid='tz04'"));

            Ok(Call("BatchTransferLedgers", "status=zc&tzid=tz06&sq_fc_dwid=dw03&sq_js_dwid=dw02"), "批量转出成功");
            // The same transfer is sent twice. The check that follows expects one pending request
            // to dw02, so the resend must not add a second one.
            Ok(Call("BatchTransferLedgers", "status=zc&tzid=tz06&sq_fc_dwid=dw03&sq_js_dwid=dw02"), "批量转出成功");
            Assert.Equal("False|dw02", Rows("select sq_js, sq_js_dwid from sj_ycf_gwycf_gltz_zd where tzid='tz06'"));

            Ok(Call("BatchTransferLedgers", "status=zr&tzid=tz05&sq_fc_dwid=dw01", "czy03"), "批量转入完成");
            // The ledger was not held by anyone, so the transfer in is confirmed at once, for
            // czy03's unit dw02.
            Assert.Equal("True|dw02|王医生", Sql("select gl_xian_qr, gl_xian_qr_dwid, gl_xian_qr_qrr from sj_ycf_gwycf_gltz where tzid='tz05'"));

            // held by another unit: one request however often sent, which the holder accepts with the requester as confirmer
            Run("update sj_ycf_gwycf_gltz set gl_xian_qr_dwid='dw01' where tzid='tz05'");
            Ok(Call("BatchTransferLedgers", "status=zr&tzid=tz05&sq_fc_dwid=dw01", "czy03"), "批量转入完成");
            Ok(Call("BatchTransferLedgers", "status=zr&tzid=tz05&sq_fc_dwid=dw01", "czy03"), "批量转入完成");
            // The request's sjid is read back and answered as the default operator. This only
            // gives a usable id if the two sends left a single request row.
            Ok(Call("gwtzZdStatus", "lx=ok&sjid=" + Rows("select sjid from sj_ycf_gwycf_gltz_zd where tzid='tz05'")), "数据处理成功");
            // After acceptance, the ledger belongs to the requesting unit, with the requester ry03
            // as confirmer.
            Assert.Equal("dw02|ry03", Sql("select gl_xian_qr_dwid, gl_xian_qr_qrrid from sj_ycf_gwycf_gltz where tzid='tz05'"));
        }

        [Fact]
        public void TransferRequestsAreListedAndAnswered()
        {
            JObject lists = (JObject)Call("gwtzZdSearch", "")["data"];
            Assert.Equal("zd01|zd02", (string)lists["zrlist"][0]["sjid"] + "|" + lists["zclist"][0]["sjid"]);

            // lx=yd on a request sent by another unit is refused. lx=ok on the same request
            // succeeds, and a second ok only gets a message, so the answer is not applied twice.
            JObject notOurs = Call("gwtzZdStatus", "sjid=zd01&lx=yd");
            Assert.Equal("非本机构发出申请不能处理", (string)notOurs["msg"]);
            Ok(Call("gwtzZdStatus", "sjid=zd01&lx=ok"), "数据处理成功");
            Assert.Equal("True|dw02|王医生", Sql("select gl_xian_qr, gl_xian_qr_dwid, gl_xian_qr_qrr from sj_ycf_gwycf_gltz where tzid='tz03'"));
            Assert.Equal("申请已受理", (string)Call("gwtzZdStatus", "sjid=zd01&lx=ok")["msg"]);
            Ok(Call("gwtzZdStatus", "sjid=zd02&lx=yd"), "数据处理成功");
            Assert.Equal("True", Sql("select yd from sj_ycf_gwycf_gltz_zd where sjid='zd02'"));
        }

        [Fact]
        public void SupervisionRemindersAndTheirFeedback()
        {
            // The search returns two lists, reminders received and feedback awaited; only their
            // first entries are checked.
            JObject lists = (JObject)Call("gwtzDdSearch", "")["data"];
            Assert.Equal("赵主任|dd01", (string)lists["ddjslist"][0]["dd_xm"] + "|" + lists["ddfklist"][0]["ddid"]);
            Assert.Contains((JArray)Call("gwtzDdList", "tzid=tz06")["data"], r => (string)r["ddid"] == "dd02");

            // Only the operator who sent a reminder may register its feedback, so czy03 is refused
            // before czy01 succeeds and sets fk_qr.
            Assert.Equal("非本人发出督导不能查询登记", (string)Call("ddjlStatus", "ddid=dd01", "czy03")["msg"]);
            Ok(Call("ddjlStatus", "ddid=dd01"), "查询登记完成");
            Assert.Equal("True", Sql("select fk_qr from sj_fybj_ddjl where ddid='dd01'"));
        }
    }
}
