/*
 * Covers the surgical checklist and the surgical risk assessment of checkup ck_hl2: init defaults,
 * validation, save, reload and delete. Each save is a form post. The tests then read the stored
 * rows with Sql to check the names filled in from staff ids and the derived process or grade.
 * Saved times use Earlier, one hour back, in sortable ISO form.
 */
using System;
using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    /// <summary>Surgical safety checklists and risk assessments of 覃芳 (ck_hl2; db/5_nursing.sql): 张医生 (czy01) operates and
    /// anaesthetises, 李护士 (czy02) circulates.</summary>
    public class SurgicalChecklistHandlerTests : IClassFixture<Site>
    {
        private static readonly string Earlier = DateTime.Now.AddHours(-1).ToString("s");
        /// <summary>
        /// Fields shared by every checklist save. In the stored rows, ry01 and ry02 resolve to 张医生
        /// and 李护士.
        /// </summary>
        private const string Checklist = "ckid=ck_hl2&mzfs=腰硬联合麻醉&ss_ys_id=ry01&mz_ys_id=ry01&xh_hs_id=ry02";
        private readonly Site _site;

        public SurgicalChecklistHandlerTests(Site site)
        {
            _site = site;
        }

        /// <summary>
        /// The operator defaults to czy01, the doctor; passing czy02 acts as the nurse.
        /// </summary>
        private JObject Call(string method, string form, string czyid = "czy01")
        {
            return _site.Post("SurgicalChecklistHandler", method, "czyid=" + czyid, form);
        }

        /// <summary>A new checklist offers all three parts with their defaults; a saved one the parts it has, its process the last part saved.</summary>
        [Fact]
        public void SaveAndDeleteAChecklistWithItsParts()
        {
            JToken d = Call("sshcdInit", "ckid=ck_hl2")["data"];
            Assert.Equal("覃芳|mz,sq,sh|是|恢复室", d["xm"] + "|" + d["hcdState"] + "|" + d["mzhcd"]["mz_brxx_qr"] + "|" + d["shhcd"]["sh_hzqx"]);
            Refused(Call("sshcdSaveCallBack", Checklist + "&hcdState=mz"), "手术方式不能为空");
            Ok(Call("sshcdSaveCallBack", Checklist + "&ssfs=会阴裂伤修补术&ssrq=" + Earlier + "&hcdState=mz,sq&mz_brxx_qr=否&sq_qt=无"), "数据提交成功");
            string hcid = Sql("select hcid from sj_ycf_ck_sshcd where ckid='ck_hl2'");
            Assert.Equal("会阴裂伤修补术|张医生|李护士|手术前", Sql("select ssfs, ss_ys_xm, xh_hs_xm, process from sj_ycf_ck_sshcd where hcid='" + hcid + "'"));
            d = Call("sshcdInit", "ckid=ck_hl2&hcid=" + hcid)["data"];
            // A saved checklist's hcdState lists the parts it has, here mz and sq, each followed
            // by a comma. A new checklist shows mz,sq,sh instead.
            Assert.Equal("mz,sq,|否|" + hcid, d["hcdState"] + "|" + d["mzhcd"]["mz_brxx_qr"] + "|" + d["objKey"]["hcid"]);

            Refused(Call("sshcdDeleteCallBack", "hcid=nope"), "没有找到核查单信息");
            Ok(Call("sshcdDeleteCallBack", "hcid=" + hcid), "数据提交成功");
            // Deleting sets zt to 1 on the checklist and on both of its saved parts, which one
            // join checks together.
            Assert.Equal("1|1|1", Sql("select ss.zt, mz.zt, sq.zt from sj_ycf_ck_sshcd ss join sj_ycf_ck_sshcd_mz mz on mz.hcid=ss.hcid join sj_ycf_ck_sshcd_sq sq on sq.hcid=ss.hcid where ss.hcid='" + hcid + "'"));
        }

        /// <summary>The NNIS grade before the operation is the sum of the anaesthesia, wound and duration scores; a responsible signer deletes.</summary>
        [Fact]
        public void SaveAndDeleteARiskAssessment()
        {
            JToken d = Call("ssfxInit", "ckid=ck_hl2")["data"];
            Assert.Equal("P1|I|T1|mz,ss,hs,ys", d["mzpg"]["mzfj"] + "|" + d["sspg"]["ssqkqjcd"] + "|" + d["sspg"]["ssyjcxsj"] + "|" + d["pgbState"]);
            // An empty mzfj is refused while mz is listed in pgbState.
            Refused(Call("ssfxSaveCallBack", "ckid=ck_hl2&ssmc=会阴裂伤修补术&pgbState=mz&mzfj="), "麻醉分级不能为空");
            Ok(Call("ssfxSaveCallBack", "ckid=ck_hl2&ssmc=会阴裂伤修补术&pgbState=mz,ss&mzfj=P2&mzpf=1&mzysid=ry01&mzysqmrq=" + Earlier
                + "&ssqkqjcd=II&ssqkqjcdpf=1&ssyjcxsj=T1&ssyjcxsjpf=0&ssysid=ry01"), "数据提交成功");
            string pgid = Sql("select pgid from sj_ycf_ck_ssfxpgb where ckid='ck_hl2'");
            // The grade 2 is the anaesthesia score 1 plus the wound score 1 plus the duration
            // score 0.
            Assert.Equal("张医生|张医生|2", Sql("select mzys, ssys, sqnnisfj from sj_ycf_ck_ssfxpgb where pgid='" + pgid + "'"));
            d = Call("ssfxInit", "ckid=ck_hl2&pgid=" + pgid)["data"];
            Assert.Equal("P2|II|2|mz,ss,hs,ys", d["mzpg"]["mzfj"] + "|" + d["sspg"]["ssqkqjcd"] + "|" + d["sspg"]["sqnnisfj"] + "|" + d["pgbState"]);

            // Both signers of this assessment are ry01, so czy02 is refused and the doctor then
            // deletes it.
            Refused(Call("ssfxDeleteCallBack", "ckid=ck_hl2&pgid=" + pgid, "czy02"), "非责任人不能删除");
            Ok(Call("ssfxDeleteCallBack", "ckid=ck_hl2&pgid=" + pgid), "数据删除成功");
            Assert.Equal("1", Sql("select zt from sj_ycf_ck_ssfxpgb where pgid='" + pgid + "'"));
        }
    }
}
