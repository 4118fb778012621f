/*
 * Tests the nursing record endpoints for an antenatal admission (ck_hl1) and a postpartum one
 * (ck_hl2). The tests cover the init defaults for each stage, and a save that also stores intake
 * and output, drain and newborn care rows under the record's hlid. They also cover how contraction
 * fields open the first stage of labour, and deletes that only the recording operator may make.
 * Save fills in the fields every record needs, so each test adds only what it checks.
 * SavePostpartum gives the later tests a record with one row in each child table.
 */
using System;
using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    /// <summary>Nursing records of 蒙丽 (ck_hl1, 38 weeks, waiting for labour) and 覃芳 (ck_hl2, three days after birth, newborn
    /// et_hl1), with their intake and output and drains (db/5_nursing.sql); 李护士 (czy02) records, 张医生 (czy01) is not the nurse.</summary>
    public class NursingRecordTests : IClassFixture<Site>
    {
        /// <summary>
        /// Computed once in the sortable ISO form and set an hour back, so record, intake, drain
        /// and care times are never in the future.
        /// </summary>
        private static readonly string Earlier = DateTime.Now.AddHours(-1).ToString("s");
        private readonly Site _site;

        public NursingRecordTests(Site site)
        {
            _site = site;
        }

        private JObject Save(string form, string czyid = "czy02")
        {
            // APPTYPE, nurse ry02, the time and the guidance are always sent; the caller's form is
            // appended after them and can add further fields.
            return _site.Post("NursingRecord", "hljlSaveCallBack", "czyid=" + czyid, "APPTYPE=PC&hlhsid=ry02&hlsj=" + Earlier + "&hlzd=饮食指导&" + form);
        }

        private string SavePostpartum()
        {
            // The child lists travel as URL-escaped JSON arrays whose items have an empty key. The
            // stored rows are found afterwards by the record's hlid.
            string crl = Uri.EscapeDataString("[{\"key\":\"\",\"rl_mc\":\"静脉补液\",\"rl_liang\":\"500\",\"rl_dw\":\"ml\",\"cl_ny\":\"300\",\"cl_db\":\"undefined\"}]");
            string dg = Uri.EscapeDataString("[{\"key\":\"\",\"dgmc\":\"导尿管\",\"dgqk\":\"通畅\",\"bg\":\"false\"}]");
            JObject result = Save("ckid=ck_hl2&hlxg=良好&crllist=" + crl + "&crl_jlsj=" + Earlier + "&dglist=" + dg + "&dg_jlsj=" + Earlier
                + "&xse_hlsj=" + Earlier + "&tz_twet_hl1=36.7&zz_fyet_hl1=好");
            Ok(result, "数据提交成功");
            // The save's reply carries the new record id in data.hlid. The tests read the child
            // rows by this id, since the reply gives no child ids.
            return (string)result["data"]["hlid"];
        }

        [Fact]
        public void InitGivesTheDefaultsOfThePatientsStage()
        {
            JToken d = _site.Call("NursingRecord", "hljlInit", "czyid=czy02&ckid=ck_hl1")["data"];
            // Before birth the init yields a gestation text, the antenatal stage, unbroken
            // membranes, the operator's nurse id for intake and fmdj false.
            Assert.Equal("孕38周|产前|未破|ry02|False", d["hljl"]["yz"] + "|" + d["hljl"]["hlsd"] + "|" + d["hljl"]["tm"] + "|" + d["crl"]["crl_jlhsid"] + "|" + d["fmdj"]);
            d = _site.Call("NursingRecord", "hljlInit", "czyid=czy02&ckid=ck_hl2")["data"];
            // After birth the stage, wound state and newborn list change, and each newborn's
            // fields are keyed with its etid suffix.
            Assert.Equal("产后3天|产后|无伤口|et_hl1|好", d["hljl"]["yz"] + "|" + d["hljl"]["hlsd"] + "|" + d["hljl"]["skqk"] + "|" + d["objXse"][0]["etid"] + "|" + d["objXse"][0]["zz_fyet_hl1"]);
            // An unknown ckid is refused rather than answered with empty defaults.
            Refused(_site.Call("NursingRecord", "hljlInit", "czyid=czy02&ckid=nope"), "没有找到病人的入院记录");
        }

        /// <summary>The record keeps its intake, drain and newborn care (under the record's id, so an edit updates it), and loads with them.</summary>
        [Fact]
        public void SaveKeepsIntakeDrainAndNewbornCare()
        {
            // hlxg is required. The same form without it is refused before anything is stored.
            Refused(Save("ckid=ck_hl2"), "护理效果不能为空");
            string hlid = SavePostpartum();
            // hlhs holds the name of operator czy02 rather than the nurse id sent in hlhsid.
            Assert.Equal("产后3天|产后|李护士", Sql("select yz, hlsd, hlhs from sj_ycf_ck_hljl where hlid='" + hlid + "'"));
            Assert.Equal("静脉补液|500|300|李护士", Sql("select rl_mc, rl_liang, cl_ny, jlhs from sj_ycf_ck_hljl_crl where hlid='" + hlid + "'"));
            Assert.Equal("导尿管|通畅|ry02", Sql("select dgmc, dgqk, jlhsid from sj_ycf_ck_hljl_dg where hlid='" + hlid + "'"));
            // Saving again with the same hlid edits the record. The newborn care row shares the
            // record's hlid and points back to it through dybid. zz_fy keeps the value from the
            // first save because this edit sends none.
            Ok(Save("ckid=ck_hl2&hlid=" + hlid + "&hlxg=良好&xse_hlsj=" + Earlier + "&tz_twet_hl1=37.1"), "数据提交成功");
            Assert.Equal("et_hl1|37.1|好|" + hlid, Sql("select etid, tz_tw, zz_fy, dybid from sj_ycf_ck_hljl_xsehl where hlid='" + hlid + "'"));
            // a record saved without newborn care gets it on an edit
            string plain = (string)Save("ckid=ck_hl2&hlxg=良好")["data"]["hlid"];
            // This record had no newborn care row; the edit creates one under the same hlid.
            Ok(Save("ckid=ck_hl2&hlid=" + plain + "&hlxg=良好&xse_hlsj=" + Earlier + "&tz_twet_hl1=36.9"), "数据提交成功");
            Assert.Equal("et_hl1|36.9", Sql("select etid, tz_tw from sj_ycf_ck_hljl_xsehl where hlid='" + plain + "'"));

            // HljlLoad returns the child rows together with the record, under crllist and dglist.
            JToken d = _site.Call("NursingRecord", "HljlLoad", "czyid=czy02&hlid=" + hlid)["data"];
            Assert.Equal("静脉补液|导尿管", d["crllist"][0]["rl_mc"] + "|" + d["dglist"][0]["dgmc"]);
        }

        [Fact]
        public void RegularContractionsAtThreeCentimetresOpenTheFirstStage()
        {
            // gs=规律 together with gkkd=3 stands for regular contractions at 3 cm. The save then
            // sets the admission's process and writes a labour-stage row whose ccid is the
            // record's own hlid.
            JObject result = Save("ckid=ck_hl1&hlxg=良好&gs=规律&gkkd=3&gscxsj=30&gsjxsj=4分钟");
            Ok(result, "数据提交成功");
            string hlid = (string)result["data"]["hlid"];
            Assert.Equal("临产", Sql("select process from sj_ycf_ck_rydj where ckid='ck_hl1'"));
            Assert.Equal("第一产程|开始规律宫缩|3|30|李护士", Sql("select ccmc, ksbz, gk_dx, gscxsj, jlr from sj_ycf_ck_ccjl where ccid='" + hlid + "'"));
            // Once labour is recorded, a further plain record for the same admission is refused.
            Refused(Save("ckid=ck_hl1&hlxg=良好"), "请在产程观察登记记录产程数");
        }

        /// <summary>Only the recording nurse deletes rows; the record's delete takes its intake, drain and newborn care along.</summary>
        [Fact]
        public void OnlyTheRecordingNurseDeletes()
        {
            string hlid = SavePostpartum();
            string crid = Sql("select crid from sj_ycf_ck_hljl_crl where hlid='" + hlid + "'");
            string dgid = Sql("select sjid from sj_ycf_ck_hljl_dg where hlid='" + hlid + "'");
            // Each of czy01's three deletes is refused first, and the refusals must leave the rows
            // untouched for czy02's deletes that follow.
            Refused(_site.Call("IntakeRecordHandler", "crlDelete", "czyid=czy01&crid=" + crid), "非本人记录数据不能删除");
            Refused(_site.Call("DrainageRecordHandler", "dgDelete", "czyid=czy01&dgid=" + dgid), "非本人记录数据不能删除");
            Refused(_site.Call("NursingRecord", "hljlDeleteCallBack", "czyid=czy01&ckid=ck_hl2&hlid=" + hlid), "非登记人不能删除");
            Ok(_site.Call("IntakeRecordHandler", "crlDelete", "czyid=czy02&crid=" + crid), "数据删除成功");
            Assert.Equal("1", Sql("select zt from sj_ycf_ck_hljl_crl where crid='" + crid + "'"));
            Ok(_site.Call("DrainageRecordHandler", "dgDelete", "czyid=czy02&dgid=" + dgid), "数据删除成功");
            Assert.Equal("1", Sql("select zt from sj_ycf_ck_hljl_dg where sjid='" + dgid + "'"));

            // The intake and drain rows are already soft-deleted here, so the record's delete must
            // still succeed when its children are gone.
            Ok(_site.Call("NursingRecord", "hljlDeleteCallBack", "czyid=czy02&ckid=ck_hl2&hlid=" + hlid), "护理记录删除成功");
            // The join shows that the newborn care row sharing the record's hlid is soft-deleted
            // along with the record.
            Assert.Equal("1|1", Sql("select hljl.zt, xsehl.zt from sj_ycf_ck_hljl hljl join sj_ycf_ck_hljl_xsehl xsehl on xsehl.hlid=hljl.hlid where hljl.hlid='" + hlid + "'"));
        }
    }
}
