/*
 * Checks the satisfaction survey handler in three ways: listing a patient's pending surveys by
 * card number, rating a service only once, and creating one survey per visit. The last test calls
 * myddcSave directly with an operator loaded from the data layer. It then checks the survey table,
 * its log table and the form posted to the Site's stub platform. All three tests share one Site
 * and its database.
 */
using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    public class SatisfactionSurveyHandlerTests : IClassFixture<Site>
    {
        private readonly Site _site;

        public SatisfactionSurveyHandlerTests(Site site)
        {
            _site = site;
        }

        [Fact]
        public void PendingSurveysOfAPatient()
        {
            JArray data = (JArray)_site.Call("SatisfactionSurveyHandler", "myzdcList", "jzkh=K51")["data"];

            JObject survey = (JObject)Assert.Single(data);
            Assert.Equal("pj51", (string)survey["pjid"]);
            Assert.Equal("450102199503150021", (string)survey["sfz_hm"]);
            // With no jzkh the call returns an empty list, not an error.
            Assert.Empty((JArray)_site.Call("SatisfactionSurveyHandler", "myzdcList", "")["data"]);
        }

        [Fact]
        public void AServiceIsRatedOnce()
        {
            JObject result = _site.Call("SatisfactionSurveyHandler", "myddcSaveCallBack", "yhid=yh01&pjid=pj53&jyhjpj=5&jzfwpj=4&zyfwpj=5");

            Assert.Equal("评价成功", (string)result["msg"]);
            // The saved row must have qr=1, qrrxm 就诊人 and the jzfwpj value 4 taken from the query.
            Assert.Equal("4", Sql("select jzfwpj from sj_fybj_myddc where pjid='pj53' and qr=1 and qrrxm='就诊人'"));
            Assert.Equal("服务已评价,不能重复评价", (string)_site.Call("SatisfactionSurveyHandler", "myddcSaveCallBack", "yhid=yh01&pjid=pj53&jyhjpj=1")["msg"]);
            Assert.Equal("没有找到对应的就诊服务", (string)_site.Call("SatisfactionSurveyHandler", "myddcSaveCallBack", "yhid=yh01&pjid=nope")["msg"]);
        }

        [Fact]
        public void AServiceGetsOneSurvey()
        {
            var czy = DataAccess.bLoginCzy.LoadCzy("czy01", null);
            new SatisfactionSurveyHandler(null).myddcSave(czy, "yh01", "gr51", "204", "sj_fybj_jzjl", "jz52");
            SqlSoon("select pjid from sj_fybj_myddc where dybid='jz52'");
            // The second identical save for jz52 must not add a survey: the count of qr=0 rows
            // below stays at 1.
            new SatisfactionSurveyHandler(null).myddcSave(czy, "yh01", "gr51", "204", "sj_fybj_jzjl", "jz52");
            Settle();

            Assert.Equal("1", Sql("select count(*) from sj_fybj_myddc where dybid='jz52' and qr=0"));
            Assert.Equal("新建满意度调查", Sql("select rz_czsm from rz_sj_fybj_myddc where dybid='jz52'"));
            // Passing 1 makes Posted wait for at least one entry, because the send may happen in a
            // background task.
            JObject form = (JObject)Assert.Single(_site.Posted("api/OpenIFS/ServiceScoreSend", 1))["form"];
            Assert.Equal("王芳", (string)form["xm"]);
            Assert.Equal("jz52", (string)form["jzid"]);
        }
    }
}
