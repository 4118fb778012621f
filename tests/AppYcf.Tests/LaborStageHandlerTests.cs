/*
 * Drives the labour-stage handler through the shared Site fixture as a recording nurse, then reads
 * the database back to check what each call wrote. Call sends every form with the nurse's query
 * unless another query is given. Stage builds a stage save whose record and start times share one
 * offset from now, and Delivery holds the delivery fields a second stage with a birth needs. In
 * the first test each step builds on the one before: the handover to the delivery room opens the
 * first stage, each stage save moves the admission's process on, and the handover back ends stage
 * editing. The other tests each start from their own seeded patient.
 */
using System;
using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    /// <summary>Labour stages and handovers on the ward ks_bq (db/5_inpatient.sql): 刘芳 ck_zy1 (in labour, a scarred uterus),
    /// 韦红 ck_zy5 (first stage cc_zy51, not filed), 周丽 ck_zy2 (back on the ward), 蒙燕 ck_zy3 (discharged); 李护士 czy02 records.</summary>
    public class LaborStageHandlerTests : IClassFixture<Site>
    {
        /// <summary>
        /// Operator and department sent in the query of every call; the handover test sends only
        /// the operator to get the other-department refusal.
        /// </summary>
        private const string Nurse = "czyid=czy02&czy_ksid=ks_bq";
        private readonly Site _site;

        public LaborStageHandlerTests(Site site)
        {
            _site = site;
        }

        private JObject Call(string method, string form, string query = Nurse)
        {
            return _site.Post("LaborStageHandler", method, query, form);
        }

        /// <summary>
        /// Times are relative to now in the handler's date-time text, so one test's steps stay in
        /// order: handover at -130 minutes, stages at -120, -40, -5 and -2, handover back at -1.
        /// </summary>
        private static string At(int minutes)
        {
            return DateTime.Now.AddMinutes(minutes).ToString("yyyy-MM-dd HH:mm:ss");
        }

        private JObject Stage(string ckid, string ccmc, int minutes, string form)
        {
            // Record time and start time get the same offset and the recorder is always ry02; the
            // extra form follows a trailing '&', so an empty form still ends the request with '&'.
            return Call("ccjlSaveCallBack", "ckid=" + ckid + "&ccmc=" + ccmc + "&jlsj=" + At(minutes) + "&kssj=" + At(minutes) + "&jlrid=ry02&" + form);
        }

        /// <summary>
        /// Delivery fields shared by the second-stage saves; jsysid names the midwife, and the
        /// second test leaves it out to get the refusal for an empty midwife.
        /// </summary>
        private const string Delivery = "fmfs=子宫下段横切口剖宫产&ysqk_q=清&hyqk=完整&gjls=无&hylscd=无&ts=双胎&jsysid=ry01";

        /// <summary>From the ward to the delivery room, the four stages (twins by caesarean at the second: the delivery record,
        /// the case file delivered, the history of the birth), and back to the ward.</summary>
        [Fact]
        public void FourStagesOfOnePatientFromTheWardAndBack()
        {
            // The ward-to-delivery-room handover is what puts the admission into the first stage,
            // as the next line checks.
            Ok(Call("jjjlSaveCallBack", "ckid=ck_zy1&zzmc=病房转待产室&tbhsid=ry02&jsksid=ks_cf&tbsj=" + At(-130)), "数据提交成功");
            Assert.Equal("第一产程", Sql("select process from sj_ycf_ck_rydj where ckid='ck_zy1'"));
            JToken init = Call("ccjlInit", "ckid=ck_zy1&ccmc=第一产程")["data"];
            // The stage record's membranes field and two fields of the patient's basic situation
            // are joined with '|' into one string to compare.
            Assert.Equal("未破|G2P0|瘢痕子宫", init["ccjl"]["tm"] + "|" + init["jbqk"]["ycc"] + "|" + init["jbqk"]["gwys"]);

            // Both fetal entries have an empty sjid, so both are new rows; the next line counts
            // them through dybid on this patient's stage records.
            Ok(Stage("ck_zy1", "第一产程", -120, "gk_dx=3&tm=未破&list=[{\"sjid\":\"\",\"tx\":\"140\",\"tfw\":\"LOA\"},{\"sjid\":\"\",\"tx\":\"145\",\"tfw\":\"ROA\"}]"), "第一产程数据提交成功");
            Assert.Equal("2", Sql("select count(*) from sj_ycf_cqjc_teqk t join sj_ycf_ck_ccjl c on c.ccid=t.dybid where c.ckid='ck_zy1' and t.dyb='sj_ycf_ck_ccjl'"));
            // A second stage with a birth time and the delivery fields writes, besides the stage
            // row, the delivery registration, the flags on admission and case file, the person's
            // obstetric history and a history row.
            Ok(Stage("ck_zy1", "第二产程", -40, "gk_dx=10&tm=已破&tm_pmsj=" + At(-40) + "&tm_pmfs=自破&fmsj=" + At(-10) + "&" + Delivery), "第二产程数据提交成功");
            // fmyz is not in the form, so the handler fills it; the doctor and hospital names come
            // from the ids sent.
            Assert.Equal("39+2|双胎|2|张医生|妇幼保健院|区县级医院", Sql("select fmyz, ts, ts2, jsys, jsyy, csddfl from sj_ycf_ck_fmdj where ckid='ck_zy1'"));
            Assert.Equal("第二产程|True", Sql("select process, fmdj from sj_ycf_ck_rydj where ckid='ck_zy1'"));
            Assert.Equal("True", Sql("select ckdj from sj_ycf_jbzl where ycfid='ycf_zy1'"));
            Assert.Equal("1|1|子宫下段横切口剖宫产", Sql("select ycs_cc, ycs_pgc, ycs_mcfmfs from sj_fybj_grxx where grid='gr_zy1'"));
            Assert.Equal("04150332876", Sql("select bsdm from sj_fybj_bsjl where dybid='gr_zy1' and dl='S'"));
            // The third stage writes the placenta fields onto the delivery registration the second
            // stage made.
            Ok(Stage("ck_zy1", "第三产程", -5, "tpmcqk=完整&tpmcfs=自然娩出&tpmcsj=" + At(-5) + "&tpmc_sl=2"), "第三产程数据提交成功");
            Assert.Equal("True|完整|2", Sql("select tpmc, tpmcqk, tpmc_sl from sj_ycf_ck_fmdj where ckid='ck_zy1'"));
            Ok(Stage("ck_zy1", "第四产程", -2, "cxl=200&gsqd=40&hyxz=无&hysz=无"), "第四产程数据提交成功");
            Assert.Equal("第四产程", Sql("select process from sj_ycf_ck_rydj where ckid='ck_zy1'"));

            Ok(Call("jjjlSaveCallBack", "ckid=ck_zy1&zzmc=产房转病房&tbhsid=ry02&jsksid=ks_bq&tbsj=" + At(-1)), "数据提交成功");
            // After the handover back, any stage save is refused, even one for the stage last
            // recorded.
            Assert.Equal("产后", Sql("select process from sj_ycf_ck_rydj where ckid='ck_zy1'"));
            Refused(Stage("ck_zy1", "第四产程", -1, ""), "病人已转入病房,产程数据不能修改");
        }

        /// <summary>A second stage without a birth time stays a first-stage row; one without the midwife is refused; the third
        /// stage wants the delivery record (its message kept before the record checks); only the recorder may submit.</summary>
        [Fact]
        public void StageChecksItsDeliveryFieldsAndRecorder()
        {
            // With a birth time but no jsysid, the second-stage save is refused before anything is
            // written.
            Refused(Stage("ck_zy5", "第二产程", -30, "fmsj=" + At(-10) + "&fmyz=40&fmfs=阴道自然分娩&ysqk_q=清&hyqk=完整&gjls=无&hylscd=无&ts=单胎"), "接生医生不能为空");
            Refused(Call("ccjlSaveCallBack", "ckid=ck_zy5&ccmc=第三产程"), "还没有提交第二产程的分娩信息");
            // Same operator query as Stage, but recorder ry01 instead of ry02, and the save is
            // refused.
            Refused(Call("ccjlSaveCallBack", "ckid=ck_zy5&ccmc=第一产程&jlsj=" + At(-5) + "&jlrid=ry01"), "非登记人不能提交");
            // Ruptured membranes need a rupture time.
            Refused(Stage("ck_zy5", "第一产程", -5, "tm=已破"), "破膜时间不能为空");

            // Without fmsj the second-stage request is saved as a first-stage row, under the
            // first-stage success message.
            Ok(Stage("ck_zy5", "第二产程", -30, "gk_dx=8"), "第一产程数据提交成功");
            // ksbz is not in the form; the handler fills it for the new row with dilation 8.
            Assert.Equal("第一产程|宫口开大4cm", Sql("select ccmc, ksbz from sj_ycf_ck_ccjl where ckid='ck_zy5' and gk_dx=8"));
            // The edit below sends no kssj, and the start time read here must be the same after
            // it.
            string start = Sql("select kssj from sj_ycf_ck_ccjl where ccid='cc_zy51'");
            Ok(Call("ccjlSaveCallBack", "ckid=ck_zy5&ccmc=第一产程&ccid=cc_zy51&jlsj=" + At(-1) + "&jlrid=ry02&gk_dx=5"), "第一产程数据提交成功");
            Assert.Equal(start, Sql("select kssj from sj_ycf_ck_ccjl where ccid='cc_zy51'"));
        }

        [Fact]
        public void OnlyTheCurrentStageOfAPatientStillInLabourIsDeleted()
        {
            // cc_zy51 is a first-stage row; naming it as the second stage gets the refusal for
            // history data.
            Refused(Call("ccjlDelete", "ckid=ck_zy5&ccid=cc_zy51&ccmc=第二产程"), "历史产程数据不能删除");
            // A patient back on the ward: deleting is refused whatever the stage.
            Refused(Call("ccjlDelete", "ckid=ck_zy2&ccid=cc_zy24&ccmc=第四产程"), "病人已转入病房,产程数据不能删除");
            Refused(Call("ccjlDelete", "ckid=ck_zy5&ccid=nope&ccmc=第一产程"), "没有找到产程信息");

            // Deleting is soft: the row stays and zt becomes 1, as the next line reads.
            Ok(Call("ccjlDelete", "ckid=ck_zy5&ccid=cc_zy51&ccmc=第一产程"), "第一产程数据删除成功");
            Assert.Equal("1", Sql("select zt from sj_ycf_ck_ccjl where ccid='cc_zy51'"));
        }

        [Fact]
        public void HandoverIsForTheWardsOwnPatientsStillInHospital()
        {
            // A discharged patient is refused before the other handover checks.
            Refused(Call("jjjlSaveCallBack", "ckid=ck_zy3&zzmc=病房转待产室"), "已出院病人不需要登记");
            Refused(Call("jjjlSaveCallBack", "ckid=ck_zy5&zzmc=病房转待产室", "czyid=czy02"), "非本科室病人不能登记");
            // zzmc outside the known transfer kinds is refused.
            Refused(Call("jjjlSaveCallBack", "ckid=ck_zy5&zzmc=转科"), "转诊分类不明确");
            // A handing-over nurse other than ry02 is refused for this operator.
            Refused(Call("jjjlSaveCallBack", "ckid=ck_zy5&zzmc=病房转待产室&tbhsid=ry01&jsksid=ks_cf"), "非交接人不能修改");

            // xdbl=true is stored as '是', and the department names are filled from the ids.
            JObject saved = Call("jjjlSaveCallBack", "ckid=ck_zy5&zzmc=病房转待产室&tbhsid=ry02&jsksid=ks_cf&xdbl=true");
            Ok(saved, "数据提交成功");
            Assert.Equal("sj_ycf_ck_ccjl|产科病区|产房|是", Sql("select dyb, tbksmc, jsksmc, xdbl from sj_ycf_ck_ccjl_jjjl where jjid='" + saved["data"]["jjid"] + "'"));
            // While the first ward-to-delivery handover stands, a second one is refused as a
            // duplicate.
            Refused(Call("jjjlSaveCallBack", "ckid=ck_zy5&zzmc=病房转待产室&tbhsid=ry02&jsksid=ks_cf"), "已有转出申请,请勿重复转出");
        }
    }
}
