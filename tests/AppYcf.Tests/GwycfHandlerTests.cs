/*
 * Tests the high-risk case handler on seeded records, each test on its own case. Analysis turns a
 * record's positive results and its age into a case with factors, a colour and, in the background,
 * a management ledger. Other tests cover editing, confirming, releasing and deleting factors and
 * cases, then lists, print, the dashboard and referrals between units. Calls go through Call,
 * which puts the operator first (czy01 unless given). Some tests call gwycfSaveTaskStatic
 * directly, the way other classes do; tests that start background work in this process wait on it
 * with SqlSoon and end with Settle.
 */
using System;
using System.Linq;
using Data2;
using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    /// <summary>The high-risk case on the rows of db/5_gwycf.sql: each test works on its own case.</summary>
    public class GwycfHandlerTests : IClassFixture<Site>
    {
        private readonly Site _site;

        public GwycfHandlerTests(Site site)
        {
            _site = site;
        }

        /// <summary>
        /// The query is joined after '&amp;', so an empty query leaves a trailing '&amp;'.
        /// </summary>
        private JObject Call(string method, string query, string czyid = "czy01")
        {
            return _site.Call("GwycfHandler", method, "czyid=" + czyid + "&" + query);
        }

        /// <summary>The case (陈丽, 40: her age a factor too), then in the background its management ledger: a purple case is managed
        /// from the city down, the city's and the county's confirmers (role 09002 at the operator's region of each level) found.</summary>
        [Fact]
        public void AnalysisMakesACaseOfThePositiveScreeningsThenFindsNothingNew()
        {
            // Reload means the analysis made or changed a case. The second run on the same record
            // answers None.
            Ok(Call("gwycfSaveCallBack", "ycfid=yc01"), "Reload");

            // zt = 0 selects the live case of yc01.
            string gwycfid = Sql("select gwycfid from sj_ycf_gwycf where ycfid='yc01' and zt=0");
            Assert.Equal("purple|传染性疾病|dw01", Sql("select topcolor, gwjb, gldwid from sj_ycf_gwycf where gwycfid='" + gwycfid + "'"));
            // Expects three live factors, the lowest ysid 101 and the highest 704.
            Assert.Equal("101|704|3", Sql("select min(ysid), max(ysid), count(*) from sj_ycf_gwycf_gwys where zt=0 and gwycfid='" + gwycfid + "'"));
            Assert.Equal("True", Sql("select gwycf from sj_ycf_jbzl where ycfid='yc01'"));
            // The checkup cq01 is linked to the case through sj_ycf_gwycf_sfb.
            Assert.Equal(gwycfid, Sql("select gwycfid from sj_ycf_gwycf_sfb where sjid='cq01'"));
            // In column order: gl_shi set with unit dw03 and 赵主任, gl_xian set with dw02 and 王医生,
            // then gl_xiang and gl_cun set with their _qr flags False.
            const string ledger = "True|dw03|赵主任|True|dw02|王医生|True|False|True|False";
            // The ledger is passed as expected so that SqlSoon waits for the whole row, not just
            // for any row the background task has begun.
            Assert.Equal(ledger, SqlSoon("select gl_shi, gl_shi_qr_dwid, gl_shi_qr_qrr, gl_xian, gl_xian_qr_dwid, gl_xian_qr_qrr, gl_xiang, gl_xiang_qr, gl_cun, gl_cun_qr"
                + " from sj_ycf_gwycf_gltz where ycfid='yc01'", ledger));
            Ok(Call("gwycfSaveCallBack", "ycfid=yc01"), "None");
            // The refusals cover an unknown record and an operator without permission.
            Refused(Call("gwycfSaveCallBack", "ycfid=yc99"), "没有找到对应的围产档案信息");
            Refused(Call("gwycfSaveCallBack", "ycfid=yc01", "czy02"), "没有操作权限");
        }

        /// <summary>The entry the checkup and case-file classes call: a child factor comes with its parent and the age of 40 with
        /// them, the doctor's page is alerted, and a result turned negative and an age under 35 take the factors, then the case, away.</summary>
        [Fact]
        public void StaticAnalysisAddsParentFactorsAndRemovesWhatTurnedNegative()
        {
            // yt01 is born 40 years ago, with sbsc = 1 and hbsag 阳性; the 40 years add the age
            // factor.
            Run("insert into sj_ycf_jbzl (yhid, ycfid, grid, xm, csrq, mcyj, ckdj, ja, gwycf, sbsc, sbsc_hbsag, zt) values ('yh01', 'yt01', 'gr01', N'陈丽', dateadd(year, -40, getdate()), dateadd(day, -70, getdate()), 0, 0, 0, 1, N'阳性', 0)");
            var obj = new ConsultationObject { rq = DateTime.Now, ys = "张医生", ysid = "ry01", dwid = "dw01", dwmc = "妇幼保健院", yzdw = "周", yz = "10" };

            GwycfHandler.gwycfSaveTaskStatic(new JObject(), DataAccess.CaseFileRepository.GetModel("yh01", "yt01"), obj);
            string gwycfid = Sql("select gwycfid from sj_ycf_gwycf where ycfid='yt01' and zt=0");
            // The colour is orange this time, not the purple of yc01.
            Assert.Equal("orange|较高风险", Sql("select topcolor, gwjb from sj_ycf_gwycf where gwycfid='" + gwycfid + "'"));
            Assert.Equal("101|6030101|3", Sql("select min(ysid), max(ysid), count(*) from sj_ycf_gwycf_gwys where zt=0 and gwycfid='" + gwycfid + "'"));
            // 孕10周 and 10 match the yz 10 and yzdw 周 passed in obj.
            Assert.Equal("孕10周|10", Sql("select fxsj, fxyz2 from sj_ycf_gwycf_gwys where ysid='6030101' and gwycfid='" + gwycfid + "'"));
            // The alert is read from the form that Site recorded for api/Socket/messageSend: its
            // message field is parsed as a JSON array, and the first element is taken.
            JObject alert = (JObject)JArray.Parse((string)_site.Posted("api/Socket/messageSend", 1).Last["form"]["message"])[0];
            // The message names three factors; the last is the age rule.
            Assert.Equal("czy01|高危提醒：【陈丽】分析出高危因素：乙型病毒性肝炎;乙肝表面抗原阳性;年龄≥35岁", (string)alert["czyid"] + "|" + alert["message"]);

            // hbsag turned negative and an age of 30, under 35, leave no factor standing.
            Run("update sj_ycf_jbzl set sbsc_hbsag=N'阴性', csrq=dateadd(year, -30, getdate()) where ycfid='yt01'");
            GwycfHandler.gwycfSaveTaskStatic(new JObject(), DataAccess.CaseFileRepository.GetModel("yh01", "yt01"), obj);
            Assert.Equal("0", Sql("select count(*) from sj_ycf_gwycf_gwys where zt=0 and gwycfid='" + gwycfid + "'"));
            // With no live factor left, the case gets zt 1 and the record's gwycf goes back to
            // False.
            Assert.Equal("1|False", Sql("select gwycf.zt, jbzl.gwycf from sj_ycf_gwycf gwycf join sj_ycf_jbzl jbzl on jbzl.ycfid=gwycf.ycfid where gwycfid='" + gwycfid + "'"));
            Settle();
        }

        /// <summary>The follow-up made from yesterday's checkup by the analysis (from the start, then by the entry the case-file
        /// classes call) answers the reminder dd02 to dw01 on the ledger tz06 of 郑雪's case with its date and text.</summary>
        [Fact]
        public void FollowUpFromACheckupAnswersTheLedgersReminders()
        {
            // yc06 gets a positive hbsag, a checkup cq06 dated yesterday, and a visit jz06 on that
            // checkup whose zdjl text the reminder answer must carry.
            Run("update sj_ycf_jbzl set sbsc=1, sbsc_hbsag=N'阳性' where ycfid='yc06'",
                "insert into sj_ycf_cqjc (yhid, sjid, ycfid, jcrq, yz, zs, zdyy, zdyyid, zdys, zdysid, yyrq, dwid, zt) values"
                + " ('yh01', 'cq06', 'yc06', dateadd(day, -1, getdate()), '13+6', N'无不适', N'妇幼保健院', 'dw01', N'张医生', 'ry01', dateadd(day, 13, getdate()), 'dw01', 0)",
                "insert into sj_fybj_jzjl (yhid, jzid, grid, daid, dyb, dybid, jzrq, jzyyid, jzyy, jzysid, jzys, zdjl, dwid, zt) values"
                + " ('yh01', 'jz06', 'gr06', 'yc06', 'sj_ycf_cqjc', 'cq06', dateadd(day, -1, getdate()), 'dw01', N'妇幼保健院', 'ry01', N'张医生', N'血压平稳', 'dw01', 0)");
            // Style 23 formats fk_rq as yyyy-MM-dd, the format Day returns.
            const string reminder = "select fk, convert(varchar(10), fk_rq, 23), fk_sm from sj_fybj_ddjl where ddid='dd02'";
            string answered = "True|" + Day(-1) + "|血压平稳";
            Ok(Call("gwycfSaveCallBack", "ycfid=yc06"), "Reload");
            Assert.Equal(answered, SqlSoon(reminder, answered));

            // the same from today's checkup
            Run("update sj_fybj_ddjl set fk=0, fk_rq=null, fk_sm=null where ddid='dd02'", "update sj_ycf_jbzl set sbsc_hbsag=N'阴性' where ycfid='yc06'",
                "update sj_fybj_jzjl set jzrq=getdate() where jzid='jz06'", "update sj_ycf_cqjc set jcrq=getdate() where sjid='cq06'");
            answered = "True|" + Day(0) + "|血压平稳";
            // ConsultationObject carries only rq and dwid here.
            GwycfHandler.gwycfSaveTaskStatic(new JObject(), DataAccess.CaseFileRepository.GetModel("yh01", "yc06"), new ConsultationObject { rq = DateTime.Now, dwid = "dw01" });
            Assert.Equal(answered, SqlSoon(reminder, answered));
            // The reminder is reset, and hbsag turned positive again, so the handler run after it
            // has something to analyse and answers Reload.
            Run("update sj_fybj_ddjl set fk=0, fk_rq=null, fk_sm=null where ddid='dd02'", "update sj_ycf_jbzl set sbsc_hbsag=N'阳性' where ycfid='yc06'");
            Ok(Call("gwycfSaveCallBack", "ycfid=yc06"), "Reload");
            // The answer date is still today, because cq06 and jz06 now carry today's date.
            Assert.Equal(answered, SqlSoon(reminder, answered));
            Settle();
        }

        [Fact]
        public void NotesAreSavedWithoutTheirLabel()
        {
            // The value is posted with the label 高危管理要点： in front; only the text after it is
            // stored.
            Ok(Call("gwycfEditSaveCallBack", "gwycfid=gw02&type=glyd&value=" + Uri.EscapeDataString("高危管理要点：每两周复查")), "数据提交成功");
            Assert.Equal("每两周复查", Sql("select glyd from sj_ycf_gwycf where gwycfid='gw02'"));
            // Type bh is refused with an empty msg.
            Refused(Call("gwycfEditSaveCallBack", "gwycfid=gw02&type=bh&value=1"), "");
            Refused(Call("gwycfEditSaveCallBack", "gwycfid=gw99&type=glyd&value=1"), "没有找到对应的高危专案");
        }

        [Fact]
        public void AddingFactorsRecoloursTheCase()
        {
            Ok(Call("gwycfGwysSaveCallBack", "gwycfid=gw06&ycfid=yc06&list=" + Uri.EscapeDataString("[{\"ysid\":\"704\"}]")), "数据提交成功");
            Assert.Equal("purple|传染性疾病", Sql("select topcolor, gwjb from sj_ycf_gwycf where gwycfid='gw06'"));
            // The new factor 704 is set as confirmed, with its reason text.
            Assert.Equal("True|固定因素不需上级机构确诊", Sql("select qzyx, qzys_qzyy from sj_ycf_gwycf_gwys where gwycfid='gw06' and ysid='704'"));
            Refused(Call("gwycfGwysSaveCallBack", "gwycfid=gw06&ycfid=yc06"), "没有需要提交的高危因素");
        }

        [Fact]
        public void DeletingTheLastChildFactorRetiresItsParent()
        {
            // A factor that has already turned (转归) cannot be deleted.
            Refused(Call("gwysDeleteCallBack", "key=ys0304"), "已转归因素不能删除");
            Ok(Call("gwysDeleteCallBack", "key=ys0303"), "因素删除完成，系统正在重新评估高危情况,稍后请重新点击查看");
            // After the delete only two live factors remain, the lowest ys0301 and the highest
            // ys0304, and the case itself stays open.
            Assert.Equal("ys0301|ys0304|2", Sql("select min(gwycfysid), max(gwycfysid), count(*) from sj_ycf_gwycf_gwys where zt=0 and gwycfid='gw03'"));
            Assert.Equal("0", Sql("select zt from sj_ycf_gwycf where gwycfid='gw03'"));
        }

        /// <summary>The case's last factor, its code not in the dictionary: in the background the case goes with it, logged.</summary>
        [Fact]
        public void DeletingTheLastFactorDeletesTheCase()
        {
            // gt03 has a single factor with ysid 999, so deleting that factor empties the case.
            Run("insert into sj_ycf_jbzl (yhid, ycfid, grid, xm, gwycf, sbsc, zt) values ('yh01', 'yt03', 'gr03', N'黄敏', 1, 0, 0)",
                "insert into sj_ycf_gwycf (yhid, gwycfid, ycfid, gldwid, gwjdrq, topcolor, gwja, gwzg, zt) values ('yh01', 'gt03', 'yt03', 'dw01', getdate(), 'red', 0, 0, 0)",
                "insert into sj_ycf_gwycf_gwys (yhid, gwycfysid, gwycfid, ysid, gwzg, zg, zt) values ('yh01', 'yt0301', 'gt03', '999', N'存在', 0, 0)");
            Ok(Call("gwysDeleteCallBack", "key=yt0301"), "因素删除完成，系统正在重新评估高危情况,稍后请重新点击查看");
            // The case is closed in the background, so the test polls for both the case's zt and
            // the record's flag.
            Assert.Equal("1|False", SqlSoon("select gwycf.zt, jbzl.gwycf from sj_ycf_gwycf gwycf join sj_ycf_jbzl jbzl on jbzl.ycfid=gwycf.ycfid where gwycfid='gt03'", "1|False"));
            // The closure is logged in rz_sj_ycf_gwycf with rz_czsm 高危因素全部删除.
            Assert.Equal("1", SqlSoon("select count(*) from rz_sj_ycf_gwycf where gwycfid='gt03' and rz_czsm=N'高危因素全部删除'", "1"));
        }

        [Fact]
        public void ReleasingAScreeningFactorResetsTheRecordsResult()
        {
            Ok(Call("gwysZgCallBack", "key=ys0401&gwzg=" + Uri.EscapeDataString("解除") + "&zgsm=" + Uri.EscapeDataString("复查阴性")), "因素转归成功");
            // zg_sd records the gestational stage at release, 孕18周.
            Assert.Equal("True|解除|孕18周", Sql("select zg, gwzg, zg_sd from sj_ycf_gwycf_gwys where gwycfysid='ys0401'"));
            // Releasing the factor sets the record's sbsc_hiv_jg back to 阴性.
            Assert.Equal("阴性", Sql("select sbsc_hiv_jg from sj_ycf_jbzl where ycfid='yc04'"));
            Refused(Call("gwysZgCallBack", "key=ys9999"), "没有找到对应的高危因素");
        }

        [Fact]
        public void ConfirmingACaseConfirmsItsOpenFactorsAtTheUnitsGrade()
        {
            Ok(Call("gwycfQzCallBack", "gwycfid=gw02"), "高危确诊完成");
            Assert.Equal("1", Sql("select gwqz from sj_ycf_gwycf where gwycfid='gw02'"));
            // Factor ys0203 is confirmed directly, with the unit's grade given as the reason.
            Assert.Equal("三级甲等因素直接确诊", Sql("select qzys_qzyy from sj_ycf_gwycf_gwys where gwycfysid='ys0203'"));
            Refused(Call("gwycfQzCallBack", "gwycfid=gw02"), "当前高危专案已确诊");
        }

        [Fact]
        public void DeletingACaseDeletesItsFactorsAndClearsTheRecord()
        {
            // A case that already has follow-up records cannot be deleted.
            Refused(Call("gwycfDeleteCallBack", "gwycfid=gw02"), "已有随访记录的高危专案不能删除");
            Ok(Call("gwycfDeleteCallBack", "gwycfid=gw05&value=" + Uri.EscapeDataString("误建")), "高危专案删除完成");
            // Sql reads only the first joined row, so only one factor's zt is checked.
            Assert.Equal("1|1", Sql("select gwycf.zt, gwys.zt from sj_ycf_gwycf gwycf join sj_ycf_gwycf_gwys gwys on gwys.gwycfid=gwycf.gwycfid where gwycf.gwycfid='gw05'"));
            // Unlike a release, deleting the case leaves sbsc_tp_jg at 阳性; only the record's gwycf
            // flag is cleared.
            Assert.Equal("False|阳性", Sql("select gwycf, sbsc_tp_jg from sj_ycf_jbzl where ycfid='yc05'"));
        }

        [Fact]
        public void ListsAndViews()
        {
            JArray rows = (JArray)Call("gwycfList", "ysid=60301")["data"]["rows"];
            Assert.Equal("gw08", (string)rows.Last["gwycfid"]);
            // The img for gw02's row ends in Photo/GRXX/gr02.jpg.
            Assert.Equal("http://127.0.0.1/Photo/GRXX/gr02.jpg", (string)rows.First(r => (string)r["gwycfid"] == "gw02")["img"]);
            JToken page = Call("gwycfList", "ysid=60301&page=2&pageSize=1")["data"];
            // Page 2 of size 1 must hold the second row of the full list, with total still the
            // full count.
            Assert.Equal(rows.Count + "|" + rows[1]["gwycfid"], page["total"] + "|" + Assert.Single(page["rows"])["gwycfid"]);
            JToken all = Call("gwycfSearch", "")["data"];
            page = Call("gwycfSearch", "page=2&pageSize=1")["data"];
            // gwycfSearch is paged the same way, starting from an empty query.
            Assert.Equal(all["total"] + "|" + all["rows"][1]["gwycfid"], page["total"] + "|" + Assert.Single(page["rows"])["gwycfid"]);

            JObject gwycf = (JObject)Call("gwycfMsgLoad", "gwycfid=gw02")["data"]["gwycf"];
            Assert.Equal(2, ((JArray)gwycf["fileList"]).Count);
            // Factors are nested: ys0203 is the first child under the factor whose ysid is 60301.
            Assert.Equal("ys0203", (string)gwycf["gwys"].First(f => (string)f["ysid"] == "60301")["children"][0]["gwycfysid"]);
            Refused(Call("gwycfMsgLoad", "gwycfid=gw99"), "没有找到对应的高危档案信息");

            Assert.Equal(3, ((JArray)Call("gwysListLoad", "keytype=gwycfid&keyvalue=gw02")["data"]).Count);
            Assert.Contains(Call("SearchGwycf", "")["data"]["dg"], r => (string)r["tzid"] == "tz07");
            Assert.Contains(Call("gwycfSearch", "gwycfColorStatus=orange")["data"]["rows"], r => (string)r["gwycfid"] == "gw08");
            // several colours or levels chosen: any of them
            Assert.Contains(Call("gwycfSearch", "gwycfColorStatus=orange,red&gwtzStatus=1,2")["data"]["rows"], r => (string)r["gwycfid"] == "gw08");
            Assert.Contains(Call("gwzzSearch", "gwycfColorStatus=red,purple")["data"]["rows"], r => (string)r["sjid"] == "zz0701");
            Assert.Contains(Call("gwycfList", "gwycfColorStatus=orange,red")["data"]["rows"], r => (string)r["gwycfid"] == "gw08");
            Refused(Call("gwycfSearch", "", "czy02"), "没有操作权限");
        }

        [Fact]
        public void PrintAndDashboard()
        {
            // keys ends with a comma, and the first printed item is gw08.
            JObject print = (JObject)Call("gwycfPrint", "type=0&keys=gw08,")["data"][0];
            Assert.Equal("何娟|顺产|何娟之女|1", (string)print["grxx"]["xm"] + "|" + print["fmxx"]["fmfs"] + "|" + print["xse"][0]["xm"] + "|" + ((JArray)print["chfs"]).Count);

            // The range runs from one year ago to today.
            string range = "&rq1=" + DateTime.Today.AddYears(-1).ToString("yyyy-MM-dd") + "&rq2=" + DateTime.Today.ToString("yyyy-MM-dd");
            JObject total = (JObject)Call("gwzxDataLoad", "type=datatotal" + range)["data"];
            Assert.Equal("1|1", (string)total["gwycf_fm_orange"] + "|" + total["gwycf_jc42_zs"]);
            Assert.Contains(Call("gwzxDataLoad", "type=tzxxdata" + range)["data"]["tipsdata"], r => (string)r["tzid"] == "tz01");
            JObject chart = (JObject)Call("gwzxDataLoad", "type=linechart" + range)["data"];
            Assert.NotEmpty((JArray)chart["linedata"]);
            // a high-risk record filed: one more high-risk, no more non-high-risk
            Run("insert into sj_ycf_jbzl (yhid, ycfid, grid, xm, jdrq, dwid, gwycf, zt) values ('yh01', 'yt02', 'gr01', N'陈丽', dateadd(day, -10, getdate()), 'dw01', 1, 0)",
                "insert into sj_ycf_gwycf (yhid, gwycfid, ycfid, gldwid, gwjdrq, topcolor, gwja, gwzg, zt) values ('yh01', 'gt02', 'yt02', 'dw01', dateadd(day, -10, getdate()), 'red', 0, 0, 0)");
            JToken pie = Call("gwzxDataLoad", "type=linechart" + range)["data"]["pieone"];
            // The chart taken before the insert is the baseline for this comparison.
            Assert.Equal(chart["pieone"][0]["count"] + "|" + ((int)chart["pieone"][1]["count"] + 1), pie[0]["count"] + "|" + pie[1]["count"]);
        }

        [Fact]
        public void ReferralOutThenInMovesTheCaseToTheReceivingUnit()
        {
            string list = "&list=" + Uri.EscapeDataString("[{\"gwycfid\":\"gw06\"}]");
            // zc sends gw06 out to dw02; the message counts one success and no failures.
            Ok(Call("gwycfZzSaveCallBack", "type=zc&zrdwid=dw02&zzyy=" + Uri.EscapeDataString("血压控制不佳") + list), "数据处理完成,成功1条,失败0条");
            string sjid = Sql("select sjid from sj_ycf_gwycf_gwzz where gwycfid='gw06'");
            // A notice tied to the referral through dybid reaches ry03.
            Assert.Equal("ry03", Sql("select yd.ryid from sj_fybj_tzxx tz join sj_fybj_tzxx_yd yd on yd.tzid=tz.tzid where tz.dybid='" + sjid + "'"));
            // While the first referral waits to be received, a second one is refused.
            Refused(Call("gwycfZzSaveCallBack", "type=zc&zrdwid=dw02&zzyy=x" + list), "郑雪有转出待接诊记录,不能重复转诊");

            // Receiving (zr) needs the referral's sjid alongside the case.
            string item = "&list=" + Uri.EscapeDataString("[{\"gwycfid\":\"gw06\",\"sjid\":\"" + sjid + "\"}]");
            // czy01 is not at the receiving unit, so czy01 cannot receive; czy03 can.
            Refused(Call("gwycfZzSaveCallBack", "type=zr" + item), "郑雪高危转诊非接诊单位不能接收");
            Ok(Call("gwycfZzSaveCallBack", "type=zr" + item, "czy03"), "数据处理完成,成功1条,失败0条");
            Assert.Equal("dw02", Sql("select gldwid from sj_ycf_gwycf where gwycfid='gw06'"));
            // jz marks the referral as received, and jzys_lxdh holds the receiving doctor's phone
            // number.
            Assert.Equal("True|13900000003", Sql("select jz, jzys_lxdh from sj_ycf_gwycf_gwzz where sjid='" + sjid + "'"));
        }

        [Fact]
        public void OnlyTheSenderClosesAReferral()
        {
            // czy01 may not delete (type delete), and czy03 may not end a referral sent by another
            // unit.
            Refused(Call("UpdateReferralStatus", "czfs=edit&type=delete&sjid=zz0701"), "没有操作权限");
            Refused(Call("UpdateReferralStatus", "czfs=edit&type=zz&sjid=zz0701", "czy03"), "非本单位发出的转诊申请不能操作");
            // The sender ends the referral (type zz) with a reason; a second try is refused
            // because it has already ended.
            Ok(Call("UpdateReferralStatus", "czfs=edit&type=zz&sjid=zz0701&zzsm=" + Uri.EscapeDataString("孕妇拒绝转诊")), "数据提交成功");
            Refused(Call("UpdateReferralStatus", "czfs=edit&type=zz&sjid=zz0701"), "转诊申请已终止,不能操作");
        }

        [Fact]
        public void OnlyTheReceivingUnitRejectsAReferral()
        {
            // zz0401 is a pending referral from dw01 to dw02 that nobody has received or ended.
            Run("insert into sj_ycf_gwycf_gwzz (yhid, sjid, gwycfid, ycfid, zcrq, zcdwid, zcdwmc, zcysid, zcys, zrdwid, zrdwmc, kszz, jz, zz, zzsuc, dwid, zt)"
                + " values ('yh01', 'zz0401', 'gw04', 'yc04', getdate(), 'dw01', N'妇幼保健院', 'ry01', N'张医生', 'dw02', N'青秀区妇幼保健院', 0, 0, 0, 0, 'dw01', 0)");
            Refused(Call("UpdateReferralStatus", "czfs=edit&type=jj&sjid=zz0401"), "非转入机构不能操作");
            Ok(Call("UpdateReferralStatus", "czfs=edit&type=jj&sjid=zz0401&zzsm=" + Uri.EscapeDataString("床位已满"), "czy03"), "数据提交成功");
            // The rejection sets zz and records the receiving doctor 王医生.
            Assert.Equal("True|王医生", Sql("select zz, zzys from sj_ycf_gwycf_gwzz where sjid='zz0401'"));
        }

        [Fact]
        public void ReferralListAndDetail()
        {
            JObject row = (JObject)Call("gwzzSearch", "zrdwid=dw02&xm=" + Uri.EscapeDataString("孙丽"))["data"]["rows"][0];
            DateTime zcrq = DateTime.Today.AddDays(-2);
            // Age at zcrq of someone born in 1996: one less when zcrq falls before that birthday
            // in its own year.
            int nl = zcrq.Year - 1996 - (zcrq < new DateTime(zcrq.Year, 7, 7) ? 1 : 0);
            Assert.Equal("孙丽|" + nl + "|G1P0", (string)row["xm"] + "|" + row["nl"] + "|" + row["ycc"]);
            Assert.Equal("青秀区妇幼保健院", (string)Call("ReadTransferDetail", "sjid=zz0701")["data"][0]["zrdwmc"]);
            // czy02 lacks permission even for the read-only detail.
            Refused(Call("ReadTransferDetail", "sjid=zz0701", "czy02"), "没有操作权限");
        }
    }
}
