using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    public class bSjwzff
    {
        public static void wzffSave(string p0, string p1, string p2, string p3, string ycfid, string p5, string p6, string p7, string lxdh, MaternityBasicRecord jbzl, PatientInfo grxx, string p11, object p12, int p13, ArrayList List, ArrayList ListRz) { throw new NotImplementedException(); }
    }
}
