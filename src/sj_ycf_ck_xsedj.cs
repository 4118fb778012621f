/*
 * Builds the JSON tab object for one newborn of a delivery record, keyed by the newborn's id.
 * Every remaining NewbornRecord property is named with that id appended, so several newborns can
 * share one submitted form. When no newborn exists yet, a new one is filled from the delivery
 * record, and the operator's dwid is passed to fetch its id.
 */
using System;
using System.Reflection;
using System.Web;
using Data2;
using JGeneral;
using Newtonsoft.Json.Linq;

namespace AppYcf
{
    /// <summary>
    /// 新生儿登记
    /// </summary>
    public class sj_ycf_ck_xsedj
    {
        private loginCzy Czy;
        private HttpRequest requst;

        public sj_ycf_ck_xsedj(HttpRequest res, loginCzy _Czy)
        {
            requst = res;
            Czy = _Czy;
        }

        /// <summary>
        /// 分娩登记中一名新生儿的页签: key 为新生儿编号(未登记的新生儿 xse 为 null 时取新编号, 出生时间、孕周取分娩登记的), tc 胎次;
        /// 新生儿的各项以 项名+编号 为名(几名新生儿同页提交), 空值为空串
        /// </summary>
        public JObject XseObj(NewbornRecord xse, string tc, DeliveryRecord fmdj)
        {
            if (xse == null)
            {
                xse = new NewbornRecord();
                xse.etid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                xse.ckid = fmdj.ckid;
                xse.tc = tc;
                xse.cssj = fmdj.fmsj;
                xse.csyz = fmdj.fmyz;
            }
            JObject jo = new JObject();
            jo.Add("key", xse.etid);
            jo.Add("etid", xse.etid);
            jo.Add("tc", tc);
            foreach (PropertyInfo p in typeof(NewbornRecord).GetProperties())
            {
                // Identifier and bookkeeping properties are left out. The rest are suffixed with
                // the id, so property cssj of newborn 12 becomes key "cssj12".
                if (p.Name != "yhid" && p.Name != "etid" && p.Name != "ckid" && p.Name != "zt" && p.Name != "last_modified")
                {
                    object value = p.GetValue(xse);
                    // Values for which JString.DefulteValue gives null or "" are sent as an empty
                    // string; all others go through JToken.FromObject.
                    jo.Add(p.Name + xse.etid, string.IsNullOrEmpty(JString.DefulteValue(value)) ? new JValue("") : JToken.FromObject(value));
                }
            }
            return jo;
        }
    }
}
