/*
 * Exercises VisitRecordHandler jobs: visits and their orders, diagnosis parts, form defaults,
 * postnatal visits and rehab plans. Each test posts name/value pairs as operator czy01 and checks
 * the answer's msg or data, then the rows left in the database. Some tests add rows with Run
 * before acting, and their assertions depend on those rows. The fixture records (gr91, ycf91 to
 * ycf94, jz91 to jz97, jh91 to jh93) are shared by the whole class, so a delete or close in one
 * test is visible to tests that run after it.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    public class VisitRecordHandlerTests : IClassFixture<Site>
    {
        private readonly Site _site;

        public VisitRecordHandlerTests(Site site)
        {
            _site = site;
        }

        /// <summary>
        /// This is the route a saved visit posts to. Counts are taken before saving because earlier
        /// tests may already have posted there.
        /// </summary>
        private const string Survey = "api/OpenIFS/ServiceScoreSend";

        /// <summary>
        /// nv lists names and values alternately (name1, value1, name2, …), and Form turns them
        /// into the form.
        /// </summary>
        private JObject Post(string method, params string[] nv)
        {
            return _site.Post("VisitRecordHandler", method, "czyid=czy01", Form(nv));
        }

        [Fact]
        public void ANewVisitTakesItsHisRegistrationAndItsOrdersThenIsEdited()
        {
            // Counted first, so the wait below asks for at least one post more than already
            // existed.
            int surveys = _site.Posted(Survey).Count;
            // an item not in the catalogue is left out
            JObject saved = Post("jzjlSaveCallBack", "grid", "gr91", "daid", "ycf91", "jzkh", "K9101", "zssm", "孕20周, 头晕",
                "list", "[{\"key\":\"temp_1\",\"yzid\":\"yz91\",\"sl\":1},{\"key\":\"temp_2\",\"yzid\":\"yz92\",\"sl\":1},{\"key\":\"temp_3\",\"yzid\":\"nope\",\"sl\":1}]");

            Assert.Equal("数据提交成功", (string)saved["msg"]);
            string jzid = (string)saved["data"]["jzid"];
            // No ghid was sent, so the registration gh091 and the HIS patient p091 are looked up
            // from the card K9101.
            Assert.Equal("gh091", (string)saved["data"]["ghid"]);
            Assert.Equal("p091", (string)saved["data"]["patientid"]);
            Assert.StartsWith("204" + DateTime.Now.ToString("yyMMdd"), (string)saved["data"]["jzdh"]);
            // Posted waits up to 10 s for surveys+1 entries. The new jzid must be among the posted
            // forms.
            Assert.Contains(jzid, _site.Posted(Survey, surveys + 1).Select(p => (string)p["form"]["jzid"]));
            // Reads the orders still awaiting payment, in xh order, as one comma-joined string.
            // The nope item was dropped, so two remain.
            string orders = "select group_concat(sjid) from (select sjid from sj_fybj_yzjl where jzid='" + jzid + "' and process='待缴费' order by xh)";
            string[] keys = Sql(orders).Split(',');
            Assert.Equal(2, keys.Length);

            // Passing jzid makes this an edit. The keys are the saved sjids, not temp_ keys, so
            // the orders are updated in place (yz91's quantity becomes 2) and the count stays at
            // 2.
            JObject edited = Post("jzjlSaveCallBack", "jzid", jzid, "grid", "gr91", "daid", "ycf91", "zssm", "孕20周, 头晕三天",
                "list", "[{\"key\":\"" + keys[0] + "\",\"yzid\":\"yz91\",\"sl\":2},{\"key\":\"" + keys[1] + "\",\"yzid\":\"yz92\",\"sl\":1}]");

            Assert.Equal("200", (string)edited["code"]);
            Assert.Equal("孕20周, 头晕三天", Sql("select zssm from sj_fybj_jzjl where jzid='" + jzid + "'"));
            Assert.Equal("2", Sql("select sl from sj_fybj_yzjl where sjid='" + keys[0] + "'"));
            Assert.Equal("2", Sql("select count(*) from sj_fybj_yzjl where jzid='" + jzid + "'"));
        }

        [Fact]
        public void AVisitKeepsTheRegistrationItHasAndNeedsItsComplaintAndItsDoctor()
        {
            // A given ghid is kept and no HIS patient is filled. With no daid the visit gets 未建档,
            // and process starts at 检查中.
            JObject saved = Post("jzjlSaveCallBack", "grid", "gr91", "ghid", "gh777", "jzkh", "K9101", "zssm", "咳嗽");

            Assert.Equal("gh777", (string)saved["data"]["ghid"]);
            Assert.Null((string)saved["data"]["patientid"]);
            Assert.Equal("未建档", (string)saved["data"]["daid"]);
            Assert.Equal("检查中", (string)saved["data"]["process"]);
            // A missing zssm is refused.
            Assert.Equal("主诉不能为空", (string)Post("jzjlSaveCallBack", "grid", "gr91", "jzkh", "K9101")["msg"]);
            // A jzysid of ry02 is refused as another doctor's visit.
            Assert.Equal("非本人就诊数据不能修改", (string)Post("jzjlSaveCallBack", "grid", "gr91", "jzkh", "K9101", "zssm", "咳嗽", "jzysid", "ry02")["msg"]);
        }

        [Fact]
        public void AVisitIsDeletedWithItsOrdersUnlessAnOrderIsPaidOrTheVisitIsDone()
        {
            // Delete sets zt to 1 instead of removing the row, and the visit drops out of the
            // PrenatalVisitService list.
            Assert.Equal("数据删除成功", (string)Post("jzjlDelete", "jzid", "jz91")["msg"]);
            Assert.Equal("1", Sql("select zt from sj_fybj_jzjl where jzid='jz91'"));
            Assert.DoesNotContain("jz91", ((JArray)_site.Call("PrenatalVisitService", "jzjlList", "czyid=czy01&grid=gr91")["data"]["rows"]).Select(r => (string)r["jzid"]));
            // jz92 has a paid order, so the delete is refused and its order yj92 keeps zt 0.
            Assert.Equal("本次就诊已有医嘱是已缴费,不能删除", (string)Post("jzjlDelete", "jzid", "jz92")["msg"]);
            Assert.Equal("0", Sql("select zt from sj_fybj_yzjl where sjid='yj92'"));
            // A finished visit is refused, and so is an unknown jzid.
            Assert.Equal("已完结就诊记录不能删除", (string)Post("jzjlDelete", "jzid", "jz97")["msg"]);
            Assert.Equal("没有找到对应的就诊记录", (string)Post("jzjlDelete", "jzid", "nope")["msg"]);

            // The inserted visit points through dyb/dybid at a diagnosis row, and deleting the
            // visit sets that row's zt to 1 too.
            Run("insert into sj_ycf_ck_yszd (yhid, zdid, dwid, zt) values ('yh01', 'zd981', 'dw01', 0)",
                "insert into sj_fybj_jzjl (yhid, jzid, grid, daid, dwid, dyb, dybid, jzrq, jzysid, process, zt) values ('yh01', 'jz981', 'gr91', 'ycf91', 'dw01', 'sj_ycf_ck_yszd', 'zd981', getdate(), 'ry01', N'就诊中', 0)");
            Assert.Equal("数据删除成功", (string)Post("jzjlDelete", "jzid", "jz981")["msg"]);
            Assert.Equal("1", Sql("select zt from sj_ycf_ck_yszd where zdid='zd981'"));
            // jz96 is first set to 就诊中 with today's date. After the delete, fs94's zt is expected
            // to be 1.
            Run("update sj_fybj_jzjl set process=N'就诊中', jzrq=getdate() where jzid='jz96'");
            Assert.Equal("数据删除成功", (string)Post("jzjlDelete", "jzid", "jz96")["msg"]);
            Assert.Equal("1", Sql("select zt from sj_ycf_chfs_cffs where fsid='fs94'"));
        }

        [Fact]
        public void VisitsAreFoundByPatientAndByCard()
        {
            JArray rows = (JArray)Post("jzjlSearch", "xm", "刘洋")["data"]["rows"];
            Assert.Contains("jz95", rows.Select(r => (string)r["jzid"]));
            // Rows carry a 1-based xh.
            Assert.Equal(1, (int)rows[0]["xh"]);

            JObject byCard = Post("jzjlReadByKhCallBack", "jzkh", "K9201");
            Assert.Equal("ycf92", (string)byCard["data"]["ycfid"]);
            Assert.Equal("刘洋", (string)byCard["data"]["xm"]);
            // An unknown card answers with msg "NULL" instead of an error text.
            Assert.Equal("NULL", (string)Post("jzjlReadByKhCallBack", "jzkh", "K0000")["msg"]);
        }

        [Fact]
        public void TheVisitFormShowsItsOrdersReportsAndDiagnosis()
        {
            // This loads the visit's reports, diagnosis and lab orders.
            JObject data = (JObject)Post("jzjlInit", "jzid", "jz93", "grid", "gr91", "jzkh", "K9101")["data"];

            Assert.Equal("唐氏筛查", (string)data["wybg"]["dataSource"][0]["bgmc"]);
            Assert.Equal("孕16周正常妊娠医疗保健", (string)data["yszd"]["yszd"]);
            Assert.Equal("血常规", (string)Post("jzjlInit", "jzid", "jz92", "grid", "gr91", "jzkh", "K9101")["data"]["hyjc"][0]["yzmc"]);
            // With an empty jzid, the diagnosis doctor defaults to the operator's ry01.
            Assert.Equal("ry01", (string)Post("jzjlInit", "jzid", "", "grid", "gr91")["data"]["yszd"]["zdysid"]);
        }

        /// <summary>
        /// Each row loads one diagnosis part by type and picks one value with a JSONPath. An empty
        /// type returns the diagnosis record itself. The kfzl row filters by jhid because ycf94 has
        /// several plans.
        /// </summary>
        [Theory]
        [InlineData("jz93", "ycf91", "zdjl", "dataSource[0].tx", "头位")]
        [InlineData("jz95", "ycf92", "zdjl", "kfzl_state", "需要治疗")]
        [InlineData("jz97", "ycf91", "zdjl", "jzid", "jz97")]
        [InlineData("jz93", "ycf91", "yytz", "dataSource[0].mc", "产科B超")]
        [InlineData("jz93", "ycf91", "tgcl", "clid", "tg93")]
        [InlineData("jz92", "ycf91", "yzjl", "hyjc[0].title", "血常规")]
        [InlineData("jz92", "ycf91", "cfjl", "dataSource[0].list[0].ypmc", "多糖铁复合物胶囊")]
        [InlineData("jz93", "ycf91", "wybg", "dataSource[0].bgmc", "唐氏筛查")]
        [InlineData("jz93", "ycf94", "kfzl", "[?(@.jhid=='jh91')].title", "盆底康复治疗")]
        [InlineData("jz93", "ycf91", "", "dybid", "cq93")]
        public void TheDiagnosisPartsOfAVisit(string jzid, string ycfid, string type, string path, string expected)
        {
            JObject result = Post("yszdDataLoad", "jzid", jzid, "ycfid", ycfid, "type", type);

            Assert.Equal("数据读取成功", (string)result["msg"]);
            Assert.Equal(expected, (string)result["data"].SelectToken(path));
        }

        [Fact]
        public void TheNextAppointmentOfAVisitWithoutOneFollowsTheWeeksOfPregnancy()
        {
            // jz97 has no saved next appointment, so one is proposed 25 days ahead, with interval
            // text 间隔四周 and 血常规 first.
            JObject result = Post("yszdDataLoad", "jzid", "jz97", "ycfid", "ycf91", "type", "yytz");
            Assert.Equal("数据读取成功", (string)result["msg"]);
            JToken data = result["data"];
            Assert.Equal("间隔四周", (string)data["yyrq_jgts"]);
            Assert.Equal(DateTime.Now.AddDays(25).Date, ((DateTime)data["yyrq"]).Date);
            Assert.Equal("血常规", (string)data["dataSource"][0]["mc"]);
            Assert.Equal("没有找到就诊数据", (string)Post("yszdDataLoad", "jzid", "nope", "ycfid", "ycf91", "type", "zdjl")["msg"]);
        }

        /// <summary>
        /// The values of the listed keys are joined with | in key order. In the cqjc row the
        /// newlines belong to the bjzd value.
        /// </summary>
        [Theory]
        [InlineData("cqjc", "yszd,bjzd", "孕20周正常妊娠医疗保健|☆胎儿系统超声筛查(20-24周)\n☆血常规、尿常规\n")]
        [InlineData("chfs", "bjzd,hysk", "1、母乳喂养指导\n2、产后42天到医院复查\n|无伤口")]
        [InlineData("yszd", "dyb", "sj_ycf_grxx")]
        public void TheDefaultsOfAForm(string type, string keys, string expected)
        {
            // Postnatal defaults use ycf92; the other types use ycf91.
            string ycfid = type == "chfs" ? "ycf92" : "ycf91";
            JObject result = Post("jzjlDataInit", "ycfid", ycfid, "ckid", "ck92", "type", type);

            Assert.Equal("数据加载成功", (string)result["msg"]);
            Assert.Equal(expected, string.Join("|", keys.Split(',').Select(k => (string)result["data"][k])));
        }

        [Fact]
        public void APostnatalVisitAtFortyFiveDaysClosesTheCaseAndKeepsNewbornsImagesAndFreeServices()
        {
            // An fsysid other than the operator's doctor is refused.
            Assert.Equal("非诊断医生不能操作", (string)Post("chfsSaveCallBack", "ycfid", "ycf92", "ckid", "ck92", "fsysid", "ry02", "yszd", "母乳喂养指导")["msg"]);
            // Each case gets one open appointment from two days ago. After the save only ycf92's
            // is marked yd, and ycf91's stays false.
            Run("insert into sj_fybj_yytz (yhid, yyid, daid, dwid, dyb, dybid, yyrq, yd, gb, gq, zt) values ('yh01', 'yy921', 'ycf92', 'dw01', 'sj_ycf_chfs_cffs', 'fs92', dateadd(day, -2, getdate()), 0, 0, 0, 0)",
                "insert into sj_fybj_yytz (yhid, yyid, daid, dwid, dyb, dybid, yyrq, yd, gb, gq, zt) values ('yh01', 'yy911', 'ycf91', 'dw01', 'sj_ycf_chfs_cffs', 'fs91', dateadd(day, -2, getdate()), 0, 0, 0, 0)");

            // sfrq is one day ago. objEtid lists newborn ids whose weights come as tz plus the id.
            // temp_1 marks a new free-service row.
            JObject result = Post("chfsSaveCallBack", "ycfid", "ycf92", "ckid", "ck92", "jzkh", "K9201", "sfrq", Ago(1), "fsysid", "ry01",
                "yszd", "母乳喂养指导", "kfzl_state", "无需治疗", "objEtid", "et921,et922", "tzet921", "4100", "tzet922", "3900",
                "fileList", "[{\"uid\":\"rc-upload-1\",\"url\":\"" + Png + "\"}]",
                "freeData", "[{\"sjid\":\"temp_1\",\"dm\":\"fw01\",\"fwdm\":\"CH42\",\"dqid\":\"450103\",\"nf\":2026}]");

            Assert.Equal("数据提交成功", (string)result["msg"]);
            string fsid = (string)result["data"]["fsid"];
            Assert.False((bool)result["data"]["chkf"]);
            // 45 days after delivery; the case is also closed, with the 42-day reason checked
            // below.
            Assert.Equal("45", Sql("select sfsd from sj_ycf_chfs_cffs where fsid='" + fsid + "'"));
            Assert.Equal("True", Sql("select ja from sj_ycf_jbzl where ycfid='ycf92'"));
            Assert.Equal("产后42天复诊自动结案", Sql("select ja_yy from sj_ycf_jbqk where ycfid='ycf92'"));
            // Weights are cast to int so they sort as numbers.
            Assert.Equal("3900,4100", Sql("select group_concat(tz) from (select cast(tz as int) as tz from sj_et_xse_chfs where mq_fsid='" + fsid + "' order by tz)"));
            // The visit made by this save is of type 产后复诊 and takes registration gh092.
            Assert.Equal("gh092", Sql("select ghid from sj_fybj_jzjl where jzid='" + (string)result["data"]["jzid"] + "' and jzlb='产后复诊'"));
            Assert.Equal("产后45天", Sql("select fwsd from sj_fybj_gmsfw where dybid='" + fsid + "'"));
            string url = Sql("select img from sj_photo_img where tjbmc='sj_ycf_chfs' and tjid='" + fsid + "'");
            Assert.Contains("/Photo/CHFS/", url);
            // Rows returns yd in yyid order, joined by ;.
            Assert.Equal("False;True", Rows("select yd from sj_fybj_yytz where yyid in ('yy911', 'yy921') order by yyid"));
        }

        [Fact]
        public void RehabPlansAreListedSavedByTheirDoctorAndDeletedBeforeTreatment()
        {
            JArray plans = (JArray)Post("chkfSearch", "ycfid", "ycf94")["data"];
            // Each plan in the list carries the patient name.
            Assert.Equal("陈静", (string)plans.Single(p => (string)p["jhid"] == "jh93")["xm"]);

            // The plan arrives as JSON in the data field. The department and doctor names are
            // filled in from zlksid and kfysid.
            Assert.Equal("计划提交成功", (string)Post("chkfSave", "data", "{\"ycfid\":\"ycf94\",\"title\":\"盆底康复\",\"zlcs\":5,\"kfysid\":\"ry01\",\"zlksid\":\"ks01\"}")["msg"]);
            Assert.Equal("产科", Sql("select zlksmc from sj_ycf_chkfzl_zljh where title='盆底康复' and kfys='张医生'"));
            Assert.Equal("非康复医生不能操作", (string)Post("chkfSave", "data", "{\"ycfid\":\"ycf94\",\"kfysid\":\"ry02\"}")["msg"]);
            // A plan whose treatment is already complete (jh93) cannot be saved again.
            Assert.Equal("已治疗完成,不能操作", (string)Post("chkfSave", "data", "{\"jhid\":\"jh93\",\"ycfid\":\"ycf94\",\"kfysid\":\"ry01\",\"zlwc\":false}")["msg"]);
            // A plan with treatment records cannot be deleted. Naming the wrong case makes the
            // plan not found.
            Assert.Equal("已有治疗记录不能删除", (string)Post("chkfDelete", "jhid", "jh91", "ycfid", "ycf94")["msg"]);
            Assert.Equal("未找到对应的治疗计划", (string)Post("chkfDelete", "jhid", "jh91", "ycfid", "ycf92")["msg"]);
            // jh92 is deleted by setting zt to 1.
            Assert.Equal("康复计划删除成功", (string)Post("chkfDelete", "jhid", "jh92", "ycfid", "ycf94")["msg"]);
            Assert.Equal("1", Sql("select zt from sj_ycf_chkfzl_zljh where jhid='jh92'"));
        }

        [Fact]
        public void TheTreatmentThatReachesThePlannedCountCompletesThePlan()
        {
            // Init of the existing record zl91 returns its count and content. An unknown plan is
            // refused.
            JObject form = (JObject)Post("chkfZljlInit", "jhid", "jh91", "ycfid", "ycf94", "sjid", "zl91")["data"];
            Assert.Equal(2, (int)form["zlcs"]);
            Assert.Equal("治疗30分钟", (string)form["zllr"]);
            Assert.Equal("请先建立产后康复计划", (string)Post("chkfZljlInit", "jhid", "nope", "ycfid", "ycf94")["msg"]);
            // Ago(-1) gives a future date, which is refused.
            Assert.Equal("治疗时间不能大于当前时间", (string)Post("SaveRehabTreatmentRecord", "jhid", "jh91", "ycfid", "ycf94", "zlrq", Ago(-1), "zlxm_id", "fw91")["msg"]);

            // An open appointment of another case, which this save must leave with yd false.
            Run("insert into sj_fybj_yytz (yhid, yyid, daid, dwid, dyb, dybid, yyrq, yd, gb, gq, zt) values ('yh01', 'yy922', 'ycf92', 'dw01', 'sj_ycf_chkfzl_zljl', 'zl92', dateadd(day, -2, getdate()), 0, 0, 0, 0)");
            // Two service ids; the saved record lists both names in the same order. This save
            // brings jh91 to its planned count, so zlwc becomes true.
            JObject saved = Post("SaveRehabTreatmentRecord", "jhid", "jh91", "ycfid", "ycf94", "zlrq", Ago(1), "zlxm_id", "fw91,fw92",
                "zl_state", "完成治疗", "yyrq", DateTime.Now.AddDays(3).ToString("yyyy-MM-dd"));

            Assert.Equal("数据提交成功", (string)saved["msg"]);
            Assert.True((bool)saved["data"]["zlwc"]);
            Assert.Equal("盆底肌电刺激,产后康复操", (string)((JArray)Post("chkfZljlSearch", "jhid", "jh91", "ycfid", "ycf94")["data"]).Last(r => (string)r["sjid"] != "zl91")["zlxm_mc"]);
            // The rehab start time is filled in.
            Assert.NotEqual("", Sql("select kfzl_kssj from sj_ycf_chkfzl where ycfid='ycf94'"));
            // The yyrq sent creates an appointment classed as rehab treatment and tied to the new
            // record.
            Assert.Equal("产后康复治疗", Sql("select yyfl from sj_fybj_yytz where daid='ycf94'"));
            Assert.Equal("False", Sql("select yd from sj_fybj_yytz where yyid='yy922'"));
            string sjid = Sql("select sjid from sj_ycf_chkfzl_zljl where jhid='jh91' and sjid<>'zl91'");
            Assert.Equal("产后康复治疗", Sql("select yyfl from sj_fybj_yytz where dyb='sj_ycf_chkfzl_zljl' and dybid='" + sjid + "'"));
        }

        [Fact]
        public void TheAssessmentOfACompletedPlanClosesTheRehabAndTheCase()
        {
            // jh92 reports 治疗完成, yet its closing assessment is refused below as unfinished.
            Assert.Equal("治疗完成", (string)Post("chkfKfpgInit", "jhid", "jh92", "ycfid", "ycf94")["data"]["zlwc_state"]);
            Assert.Equal("未找到对应的治疗计划", (string)Post("chkfKfpgInit", "jhid", "jh92", "ycfid", "ycf91")["msg"]);
            Assert.Equal("当前阶段治疗尚未完成", (string)Post("SaveRehabAssessment", "jhid", "jh92", "ycfid", "ycf94", "zlwc_state", "完成并结案")["msg"]);

            // jh93's assessment ends rehab with kfzl_js=1 and closes the case. The reason is built
            // as fixed text plus zlwc_sm in parentheses.
            Assert.Equal("数据提交成功", (string)Post("SaveRehabAssessment", "jhid", "jh93", "ycfid", "ycf94", "zlwc_state", "完成并结案", "zlwc_sm", "腹直肌恢复")["msg"]);

            Assert.Equal("完成并结案", Sql("select kfzl_jslx from sj_ycf_chkfzl where ycfid='ycf94' and kfzl_js=1"));
            Assert.Equal("True", Sql("select ja from sj_ycf_jbzl where ycfid='ycf94'"));
            Assert.Equal("产后康复治疗结束(腹直肌恢复)", Sql("select ja_yy from sj_ycf_jbqk where ycfid='ycf94'"));
            // Once the case is closed, a further assessment is refused.
            Assert.Equal("当前产妇已治疗完成并结案,不能操作", (string)Post("SaveRehabAssessment", "jhid", "jh93", "ycfid", "ycf94", "zlwc_state", "完成并结案")["msg"]);
        }
    }
}
