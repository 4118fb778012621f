/*
 * Checks the prenatal visit service's yzInit form data in three cases: a new visit of a filed
 * woman, a saved visit, and a call with no woman given. It also checks jzjlList, the list of one
 * person's visits. Every call goes through the shared Site fixture as operator czy01. The seeded
 * records ycf91, jz92 and gr91 supply the expected visit class, chief complaint, order rows and
 * diagnosis code.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AppYcf.Tests
{
    public class PrenatalVisitServiceTests : IClassFixture<Site>
    {
        private readonly Site _site;

        public PrenatalVisitServiceTests(Site site)
        {
            _site = site;
        }

        [Fact]
        public void ANewVisitOfAFiledWomanStartsFromHerWeeksAndTheOrderTemplate()
        {
            JObject data = (JObject)_site.Call("PrenatalVisitService", "yzInit", "czyid=czy01&ycfid=ycf91")["data"];

            Assert.Equal("产前复检", (string)data["jzlb"]);
            Assert.Equal("孕20周正常妊娠医疗保健", (string)data["zssm"]);
            Assert.Equal(new[] { "yz91", "yz92" }, data["dataSource"].Select(r => (string)r["yzid"]));
            Assert.Equal("0121030519439", (string)data["cbzd"]["value"]);
            // Without a ycfid the visit class is 普通就诊 instead of 产前复检.
            Assert.Equal("普通就诊", (string)_site.Call("PrenatalVisitService", "yzInit", "czyid=czy01")["data"]["jzlb"]);
        }

        [Fact]
        public void ASavedVisitShowsItsOrdersAndItsDiagnosisCode()
        {
            JObject data = (JObject)_site.Call("PrenatalVisitService", "yzInit", "czyid=czy01&jzid=jz92")["data"];

            Assert.Equal("腹痛", (string)data["zssm"]);
            Assert.Equal("yj92", (string)Assert.Single((JArray)data["dataSource"])["sjid"]);
            Assert.Equal("正常妊娠医疗保健", (string)data["cbzd"]["label"]);
        }

        [Fact]
        public void TheVisitsOfAPersonWithWhatEachHas()
        {
            JArray rows = (JArray)_site.Call("PrenatalVisitService", "jzjlList", "czyid=czy01&grid=gr91")["data"]["rows"];

            // The expected jzid sequence also fixes the order in which jzjlList returns its rows.
            Assert.Equal(new[] { "jz91", "jz92", "jz97", "jz93" }, rows.Select(r => (string)r["jzid"]));
            JToken check = rows.Single(r => (string)r["jzid"] == "jz93");
            Assert.Equal("1|1|1|3", check["yytz"] + "|" + check["tgcl"] + "|" + check["wybg"] + "|" + check["sjgy"]);
            JToken paid = rows.Single(r => (string)r["jzid"] == "jz92");
            Assert.Equal("2|1|1", paid["xh"] + "|" + paid["yzjl"] + "|" + paid["cfjl"]);
        }
    }
}
