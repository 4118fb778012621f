/*
 * Exercises the newborn nursing endpoints as operator czy02 by default. The tests cover the init
 * defaults for each newborn, a save that is refused until a birth is on record, a soft delete that
 * only the recorder may do, and a save across twins that stores all of the care or none of it.
 * Each test posts a form through Call and checks either the JSON reply or the rows left in
 * sj_ycf_ck_hljl_xsehl and its log table.
 */
using System;
using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    /// <summary>Newborn care of 覃芳's son et_hl1 (ck_hl2; 蒙丽, ck_hl1, has not given birth; db/5_nursing.sql), by 李护士 (czy02).</summary>
    public class NewbornNursingHandlerTests : IClassFixture<Site>
    {
        private readonly Site _site;

        public NewbornNursingHandlerTests(Site site)
        {
            _site = site;
        }

        /// <summary>
        /// The operator goes in the query string and the form in the body, so passing czy01 instead
        /// acts as a different operator on the same form.
        /// </summary>
        private JObject Call(string method, string form, string czyid = "czy02")
        {
            return _site.Post("NewbornNursingHandler", method, "czyid=" + czyid, form);
        }

        [Fact]
        public void InitGivesEachNewbornsDefaults()
        {
            JToken d = Call("xseHlInit", "ckid=ck_hl2")["data"];
            // Newborn fields carry the newborn's etid as a suffix (zz_fyet_hl1 is zz_fy for
            // et_hl1), so one form can hold values for several children. Joining the five values
            // with | keeps them in one assertion.
            Assert.Equal("ry02|et_hl1|覃芳之子|好|红润", d["xse_hlrid"] + "|" + d["dataSource"][0]["etid"] + "|" + d["dataSource"][0]["xm"] + "|" + d["dataSource"][0]["zz_fyet_hl1"] + "|" + d["dataSource"][0]["zz_pfet_hl1"]);
        }

        [Fact]
        public void SaveAndDeleteANewbornsCare()
        {
            Refused(Call("xsehlSaveCallBack", "ckid=ck_hl1"), "还没有对应的分娩信息");
            // The care time is set an hour back because a future care time is refused, as the
            // twins test shows.
            Ok(Call("xsehlSaveCallBack", "ckid=ck_hl2&xse_hlsj=" + DateTime.Now.AddHours(-1).ToString("s") + "&tz_twet_hl1=36.8&cn_cset_hl1=3&wyfset_hl1=母乳"), "数据提交成功");
            string hlid = Sql("select hlid from sj_ycf_ck_hljl_xsehl where etid='et_hl1' and dyb='-'");
            Assert.Equal("36.8|3|母乳|李护士|产科", Sql("select tz_tw, cn_cs, wyfs, hlr, hlksmc from sj_ycf_ck_hljl_xsehl where hlid='" + hlid + "'"));
            Assert.Equal("新生儿护理记录提交", SqlSoon("select rz_czsm from rz_sj_ycf_ck_hljl_xsehl where hlid='" + hlid + "' and rz_czfs='add'"));
            // czy02 recorded the row, so czy01's delete is refused and the row stays for the next
            // call.
            Refused(Call("xsehlDeleteCallBack", "etid=et_hl1&hlid=" + hlid, "czy01"), "非录入人不能删除");
            Ok(Call("xsehlDeleteCallBack", "etid=et_hl1&hlid=" + hlid), "数据删除成功");
            // The delete is soft: the row remains and its zt becomes 1.
            Assert.Equal("1", Sql("select zt from sj_ycf_ck_hljl_xsehl where hlid='" + hlid + "'"));
        }

        /// <summary>Twins: when the second one's care fails a check, neither is saved.</summary>
        [Fact]
        public void ALaterNewbornsMistakeSavesNoneOfTheCare()
        {
            // Adds a second child, et_hl9, to ck_hl2 so that one save carries care for two
            // newborns. The finally block removes it, so the other tests still see a single
            // newborn.
            Run("insert into sj_ycf_ck_xsedj (yhid, etid, ckid, xm, xb, tc, csjj, zt) values ('yh01', 'et_hl9', 'ck_hl2', N'覃芳之女', N'女', '2', N'活产', 0)");
            try
            {
                // et_hl1's time is valid and et_hl9's is a day ahead. The refusal on the second
                // child must leave no row under hl_tw, not even et_hl1's.
                Refused(Call("xsehlSaveCallBack", "ckid=ck_hl2&hlid=hl_tw&xse_hlsjet_hl1=" + DateTime.Now.AddHours(-1).ToString("s") + "&xse_hlsjet_hl9=" + DateTime.Now.AddDays(1).ToString("s")), "护理时间不能大于当前时间");
                Assert.Equal("0", Sql("select count(*) from sj_ycf_ck_hljl_xsehl where hlid='hl_tw'"));
            }
            finally
            {
                Run("delete from sj_ycf_ck_xsedj where etid='et_hl9'");
            }
        }
    }
}
