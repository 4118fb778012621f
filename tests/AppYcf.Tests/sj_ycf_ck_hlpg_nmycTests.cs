/*
 * Tests the handler for unavoidable pressure-ulcer declarations. It covers init and read of a
 * declaration with its conditions, assessments and follow-ups, then declaring, searching and
 * deleting. It also covers auditing and releasing, and their effect on the admission record's risk
 * flag. Posts run as czy02 unless a test passes czy01 for another person's or the auditor's
 * actions. Ok and Refused take the reply and its expected message.
 */
using System;
using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    /// <summary>Unavoidable pressure-ulcer declarations: 李护士 (czy02) declares for 蒙丽 (ck_hl1), 张医生 (czy01) audits and releases;
    /// 覃芳's audited declaration nmyc_hl1 with an assessment and a follow-up; the head nurse 赵护士长 (db/5_nursing.sql).</summary>
    public class sj_ycf_ck_hlpg_nmycTests : IClassFixture<Site>
    {
        private readonly Site _site;

        public sj_ycf_ck_hlpg_nmycTests(Site site)
        {
            _site = site;
        }

        /// <summary>
        /// Calls default to czy02, the declaring operator.
        /// </summary>
        private JObject Call(string method, string form, string czyid = "czy02")
        {
            return _site.Post("sj_ycf_ck_hlpg_nmyc", method, "czyid=" + czyid, form);
        }

        [Fact]
        public void InitAndReadShowTheConditionsAndTheLatestAssessments()
        {
            // A new declaration for ck_hl1 proposes the operator's person ry02 as declarer, with
            // no sjid and no conditions yet.
            JToken d = Call("nmycInit", "ckid=ck_hl1")["data"];
            Assert.Equal("ry02||", d["sbrid"] + "|" + d["sjid"] + "|" + d["bbtj"]);
            // For an existing declaration, init returns its condition codes joined by commas.
            d = Call("nmycInit", "ckid=ck_hl2&sjid=nmyc_hl1")["data"];
            Assert.Equal("QPTW_TZBW|SZ", d["bbtj"] + "|" + d["xztj"]);
            d = Call("nmycRead", "sjid=nmyc_hl1")["data"];
            // Read renders the codes as labelled texts and brings back one assessment and one
            // follow-up.
            Assert.Equal("ZY1302|14|中危|1x2cm|每2小时翻身|继续翻身,加强营养|⑧生命体征不稳定|④全身高度水肿|1|1", d["zyh"] + "|" + d["pgzf"] + "|" + d["pgdj"] + "|" + d["yc_mj"]
                + "|" + d["gyjh"] + "|" + d["sfjy"] + "|" + d["bbtj"] + "|" + d["xztj"] + "|" + ((JArray)d["pglist"]).Count + "|" + ((JArray)d["sflist"]).Count);
        }

        /// <summary>The head nurses get a notice; one open declaration a patient; the declarer alone changes or deletes it.</summary>
        [Fact]
        public void SaveSearchAndDeleteADeclaration()
        {
            // Condition codes are posted comma-separated, and sbsj uses the sortable "s" format,
            // one hour back.
            Ok(Call("nmycSaveCallBack", "ckid=ck_hl1&sbrid=ry02&sbsj=" + DateTime.Now.AddHours(-1).ToString("s") + "&bbtj=QPTW,QPTW_PT&xztj=DXBSJ"), "数据提交成功");
            string sjid = Sql("select sjid from sj_ycf_ck_hlpg_nmyc where ckid='ck_hl1' and zt=0");
            // Each posted code sets its own boolean column, for example QPTW_PT sets bbtj_qptw_pt.
            Assert.Equal("李护士|True|True", Sql("select sbr, bbtj_qptw_pt, xztj_dxbsj from sj_ycf_ck_hlpg_nmyc where sjid='" + sjid + "'"));
            // The notice goes to the head nurse under the declaration's title, linked by dybid.
            Assert.Equal("赵护士长|难免压疮申报", Sql("select yd.xm, tz.bt from sj_fybj_tzxx tz join sj_fybj_tzxx_yd yd on yd.tzid=tz.tzid where tz.dybid='" + sjid + "'"));
            // The patient already has an open declaration, so a second one is refused.
            Refused(Call("nmycSaveCallBack", "ckid=ck_hl1&sbrid=ry02&bbtj=QPTW"), "当前病人已提交难免压疮申请，不能重复提交");
            Refused(Call("nmycSaveCallBack", "ckid=ck_hl1&sjid=" + sjid + "&xztj=GL", "czy01"), "非申报人不能修改");
            // Naming ry01 as declarer still does not let czy01 change another person's
            // declaration.
            Refused(Call("nmycSaveCallBack", "ckid=ck_hl1&sjid=" + sjid + "&xztj=GL&sbrid=ry01", "czy01"), "非申报人不能修改");

            // DSH lists declarations awaiting audit, with their codes shown as labels.
            JToken d = Call("nmycSearch", "nmycStatus=DSH")["data"];
            Assert.Equal("1|蒙丽|⑤偏瘫|⑤大小便失禁", d["total"] + "|" + d["rows"][0]["xm"] + "|" + d["rows"][0]["bbtj"] + "|" + d["rows"][0]["xztj"]);

            Refused(Call("nmycDeleteCallBack", "ckid=ck_hl1&sjid=" + sjid, "czy01"), "非本人申报数据不能删除");
            Ok(Call("nmycDeleteCallBack", "ckid=ck_hl1&sjid=" + sjid), "数据删除成功");
            // Deletion only sets zt to 1.
            Assert.Equal("1", Sql("select zt from sj_ycf_ck_hlpg_nmyc where sjid='" + sjid + "'"));
        }

        /// <summary>An audit marks the patient at risk, a release clears it; a release needs the audit, an audited declaration stays.</summary>
        [Fact]
        public void AuditThenReleaseADeclaration()
        {
            Ok(Call("nmycSaveCallBack", "ckid=ck_hl1&sbrid=ry02&bbtj=QPTW,QPTW_HM"), "数据提交成功");
            string sjid = Sql("select sjid from sj_ycf_ck_hlpg_nmyc where ckid='ck_hl1' and zt=0");
            // A release before audit is refused, and the message names the patient.
            Refused(Call("nmycJcCallBack", "sjid=" + sjid + "&jc_yy=x", "czy01"), "蒙丽的高危压疮申报信息还未审核");
            // sjid takes a comma-separated list. The unknown "nope" counts as one failure beside
            // one success.
            Ok(Call("nmycShCallBack", "sjid=" + sjid + ",nope&shyj=符合难免压疮条件", "czy01"), "审核完成,成功:1条,失败:1条");
            // The audit records the auditor and sets ry_yc_gw on the patient's admission record.
            Assert.Equal("True|张医生|True", Sql("select nmyc.sh, nmyc.shr, rydj.ry_yc_gw from sj_ycf_ck_hlpg_nmyc nmyc join sj_ycf_ck_rydj rydj on rydj.ckid=nmyc.ckid where nmyc.sjid='" + sjid + "'"));
            // Once audited, the declaration cannot be deleted.
            Refused(Call("nmycDeleteCallBack", "ckid=ck_hl1&sjid=" + sjid), "已审核的申报信息不能删除");
            Ok(Call("nmycJcCallBack", "sjid=" + sjid + "&jc_yy=病情好转&jc_qk=皮肤完好", "czy01"), "解除成功,成功:1条,失败:0条");
            // The release keeps its reason and clears ry_yc_gw.
            Assert.Equal("True|病情好转|False", Sql("select nmyc.jc, nmyc.jc_yy, rydj.ry_yc_gw from sj_ycf_ck_hlpg_nmyc nmyc join sj_ycf_ck_rydj rydj on rydj.ckid=nmyc.ckid where nmyc.sjid='" + sjid + "'"));
        }
    }
}
