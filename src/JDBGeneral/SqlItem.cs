/*
 * Holds one SQL statement and its named parameters, and builds parameterised inserts from a
 * column-to-value map.
 */
using System.Collections.Generic;
using System.Linq;

namespace JDBGeneral
{
    /// <summary>
    /// 一条SQL语句及其参数(@名称)
    /// </summary>
    public class SqlItem
    {
        public string Sql;
        public Dictionary<string, object> Parameters = new Dictionary<string, object>();

        public SqlItem(string sql)
        {
            Sql = sql;
        }

        /// <summary>
        /// insert into 表 (列…) values (@列…)
        /// </summary>
        public static SqlItem Insert(string table, IDictionary<string, object> values)
        {
            // Each key becomes a column and a parameter of the same name: {a:1, b:null} gives
            // "insert into t (a,b) values (@a,@b)" with @a=1 and @b=null.
            SqlItem item = new SqlItem("insert into " + table + " (" + string.Join(",", values.Keys)
                + ") values (" + string.Join(",", values.Keys.Select(k => "@" + k)) + ")");
            foreach (var v in values)
            {
                item.Parameters["@" + v.Key] = v.Value;
            }
            return item;
        }
    }
}
