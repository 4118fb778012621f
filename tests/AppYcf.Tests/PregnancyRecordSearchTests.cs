/*
 * Checks the pregnancy record search and its waiting list through api.ashx, with operator czy01 on
 * every call. Search asserts a 200 code. It then keeps only record ids that begin with ycf5, so
 * records that other seeded data adds to the same results don't change the expected lists. Both
 * tests use one Site fixture and so one database.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AppYcf.Tests
{
    public class PregnancyRecordSearchTests : IClassFixture<Site>
    {
        private readonly Site _site;

        public PregnancyRecordSearchTests(Site site)
        {
            _site = site;
        }

        private string[] Search(string method, string query)
        {
            JObject result = _site.Call("PregnancyRecordSearch", method, "czyid=czy01&" + query);
            Assert.Equal("200", (string)result["code"]);
            // Rows keep the order the service returns them in, so each expected array also fixes
            // the sort. For example, the unfiltered search must list ycf52 before ycf51.
            return result["data"]["rows"].Select(r => (string)r["ycfid"]).Where(id => id.StartsWith("ycf5")).ToArray();
        }

        [Fact]
        public void SearchFiltersByStatusRegionAndUnitAndRefusesABadDate()
        {
            Assert.Equal(new[] { "ycf52", "ycf51" }, Search("yqglSearch", ""));
            Assert.Equal(new[] { "ycf51" }, Search("yqglSearch", "yqglStatus=GWYQ,JD"));
            Assert.Equal(new[] { "ycf52" }, Search("yqglSearch", "yqglStatus=WJD&gldwid=dw01&dwlx=yxjg"));
            Assert.Equal(new[] { "ycf51" }, Search("yqglSearch", "gldwid=dw01&dwlx=jdjg"));
            Assert.Equal(new[] { "ycf52" }, Search("yqglSearch", "dqid=450103&dqlx=jtzz"));
            // An unknown dqlx value gives an empty list with code 200, unlike the malformed djrq
            // below, which returns code 400.
            Assert.Empty(Search("yqglSearch", "dqid=450103&dqlx=and"));
            Assert.Equal(new[] { "ycf51" }, Search("yqglSearch", "gldwid=dw01&dwlx=hkjg"));
            Assert.Equal("400", (string)_site.Call("PregnancyRecordSearch", "yqglSearch", "czyid=czy01&djrq=abc")["code"]);
        }

        [Fact]
        public void WaitingListHoldsRecentUnfiledRegistrations()
        {
            Assert.Equal(new[] { "ycf52" }, Search("yqglWaitSearch", ""));
        }
    }
}
