/*
 * Data access for the table that TableAccess binds to ExamResultRecord and for its log, with one
 * extra lookup that finds a single row by user, visit and order keys.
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
    /// sj_fybj_yzjl_yxjc
    /// </summary>
    public class bSjfybjyzjlyxjc : TableAccess<ExamResultRecord>
    {
        /// <summary>
        /// 一次就诊中一条医嘱的影像结果, 没有时返回null
        /// </summary>
        public static ExamResultRecord GetModel(string yhid, string jzid, string yzid)
        {
            // The table name comes from the base class; yhid, jzid and yzid are bound as
            // parameters, and rows whose zt is not 0 are skipped.
            SqlItem item = new SqlItem("select * from " + Table.Name + " where yhid=@yhid and jzid=@jzid and yzid=@yzid and zt=0");
            item.Parameters["@yhid"] = yhid;
            item.Parameters["@jzid"] = jzid;
            item.Parameters["@yzid"] = yzid;
            // Returns null when no row matches; if several match, the first in the result order is
            // taken, since the query sets no ORDER BY.
            return Models(item).FirstOrDefault();
        }
    }

    /// <summary>
    /// 日志 rz_sj_fybj_yzjl_yxjc
    /// </summary>
    public class bRzsjfybjyzjlyxjc : LogAccess<ExamResultRecord>
    {
    }
}
