using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    public class bSjhjyyjbzl
    {
        public static void ycfidHx(string sfz_hm, string p1, string ycfid, loginCzy loginOperator) { throw new NotImplementedException(); }
    }
}
