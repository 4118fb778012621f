/*
 * Makes new record keys, runs paged list queries with a total count, and matches address text
 * against the user's region names. JGetDataSet returns the page first and the count second, the
 * layout JString.DataSetToDataGrid reads.
 */
using System;
using System.Data;
using System.Threading;

namespace JDBGeneral
{
    public static class JImportData
    {
        /// <summary>
        /// Shared by every call in the process; Interlocked keeps concurrent increments from giving
        /// two callers the same value.
        /// </summary>
        private static int _seq;

        /// <summary>
        /// 新记录主键: 单位编号 + 时间 + 序号
        /// </summary>
        public static string GetTableid(string dwid)
        {
            // The key is dwid, then the 15-digit time to the millisecond, then the counter modulo
            // 1000 as three digits, so up to 1000 keys in one millisecond differ, e.g. dwid + time
            // + "007".
            return dwid + DateTime.Now.ToString("yyMMddHHmmssfff") + (Interlocked.Increment(ref _seq) % 1000).ToString("000");
        }

        /// <summary>
        /// 分页查询: 表tbl按sidx sord排序的第ym1到ym2行(从1起), 及总行数; where 为嵌在SQL字符串中的条件(" and …", 单引号成对)
        /// </summary>
        public static DataSet JGetDataSet(string key, string tbl, string fld, int ym1, int ym2, string sidx, string sord, string where)
        {
            // Doubled single quotes in where are collapsed to one before the text goes into the
            // SQL.
            string condition = " where 1=1" + where.Replace("''", "'");
            // key is added after the sort column so rows with equal sidx keep a fixed order across
            // pages; ym1=11 and ym2=20 return rows 11 to 20.
            DataSet ds = DbHelper.Query("select * from (select ROW_NUMBER() over(order by " + sidx + " " + sord + ", " + key + ") as rownum, " + fld + " from " + tbl + condition
                + ") t where rownum between " + ym1 + " and " + ym2 + " order by rownum");
            // The count table is copied because a table that already belongs to one DataSet cannot
            // be added to another; it becomes table 1, named Total.
            DataTable total = DbHelper.Query("select count(*) from " + tbl + condition).Tables[0].Copy();
            total.TableName = "Total";
            ds.Tables.Add(total);
            return ds;
        }

        /// <summary>
        /// 地址文本与行政地区比对
        /// </summary>
        public static class strCompare
        {
            /// <summary>
            /// 在用户yhid的行政地区中找出全称(dqfhmc)与地址开头相同的最细一级: 找到时返回true,
            /// 并给出其全称、地区编码、上级地区编码和地址中余下的文字
            /// </summary>
            public static bool XzdqDistance(string address, string yhid, ref string dqfhmc, ref string dqid, ref string sjdqid, ref string mx)
            {
                // The like test finds regions whose full name starts the address, and the longest
                // name wins, giving the finest level.
                SqlItem item = new SqlItem("select top 1 dqid, sjdqid, dqfhmc from dm_xtgl_xzdq where yhid=@yhid and @address like dqfhmc + '%' order by len(dqfhmc) desc");
                item.Parameters["@yhid"] = yhid;
                item.Parameters["@address"] = (address ?? string.Empty).Trim();
                DataTable dt = DbHelper.Query(item).Tables[0];
                if (dt.Rows.Count == 0)
                {
                    return false;
                }
                dqfhmc = dt.Rows[0]["dqfhmc"].ToString();
                dqid = dt.Rows[0]["dqid"].ToString();
                sjdqid = dt.Rows[0]["sjdqid"].ToString();
                // mx is the trimmed address after the matched full name.
                mx = address.Trim().Substring(dqfhmc.Length);
                return true;
            }
        }
    }
}
