/*
 * Tests the appointment notice handler through the shared Site fixture. Each test calls a handler
 * method with an operator and form values, then checks the msg or data of the JSON answer. It then
 * reads what was stored using Db.Sql, which returns the first row's columns joined by '|'. One
 * Site serves the whole class, so rows written by one test stay in the database for the others.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    public class AppointmentNoticeHandlerTests : IClassFixture<Site>
    {
        private readonly Site _site;

        public AppointmentNoticeHandlerTests(Site site)
        {
            _site = site;
        }

        /// <summary>
        /// Saves a notice for visit jz52 of case ycf52 with two items, yz51 and yz52; the second
        /// has an empty remark. The item list is JSON, URL-escaped so it travels as one form value.
        /// Only the operator and the appointment date vary between calls.
        /// </summary>
        private JObject Save(string czyid, string yyrq)
        {
            string list = Uri.EscapeDataString("[{\"key\":\"temp_yz51\",\"yzid\":\"yz51\",\"bzsm\":\"b1\"},{\"key\":\"temp_yz52\",\"yzid\":\"yz52\",\"bzsm\":\"\"}]");
            return _site.Post("AppointmentNoticeHandler", "yytzSaveCallBack", "czyid=" + czyid,
                "dyb=sj_fybj_jzjl&dybid=jz52&daid=ycf52&yyfl=%E4%BA%A7%E5%89%8D%E6%A3%80%E6%9F%A5&yyrq_sd_value=12&yyrq=" + yyrq + "&list=" + list);
        }

        [Fact]
        public void InitProposesTheNextVisitAndItsItems()
        {
            JObject data = (JObject)_site.Call("AppointmentNoticeHandler", "yytzInit", "czyid=czy01&dyb=sj_fybj_jzjl&dybid=jz52&daid=ycf52&yyfl=%E4%BA%A7%E5%89%8D%E6%A3%80%E6%9F%A5")["data"];

            Assert.Equal("间隔四周", (string)data["yyrq_jgts"]);
            // A four-week interval is proposed as today plus 27 days. Only the date part is
            // compared, so any time in the answer is ignored.
            Assert.Equal(DateTime.Today.AddDays(27), ((DateTime)data["yyrq"]).Date);
            Assert.Equal(new[] { "temp_yz51", "temp_yz52" }, data["dataSource"].Select(i => (string)i["key"]).ToArray());

            // Visit jz51 already has appointment yy51, so init returns that id and its stored
            // items.
            data = (JObject)_site.Call("AppointmentNoticeHandler", "yytzInit", "czyid=czy01&dyb=sj_fybj_jzjl&dybid=jz51&daid=ycf51")["data"];
            Assert.Equal("yy51", (string)data["yyid"]);
            Assert.Equal("B超", (string)data["dataSource"][0]["mc"]);
        }

        [Fact]
        public void SavingWritesTheNoticeTextAndItsItems()
        {
            string yyrq = DateTime.Today.AddDays(28).ToString("yyyy-MM-dd");

            // The two refused saves come first: czy02 is not the diagnosing doctor, and the second
            // uses today's date. The last save uses a date 28 days ahead and succeeds.
            Assert.Equal("非诊断医生不能预约", (string)Save("czy02", yyrq)["msg"]);
            Assert.Equal("预约日期不能小于当前日期", (string)Save("czy01", DateTime.Today.ToString("yyyy-MM-dd"))["msg"]);
            Assert.Equal("预约提交成功", (string)Save("czy01", yyrq)["msg"]);
            // The saved notice is found by its visit id jz52.
            string yyid = Sql("select yyid from sj_fybj_yytz where dybid='jz52'");
            Assert.Equal("刘丽您好!为了您和宝宝的健康,请您于" + DateTime.Today.AddDays(28).ToString("yyyy年MM月dd日") + "上午到妇幼保健院进行孕12周产前检查(温馨提示：保持良好睡眠习惯)",
                Sql("select yylr from sj_fybj_yytz where yyid='" + yyid + "'"));
            // Both posted items are stored as live rows (zt=0) under the new notice.
            Assert.Equal("2", Sql("select count(*) from sj_fybj_yytz_yyqd where zt=0 and yyid='" + yyid + "'"));
        }

        [Fact]
        public void AnItemIsDeletedAndAStatusChanged()
        {
            Assert.Equal("预约医嘱删除成功", (string)_site.Call("AppointmentNoticeHandler", "yytzDeleteCallBack", "czyid=czy01&sjid=yq52")["msg"]);
            // Deleting marks the item with zt=1 instead of removing its row.
            Assert.Equal("1", Sql("select zt from sj_fybj_yytz_yyqd where sjid='yq52'"));
            Assert.Equal("没有找到对应的预约医嘱数据", (string)_site.Call("AppointmentNoticeHandler", "yytzDeleteCallBack", "czyid=czy01&sjid=nope")["msg"]);

            Assert.Equal("状态改变成功", (string)_site.Call("AppointmentNoticeHandler", "UpdateStatus", "czyid=czy01&yyid=yy51&type=gb&status=true")["msg"]);
            // Setting gb to true stores True on yy51. A log row for yy51 with gb=0 carries the
            // reason text.
            Assert.Equal("True", Sql("select gb from sj_fybj_yytz where yyid='yy51'"));
            Assert.Equal("预约状态手动改变", Sql("select rz_czsm from rz_sj_fybj_yytz where yyid='yy51' and gb=0"));
            Assert.Equal("没有找到对应的预约数据", (string)_site.Call("AppointmentNoticeHandler", "UpdateStatus", "czyid=czy01&yyid=nope&type=gb&status=true")["msg"]);
        }
    }
}
