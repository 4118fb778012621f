/*
 * Checks teqkDelete on fetus row te_cp1. Another operator and an unknown sjid are refused, and the
 * checkup's doctor succeeds. Afterwards the row has zt 1, and a log row records the delete with
 * the row's tx value.
 */
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    /// <summary>The fetus row te_cp1 of 张医生's checkup cqjc_cp1 of 王小美 (db/5_caseparts.sql).</summary>
    public class SpecialConditionHandlerTests : IClassFixture<Site>
    {
        private readonly Site _site;

        public SpecialConditionHandlerTests(Site site)
        {
            _site = site;
        }

        [Fact]
        public void OnlyTheCheckupsDoctorDeletesAFetusRow()
        {
            // czy02 is not the doctor of the checkup.
            Refused(_site.Call("SpecialConditionHandler", "teqkDelete", "czyid=czy02&sjid=te_cp1"), "非本人数据不能操作");
            Refused(_site.Call("SpecialConditionHandler", "teqkDelete", "czyid=czy01&sjid=nope"), "胎儿情况不能为空");

            Ok(_site.Call("SpecialConditionHandler", "teqkDelete", "czyid=czy01&sjid=te_cp1"), "数据删除成功");
            Assert.Equal("1", Sql("select zt from sj_ycf_cqjc_teqk where sjid='te_cp1'"));
            Assert.Equal("delete|头位", Sql("select rz_czfs, tx from rz_sj_ycf_cqjc_teqk where sjid='te_cp1'"));
        }
    }
}
