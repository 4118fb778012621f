/*
 * Builds the initial JSON for the birth certificate issue form: it starts from the latest stored
 * issue record for the certificate id, or from a new unsaved record filled from the arguments and
 * the newborn registration, and then adds the requested form type.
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
    /// sj_cszm_qf
    /// </summary>
    public class bSjcszmqf : TableAccess<sj_cszm_qf>
    {
        /// <summary>
        /// 出生证明签发表单的初始数据: 证明zmid已有签发记录时取最近一次, 否则按新生儿etid新建(未保存);
        /// 签发人为czy(线上申请时为null)
        /// </summary>
        public static JObject ObjCszm(string yhid, string dwid, string zmid, string etid, string zmlx, string type, string tsqf, string tsqf_type, loginCzy czy)
        {
            // Only records with zt=0 are read, newest qfrq first, so list[0] is the most recent
            // issue.
            SqlItem item = new SqlItem("select * from sj_cszm_qf where yhid=@yhid and zmid=@zmid and zt=0 order by qfrq desc");
            item.Parameters["@yhid"] = yhid;
            item.Parameters["@zmid"] = zmid;
            List<sj_cszm_qf> list = Models(item);
            sj_cszm_qf model;
            if (list.Count > 0)
            {
                // When a record exists, etid, zmlx, tsqf, tsqf_type, dwid and czy are all ignored.
                model = list[0];
            }
            else
            {
                model = new sj_cszm_qf();
                model.yhid = yhid;
                model.zmid = zmid;
                model.etid = etid;
                model.zmlx = zmlx;
                // tsqf is true only for the exact strings "true" or "1"; "True", null or anything
                // else gives false.
                model.tsqf = tsqf == "true" || tsqf == "1";
                model.tsqf_type = tsqf_type;
                model.dwid = dwid;
                model.qfrq = DateTime.Now;
                model.zt = 0;
                // Name, sex and birth time are copied from the newborn registered under etid when
                // one is found; otherwise they stay unset.
                NewbornRecord xse = bSjycfckxsedj.GetModel(yhid, etid);
                if (xse != null)
                {
                    model.xm = xse.xm;
                    model.xb = xse.xb;
                    model.cssj = xse.cssj;
                }
                // With no operator, the issuer fields are left empty.
                if (czy != null)
                {
                    model.qfr = czy.xm;
                    model.qfrid = czy.ryid;
                }
            }
            JObject obj = JObject.FromObject(model);
            // type is a form value rather than a model field; JObject.Add throws if the serialized
            // model already has a property named type.
            obj.Add("type", type);
            return obj;
        }
    }
}
