/*
 * Tests the DeliveryWorkbench handler for ward ks_bq. It checks the dashboard figures over the
 * last 30 days and the desk lists filtered by type. Each call posts as operator czy02 in ks_bq
 * unless another operator is given; czy03 is used to check the refusal for missing rights.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    /// <summary>The delivery-room desk over the ward ks_bq of db/5_inpatient.sql: 刘芳 ck_zy1 (in labour), 周丽 ck_zy2 (twins, visited),
    /// 蓝静 ck_zy4 (delivered, no newborn registered, not visited), 韦红 ck_zy5 (first stage, an order to carry out).</summary>
    public class DeliveryWorkbenchTests : IClassFixture<Site>
    {
        private readonly Site _site;

        public DeliveryWorkbenchTests(Site site)
        {
            _site = site;
        }

        private JObject Call(string method, string form, string czyid = "czy02")
        {
            return _site.Post("DeliveryWorkbench", method, "czy_ksid=ks_bq&czyid=" + czyid, form);
        }

        [Fact]
        public void DashboardCountsLabourDeliveriesAndVisits()
        {
            string period = "&rq1=" + Day(-30) + "&rq2=" + Day(0);
            JToken total = Call("cfzxDataLoad", "type=datatatol" + period)["data"];
            Assert.Equal("2|1|1|1", total["lc_zs"] + "|" + total["dc_zs"] + "|" + total["dc_zs_gw"] + "|" + total["fs_zs"]);
            JToken chart = Call("cfzxDataLoad", "type=linechart" + period)["data"];
            Assert.Equal("自然分娩数:2,剖宫产数:0,其他助产数:0", string.Join(",", chart["pieone"].Select(p => p["item"] + ":" + p["count"])));
            // The twins count is summed over every line point, so the check does not depend on
            // which point holds it.
            Assert.Equal(1, chart["linedata"].Where(d => (string)d["name"] == "双胎产妇数").Sum(d => (int)d["value"]));
            Assert.Contains(Call("cfzxDataLoad", "type=tzxxdata", "czy01")["data"]["tipsdata"], t => (string)t["tzid"] == "tz01");
            Assert.Equal("ck_zy2,ck_zy4", string.Join(",", Call("cfzxDataLoad", "type=list" + period)["data"]["rows"].Select(r => (string)r["ckid"])));
        }

        [Fact]
        public void DeliveryRoomListsPickTheirPatientsByType()
        {
            // With no type, all five records are listed.
            Assert.Equal("ck_zy1,ck_zy2,ck_zy3,ck_zy4,ck_zy5", List(""));
            Assert.Equal("ck_zy4", List("type=fs"));
            Assert.Equal("ck_zy5", List("type=yz"));
            Assert.Equal("ck_zy2,ck_zy4,ck_zy5", List("type=zg"));
            Assert.Equal("ck_zy4", List("type=xse"));
            Assert.Equal("ck_zy5", List("type=dc"));
            // Type, wdbr, name and diagnosis filters together narrow the list to ck_zy2.
            Assert.Equal("ck_zy2", List("type=zg&wdbr=true&xm=周&ry_zd=双胎"));
            Refused(Call("cfGztList", "", "czy03"), "没有操作权限");
        }

        /// <summary>
        /// The row ids are sorted before joining with ',', so the comparison ignores the order the
        /// handler returns them in.
        /// </summary>
        private string List(string form)
        {
            return string.Join(",", Call("cfGztList", form)["data"]["rows"].Select(r => (string)r["ckid"]).OrderBy(k => k));
        }
    }
}
