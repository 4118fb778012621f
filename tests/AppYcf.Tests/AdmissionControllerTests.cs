/*
 * Drives the admission controller through admitting, changing beds, discharging, the ward lists
 * and dashboard, the record views and the register. Each test posts a form through the shared Site
 * fixture and then checks the JSON reply and the rows the database holds afterwards, comparing the
 * selected columns joined by |. Call fixes the ward ks_bq and an operator in the query string.
 * Tests that change patients use their own patients and beds. The list checks use Rows to narrow
 * each grid to the Fixed patients, so the order in which tests run does not change their
 * expectations.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    /// <summary>Admission, bed change, discharge and the ward desk of the ward ks_bq (db/5_inpatient.sql): 刘芳 ck_zy1 (in labour),
    /// 周丽 ck_zy2 (twins yesterday, with every kind of ward record), 蒙燕 ck_zy3 (discharged), 蓝静 ck_zy4 (delivered), 韦红 ck_zy5 (first stage).
    /// 张医生 (czy01) is their bed doctor and 李护士 (czy02) their nurse, both working in ks_bq.</summary>
    public class AdmissionControllerTests : IClassFixture<Site>
    {
        /// <summary>
        /// Query-string prefix for every Call: it sets the operator's department to ks_bq and must
        /// end with czyid= because the operator id is appended directly after it.
        /// </summary>
        private const string Ward = "czy_ksid=ks_bq&czyid=";
        /// <summary>
        /// Only these patients count in list assertions, so rows of patients that other tests
        /// admit, register or discharge (the new registration, ck_zy4) never reach the compared
        /// strings.
        /// </summary>
        private static readonly string[] Fixed = { "ck_zy1", "ck_zy2", "ck_zy5" };
        private readonly Site _site;

        public AdmissionControllerTests(Site site)
        {
            _site = site;
        }

        /// <summary>
        /// Posts form to an AdmissionController method as an operator of ward ks_bq; the default
        /// czy02 acts as the ward nurse and passing czy01 acts as the bed doctor.
        /// </summary>
        private JObject Call(string method, string form, string czyid = "czy02")
        {
            return _site.Post("AdmissionController", method, Ward + czyid, form);
        }

        /// <summary>The ckids of the rows of a grid, of the patients no other test changes</summary>
        private static string Rows(JObject result, string key = "ckid")
        {
            // Reads the key of each row, keeps only values in Fixed, sorts them and joins them
            // with commas; rows ck_zy5, ck_zy4, ck_zy1 give ck_zy1,ck_zy5, and a grid with none of
            // them gives the empty string.
            return string.Join(",", result["data"]["rows"].Select(r => (string)r[key]).Where(Fixed.Contains).OrderBy(k => k));
        }

        [Fact]
        public void AdmitsTheSlipOfReferralHandlerOnItsBedAndTellsTheDoctor()
        {
            // A referral slip is created first as czy01, with receiving ward ks_bq and bed bc_cp1;
            // its zzid is the sjid the admission methods take.
            JObject slip = _site.Post("ReferralHandler", "zzjlSaveCallBack", "czyid=czy01",
                "APPTYPE=PC&mkid=204&daid=ycf_cp1&grid=gr_cp1&sq_wjqk=一般&sq_brly=门诊&sq_yszd=孕39周,入院待产&js_ksid=ks_bq&js_bcid=bc_cp1");
            string sjid = (string)slip["data"]["zzid"];
            // The init reply is built from the slip: the name, the admission diagnosis taken from
            // sq_yszd, and a count of 1.
            JToken init = Call("rydjInit", "sjid=" + sjid)["data"];
            Assert.Equal("王小美|孕39周,入院待产|1", init["xm"] + "|" + init["ry_zd"] + "|" + init["count"]);
            string form = "sjid=" + sjid + "&ry_bcid=bc_cp1&cwysid=ry01&zrhsid=ry02";
            // The same operator posting without czy_ksid is refused as not belonging to the
            // admitting department, so the ward in the query string is what allows receiving.
            Refused(_site.Post("AdmissionController", "rydjSaveCallBack", "czyid=czy01", form), "非办理入院科室不能接收");

            JObject result = Call("rydjSaveCallBack", form, "czy01");
            Ok(result, "数据提交成功");
            string ckid = (string)result["data"]["ckid"];
            // The admission row takes the slip's case file and the ward, the bed number, and the
            // doctor and nurse names looked up from cwysid and zrhsid.
            Assert.Equal("入院|ycf_cp1|ks_bq|一病区|01|张医生|李护士|孕39周,入院待产", Sql("select process, daid, ryksid, ry_bfh, ry_bch, cwys, zrhs, ry_zd from sj_ycf_ck_rydj where ckid='" + ckid + "'"));
            // Receiving marks the bed occupied, flags the slip as received and linked back to the
            // admission table and row, and sends an admission notice addressed to the bed doctor.
            Assert.Equal("已入住", Sql("select bczt from dm_xtgl_dw_bcxx where sjid='bc_cp1'"));
            Assert.Equal("True|sj_ycf_ck_rydj|" + ckid, Sql("select js, dyb, dybid from sj_fybj_zzjl where sjid='" + sjid + "'"));
            Assert.Equal("张医生", Sql("select yd.xm from sj_fybj_tzxx tz join sj_fybj_tzxx_yd yd on yd.tzid=tz.tzid where tz.dybid='" + sjid + "' and tz.bt='入院接收通知'"));
            // A second save of the same slip is refused, so each slip can be received only once.
            Refused(Call("rydjSaveCallBack", form, "czy01"), "已接收入院，不能重复接收");
        }

        [Fact]
        public void RegistersANewPatientUnderTheDaysAdmissionNumber()
        {
            // Admission without a slip: the form carries the person's own details in place of
            // sjid.
            const string form = "ry_bcid=bc_zy6&cwysid=ry01&xm=覃梅&jzkh=K_zy6&hkdz_arrdqid=450000,450100,450103&jtzz_arrdqid=450000,450100,450103&ry_zd=孕38周,入院待产";
            // Each refused call lacks one thing: a missing identity number, an unknown nurse id
            // (reported as empty), and a bed that is already assigned.
            Refused(Call("rydjSaveCallBack", form + "&zrhsid=ry02"), "身份证号码不能为空");
            Refused(Call("rydjSaveCallBack", form + "&sfz_hm=450103199809090027&zrhsid=nope"), "责任护士不能为空");
            Refused(Call("rydjSaveCallBack", form.Replace("bc_zy6", "bc_zy2") + "&sfz_hm=450103199809090027&zrhsid=ry02"), "当前病床已分配");

            // With every field present, the patient is admitted without a case file, which daid
            // records as 未建档.
            Ok(Call("rydjSaveCallBack", form + "&sfz_hm=450103199809090027&zrhsid=ry02"), "数据提交成功");
            Assert.Equal("覃梅|未建档|06|孕38周,入院待产", Sql("select g.xm, r.daid, r.ry_bch, r.ry_zd from sj_ycf_ck_rydj r join sj_fybj_grxx g on g.grid=r.grid where g.sfz_hm='450103199809090027'"));
            // The admission number is 204, then today's yyMMdd, then three digits.
            Assert.Matches("^204" + DateTime.Now.ToString("yyMMdd") + "\\d{3}\\|True\\|ks_bq$", Sql("select zyh, js, js_ksid from sj_fybj_zzjl where jzkh='K_zy6'"));
            // This path leaves the bed 已分配, while receiving a slip sets it 已入住.
            Assert.Equal("已分配", Sql("select bczt from dm_xtgl_dw_bcxx where sjid='bc_zy6'"));
        }

        [Fact]
        public void BedChangeFreesTheOldBedForTheResponsibleNurseOnly()
        {
            // Init returns the patient's name and her responsible nurse.
            JToken init = Call("cwbgInit", "ckid=ck_zy1")["data"];
            Assert.Equal("刘芳|李护士", init["xm"] + "|" + init["zrhs"]);
            Refused(Call("cwbgInit", "ckid=nope"), "没有找到入院记录");
            // The checks run in this order: only the responsible nurse may move a patient, the
            // target bed must not be occupied, and a discharged patient cannot be moved.
            Refused(Call("cwbgSaveCallBack", "ckid=ck_zy1&ry_bcid=bc_zy3", "czy01"), "非责任护士不能变更");
            Refused(Call("cwbgSaveCallBack", "ckid=ck_zy1&ry_bcid=bc_zy2"), "病床已入住");
            Refused(Call("cwbgSaveCallBack", "ckid=ck_zy3&ry_bcid=bc_zy3"), "病人已出院");

            // After the move the old bed is free, the new bed is occupied with a note naming the
            // nurse, and the admission points at bc_zy3 with bed number 03.
            Ok(Call("cwbgSaveCallBack", "ckid=ck_zy1&ry_bcid=bc_zy3"), "床位变更成功");
            Assert.Equal("空闲", Sql("select bczt from dm_xtgl_dw_bcxx where sjid='bc_zy1'"));
            Assert.Equal("已入住|李护士更换病人床位", Sql("select bczt, rz_sm from dm_xtgl_dw_bcxx where sjid='bc_zy3'"));
            Assert.Equal("bc_zy3|03", Sql("select ry_bcid, ry_bch from sj_ycf_ck_rydj where ckid='ck_zy1'"));
        }

        /// <summary>Discharge of a delivered patient: the bed freed, the case file's postnatal address and its visiting hospital, the 42-day appointment.</summary>
        [Fact]
        public void DischargeOfADeliveredPatientBooksHerFortyTwoDayCheck()
        {
            // fmdj true shows a delivery is registered, ts gives the number of babies, and the
            // postnatal address comes back as a comma-separated list of region ids.
            JToken init = Call("cydjInit", "ckid=ck_zy4")["data"];
            Assert.Equal("蓝静|True|单胎|450000,450100,450103", init["xm"] + "|" + init["fmdj"] + "|" + init["ts"] + "|" + init["chxydz_arrdqid"]);
            // A patient who is already discharged is refused before any other field is checked,
            // and a discharge order (cy_yz) is required.
            Refused(Call("cydjCallBack", "ckid=ck_zy3&zlxg=治愈&cy_yz=复查"), "已出院病人不能重复登记");
            Refused(Call("cydjCallBack", "ckid=ck_zy4&zlxg=治愈"), "出院医嘱不能为空");

            // Discharge stores the nurse as registrar and frees bc_zy4. It copies the last region
            // id and the visiting hospital into the case file and books the 42-day check 39 days
            // from today.
            Ok(Call("cydjCallBack", "ckid=ck_zy4&zlxg=治愈&cy_zd=足月顺产&cy_yz=产后42天复查"), "数据提交成功");
            Assert.Equal("True|出院|李护士|治愈", Sql("select cy, process, cy_djys, zlxg from sj_ycf_ck_rydj where ckid='ck_zy4'"));
            Assert.Equal("空闲", Sql("select bczt from dm_xtgl_dw_bcxx where sjid='bc_zy4'"));
            Assert.Equal("450103|妇幼保健院", Sql("select chxydz_dqid, chxydz_fsyymc from sj_ycf_jbzl where ycfid='ycf_zy4'"));
            Assert.Equal("产后42天检查|" + Day(39), Sql("select yyfl, substr(yyrq, 1, 10) from sj_fybj_yytz where dybid='ycf_zy4'"));
        }

        /// <summary>A patient without a case file (潘月 ck_zy6 of the ward ks_zy) leaves with one made from her stay, under number 99 + admission number.</summary>
        [Fact]
        public void DischargeOfAPatientWithoutACaseFileFilesHer()
        {
            // This patient belongs to ward ks_zy, so the call sets that ward instead of using
            // Call.
            Ok(_site.Post("AdmissionController", "cydjCallBack", "czyid=czy02&czy_ksid=ks_zy", "ckid=ck_zy6&zlxg=治愈&cy_yz=产后42天复查"), "数据提交成功");
            // The admission row receives the daid of the case file created at discharge.
            string daid = Sql("select daid from sj_ycf_ck_rydj where ckid='ck_zy6'");
            // The created case file is marked as delivered and carries the note of automatic
            // creation and the postnatal region.
            Assert.Equal("99204000000016|潘月|True|未建档产妇出院自动建立档案|450103", Sql("select ycfbh, xm, ckdj, bz, chxydz_dqid from sj_ycf_jbzl where ycfid='" + daid + "'"));
            // The patient's visit card is recorded as a card of type jzk.
            Assert.Equal("jzk|K_zy7", Sql("select klx, kh from sj_fybj_kxx where grid='gr_zy6'"));
            Assert.Equal("产后42天检查|" + Day(40), Sql("select yyfl, substr(yyrq, 1, 10) from sj_fybj_yytz where daid='" + daid + "'"));
        }

        [Fact]
        public void WardListsPickTheirPatientsByType()
        {
            // With no type every Fixed patient is listed, and each type narrows the list; hljh
            // matches none of them.
            Assert.Equal("ck_zy1,ck_zy2,ck_zy5", Rows(Call("ckGztList", "")));
            Assert.Equal("ck_zy1,ck_zy2", Rows(Call("ckGztList", "type=hl")));
            Assert.Equal("ck_zy2,ck_zy5", Rows(Call("ckGztList", "type=yz")));
            Assert.Equal("ck_zy1", Rows(Call("ckGztList", "type=pg")));
            Assert.Equal("ck_zy5", Rows(Call("ckGztList", "type=yszd")));
            Assert.Equal("", Rows(Call("ckGztList", "type=hljh")));
            Assert.Equal("ck_zy1,ck_zy2,ck_zy5", Rows(Call("ckGztList", "type=zg")));
            Assert.Equal("ck_zy1,ck_zy5", Rows(Call("ckGztList", "type=lc")));
            Assert.Equal("ck_zy2,ck_zy5", Rows(Call("ckGztList", "type=fxpg")));
            // Filtered by ry_zyh and sorted ascending by admission number, page 2 of size 1 holds
            // the second of 5 matches; total counts every match, not just the page.
            JObject page = Call("ckGztList", "page=2&pageSize=1&sortOrder=asc&sortName=ry_zyh&ry_zyh=20400000001");
            Assert.Equal("5|ck_zy2", page["data"]["total"] + "|" + page["data"]["rows"][0]["ckid"]);
            // czy03 is refused outright.
            Refused(_site.Post("AdmissionController", "ckGztList", "czyid=czy03", ""), "没有操作权限");
        }

        [Fact]
        public void WardDashboardCountsTheWardsRecords()
        {
            // A window of the last 30 days up to today.
            string period = "&rq1=" + Day(-30) + "&rq2=" + Day(0);
            JToken total = Call("zyzxDataLoad", "type=datatatol" + period)["data"];
            // Four totals counted over the window.
            Assert.Equal("1|2|2|2", total["pg_zs"] + "|" + total["hl_zs"] + "|" + total["fm_zs"] + "|" + total["yzzx_zs_wz"]);
            JToken chart = Call("zyzxDataLoad", "type=linechart" + period)["data"];
            // The second pie slice counts 1, and the newborn series summed over all its points
            // gives 2, the twins.
            Assert.Equal(1, (int)chart["piefour"][1]["count"]);
            Assert.Equal(2, chart["linedata"].Where(d => (string)d["name"] == "新生儿数").Sum(d => (int)d["value"]));
            // Notices are fetched for the calling operator, so czy01 sees tz01.
            Assert.Contains(Call("zyzxDataLoad", "type=tzxxdata", "czy01")["data"]["tipsdata"], t => (string)t["tzid"] == "tz01");
            Assert.Equal("ck_zy1,ck_zy2,ck_zy5", Rows(Call("zyzxDataLoad", "type=list")));
        }

        /// <summary>Each part of the inpatient record of 周丽 (the newborns with their scores, the stage durations, nursing with
        /// its intake, catheter and newborn care, the temperature chart by day), also without a logged-in operator.</summary>
        [Fact]
        public void RecordViewsShowEachPartOfTheStay()
        {
            JToken fmdj = Call("ckblLoad", "ckid=ck_zy2&type=ckbl_fmdj")["data"]["fmdj"];
            // The stage durations add up to the total: 9 hours + 30 min + 10 min + 2 hours = 11
            // hours 40 min. The first newborn has two score entries.
            Assert.Equal("9时|0时30分|0时10分|2时|11时40分|2", fmdj["cc1"] + "|" + fmdj["cc2"] + "|" + fmdj["cc3"] + "|" + fmdj["cc4"] + "|" + fmdj["zcc"] + "|" + fmdj["xselist"][0]["aspflist"].Count());
            JToken hlpg = Call("ckblLoad", "ckid=ck_zy2&type=ckbl_hlpg")["data"]["dataSource"][0];
            // One nursing assessment carries the postnatal flag, a risk entry and a newborn link.
            Assert.Equal("True|良好|疼痛|et_zy21", hlpg["chpg"] + "|" + hlpg["zgss"] + "|" + hlpg["fxdataSource"][0]["pgmc"] + "|" + hlpg["xsedata"][0]["etid"]);
            JToken hljl = Call("ckblLoad", "ckid=ck_zy2&type=ckbl_hljl")["data"]["dataSource"][0];
            // A nursing record flags intake, catheter and newborn care and lists both newborns.
            Assert.Equal("hl_zy22|True|True|True|2", hljl["hlid"] + "|" + hljl["crl"] + "|" + hljl["dg"] + "|" + hljl["xsehl"] + "|" + hljl["xselist"].Count());
            JToken ccjl = Call("ckblLoad", "ckid=ck_zy2&type=ckbl_ccjl")["data"]["dataSource"];
            // Each labour record keeps its own fields, so the first and second rows are checked
            // separately.
            Assert.Equal("LOA/ROA|清", ccjl[0]["tfw"] + "|" + ccjl[1]["ysqk"]);
            Assert.Equal("et_zy21", (string)Call("ckblLoad", "ckid=ck_zy2&type=ckbl_chfs")["data"]["cffs"][0]["xsefs"][0]["etid"]);
            Assert.Equal("mz_zy2", (string)Call("ckblLoad", "ckid=ck_zy2&type=ckbl_sshcd")["data"]["dataSource"][0]["mzhcd"]["mzid"]);
            Assert.Equal("zd_zy2", (string)Call("ckblLoad", "ckid=ck_zy2&type=ckbl_yszd")["data"]["dataSource"][0]["zdid"]);
            JToken twt = Call("ckblLoad", "ckid=ck_zy2&type=ckbl_twt")["data"];
            // The temperature chart starts with the admission entry and ends with the latest urine
            // output.
            Assert.Equal("入院|青霉素|300", twt["dataSource"][0]["type"] + "|" + twt["dataSource"][0]["allergyHistory"] + "|" + twt["dataSource"].Last["urineOutput"]);
            // The delivery chart returns six entries.
            Assert.Equal(6, Call("ckblLoad", "ckid=ck_zy2&type=ckbl_cct")["data"]["dataSource"].Count());
            foreach (string type in new[] { "ckbl_dasy", "ckbl_hljh", "ckbl_hlcf" })
            {
                // These views are checked only for a successful reply.
                Ok(Call("ckblLoad", "ckid=ck_zy2&type=" + type), "数据获取成功");
            }
            // With yhid and dwid instead of an operator, the record still loads.
            Assert.Equal("周丽", (string)_site.Post("AdmissionController", "ckblLoad", "yhid=yh01&dwid=dw01", "ckid=ck_zy2&type=ckbl_hlcf")["data"]["xm"]);
            // An unknown ckid is refused.
            Refused(Call("ckblLoad", "ckid=nope&type=ckbl_fmdj"), "没有找到门诊病历");
        }

        [Fact]
        public void ReminderTextAndRegisterOfAdmissions()
        {
            // The text begins with a space. The age matches any value in the thirties, and the
            // patient was admitted yesterday, one day ago.
            Assert.Matches("^ 病人刘芳,年龄3\\d,于" + DateTime.Now.AddDays(-1).ToString("yyyy年MM月dd日") + "因孕39\\+2周,瘢痕子宫入院,已入院1天,高危情况：瘢痕子宫$",
                (string)Call("ckblPlay", "ckid=ck_zy1")["data"]["msg"]);
            Assert.Contains("分娩时因宫缩乏力出现产后出血情况。肛门已排气；进食情况半流质；末次诊断：双胎妊娠顺产后第1天", (string)Call("ckblPlay", "ckid=ck_zy2")["data"]["msg"]);
            // The register of admissions over the last three days up to today.
            JObject register = Call("ckzyDjbSearch", "datatype=crydjb&ryrq=" + Day(-3) + "," + Day(0));
            Assert.Equal("ck_zy1,ck_zy2,ck_zy5", Rows(register));
            // An unknown datatype returns a total of 0.
            Assert.Equal("0", (string)Call("ckzyDjbSearch", "datatype=other")["data"]["total"]);
        }
    }
}
