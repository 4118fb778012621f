/*
 * Lists one person's medical history rows through bsjlGrid for a history type, and deletes a row.
 * Only the operator who entered a row may delete it, and the delete is logged with that operator's
 * name.
 */
using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    /// <summary>王小美's history row bs_cp1 (2型糖尿病), entered by 张医生 (db/5_caseparts.sql).</summary>
    public class MedicalHistoryHandlerTests : IClassFixture<Site>
    {
        private readonly Site _site;

        public MedicalHistoryHandlerTests(Site site)
        {
            _site = site;
        }

        private JObject Grid(string bstype)
        {
            // Table and record are fixed to gr_cp1; only the history type varies between calls.
            return _site.Call("MedicalHistoryHandler", "bsjlGrid", "czyid=czy01&dyb=sj_fybj_grxx&dybid=gr_cp1&bstype=" + bstype);
        }

        [Fact]
        public void HistoryIsListedAndDeletedOnlyByWhoEnteredIt()
        {
            JObject grid = Grid("grs");
            Ok(grid, "病史获取成功");
            Assert.Equal("bs_cp1|jws|E11.9|2型糖尿病|孕前确诊", grid["data"][0]["key"] + "|" + grid["data"][0]["lbmc"] + "|" + grid["data"][0]["bsmc"]["key"]
                + "|" + grid["data"][0]["bsmc"]["label"] + "|" + grid["data"][0]["sm"]);
            // The jzs type has no rows for this person.
            Assert.Empty((JArray)Grid("jzs")["data"]);

            Refused(_site.Call("MedicalHistoryHandler", "bsjlDelete", "czyid=czy02&sjid=bs_cp1"), "非本人建立病史不能删除");
            Ok(_site.Call("MedicalHistoryHandler", "bsjlDelete", "czyid=czy01&sjid=bs_cp1"), "病史删除成功");
            // After the delete the grs list is empty, so bs_cp1 was its only row.
            Assert.Empty((JArray)Grid("grs")["data"]);
            Assert.Equal("delete|张医生", Sql("select rz_czfs, rz_czyxm from rz_sj_fybj_bsjl where sjid='bs_cp1'"));
        }
    }
}
