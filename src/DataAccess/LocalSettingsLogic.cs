/*
 * Reads one unit-level setting value from dm_xtgl_bdcs for a given yhid, dwid and parameter code,
 * returning it as a string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// 本地参数 dm_xtgl_bdcs: 单位的各项设置, 按参数编号取当前值
    /// </summary>
    public class LocalSettingsLogic
    {
        /// <summary>
        /// 单位dwid的参数csdm的当前值(dqz), 没有时返回null
        /// </summary>
        public static string getDqz(string yhid, string dwid, string csdm)
        {
            // All three values are bound as parameters, so the lookup matches yhid, dwid and csdm
            // exactly.
            SqlItem item = new SqlItem("select dqz from dm_xtgl_bdcs where yhid=@yhid and dwid=@dwid and csdm=@csdm");
            item.Parameters["@yhid"] = yhid;
            item.Parameters["@dwid"] = dwid;
            item.Parameters["@csdm"] = csdm;
            System.Data.DataTable dt = DbHelper.Query(item).Tables[0];
            // Null comes back both when no row matches and when dqz is NULL, so callers cannot
            // tell these apart; if several rows match, only the first is read.
            return dt.Rows.Count == 0 || dt.Rows[0][0] == DBNull.Value ? null : dt.Rows[0][0].ToString();
        }
    }
}
