/*
 * Drives ReferralHandler jobs through form posts to the class's own Site, then checks the JSON
 * answer and the rows left in the database. Every request goes through Call, which puts the
 * operator in the query string. The class shares one Site and database, so slips saved or stopped
 * in one test remain for the tests that run after it. Because the outpatient save may come first,
 * the admission sequence check accepts 001 or 002.
 */
using System;
using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    /// <summary>Admission slips: new ones for 王小美 (ycf_cp1) and for an outpatient without a record, the slip zz_cp1 of
    /// 黄丽 (ycf_cp2, bed bc_cp2, its notice to the ward's 王护士), the HIS patients of db/4_his.sql.</summary>
    public class ReferralHandlerTests : IClassFixture<Site>
    {
        /// <summary>
        /// Base slip form shared by the save tests. The other-client cases drop the leading
        /// "APPTYPE=PC&amp;" with Replace, so that pair must stay spelled exactly as here.
        /// </summary>
        private const string Slip = "APPTYPE=PC&mkid=204&sq_wjqk=一般&sq_brly=门诊&js_ksid=ks_bq&yjje=2000";
        private readonly Site _site;

        public ReferralHandlerTests(Site site)
        {
            _site = site;
        }

        /// <summary>
        /// The form goes in the body and czyid in the query. The default is czy01; czy02 is passed
        /// where the operator must not be the slip's doctor.
        /// </summary>
        private JObject Call(string method, string form, string czyid = "czy01")
        {
            return _site.Post("ReferralHandler", method, "czyid=" + czyid, form);
        }

        [Fact]
        public void InitTakesTheCaseFileElseTheHisPatientWithTheRegionOfTheAddress()
        {
            // With daid the fields come from the case file. Each value is concatenated with |, so
            // an empty field would show as two adjacent bars.
            JObject result = Call("zzjlInit", "mkid=204&daid=ycf_cp1&jzkh=K0001");
            Ok(result, "数据初始化成功");
            JToken d = result["data"];
            Assert.Equal("王小美|李强|丈夫|孕12周,入院待产|一般|门诊|ks01|ry01", d["xm"] + "|" + d["lxr_xm"] + "|" + d["lxr_gx"] + "|" + d["sq_yszd"]
                + "|" + d["sq_wjqk"] + "|" + d["sq_brly"] + "|" + d["sq_ksid"] + "|" + d["sq_ysid"]);

            // Without daid, patientid alone selects the HIS patient, and the region list is
            // returned as comma-separated ids.
            d = Call("zzjlInit", "mkid=204&patientid=p003")["data"];
            Assert.Equal("陈静|450102199011110061|450000,450100,450102", d["xm"] + "|" + d["sfz_hm"] + "|" + d["hkdz_arrdqid"]);
            // For p001 the jtzz_arrdqid list is checked, and it ends in a different id (450103)
            // from p003's hkdz list.
            Assert.Equal("450000,450100,450103", (string)Call("zzjlInit", "mkid=204&patientid=p001")["data"]["jtzz_arrdqid"]);
        }

        /// <summary>The admission number of the day (001, or 002 after the outpatient's), the bed taken, a notice to each of the ward's staff; one open slip a
        /// patient.</summary>
        [Fact]
        public void SaveNumbersTheSlipTakesTheBedAndNotifiesTheWard()
        {
            // This save has no sq_yszd and must be refused with the diagnosis prompt. The next
            // call adds it.
            Refused(Call("zzjlSaveCallBack", Slip + "&daid=ycf_cp1&grid=gr_cp1&js_bcid=bc_cp1"), "请输入简单的诊断信息");
            JObject result = Call("zzjlSaveCallBack", Slip + "&daid=ycf_cp1&js_bcid=bc_cp1&sq_yszd=孕12周,先兆流产");
            Ok(result, "数据提交成功");
            string zzid = (string)result["data"]["zzid"];
            // The regex expects 204, then today's date as yyMMdd, then 001 or 002.
            Assert.Matches("^204" + DateTime.Now.ToString("yyMMdd") + "00[12]$", Sql("select zyh from sj_fybj_zzjl where sjid='" + zzid + "'"));
            // None of these values are in the form. Ward, bed number, department name and doctor
            // name are filled in by the handler.
            Assert.Equal("ycf_cp1|一病区|01|产科病区|张医生", Sql("select daid, js_bfh, js_bch, js_ksmc, sq_ys from sj_fybj_zzjl where sjid='" + zzid + "'"));
            Assert.Equal("已分配", Sql("select bczt from dm_xtgl_dw_bcxx where sjid='bc_cp1'"));
            // The notice is found through dybid = zzid and read with its recipient row.
            Assert.Equal("王护士|病人王小美办理入院,请及时处理", Sql("select yd.xm, tz.nr from sj_fybj_tzxx tz join sj_fybj_tzxx_yd yd on yd.tzid=tz.tzid where tz.dybid='" + zzid + "'"));
            // edited from another client: the contact from the case file; no bed sent, the bed stays taken
            Ok(Call("zzjlSaveCallBack", Slip.Replace("APPTYPE=PC&", "") + "&sq_yszd=孕12周&sjid=" + zzid), "数据提交成功");
            // The edit sent no js_bcid, yet the slip keeps bc_cp1, read through the join on
            // js_bcid, and the bed stays 已分配.
            Assert.Equal("李强|bc_cp1|已分配", Sql("select lxr_xm, js_bcid, bczt from sj_fybj_zzjl join dm_xtgl_dw_bcxx on dm_xtgl_dw_bcxx.sjid=js_bcid where sj_fybj_zzjl.sjid='" + zzid + "'"));
            // The first slip is still open, so a second new slip for ycf_cp1 is refused.
            Refused(Call("zzjlSaveCallBack", Slip + "&daid=ycf_cp1&grid=gr_cp1&js_bcid=bc_cp1&sq_yszd=孕12周"), "当前病人还有未处理的转诊请求");
        }

        /// <summary>Without a case file or person the patient's record is made from the form, its address region resolved.</summary>
        [Fact]
        public void SaveForAnOutpatientFilesHerPersonalRecord()
        {
            // No daid is sent, so the personal record is filled from these fields.
            string form = Slip + "&patientid=p001&xm=王芳&sfz_hm=450103199203150022&hkdz_arrdqid=450000,450100,450103&hkdz_mx=民族大道1号&js_bcid=bc_cp3&sq_yszd=孕38周,入院待产";
            Ok(Call("zzjlSaveCallBack", form), "数据提交成功");
            // from another client as well
            Ok(Call("zzjlSaveCallBack", Slip.Replace("APPTYPE=PC&", "") + "&patientid=p003&xm=陈静&sfz_hm=450102199011110061&js_bcid=bc_zy3&sq_yszd=孕38周"), "数据提交成功");

            // The slip is stored with daid 未建档, and its grid links to the new personal record.
            string grid = Sql("select grid from sj_fybj_zzjl where patientid='p001' and daid='未建档'");
            // Birth date and sex match the identity number: 19920315 gives 1992-03-15, and the
            // even 17th digit (2) gives 女. The region name and jtzz_dqid follow the last hkdz id.
            Assert.Equal("王芳|女|1992-03-15|450103|广西壮族自治区南宁市青秀区|民族大道1号|450103", Sql("select xm, xb, substr(csrq, 1, 10), hkdz_dqid, hkdz_dqfhmc, hkdz_mx, jtzz_dqid from sj_fybj_grxx where grid='" + grid + "'"));
        }

        [Fact]
        public void StopFreesTheBedAndClosesTheNotice()
        {
            // Only the handling doctor may stop a slip. czy02 is refused, and so is an unknown
            // sjid.
            Refused(Call("zzjlStatusCallBack", "lx=stop&sjid=zz_cp1", "czy02"), "非办理医生不能操作");
            Refused(Call("zzjlStatusCallBack", "lx=stop&sjid=nope"), "没有找到对应的记录");

            // sm becomes zz_yy, and the stopping doctor's name goes to zz_ys.
            Ok(Call("zzjlStatusCallBack", "lx=stop&sm=转上级医院&sjid=zz_cp1"), "请求提交成功");
            Assert.Equal("True|张医生|转上级医院", Sql("select zz, zz_ys, zz_yy from sj_fybj_zzjl where sjid='zz_cp1'"));
            Assert.Equal("空闲", Sql("select bczt from dm_xtgl_dw_bcxx where sjid='bc_cp2'"));
            Assert.Equal("1", SqlSoon("select zt from sj_fybj_tzxx where tzid='tz_cp1'", "1"));
            // Stopping an already stopped slip is refused.
            Refused(Call("zzjlStatusCallBack", "lx=stop&sjid=zz_cp1"), "已终止数据不能操作");
        }

        [Fact]
        public void PrintReadAndSearchShowTheSlipWithItsPatient()
        {
            JObject print = Call("zzjlPrint", "sjid=zz_cp1");
            Ok(print, "数据读取成功");
            Assert.Equal("黄丽|450102199003030048|02", print["data"]["xm"] + "|" + print["data"]["sfz_hm"] + "|" + print["data"]["js_bch"]);
            // With keytype=daid the slip is found by the case file id.
            Assert.Equal("zz_cp1", (string)Call("zzjlPrint", "keytype=daid&key=ycf_cp2")["data"]["sjid"]);
            Refused(Call("zzjlPrint", "sjid=nope"), "没有找到对应的数据");

            JToken read = Call("zzjlRead", "sjid=zz_cp1")["data"];
            Assert.Equal("zz_cp1|黄丽|2401010002", read["sjid"] + "|" + read["xm"] + "|" + read["ycfbh"]);
            Refused(Call("zzjlRead", "sjid=nope"), "没有找到对应的入院记录");

            // The search returns total and rows; kh of the first row is K0002.
            JToken found = Call("zzjlSearch", "xm=黄丽&zyh=204000000001")["data"];
            Assert.Equal("1|zz_cp1|K0002", found["total"] + "|" + found["rows"][0]["sjid"] + "|" + found["rows"][0]["kh"]);
        }
    }
}
