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
            Assert.Equal("普通就诊", (string)_site.Call("PrenatalVisitService", "yzInit", "czyid=czy01")["data"]["jzlb"]);
        }
    }
}
