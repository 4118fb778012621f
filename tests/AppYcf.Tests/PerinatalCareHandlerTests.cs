/*
 * Tests the perinatal desk handler on fixed seed cases: searching by status, prefilling a new
 * pregnancy from an ID number, the centre dashboards of region and unit, the allocation desk,
 * transfers between units, and delivery registration. Call runs as czy1401 unless another operator
 * is given. Ids checks for code 200 and returns one key's distinct values, sorted and joined by
 * commas. It reads them from data itself when data is an array, and from data.rows otherwise.
 * Tests share the seeded rows and change them, for example by moving ycf1402 and delivering
 * ycf1405, so some search expectations accept either state through a regular expression.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    /// <summary>The perinatal desk on the rows of db/5_perinatal.sql: the cases ycf1401…ycf1406 of 海口 (dw1401, 陈医生 czy1401,
    /// a provincial operator) and 三亚 (dw1402, 林医生 czy1402).</summary>
    public class PerinatalCareHandlerTests : IClassFixture<Site>
    {
        private readonly Site _site;

        public PerinatalCareHandlerTests(Site site)
        {
            _site = site;
        }

        private JObject Call(string method, string query, string czyid = "czy1401")
        {
            return _site.Call("PerinatalCareHandler", method, "czyid=" + czyid + "&" + query);
        }

        /// <summary>
        /// Example: rows for ycf1404, ycf1401 and ycf1404 give "ycf1401,ycf1404". No rows give an
        /// empty string, which the JA search expects.
        /// </summary>
        private string Ids(string method, string query, string key = "ycfid", string czyid = "czy1401")
        {
            JObject result = Call(method, query, czyid);
            Assert.Equal("200", (string)result["code"]);
            JToken rows = result["data"].Type == JTokenType.Array ? result["data"] : result["data"]["rows"];
            return string.Join(",", rows.Select(r => (string)r[key]).Distinct().OrderBy(id => id));
        }

        /// <summary>Records of the unit's county (秀英区, by any address), by status; the base records (no managing unit, by home address).</summary>
        [Fact]
        public void SearchRecordsByStatus()
        {
            Assert.Equal("", Ids("SearchRecords", "wcbjStatus=JA"));
            Assert.Equal("ycf1401,ycf1402,ycf1404,ycf1405,ycf1406", Ids("SearchRecords", "wcbjStatus=ZG"));
            Assert.Equal("ycf1401,ycf1402,ycf1404,ycf1405", Ids("SearchRecords", "wcbjStatus=JD"));
            // other tests move ycf1402 away and deliver ycf1405
            Assert.Matches("^ycf1401,(ycf1402,)?ycf1404,ycf1405$", Ids("SearchRecords", "wcbjStatus=GS"));
            Assert.Matches("^ycf1401,ycf1404(,ycf1405)?$", Ids("SearchRecords", "wcbjStatus=CKDJ"));
            Assert.Equal("ycf1402,ycf1404,ycf1405", Ids("SearchRecords", "wcbjStatus=GWYCF"));
            Assert.Equal("ycf1402", Ids("SearchRecords", "wcbjStatus=LC"));
            Assert.Equal("ycf1401,ycf1404,ycf1405,ycf1406", Ids("SearchRecords", "wcbjStatus=HK"));
            Assert.Equal("ycf1401,ycf1402,ycf1404,ycf1405,ycf1406", Ids("SearchRecords", "wcbjStatus=LD"));
            Assert.Equal("ycf1406", Ids("SearchRecords", "datatype=dg"));
            // As czy1402 with region 4602, the search covers the other city's cases.
            Assert.Equal("ycf1402,ycf1403", Ids("SearchRecords", "dqid=4602", czyid: "czy1402"));
            // This search returns its ids under daid rather than ycfid.
            Assert.Equal("ycf1405", Ids("wcbjSfSearch", "", "daid"));
        }

        /// <summary>A new pregnancy prefilled from the last record (yc+1, the partner's age) or from the person alone (陈玲), the woman's
        /// own fields with her partner in ar_*; an unknown ID answers "0".</summary>
        [Fact]
        public void LoadMessageByIdCardPrefillsTheNextPregnancy()
        {
            // An ID number with an earlier record keeps that record id and raises yc from 1 to 2.
            // The card number is taken from the query.
            JObject result = Call("LoadMessageByIdCard", "sfz_hm=460105199305010022&jzkh=K9");
            Ok(result, "1");
            JToken d = result["data"];
            Assert.Equal("ycf1401|2|K9|dw1401|吴强|35|33", d["ycfid"] + "|" + d["yc"] + "|" + d["kh"] + "|" + d["jdyyid"] + "|" + d["ar_xm"] + "|" + d["ar_nl"] + "|" + d["nl"]);
            Assert.Equal("吴芳|460105199305010022|gr1401", d["xm"] + "|" + d["sfz_hm"] + "|" + d["grid"]);
            d = Call("LoadMessageByIdCard", "sfz_hm=460105199808080027&jzkh=K7")["data"];
            Assert.Equal("陈玲|1|K7|陈刚|460105199606060013", d["xm"] + "|" + d["yc"] + "|" + d["kh"] + "|" + d["ar_xm"] + "|" + d["ar_sfzh"]);
            // An unknown ID number is answered with message "0" rather than refused.
            Ok(Call("LoadMessageByIdCard", "sfz_hm=460105000000000000"), "0");
        }

        /// <summary>The region's centre (the provincial operator, proc_ycf_wcbjzx) and the unit's (czy1402, proc_ycf_mzzx) for 2024.</summary>
        [Fact]
        public void CentreDataOfTheRegionAndOfTheUnit()
        {
            // Ends with "type=" so each call appends the type it wants.
            const string rq = "rq1=2024-01-01&rq2=2024-12-31&type=";
            JToken d = Call("wcbjzxDataLoad", rq + "datatatol")["data"];
            Assert.Equal("4|2|1|13|3|1|1|0", string.Join("|", new[] { "yy_zs", "yy_zs_gw", "yy_gwsf", "yy_cqjc", "fm_zs", "fm_zs_gw", "jc42_zs", "jc42_gw" }.Select(k => (string)d[k])));
            // As czy1402 the same figures are limited to that operator's unit and come with its
            // name.
            d = Call("wcbjzxDataLoad", rq + "datatatol", "czy1402")["data"];
            Assert.Equal("1|2|三亚市妇幼保健院", d["yy_zs"] + "|" + d["fm_zs"] + "|" + d["xqmc"]);
            d = Call("wcbjzxDataLoad", rq + "linechart")["data"];
            // Only the number of line-chart points, 21, is checked, not their values.
            Assert.Equal(21, d["linedata"].Count());
            Assert.Equal("1|3", d["pieone"][0]["count"] + "|" + d["pieone"][1]["count"]);
            Assert.Empty(Call("wcbjzxDataLoad", rq + "tzxxdata")["data"]["tipsdata"]);
            Assert.Equal("ycf1401,ycf1402,ycf1403,ycf1404", Ids("wcbjzxDataLoad", rq + "list"));
        }

        [Fact]
        public void AllocationDeskByType()
        {
            Assert.Equal("ycf1406", Ids("dfpSearch", "type=gs&dqlx=or"));
            Assert.Equal("ycf1403,ycf1404", Ids("dfpSearch", "type=fs&dqlx=or"));
            Assert.Equal("gw1405", Ids("dfpSearch", "type=gw&dqlx=or", "gwycfid"));
            // Only the presence of zd1401 in the joined ids is checked, so other transfer rows in
            // the list do not break it.
            Assert.Contains("zd1401", Ids("dfpSearch", "type=zd", "sjid"));
        }

        /// <summary>三亚 asks for the records managed by 海口; 海口 accepts one (it moves, with its region) and refuses the other (it stays).</summary>
        [Fact]
        public void TransferAcceptedMovesTheRecordRefusedLeavesIt()
        {
            // Only the receiving side may act: as czy1402 the request is refused, as czy1401 it is
            // accepted. The record's unit, unit name and region code then change to dw1402 and
            // 460202.
            Refused(Call("zdStatusCallBack", "sjid=zd1401&czfs=js", "czy1402"), "非接收单位不能操作");
            Ok(Call("zdStatusCallBack", "sjid=zd1401&czfs=js"), "数据提交成功");
            Assert.Equal("dw1402|三亚市妇幼保健院|460202", Sql("select gsdwid, gsdwmc, gsd_dqid from sj_ycf_jbzl where ycfid='ycf1402'"));
            // The accepted transfer leaves a notice addressed to ry1402.
            Assert.Equal("True|True|ry1402", Sql("select zd.js_qr, zd.js_success, yd.ryid from sj_fybj_zdjl zd join sj_fybj_tzxx tz on tz.dybid=zd.sjid join sj_fybj_tzxx_yd yd on yd.tzid=tz.tzid where zd.sjid='zd1401'"));

            // czy1402 asks to take over ycf1405 from dw1401. The notice goes to ry1401 with the
            // given reason as its text.
            Ok(Call("zdSaveCallBack", "dyb=sj_ycf_jbzl&dybid=ycf1405&type=gszr&dwid=dw1401&czsm=" + Uri.EscapeDataString("孕妇迁居三亚"), "czy1402"), "数据提交成功");
            string sjid = Sql("select sjid from sj_fybj_zdjl where dybid='ycf1405'");
            Assert.Equal("ry1401|孕妇迁居三亚", Sql("select yd.ryid, tz.nr from sj_fybj_tzxx tz join sj_fybj_tzxx_yd yd on yd.tzid=tz.tzid where tz.dybid='" + sjid + "'"));
            // Refused with a remark: the record stays at dw1401, js_qr is set and js_success stays
            // false.
            Ok(Call("zdStatusCallBack", "czfs=jj&bzsm=x&sjid=" + sjid), "数据提交成功");
            Assert.Equal("dw1401|True|False", Sql("select jbzl.gsdwid, zd.js_qr, zd.js_success from sj_fybj_zdjl zd join sj_ycf_jbzl jbzl on jbzl.ycfid=zd.dybid where zd.sjid='" + sjid + "'"));

            Refused(Call("zdSaveCallBack", "dyb=sj_ycf_jbzl&dybid=ycf1401&type=gszr&dwid=dw1402"), "本单位管理档案不需要重复转入");
            Refused(Call("zdSaveCallBack", "dyb=sj_ycf_jbzl&dybid=ycf0000&type=gszr&dwid=dw1402"), "没有找到对应的围产档案");
            Refused(Call("zdSaveCallBack", "dyb=sj_ycf_jbzl&dybid=ycf1401&type=gl", "czy1402"), "在管档案不能直接纳入管理,需要向管理机构发出专案申请");
            // the managing unit transfers its own high-risk case out
            Ok(Call("zdSaveCallBack", "dyb=sj_ycf_gwycf&dybid=gw1402&type=gwzc&dwid=dw1402"), "数据提交成功");
            Assert.Equal("gwzc", Sql("select type from sj_fybj_zdjl where dybid='gw1402'"));
            // yc13's managing unit is set to dw1401 first, so czy1401 manages it and may transfer
            // it out.
            Run("update sj_myzd_jbzl set gldwid='dw1401' where dybid='yc13'");
            Ok(Call("zdSaveCallBack", "dyb=sj_myzd_gwycf&dybid=yc13&type=gwzc&dwid=dw1402"), "数据提交成功");
        }

        /// <summary>孙燕's twins: the admission (discharged), labour stages, delivery, the record delivered with its postnatal unit of
        /// 秀英区, her history and the 42-day appointment.</summary>
        [Fact]
        public void TwinsDeliveredOnTheRecordFiledHere()
        {
            JToken init = Call("fmdjInit", "ycfid=ycf1405")["data"];
            // Twins at 38 weeks, admitted from a county-level hospital, with five labour-stage
            // rows loaded.
            Assert.Equal("双胎|38|区县级医院|孕38周待产入院|5", init["ts"] + "|" + init["fmyz"] + "|" + init["csddfl"] + "|" + init["ry_zd"] + "|" + init["ccjllist"].Count());
            Refused(Call("fmdjInit", "ycfid=ycf0000"), "没有找到对应的围产保健信息");

            // at(h) gives an escaped time h hours from now. Labour starts at -12 h, delivery
            // follows at -3 h and the placenta at -2 h, all in the past and in order.
            Func<int, string> at = hours => Uri.EscapeDataString(DateTime.Now.AddHours(hours).ToString("yyyy-MM-dd HH:mm:ss"));
            // Two stages with temporary ids: the first with its start time, the fourth with a
            // blood loss of 150.
            string list = Uri.EscapeDataString("[{\"ccid\":\"temp1\",\"ccmc\":\"第一产程\",\"kssj\":\"" + DateTime.Now.AddHours(-12).ToString("yyyy-MM-dd HH:mm:ss")
                + "\",\"ksbz\":\"开始规律宫缩\"},{\"ccid\":\"temp4\",\"ccmc\":\"第四产程\",\"cxl\":\"150\",\"ksbz\":\"胎盘娩出\"}]");
            string form = "ycfid=ycf1405&ckid=&fmfs=" + Uri.EscapeDataString("阴道自然分娩(会阴侧切)") + "&ts=" + Uri.EscapeDataString("双胎") + "&ysqk_q=清&hyqk=侧切"
                + "&hylscd=" + Uri.EscapeDataString("无裂伤") + "&gjls=无&fmsj=" + at(-3) + "&tpmcsj=" + at(-2) + "&tpmc_sl=2&ry_zyh=Z1405&list=" + list
                + "&chxydz_arrdqid=460000,460100,460105&chxydz_mx=" + Uri.EscapeDataString("海秀路5号");
            // Without jsysid the delivery is refused.
            Refused(_site.Post("PerinatalCareHandler", "fmdjSaveCallBack", "czyid=czy1401", form), "接生医生不能为空");
            JObject result = _site.Post("PerinatalCareHandler", "fmdjSaveCallBack", "czyid=czy1401", form + "&jsysid=ry1401");
            Ok(result, "数据提交成功");
            // The form's empty ckid makes the save create an admission, whose id the response
            // returns.
            string ckid = (string)result["data"]["ckid"];
            // The new admission is stored as delivered and discharged, with the admission number
            // from the form.
            Assert.Equal("ycf1405|True|已出院|True|Z1405", Sql("select daid, fmdj, process, cy, ry_zyh from sj_ycf_ck_rydj where ckid='" + ckid + "'"));
            Assert.Equal("双胎|2|38|陈医生|dw1401|460105|2", Sql("select ts, ts2, fmyz2, jsys, jsyyid, csd_dqid, tpmc_sl from sj_ycf_ck_fmdj where ckid='" + ckid + "'"));
            Assert.Equal("True|dw1401|海秀路5号", Sql("select ckdj, chxydz_fsyyid, chxydz_mx from sj_ycf_jbzl where ycfid='ycf1405'"));
            Assert.Equal("2", Sql("select count(*) from sj_ycf_ck_ccjl where ckid='" + ckid + "'"));
            Assert.Equal("1|1", Sql("select ycs_cc, ycs_ydzc from sj_fybj_grxx where grid='gr1405'"));
            // The 42-day check appointment is dated after Day(41).
            Assert.Equal("产后42天检查", Sql("select yyfl from sj_fybj_yytz where daid='ycf1405' and yyrq>'" + Day(41) + "'"));

            // an admission without a case file (韦红, ck_zy5) is registered too
            Ok(_site.Post("PerinatalCareHandler", "fmdjSaveCallBack", "czyid=czy1401", form.Replace("ycfid=ycf1405&ckid=", "ycfid=&ckid=ck_zy5") + "&jsysid=ry1401&fmyz=40"), "数据提交成功");
            Assert.Equal("True", Sql("select fmdj from sj_ycf_ck_rydj where ckid='ck_zy5'"));

            // without the record's basic condition record: a singleton by default, registered
            Run("delete from sj_ycf_jbqk where ycfid='ycf1405'");
            // With the basic condition row deleted, the init falls back to a singleton and the
            // save still succeeds.
            Assert.Equal("单胎", (string)Call("fmdjInit", "ycfid=ycf1405")["data"]["ts"]);
            Ok(_site.Post("PerinatalCareHandler", "fmdjSaveCallBack", "czyid=czy1401", form + "&jsysid=ry1401"), "数据提交成功");
        }
    }
}
