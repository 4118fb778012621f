/*
 * Exercises ExternalReportHandler's save and delete callbacks for visit jz51. It checks the stored
 * report row, its log row and, for uploaded image data, the file written under the site folder.
 * Save posts the form with the operator id in the query. Deletes go through Call with the report's
 * sjid and are soft: the row stays but its zt changes.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using Xunit;
using static AppYcf.Tests.Db;

namespace AppYcf.Tests
{
    public class ExternalReportHandlerTests : IClassFixture<Site>
    {
        private readonly Site _site;

        public ExternalReportHandlerTests(Site site)
        {
            _site = site;
        }

        private JObject Save(string czyid, string form)
        {
            return _site.Post("ExternalReportHandler", "wybgSaveCallBack", "czyid=" + czyid, form);
        }

        [Fact]
        public void UploadSavesTheImageFileAndStoresItsUrl()
        {
            // bgmc is sent as URL-encoded UTF-8. The Png image data is escaped because it may hold
            // characters that are reserved in form encoding.
            JObject result = Save("czy01", "jzid=jz51&bgmc=B%E8%B6%85&bglx=x&bgjg=ok&bzsm=up1&imgstr=" + Uri.EscapeDataString(Png));

            Assert.Equal("报告上传成功", (string)result["msg"]);
            string url = Sql("select bgurl from sj_fybj_jzjl_wybg where bzsm='up1' and scysid='ry01' and grid='gr51' and zt=0");
            Assert.StartsWith("http://127.0.0.1", url);
            string site = Path.GetDirectoryName((string)AppDomain.CurrentDomain.GetData("DataDirectory"));
            Assert.True(File.Exists(Path.Combine(site, url.Substring(url.IndexOf("/Photo/wybg/") + 1))));
            Assert.Equal("新上传外院报告单", Sql("select rz_czsm from rz_sj_fybj_jzjl_wybg where bzsm='up1'"));
        }

        [Fact]
        public void AReportNeedsNameResultImageAndVisit()
        {
            // Each call leaves out one required field, and the matching refusal comes back.
            Assert.Equal("报告名称不能为空", (string)Save("czy01", "jzid=jz51&bgjg=ok&imgstr=http://h/Photo/a.png")["msg"]);
            Assert.Equal("报告结果不能为空", (string)Save("czy01", "jzid=jz51&bgmc=a&imgstr=http://h/Photo/a.png")["msg"]);
            Assert.Equal("扫描文件不能为空", (string)Save("czy01", "jzid=jz51&bgmc=a&bgjg=ok")["msg"]);
            // With an unknown visit, the visit refusal comes back even though the image is also
            // missing. For jz51 the missing image is reported instead (previous assert).
            Assert.Equal("必须要先建立对应的就诊记录", (string)Save("czy01", "jzid=nope&bgmc=a&bgjg=ok")["msg"]);
        }

        [Fact]
        public void OnlyTheOwnUnitsReportIsDeleted()
        {
            Save("czy01", "jzid=jz51&bgmc=a&bgjg=ok&bzsm=del1&imgstr=http://h/Photo/a.png");
            string sjid = Sql("select sjid from sj_fybj_jzjl_wybg where bzsm='del1'");

            // wb52 belongs to another unit, so czy01 may not delete it.
            Assert.Equal("非本单位上传报告单不能删除", (string)_site.Call("ExternalReportHandler", "wybgDeleteCallBack", "czyid=czy01&sjid=wb52")["msg"]);
            Assert.Equal("报告单删除成功", (string)_site.Call("ExternalReportHandler", "wybgDeleteCallBack", "czyid=czy01&sjid=" + sjid)["msg"]);
            // The delete is soft: the data row gets zt 1, while its delete log row keeps the
            // earlier zt of 0.
            Assert.Equal("1", Sql("select zt from sj_fybj_jzjl_wybg where sjid='" + sjid + "'"));
            Assert.Equal("0", Sql("select zt from rz_sj_fybj_jzjl_wybg where sjid='" + sjid + "' and rz_czfs='delete'"));
            // A second operator is refused on the same record for lack of rights.
            Assert.Equal("没有操作权限", (string)_site.Call("ExternalReportHandler", "wybgDeleteCallBack", "czyid=czy02&sjid=" + sjid)["msg"]);
        }
    }
}
