using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// dm_xtgl_rydm
    /// </summary>
    public class StaffCodeLogic : TableAccess<StaffCode>
    {
        public static List<StaffCode> KsRyidListLoad(string js_ksid, string yhid, string dwid) { throw new NotImplementedException(); }
        public static List<StaffCode> ryidListLoad(string ryidZcrc, string yhid, string zrdwid) { throw new NotImplementedException(); }
    }
}
