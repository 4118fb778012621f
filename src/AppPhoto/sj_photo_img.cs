/*
 * Handles image rows in sj_photo_img, each linked to an owning record by tjbmc and tjid.
 * photoWriteModel prepares the single photo row of a record, and sfdjImageList turns stored rows
 * into an upload-widget file list. sfdjImageParse compares such a list, when it comes back, with
 * the stored rows and queues inserts and deletes. The caller saves the returned model or runs the
 * statements collected in list. photoWriteModel uses both the request and the operator from
 * construction, sfdjImageParse uses only the request, and sfdjImageList uses neither.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using Newtonsoft.Json.Linq;
using Data2;
namespace AppPhoto
{
    public class sj_photo_img
    {
        private HttpRequest requst;
        private loginCzy Czy;

        public sj_photo_img(HttpRequest res, loginCzy _Czy)
        {
            requst = res;
            Czy = _Czy;
        }
        public sj_photo_img() { }
        /// <summary>
        /// 记录(表tjbmc的grid)的照片img(data:image 的 base64 存为 Photo/tjbmc 下的文件, 地址原样): 已有照片时换其图片(sffxImg为false),
        /// 否则为新的一行(sffxImg为true); bz不用(调用方均为"")
        /// </summary>
        public Data2.sj_photo_img photoWriteModel(string tjbmc, string grid, string bz, string img, ref bool sffxImg)
        {
            JDBGeneral.SqlItem item = new JDBGeneral.SqlItem("select * from sj_photo_img where yhid=@yhid and tjbmc=@tjbmc and tjid=@tjid order by sjid");
            item.Parameters["@yhid"] = Czy.yhid;
            item.Parameters["@tjbmc"] = tjbmc;
            item.Parameters["@tjid"] = grid;
            // If several rows match, ordering by sjid makes the lowest sjid the one updated; the
            // rest stay untouched.
            Data2.sj_photo_img model = DataAccess.bSjphotoimg.Models(item).FirstOrDefault();
            sffxImg = model == null;
            if (sffxImg)
            {
                model = new Data2.sj_photo_img();
                model.yhid = Czy.yhid;
                // A new row takes its sjid from GetTableid for the operator's unit before
                // Base64toHttpUrl needs it below.
                model.sjid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                model.tjbmc = tjbmc;
                model.tjid = grid;
            }
            model.img = JGeneral.JString.Base64toHttpUrl(requst, img, model.sjid, tjbmc);
            return model;
        }
        /// <summary>
        /// 记录(表tjbmc的tjid)所附的图片, 上传控件的文件列表: [{uid, name, status:"done", url}]; bz不用(调用方均为"")
        /// </summary>
        public JArray sfdjImageList(string tjbmc, string tjid, string bz)
        {
            // This lookup filters on tjbmc and tjid only, with no yhid condition.
            JDBGeneral.SqlItem item = new JDBGeneral.SqlItem("select * from sj_photo_img where tjbmc=@tjbmc and tjid=@tjid order by sjid");
            item.Parameters["@tjbmc"] = tjbmc;
            item.Parameters["@tjid"] = tjid;
            JArray fileList = new JArray();
            foreach (Data2.sj_photo_img img in DataAccess.bSjphotoimg.Models(item))
            {
                // uid carries sjid so that, when the list comes back, sfdjImageParse can recognise
                // kept images by uid.
                fileList.Add(new JObject { { "uid", img.sjid }, { "name", img.sjid }, { "status", "done" }, { "url", img.img } });
            }
            return fileList;
        }
        /// <summary>
        /// 保存记录(表tjbmc的sjid)所附的图片: 上传控件的文件列表fileList中新上传的(uid 为 rc-upload…, url 为 data:image 的 base64)
        /// 存为 Photo/wjjmc 下的文件并新增一行, 列表中已没有的原有图片删除; SQL 加入 list
        /// </summary>
        public void sfdjImageParse(string wjjmc, string yhid, string dwid, string tjbmc, string sjid, JArray fileList, string xm, string ryid, ArrayList list)
        {
            List<string> keep = new List<string>();
            foreach (JObject file in fileList)
            {
                string uid = JGeneral.JString.ToObjStr(file["uid"]);
                // Any uid containing rc-upload counts as new; every other uid is taken to be an
                // existing sjid to keep.
                if (uid.IndexOf("rc-upload") > -1)
                {
                    Data2.sj_photo_img img = new Data2.sj_photo_img();
                    img.yhid = yhid;
                    img.sjid = JDBGeneral.JImportData.GetTableid(dwid);
                    img.tjbmc = tjbmc;
                    img.tjid = sjid;
                    img.img = JGeneral.JString.Base64toHttpUrl(requst, JGeneral.JString.ToObjStr(file["url"]), img.sjid, wjjmc);
                    list.Add(DataAccess.bSjphotoimg.AddSql(img));
                }
                else
                {
                    keep.Add(uid);
                }
            }
            // The inserts above are only queued, so this read sees only the stored rows; each row
            // whose sjid is not in keep is queued for deletion, so an empty fileList removes every
            // image of the record.
            JDBGeneral.SqlItem item = new JDBGeneral.SqlItem("select * from sj_photo_img where yhid=@yhid and tjbmc=@tjbmc and tjid=@tjid");
            item.Parameters["@yhid"] = yhid;
            item.Parameters["@tjbmc"] = tjbmc;
            item.Parameters["@tjid"] = sjid;
            list.AddRange(DataAccess.bSjphotoimg.DeleteArr(DataAccess.bSjphotoimg.Models(item).FindAll(img => !keep.Contains(img.sjid))));
        }
    }
}
