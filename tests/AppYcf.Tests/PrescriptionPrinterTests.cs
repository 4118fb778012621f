/*
 * Checks that cfdPrint returns exactly one prescription for visit yzjz01, with its patient,
 * department and unit fields and its drug names in order. It also checks the not-found message for
 * an unknown visit. The six fields are joined with | into one string so that a single assertion
 * compares them.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AppYcf.Tests
{
    public class PrescriptionPrinterTests : IClassFixture<Site>
    {
        private readonly Site _site;

        public PrescriptionPrinterTests(Site site)
        {
            _site = site;
        }

        [Fact]
        public void PrintGivesTheVisitsPrescriptionsWithPatientAndDrugs()
        {
            JObject result = _site.Call("PrescriptionPrinter", "cfdPrint", "czyid=czy01&jzid=yzjz01");

            JToken cfd = result["data"].Single();
            Assert.Equal("CF2512100001|王丽|女|30|产科|妇幼保健院", string.Join("|", new[] { "cfdh", "xm", "xb", "nl", "ksmc", "dwmc" }.Select(k => (string)cfd[k])));
            Assert.Equal(new[] { "多糖铁复合物胶囊", "叶酸片" }, cfd["list"].Select(d => (string)d["ypmc"]));
            Assert.Equal("没有找到就诊信息", (string)_site.Call("PrescriptionPrinter", "cfdPrint", "czyid=czy01&jzid=none")["msg"]);
        }
    }
}
