/*
 * Tests PregnancyPhysicalExam's measurement saves, list, delete and defaults, plus measurements
 * fed in from outside through MaternalBasicInfo.WriteData. A save returns the stored values it
 * computes: BMI, weight gain over the previous undeleted measurement and target weight. Deletes
 * are soft and refused to anyone but the measurer. Deleting a measurement clears a checkup's link
 * to it.
 */
using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    /// <summary>Measurements of 王小美 (ycf_cp1: last period 84 days ago, 160 cm, 55 kg before pregnancy) and 韦敏 (ycf_cp3).</summary>
    public class PregnancyPhysicalExamTests : IClassFixture<Site>
    {
        private readonly Site _site;

        public PregnancyPhysicalExamTests(Site site)
        {
            _site = site;
        }

        private JObject Call(string method, string form, string czyid = "czy01")
        {
            // Defaults to czy01, the measurer; passing czy02 tests the refusal.
            return _site.Post("PregnancyPhysicalExam", method, "czyid=" + czyid, form);
        }

        [Fact]
        public void DefaultsComeFromTheBasicCondition()
        {
            JObject data = (JObject)Call("tgclDefaultValue", "ycfid=ycf_cp1")["data"];

            Assert.Equal("160|无|cqjc|王小美|张医生", data["tgjc_sc"] + "|" + data["tgjc_fz"] + "|" + data["datatype"] + "|" + data["xm"] + "|" + data["clys"]);
        }

        /// <summary>BMI of the weight, gain over the measurement before (else over the weight before pregnancy), the target
        /// weight as far as the week (11 of 40: 55 + 14 x 11/40), the basic condition's BMI and target; the list newest first.
        /// A measurement deleted between them counts in neither the gain nor the list.</summary>
        [Fact]
        public void TwoMeasurementsGiveBmiGainAndTargetAndAreListedNewestFirst()
        {
            // This first measurement falls 77 days, or 11 weeks, after the last period. BMI is
            // 57.5 / 1.6² = 22.46. Gain is 57.5 - 55 = 2.5, since there is no earlier measurement.
            // Target is 55 + 14 × 11/40 = 58.85. The basic condition gives 55 / 2.56 = 21.48 and a
            // full-term target of 55 + 14 = 69.
            JObject first = Call("tgclSaveCallBack", "ycfid=ycf_cp1&datatype=cqjc&clrq=" + Day(-7) + "&tgjc_sc=160&tgjc_yqtz=55&tgjc_tz=57.5&ysww=70");
            Ok(first, "数据提交成功");
            JToken d = first["data"];
            Assert.Equal("22.46|2.5|58.85|cqjc", d["tgjc_bmi"] + "|" + d["tgjc_tzzz"] + "|" + d["tgjc_mbtz"] + "|" + d["datatype"]);
            Assert.Equal("21.48|69|70", d["jbqk_tgjc_bmi"] + "|" + d["jbqk_tgjc_mbtz"] + "|" + d["ysww"]);
            // The 64 kg measurement is deleted straight away, so it must count in neither the next
            // gain nor the list.
            string deleted = (string)Call("tgclSaveCallBack", "ycfid=ycf_cp1&clrq=" + Day(-3) + "&tgjc_tz=64")["data"]["clid"];
            Ok(Call("tgclDelete", "clid=" + deleted), "体格测量数据删除成功");

            JToken second = Call("tgclSaveCallBack", "ycfid=ycf_cp1&clrq=" + Day(0) + "&tgjc_tz=58.3&tgjc_xy1=115&tgjc_xy2=75")["data"];
            // Gain is 58.3 - 57.5 = 0.8, taken over the first measurement and skipping the deleted
            // 64. With no datatype given, the save stores jzjl.
            Assert.Equal("0.8|jzjl", second["tgjc_tzzz"] + "|" + second["datatype"]);

            JArray list = (JArray)Call("tgclListLoad", "ycfid=ycf_cp1")["data"];
            Assert.Equal(2, list.Count);
            // Newest first, numbered 1, and with an empty mbtzpj.
            Assert.Equal((string)second["clid"] + "|1|", list[0]["clid"] + "|" + list[0]["xh"] + "|" + list[0]["mbtzpj"]);
            Assert.Equal((string)first["data"]["clid"], (string)list[1]["clid"]);
            Refused(Call("tgclSaveCallBack", "ycfid=nope&tgjc_tz=50"), "没有找到对应的孕产妇档案信息");
        }

        [Fact]
        public void OnlyTheMeasurerDeletesAndTheCheckupLetsGoOfIt()
        {
            string clid = (string)Call("tgclSaveCallBack", "ycfid=ycf_cp3&tgjc_tz=60")["data"]["clid"];
            // A checkup row pointing at the measurement, to be cleared by the delete.
            Run("insert into sj_ycf_cqjc (yhid, sjid, ycfid, tgjc_clid, zt) values ('yh01', 'cqjc_t1', 'ycf_cp3', '" + clid + "', 0)");

            Refused(Call("tgclDelete", "clid=" + clid, "czy02"), "非测量人不能删除");
            Refused(Call("tgclDelete", "clid=nope"), "没有找到对应的测量数据");
            Ok(Call("tgclDelete", "clid=" + clid), "体格测量数据删除成功");
            Assert.Equal("1", Sql("select zt from sj_ycf_tgcl where clid='" + clid + "'"));
            Assert.Equal("", Sql("select tgjc_clid from sj_ycf_cqjc where sjid='cqjc_t1'"));
            // The newest log row of the measurement records the delete.
            Assert.Equal("delete", Sql("select rz_czfs from rz_sj_ycf_tgcl where clid='" + clid + "' order by rz_czsj desc"));
        }

        /// <summary>The outside feed (MaternalBasicInfo.WriteData, CheckData): a measurement linked to its outside key is found
        /// again by that key; its gain is over the last measurement not deleted.</summary>
        [Fact]
        public void FeedUpdatesTheMeasurementLinkedToItsOutsideKey()
        {
            // cl_t1 (60 kg) is live and cl_t2 (64 kg) is deleted; both sit before the fed
            // measurement.
            Run("insert into sj_ycf_tgcl (yhid, clid, ycfid, clrq, tgjc_tz, zt) values ('yh01', 'cl_t1', 'ycf_cp3', '" + Day(-2) + "', 60, 0)",
                "insert into sj_ycf_tgcl (yhid, clid, ycfid, clrq, tgjc_tz, zt) values ('yh01', 'cl_t2', 'ycf_cp3', '" + Day(-1) + "', 64, 1)");
            // The first feed with outside key EXT-1 creates a measurement and returns its id as
            // checkid.
            JObject first = _site.PostJson("MaternalBasicInfo", "WriteData", "{" + User + ",\"CheckData\":{\"daid\":\"ycf_cp3\",\"outkey\":\"EXT-1\",\"datatype\":\"cqjc\",\"tgjc_tz\":\"61\"}}");
            Assert.Equal("0|体格测量数据写入完成", first["code"] + "|" + first["data"]["msg"]);
            string checkid = (string)first["data"]["checkid"];
            // The test links the new measurement to EXT-1 itself, so the second feed finds it by
            // that key.
            Run("insert into sj_link_outkey (yhid, dyb, dybid, outkey, zt) values ('yh01', 'sj_ycf_tgcl', '" + checkid + "', 'EXT-1', 0)");

            // The second feed updates the same measurement. Its gain is 61.5 - 60 = 1.5 over
            // cl_t1, not over the deleted 64 kg row.
            JObject again = _site.PostJson("MaternalBasicInfo", "WriteData", "{" + User + ",\"CheckData\":{\"daid\":\"ycf_cp3\",\"outkey\":\"EXT-1\",\"datatype\":\"wb\",\"tgjc_tz\":\"61.5\"}}");
            Assert.Equal(checkid, (string)again["data"]["checkid"]);
            Assert.Equal("61.5|1.5", Sql("select tgjc_tz, tgjc_tzzz from sj_ycf_tgcl where clid='" + checkid + "'"));
            // An unknown daid is reported in the top-level message field.
            Assert.Contains("无效的个案信息", (string)_site.PostJson("MaternalBasicInfo", "WriteData", "{" + User + ",\"CheckData\":{\"daid\":\"nope\"}}")["message"]);
        }
    }
}
