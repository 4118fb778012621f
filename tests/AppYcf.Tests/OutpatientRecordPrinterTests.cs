/*
 * Tests OutpatientRecordPrinter's two print loaders for record yzycf01. The type query value lists
 * the parts to load, and each part lands in the data under its own key, with signatures under
 * signObj. mzblLoadPri serves the outpatient unit, so it returns data for czy71 but nothing for
 * czy01.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AppYcf.Tests
{
    /// <summary>王丽's record yzycf01 (db/5_orders.sql): three prenatal checks, a high-risk case, an earlier delivery (yzck00); czy71 works at unit dw5101.</summary>
    public class OutpatientRecordPrinterTests : IClassFixture<Site>
    {
        private readonly Site _site;

        public OutpatientRecordPrinterTests(Site site)
        {
            _site = site;
        }

        private JObject Print(string method, string czyid, string query)
        {
            // Every call targets yzycf01; the extra query adds the part list and any ids.
            return _site.Call("OutpatientRecordPrinter", method, "czyid=" + czyid + "&ycfid=yzycf01&" + query);
        }

        [Fact]
        public void PrintGivesEachPartTheTypeNames()
        {
            // The part list is comma-separated; top-level fields such as xm and the OGTT results
            // come back alongside the parts.
            JObject data = (JObject)Print("mzblLoadPrint", "czy01", "type=mzbl_jbzl,mzbl_fzjl,mzbl_fxpg,mzbl_fxgz")["data"];

            Assert.Equal("王丽|4.6|10.6|7.9", string.Join("|", new[] { "xm", "ogtt_jg", "ogtt1_jg", "ogtt2_jg" }.Select(k => (string)data[k])));
            Assert.Equal("李强", (string)data["mzbl_jbzl"]["ar_xm"]);
            JToken ycs = data["mzbl_jbzl"]["ycs"].Single();
            // Each newborn value ends in a comma, so the single earlier delivery with one child
            // gives one value followed by a comma.
            Assert.Equal("YCF2022001|王丽之子,|3300,|√,", ycs["ycfbh"] + "|" + ycs["xse_xm"] + "|" + ycs["xse_tz"] + "|" + ycs["xse_csjj"]);
            Assert.Equal(3, data["mzbl_fzjl"].Count());
            // The first risk evaluation is labelled as the first, the next as the second. Each
            // carries a date, a week value and a color.
            Assert.Equal(new[] { "初次|2025-10-19|20|yellow", "第2次|2025-12-12|27+5|orange" }, data["mzbl_fxpg"].Select(f => f["xh"] + "|" + f["fxrq"] + "|" + f["fxyz"] + "|" + f["color"]));
            Assert.Equal("中度贫血(血红蛋白70-99g/L)", (string)data["mzbl_fxgz"]);
            Assert.EndsWith("yzqm01.png", (string)data["signObj"]["mzbl_jbzl"]["sign"]);
            // A part without a signature gives an empty string rather than a missing key.
            Assert.Equal("", (string)data["signObj"]["mzbl_fzjl"]["sign"]);
        }

        [Fact]
        public void OutpatientUnitPrintsVisitDeliveryAndHealthRecordParts()
        {
            // This variant also loads the visit and delivery parts named by jzid and ckid.
            JObject data = (JObject)Print("mzblLoadPri", "czy71", "type=mzbl_dasy,mzys_fzjl,ckbl_fmdj,jkda_ycf_fzjl&jzid=yzjz01&ckid=yzck00")["data"];

            Assert.Equal("青秀区|K0001|sj_ycf_jbzl", data["xian"] + "|" + data["kh"] + "|" + data["mzys_fzjl"]["dyb"]);
            JObject fmdj = (JObject)data["fmdj"];
            // Durations are shown as hours and minutes, and the total adds up the stages: 7:30 +
            // 0:50 + 0:10 + 2:00 = 10:30.
            Assert.Equal("7时30分|0时50分|0时10分|2时|10时30分", string.Join("|", new[] { "cc1", "cc2", "cc3", "cc4", "zcc" }.Select(k => (string)fmdj[k])));
            Assert.Equal(new[] { 9, 10 }, data["xsedj"][0]["aspflist"].Select(a => (int)a["zf"]));
            Assert.Equal("JK45010300001|14|20|头位|148", string.Join("|", new[] { "jkdabh", "yz2", "yz3", "tfw3", "txl3" }.Select(k => (string)data[k])));
            // No fourth value exists, so the key is absent.
            Assert.Null(data["yz4"]);
        }

        [Fact]
        public void PrintWithoutPartsOrOutsideTheOutpatientUnitGivesNothing()
        {
            // An empty part list is refused before anything loads.
            Assert.Equal("病历打印分类不明确", (string)Print("mzblLoadPrint", "czy01", "type=")["msg"]);
            // czy01 is outside the outpatient unit, so mzblLoadPri finds nothing.
            Assert.Equal("没有找到相关数据", (string)Print("mzblLoadPri", "czy01", "type=mzbl_dasy")["msg"]);
        }
    }
}
