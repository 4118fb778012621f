/*
 * Exercises the order-record endpoints on fixed seed orders: the order catalogue with its results,
 * saving orders with lab items and images, result entry and deletion, report and request-form
 * printing, and ward execution. Call sends a GET query and Post a form body. Both escape each
 * value after its first '=' while leaving the keys as written, so JSON lists and Chinese text
 * arrive intact. Assertions read the database back through Sql. Tests that add rows through Run
 * use ids of their own, and one of them deletes its rows again before asserting, because the Site
 * fixture and its data are shared by the class's tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data2;
using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    /// <summary>Orders of 王丽 (db/5_orders.sql): visit yzjz01 with orders yzyz01..06, ward visit yzjz02 with yzyz11/12, visit yzjz03 without orders.</summary>
    public class OrderRecordControllerTests : IClassFixture<Site>
    {
        private readonly Site _site;

        public OrderRecordControllerTests(Site site)
        {
            _site = site;
        }

        private JObject Call(string method, string query)
        {
            // The query is split on '&', so a value here must not contain '&'. A pair without '='
            // gets IndexOf -1: its key part is empty and the whole pair is escaped as a value.
            return _site.Call("OrderRecordController", method, string.Join("&", query.Split('&').Select(kv =>
                kv.Substring(0, kv.IndexOf('=') + 1) + Uri.EscapeDataString(kv.Substring(kv.IndexOf('=') + 1)))));
        }

        private JObject Post(string method, params string[] form)
        {
            // The query is empty and each form pair is passed separately, so a value may contain
            // '&' or further '='. Only the first '=' separates key from value; for example
            // "list=[{...}]" is sent as list=%5B%7B...
            return _site.Post("OrderRecordController", method, "", string.Join("&", form.Select(kv =>
                kv.Substring(0, kv.IndexOf('=') + 1) + Uri.EscapeDataString(kv.Substring(kv.IndexOf('=') + 1)))));
        }

        [Fact]
        public void InitGivesTheCatalogueTreeWithEachItemsResults()
        {
            JObject result = Call("yzjlInit", "czyid=czy01&jzid=yzjz01");

            Assert.Equal("200", (string)result["code"]);
            JArray groups = (JArray)result["data"];
            // Groups come in this order, so below index 0 is the lab group and index 1 the imaging
            // group.
            Assert.Equal(new[] { "化验", "影像" }, groups.Select(g => (string)g["title"]));
            JToken ogtt = groups[0]["children"].Single(c => (string)c["key"] == "yz004");
            // The OGTT item results, in item order.
            Assert.Equal(new[] { "4.6", "10.6", "7.9" }, ogtt["itemList"].Select(i => (string)i["jg"]));
            JToken bc = groups[1]["children"].Single(c => (string)c["key"] == "yz003");
            Assert.Equal("yzyx04", (string)bc["itemList"][0]["yxid"]);
            // Only the end of the url is compared, so the host part in front of it does not
            // matter.
            Assert.EndsWith("/Photo/YXJC/yzyxf04.png", (string)bc["itemList"][0]["fileList"][0]["url"]);
        }

        [Fact]
        public void SaveMakesCompletedOrdersWithTheirResultsAndImageAndAnalysesTheCaseFile()
        {
            // Two orders for visit yzjz03, which has none yet. The lab order's items carry
            // temporary ids and include one positive HIV result; the imaging order has findings, a
            // conclusion and an image given as the Png value.
            string list = "[{\"yzfl\":\"化验\",\"yzid\":\"yz001\",\"mc\":\"传染病筛查\",\"itemList\":["
                + "{\"sjid\":\"tempxm011\",\"xmmc\":\"HIV抗体\",\"ywsx\":\"HIV\",\"jg\":\"阳性(+)\",\"pj\":\"↑\",\"unit\":\"\",\"bzz\":\"阴性\",\"bz\":\"\",\"xh\":1},"
                + "{\"sjid\":\"tempxm012\",\"xmmc\":\"梅毒螺旋体抗体\",\"ywsx\":\"TPPA\",\"jg\":\"阴性\",\"unit\":\"\",\"bzz\":\"阴性\",\"bz\":\"\",\"xh\":2}]},"
                + "{\"yzfl\":\"影像\",\"yzid\":\"yz003\",\"mc\":\"产科B超\",\"yxjg\":\"未见异常\",\"yxlr\":\"宫内单活胎\",\"yxjl\":\"宫内妊娠\","
                + "\"fileList\":[{\"uid\":\"rc-upload-1\",\"url\":\"" + Png + "\"}]}]";

            JObject result = Post("yzjlSave", "czyid=czy01", "jzid=yzjz03", "ycfid=yzycf01", "list=" + list);

            Assert.Equal("200", (string)result["code"]);
            // Each saved order is stored as completed straight away, and each gets an order number
            // of its own.
            Assert.Equal("已完成,已完成", Sql("select group_concat(process) from sj_fybj_yzjl where jzid='yzjz03'"));
            Assert.Equal("2", Sql("select count(distinct yzdh) from sj_fybj_yzjl where jzid='yzjz03'"));
            Assert.Equal("异常", Sql("select hyjg from sj_fybj_yzjl_hyjc where jzid='yzjz03'"));
            // Both lab items are stored as detail rows.
            Assert.Equal("2", Sql("select count(*) from sj_fybj_yzjl_hyjc_mx where jzid='yzjz03'"));
            Assert.Equal("宫内妊娠", Sql("select yxjl from sj_fybj_yzjl_yxjc where jzid='yzjz03' and img=1"));
            Assert.Contains("/Photo/YXJC/", Sql("select img from sj_fybj_yzjl_yxjc_yx where jzid='yzjz03'"));
            // One message per order is expected at the open interface. Sorting puts 产科B超 last
            // (false sorts before true), whatever order the messages were sent in.
            Assert.Equal(new[] { "传染病筛查", "产科B超" }, _site.Posted("api/OpenIFS/MessageInfoSend", 2).Select(p => (string)p["form"]["yzmc"]).OrderBy(m => m == "产科B超"));
            // hyjgLoad: the positive HIV result is the case file's first screening, at the visit's date and week, and the
            // high-risk analysis adds it to the record's open case
            Assert.Equal("1|阳性(+)|阴性|28", Sql("select sbsc || '|' || sbsc_hiv_jg || '|' || sbsc_tp_jg || '|' || sbsc_yz from sj_ycf_jbzl where ycfid='yzycf01'"));
            // The risk factor added to the open high-risk case yzgw01 carries the same week, 28,
            // as the screening.
            Assert.Equal("purple|28", Sql("select gwlb || '|' || fxyz from sj_ycf_gwycf_gwys where gwycfid='yzgw01' and gwys='艾滋病病毒感染'"));
            Assert.Equal("purple", Sql("select topcolor from sj_ycf_gwycf where gwycfid='yzgw01'"));
            // saved again with its result item: the item takes the new value, no second row
            string hyid = Sql("select hyid from sj_fybj_yzjl_hyjc where jzid='yzjz03'"), mx = Sql("select sjid from sj_fybj_yzjl_hyjc_mx where jzid='yzjz03' and xh=1");
            Post("yzjlSave", "czyid=czy01", "jzid=yzjz03", "list=[{\"yzfl\":\"化验\",\"yzid\":\"yz001\",\"hyid\":\"" + hyid + "\",\"itemList\":[{\"sjid\":\"" + mx
                + "\",\"xmmc\":\"HIV抗体\",\"ywsx\":\"HIV\",\"jg\":\"阴性\",\"unit\":\"\",\"bzz\":\"阴性\",\"bz\":\"\",\"xh\":1}]}]");
            Assert.Equal("阴性", Rows("select jg from sj_fybj_yzjl_hyjc_mx where jzid='yzjz03' and xmmc='HIV抗体'"));
        }

        [Fact]
        public void VisitOrderListTakesOnlyTheEditableOrdersOfThoseGiven()
        {
            // the visit classes' call; an existing order needs no request (a new one reads its "process")
            var controller = new OrderRecordController(null, DataAccess.bLoginCzy.LoadCzy("czy01", null));

            // This yzjlSave overload takes the visit, an order number, a JSON list, a time and an
            // out list. yzyz02 and yzyz03 are given, but only yzyz02 comes back, with quantity 2
            // and process 待执行. The out list holds yzyz02 as it was before the change.
            List<OrderRecord> orders = controller.yzjlSave("yzjz01", "2512100001",
                "[{\"key\":\"yzyz02\",\"yzid\":\"yz005\",\"sl\":2},{\"key\":\"yzyz03\",\"yzid\":\"yz004\",\"sl\":3}]", "2025-12-10 10:00", out List<OrderRecord> old);

            Assert.Equal("yzyz02|2|待执行", string.Join(",", orders.Select(o => o.sjid + "|" + o.sl + "|" + o.process)));
            Assert.Equal("yzyz02", old.Single().sjid);
        }

        [Fact]
        public void GridListsTheOrdersItems()
        {
            JObject result = Call("yzjlGrid", "czyid=czy01&yzid=yz001");

            Assert.Equal(new[] { "HIV抗体", "梅毒螺旋体抗体" }, result["data"]["rows"].Select(r => (string)r["xmmc"]));
        }

        [Fact]
        public void ResultEntryUpdatesAndAddsItemsAndCompletesTheOrder()
        {
            // Result entry for yzyz06. The existing item yzmx61 gets a new value, and tempxm023,
            // an item not yet recorded, is added. The executing and checking person ids turn into
            // names on the lab record, as the next assertions show.
            JObject result = Post("yzjlSaveCallback", "czyid=czy01", "sjid=yzyz06", "zxysid=ry02", "shysid=ry01", "shsj=2025-12-11 09:00",
                "list=[{\"key\":\"yzmx61\",\"jg\":\"1.30\",\"pj\":\"\",\"xh\":1},{\"key\":\"tempxm023\",\"jg\":\"1:5000\",\"pj\":\"\",\"xh\":3}]");

            Assert.Equal("数据提交成功", (string)result["msg"]);
            Assert.Equal("已完成", Sql("select process from sj_fybj_yzjl where sjid='yzyz06'"));
            Assert.Equal("李护士|张医生", Sql("select zxys || '|' || shys from sj_fybj_yzjl_hyjc where hyid='yzhy06'"));
            Assert.Equal("1.30", Sql("select jg from sj_fybj_yzjl_hyjc_mx where sjid='yzmx61'"));
            // The log keeps both the old value 1.12 and the new 1.30; the inner query sorts them
            // so they join in a fixed order.
            Assert.Equal("1.12,1.30", SqlSoon("select group_concat(jg) from (select jg from rz_sj_fybj_yzjl_hyjc_mx where sjid='yzmx61' order by jg)", "1.12,1.30"));
            Assert.Equal("1:5000", Sql("select jg from sj_fybj_yzjl_hyjc_mx where hyid='yzhy06' and xmmc='18三体风险'"));
        }

        [Fact]
        public void ImagingResultWithoutFindingsIsRefused()
        {
            // An imaging result with a conclusion but no findings is refused, and nothing is
            // written for visit yzjz02.
            JObject result = Post("yzjlSaveCallback", "czyid=czy01", "sjid=yzyz12", "yxjl=宫内妊娠");

            Assert.Equal("影像所见不能为空", (string)result["msg"]);
            Assert.Equal("0", Sql("select count(*) from sj_fybj_yzjl_yxjc where jzid='yzjz02'"));
        }

        [Fact]
        public void PhotoIsSavedAsAFileWhoseUrlThePhotoRecordKeeps()
        {
            JObject result = Post("yzjlPhotoSaveCallBack", "czyid=czy01", "jzid=yzjz01", "sjid=yzyz05", "imgstr=" + Png);

            Assert.Equal("200", (string)result["code"]);
            string hyid = Sql("select hyid from sj_fybj_yzjl_hyjc where jzid='yzjz01' and yzid='yz001'");
            Assert.Equal("拍照", Sql("select jglx from sj_fybj_yzjl_hyjc where hyid='" + hyid + "'"));
            // The stored photo path starts with the lab record id followed by an underscore.
            Assert.Contains("/Photo/HYJC/" + hyid + "_", Sql("select img from sj_photo_yzjl where tjbmc='sj_fybj_yzjl_hyjc' and tjid='" + hyid + "'"));
            // The same photo sent again for yzyz05 is refused with the completed-order message.
            Assert.Equal("已完成的医嘱不能进操作", (string)Post("yzjlPhotoSaveCallBack", "czyid=czy01", "jzid=yzjz01", "sjid=yzyz05", "imgstr=" + Png)["msg"]);
        }

        [Fact]
        public void ResultDeleteMarksTheItemDeleted()
        {
            // Deleting a result item is logical: the row stays with zt 1, and a log row records
            // the reason.
            Assert.Equal("数据删除成功", (string)Call("yzjlDelete", "czyid=czy01&type=hyjc&sjid=yzmx63")["msg"]);
            Assert.Equal("1", Sql("select zt from sj_fybj_yzjl_hyjc_mx where sjid='yzmx63'"));
            Assert.Equal("医嘱手工删除", Sql("select rz_czsm from rz_sj_fybj_yzjl_hyjc_mx where sjid='yzmx63'"));
            Assert.Equal("没有找到对应的化验结果", (string)Call("yzjlDelete", "czyid=czy01&type=hyjc&sjid=none")["msg"]);
        }

        [Fact]
        public void OrderDeleteRemovesAnUnpaidOrderButNotAnExecutedOne()
        {
            // The executed order yzyz01 is refused. yzyz07 is removed outright, leaving only a
            // delete row in the log.
            Assert.Equal("医嘱已执行，不能删除", (string)Call("yzjlDeleteCallBack", "czyid=czy01&jzid=yzjz01&sjid=yzyz01")["msg"]);
            Assert.Equal("数据删除成功", (string)Call("yzjlDeleteCallBack", "czyid=czy01&jzid=yzjz01&sjid=yzyz07")["msg"]);
            Assert.Equal("0", Sql("select count(*) from sj_fybj_yzjl where sjid='yzyz07'"));
            Assert.Equal("医嘱删除", Sql("select rz_czsm from rz_sj_fybj_yzjl where sjid='yzyz07' and rz_czfs='delete'"));
        }

        [Fact]
        public void ReportPrintGivesTheLabItemsOrTheImages()
        {
            JObject lab = Call("yzjlPrintView", "czyid=czy01&datatype=化验&sjid=yzyz03&dyb=sj_fybj_yzjl");
            JObject image = Call("yzjlPrintView", "czyid=czy01&datatype=影像&sjid=yzyz04&dyb=sj_fybj_yzjl");

            Assert.Equal("OGTT检验报告单", (string)lab["data"]["title"]);
            // Lab items are listed by xh, each with its item name.
            Assert.Equal(new[] { "1|空腹血糖", "2|餐后1小时", "3|餐后2小时" }, lab["data"]["dataSource"].Select(i => i["xh"] + "|" + i["xmmc"]));
            Assert.Equal("子宫及胎儿", (string)image["data"]["jcbw"]);
            Assert.EndsWith("yzyxf04.png", (string)image["data"]["httpurl1"]);
            // yzyz12 has no stored imaging result, so its report is answered with a message.
            Assert.Equal("没有找到当前报告单对应的结果", (string)Call("yzjlPrintView", "czyid=czy01&datatype=影像&sjid=yzyz12&dyb=sj_fybj_yzjl")["msg"]);
        }

        [Fact]
        public void RequestFormPrintAddsTheWeekLmpAndTheCataloguesNotes()
        {
            JObject data = (JObject)Call("sqdPrintView", "czyid=czy01&datatype=影像&sjid=yzyz04&dyb=sj_fybj_yzjl")["data"];

            // The text is the week at the visit in brackets, then the LMP date, then the notes.
            Assert.Equal("(孕27周3天)LMP：2025-06-01；孕期经过顺利", (string)data["zztz"]);
            Assert.Equal(new[] { "检查地点：B超室(门诊二楼)", "请适度憋尿", "检查时带好就诊卡" }, data["wxts"].Select(t => (string)t));
        }

        [Fact]
        public void OrderFormPrintGivesOneLabFormAndAFormEachImaging()
        {
            // Grouped by visit: the lab orders share one request form, and the imaging order has a
            // form of its own with the bed number.
            JArray forms = (JArray)Call("yzPrintView", "czyid=czy01&jzid=yzjz02&ckid=yzck01")["data"];

            Assert.Equal("化验检查申请单|血常规", forms[0]["title"] + "|" + forms[0]["sqxm"]);
            Assert.Equal("产科B超申请单|12", forms[1]["title"] + "|" + forms[1]["bch"]);
            Assert.StartsWith("检查地点：B超室(门诊二楼)|", (string)forms[1]["wxts"]);
            Assert.Equal("没有找到对应的就诊信息", (string)Call("yzPrintView", "czyid=czy01&jzid=none")["msg"]);

            // by the record: the forms of each of its visits
            Run("insert into sj_fybj_jzjl (yhid, jzid, daid, dyb, dybid, grid, jzrq, dwid, zt) values ('yh01', 'yzjz04', 'yzycf01', 'sj_ycf_ck_yszd', 'yzzd01', 'yzgr01', '2025-12-13 08:00', 'dw01', 0)",
                "insert into sj_fybj_yzjl (yhid, sjid, jzid, yzid, yzmc, yzfl, yzdh, sl, free, xh, process, yz_zxqr, lrr, lrrid, lrsj, dwid, dy, zt)"
                + " values ('yh01', 'yzyz41', 'yzjz04', 'yz005', N'血常规', N'化验', '251213000101', 1, 0, 1, N'待缴费', 0, N'张医生', 'ry01', '2025-12-13 08:10', 'dw01', 0, 0)");
            // Asked by dyb and dybid, the forms cover every visit of diagnosis yzzd01. The added
            // rows are deleted before the assertion, so a failed assertion cannot leave them
            // behind for other tests.
            forms = (JArray)Call("yzPrintView", "czyid=czy01&dyb=sj_ycf_ck_yszd&dybid=yzzd01")["data"];
            Run("delete from sj_fybj_yzjl where sjid='yzyz41'", "delete from sj_fybj_jzjl where jzid='yzjz04'");
            Assert.Equal("yzjz02,yzjz04", string.Join(",", forms.Select(f => (string)f["jzid"]).Distinct().OrderBy(j => j)));
        }

        [Fact]
        public void ReportSheetGivesResultsOfCompletedOrdersAndTheOutsideReports()
        {
            JObject data = (JObject)Call("yzBgdPrintView", "czyid=czy01&grid=yzgr01&jzid=yzjz01&jzkh=K0001")["data"];

            JToken ogtt = data["hyjc"].Single(h => (string)h["sjid"] == "yzyz03");
            Assert.Equal("10.6", (string)ogtt["dataSource"][1]["jg"]);
            JToken open = data["hyjc"].Single(h => (string)h["sjid"] == "yzyz01");
            // Open order yzyz01 is listed, but its first item has no result.
            Assert.Null(open["dataSource"][0]["jg"]);
            Assert.Equal("宫内妊娠, 单活胎", (string)data["yxjc"][0]["yxjl"]);
            Assert.Equal("外院胎儿系统超声", (string)data["wybg"]["dataSource"][0]["bgmc"]);
            Assert.Equal("王丽|女", data["wybg"]["xm"] + "|" + data["wybg"]["xb"]);
        }

        [Fact]
        public void WardListsShowThePatientsOpenOrders()
        {
            JToken row = Call("yzzxSearch", "czyid=czy02")["data"].Single(r => (string)r["zdid"] == "yzzd01");
            JObject init = (JObject)Call("yzzxInit", "czyid=czy02&ckid=yzck01&zdid=yzzd01")["data"];
            JArray children = (JArray)Call("yzzxChildren", "czyid=czy02&jzid=yzjz02")["data"];

            Assert.Equal("王丽|12", row["xm"] + "|" + row["ry_bch"]);
            // dzxyz counts the diagnosis's open orders, yzyz11 and yzyz12.
            Assert.Equal(2, (int)row["dzxyz"]);
            Assert.Equal("yzzd01", (string)init["activeKey"]);
            Assert.Equal("Z2025001", (string)init["dataSource"][0]["ry_zyh"]);
            Assert.Equal(new[] { "yzyz11", "yzyz12" }, init["dataSource"][0]["dataSource"].Select(o => (string)o["sjid"]));
            Assert.Equal(2, children.Count);
        }

        [Fact]
        public void ExecutingTheLastOpenOrderMarksTheDiagnosisExecuted()
        {
            // a second diagnosis of 王丽 on the ward, its visit and two open orders
            Run("insert into sj_ycf_ck_yszd (yhid, zdid, ckid, grid, dwid, zdrq, yz, yz_zx, zt) values ('yh01', 'yzzd02', 'yzck01', 'yzgr01', 'dw01', '2025-12-13', 1, 0, 0)",
                "insert into sj_fybj_jzjl (yhid, jzid, dyb, dybid, grid, jzksid, dwid, zt) values ('yh01', 'yzjz04', 'sj_ycf_ck_yszd', 'yzzd02', 'yzgr01', 'ks01', 'dw01', 0)",
                "insert into sj_fybj_yzjl (yhid, sjid, jzid, yzid, process, yz_zxqr, dwid, zt) values ('yh01', 'yzyz21', 'yzjz04', 'yz005', '待执行', 0, 'dw01', 0)",
                "insert into sj_fybj_yzjl (yhid, sjid, jzid, yzid, process, yz_zxqr, dwid, zt) values ('yh01', 'yzyz22', 'yzjz04', 'yz003', '待执行', 0, 'dw01', 0)");
            // The check time and the ids of the two checking staff, shared by every execution
            // below.
            const string checks = "&hdsj=2025-12-13 09:05&shrid=ry02&fhrid=ry01";

            // After the first of the two open orders is executed the diagnosis stays unexecuted;
            // only executing the second sets yz_zx.
            Assert.Equal("数据处理完成", (string)Call("yzzxSaveCallBack", "czyid=czy02&sjid=yzyz21" + checks)["msg"]);
            Assert.Equal("False", Sql("select yz_zx from sj_ycf_ck_yszd where zdid='yzzd02'"));
            Call("yzzxSaveCallBack", "czyid=czy02&sjid=yzyz22" + checks);
            Assert.Equal("True", Sql("select yz_zx from sj_ycf_ck_yszd where zdid='yzzd02'"));
            Assert.Equal("已执行|1|张医生", Sql("select process || '|' || yz_zxqr || '|' || fhr from sj_fybj_yzjl where sjid='yzyz22'"));
            // An order that is already executed is refused.
            Assert.Equal("医嘱已执行", (string)Call("yzzxSaveCallBack", "czyid=czy02&sjid=yzyz01" + checks)["msg"]);
        }
    }
}
