/*
 * Turns a newborn visit record into a form object whose keys carry the newborn id, so records for
 * several newborns can sit in one form without key collisions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_et_xse_chfs
    /// </summary>
    public class bSjetxsechfs : TableAccess<FollowUpRecord>
    {
        /// <summary>
        /// 新生儿访视的表单对象: 各列名后加新生儿编号(etid)为键, 表示空值的默认值为空串
        /// </summary>
        public static JObject GetModelObj(FollowUpRecord etMode)
        {
            JObject obj = new JObject();
            // Values is used so that sentinel defaults and nulls both show up as empty strings
            // instead of placeholder dates or numbers.
            foreach (KeyValuePair<string, object> column in Values(etMode))
            {
                // With column "tw" and etid "E1" the key is "twE1"; a null etid leaves the plain
                // column name.
                obj.Add(column.Key + etMode.etid, column.Value == null ? "" : JToken.FromObject(column.Value));
            }
            return obj;
        }
    }

    /// <summary>
    /// 日志 rz_sj_et_xse_chfs
    /// </summary>
    public class bRzsjetxsechfs : LogAccess<FollowUpRecord>
    {
    }
}
