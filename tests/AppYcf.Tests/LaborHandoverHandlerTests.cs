/*
 * Tests the labor handover flow. LaborStageHandler creates a ward-to-delivery-room handover, and
 * LaborHandoverHandler searches, confirms, prints and deletes handovers. Call acts as the ward
 * operator czy02 in ks_bq unless another query is passed; czy01 with ks_cf acts as the receiving
 * delivery room. Ids reduces a search result to a sorted, comma-joined list of jjid values, so the
 * asserts do not depend on row order.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    /// <summary>Handovers of db/5_inpatient.sql: 周丽's jj_zy2 (delivery room ks_cf to the ward ks_bq, waiting) and jj_zy3 (ward to
    /// delivery room, received); new ones of 刘芳 (ck_zy1) made by the ward's 李护士 (czy02).</summary>
    public class LaborHandoverHandlerTests : IClassFixture<Site>
    {
        private readonly Site _site;

        public LaborHandoverHandlerTests(Site site)
        {
            _site = site;
        }

        /// <summary>
        /// The default query makes every call come from the ward operator and the ward department.
        /// </summary>
        private JObject Call(string method, string form, string query = "czyid=czy02&czy_ksid=ks_bq")
        {
            return _site.Post("LaborHandoverHandler", method, query, form);
        }

        private string Handover()
        {
            // The handover is dated five minutes ago and addressed to ks_cf, so it shows up in
            // ks_cf's waiting list (type=jjsw).
            JObject saved = _site.Post("LaborStageHandler", "jjjlSaveCallBack", "czyid=czy02&czy_ksid=ks_bq",
                "ckid=ck_zy1&zzmc=病房转待产室&tbhsid=ry02&jsksid=ks_cf&xdyp=无&tbsj=" + DateTime.Now.AddMinutes(-5).ToString("yyyy-MM-dd HH:mm:ss"));
            return (string)saved["data"]["jjid"];
        }

        private static string Ids(JObject result)
        {
            // Sorting makes the expected strings stable, e.g. the fixture's jj_zy2 followed by the
            // new id.
            return string.Join(",", result["data"]["rows"].Select(r => (string)r["jjid"]).OrderBy(k => k));
        }

        [Fact]
        public void ReceivingDepartmentSeesTheWaitingHandoverAndConfirmsIt()
        {
            string jjid = Handover();
            // The receiving department's waiting list holds the fixture handover plus the one just
            // made.
            Assert.Equal("jj_zy2," + jjid, Ids(Call("jjjlSearch", "type=jjsw", "czyid=czy01&czy_ksid=ks_cf")));
            // The new waiting handover carries the yellow top color.
            Assert.Equal("yellow", (string)Call("jjjlSearch", "type=jjsw", "czyid=czy01&czy_ksid=ks_cf")["data"]["rows"].First(r => (string)r["jjid"] == jjid)["gwtopcolor"]);
            // czy02 with no department in the query is refused as not belonging to the receiving
            // department.
            Refused(Call("jjjlStatus", "jjid=" + jjid, "czyid=czy02"), "非本科室交接单不能交接");
            Refused(Call("jjjlStatus", "jjid=nope"), "没有找到需要接收的交接记录");

            Ok(Call("jjjlStatus", "jjid=" + jjid, "czyid=czy01&czy_ksid=ks_cf"), "交接确认完成");
            // Confirming sets jsqz to true and stores the receiving operator's name and staff id.
            Assert.Equal("True|张医生|ry01", Sql("select jsqz, jsr, jsrid from sj_ycf_ck_ccjl_jjjl where jjid='" + jjid + "'"));
            Refused(Call("jjjlStatus", "jjid=" + jjid, "czyid=czy01&czy_ksid=ks_cf"), "已确认交接单不能重复交接");
            // Once confirmed, the new handover drops out of the waiting list, leaving only the
            // fixture one.
            Assert.Equal("jj_zy2", Ids(Call("jjjlSearch", "type=jjsw", "czyid=czy01&czy_ksid=ks_cf")));
            // Day(0) twice gives a one-day range of today, combined with status, both departments,
            // name and zyh filters.
            Assert.Contains(jjid, Ids(Call("jjjlSearch", "jjjlStatus=JS&sq_ksid=ks_bq&js_ksid=ks_cf&xm=刘芳&zyh=204000000011&tbsj=" + Day(0) + "," + Day(0))));
        }

        /// <summary>To the delivery room: the first stage (contractions, fetal hearts); to the ward: the delivery, the bleeding of the fourth stage, the newborns.</summary>
        [Fact]
        public void PrintViewShowsWhatTheReceivingSideNeeds()
        {
            JToken ward = Call("jjjlPrintView", "jjid=jj_zy3")["data"];
            Assert.Equal("周丽|病房转待产室|规律|140/145|是|张医生", ward["xm"] + "|" + ward["dybsm"] + "|" + ward["gsjxsj"] + "|" + ward["tx"] + "|" + ward["xdbl"] + "|" + ward["jsr"]);
            JToken room = Call("jjjlPrintView", "jjid=jj_zy2")["data"];
            // The last value counts the newborn entries; two are expected.
            Assert.Equal("阴道自然分娩|双胎|I度裂伤|良好|200|2", room["fmfs"] + "|" + room["ts"] + "|" + room["hylscd"] + "|" + room["zgssqk"] + "|" + room["chcx"] + "|" + room["xsedata"].Count());
            Refused(Call("jjjlPrintView", "jjid=nope"), "没有找到对应的交接申请");
        }

        [Fact]
        public void OnlyTheReporterDeletesAHandoverNotYetReceived()
        {
            string jjid = Handover();
            // jj_zy3 is already received, so it cannot be deleted.
            Refused(Call("jjjlDelete", "jjid=jj_zy3&ckid=ck_zy2"), "已经交接确认不能删除");
            // czy01 did not report this handover and is refused.
            Refused(Call("jjjlDelete", "jjid=" + jjid + "&ckid=ck_zy1", "czyid=czy01"), "非填报人不能删除");
            Refused(Call("jjjlDelete", "jjid=nope&ckid=ck_zy1"), "没有找到需要删除的交接记录");

            Ok(Call("jjjlDelete", "jjid=" + jjid + "&ckid=ck_zy1"), "数据删除成功");
            // A search with an empty form and the default query no longer lists the deleted
            // handover.
            Assert.DoesNotContain(jjid, Ids(Call("jjjlSearch", "")));
        }
    }
}
