using System;
using System.Collections;
using System.Collections.Generic;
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
        /// 外部系统的键 outkey(及 outkey1, 给出时)所对应的本系统表 dyb 的记录编号, 没有时为空串
        /// </summary>
        public static string GetDataKey(string yhid, string dyb, string outkey, string outkey1)
        {
            SqlItem item = new SqlItem("select * from sj_link_outkey where yhid=@yhid and dyb=@dyb and outkey=@outkey and zt=0"
                + (string.IsNullOrEmpty(outkey1) ? "" : " and outkey1=@outkey1") + " order by last_modified desc");
            item.Parameters["@yhid"] = yhid;
            item.Parameters["@dyb"] = dyb;
            item.Parameters["@outkey"] = outkey;
            if (!string.IsNullOrEmpty(outkey1))
            {
                item.Parameters["@outkey1"] = outkey1;
            }
            List<sj_link_outkey> links = Models(item);
            return links.Count > 0 ? links[0].dybid : string.Empty;
        }
    }
}
