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
        /// <summary>
        /// 单位dwid科室js_ksid的在职人员
        /// </summary>
        public static List<StaffCode> KsRyidListLoad(string js_ksid, string yhid, string dwid)
        {
            SqlItem item = new SqlItem("select * from dm_xtgl_rydm where yhid=@yhid and dwid=@dwid and ksid=@ksid and zt=0");
            item.Parameters["@yhid"] = yhid;
            item.Parameters["@dwid"] = dwid;
            item.Parameters["@ksid"] = js_ksid;
            return Models(item);
        }
        public static List<StaffCode> ryidListLoad(string ryidZcrc, string yhid, string zrdwid) { throw new NotImplementedException(); }
    }
}
