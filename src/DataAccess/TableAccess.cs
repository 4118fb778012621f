/*
 * Maps a model type to its table by reflection: the TableAttribute on T gives the table name and
 * key columns, and every public property is treated as a column. Reads go through Models, which
 * builds new T instances from query rows; writes go through Values, which turns sentinel default
 * values into NULL. The *Sql methods only build SqlItem objects that callers can batch, while Add,
 * Update, Delete and WrieteRz each run one item in its own ExecuteSqlTran call. LogAccess reuses
 * Values and the table name to insert a copy of a record into the rz_ table along with operator
 * details.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Data2;
using eroStandComm;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// 表访问: 表名和主键取自模型的Table特性, 列即模型的属性; 各表的类继承它
    /// </summary>
    public class TableAccess<T> where T : new()
    {
        /// <summary>
        /// T must carry a TableAttribute; without one Table is null and the initializers below that
        /// read Table.Keys fail when the type is first used.
        /// </summary>
        internal static readonly TableAttribute Table = (TableAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(TableAttribute));
        private static readonly PropertyInfo[] Columns = typeof(T).GetProperties();
        /// <summary>
        /// yhid always comes first and is part of every key match; for example, Keys {"pgid"} gives
        /// yhid and pgid.
        /// </summary>
        private static readonly string[] KeyColumns = new[] { "yhid" }.Concat(Table.Keys).ToArray();
        private static readonly string KeyWhere = " where " + string.Join(" and ", KeyColumns.Select(k => k + "=@" + k));

        /// <summary>
        /// 按用户和主键取一条记录, 没有时返回null
        /// </summary>
        public static T GetModel(string yhid, params string[] keys)
        {
            SqlItem item = new SqlItem("select * from " + Table.Name + KeyWhere);
            item.Parameters["@yhid"] = yhid;
            for (int i = 0; i < Table.Keys.Length; i++)
            {
                // keys are matched to Table.Keys by position; fewer values than key columns throws
                // IndexOutOfRangeException, and extra values are ignored.
                item.Parameters["@" + Table.Keys[i]] = keys[i];
            }
            // With no matching row the result is default(T), which is null for class models.
            return Models(item).FirstOrDefault();
        }

        /// <summary>
        /// 按用户和调用方给出的条件(" and …")取记录
        /// </summary>
        public static List<T> GetModelFilter(string yhid, string where)
        {
            // The where text is appended as-is after the yhid condition, so it must start with "
            // and".
            SqlItem item = new SqlItem("select * from " + Table.Name + " where yhid=@yhid " + where);
            item.Parameters["@yhid"] = yhid;
            return Models(item);
        }

        internal static List<T> Models(SqlItem item)
        {
            List<T> list = new List<T>();
            foreach (DataRow row in DbHelper.Query(item).Tables[0].Rows)
            {
                T model = new T();
                foreach (PropertyInfo p in Columns)
                {
                    // A property is filled only when the result has a column of the same name;
                    // properties without a column keep the values set by T's constructor.
                    if (row.Table.Columns.Contains(p.Name) && row[p.Name] != DBNull.Value)
                    {
                        // Nullable properties are converted to their underlying type, so an int?
                        // column value is converted to int before assignment.
                        p.SetValue(model, Convert.ChangeType(row[p.Name], Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType));
                    }
                    else if (p.PropertyType == typeof(string) && row.Table.Columns.Contains(p.Name))
                    {
                        // A string property whose column holds NULL is set to an empty string
                        // instead of null.
                        p.SetValue(model, string.Empty);
                    }
                }
                list.Add(model);
            }
            return list;
        }

        /// <summary>
        /// 列值, 表示空值的默认值(DefaultValue)写为NULL
        /// </summary>
        internal static Dictionary<string, object> Values(T model)
        {
            // Every public property becomes an entry, keyed by property name.
            return Columns.ToDictionary(p => p.Name, p => DbValue(p.GetValue(model)));
        }

        private static object DbValue(object value)
        {
            // A value equal to the sentinel DefaultValue for its type (DateTime, int, decimal or
            // byte) is written as NULL; other values pass through unchanged.
            if ((value is DateTime && (DateTime)value == DefaultValue.DefaultValueForNullDate)
                || (value is int && (int)value == DefaultValue.DefaultValueForInt)
                || (value is decimal && (decimal)value == DefaultValue.DefaultValueForDecimal)
                || (value is byte && (byte)value == DefaultValue.DefaultValueForByte))
            {
                return null;
            }
            return value;
        }

        public static SqlItem AddSql(T model)
        {
            return SqlItem.Insert(Table.Name, Values(model));
        }

        public static SqlItem UpdateSql(T model)
        {
            SqlItem item = new SqlItem("update " + Table.Name + " set "
                + string.Join(",", Columns.Where(p => !KeyColumns.Contains(p.Name)).Select(p => p.Name + "=@" + p.Name))
                + KeyWhere);
            foreach (var v in Values(model))
            {
                item.Parameters["@" + v.Key] = v.Value;
            }
            return item;
        }

        public static void Update(T model)
        {
            DbHelper.ExecuteSqlTran(new ArrayList { UpdateSql(model) });
        }

        public static void Add(T model)
        {
            DbHelper.ExecuteSqlTran(new ArrayList { AddSql(model) });
        }

        /// <summary>
        /// 按主键有则更新, 无则新增
        /// </summary>
        public static SqlItem InsertUpdateSqlForValue(T model)
        {
            SqlItem insert = AddSql(model);
            SqlItem item = UpdateSql(model);
            // The update runs first and changes nothing when no row exists; the insert text is
            // then rewritten from "insert … values (…)" into "insert … select … where not exists
            // (…)", so it adds the row only when it is still missing. This relies on the insert
            // text containing ") values (" and ending with ")", and the select part uses the same
            // @column parameters that the update item already binds.
            item.Sql += "; " + insert.Sql.Replace(") values (", ") select ").TrimEnd(')') + " where not exists (select 1 from " + Table.Name + KeyWhere + ")";
            return item;
        }

        private static SqlItem DeleteSql(string yhid, params object[] keys)
        {
            SqlItem item = new SqlItem("delete from " + Table.Name + KeyWhere);
            item.Parameters["@yhid"] = yhid;
            for (int i = 0; i < Table.Keys.Length; i++)
            {
                // As in GetModel, key values are matched to Table.Keys by position.
                item.Parameters["@" + Table.Keys[i]] = keys[i];
            }
            return item;
        }

        public static void Delete(string yhid, params string[] keys)
        {
            DbHelper.ExecuteSqlTran(new ArrayList { DeleteSql(yhid, keys) });
        }

        /// <summary>
        /// 删除一组记录的SQL
        /// </summary>
        public static ArrayList DeleteArr(List<T> list)
        {
            ArrayList items = new ArrayList();
            foreach (T model in list)
            {
                Dictionary<string, object> values = Values(model);
                // The yhid and key values come from Values, so a key holding a sentinel default is
                // passed as null.
                items.Add(DeleteSql((string)values["yhid"], Table.Keys.Select(k => values[k]).ToArray()));
            }
            return items;
        }
    }

    /// <summary>
    /// 日志: 把记录连同操作员、操作方式和说明写入 rz_表名
    /// </summary>
    public class LogAccess<T> where T : new()
    {
        public static SqlItem WrieteRzSql(T model, loginCzy czy, string czfs, string czsm)
        {
            // The log row starts from the same column values as the record, with sentinel defaults
            // already turned into NULL.
            Dictionary<string, object> values = TableAccess<T>.Values(model);
            values["rz_czyid"] = czy.czyid;
            values["rz_czyxm"] = czy.xm;
            values["rz_czfs"] = czfs;
            values["rz_czsm"] = czsm;
            // The log time is taken for each call, so rows built by WrieteRzTotalSql can carry
            // slightly different times.
            values["rz_czsj"] = DateTime.Now;
            // The target table is "rz_" followed by the record's table name, for example
            // rz_sj_ycf_ck_hlpg.
            return SqlItem.Insert("rz_" + TableAccess<T>.Table.Name, values);
        }

        public static ArrayList WrieteRzTotalSql(List<T> list, loginCzy czy, string czfs, string czsm)
        {
            return new ArrayList(list.Select(model => WrieteRzSql(model, czy, czfs, czsm)).ToList());
        }

        public static void WrieteRz(T model, loginCzy czy, string czfs, string czsm)
        {
            DbHelper.ExecuteSqlTran(new ArrayList { WrieteRzSql(model, czy, czfs, czsm) });
        }
    }
}
