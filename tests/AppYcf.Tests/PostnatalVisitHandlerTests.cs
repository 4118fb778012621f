/*
 * Tests the postnatal visit handler as czy01 on case ck92, which has newborns et921 and et922. The
 * tests cover the form's init for a saved and a new visit, saves whose timing decides whether the
 * case closes, deleting a visit together with its linked rows, and the visit list with newborn
 * weights. Post builds the form from alternating names and values through Form, so arrays such as
 * visit below read in pairs.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    public class PostnatalVisitHandlerTests : IClassFixture<Site>
    {
        private readonly Site _site;

        public PostnatalVisitHandlerTests(Site site)
        {
            _site = site;
        }

        private JObject Post(string method, params string[] nv)
        {
            // The operator goes in the query and nv becomes the body, read as name, value, name,
            // value.
            return _site.Post("PostnatalVisitHandler", method, "czyid=czy01", Form(nv));
        }

        [Fact]
        public void TheFormShowsASavedVisitWithItsNewbornsOrTheDefaultsOfANewOne()
        {
            JObject saved = (JObject)Post("ycfChfsInit", "ckid", "ck92", "fsid", "fs92")["data"];
            // Newborn fields are keyed by the field name plus the etid. For example, fsidet921
            // holds newborn visit id xf921 for et921.
            Assert.Equal("xf921", (string)saved["objFsid"]["fsidet921"]);
            Assert.Equal("7", (string)saved["cffs"]["chts"]);
            Assert.Equal(3300m, (decimal)saved["xsefs"][0]["tzet921"]);
            // An empty xl comes back as an empty string, not as null.
            Assert.Equal("", (string)saved["xsefs"][0]["xlet921"]);

            JObject fresh = (JObject)Post("ycfChfsInit", "ckid", "ck92")["data"];
            // A new visit lists every newborn's etid, each followed by a comma.
            Assert.Equal("et921,et922,", (string)fresh["objEtid"]);
            Assert.True((bool)fresh["sfxx"]["jc42"]);
            Assert.Equal("复诊", (string)fresh["sfxx"]["sffs"]);
            Assert.Equal("无黄疸", (string)fresh["xsefs"][1]["hdet922"]);
            Assert.Equal("还没有分娩登记信息", (string)Post("ycfChfsInit", "ckid", "nope")["msg"]);
        }

        [Fact]
        public void AVisitFromFortyTwoDaysOnClosesTheCase()
        {
            string[] visit = { "ckid", "ck92", "fsysid", "ry01", "yszd", "母乳喂养指导", "objEtid", "et921,et922", "tzet921", "4200", "hdet921", "无黄疸" };
            // Ago(-1) lies ahead of now, so the save is refused before anything is stored.
            Assert.Equal("访视时间不能大于当前时间", (string)Post("ycfChfsSaveCallBack", visit.Concat(new[] { "sfrq", Ago(-1) }).ToArray())["msg"]);

            // A visit 41 days back (24 * 41) is saved but leaves ja False, so the case stays open.
            Assert.Equal("数据提交成功", (string)Post("ycfChfsSaveCallBack", visit.Concat(new[] { "sfrq", Ago(24 * 41) }).ToArray())["msg"]);
            Assert.Equal("False", Sql("select ja from sj_ycf_jbzl where ycfid='ycf92'"));

            Assert.Equal("数据提交成功", (string)Post("ycfChfsSaveCallBack", visit.Concat(new[] { "sfrq", Ago(1), "tw", "36.8" }).ToArray())["msg"]);
            // The visit saved an hour ago is the one found by ch42=1 and sfsd='45'.
            string fsid = Sql("select fsid from sj_ycf_chfs_cffs where ch42=1 and sfsd='45'");
            // A temperature of 36.8 must not put the fever term into the health summary.
            Assert.DoesNotContain("发热", Sql("select jkqk from sj_ycf_chfs_cffs where fsid='" + fsid + "'"));
            // Only this later save closes the case, and the reason is stored in sj_ycf_jbqk.
            Assert.Equal("True", Sql("select ja from sj_ycf_jbzl where ycfid='ycf92'"));
            Assert.Equal("产后访视天数满足结案天数要求", Sql("select ja_sm from sj_ycf_jbqk where ycfid='ycf92'"));
            // Both newborns listed in objEtid get a newborn visit row linked to the mother's visit
            // and case.
            Assert.Equal("2", Sql("select count(*) from sj_et_xse_chfs where mq_fsid='" + fsid + "' and mq_daid='ycf92'"));
        }

        [Fact]
        public void AVisitIsDeletedWithItsNewbornVisitsAndItsOutpatientVisitByWhoRecordedIt()
        {
            // czy02 did not record fs94, so the delete is refused before anything changes.
            Assert.Equal("非录入人不能删除", (string)_site.Post("PostnatalVisitHandler", "chfsDeleteCallBack", "czyid=czy02", "fsid=fs94")["msg"]);

            Assert.Equal("数据删除成功", (string)Post("chfsDeleteCallBack", "fsid", "fs94")["msg"]);

            // Sums three zt flags. A total of 3 means the visit, its newborn visit xf94 and the
            // outpatient visit jz96 were all soft-deleted.
            Assert.Equal("3", Sql("select (select zt from sj_ycf_chfs_cffs where fsid='fs94') + (select zt from sj_et_xse_chfs where fsid='xf94')"
                + " + (select zt from sj_fybj_jzjl where jzid='jz96')"));
            // An unknown fsid gets a message rather than an error.
            Assert.Equal("没有找到对应的数据", (string)Post("chfsDeleteCallBack", "fsid", "nope")["msg"]);
        }

        [Fact]
        public void VisitsAreListedWithTheirNewborns()
        {
            // Adds a second newborn visit to fs92, so the listed row must join both weights as
            // 3300/3100.
            Run("insert into sj_et_xse_chfs (yhid, fsid, etid, mq_fsid, mq_daid, dwid, tz, zz, zt) values ('yh01', 'xf922', 'et922', 'fs92', 'ycf92', 'dw01', 3100, 0, 0)");
            // The name fragment plus sfsd1 = sfsd2 = 7 narrow the list to the single visit fs92.
            JObject data = (JObject)_site.Call("PostnatalVisitHandler", "chfsSearch", Form("czyid", "czy01", "xm", "刘", "sfsd1", "7", "sfsd2", "7"))["data"];

            JObject row = (JObject)Assert.Single((JArray)data["rows"]);
            Assert.Equal("fs92", (string)row["fsid"]);
            Assert.Equal("3300/3100", (string)row["xse_tz"]);
            Assert.Equal("顺产", (string)row["fmfs"]);
            // czy51 has no rights for the search and gets only a message.
            Assert.Equal("没有操作权限", (string)_site.Call("PostnatalVisitHandler", "chfsSearch", "czyid=czy51")["msg"]);
        }
    }
}
