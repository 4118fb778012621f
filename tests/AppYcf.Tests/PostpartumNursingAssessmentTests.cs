/*
 * Tests the nursing assessment and its six risk forms for ck_hl1 before birth and ck_hl2 after it,
 * as czy02 by default. Assess saves a base assessment and returns its pgid. SaveForms then posts
 * all six risk forms against that pgid in one call, so every risk test calls Assess first. The
 * checks read stored rows back, chiefly the admission row in sj_ycf_ck_rydj, which carries the
 * current assessment id and each form's flag, level and score.
 */
using System;
using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    /// <summary>Nursing and risk assessments by 李护士 (czy02, 产科 ks01) of 蒙丽 (ck_hl1, before birth, G2P1 in her case file) and 覃芳
    /// (ck_hl2, three days after a natural birth, newborn et_hl1; db/5_nursing.sql); 张医生 (czy01) is not the assessor.</summary>
    public class PostpartumNursingAssessmentTests : IClassFixture<Site>
    {
        private static readonly string Earlier = DateTime.Now.AddHours(-1).ToString("s");
        private readonly Site _site;

        public PostpartumNursingAssessmentTests(Site site)
        {
            _site = site;
        }

        /// <summary>
        /// The third argument replaces the whole query, so a test can switch operator or add
        /// czy_ksid.
        /// </summary>
        private JObject Call(string method, string form, string query = "czyid=czy02")
        {
            return _site.Post("PostpartumNursingAssessment", method, query, form);
        }

        private string Assess(string ckid, string form = "")
        {
            // Sends nurse ry02, a date an hour back and temperature 36.7. Extra fields follow the
            // trailing & and can override nothing sent before them only by repeating a name.
            JObject result = Call("hlpgSaveCallBack", "ckid=" + ckid + "&pgysid=ry02&pgrq=" + Earlier + "&tw=36.7&" + form);
            Ok(result, "数据提交成功");
            return (string)result["data"]["pgid"];
        }

        /// <summary>The six forms, each scored by item: 自理 95, 跌倒 2, VTE w21+w11, 压疮 18, T管 T3, 导管 a urinary catheter.</summary>
        private void SaveForms(string pgid)
        {
            // The field prefixes bi, dd, vte, yc, tt and dg select the form. WW and TT are comma
            // lists of the chosen items, and IDG, IIDG and IIIDG are the catheter groups.
            Ok(Call("fxpgSaveCallBack", "ckid=ck_hl2&pgid=" + pgid + "&bi_pgysid=ry02&bi_pgzf=95&bi_pgdj=轻度依赖&bi_js=10&dd_pgysid=ry02&dd_pgzf=2&dd_pgdj=低危&dd_dd=1"
                + "&vte_pgysid=ry02&vte_pgzf=3&vte_pgdj=中危&WW=w21,w11&yc_pgysid=ry02&yc_pgzf=18&yc_pgdj=低危&yc_gj=3&yc_gyjh=每2小时翻身"
                + "&tt_pgysid=ry02&tt_pgzf=3&tt_pgdj=低危&TT=T3&dg_pgysid=ry02&dg_pgzf=1&dg_pgdj=低危&IDG=无&IIDG=无&IIIDG=导尿管&YS=正常&QT=无"), "数据提交成功");
        }

        [Fact]
        public void InitTakesTheSpecialistFormBeforeBirthAndTheBleedingAndNewbornFormsAfter()
        {
            JToken d = Call("hlpgInit", "ckid=ck_hl1&grid=gr_hl1")["data"];
            // Before birth fmdj is False, and the specialist fields, the earlier delivery mode and
            // bmi are filled from the case file.
            Assert.Equal("False|2|1|自然分娩|25.39|ry02", d["smtz"]["fmdj"] + "|" + d["stqk"]["yc"] + "|" + d["stqk"]["cc"] + "|" + d["smtz"]["jwfmfs"] + "|" + d["smtz"]["bmi"] + "|" + d["pgysid"]);
            d = Call("hlpgInit", "ckid=ck_hl2&grid=gr_hl2")["data"];
            Assert.Equal("True|无伤口|无|流质|et_hl1", d["smtz"]["fmdj"] + "|" + d["smtz"]["skqk"] + "|" + d["smtz"]["el"] + "|" + d["smtz"]["jsqk"] + "|" + d["smtz"]["xsedata"][0]["etid"]);
            // Per-newborn keys carry the etid suffix, so twet_hl1 exists even before a value is
            // entered.
            Assert.True(((JObject)d["smtz"]).ContainsKey("twet_hl1"));
        }

        [Fact]
        public void AfterBirthTheAssessmentKeepsTheBleedingAndNewbornForms()
        {
            Refused(Call("hlpgSaveCallBack", "ckid=ck_hl2&pgysid=ry02&pgrq=" + DateTime.Now.AddDays(1).ToString("s")), "评估日期不能大于当前日期");
            // czy_ksid=ks_bq puts the operator in a ward other than the patient's ks01, so the
            // save is refused.
            Refused(Call("hlpgSaveCallBack", "ckid=ck_hl2&pgysid=ry02", "czyid=czy02&czy_ksid=ks_bq"), "非本科室病人不能评估");
            string pgid = Assess("ck_hl2", "zgss=好&gg=2&el=血性恶露&twet_hl1=36.8&fyet_hl1=好");
            // The admission row now points at this assessment through hlpg and pgid.
            Assert.Equal("True|" + pgid, Sql("select hlpg, pgid from sj_ycf_ck_rydj where ckid='ck_hl2'"));
            JToken d = Call("PgbLoad", "pgid=" + pgid)["data"];
            Assert.Equal("产后|李护士|2|血性恶露|覃芳之子|36.8|好", d["pgsd"] + "|" + d["pgys"] + "|" + d["chpg"]["gg"] + "|" + d["chpg"]["el"] + "|" + d["xsepg"][0]["xm"] + "|" + d["xsepg"][0]["tw"] + "|" + d["xsepg"][0]["fy"]);
            // A newer assessment makes the first pgid a past one, which can no longer be edited.
            Assess("ck_hl2");
            Refused(Call("hlpgSaveCallBack", "ckid=ck_hl2&pgid=" + pgid), "历史评估不能修改");
        }

        [Fact]
        public void BeforeBirthTheAssessmentKeepsTheSpecialistFormAndFetuses()
        {
            // The fetus list is URL-escaped JSON. An empty sjid creates the row, and the new sjid
            // is then read back from PgbLoad.
            string pgid = Assess("ck_hl1", "yc=2&cc=1&ts=双胎&gs=规律&gkzk_dx=3&list=" + Uri.EscapeDataString("[{\"sjid\":\"\",\"tfw\":\"LOA\",\"xl\":\"138\"}]"));
            JToken d = _site.Call("PostpartumNursingAssessment", "PgbLoad", "czyid=czy02&pgid=" + pgid)["data"];
            // yz 38 is not in the form; it comes from the patient's gestation.
            Assert.Equal("2|1|2|规律|38|LOA|138", d["zkpg"]["yc"] + "|" + d["zkpg"]["cc"] + "|" + d["zkpg"]["ts"] + "|" + d["zkpg"]["gs"] + "|" + d["zkpg"]["yz"] + "|" + d["telist"][0]["tfw"] + "|" + d["telist"][0]["xl"]);
            string sjid = (string)d["telist"][0]["sjid"];
            // Saving again with the same pgid and sjid edits the fetus row, changing xl from 138
            // to 142.
            Assess("ck_hl1", "pgid=" + pgid + "&list=" + Uri.EscapeDataString("[{\"sjid\":\"" + sjid + "\",\"tfw\":\"LOA\",\"xl\":\"142\"}]"));
            SqlSoon("select count(*) from rz_sj_ycf_cqjc_teqk where sjid='" + sjid + "' and rz_czfs='edit'", "2");
            // Both edit log rows hold 138, the heart rate from before this edit.
            Assert.Equal("138;138", Rows("select xl from rz_sj_ycf_cqjc_teqk where sjid='" + sjid + "' and rz_czfs='edit'"));
        }

        /// <summary>Each form stores its item scores and the admission its level; the init shows the latest forms, else empty ones.</summary>
        [Fact]
        public void RiskFormsAreScoredFromTheirItemsAndLevelTheAdmission()
        {
            Refused(Call("FxpgInit", "ckid=nope"), "没有对应的入院登记信息");
            string pgid = Assess("ck_hl2");
            JToken d = Call("FxpgInit", "ckid=ck_hl2")["data"];
            // Before any form is saved, FxpgInit returns empty defaults (无, w0, T0) tied to the
            // current pgid and named after the assessment's nurse.
            Assert.Equal("无|w0|T0|李护士|" + pgid, d["dg"]["IDG"] + "|" + d["vte"]["WW"] + "|" + d["tt"]["TT"] + "|" + d["bi"]["bi_pgys"] + "|" + d["pgid"]);

            SaveForms(pgid);
            Assert.Equal("轻度依赖|95|低危|2|中危|3|低危|18|低危|3|低危|1", Sql("select zl_fxpg_dj, zl_fxpg_zf, dd_fxpg_dj, dd_fxpg_zf, vte_fxpg_dj, vte_fxpg_zf, yc_fxpg_dj, yc_fxpg_zf,"
                + " tt_fxpg_dj, tt_fxpg_zf, dg_fxpg_dj, dg_fxpg_zf from sj_ycf_ck_rydj where ckid='ck_hl2'"));
            // Each chosen VTE item stores its own score (w21 gives 2, w11 gives 1, 3 in total),
            // and unchosen items stay empty.
            Assert.Equal("2|1|", Sql("select vte_w21, vte_w11, vte_w0 from sj_ycf_ck_pgb_vte where pgid='" + pgid + "'"));
            // tt_T3 stores 3. dg_I is 0 for 无, while dg_III_dng is 1 for the urinary catheter.
            Assert.Equal("3|0|1|每2小时翻身", Sql("select tt.tt_T3, dg.dg_I, dg.dg_III_dng, yc.yc_gyjh from sj_ycf_ck_pgb_tt tt, sj_ycf_ck_pgb_dg dg, sj_ycf_ck_pgb_yc yc"
                + " where tt.pgid='" + pgid + "' and dg.pgid=tt.pgid and yc.pgid=tt.pgid"));
            d = Call("FxpgInit", "ckid=ck_hl2")["data"];
            Assert.Equal("w21,w11|T3|导尿管|无", d["vte"]["WW"] + "|" + d["tt"]["TT"] + "|" + d["dg"]["IIIDG"] + "|" + d["dg"]["IDG"]);
            // A pgid other than the admission's current one is refused.
            Refused(Call("fxpgSaveCallBack", "ckid=ck_hl2&pgid=old&bi_pgysid=ry02"), "历史风险评估不能修改");
        }

        [Fact]
        public void AVteItemFromW110OnDoesNotChooseW11()
        {
            string pgid = Assess("ck_hl2");
            // Only w113 is chosen, so vte_w11 must stay empty; a match on the w11 prefix would set
            // it as well.
            Ok(Call("fxpgSaveCallBack", "ckid=ck_hl2&pgid=" + pgid + "&vte_pgysid=ry02&vte_pgzf=1&vte_pgdj=低危&WW=w113"), "数据提交成功");
            Assert.Equal("|1", Sql("select vte_w11, vte_w113 from sj_ycf_ck_pgb_vte where pgid='" + pgid + "'"));
        }

        [Fact]
        public void OnlyTheAssessorDeletesAFormWhichClearsItsLevel()
        {
            string pgid = Assess("ck_hl2");
            SaveForms(pgid);
            // Each entry gives the handler, the method, the table suffix and the admission's
            // column prefix. The bi form is levelled under zl on the admission.
            foreach (string form in new[] { "CatheterAssessment dgpgDelete dg dg", "VteRiskAssessment vteDelete vte vte", "TemperatureAssessment ttDelete tt tt",
                "PressureUlcerAssessmentHandler ycDelete yc yc", "PgbBiHandler biDelete bi zl", "PgbDdHandler ddDelete dd dd" })
            {
                string[] f = form.Split(' ');
                // The id column is the suffix plus id, for example dgid in sj_ycf_ck_pgb_dg.
                string id = Sql("select " + f[2] + "id from sj_ycf_ck_pgb_" + f[2] + " where pgid='" + pgid + "'");
                Refused(_site.Call(f[0], f[1], "czyid=czy01&" + f[2] + "id=" + id), "非评估人不能删除");
                Ok(_site.Call(f[0], f[1], "czyid=czy02&" + f[2] + "id=" + id), "数删除成功");
                // After each delete the admission's flag for that form is False and its level and
                // score are empty. The other forms are checked in later rounds of the loop.
                Assert.Equal("False||", Sql("select " + f[3] + "_fxpg, " + f[3] + "_fxpg_dj, " + f[3] + "_fxpg_zf from sj_ycf_ck_rydj where ckid='ck_hl2'"));
            }
        }

        /// <summary>The current assessment's delete takes its forms and clears the admission's assessment and levels.</summary>
        [Fact]
        public void OnlyTheAssessorDeletesTheAssessment()
        {
            string pgid = Assess("ck_hl2");
            SaveForms(pgid);
            // czy01 did not assess, so the delete is refused and the forms stay in place for the
            // next step.
            Refused(Call("hlpgDeleteCallBack", "ckid=ck_hl2&pgid=" + pgid, "czyid=czy01"), "非评估人不能删除");
            Ok(Call("hlpgDeleteCallBack", "ckid=ck_hl2&pgid=" + pgid), "护理评估删除完成");
            Assert.Equal("1|1", Sql("select hlpg.zt, chpg.zt from sj_ycf_ck_hlpg hlpg join sj_ycf_ck_hlpg_chpg chpg on chpg.pgid=hlpg.pgid where hlpg.pgid='" + pgid + "'"));
            // Risk form rows are removed outright, while the assessment and its bleeding form keep
            // their rows with zt 1.
            Assert.Equal("0", Sql("select count(*) from sj_ycf_ck_pgb_vte where pgid='" + pgid + "'"));
            Assert.Equal("False||False", Sql("select hlpg, pgid, vte_fxpg from sj_ycf_ck_rydj where ckid='ck_hl2'"));
            // With no current assessment on the admission, the risk init is refused.
            Refused(Call("FxpgInit", "ckid=ck_hl2"), "需要登记评估信息才能进行风险评估");
        }
    }
}
