/*
 * Tests the outpatient maternity handler through query-string calls, as czy01 by default. The
 * tests cover today's HIS registration lists with their pregnancy records and searches by pinyin
 * and by name. They also cover filing defaults taken from an online request, a record, a person or
 * a HIS patient row, record searches by scan, speech and name, and loading a self-filing archive.
 * Rows are compared as comma-joined names, so one assertion checks both membership and order.
 * czy02 is the operator without rights and gets only a message.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AppYcf.Tests
{
    /// <summary>The outpatient desk on the rows of db/4_his.sql and db/5_prenatal.sql: the HIS registrations of dw01 (through
    /// BzInterFace) and of dw23070001 (read from the HIS table), the records pn01 赵敏 and pn02 刘洋 (HIS patient p002), the online filing
    /// requests swpn01/swpn02.</summary>
    public class OutpatientMaternityHandlerTests : IClassFixture<Site>
    {
        private readonly Site _site;

        public OutpatientMaternityHandlerTests(Site site)
        {
            _site = site;
        }

        private JObject Call(string method, string query, string czyid = "czy01")
        {
            // Unlike the other test classes, everything here goes into the query string, after
            // czyid.
            return _site.Call("OutpatientMaternityHandler", method, "czyid=" + czyid + "&" + query);
        }

        private static string Names(JToken rows)
        {
            // A row linked to a record becomes xm/ycfid (for example xm/pn02), and a row without
            // one becomes the bare name; rows are joined with commas.
            return string.Join(",", rows.Select(r => (string)r["xm"] + (r["ycfid"] == null ? "" : "/" + r["ycfid"])));
        }

        /// <summary>Names of HIS registrations, in name order (registrations made in one instant have no order)</summary>
        private static string HisNames(JToken rows)
        {
            // Sorts by the patientid string before naming, so the expected text does not depend on
            // the order the query returned.
            return Names(new JArray(rows.OrderBy(r => (string)r["patientid"])));
        }

        [Fact]
        public void HisPatientsAreListedWithTheirRecordsAndFoundByThePinyinOfTheName()
        {
            // a registration with 张医生 ten days ago is not in today's lists
            Db.Run("insert into sj_his_registerlist (RegisterId, PatientID, Number, Name, DepartmentsName, DoctorName, RegisterTime) values ('gh004', 'p004', 'mz004', '韦红', '产科', '张医生', '" + Db.Day(-10) + "')");
            // The registration from ten days ago stays out of this list, which leaves three of
            // today's registrations.
            JObject registered = Call("ckmzhsSearch", "");
            // Only the patient linked to record pn02 carries a ycfid; the other two registrations
            // have no record.
            Assert.Equal("王芳,刘洋/pn02,陈静", HisNames(registered["data"]["rows"]));
            JToken liu = registered["data"]["rows"].Single(r => (string)r["patientid"] == "p002");
            // xm_code is the pinyin of the name, which the later value=liuy search relies on. ghid
            // and jzkh come from the registration, and ycfbh from the linked record.
            Assert.Equal("liuyang|gh002|mz002|YCF0002", liu["xm_code"] + "|" + liu["ghid"] + "|" + liu["jzkh"] + "|" + liu["ycfbh"]);
            // An operator without rights gets a message instead of data, so the assertion reads
            // msg.
            Assert.Equal("没有操作权限", (string)Call("ckmzhsSearch", "", "czy02")["msg"]);

            // the records and appointments of the unit are those of every module's rows: pn01 and pn02 among them
            JObject all = (JObject)Call("mzhsPaitenList", "")["data"];
            Assert.Equal("王芳,刘洋/pn02,陈静", HisNames(all["jzlist"]));
            // Contains is used because records added by other tests may also appear in jdlist.
            Assert.Contains("刘洋/pn02,赵敏/pn01", Names(all["jdlist"]));
            Assert.Contains(all["sflist"], r => (string)r["yyid"] == "yt0101");
            JObject typed = (JObject)Call("mzhsPaitenList", "value=liuy")["data"];
            // With only value set, the pinyin search fills jzlist and leaves jdlist empty.
            Assert.Equal("刘洋/pn02|", Names(typed["jzlist"]) + "|" + Names(typed["jdlist"]));
            JObject byName = (JObject)Call("mzhsPaitenList", "searchType=ycf&value=" + Uri.EscapeDataString("刘洋"))["data"];
            // searchType=ycf with the name does the reverse: it finds the record and no
            // registration.
            Assert.Equal("|刘洋/pn02", Names(byName["jzlist"]) + "|" + Names(byName["jdlist"]));

            // czy2307 sees a different set of registrations from czy01 for the same kind of
            // search.
            Assert.Equal("黄丽", Names(Call("mzhsPaitenList", "value=huang", "czy2307")["data"]["jzlist"]));
            Assert.Equal("黄丽,周敏", HisNames(Call("mzhsPaitenList", "gztType=hs&jzkh=mz230", "czy2307")["data"]["jzlist"]));

            // a registration today without ID or phone number: no record without an ID number is taken for hers, and a search passes her by
            Db.Run("insert into sj_his_registerlist (RegisterId, PatientID, Number, Name, DepartmentsName, DoctorName, RegisterTime) values ('gh005', 'p005', 'mz005', '韦兰', '产科', '张医生', '" + Db.Day(0) + "')",
                "insert into sj_ycf_jbzl (yhid, ycfid, grid, xm, sfz_hm, kh, jdrq, dwid, zt, ja) values ('yh01', 'yc_nosfz', 'gr_nosfz', '蓝英', '', 'K0', '" + Db.Day(0) + "', 'dw01', 0, 0)");
            // Filters to p005 so the check does not depend on other rows. She must show no ycfid
            // even though a record with an empty ID number was filed in dw01 today.
            Assert.Equal("韦兰", Names(new JArray(Call("ckmzhsSearch", "")["data"]["rows"].Where(r => (string)r["patientid"] == "p005"))));
            // Searching by an ID number returns only the registration that holds it.
            Assert.Equal("王芳", Names(Call("mzhsPaitenList", "value=450103199203150022")["data"]["jzlist"]));
        }

        [Fact]
        public void FilingDefaultsComeFromTheRequestTheRecordThePersonOrTheHisPatient()
        {
            JObject online = (JObject)Call("jdDefaultValue", "swid=swpn01")["data"];
            // The due date is compared with today plus 210 days, so the expectation moves with the
            // day the test runs.
            Assert.Equal("户籍|1990-01-01|10|" + DateTime.Today.AddDays(210).ToString("yyyy-MM-dd"),
                string.Join("|", new[] { "hjfl", "ar_csrq", "jdyz", "ycq" }.Select(k => (string)online[k])));
            // An accepted request and an unknown swid both return only a message.
            Assert.Equal("当前建档申请在2026-01-05已经被受理", (string)Call("jdDefaultValue", "swid=swpn02")["msg"]);
            Assert.Equal("没有找到预约建档信息", (string)Call("jdDefaultValue", "swid=sw99")["msg"]);

            JObject record = (JObject)Call("jdDefaultValue", "ycfid=pn01&grid=pg01")["data"];
            // With ycfid and grid, the defaults come from the stored record, including the
            // partner's name and the relation.
            Assert.Equal("赵敏|李军|pg01|妻子", record["xm"] + "|" + record["ar_xm"] + "|" + record["grid"] + "|" + record["fn_gx"]);
            JObject person = (JObject)Call("jdDefaultValue", "grid=pg01&jzkh=mz101")["data"];
            // With grid and jzkh but no ycfid, the person's data is used and kh is taken from
            // jzkh.
            Assert.Equal("赵敏|pg01|mz101|自然受孕", person["xm"] + "|" + person["grid"] + "|" + person["kh"] + "|" + person["rsfs"]);

            // the region of a HIS patient: from the address when it names one, else from the ID card's first six digits
            string row = "{\"PatientID\":\"p009\",\"Name\":\"何丽\",\"Number\":\"mz009\",\"ContactID\":\"450102199001010020\",\"Address\":\"{0}\",\"EthnicGroup\":\"0\"}";
            // The template's {0} is filled with Replace rather than string.Format, because the
            // JSON's own braces would make Format throw.
            JObject byAddress = (JObject)Call("jdDefaultValue", "patientid=p009&row=" + Uri.EscapeDataString(row.Replace("{0}", "广西壮族自治区南宁市青秀区东葛路8号")))["data"];
            JObject byCard = (JObject)Call("jdDefaultValue", "patientid=p009&row=" + Uri.EscapeDataString(row.Replace("{0}", "北京市朝阳区")))["data"];
            Assert.Equal("450000,450100,450103|450000,450100,450102|何丽|汉族|mz009", byAddress["hkdz_arrdqid"] + "|" + byCard["hkdz_arrdqid"] + "|" + byCard["xm"] + "|" + byCard["mz"] + "|" + byCard["kh"]);
            JObject noCard = (JObject)Call("jdDefaultValue", "patientid=p009&row=" + Uri.EscapeDataString(row.Replace("450102199001010020", "").Replace("{0}", "北京市朝阳区")))["data"];
            // With the card number blanked and an address outside the region, the region falls
            // back to 450000,450100,450103, the same value the empty call gets.
            Assert.Equal("450000,450100,450103|何丽", noCard["hkdz_arrdqid"] + "|" + noCard["xm"]);

            JObject none = (JObject)Call("jdDefaultValue", "")["data"];
            // Even with no parameters, the defaults carry a region, nationality, ID type and a
            // status list.
            Assert.Equal("450000,450100,450103|汉族|居民身份证|MZJKSC,HIVXJ,CSCZXJ,CJMZJKJY", none["hkdz_arrdqid"] + "|" + none["mz"] + "|" + none["sfz_lx"] + "|" + none["ycfjbzl_status"]);
        }

        [Fact]
        public void RecordSearches()
        {
            JObject scanned = Call("SearchPregnancyRecords", "scan=YCF0002");
            // A scan of the record number finds exactly one record; key holds its ycfid.
            Assert.Equal("1|pn02|刘洋", scanned["data"]["total"] + "|" + scanned["data"]["rows"][0]["key"] + "|" + scanned["data"]["rows"][0]["xm"]);
            Assert.Equal("没有操作权限", (string)Call("SearchPregnancyRecords", "", "czy02")["msg"]);
            // The spoken sentence contains card number mz101 and finds the record holding that
            // card.
            Assert.Equal("赵敏/pn01", Names(Call("ckmzhsSppechSearch", "speech=" + Uri.EscapeDataString("查找病人卡号mz101"))["data"]["rows"]));
            Assert.Equal("没有操作权限", (string)Call("ckmzhsSppechSearch", "speech=" + Uri.EscapeDataString("查找病人卡号mz101"), "czy02")["msg"]);
            JArray visits = (JArray)Call("ckmzhsSfSearch", "xm=" + Uri.EscapeDataString("刘洋"))["data"];
            // This search returns a bare array; the ids are sorted because their order is not part
            // of the check.
            Assert.Equal("yt0201,yt0202", string.Join(",", visits.Select(v => (string)v["yyid"]).OrderBy(v => v)));
        }

        [Fact]
        public void FilingFromTheWeChatArchive()
        {
            // scan is a comma-separated value with a tag, an ID number and a card number. An empty
            // ycfid shows that no record exists yet for this person.
            JObject found = Call("zdjdDataLoad", "scan=wx,450102199503150021,WX0001");
            Assert.Equal("数据提取成功|王小红|李强|", found["msg"] + "|" + found["data"]["xm"] + "|" + found["data"]["ar_xm"] + "|" + found["data"]["ycfid"]);
            // Checks the outgoing post to the archive service: its latest form must have sent the
            // scanned card number as kh.
            Assert.Equal("WX0001", (string)_site.Posted("sehr20_wx/api/Fn/GetFilesByIdCardAndCardNo", 1).Last["form"]["kh"]);
            // An unknown card number gets a message rather than data.
            Assert.Equal("没有找到自助建档信息", (string)Call("zdjdDataLoad", "scan=wx,450102199503150021,WX0009")["msg"]);
        }
    }
}
