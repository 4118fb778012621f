/*
 * Data access for sj_ycf_chkfzl_zljh and its log, with a lookup of one plan by user, plan id and
 * maternity record id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_chkfzl_zljh
    /// </summary>
    public class bSjycfchkfzlzljh : TableAccess<sj_ycf_chkfzl_zljh>
    {
        /// <summary>
        /// 产妇ycfid的治疗计划jhid
        /// </summary>
        public static sj_ycf_chkfzl_zljh GetModel(string yhid, string jhid, string ycfid)
        {
            // No zt condition is applied, so a row matches whatever its zt value; the table name
            // is written into the SQL.
            SqlItem item = new SqlItem("select * from sj_ycf_chkfzl_zljh where yhid=@yhid and jhid=@jhid and ycfid=@ycfid");
            item.Parameters["@yhid"] = yhid;
            item.Parameters["@jhid"] = jhid;
            item.Parameters["@ycfid"] = ycfid;
            // Returns null when nothing matches, else the first row in the result order, since no
            // ORDER BY is given.
            return Models(item).FirstOrDefault();
        }
    }

    /// <summary>
    /// 日志 rz_sj_ycf_chkfzl_zljh
    /// </summary>
    public class bRzsjycfchkfzlzljh : LogAccess<sj_ycf_chkfzl_zljh>
    {
    }
}
