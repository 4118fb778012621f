/*
 * Posts spoken-style commands to CommandToStr as operator czy01. It checks the returned figures
 * and what was sent to the outside speech route. The second test counts posts before and after its
 * command, so it still holds whatever the first test has already sent on the shared Site.
 */
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AppYcf.Tests
{
    public class SpeechCommandTests : IClassFixture<Site>
    {
        private readonly Site _site;

        public SpeechCommandTests(Site site)
        {
            _site = site;
        }

        private const string Speech = "api/Audio/SpeechToHttpAudio";

        private JObject Command(string command)
        {
            // The command is URL-encoded because it is sent as a form value.
            return _site.Post("SpeechCommand", "CommandToStr", "czyid=czy01", "command=" + WebUtility.UrlEncode(command));
        }

        [Fact]
        public void TodaysOutpatientFiguresAreListedAndSpoken()
        {
            JObject result = Command("今天产科门诊统计");

            Assert.Equal("200", (string)result["code"]);
            JArray list = (JArray)result["data"]["list"];
            Assert.Equal(13, list.Count);
            Assert.Equal("1", (string)list.Single(i => (string)i["name"] == "首次产检人次")["value"]);
            Assert.Equal("0", (string)list.Single(i => (string)i["name"] == "产后复诊人次")["value"]);
            // Last() takes the newest post, because Posted lists entries oldest first.
            JObject spoken = (JObject)_site.Posted(Speech).Last()["form"];
            Assert.StartsWith("就诊1人次，常规就诊0人次，产前检查1人次，", (string)spoken["msg"]);
            Assert.Equal("czy01", (string)spoken["folderName"]);
            byte[] wav = new WebClient().DownloadData((string)result["data"]["audioUrl"]);
            // The returned audio URL must serve a file that begins with the RIFF header of a WAV
            // file.
            Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(wav, 0, 4));
        }

        [Fact]
        public void ACommandWithoutStatisticsOrReportGivesNothingAndSpeaksNothing()
        {
            int spoken = _site.Posted(Speech).Count;

            JObject result = Command("今天产科门诊");

            Assert.Equal("200", (string)result["code"]);
            Assert.Empty((JArray)result["data"]["list"]);
            Assert.Equal("", (string)result["data"]["audioUrl"]);
            Assert.Equal(spoken, _site.Posted(Speech).Count);
        }
    }
}
