/*
 * Finds one operator in a region who has a given operator level and role, and returns that
 * operator's unit, name and person id as a small JSON object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Newtonsoft.Json.Linq;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// Has no table model; the query is written out in full and the result is returned as a
    /// JObject.
    /// </summary>
    public class bDmxtglqxglczy
    {
        /// <summary>
        /// 地区dqid内级别为czyjb、担任角色jsid(dm_xtgl_qxgl_czyjs)的操作员: {dwid, xm, ryid}, 没有时为null
        /// </summary>
        public static JObject LoadCzyByJs(string yhid, string dqid, string czyjb, string jsid)
        {
            // The unit's region must match dqid exactly, only operator rows with zt=0 count, and
            // ordering by czyid makes the row with the lowest czyid win when several match.
            SqlItem item = new SqlItem("select top 1 czy.dwid, ry.xm, ry.ryid from dm_xtgl_qxgl_czy czy"
                + " inner join dm_xtgl_qxgl_czyjs js on js.czyid=czy.czyid"
                + " inner join dm_xtgl_rydm ry on ry.ryid=czy.ryid and ry.yhid=czy.yhid"
                + " inner join dm_xtgl_dwdm dw on dw.dwid=czy.dwid and dw.yhid=czy.yhid"
                + " where czy.yhid=@yhid and dw.dqid=@dqid and czy.czyjb=@czyjb and js.jsid=@jsid and czy.zt=0 order by czy.czyid");
            item.Parameters["@yhid"] = yhid;
            item.Parameters["@dqid"] = dqid;
            item.Parameters["@czyjb"] = czyjb;
            item.Parameters["@jsid"] = jsid;
            DataTable dt = DbHelper.Query(item).Tables[0];
            if (dt.Rows.Count == 0)
            {
                return null;
            }
            // All three values are turned into strings; a NULL database value becomes an empty
            // string.
            return new JObject { { "dwid", dt.Rows[0]["dwid"].ToString() }, { "xm", dt.Rows[0]["xm"].ToString() }, { "ryid", dt.Rows[0]["ryid"].ToString() } };
        }
    }
}
