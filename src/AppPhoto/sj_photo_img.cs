using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using Newtonsoft.Json.Linq;
using Data2;
namespace AppPhoto
{
    public class sj_photo_img
    {
        public sj_photo_img(HttpRequest p0, loginCzy p1) { }
        public sj_photo_img() { }
        public Data2.sj_photo_img photoWriteModel(string p0, string grid, string p2, string p3, ref bool sffxImg) { throw new NotImplementedException(); }
        /// <summary>
        /// 记录(表tjbmc的tjid)所附的图片, 上传控件的文件列表: [{uid, name, status:"done", url}]; p2不用(调用方均为"")
        /// </summary>
        public JArray sfdjImageList(string tjbmc, string tjid, string p2)
        {
            JDBGeneral.SqlItem item = new JDBGeneral.SqlItem("select * from sj_photo_img where tjbmc=@tjbmc and tjid=@tjid order by sjid");
            item.Parameters["@tjbmc"] = tjbmc;
            item.Parameters["@tjid"] = tjid;
            JArray fileList = new JArray();
            foreach (Data2.sj_photo_img img in DataAccess.bSjphotoimg.Models(item))
            {
                fileList.Add(new JObject { { "uid", img.sjid }, { "name", img.sjid }, { "status", "done" }, { "url", img.img } });
            }
            return fileList;
        }
        public void sfdjImageParse(string p0, string yhid, string dwid, string p3, string sjid, JArray p5, string xm, string ryid, ArrayList list) {  throw new NotImplementedException(); }
    }
}
