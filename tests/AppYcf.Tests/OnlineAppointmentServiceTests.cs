/*
 * Tests OnlineAppointmentService's single OnlineAppointment entry point, plus the hospital-side
 * list and delete of unfiled requests. The type query value selects create (WCBJ, YQDJ, CSZMQF),
 * read, delete or load. A create returns the new request's id as dybid, and the same type with a
 * swid in the JSON edits that request. Online sends a plain Call when there is no data, and
 * otherwise posts the JSON as one URL-escaped data form field.
 */
using System;
using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    public class OnlineAppointmentServiceTests : IClassFixture<Site>
    {
        private readonly Site _site;

        public OnlineAppointmentServiceTests(Site site)
        {
            _site = site;
        }

        private JObject Online(string query, string data = null)
        {
            // A null data argument means a read-style request carried only in the query.
            return data == null ? _site.Call("OnlineAppointmentService", "OnlineAppointment", query)
                : _site.Post("OnlineAppointmentService", "OnlineAppointment", query, "data=" + Uri.EscapeDataString(data));
        }

        [Fact]
        public void AFilingRequestIsCreatedReadEditedAndDeleted()
        {
            // The region fields are comma lists of codes running from the widest region to the
            // narrowest.
            JObject result = Online("type=WCBJ", "{\"yhid\":\"yh01\",\"dwid\":\"dw01\",\"jdyyid\":\"dw01\",\"hkdz_arrdqid\":\"450000,450100,450102\",\"jtzz_arrdqid\":\"450000,450100\"}");
            string swid = (string)result["data"]["dybid"];
            Assert.Equal("预约事务提交成功", (string)result["msg"]);

            JObject read = (JObject)Online("type=WCBJREAD&sw_hos_yh=yh01&swid=" + swid)["data"];
            // The read expands the household code list into one joined region name. For the home
            // address it gives the last code as the id, so 450000,450100 yields 450100.
            Assert.Equal("广西壮族自治区南宁市兴宁区", (string)read["hkdz_dqfhmc"]);
            Assert.Equal("450100", (string)read["jtzz_dqid"]);
            // Passing the existing swid turns the same type into an edit of that request.
            Online("type=WCBJ", "{\"yhid\":\"yh01\",\"dwid\":\"dw01\",\"swid\":\"" + swid + "\",\"lxr_xm\":\"x\"}");
            Assert.Equal("x", (string)Online("type=WCBJREAD&sw_hos_yh=yh01&swid=" + swid)["data"]["lxr_xm"]);
            Assert.Equal("数据删除成功", (string)Online("type=WCBJDELETE&sw_hos_yh=yh01&bzsm=b&swid=" + swid)["msg"]);
            Assert.Equal("1", Sql("select zt from sj_fybj_yysw_wcbj where swid='" + swid + "'"));
            // The log holds one row each for the add, the edit and the delete, in that order.
            Assert.Equal("add,edit,delete", Sql("select group_concat(rz_czfs) from rz_sj_fybj_yysw_wcbj where swid='" + swid + "'"));
            Assert.Equal("未找到对应的数据", (string)Online("type=WCBJDELETE&sw_hos_yh=yh01&swid=nope")["msg"]);
        }

        [Fact]
        public void APregnancyRegistrationRequestIsCreatedReadAndDeleted()
        {
            string swid = (string)Online("type=YQDJ", "{\"yhid\":\"yh01\",\"dwid\":\"dw01\",\"hkdz_arrdqid\":\"450000,450100,450103\"}")["data"]["dybid"];

            // The last code of the list, 450103, becomes the id.
            Assert.Equal("450103", (string)Online("type=YQDJREAD&sw_hos_yh=yh01&swid=" + swid)["data"]["hkdz_dqid"]);
            Assert.Equal("数据删除成功", (string)Online("type=YQDJDELETE&sw_hos_yh=yh01&bzsm=b&swid=" + swid)["msg"]);
            Assert.Equal("未找到相关数据", (string)Online("type=YQDJREAD&sw_hos_yh=yh01&swid=nope")["msg"]);
        }

        [Fact]
        public void BirthCertificateNewbornsIssuesAndRequests()
        {
            Assert.Equal("et51", (string)Online("type=CSZMXSELOAD&yhid=yh01&dwid=dw01&ycfid=ycf51")["data"][0]["etid"]);
            // The newborn list is kept per unit: the same ycfid under dw02 finds no registration.
            Assert.Equal("当前机构未找到对应的产科登记信息", (string)Online("type=CSZMXSELOAD&yhid=yh01&dwid=dw02&ycfid=ycf51")["msg"]);
            Assert.Equal("qf51", (string)Online("type=CSZMQFLOAD&yhid=yh01&etid=et51")["data"][0]["qfid"]);
            Assert.Equal("未找到对应的历史签发记录", (string)Online("type=CSZMQFLOAD&yhid=yh01&etid=nope")["msg"]);
            // With an existing zmid, init returns that certificate's issue record.
            Assert.Equal("qf51", (string)Online("type=CSZMINIT&yhid=yh01&dwid=dw01&zmid=zm51&etid=et51")["data"]["qfid"]);
            // With an empty zmid, init builds a fresh form for the newborn and echoes the tsqf
            // flag as true.
            JObject init = (JObject)Online("type=CSZMINIT&yhid=yh01&dwid=dw01&zmid=&etid=et51&zmlx=b&tsqf=true")["data"];
            Assert.Equal("王芳之子", (string)init["xm"]);
            Assert.True((bool)init["tsqf"]);

            string swid = (string)Online("type=CSZMQF", "{\"yhid\":\"yh01\",\"dwid\":\"dw01\"}")["data"]["dybid"];
            Assert.Equal("数据删除成功", (string)Online("type=CSZMQFDELETE&sw_hos_yh=yh01&bzsm=b&swid=" + swid)["msg"]);
            // The log's add row of the certificate request carries its note.
            Assert.Equal("在线签发申请提交", Sql("select rz_czsm from rz_sj_fybj_yysw_cszm where swid='" + swid + "' and rz_czfs='add'"));
        }

        [Fact]
        public void TheHospitalListsAndDeletesUnfiledRequests()
        {
            // qr=0 lists sw52 but leaves out sw51.
            JArray list = (JArray)_site.Call("OnlineAppointmentService", "OnLineWcbjList", "czyid=czy01&qr=0")["data"];
            Assert.Contains(list, r => (string)r["swid"] == "sw52");
            Assert.DoesNotContain(list, r => (string)r["swid"] == "sw51");
            // The name filter is sent as URL-encoded UTF-8 and matches only sw51.
            JArray named = (JArray)_site.Call("OnlineAppointmentService", "OnLineWcbjList", "czyid=czy01&xm=%E7%8E%8B%E8%8A%B3")["data"];
            Assert.Equal("sw51", (string)Assert.Single(named)["swid"]);

            // sw51 is already filed, so it cannot be deleted directly.
            Assert.Equal("已建档不能直接删除,需要先删除档案信息", (string)_site.Call("OnlineAppointmentService", "OnLineWcbjDelete", "czyid=czy01&swid=sw51")["msg"]);
            Assert.Equal("数据删除成功", (string)_site.Call("OnlineAppointmentService", "OnLineWcbjDelete", "czyid=czy01&swid=sw52&bzsm=b")["msg"]);
            // The bzsm value is stored as bz on the soft-deleted row.
            Assert.Equal("b", Sql("select bz from sj_fybj_yysw_wcbj where swid='sw52' and zt=1"));
            // Posted returns requests the site sent out; the delete sends one to yyswAutoDelete,
            // carrying the swid and the operator's name.
            JObject form = (JObject)_site.Posted("api/User/yyswAutoDelete", 1)[0]["form"];
            Assert.Equal("sw52", (string)form["sw_dybid"]);
            Assert.Equal("张医生", (string)form["scczy"]);
            Assert.Equal("未找到相关信息", (string)_site.Call("OnlineAppointmentService", "OnLineWcbjDelete", "czyid=czy01&swid=nope")["msg"]);
        }
    }
}
