/*
 * Runs SQL on the database named by the ConnectionString entry, with the driver chosen from its
 * providerName. Every call opens its own connection and disposes it before returning, so no
 * connection or transaction is kept between calls. SqlItem carries the statement and its
 * @parameters, and Command copies them onto the driver's command. The AppSettings properties read
 * their value from configuration on each access.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.Common;
using Newtonsoft.Json.Linq;

namespace JDBGeneral
{
    /// <summary>
    /// 数据库访问: 连接串 ConnectionString 的 providerName 决定所用的数据库驱动
    /// </summary>
    public static class DbHelper
    {
        /// <summary>
        /// The AppSettings indexer returns null when the key is missing from configuration.
        /// </summary>
        public static string FreeServiceDatabase { get { return ConfigurationManager.AppSettings["FreeServiceDatabase"]; } }
        public static string DataModelDatabase { get { return ConfigurationManager.AppSettings["DataModelDatabase"]; } }
        /// <summary>儿童保健库</summary>
        public static string _ET { get { return ConfigurationManager.AppSettings["EtDatabase"]; } }
        /// <summary>医院信息系统(HIS)库</summary>
        public static string _HIS { get { return ConfigurationManager.AppSettings["HisDatabase"]; } }
        /// <summary>照片库</summary>
        public static string _PH { get { return ConfigurationManager.AppSettings["PhotoDatabase"]; } }
        /// <summary>微信平台地址</summary>
        public static string _WXURL { get { return ConfigurationManager.AppSettings["WXURL"]; } }
        /// <summary>区域中心地址</summary>
        public static string _CENTERURL { get { return ConfigurationManager.AppSettings["CENTERURL"]; } }
        /// <summary>语音服务地址</summary>
        public static string _AIURL { get { return ConfigurationManager.AppSettings["AIURL"]; } }

        private static DbProviderFactory Factory
        {
            // The factory is looked up again from configuration on every use.
            get { return DbProviderFactories.GetFactory(ConfigurationManager.ConnectionStrings["ConnectionString"].ProviderName); }
        }

        private static DbConnection Open()
        {
            DbConnection conn = Factory.CreateConnection();
            // The caller owns the opened connection and must dispose it; every method here does so
            // with using.
            conn.ConnectionString = ConfigurationManager.ConnectionStrings["ConnectionString"].ConnectionString;
            conn.Open();
            return conn;
        }

        private static DbCommand Command(DbConnection conn, SqlItem item)
        {
            DbCommand cmd = conn.CreateCommand();
            cmd.CommandText = item.Sql;
            foreach (var p in item.Parameters)
            {
                DbParameter par = cmd.CreateParameter();
                par.ParameterName = p.Key;
                // A null parameter value is sent as DBNull, so SqlItem.Insert with a null value
                // writes SQL NULL.
                par.Value = p.Value ?? DBNull.Value;
                cmd.Parameters.Add(par);
            }
            return cmd;
        }

        public static DataSet Query(string sql)
        {
            return Query(new SqlItem(sql));
        }

        public static DataSet Query(SqlItem item)
        {
            using (DbConnection conn = Open())
            {
                DbDataAdapter adapter = Factory.CreateDataAdapter();
                adapter.SelectCommand = Command(conn, item);
                DataSet ds = new DataSet();
                // Fill puts each result set into its own table; the connection is disposed when
                // using ends, after the data has been copied.
                adapter.Fill(ds);
                return ds;
            }
        }

        public static JArray QueryArr(string sql)
        {
            // Only the first result table is turned into a JSON array of row objects by Json.NET.
            return JArray.FromObject(Query(sql).Tables[0]);
        }

        /// <summary>
        /// 返回第一行第一列, 没有值时返回null
        /// </summary>
        public static object GetSingle(string sql)
        {
            using (DbConnection conn = Open())
            {
                object obj = Command(conn, new SqlItem(sql)).ExecuteScalar();
                // ExecuteScalar gives null when there is no row and DBNull when the cell is NULL;
                // both come back as null.
                return obj == DBNull.Value ? null : obj;
            }
        }

        /// <summary>
        /// 把表格的各行插入数据库database的表table(列名同表格的列)
        /// </summary>
        public static void SqlBulkCopyInsert(string database, string table, DataTable dt)
        {
            ArrayList list = new ArrayList();
            foreach (DataRow row in dt.Rows)
            {
                Dictionary<string, object> values = new Dictionary<string, object>();
                foreach (DataColumn col in dt.Columns)
                {
                    // DBNull cells become null so Command turns them back into DBNull parameters.
                    values[col.ColumnName] = row[col] == DBNull.Value ? null : row[col];
                }
                // One insert per row addresses the table as database.dbo.table, and all rows go
                // through a single transaction.
                list.Add(SqlItem.Insert(database + ".dbo." + table, values));
            }
            ExecuteSqlTran(list);
        }

        /// <summary>
        /// 在一个事务中执行一组SqlItem
        /// </summary>
        public static void ExecuteSqlTran(ArrayList list)
        {
            using (DbConnection conn = Open())
            using (DbTransaction tran = conn.BeginTransaction())
            {
                foreach (object item in list)
                {
                    // Items may be SqlItem or plain SQL strings; any other type fails the string
                    // cast.
                    DbCommand cmd = Command(conn, item as SqlItem ?? new SqlItem((string)item));
                    cmd.Transaction = tran;
                    cmd.ExecuteNonQuery();
                }
                // If any command throws, Commit is never reached and the transaction is disposed
                // uncommitted, so none of the batch is committed.
                tran.Commit();
            }
        }
    }
}
