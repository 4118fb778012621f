/*
 * Writes an id back into the sj_hjyy_jbzl personal records that match one ID-card number under the
 * operator's yhid, in a single transaction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_hjyy_jbzl: 婚检孕优(婚前、孕前检查)的个人资料
    /// </summary>
    public class bSjhjyyjbzl
    {
        /// <summary>
        /// 回写: 操作员用户下居民身份证号为sfz_hm的婚检孕优资料的字段hxzd(ycfid 围产档案, ckid 住院登记)写为ycfid
        /// </summary>
        public static void ycfidHx(string sfz_hm, string hxzd, string ycfid, loginCzy loginOperator)
        {
            // hxzd is concatenated into the SQL as the column name, so it must name a real column
            // of sj_hjyy_jbzl; every matching row with zt=0 is updated, and last_modified is set
            // to now.
            SqlItem item = new SqlItem("update sj_hjyy_jbzl set " + hxzd + "=@id, last_modified=@now where yhid=@yhid and sfz_hm=@sfz_hm and zt=0");
            item.Parameters["@id"] = ycfid;
            item.Parameters["@now"] = DateTime.Now;
            item.Parameters["@yhid"] = loginOperator.yhid;
            item.Parameters["@sfz_hm"] = sfz_hm;
            DbHelper.ExecuteSqlTran(new ArrayList { item });
        }
    }
}
