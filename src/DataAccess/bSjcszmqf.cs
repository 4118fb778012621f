using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_cszm_qf
    /// </summary>
    public class bSjcszmqf : TableAccess<sj_cszm_qf>
    {
        public static JObject ObjCszm(string p0, string p1, string p2, string p3, string p4, string p5, string p6, string p7, string p8) { throw new NotImplementedException(); }
    }
}
