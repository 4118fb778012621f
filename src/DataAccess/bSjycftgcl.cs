/*
 * Adds to the table access for body measurements a lookup of one record by woman, data type and
 * calendar day.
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
    /// sj_ycf_tgcl
    /// </summary>
    public class bSjycftgcl : TableAccess<PhysicalExamRecord>
    {
        /// <summary>
        /// 孕产妇ycfid在rq(yyyy-MM-dd)当天该类型(datatype)的测量记录, 没有时返回null
        /// </summary>
        public static PhysicalExamRecord GetModel(string yhid, string ycfid, string datatype, string rq)
        {
            // Style 23 turns clrq into yyyy-MM-dd text, so rq must be in exactly that form; only
            // zt=0 rows count, and the latest clrq of the day is returned.
            SqlItem item = new SqlItem("select * from sj_ycf_tgcl where yhid=@yhid and ycfid=@ycfid and datatype=@datatype and zt=0"
                + " and convert(varchar(10), clrq, 23)=@rq order by clrq desc");
            item.Parameters["@yhid"] = yhid;
            item.Parameters["@ycfid"] = ycfid;
            item.Parameters["@datatype"] = datatype;
            item.Parameters["@rq"] = rq;
            return Models(item).FirstOrDefault();
        }
    }

    /// <summary>
    /// 日志 rz_sj_ycf_tgcl
    /// </summary>
    public class bRzsjycftgcl : LogAccess<PhysicalExamRecord>
    {
    }
}
