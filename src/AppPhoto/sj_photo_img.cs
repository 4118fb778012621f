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
        public JArray sfdjImageList(string p0, string fsid, string p2) { throw new NotImplementedException(); }
        public void sfdjImageParse(string p0, string yhid, string dwid, string p3, string sjid, JArray p5, string xm, string ryid, ArrayList list) {  throw new NotImplementedException(); }
    }
}
