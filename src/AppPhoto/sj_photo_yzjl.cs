using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using Newtonsoft.Json.Linq;
using Data2;
namespace AppPhoto
{
    public class sj_photo_yzjl
    {
        public sj_photo_yzjl(HttpRequest p0, loginCzy p1) { }
        public sj_photo_yzjl() { }
        public Data2.sj_photo_yzjl photoWriteModel(string _tjbmc, string _tjid, string _photoPath, string p3, ref bool _bGengxin) { throw new NotImplementedException(); }
    }
}
