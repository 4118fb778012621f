/*
 * Tests the follow-up records of PrenatalVisitService2. It covers saving a follow-up that
 * postpones its appointment and keeps an image, and the rules on note, date and one follow-up per
 * day. It also covers the defaults of the first follow-up after delivery and deletion by the
 * follow-up's author. Every post runs as czy01, with a form built from name/value pairs by Form.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    public class PrenatalVisitService2Tests : IClassFixture<Site>
    {
        private readonly Site _site;

        public PrenatalVisitService2Tests(Site site)
        {
            _site = site;
        }

        private JObject Post(string method, params string[] nv)
        {
            return _site.Post("PrenatalVisitService2", method, "czyid=czy01", Form(nv));
        }

        [Fact]
        public void AFollowUpPostponesItsAppointmentAndKeepsItsImages()
        {
            string yyrq = DateTime.Now.AddDays(7).ToString("yyyy-MM-dd");
            // yyStatus gq together with yyid yy93 postpones that appointment to yyrq, seven days
            // ahead.
            JObject result = Post("sfbSaveCallBack", "ycfid", "ycf91", "dyb", "sj_ycf_jbzl", "dybid", "ycf91", "sfrq", Ago(72), "yz", "孕20+1周",
                "sffs", "电话", "sfsm", "血压平稳", "yyStatus", "gq", "yyid", "yy93", "yyrq", yyrq,
                "fileList", "[{\"uid\":\"rc-upload-1\",\"url\":\"" + Png + "\"}]");

            Assert.Equal("随访记录提交成功", (string)result["msg"]);
            // The old appointment is flagged gq. A new unflagged one for cq93, dated on or after
            // yyrq, takes its place.
            Assert.Equal("True", Sql("select gq from sj_fybj_yytz where yyid='yy93'"));
            Assert.Equal("1", Sql("select count(*) from sj_fybj_yytz where dybid='cq93' and gq=0 and yyrq>='" + yyrq + "'"));
            // The week text is stored split: yz keeps "20+1" and yz2 keeps the whole week, 20.
            JObject saved = (JObject)((JArray)Post("sfbList", "ycfid", "ycf91")["data"]).Single(r => (string)r["sfsm"] == "血压平稳" && (int)r["yz2"] == 20 && (string)r["yz"] == "20+1");
            string url = (string)Assert.Single((JArray)saved["fileList"])["url"];
            // The uploaded image is stored under /Photo/SFDJ/, and sfbDefault returns the same
            // url.
            Assert.Contains("/Photo/SFDJ/", url);
            Assert.Equal(url, (string)Post("sfbDefault", "ycfid", "ycf91", "sjid", (string)saved["sjid"])["data"]["fileList"][0]["url"]);
        }

        [Theory]
        [InlineData(48.0, "", "随访说明不能为空")]
        [InlineData(-24.0, "x", "随访日期不能大于当前日期")]
        public void AFollowUpNeedsItsNoteAPastDateAndNoOtherThatDay(double hoursAgo, string sfsm, string message)
        {
            // 48 hours ago with an empty note fails on the note. -24 hours is a day ahead and
            // fails on the date.
            Assert.Equal(message, (string)Post("sfbSaveCallBack", "ycfid", "ycf91", "sfrq", Ago(hoursAgo), "sffs", "电话", "sfsm", sfsm)["msg"]);
        }

        /// <summary>sf91 holds the day: a follow-up earlier or later that day is refused.</summary>
        [Fact]
        public void AFollowUpOnTheDayOfAnotherIsRefused()
        {
            DateTime sf91 = DateTime.Parse(Sql("select sfrq from sj_ycf_sfb where sjid='sf91'"));
            // Both the start of sf91's day and one second after sf91 fall on that day, so both are
            // refused.
            foreach (DateTime sfrq in new[] { sf91.Date, sf91.AddSeconds(1) })
            {
                Assert.Equal("当前已有随访记录，不能重复添加", (string)Post("sfbSaveCallBack", "ycfid", "ycf91", "sfrq", sfrq.ToString("yyyy-MM-dd HH:mm:ss"), "sffs", "电话", "sfsm", "x")["msg"]);
            }
        }

        [Fact]
        public void TheFirstFollowUpAfterDeliveryCountsDaysAndShowsTheDelivery()
        {
            JObject data = (JObject)Post("sfbDefault", "ycfid", "ycf92")["data"];

            // After delivery, the week of pregnancy is replaced by the count of days since
            // delivery.
            Assert.Equal("产后46天", (string)data["yz"]);
            Assert.Equal("顺产", (string)data["fmfs"]);
            Assert.Equal("gq", (string)data["yyStatus"]);
        }

        [Fact]
        public void AFollowUpIsDeletedByWhoMadeIt()
        {
            // czy02 is not the author and is refused, so czy01 deletes next.
            Assert.Equal("非随访人不能删除", (string)_site.Post("PrenatalVisitService2", "sfbDeleteCallBack", "czyid=czy02", "sjid=sf91")["msg"]);
            Assert.Equal("数据删除完成", (string)Post("sfbDeleteCallBack", "sjid", "sf91")["msg"]);
            // Deletion only sets zt to 1, and sfbList then leaves the row out.
            Assert.Equal("1", Sql("select zt from sj_ycf_sfb where sjid='sf91'"));
            Assert.DoesNotContain("sf91", ((JArray)Post("sfbList", "ycfid", "ycf91")["data"]).Select(r => (string)r["sjid"]));
        }
    }
}
