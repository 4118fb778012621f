/*
 * Drives DeptAppointmentService through the Site fixture: booking department slots, reading slot
 * counts and the day's item list, cancelling, and refusing bad or repeated bookings. Each request
 * starts from the Dept query prefix, and Book adds item xm51, a person id, a date and a morning or
 * afternoon slot. xUnit's class fixture gives every test in the class one shared Site instance.
 * The tests therefore keep apart by using different persons and different days.
 */
using System;
using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    public class DeptAppointmentServiceTests : IClassFixture<Site>
    {
        /// <summary>
        /// Query prefix naming one unit and department. Every booking and count request starts with
        /// it, so all of them address the same slot pool.
        /// </summary>
        private const string Dept = "yhid=yh01&dwid=dw01&ksid=ks01";
        private readonly Site _site;

        public DeptAppointmentServiceTests(Site site)
        {
            _site = site;
        }

        private JObject Book(string personid, string yyrq, string yysd)
        {
            // Sends an empty query and puts every field in the form. Only the slot text is
            // URL-escaped because it is non-ASCII; the date and person id go in raw.
            return _site.Post("DeptAppointmentService", "SaveAppointment", "", Dept + "&xmid=xm51&yyxm=B&personid=" + personid + "&yyrq=" + yyrq + "&yysd=" + Uri.EscapeDataString(yysd));
        }

        [Fact]
        public void ABookingTakesASlotOnce()
        {
            // Three days ahead keeps the date in the future, which the date rule in the third test
            // requires.
            string yyrq = DateTime.Today.AddDays(3).ToString("yyyy-MM-dd");

            Assert.Equal("预约成功", (string)Book("p1", yyrq, "上午")["msg"]);
            JObject counts = (JObject)_site.Call("DeptAppointmentService", "GetSlotCounts", Dept + "&xmid=xm51&yyrq=" + yyrq)["data"];
            // After the first morning booking the morning pair reads 1 and 19. The afternoon
            // figure of 10 is unaffected by it.
            Assert.Equal(1, (int)counts["yy_am_rs"]);
            Assert.Equal(19, (int)counts["yy_am_ys"]);
            Assert.Equal(10, (int)counts["yy_pm_ys"]);
            JObject day = (JObject)_site.Call("DeptAppointmentService", "ksyyXmList", Dept + "&yyrq=" + yyrq)["data"];
            Assert.Equal("08:00", (string)day["am_kssj"]);
            Assert.Equal(1, (int)day["yyxmList"][0]["yy_am_rs"]);
            Assert.Equal("预约成功", (string)Book("p2", yyrq, "上午")["msg"]);
            // The same person booking the same day and slot again is refused, even though another
            // person has booked in between.
            Assert.Equal("当前时段已有预约,不能重复预约", (string)Book("p1", yyrq, "上午")["msg"]);
            // Four rounds of booking and cancelling for p5 in the afternoon. Each cancel passes
            // the yyid returned by its own booking. The fifth booking hits the cancellation
            // freeze, which applies only to p5, because p6 still books the same slot.
            for (int i = 0; i < 4; i++)
                _site.Call("DeptAppointmentService", "ksyyjzCancle", "yhid=yh01&personid=p5&yyid=" + (string)Book("p5", yyrq, "下午")["data"]["yyid"]);
            Assert.Equal("30天内有多次取消预约情况,预约功能冻结30天", (string)Book("p5", yyrq, "下午")["msg"]);
            Assert.Equal("预约成功", (string)Book("p6", yyrq, "下午")["msg"]);
        }

        [Fact]
        public void OnlyTheBookerCancelsOnce()
        {
            Book("p3", DateTime.Today.AddDays(5).ToString("yyyy-MM-dd"), "下午");
            string yyid = Sql("select yyid from sj_fybj_ksyyjz where personid='p3'");

            Assert.Equal("非本人身份不能取消", (string)_site.Call("DeptAppointmentService", "ksyyjzCancle", "yhid=yh01&personid=p9&yyid=" + yyid)["msg"]);
            Assert.Equal("预约取消成功", (string)_site.Call("DeptAppointmentService", "ksyyjzCancle", "yhid=yh01&personid=p3&yyid=" + yyid)["msg"]);
            Assert.Equal("已取消预约不能重复取消", (string)_site.Call("DeptAppointmentService", "ksyyjzCancle", "yhid=yh01&personid=p3&yyid=" + yyid)["msg"]);
            JObject mine = (JObject)_site.Call("DeptAppointmentService", "GetAppointments", "yhid=yh01&dwid=dw01&personid=p3")["data"];
            Assert.Empty((JArray)mine["yyjz"]);
            Assert.Equal(yyid, (string)mine["yyqx"][0]["yyid"]);
        }

        [Fact]
        public void ABookingNeedsDeptFutureDateAndKnownItem()
        {
            // A request without ksid is refused for the department before any date or item check
            // runs.
            Assert.Equal("预约科室不明确", (string)_site.Call("DeptAppointmentService", "SaveAppointment", "yhid=yh01&dwid=dw01")["msg"]);
            Assert.Equal("预约日期不能小于当前日期", (string)Book("p4", DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"), "上午")["msg"]);
            // An unknown item id is refused when counting slots, even for a far-future date.
            Assert.Equal("没有找到选择的预约检查项目", (string)_site.Call("DeptAppointmentService", "GetSlotCounts", Dept + "&xmid=nope&yyrq=2030-01-01")["msg"]);
        }
    }
}
