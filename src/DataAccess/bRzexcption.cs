/*
 * Writes one exception entry to rz_excption in its own transaction, apart from any batch the
 * caller is running.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// 异常日志 rz_excption
    /// </summary>
    public static class bRzexcption
    {
        /// <summary>
        /// czy may be null; yhid and czyid are then written as NULL.
        /// </summary>
        public static void WriteExcption(string ff, Exception ex, loginCzy czy)
        {
            // nr holds ex.ToString(), which includes the message, stack trace and inner
            // exceptions.
            DbHelper.ExecuteSqlTran(new ArrayList
            {
                SqlItem.Insert("rz_excption", new Dictionary<string, object>
                {
                    { "ff", ff },
                    { "nr", ex.ToString() },
                    { "yhid", czy == null ? null : czy.yhid },
                    { "czyid", czy == null ? null : czy.czyid },
                    { "rq", DateTime.Now }
                })
            });
        }
    }
}
