/*
 * Maps a key from an outside system to the key of the matching record in a table of this system,
 * through sj_link_outkey.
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
    /// sj_link_outkey
    /// </summary>
    public class bSjlinkoutkey : TableAccess<sj_link_outkey>
    {
        /// <summary>
        /// 外部系统主键(outkey, 给出时连同outkey1)对应的本系统表dyb的记录主键, 没有时返回空串
        /// </summary>
        public static string GetDataKey(string yhid, string dyb, string outkey, string outkey1)
        {
            // The outkey1 condition is added only when outkey1 is non-empty; with outkey1 null or
            // "", rows match on yhid, dyb and outkey alone.
            SqlItem item = new SqlItem("select * from sj_link_outkey where yhid=@yhid and dyb=@dyb and outkey=@outkey and zt=0"
                + (string.IsNullOrEmpty(outkey1) ? "" : " and outkey1=@outkey1"));
            item.Parameters["@yhid"] = yhid;
            item.Parameters["@dyb"] = dyb;
            item.Parameters["@outkey"] = outkey;
            item.Parameters["@outkey1"] = outkey1;
            sj_link_outkey model = Models(item).FirstOrDefault();
            // No match gives string.Empty rather than null, so callers must test for an empty
            // string; a match returns its dybid.
            return model == null ? string.Empty : model.dybid;
        }
    }
}
