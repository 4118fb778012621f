/*
 * Loads staff lists, by department or by role, from dm_xtgl_rydm and maps them into StaffCode
 * models through the inherited Models mapper.
 */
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
            // Only staff rows with zt=0 in the given unit and department are returned; an unknown
            // department gives an empty list.
            SqlItem item = new SqlItem("select * from dm_xtgl_rydm where yhid=@yhid and dwid=@dwid and ksid=@ksid and zt=0");
            item.Parameters["@yhid"] = yhid;
            item.Parameters["@dwid"] = dwid;
            item.Parameters["@ksid"] = js_ksid;
            return Models(item);
        }
        /// <summary>
        /// 单位dwid中担任角色jsid(dm_xtgl_qxgl_czyjs)的人员
        /// </summary>
        public static List<StaffCode> ryidListLoad(string jsid, string yhid, string dwid)
        {
            // The person is matched through their operator account and that account's roles;
            // distinct keeps someone from appearing twice when more than one of their operator
            // rows in the unit carries the role.
            SqlItem item = new SqlItem("select distinct ry.* from dm_xtgl_rydm ry"
                + " inner join dm_xtgl_qxgl_czy czy on czy.ryid=ry.ryid and czy.yhid=ry.yhid"
                + " inner join dm_xtgl_qxgl_czyjs js on js.czyid=czy.czyid"
                + " where ry.yhid=@yhid and czy.dwid=@dwid and js.jsid=@jsid and czy.zt=0 and ry.zt=0");
            // The unit filter applies to the operator account (czy.dwid), not to the staff row,
            // and both the account and the staff row must have zt=0.
            item.Parameters["@yhid"] = yhid;
            item.Parameters["@dwid"] = dwid;
            item.Parameters["@jsid"] = jsid;
            // Columns of dm_xtgl_rydm are mapped onto StaffCode properties by name.
            return Models(item);
        }
    }
}
