/*
 * Covers NoticeService listing, read marking and closing. Notices are created by calling tzxxSave
 * directly as operator czy02, addressed to staff ry01. Send hands tzxxSave two lists to fill and
 * then executes them, data statements first and log statements second. Listing and read marking go
 * through Site, while closing builds a NoticeService directly.
 */
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;
using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    public class NoticeServiceTests : IClassFixture<Site>
    {
        private readonly Site _site;

        public NoticeServiceTests(Site site)
        {
            _site = site;
        }

        /// <summary>李护士 (czy02) sends 张医生 a notice about record dybid, as the jobs that call tzxxSave do.</summary>
        private static void Send(string dybid, string bt)
        {
            // tzxxSave writes into these two lists; nothing reaches the database until they are
            // executed below.
            ArrayList sql = new ArrayList(), rz = new ArrayList();
            DataAccess.bSjfybjtzxx.tzxxSave(DataAccess.bLoginCzy.LoadCzy("czy02", null), "msg", "sj_fybj_zzjl", dybid, bt, bt,
                new List<StaffCode> { new StaffCode { ryid = "ry01", xm = "张医生" } }, sql, rz);
            DbHelper.ExecuteSqlTran(sql);
            DbHelper.ExecuteSqlTran(rz);
        }

        [Fact]
        public void ListShowsTheOperatorsNoticesNewestFirstNumbered()
        {
            Send("zz01", "病人入院通知");

            JObject result = _site.Call("NoticeService", "tzxxListLoad", "czyid=czy01");

            Assert.Equal("200", (string)result["code"]);
            JArray data = (JArray)result["data"];
            // czy01 sees two notices: the one just sent, numbered 1 because it is newest, and the
            // fixture notice tz01, numbered 2.
            Assert.Equal(2, data.Count);
            Assert.Equal("病人入院通知", (string)data[0]["bt"]);
            Assert.Equal(1, (int)data[0]["xh"]);
            Assert.Equal("tz01", (string)data[1]["tzid"]);
            Assert.Equal(2, (int)data[1]["xh"]);
            // The sender, czy02, has no notices of its own to list.
            Assert.Empty((JArray)_site.Call("NoticeService", "tzxxListLoad", "czyid=czy02")["data"]);
            // Sending logs exactly one add row for the addressee's read-state record.
            Assert.Equal("1", Sql("select count(*) from rz_sj_fybj_tzxx_yd where rz_czfs='add' and tzid in (select tzid from sj_fybj_tzxx where dybid='zz01')"));
        }

        [Fact]
        public void MarkingReadSetsTheReadStateAndWritesItsLogForTheAddresseeOnly()
        {
            // Only the addressee may mark a notice read; czy02 is refused.
            Refused(_site.Call("NoticeService", "tzxxStatusCallBack", "czyid=czy02&tzid=tz01"), "非本人通知消息不能操作");
            Ok(_site.Call("NoticeService", "tzxxStatusCallBack", "czyid=czy01&tzid=tz01"), "数据处理成功");

            Assert.Equal("True", Sql("select yd from sj_fybj_tzxx_yd where tzid='tz01' and ryid='ry01'"));
            Assert.Contains("张医生", Sql("select yd_bz from sj_fybj_tzxx_yd where tzid='tz01' and ryid='ry01'"));
            Assert.Equal("通知信息查看", Sql("select rz_czsm from rz_sj_fybj_tzxx_yd where tzid='tz01' and rz_czfs='edit'"));
        }

        [Fact]
        public void ClosingARecordsNoticesTakesThemOffTheList()
        {
            Send("zz02", "入院接收通知");

            // Built with null as its first argument and czy01's login. tzxxClose takes a table, a
            // record id and a reason, and the reason becomes the log note.
            new NoticeService(null, DataAccess.bLoginCzy.LoadCzy("czy01", null)).tzxxClose("sj_fybj_zzjl", "zz02", "转诊撤销");

            // Closing hides the notice from the view, while its row stays with zt set to 1.
            Assert.Equal("0", Sql("select count(*) from vw_fybj_tzxx where dybid='zz02'"));
            Assert.Equal("1", Sql("select zt from sj_fybj_tzxx where dybid='zz02'"));
            Assert.Equal("转诊撤销", Sql("select rz_czsm from rz_sj_fybj_tzxx_yd where rz_czfs='edit' and tzid in (select tzid from sj_fybj_tzxx where dybid='zz02')"));
        }
    }
}
