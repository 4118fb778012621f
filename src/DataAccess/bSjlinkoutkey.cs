using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_link_outkey
    /// </summary>
    public class bSjlinkoutkey : TableAccess<sj_link_outkey>
    {
        public static string GetDataKey(string yhid, string p1, string outkey, string Empty) { throw new NotImplementedException(); }
    }
}
