/*
 * Drives the prenatal examination handler end to end through the shared Site fixture and reads the
 * effects back with SQL through Rows. Checks go in two ways: through the page's save callback, or
 * as JSON through MaternalBasicInfo.WriteData. The tests then read the stored check rows, the
 * visits and appointments the checks create, and the outgoing survey posts. They also call the
 * handler's list, chart, form and register methods. Day(n) gives dates relative to today, so the
 * seeded rows stay valid on any run.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    /// <summary>Prenatal checks on the rows of db/5_prenatal.sql: pn01 (20 weeks, measured today and 28 days ago) takes
    /// the checks posted from the page, pn02 (a check 14 days ago with two appointments 14 days ahead) the feed's.</summary>
    public class PrenatalExaminationTests : IClassFixture<Site>
    {
        private readonly Site _site;

        public PrenatalExaminationTests(Site site)
        {
            _site = site;
        }

        /// <summary>
        /// Every read call runs as operator czy01, and that parameter goes before the caller's
        /// query.
        /// </summary>
        private JObject Call(string method, string query)
        {
            return _site.Call("PrenatalExamination", method, "czyid=czy01&" + query);
        }

        private JObject Save(string czyid, string form)
        {
            // The operator is passed separately from the form, so a test can check what happens
            // when czy02, an operator without the right, saves.
            return _site.Post("PrenatalExamination", "cqjcSaveCallBack", "czyid=" + czyid, form);
        }

        /// <summary>
        /// Builds a check for pn01 dated Day(days). more is appended as it is, so its pairs must
        /// already start with "&amp;" and be URL-escaped.
        /// </summary>
        private static string Check(int days, string more = "")
        {
            return "ycfid=pn01&patientid=p101&mzh=mz101&zdysid=ry01&zdksid=ks01&zdrq=" + Day(days) + "&yszd=" + Uri.EscapeDataString("孕期正常妊娠医疗保健") + more;
        }

        [Fact]
        public void TwoChecksMakeTheirVisitsAndTheTrendOfTheirMeasures()
        {
            string first = "&dqfl=" + Uri.EscapeDataString("是") + "&tgjc_xin=" + Uri.EscapeDataString("心律齐")
                + "&list=" + Uri.EscapeDataString("[{\"xl\":\"145\",\"td\":\"有\"}]");
            // The check from 28 days ago is saved first and carries the body exam, the basic-info
            // flag and the fetal list, so those rows belong to the first check.
            JObject result = Save("czy01", Check(-28, first));
            Assert.Equal("数据提交成功", (string)result["msg"]);
            Assert.Equal("200", (string)Save("czy01", Check(0))["code"]);

            string sjid = (string)result["data"]["sjid"], jzid = (string)result["data"]["jzid"];
            // Rows are ordered by date. The 16-week check is the first (sz True, count 1) and
            // links measure cl0101. The 20-week check is the second and links cl0102, the measure
            // taken on its own day.
            Assert.Equal("16|True|1|cl0101;20|False|2|cl0102", Rows("select yz, sz, jccs, tgjc_clid from sj_ycf_cqjc where ycfid='pn01' order by jcrq"));
            // The first check's visit is a first prenatal check that points back to the check's
            // sjid, and its visit number starts with 2042.
            Assert.Equal("首次产检|" + sjid + "|2042", Rows("select jzlb, dybid, substr(jzdh, 1, 4) from sj_fybj_jzjl where jzid='" + jzid + "'"));
            // Any other visit of pn01 is a follow-up prenatal check.
            Assert.Equal("产前复检", Rows("select jzlb from sj_fybj_jzjl where daid='pn01' and jzid<>'" + jzid + "'"));
            Assert.Equal("心律齐|是|145|有", Rows("select stqk.tgjc_xin, jbzl.dqfl, teqk.xl, teqk.td from sj_ycf_stqk stqk, sj_ycf_jbzl jbzl, sj_ycf_cqjc_teqk teqk"
                + " where stqk.ycfid='pn01' and jbzl.ycfid='pn01' and teqk.dybid='" + sjid + "'"));
            // Saving also sets the yd flag of appointment yt0101.
            Assert.Equal("True", Rows("select yd from sj_fybj_yytz where yyid='yt0101'"));
            JArray sent = _site.Posted("api/OpenIFS/ServiceScoreSend", 4);
            // One survey post carries the first check's visit id and the patient's name.
            Assert.Contains(sent, p => (string)p["form"]["jzid"] == jzid && (string)p["form"]["xm"] == "赵敏");
            // There is one satisfaction row per visit, so two checks give two rows.
            Assert.Equal("2", Rows("select count(*) from sj_fybj_myddc where dyb='sj_fybj_jzjl' and dybid in (select jzid from sj_fybj_jzjl where daid='pn01')"));

            JArray records = (JArray)Call("LoadRecords", "ycfid=pn01")["data"];
            // LoadRecords lists the newest check first: today's week 20 comes before week 16 from
            // 28 days ago.
            Assert.Equal(Day(0) + "|20;" + Day(-28) + "|16", string.Join(";", records.Select(r => r["jcrq"] + "|" + r["yz"])));
            JArray chart = (JArray)Call("cqjcChart", "ycfid=pn01&lb=tzbz")["data"];
            // The series labelled as measured holds one point per check week. The remaining nine
            // points belong to the chart's other series.
            Assert.Equal("16周:2.5;20周:4", string.Join(";", chart.Where(p => (string)p["city"] == "测量值").Select(p => p["yz"] + ":" + p["temperature"])));
            Assert.Equal(9, chart.Count(p => (string)p["city"] != "测量值"));
        }

        [Fact]
        public void ACheckIsRefusedForADateAheadAnotherDoctorOrAnOperatorWithoutTheRight()
        {
            // Day(1) is tomorrow, which lies after now.
            Assert.Equal("诊断时间不能大于当前时间", (string)Save("czy01", Check(1))["msg"]);
            Assert.Equal("非诊断医生不能操作", (string)Save("czy01", Check(0).Replace("zdysid=ry01", "zdysid=ry02"))["msg"]);
            Assert.Equal("没有操作权限", (string)Save("czy02", Check(0))["msg"]);
            // None of the refused posts left a check dated after the first second of today.
            Assert.Equal("", Rows("select sjid from sj_ycf_cqjc where ycfid='pn01' and jcrq>'" + Day(0) + " 00:00:01'"));
        }

        /// <summary>A check of a patient without a case file is saved; a measure posted with a check takes the height's whole
        /// centimetres and the week from the case file's last period (18: 50 + 14 x 18/40).</summary>
        [Fact]
        public void ACheckWithoutACaseFileAndACheckWithAMeasureAreSaved()
        {
            string check = "&zdysid=ry01&zdksid=ks01&zdrq=" + Day(-1) + "&yszd=" + Uri.EscapeDataString("孕期正常妊娠医疗保健");
            // A post with no ycfid is still accepted, on the patient and outpatient number alone.
            Assert.Equal("数据提交成功", (string)Save("czy01", "patientid=p999&mzh=mz999" + check)["msg"]);
            // clid=new asks for a new measure row to be saved with the check, from the posted
            // height and weights.
            Assert.Equal("数据提交成功", (string)Save("czy01", "ycfid=pn02&patientid=p002&mzh=mz002&clid=new&tgjc_sc=158.5&tgjc_yqtz=50&tgjc_tz=56" + check)["msg"]);
            Assert.Equal("158|56.3", Rows("select tgjc_sc, tgjc_mbtz from sj_ycf_tgcl where ycfid='pn02' and tgjc_tz=56"));
        }

        /// <summary>The feed's Examination body, through MaternalBasicInfo.WriteData: the check, its visit, its appointment
        /// and the link to the outside keys.</summary>
        [Fact]
        public void TheFeedsExaminationIsSavedWithItsAppointment()
        {
            // The placeholders {0} and {1} are swapped in with Replace rather than string.Format,
            // because the JSON's own braces would break Format.
            string body = "{\"User\":{\"yhid\":\"yh01\",\"dwid\":\"dw01\",\"ryid\":\"ry01\"},\"Examination\":{\"daid\":\"pn02\",\"outkey\":\"DA-2\",\"dataid\":\"CJ-9\","
                + "\"zdrq\":\"{0}\",\"mzh\":\"mz002\",\"zdysid\":\"ry01\",\"yszd\":\"孕17周\",\"Reservation\":{\"yyrq\":\"{1}\",\"yyrq_sj\":\"下午\"}}}";
            JObject result = _site.PostJson("MaternalBasicInfo", "WriteData", body.Replace("{0}", Day(-7)).Replace("{1}", Day(21)));

            Assert.Equal("产检数据提交完成", (string)result["data"]["msg"]);
            string dataid = (string)result["data"]["dataid"];
            // The check row takes week 17 and the doctor's name resolved from ry01.
            Assert.Equal("17|张医生", Rows("select yz, zdys from sj_ycf_cqjc where sjid='" + dataid + "'"));
            Assert.Equal("产前复检", Rows("select jzlb from sj_fybj_jzjl where dybid='" + dataid + "'"));
            // The appointment interval runs from the check date: Day(-7) to Day(21) is 28 days.
            // The afternoon half-day is kept.
            Assert.Equal("28|下午", Rows("select yyrq_jgts, yyrq_sj from sj_fybj_yytz where dybid='" + dataid + "'"));
            // outkey holds the case file's outside key and outkey1 holds the check's.
            Assert.Equal("DA-2|CJ-9", Rows("select outkey, outkey1 from sj_link_outkey where dybid='" + dataid + "'"));
            result = _site.PostJson("MaternalBasicInfo", "WriteData", body.Replace("{0}", Day(1)).Replace("{1}", Day(21)));
            // A refusal from WriteData comes back in the top-level message, not under data.
            Assert.Contains("诊断时间不能大于当前时间", (string)result["message"]);
        }

        [Fact]
        public void TheCheckFormOffersTodaysMeasureAndTheRemindersOfTheWeek()
        {
            JObject form = (JObject)Call("cqjcInit", "ycfid=pn01&grid=pg01&jzid=jz0201&jzkh=mz101")["data"];
            // The form offers today's measure cl0102 with weight 59, and the patient id from the
            // case file.
            Assert.Equal("cl0102|59|p101", form["tgcl"]["clid"] + "|" + form["tgcl"]["tgjc_tz"] + "|" + form["editObj"]["patientid"]);
            // The bjzd lines are trimmed and joined with "|", so the two week-20 reminders compare
            // as one line.
            Assert.Equal("孕20周正常妊娠医疗保健|☆胎儿系统超声筛查(20-24周)|☆血常规、尿常规", form["yszd"]["yszd"] + "|" + ((string)form["yszd"]["bjzd"]).Trim().Replace(Environment.NewLine, "|"));
            // Opened on the existing check cq0201, the diagnosis follows that check's week 16
            // rather than today's week.
            Assert.Equal("孕16周正常妊娠医疗保健", (string)Call("cqjcInit", "ycfid=pn02&sjid=cq0201&jzid=jz0201")["data"]["yszd"]["yszd"]);
        }

        [Fact]
        public void TheRegisterAndTheAppointmentsOfADay()
        {
            // Empty status, an identity-number filter, and a one-day range whose two ends are both
            // Day(-14).
            JObject register = Call("mzdjbSearch", "cqjcStatus=&sfz_hm=450103199507200048&jcrq=" + Day(-14) + "," + Day(-14));
            // Row numbers xh start at 1, and jzyyid shows the unit dw01.
            Assert.Equal("1|cq0201|刘洋|16|dw01", string.Join(";", register["data"]["rows"].Select(r => r["xh"] + "|" + r["sjid"] + "|" + r["xm"] + "|" + r["yz"] + "|" + r["jzyyid"])));
            // The GWYCF status filter excludes this patient, so total is 0.
            Assert.Equal(0, (int)Call("mzdjbSearch", "cqjcStatus=GWYCF&sfz_hm=450103199507200048")["data"]["total"]);
            // Records come newest first, so Last is the oldest check.
            JToken oldest = Call("LoadRecords", "ycfid=pn02")["data"].Last;
            Assert.Equal("14|80|112", oldest["tgjc_gg"] + "|" + oldest["tgjc_fw"] + "|" + oldest["tgjc_xy1"]);

            JObject day = (JObject)Call("GetAppointmentInfo", "jzid=jz0201&yyrq=" + Day(14))["data"];
            // Day(14) holds two appointments, one in the morning and one in the afternoon, while
            // Day(15) holds none.
            Assert.Equal("2|1|1|" + Day(14), day["yyrs"] + "|" + day["am_yyrs"] + "|" + day["pm_yyrs"] + "|" + day["yyrq"]);
            Assert.Equal(0, (int)Call("GetAppointmentInfo", "jzid=jz0201&yyrq=" + Day(15))["data"]["yyrs"]);
        }
    }
}
