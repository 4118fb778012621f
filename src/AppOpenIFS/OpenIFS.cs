/*
 * Notifies patients by posting form fields to the service at the OPENIFSURL setting. Each public
 * method starts from the visit fields VisitParas collects, adds its own, and posts to its own path
 * appended to the base address. Dates go out as yyyy-MM-dd HH:mm:ss text.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using Data2;
using JGeneral;

namespace AppOpenIFS
{
    /// <summary>
    /// 患者消息服务: 以表单提交到设置 OPENIFSURL 所指的服务(地址以"/"结尾)
    /// </summary>
    public class OpenIFS
    {
        /// <summary>
        /// Read from AppSettings on every call; a missing key gives null, and the concatenation
        /// then leaves only the relative path.
        /// </summary>
        private static string _URL { get { return ConfigurationManager.AppSettings["OPENIFSURL"]; } }

        /// <summary>
        /// 就诊开具医嘱后通知患者
        /// </summary>
        public static void MessageInfoSend(VisitRecord _jzjl, OrderRecord item, string msg)
        {
            Dictionary<string, string> paras = VisitParas(_jzjl);
            // Dictionary.Add throws on a duplicate key, so the fields added here must not reuse
            // any of the twelve keys VisitParas sets.
            paras.Add("sjid", item.sjid); paras.Add("yzid", item.yzid);
            paras.Add("yzmc", item.yzmc); paras.Add("yzfl", item.yzfl);
            paras.Add("sl", item.sl.ToString()); paras.Add("lrr", item.lrr);
            paras.Add("lrsj", item.lrsj.ToString("yyyy-MM-dd HH:mm:ss"));
            paras.Add("msg", msg);
            HttpHelper.HttpPost(_URL + "api/OpenIFS/MessageInfoSend", paras);
        }

        /// <summary>
        /// 就诊后邀请患者评价服务
        /// </summary>
        public static void ServiceScoreSend(string xm, string sfz_hm, VisitRecord _jzjl)
        {
            Dictionary<string, string> paras = VisitParas(_jzjl);
            // xm and sfz_hm come from the caller, not from the visit record.
            paras.Add("xm", xm); paras.Add("sfz_hm", sfz_hm);
            HttpHelper.HttpPost(_URL + "api/OpenIFS/ServiceScoreSend", paras);
        }

        private static Dictionary<string, string> VisitParas(VisitRecord _jzjl)
        {
            Dictionary<string, string> paras = new Dictionary<string, string>();
            paras.Add("yhid", _jzjl.yhid); paras.Add("jzid", _jzjl.jzid);
            paras.Add("grid", _jzjl.grid); paras.Add("daid", _jzjl.daid);
            paras.Add("jzkh", _jzjl.jzkh); paras.Add("patientid", _jzjl.patientid);
            paras.Add("jzrq", _jzjl.jzrq.ToString("yyyy-MM-dd HH:mm:ss"));
            paras.Add("jzlb", _jzjl.jzlb); paras.Add("jzyyid", _jzjl.jzyyid);
            paras.Add("jzyy", _jzjl.jzyy); paras.Add("jzksmc", _jzjl.jzksmc);
            paras.Add("jzys", _jzjl.jzys);
            return paras;
        }
    }
}
