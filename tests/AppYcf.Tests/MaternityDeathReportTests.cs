/*
 * Exercises the maternal death report handler as one operator. Call goes through Site.Call with
 * the operator in the query, and saves go through Site.Post with a form. Init fills the report
 * from the case file when given daid and from the hospital stay when given ckid. The save test
 * registers a death on a case file, then on a hospital stay, and reads the report and the log rows
 * back.
 */
using System;
using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    /// <summary>Maternal death reports by 陈医生 (czy1401, 海口 dw1401, region 460105) on the rows of db/5_perinatal.sql.</summary>
    public class MaternityDeathReportTests : IClassFixture<Site>
    {
        private readonly Site _site;

        public MaternityDeathReportTests(Site site)
        {
            _site = site;
        }

        private JObject Call(string method, string query)
        {
            // Every call carries the operator czy1401; the query holds the rest.
            return _site.Call("MaternityDeathReport", method, "czyid=czy1401&" + query);
        }

        [Fact]
        public void InitTakesTheCaseFileElseTheHospitalStay()
        {
            JToken d = Call("swbgkInit", "daid=ycf1402")["data"];
            // From the case file, sw_fm is false and the registering doctor and hospital are
            // filled with the operator's.
            Assert.Equal("郑丽|13|ycf1402|False|ry1401|dw1401", d["xm"] + "|" + d["jdyz"] + "|" + d["daid"] + "|" + d["sw_fm"] + "|" + d["sw_djysid"] + "|" + d["sw_djyyid"]);
            d = Call("swbgkInit", "ckid=ck1404")["data"];
            // From the stay, the hospital number is given, sw_fm is true and daid is the stay's
            // case.
            Assert.Equal("林梅|Z1404|True|ycf1404", d["xm"] + "|" + d["zyh"] + "|" + d["sw_fm"] + "|" + d["daid"]);
        }

        /// <summary>黄娟's (ycf1406, 14 weeks) death closes her record, logs it and gives the region's first report number; a second
        /// registration is refused, as is a report without the place of death. A death in hospital stay ck_zy3 without case file
        /// ("未建档") is saved and logged once; a stay whose case file is missing is refused.</summary>
        [Fact]
        public void DeathOnTheCaseFileClosesItAndIsRead()
        {
            // The death time is an hour ago and the cause category is a key/label JSON; the form
            // has no sw_swdd, so the first save is refused.
            string form = "type=wcbh&key=ycf1406&sw_fm=false&ycfsw_sj=" + Uri.EscapeDataString(DateTime.Now.AddHours(-1).ToString("yyyy-MM-dd HH:mm:ss"))
                + "&sw_jbzd_a=" + Uri.EscapeDataString("羊水栓塞") + "&sw_swzdyj=" + Uri.EscapeDataString("尸检")
                + "&sw_syfl_dm=" + Uri.EscapeDataString("{\"key\":\"O88\",\"label\":\"产科栓塞\"}");
            Refused(_site.Post("MaternityDeathReport", "swbgkSaveCallBack", "czyid=czy1401", form), "死亡地点不能为空");
            Ok(_site.Post("MaternityDeathReport", "swbgkSaveCallBack", "czyid=czy1401", form + "&sw_swdd=" + Uri.EscapeDataString("医院")), "数据提交成功");
            // The death closes the case and flags it as a death.
            Assert.Equal("True|True", Sql("select ja, ycfsw from sj_ycf_jbzl where ycfid='ycf1406'"));
            Assert.Equal("孕产妇死亡登记|羊水栓塞|14", Sql("select ja_yy, ja_sm, sw_yz2 from sj_ycf_jbqk where ycfid='ycf1406'"));
            // The log tables hold edits for the two case rows and an add for the report.
            Assert.Equal("edit|edit|add", Sql("select jbzl.rz_czfs, jbqk.rz_czfs, swbgk.rz_czfs from rz_sj_ycf_jbzl jbzl, rz_sj_ycf_jbqk jbqk, rz_sj_ycf_swbgk swbgk"));
            // Even with a place of death, a second registration is refused.
            Refused(_site.Post("MaternityDeathReport", "swbgkSaveCallBack", "czyid=czy1401", form + "&sw_swdd=x"), "死亡信息已登记");
            Refused(_site.Post("MaternityDeathReport", "swbgkSaveCallBack", "czyid=czy1401", "type=wcbh&key=ycf0000"), "没有找到对应的围产档案");

            JToken report = Call("swbgkRead", "key=ycf1406")["data"][0];
            // bh starts with the region id held in sw_djdqid.
            Assert.Equal("46010501|黄娟|医院|O88|产科栓塞|陈医生|460105", report["bh"] + "|" + report["xm"] + "|" + report["sw_swdd"] + "|" + report["sw_syfl_dm"]
                + "|" + report["sw_syfl_mc"] + "|" + report["sw_djys"] + "|" + report["sw_djdqid"]);
            // A case with no report reads as one empty object.
            Assert.Equal("[{}]", Call("swbgkRead", "key=ycf1401")["data"].ToString(Newtonsoft.Json.Formatting.None));

            // type=ckzy with a stay key registers a death on a hospital stay with no case file.
            Ok(_site.Post("MaternityDeathReport", "swbgkSaveCallBack", "czyid=czy1401", form.Replace("type=wcbh&key=ycf1406", "type=ckzy&key=ck_zy3") + "&sw_swdd=x"), "数据提交成功");
            // The stay is marked discharged with the outcome, and each log table holds one row for
            // it.
            Assert.Equal("True|孕产妇死亡|1|1", Sql("select cy, zlxg, (select count(*) from rz_sj_ycf_ck_rydj where ckid='ck_zy3'),"
                + " (select count(*) from rz_sj_ycf_swbgk where ycfid='ck_zy3') from sj_ycf_ck_rydj where ckid='ck_zy3'"));
            // A stay whose daid has no case file row.
            Run("insert into sj_ycf_ck_rydj (yhid, ckid, daid, zt) values ('yh01', 'ck1409', 'ycf0000', 0)");
            Refused(_site.Post("MaternityDeathReport", "swbgkSaveCallBack", "czyid=czy1401", "type=ckzy&key=ck1409"), "没有找到对应的围产档案");
        }
    }
}
