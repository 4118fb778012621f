using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    /// <summary>Nursing plans of 蒙丽 (ck_hl1, bed 21 with its doctor 张医生, diagnosis zd_hl1, 二级护理) and 覃芳 (ck_hl2, zd_hl2; db/5_nursing.sql),
    /// made by 李护士 (czy02).</summary>
    public class NursingPlanHandlerTests : IClassFixture<Site>
    {
        private const string Plan = "ckid=ck_hl1&jhrq=2026-01-05&zrhsid=ry02&hlwt=分娩疼痛&hlmb=疼痛可耐受&hlcs=指导呼吸减痛";
        private readonly Site _site;

        public NursingPlanHandlerTests(Site site)
        {
            _site = site;
        }

        private JObject Call(string method, string form, string czyid = "czy02")
        {
            return _site.Post("NursingPlanHandler", method, "czyid=" + czyid, form);
        }

        [Fact]
        public void InitProposesAPlanFromTheLatestDiagnosis()
        {
            JToken d = Call("hljhInit", "ckid=ck_hl2")["data"];
            Assert.Equal("zd_hl2|产后3天,G1P1|覃芳|二级护理|未评估|ry02", d["zdid"] + "|" + d["bqzd"] + "|" + d["xm"] + "|" + d["hljb"] + "|" + d["bi_pgdj"] + "|" + d["zrhsid"]);
            Refused(Call("hljhInit", "ckid=nope"), "没有找到病人的入院记录");
        }

        /// <summary>A new plan marks the diagnosis, a changed care level goes to the admission, the bed's doctors get a notice; the planner
        /// alone deletes it, which clears the diagnosis's mark.</summary>
        [Fact]
        public void SaveNotifiesTheBedDoctorsAndSetsTheCareLevel()
        {
            Refused(Call("hljhSaveCallBack", Plan + "&hljb=一级护理"), "质控不能为空");
            Ok(Call("hljhSaveCallBack", Plan + "&hljb=一级护理&zkhsid=ry_hl1"), "护理计划提交成功");
            string jhid = Sql("select jhid from sj_ycf_ck_hljh where ckid='ck_hl1'");
            Assert.Equal("李护士|李护士|赵护士长|zd_hl1", Sql("select jhr, zrhs, zkhs, zdid from sj_ycf_ck_hljh where jhid='" + jhid + "'"));
            Assert.Equal("一级护理", Sql("select hljb from sj_ycf_ck_rydj where ckid='ck_hl1'"));
            Assert.Equal("True|" + jhid, Sql("select hljh, hljh_dybid from sj_ycf_ck_yszd where zdid='zd_hl1'"));
            Assert.Equal("张医生|一病区-21病人护理计划变更", Sql("select yd.xm, tz.bt from sj_fybj_tzxx tz join sj_fybj_tzxx_yd yd on yd.tzid=tz.tzid where tz.dyb='sj_ycf_ck_yszd' and tz.dybid='zd_hl1'"));
            // an edit without a care level sets the plan's level on an admission whose level differs
            Run("update sj_ycf_ck_rydj set hljb=N'二级护理' where ckid='ck_hl1'");
            Ok(Call("hljhSaveCallBack", Plan + "&jhid=" + jhid), "护理计划提交成功");
            Assert.Equal("一级护理", Sql("select hljb from sj_ycf_ck_rydj where ckid='ck_hl1'"));

            Ok(Call("hlxgSaveCallBack", "jhid=" + jhid + "&hlpj=疼痛减轻"), "数据提交成功");
            Assert.Equal("疼痛减轻", Sql("select hlpj from sj_ycf_ck_hljh where jhid='" + jhid + "'"));
            Refused(Call("hlxgSaveCallBack", "jhid=nope&hlpj=x"), "没有找到对应的护理计划");

            Refused(Call("hljhDeleteCallBack", "ckid=ck_hl1&zdid=zd_hl1&jhid=" + jhid, "czy01"), "非制定人不能删除");
            Ok(Call("hljhDeleteCallBack", "ckid=ck_hl1&zdid=zd_hl1&jhid=" + jhid), "护理计划删除成功");
            Assert.Equal("1", Sql("select zt from sj_ycf_ck_hljh where jhid='" + jhid + "'"));
            Assert.Equal("False|", Sql("select hljh, hljh_dybid from sj_ycf_ck_yszd where zdid='zd_hl1'"));
        }
    }
}
