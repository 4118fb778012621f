using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    /// <summary>Delivery records of db/5_inpatient.sql: 周丽 ck_zy2 (twins et_zy21/et_zy22 registered, four stages), 蓝静 ck_zy4
    /// (one baby not registered yet), 韦红 ck_zy5 (still in labour).</summary>
    public class DeliveryRegistrationServiceTests : IClassFixture<Site>
    {
        private readonly Site _site;

        public DeliveryRegistrationServiceTests(Site site)
        {
            _site = site;
        }

        private JObject Call(string method, string form, string czyid = "czy02")
        {
            return _site.Post("DeliveryRegistrationService", method, "czy_ksid=ks_bq&czyid=" + czyid, form);
        }

        /// <summary>A tab a newborn, its values under name+etid; a baby not registered yet gets a new key and the birth time of the delivery.</summary>
        [Fact]
        public void DeliveryLoadsOneTabANewborn()
        {
            JToken twins = Call("fmdjDataLoad", "ckid=ck_zy2")["data"];
            Assert.Equal("周丽|et_zy21|et_zy21,et_zy22", twins["fmdj"]["mq_xm"] + "|" + twins["activeKey"] + "|" + twins["objEtid"]);
            Assert.Equal("1:周丽之子一:2600:False,2:周丽之子二:2450:True", string.Join(",", twins["xsedata"].Select(t =>
                t["tc"] + ":" + t["xm" + t["key"]] + ":" + t["tz" + t["key"]] + ":" + t["xsezx" + t["key"]])));

            JToken one = Call("fmdjDataLoad", "ckid=ck_zy4")["data"];
            JToken tab = one["xsedata"].Single();
            Assert.Equal((string)one["activeKey"], (string)tab["key"]);
            Assert.Equal("39+1|" + one["fmdj"]["fmsj"] + "|", tab["csyz" + tab["key"]] + "|" + tab["cssj" + tab["key"]] + "|" + tab["xm" + tab["key"]]);
            Refused(Call("fmdjDataLoad", "ckid=ck_zy5"), "没有找到病人的分娩登记信息");
        }

        [Fact]
        public void CriticalSituationIsKeptOnTheDeliveryRecord()
        {
            JToken loaded = Call("wjqkDataLoad", "ckid=ck_zy2")["data"];
            Assert.Equal("产后出血|周丽|二病区", loaded["wjqk"] + "|" + loaded["xm"] + "|" + loaded["ry_bfh"]);
            Assert.Empty(Call("wjqkDataLoad", "ckid=ck_zy5")["data"]);
            Refused(Call("wjqkSaveCallBack", "ckid=ck_zy5"), "请先提交分娩登记信息");
            Refused(Call("wjqkSaveCallBack", "ckid=ck_zy2", "czy03"), "没有操作权限");

            Ok(Call("wjqkSaveCallBack", "ckid=ck_zy2&wjqk=产后出血&wjqk_zz=宫缩乏力&wjqk_qj=抢救成功&zg="), "数据提交成功");
            Assert.Equal("抢救成功|平安", Sql("select wjqk_qj, zg from sj_ycf_ck_fmdj where ckid='ck_zy2'"));
            Run("update sj_ycf_ck_rydj set cy=1, last_modified='2020-01-01' where ckid='ck_zy4'");
            Refused(Call("wjqkSaveCallBack", "ckid=ck_zy4"), "已出院病人不能修改");
        }

        /// <summary>The notice list: each stage from the first record of that stage to the first of the next, the fourth to its last record; the newborns joined by '/'.</summary>
        [Fact]
        public void DeliverySearchTimesTheStagesFromTheirRows()
        {
            JObject found = Call("fmdjSearch", "dwid=dw01&ts=双胎&fmyz1=37&fmyz2=38&fmrq=" + Day(-2) + "," + Day(0));
            Ok(found, "数据获取成功");
            JToken row = found["data"]["rows"].Single();
            Assert.Equal("ck_zy2|540|30|10|120|700", row["ckid"] + "|" + row["cc1"] + "|" + row["cc2"] + "|" + row["cc3"] + "|" + row["cc4"] + "|" + row["zcc"]);
            Assert.Equal("男/女|2600/2450|9/8|无/有|活产/活产", row["xb"] + "|" + row["tz"] + "|" + row["aspf1"] + "|" + row["xsezx"] + "|" + row["csjj"]);
            Assert.Equal("ck_zy4", (string)Call("fmdjSearch", "dwid=dw01&dqlx=hkdz&dqid=450103&ts=单胎")["data"]["rows"].Single()["ckid"]);
            Assert.Empty(Call("fmdjSearch", "dwid=dw01&fmdjStatus=GWYCF")["data"]["rows"]);
        }
    }
}
