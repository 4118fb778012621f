/*
 * Exercises BasicInfoHandler and the MaternalBasicInfo feed on seeded cases. Each test posts a
 * form, as operator czy01 unless another is given, and checks the answer with Ok or Refused (msg
 * plus code 200 or 400) or reads its data. It then confirms the stored values with Db.Sql, which
 * joins the first row's columns with '|'. Run inserts extra rows in one transaction when a test
 * needs a state the seed lacks. The class shares one Site, so rows written here remain for the
 * other tests of the class.
 */
using System;
using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    /// <summary>Pelvimetry, NT, special conditions and the outpatient assistant on the cases of db/5_caseparts.sql: 王小美
    /// (ycf_cp1, 12 weeks, with her basic condition), 黄丽 (ycf_cp2, closed, none) and 韦敏 (ycf_cp3, delivered 10 days ago).</summary>
    public class BasicInfoHandlerTests : IClassFixture<Site>
    {
        private readonly Site _site;

        public BasicInfoHandlerTests(Site site)
        {
            _site = site;
        }

        /// <summary>
        /// The operator id goes in the query string and the form in the body. czy02 is passed where
        /// a refusal for another operator is tested.
        /// </summary>
        private JObject Call(string method, string form, string czyid = "czy01")
        {
            return _site.Post("BasicInfoHandler", method, "czyid=" + czyid, form);
        }

        [Fact]
        public void PelvimetryStartsFromDefaultsAndKeepsTheMeasurerByName()
        {
            JToken init = Call("gpclInit", "ycfid=ycf_cp1")["data"];
            // Before any save, init gives defaults: an empty gpcl_qjjj, 正常, 无, and ry01 as
            // measurer.
            Assert.Equal("|正常|无|ry01", init["gpcl_qjjj"] + "|" + init["gpcl_gpqx"] + "|" + init["gpcl_gpjx"] + "|" + init["gpcl_ysid"]);

            Ok(Call("gpclSaveCallback", "ycfid=ycf_cp1&gpcl_qjjj=24&gpcl_qiajijj=27&gpcl_gpjx=轻度&gpcl_ysid=ry02&gpcl_sj=" + Day(0)), "数据提交成功");
            init = Call("gpclInit", "ycfid=ycf_cp1")["data"];
            Assert.Equal("24|27|轻度|ry02", init["gpcl_qjjj"] + "|" + init["gpcl_qiajijj"] + "|" + init["gpcl_gpjx"] + "|" + init["gpcl_ysid"]);
            // The save sets the gpcl flag on the basic record and stores the name of measurer
            // ry02, 李护士, in sj_ycf_jbqk. The join on ycfid brings both into one row.
            Assert.Equal("True|李护士", Sql("select jbzl.gpcl, jbqk.gpcl_ys from sj_ycf_jbzl jbzl join sj_ycf_jbqk jbqk on jbqk.ycfid=jbzl.ycfid where jbzl.ycfid='ycf_cp1'"));
            // ycf_cp2 has no basic condition row, so the save is refused.
            Refused(Call("gpclSaveCallback", "ycfid=ycf_cp2&gpcl_qjjj=24"), "基本情况数据异常");
            Refused(Call("gpclSaveCallback", "ycfid=nope"), "没有找到围产保健信息");
        }

        /// <summary>The outside feed (MaternalBasicInfo.WriteData, Pelvimetry) finds the case by its outside keys.</summary>
        [Fact]
        public void PelvimetryFeedFindsTheCaseByItsOutsideKeys()
        {
            // Links case ycf_cp1 to the outside keys HIS-9 and ZY-1 so the feed can find it.
            Run("insert into sj_link_outkey (yhid, dyb, dybid, outkey, outkey1, zt) values ('yh01', 'sj_ycf_jbzl', 'ycf_cp1', 'HIS-9', 'ZY-1', 0)");

            JObject result = _site.PostJson("MaternalBasicInfo", "WriteData", "{" + User + ",\"Pelvimetry\":{\"outkey\":\"HIS-9\",\"outdatakey\":\"ZY-1\",\"gpcl_dcnj\":\"11\"}}");
            // For this feed, code 0 means success, unlike the 200 of the handler answers. The
            // answer names the case found and its person.
            Assert.Equal("0|骨盆测量数据写入完成|ycf_cp1|gr_cp1", result["code"] + "|" + result["data"]["msg"] + "|" + result["data"]["daid"] + "|" + result["data"]["personid"]);
            // The measurer's name comes from the posted User (张医生), not from the form.
            Assert.Equal("11|张医生", Sql("select gpcl_dcnj, gpcl_ys from sj_ycf_jbqk where ycfid='ycf_cp1'"));
            // A known outkey paired with an outdatakey that no link has gives code -1.
            Assert.Equal("-1", (string)_site.PostJson("MaternalBasicInfo", "WriteData", "{" + User + ",\"Pelvimetry\":{\"outkey\":\"HIS-9\",\"outdatakey\":\"ZY-2\"}}")["code"]);
        }

        /// <summary>Twins with a scanned report: the visit, the order, the outside report and a fetus row each in one
        /// transaction; saved again on that visit the same rows change; deleting takes them all away.</summary>
        [Fact]
        public void NtOfTwinsWithAReportIsSavedChangedAndDeleted()
        {
            // 12%2B3 decodes to 12+3. Values separated by '/' give one per fetus. The image is the
            // data URL from Db.Png, escaped so its characters survive in the form.
            string form = "ycfid=ycf_cp1&ckjc_nt_yz=12%2B3&ckjc_ts=双胎&ckjc_nt_crl=55/58&bgmc=NT检查&bglx=影像&imgstr=" + Uri.EscapeDataString(Png);
            Ok(Call("ntSaveCallBack", form + "&ckjc_nt_nt=1.2/1.5&bgjg=未见异常"), "数据提交成功");
            // The visit row is found by its source table and case id. Its jzid ties the order,
            // report and fetus rows together.
            string jzid = Sql("select jzid from sj_fybj_jzjl where dyb='sj_ycf_jbzl_nt' and dybid='ycf_cp1'");
            Assert.Equal("NT筛查|孕周：12+3;胎数：双胎;颈部透明带：1.2/1.5;头臀长：55/58;双顶径：", Sql("select jzlb, zdjl from sj_fybj_jzjl where jzid='" + jzid + "'"));
            // group_concat over the ordered fetus rows gives one value per twin, smallest first.
            Assert.Equal("1.2,1.5", Sql("select group_concat(tejbtmd) from (select tejbtmd from sj_ycf_cqjc_teqk where dybid='" + jzid + "' order by tejbtmd)"));

            // Posting the jzid makes this an edit of the same visit.
            Ok(Call("ntSaveCallBack", form + "&ckjc_nt_nt=1.3/1.6&bgjg=颈项透明层增厚&jzid=" + jzid), "数据提交成功");
            // There is still exactly one order and one report row for the visit, so the edit
            // updates them instead of adding new ones.
            Assert.Equal("1|1", Sql("select count(*), (select count(*) from sj_fybj_jzjl_wybg where jzid='" + jzid + "') from sj_fybj_yzjl where jzid='" + jzid + "'"));
            Assert.Equal("1.3,1.6", Sql("select group_concat(tejbtmd) from (select tejbtmd from sj_ycf_cqjc_teqk where dybid='" + jzid + "' order by tejbtmd)"));
            string report = Sql("select sjid from sj_fybj_jzjl_wybg where jzid='" + jzid + "'");
            // The summary on sj_ycf_jbqk follows the latest save: 双胎 is stored as 2, the week 12
            // is taken from 12+3, then come the new thickness and the report's sjid.
            Assert.Equal("2|12|1.3/1.6|" + report, Sql("select ckjc_ts, ckjc_nt_yz2, ckjc_nt_nt, ckjc_nt_dybid from sj_ycf_jbqk where ycfid='ycf_cp1'"));
            JToken init = Call("ntInit", "ycfid=ycf_cp1")["data"];
            Assert.Equal(jzid + "|双胎|颈项透明层增厚", init["jzid"] + "|" + init["ckjc_ts"] + "|" + init["bgd"]["bgjg"]);
            Assert.Contains("/Photo/wybg/", (string)init["bgd"]["bgurl"]);

            Ok(Call("ntDelete", "ycfid=ycf_cp1"), "数据提交成功");
            // min(zt)=1 in all four tables means every row of the visit is marked deleted and none
            // was removed. A missing row would give an empty value instead.
            Assert.Equal("1|1|1|1", Sql("select (select min(zt) from sj_fybj_jzjl where jzid='" + jzid + "'), (select min(zt) from sj_fybj_yzjl where jzid='" + jzid
                + "'), (select min(zt) from sj_fybj_jzjl_wybg where jzid='" + jzid + "'), (select min(zt) from sj_ycf_cqjc_teqk where dybid='" + jzid + "')"));
            Assert.Equal("", Sql("select ckjc_nt_nt from sj_ycf_jbqk where ycfid='ycf_cp1'"));
            // ycf_cp2 is closed, so saves are refused.
            Refused(Call("ntSaveCallBack", "ycfid=ycf_cp2&ckjc_nt_yz=12"), "已结案不能操作");
            Refused(Call("ntDelete", "ycfid=nope"), "没有找到围产保健信息");
        }

        [Fact]
        public void SpecialConditionNeedsItsTextsAndIsTheRegistrarsOwn()
        {
            Ok(Call("tsqkSave", "dyb=sj_ycf_jbzl&daid=ycf_cp1&djrid=ry01&djrq=" + Day(0) + "&qkjj=拒绝输血&qksm=本人及家属签字拒绝输血"), "数据提交成功");
            Assert.Equal("张医生|妇幼保健院|拒绝输血", Sql("select djr, djjgmc, qkjj from sj_fybj_tsqkdj where daid='ycf_cp1'"));
            // Both the summary and the detail text are required, and a missing or empty one is
            // refused.
            Refused(Call("tsqkSave", "daid=ycf_cp1&djrid=ry01&qkjj=拒绝输血"), "情况详细说明不能为空");
            Refused(Call("tsqkSave", "daid=ycf_cp1&djrid=ry01&qkjj=&qksm=说明"), "情况简介说明不能为空");
            // czy02 may not save a record whose registrar is ry01.
            Refused(Call("tsqkSave", "daid=ycf_cp1&djrid=ry01&qkjj=简介&qksm=说明", "czy02"), "非登记人不能操作");
        }

        /// <summary>On the day 王小美's case was filed (14 days ago): her filing and no births; 张医生's unread notice;
        /// the month's line; a day with a checkup and no filing has its month's line too; any other type
        /// lists the cases filed.</summary>
        [Fact]
        public void OutpatientAssistantGivesEachTypeOfFigures()
        {
            // Both ends of the range are the filing day, 14 days ago.
            string range = "&rq1=" + Day(-14) + "&rq2=" + Day(-14);
            JToken total = Call("mzzxDataLoad", "type=datatatol" + range)["data"];
            Assert.Equal("1|0|0", total["yy_zs"] + "|" + total["fm_zs"] + "|" + total["jc42_zs"]);
            JToken line = Call("mzzxDataLoad", "type=linechart" + range)["data"];
            // The first line point is that month's filing count, labelled with the month number.
            Assert.Equal(DateTime.Now.AddDays(-14).Month + "月|建档人数|1", line["linedata"][0]["month"] + "|" + line["linedata"][0]["name"] + "|" + line["linedata"][0]["value"]);
            // At 12 weeks her filing falls in the second pie slice.
            Assert.Equal("<13周建档|1", line["pieone"][1]["item"] + "|" + line["pieone"][1]["count"]);
            Run("insert into sj_ycf_cqjc (yhid, sjid, ycfid, jcrq, zdyyid, zt) values ('yh01', 'cqjc_t2', 'ycf_cp1', '" + Day(-2) + "', 'dw01', 0)");
            JToken checkups = Call("mzzxDataLoad", "type=linechart&rq1=" + Day(-2) + "&rq2=" + Day(-2))["data"]["linedata"];
            // On a day with a checkup and no filing, the first value (filings) is 0 and the next
            // two are 1.
            Assert.Equal("0|1|1", checkups[0]["value"] + "|" + checkups[1]["value"] + "|" + checkups[2]["value"]);
            Assert.Contains("tz01", Call("mzzxDataLoad", "type=tzxxdata")["data"]["tipsdata"].ToString());
            JToken list = Call("mzzxDataLoad", "type=jdmd" + range)["data"];
            // jdmd lists the cases filed in the range: one, 王小美.
            Assert.Equal("1|王小美", list["total"] + "|" + list["rows"][0]["xm"]);
        }

        [Fact]
        public void SpokenSummaryTellsThePregnancyOrTheBirth()
        {
            // Two weight records are inserted. The older one is live (zt=0) with 62.5 kg and a 7.5
            // kg gain. The newer one has zt=1 and its 64 kg does not show in the summary.
            Run("insert into sj_ycf_tgcl (yhid, clid, ycfid, clrq, tgjc_tz, tgjc_tzzz, zt) values ('yh01', 'cl_t1', 'ycf_cp1', '" + Day(-14) + "', 62.5, 7.5, 0)",
                "insert into sj_ycf_tgcl (yhid, clid, ycfid, clrq, tgjc_tz, zt) values ('yh01', 'cl_t2', 'ycf_cp1', '" + Day(-7) + "', 64, 1)");
            // The risk factor and colour are posted with the call and reappear in the text.
            string pregnant = (string)Call("mzblPlay", "ycfid=ycf_cp1&gwys=瘢痕子宫&gwtopcolor=yellow")["data"]["msg"];
            Assert.StartsWith(" 姓名 王小美,", pregnant);
            Assert.Contains(",当前孕 12周 ,孕前体重 55千克 ", pregnant);
            Assert.Contains(",当前体重 62.5千克 ,体重增长 7.5千克 ", pregnant);
            Assert.Contains("三病未筛查", pregnant);
            Assert.Contains("高危黄色风险", pregnant);
            Assert.Contains("高危因素 瘢痕子宫", pregnant);
            // ycf_cp3 delivered 10 days ago, so her text ends with the birth and the days since
            // it.
            string delivered = (string)Call("mzblPlay", "ycfid=ycf_cp3")["data"]["msg"];
            Assert.StartsWith(" 姓名 韦敏,", delivered);
            Assert.EndsWith(",单胎 顺产,当前产后 10天 ", delivered);
            // An unknown case gives an empty msg instead of a refusal.
            Assert.Equal("", (string)Call("mzblPlay", "ycfid=nope")["data"]["msg"]);
        }
    }
}
