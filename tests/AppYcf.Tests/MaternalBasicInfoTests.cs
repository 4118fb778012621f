/*
 * Exercises the MaternalBasicInfo handler end to end: filing and editing a case, closing a stale
 * case on a second filing, taking over an online request, finding a case by card, the outside JSON
 * feed, the stepwise history interview, the screening of woman and partner, search, closing a
 * pregnancy that ended, and the outpatient record views. Form requests go through Call, which
 * posts the form with the operator id in the query. Feed posts one JSON object that starts with
 * User. Results are checked in the JSON reply and by reading tables back as pipe-joined columns,
 * and background writes are awaited with SqlSoon.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    /// <summary>The case file on the rows of db/5_casefile.sql: 覃燕 (to be filed; her HIS registration and pre-pregnancy
    /// check), 蓝梅 (a stale case yc11), 梁芳 (online request sw11), 莫兰 yc12 (card K12), 石娟 yc13 (high risk, blocking
    /// record), 黎红 yc14 (the record views' rows), 韦丹 yc15; each test works on its own case.</summary>
    public class MaternalBasicInfoTests : IClassFixture<Site>
    {
        /// <summary>
        /// A comma-joined region path from the top level down, used for both addresses. The last
        /// element is what gets stored: the filing at 220 expects gsd_dqid 450103001.
        /// </summary>
        private const string Street = "450000,450100,450103,450103001";
        private readonly Site _site;

        public MaternalBasicInfoTests(Site site)
        {
            _site = site;
        }

        private JObject Call(string method, string form, string czyid = "czy01")
        {
            // The operator id travels in the query string and the fields in the posted form body.
            return _site.Post("MaternalBasicInfo", method, "czyid=" + czyid, form);
        }

        private JObject Feed(string sections)
        {
            // The braces make the body "{" + User + "," + sections + "}", so User must be JSON
            // member text. Feed("\"Other\":{}") sends User followed by an empty Other section.
            return _site.PostJson("MaternalBasicInfo", "WriteData", "{" + User + "," + sections + "}");
        }

        /// <summary>The filing form of a woman (10 weeks, filed today) and her partner</summary>
        private static string Filing(string xm, string sfz, string kh, string arSfz)
        {
            // The last period is 70 days ago and the due date 210 days ahead, which matches the 10
            // weeks sent as jdyz; the filing date is today.
            return "xm=" + xm + "&sfz_hm=" + sfz + "&kh=" + kh + "&lxdh=13900000011&yc=1&cc=0&nl=29&mz=汉族&whcd=大学&mcyj=" + Day(-70)
                + "&ycq=" + Day(210) + "&jdrq=" + Day(0) + "&jdyz=10&hkdz_arrdqid=" + Street + "&jtzz_arrdqid=" + Street + "&ar_xm=男方&ar_sfzh=" + arSfz;
        }

        [Fact]
        public void FilingMakesTheCaseWithPersonPartnerCardPhotoAndHandbookThenAnEditKeepsItsNumber()
        {
            string form = Filing("覃燕", "450103199605120021", "K1001", "450103199001010016");
            // Png is escaped so that the whole image stays one form value.
            JObject result = Call("jbzlSaveCallBack", form + "&img=" + Uri.EscapeDataString(Png));
            Ok(result, "数据提交成功");
            string ycfid = (string)result["data"]["ycfid"], grid = (string)result["data"]["grid"];
            // The case number starts with today's yyMMdd. Filing unit, doctor and the stored
            // region come from the operator and the form.
            Assert.Equal(DateTime.Now.ToString("yyMMdd") + "|K1001|妇幼保健院|张医生|450103001", Sql("select substr(ycfbh, 1, 6), kh, jdyy, jdys, gsd_dqid from sj_ycf_jbzl where ycfid='" + ycfid + "'"));
            // the card: type from setting 204001, the HIS patient and outpatient number (109040)
            Assert.Equal("围产保健卡|p11|mz11|ycf", Sql("select klx, patientid, kxx.kh, rylb from sj_fybj_kxx kxx join sj_ycf_jbzl jbzl on jbzl.kxxid=kxx.kxxid where ycfid='" + ycfid + "'"));
            Assert.Equal("男方|妻子", Sql("select xm, fn_gx from sj_fybj_grxx_ar where fn_grid='" + grid + "'"));
            Assert.Contains("/Photo/sj_fybj_grxx/", Sql("select img from sj_photo_img where tjbmc='sj_fybj_grxx' and tjid='" + grid + "'"));
            // the handbook (204010) from the batch that expires first
            Assert.Equal("kc12|母子健康手册|首次", Sql("select kcid, wzmc, ffsm from sj_wz_ff where dybid='" + ycfid + "'"));
            // The check expects the batch's stock and the number of handouts from kc12 to add up
            // to 5.
            Assert.Equal("5", Sql("select kcsl + (select count(*) from sj_wz_ff where kcid='kc12') from sj_wz_kcb where kcid='kc12'"));
            // The HIS registration is linked to the new case in the background, so the value is
            // polled.
            Assert.Equal(ycfid, SqlSoon("select ycfid from sj_hjyy_jbzl where hjid='hj11'", ycfid));

            Ok(Call("jbzlSaveCallBack", form.Replace("lxdh=13900000011", "lxdh=13900000099") + "&ycfid=" + ycfid), "数据提交成功");
            // Resending with the ycfid edits the case in place: one row for the ID number, now
            // with the new phone.
            Assert.Equal("1|13900000099", Sql("select count(*), max(lxdh) from sj_ycf_jbzl where sfz_hm='450103199605120021'"));
            // an edit without a home-address region keeps the person's own
            Ok(Call("jbzlSaveCallBack", form.Replace("&jtzz_arrdqid=" + Street, "").Replace(Street, "450000,450100,450102") + "&ycfid=" + ycfid), "数据提交成功");
            // hkdz_dqid takes the last element of the shortened path, while jtzz_dqid keeps its
            // earlier value.
            Assert.Equal("450102|450103001", Sql("select hkdz_dqid, jtzz_dqid from sj_fybj_grxx where grid='" + grid + "'"));
            // An empty name is refused even on an edit.
            Refused(Call("jbzlSaveCallBack", form.Replace("xm=覃燕", "xm=") + "&ycfid=" + ycfid), "姓名不能为空!");
        }

        [Fact]
        public void ASecondFilingClosesTheStaleCaseButNotALiveOne()
        {
            string form = Filing("蓝梅", "450103199003140025", "K21", "450103198808080037");
            Ok(Call("jbzlSaveCallBack", form), "数据提交成功");
            // Filing the same ID number again closes the stale case yc11 with an automatic reason,
            // recorded under the operator's name.
            Assert.Equal("True|二次建档自动结案|张医生", Sql("select jbzl.ja, jbqk.ja_yy, jbqk.ja_djczyxm from sj_ycf_jbzl jbzl join sj_ycf_jbqk jbqk on jbqk.ycfid=jbzl.ycfid where jbzl.ycfid='yc11'"));
            // The new case is live, so a further filing with only a different card is refused.
            Refused(Call("jbzlSaveCallBack", form.Replace("K21", "K22")), "已有居民身份证号相同的孕产妇存在!");
        }

        [Fact]
        public void FilingAnOnlineRequestTakesItOverAndTellsThePlatform()
        {
            // swid ties the filing to the online request sw11.
            JObject result = Call("jbzlSaveCallBack", Filing("梁芳", "450103199308200041", "K31", "450103198505050033") + "&swid=sw11");
            Ok(result, "数据提交成功");
            string ycfid = (string)result["data"]["ycfid"];
            Assert.Equal("True|受理|" + ycfid, Sql("select qr, qr_status, qr_dybid from sj_fybj_yysw_wcbj where swid='sw11'"));
            // The person row gets yjs_cc, yjs_jq and ycs_zrlc values, which the filing form does
            // not send.
            Assert.Equal("12|5|1", Sql("select yjs_cc, yjs_jq, ycs_zrlc from sj_fybj_grxx where sfz_hm='450103199308200041'"));
            // The first form posted to the platform must carry the request id, the accepted
            // status, the new case id and the ID number.
            JObject posted = (JObject)_site.Posted("api/User/yyswQr", 1)[0]["form"];
            Assert.Equal("sw11|受理|" + ycfid + "|450103199308200041", posted["sw_dybid"] + "|" + posted["sw_qrzt"] + "|" + posted["sw_qr_dybid"] + "|" + posted["idnumber"]);
        }

        [Fact]
        public void LookUpFindsTheCaseByEachKindOfCardAndTheUnitsLastFiling()
        {
            // A medical card, the case number and the ID number all lead to yc12, each searched
            // within unit dw01.
            foreach (string card in new[] { "cardType=JZKH&cardNumber=K12", "cardType=YCFBH&cardNumber=12", "cardType=SFZH&cardNumber=450103199209170043" })
            {
                Assert.Equal("yc12", (string)Call("FindYcfIdByCard", card + "&dwid=dw01")["data"]["ycfid"]);
            }
            // An unknown card, an unsupported card type, and a missing unit are each refused with
            // their own message.
            Refused(Call("FindYcfIdByCard", "cardType=JZKH&cardNumber=K99&dwid=dw01"), "没有找到对应的围产保健档案");
            Refused(Call("FindYcfIdByCard", "cardType=MZH&cardNumber=K12&dwid=dw01"), "参数类型错误");
            Refused(Call("FindYcfIdByCard", "cardType=JZKH&cardNumber=K12"), "非系统内机构,不提供当前服务");
            // The expected id is the unit's newest filing by jdrq.
            Assert.Equal(Sql("select top 1 ycfid from sj_ycf_jbzl where jdyyid='dw01' order by jdrq desc"), (string)Call("getLastYcfid", "")["data"]["ycfid"]);
        }

        /// <summary>The outside feed: a new case with its outside key and screening, then the case's screening and body
        /// condition found by daid or outside key; a second filing of the same person and an unknown section are refused.</summary>
        [Fact]
        public void FeedFilesACaseThenWritesItsScreeningAndBodyCondition()
        {
            // The date of last period is 84 days ago, which matches the 12 weeks sent as jdyz. The
            // Disease section files the screening together with the case.
            string person = "\"Person\":{\"outkey\":\"HIS-2001\",\"xm\":\"蒙燕\",\"sfz_hm\":\"450103199407070027\",\"lxdh\":\"13900000021\",\"mz\":\"汉族\",\"whcd\":\"大学\",\"hkdz_dqid\":\"450103001\",\"jtzz_dqid\":\"450103001\",\"kh\":\"K2001\"},"
                + "\"Pregnancy\":{\"jdrq\":\"" + Day(0) + "\",\"yc\":2,\"cc\":1,\"mcyj\":\"" + Day(-84) + "\",\"ycq\":\"" + Day(196) + "\",\"jdyz\":\"12\",\"jdyyid\":\"dw01\",\"jdysid\":\"ry01\"},"
                + "\"Husband\":{\"xm\":\"李刚\",\"sfz_hm\":\"450103199202020018\"},"
                + "\"Disease\":{\"sbsc\":true,\"sbsc_scrq\":\"" + Day(0) + "\",\"sbsc_scdwid\":\"dw01\",\"sbsc_hiv_jg\":\"阴性\"}";
            JObject result = Feed(person);
            Assert.Equal("0|基础档案数据写入完成", result["code"] + "|" + result["data"]["msg"]);
            string daid = (string)result["data"]["daid"];
            // The outside key HIS-2001 must be linked to the new case id, and the screening week
            // is stored as text built from jdyz.
            Assert.Equal("32|True|孕12周|" + daid, Sql("select nl, sbsc, sbsc_yz, dybid from sj_ycf_jbzl jbzl join sj_link_outkey k on k.dybid=jbzl.ycfid and k.outkey='HIS-2001' where ycfid='" + daid + "'"));
            Assert.Equal("正常管理|妇幼保健院", Sql("select stateinfo, gldwmc from sj_ylfn_jbzl where grid='" + result["data"]["personid"] + "'"));
            // A second feed of the same ID number with a new card is refused, and its message says
            // so.
            Assert.Contains("已有居民身份证号相同的孕产妇存在!", (string)Feed(person.Replace("K2001", "K2002"))["message"]);

            // The case is found by daid. The partner's screening, which has an empty unit id but a
            // unit name, goes to the extension table.
            result = Feed("\"Disease\":{\"daid\":\"" + daid + "\",\"sbsc\":true,\"sbsc_scdwid\":\"dw01\",\"sbsc_tp_jg\":\"阳性\",\"sbsc_tp_yxqz\":true},\"HusbandDisease\":{\"sbsc_scdwid\":\"\",\"sbsc_scdwmc\":\"县医院\",\"sbsc_tp_jg\":\"阴性\",\"sbsc_tp_yxqz\":false}");
            Assert.Equal("0|三病筛查数据写入完成", result["code"] + "|" + result["data"]["msg"]);
            Assert.Equal("阳性|True|阴性|False|县医院", Sql("select jbzl.sbsc_tp_jg, jbzl.sbsc_tp_yxqz, ext.sbsc_tp_jg, ext.sbsc_tp_yxqz, ext.sbsc_scdwmc from sj_ycf_jbzl jbzl join sj_ycf_jbqk_extend ext on ext.ycfid=jbzl.ycfid where jbzl.ycfid='" + daid + "'"));
            // The init form hands back the partner's unit name that the feed stored.
            Assert.Equal("县医院", (string)Call("sbscInit", "ycfid=" + daid)["data"]["ar_sbsc_scdwmc"]);
            // BodyInfo finds its case by the outside key alone, with no daid.
            Assert.Equal("体格检查数据写入完成", (string)Feed("\"BodyInfo\":{\"outkey\":\"HIS-2001\",\"ybqk_ex\":\"有\"}")["data"]["msg"]);
            Assert.Equal("有", Sql("select ybqk_ex from sj_ycf_stqk where ycfid='" + daid + "'"));
            result = Feed("\"Other\":{}");
            // An unknown section gets code -1, with the message at the top level of the reply
            // rather than under data.
            Assert.Equal("-1|未找到对应的数据提交入口，请确定数据集是否有效", result["code"] + "|" + result["msg"]);
        }

        [Fact]
        public void HistoryInterviewSavesEachStepAndTheFormShowsIt()
        {
            // Each step is sent on its own with current set to the step number, and the steps are
            // sent out of order. The list fields are escaped JSON arrays of keys.
            Ok(Call("bsxwSaveCallBack", "ycfid=yc15&current=2&jbs=" + Uri.EscapeDataString("[{\"bsmc\":{\"key\":\"I10.x01\"},\"lbmc\":\"jws\",\"sm\":\"3年\"}]")
                + "&gmy=" + Uri.EscapeDataString("[{\"key\":\"gm11\"}]")), "数据提交成功");
            Ok(Call("bsxwSaveCallBack", "ycfid=yc15&current=3&jzs=" + Uri.EscapeDataString("[{\"bsmc\":{\"key\":\"E14.901\"},\"lbmc\":\"jzs_mq\"},{\"bsmc\":{\"key\":\"I10.x01\"},\"lbmc\":\"ar_jzs_fq\"}]")), "数据提交成功");
            Ok(Call("bsxwSaveCallBack", "ycfid=yc15&current=4&ybqk_ex=有&bs_yqbj=无&ysww=&tgjc_mbtz=58"), "数据提交成功");
            Ok(Call("bsxwSaveCallBack", "ycfid=yc15&current=0&yjs_cc=14"), "数据提交成功");
            Ok(Call("bsxwSaveCallBack", "ycfid=yc15&current=5&ybqk_xji=无&tgjc_tz=55"), "数据提交成功");
            // Step 5's body measurements are stored as a tgcl row of datatype bsxw.
            Assert.Equal("55", Sql("select tgjc_tz from sj_ycf_tgcl where ycfid='yc15' and datatype='bsxw'"));
            Assert.Equal("True|孕10周|张医生", Sql("select jbzl.bsxw, gmsj.fxsj, gmsj.jcys from sj_ycf_jbzl jbzl join sj_fybj_gmsj gmsj on gmsj.grid=jbzl.grid where jbzl.ycfid='yc15'"));
            // The partner's family history is stored against the partner row ga15, with the
            // disease name looked up from its key.
            Assert.Equal("高血压", Sql("select bsmc from sj_fybj_bsjl where dyb='sj_fybj_grxx_ar' and dybid='ga15' and lbmc='ar_jzs_fq'"));
            Assert.Equal("58", Sql("select tgjc_mbtz from sj_ycf_jbqk where ycfid='yc15'"));

            JToken form = Call("bsxwInit", "ycfid=yc15&formType=all")["data"];
            // The full form gathers every step's values. The status fields list the categories
            // that were filled, such as jws and gms.
            Assert.Equal("14|青霉素|jws,gms|jzs_mq,ar_jzs_fq|有|无", form["yjs"]["yjs_cc"] + "|" + form["grs"]["gmy"] + "|" + form["grs"]["jbsStatus"] + "|"
                + form["jzs"]["jzsStatus"] + "|" + form["dqqk"]["ybqk_ex"] + "|" + form["dqqk"]["bs_yqbj"]);
            Assert.Equal("高血压", (string)Call("bsxwInit", "ycfid=yc15&current=2")["data"]["dataSource"][0]["bsmc"]["label"]);
            // An unknown case is refused by both init and save, each with its own message.
            Refused(Call("bsxwInit", "ycfid=yc99"), "没有找到孕妇的围产档案,请先建立档案");
            Refused(Call("bsxwSaveCallBack", "ycfid=yc99&current=0"), "没有找到对应的孕产妇档案");
        }

        /// <summary>HIV positive for the woman, negative for her partner: the case's fields, the partner's, then in the
        /// background the high-risk factor 704 and the mother-to-child blocking record.</summary>
        [Fact]
        public void ScreeningOfAPositiveWomanAndANegativePartnerMakesTheFactorAndTheBlockingRecord()
        {
            JToken init = Call("sbscInit", "ycfid=yc12")["data"];
            Assert.Equal("阴性|dw01|否", init["sbsc_hiv_jg"] + "|" + init["sbsc_scdwid"] + "|" + init["ar_sbsc"]);

            // This save identifies the case with key rather than ycfid. The partner fields use the
            // ar_ prefix.
            Ok(Call("sbscSaveCallBack", "key=yc12&sbsc_scrq=" + Day(0) + "&sbsc_scdwid=dw01&sbsc_hiv_jg=阳性&sbsc_tp_jg=阴性&sbsc_hbsag=阴性&sbsc_yxstatus=HIV"
                + "&ar_sbsc=是&ar_sbsc_scdwid=dw02&ar_sbsc_hiv_jg=阴性&ar_sbsc_hiv_yxqz=false"), "数据提交成功");
            // HIV positive with sbsc_yxstatus=HIV stores sbsc_hiv_yxqz as True, although the form
            // does not send that field. The unit name is looked up from dw01.
            Assert.Equal("True|孕16周|妇幼保健院|True", Sql("select sbsc, sbsc_yz, sbsc_scdwmc, sbsc_hiv_yxqz from sj_ycf_jbzl where ycfid='yc12'"));
            Assert.Equal("ga12|阴性|False|青秀区妇幼保健院", Sql("select ar_grid, sbsc_hiv_jg, sbsc_hiv_yxqz, sbsc_scdwmc from sj_ycf_jbqk_extend where ycfid='yc12'"));
            // The high-risk factor and the blocking record are written in the background, so both
            // are polled.
            Assert.Equal("704|孕16周", SqlSoon("select ysid, fxsj from sj_ycf_gwycf_gwys g join sj_ycf_gwycf c on c.gwycfid=g.gwycfid where c.ycfid='yc12' and g.zt=0", "704|孕16周"));
            Assert.Equal("True|False|妇幼保健院", SqlSoon("select sbsc_hiv_yxqz, ja, gldw from sj_myzd_jbzl where dyb='sj_ycf_jbzl' and dybid='yc12'", "True|False|妇幼保健院"));
            init = Call("sbscInit", "ycfid=yc12")["data"];
            Assert.Equal("阳性|HIV|是|阴性", init["sbsc_hiv_jg"] + "|" + init["sbsc_yxstatus"] + "|" + init["ar_sbsc"] + "|" + init["ar_sbsc_hiv_jg"]);
            // A save without a screening unit is refused.
            Refused(Call("sbscSaveCallBack", "key=yc14&sbsc_hiv_jg=阴性"), "筛查机构不能为空");
            init = Call("sbscInit", "ycfid=yc13")["data"];
            Assert.Equal("阳性|否|阴性|dw01", init["sbsc_tp_jg"] + "|" + init["ar_sbsc"] + "|" + init["ar_sbsc_tp_jg"] + "|" + init["ar_sbsc_scdwid"]);
        }

        [Fact]
        public void SearchFiltersByNameRegionDatesAndStatus()
        {
            // The filters combine: name fragment, a region matched on either address (dqlx=or),
            // two statuses, and a filing-date range from 100 to 80 days ago.
            JToken found = Call("jbzlSearch", "xm=黎&dqlx=or&dqid=450103&jbzlStatus=GWYCF,ZG&jdrq=" + Day(-100) + "," + Day(-80))["data"];
            Assert.Equal("1|yc14|1", found["total"] + "|" + found["rows"][0]["ycfid"] + "|" + found["rows"][0]["xh"]);
            // The same name finds nothing among closed cases, or by the home address 450102.
            Assert.Equal("0", (string)Call("jbzlSearch", "xm=黎&jbzlStatus=JA")["data"]["total"]);
            Assert.Equal("0", (string)Call("jbzlSearch", "xm=黎&dqlx=hkdz&dqid=450102")["data"]["total"]);
        }

        [Fact]
        public void ClosingAMiscarriageClosesTheCaseItsHighRiskCaseAndBlockingRecord()
        {
            Ok(Call("jbzlZzrsCallBack", "ycfid=yc13&ja_yy=自然流产&zzrc_dd=本院&ja_sm=孕11周流产"), "数据提交成功");
            Assert.Equal("True|True|自然流产|11|本院|czy01", Sql("select jbzl.ja, jbzl.zzrc, jbqk.ja_yy, jbqk.zzrc_yz, jbqk.zzrc_dd, jbqk.ja_djczyid from sj_ycf_jbzl jbzl join sj_ycf_jbqk jbqk on jbqk.ycfid=jbzl.ycfid where jbzl.ycfid='yc13'"));
            // Closing the case also closes its high-risk case gw13, using the ja_sm text and the
            // operator's name.
            Assert.Equal("True|孕11周流产|张医生", Sql("select gwja, gwjasm, gwjays from sj_ycf_gwycf where gwycfid='gw13'"));
            Assert.Equal("True|自然流产", Sql("select ja, ja_yy from sj_myzd_jbzl where dybid='yc13'"));
            // A case that is already closed cannot be closed again.
            Refused(Call("jbzlZzrsCallBack", "ycfid=yc13&ja_yy=自然流产"), "孕产妇档案已结案，不能重复结案");

            // yc16 has only its jbzl, gwycf and myzd rows, yet closing it still closes all three.
            Run("insert into sj_ycf_jbzl (yhid, ycfid, mcyj, jdyyid, gwycf, ja, zt) values ('yh01', 'yc16', dateadd(day, -70, getdate()), 'dw01', 1, 0, 0)",
                "insert into sj_ycf_gwycf (yhid, gwycfid, ycfid, gwja, zt) values ('yh01', 'gw16', 'yc16', 0, 0)",
                "insert into sj_myzd_jbzl (yhid, dybid, dyb, ja, zt) values ('yh01', 'yc16', 'sj_ycf_jbzl', 0, 0)");
            Ok(Call("jbzlZzrsCallBack", "ycfid=yc16&ja_yy=自然流产&ja_sm=孕10周流产"), "数据提交成功");
            Assert.Equal("True|孕10周流产|自然流产|True|自然流产", Sql("select g.gwja, g.gwjasm, g.gwjayy, m.ja, m.ja_yy from sj_ycf_gwycf g, sj_myzd_jbzl m where g.gwycfid='gw16' and m.dybid='yc16'"));
        }

        /// <summary>Each part of the outpatient record of yc14; the checkups' trend (mzbl_cqjc) has three curves of
        /// proc_cqjc_chart, with the fundal height measured at 19 weeks.</summary>
        [Fact]
        public void OutpatientRecordViewsShowEachPart()
        {
            // Each part is fetched by type. Where a part is read twice, such as at 374, it makes
            // two requests.
            Func<string, JToken> part = type => Call("mzblLoad", "ycfid=yc14&type=" + type)["data"];
            JToken dasy = part("mzbl_dasy");
            Assert.Equal("覃刚|12|妊娠期高血压;年龄≥35岁", dasy["dasy"]["ar_xm"] + "|" + dasy["gwys"][0]["fxyz"] + "|" + dasy["gwys"][0]["gwys"]);
            Assert.Equal("13|21.88", part("mzbl_jbqk")["yjs_cc"] + "|" + part("mzbl_jbqk")["tgjc_bmi"]);
            JToken checkups = part("mzbl_cqjc");
            // The last trend point at 19 weeks is the measured one. The count at 377 expects
            // exactly three properties whose names end in "data", one per curve.
            JToken measured = checkups["ggdata"].Last(p => (string)p["yz"] == "19周");
            Assert.Equal("cq14|60|测量值|18|3", checkups["cqjcList"][0]["sjid"] + "|" + checkups["cqjcList"][0]["tgjc_tz"] + "|"
                + measured["city"] + "|" + measured["temperature"] + "|" + checkups.Count(p => ((JProperty)p).Name.EndsWith("data")));
            JToken visit = part("mzbl_jzjl")[0];
            // The first visit links its checkup, its measurement row, an empty prescription count
            // and its first requested check.
            Assert.Equal("jz14|cq14|cl14|0|B超", visit["jzid"] + "|" + visit["sjid"] + "|" + visit["tgcl"]["clid"] + "|" + visit["cfdCount"] + "|" + visit["yyqdList"][0]["mc"]);
            Assert.Equal("fs14|黎红之女", part("mzbl_chfs")["cffs"][0]["fsid"] + "|" + part("mzbl_chfs")["cffs"][0]["xsefs"][0]["xm"]);
            Assert.Equal("cs14", (string)part("mzbl_sjgy")["sjgy"]["cscz"][0]["csid"]);
            Assert.Equal("sf14", (string)part("mzbl_sfdj")["sfdj"][0]["sjid"]);
            JToken plan = part("mzbl_kfzl")["kfjh"][0];
            Assert.Equal("盆底康复|盆底肌电刺激|zl14", plan["kfzllb"] + "|" + plan["kfzlxm"] + "|" + plan["list"][0]["sjid"]);
            Assert.Equal("外出务工", (string)part("mzbl_tsqk")["list"][0]["qkjj"]);
            Assert.Equal("gw14|黎红", part("mzbl_gwza")["gwycfid"] + "|" + part("mzbl_gwza")["xm"]);
            // An unknown case yields no record.
            Refused(Call("mzblLoad", "ycfid=yc99&type=mzbl_dasy"), "没有找到门诊病历");
        }
    }
}
