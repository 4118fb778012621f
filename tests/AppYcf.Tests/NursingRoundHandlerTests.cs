/*
 * Tests NursingRoundHandler: proposing a first round from the admission data, then saving,
 * loading, searching and deleting rounds. Call acts as the entering nurse czy02 unless another
 * operator is given. SaveRound stores a round dated an hour ago and returns its cfid. Editing and
 * both delete routes are refused to anyone but that entering operator.
 */
using System;
using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    /// <summary>Nursing rounds of 蒙丽 (ck_hl1, her diagnosis and admission slip; db/5_nursing.sql), led by 赵护士长 (ry_hl1) and
    /// entered by 李护士 (czy02).</summary>
    public class NursingRoundHandlerTests : IClassFixture<Site>
    {
        private readonly Site _site;

        public NursingRoundHandlerTests(Site site)
        {
            _site = site;
        }

        /// <summary>
        /// Defaults to czy02, the operator who enters rounds; passing czy01 tests the refusals.
        /// </summary>
        private JObject Call(string method, string form, string czyid = "czy02")
        {
            return _site.Post("NursingRoundHandler", method, "czyid=" + czyid, form);
        }

        private string SaveRound()
        {
            // "s" gives a sortable date-time one hour in the past, which passes the not-in-future
            // check. cyrid lists two staff ids, which loading turns into names joined by a comma.
            JObject result = Call("hlcfSaveCallBack", "ckid=ck_hl1&cfsj=" + DateTime.Now.AddHours(-1).ToString("s") + "&cflb=临床护理查房&ldrid=ry_hl1&cyrid=ry01,ry02&tw=36.6&hlwt=分娩疼痛");
            Ok(result, "数据提交成功");
            return (string)result["data"]["cfid"];
        }

        [Fact]
        public void InitProposesAFirstRoundFromTheAdmission()
        {
            JToken d = Call("hlcfInit", "ckid=ck_hl1")["data"];
            Assert.Equal("蒙丽|孕38周,入院待产|临床护理查房|孕38周|李护士", d["xm"] + "|" + d["ryyy"] + "|" + d["hlqk"]["cflb"] + "|" + d["hlqk"]["cfsd"] + "|" + d["hlqk"]["ldr"]);
            Assert.Contains("孕38周,G2P1,待产", (string)d["jbqk"]["zlgc"]);
        }

        [Fact]
        public void SaveLoadAndSearchARound()
        {
            // A round dated tomorrow is refused.
            Refused(Call("hlcfSaveCallBack", "ckid=ck_hl1&cfsj=" + DateTime.Now.AddDays(1).ToString("s")), "查房时间不能大于当前时间");
            string cfid = SaveRound();
            JToken d = Call("HlcfLoad", "cfid=" + cfid)["data"];
            Assert.Equal("赵护士长|张医生,李护士|ZY1301|21", d["ldr"] + "|" + d["cyr"] + "|" + d["zyh"] + "|" + d["bch"]);
            // A name prefix plus a today-to-today range finds exactly this round.
            d = Call("hlcfSearch", "xm=蒙&cfsj=" + DateTime.Now.ToString("yyyy-MM-dd") + "," + DateTime.Now.ToString("yyyy-MM-dd"))["data"];
            Assert.Equal("1|蒙丽|" + cfid, d["total"] + "|" + d["rows"][0]["xm"] + "|" + d["rows"][0]["cfid"]);
            Refused(Call("hlcfSaveCallBack", "ckid=ck_hl1&tw=37&cfid=" + cfid, "czy01"), "非登记人不能修改");
        }

        [Fact]
        public void OnlyTheEnteringNurseDeletesARound()
        {
            string cfid = SaveRound();
            // Both delete routes, hlcfDeleteCallBack and hlcsDelete, refuse an operator who did
            // not enter the round.
            Refused(Call("hlcfDeleteCallBack", "ckid=ck_hl1&cfid=" + cfid, "czy01"), "非登记人不能删除");
            Refused(Call("hlcsDelete", "cfid=" + cfid, "czy01"), "非登记人不能删除");
            Ok(Call("hlcfDeleteCallBack", "ckid=ck_hl1&cfid=" + cfid), "护理查房删除成功");
            // The delete is soft: the row stays with zt 1.
            Assert.Equal("1", Sql("select zt from sj_ycf_ck_hlcf where cfid='" + cfid + "'"));
            // A fresh round is saved because the previous one is already deleted.
            cfid = SaveRound();
            Ok(Call("hlcsDelete", "cfid=" + cfid), "数据删除成功");
            Refused(Call("hlcsDelete", "cfid=nope"), "没有找到对应的查房信息");
        }
    }
}
