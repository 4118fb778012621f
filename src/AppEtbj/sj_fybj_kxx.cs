using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using Newtonsoft.Json.Linq;
using Data2;
namespace AppEtbj
{
    public class sj_fybj_kxx
    {
        public sj_fybj_kxx(HttpRequest p0, loginCzy p1) { }
        public sj_fybj_kxx() { }
        public static Data2.MaternalBasicInfo kxxWriteModel(string yhid, string dwid, string dwmc, string grid, string p4, string fydm, string kh, string patientid, string xm, ref bool kxxifadd) { throw new NotImplementedException(); }
        public Data2.MaternalBasicInfo kxxWriteModel(string grid, string p1, string strjzksh, string p3, ref bool gdxgsf) { throw new NotImplementedException(); }
    }
}
