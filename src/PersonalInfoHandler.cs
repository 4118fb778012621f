/*
 * Builds or updates a partner personal-info record, matched by ID-card number, from either the
 * HTTP request's "ar_"-prefixed form fields or a pair of JSON objects. The instance path uses the
 * operator held in Czy to scope lookups and fill new records. The static path takes the user id
 * and unit id from one JObject and the field values from another. Each save first looks for a
 * record with zt=0 and the same sfz_hm, creates one with a fresh grid if none is found, then
 * overwrites only the fields present in the input. It returns the record and a flag saying whether
 * it is new; nothing here persists it.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using JGeneral;
using JDBGeneral;


using System.Data.SqlClient;

namespace AppYcf
{
    public class PersonalInfoHandler
    {
        /// <summary>
        /// Operator whose yhid and dwid scope every lookup and fill new records on the instance
        /// path.
        /// </summary>
        Data2.loginCzy Czy;
        HttpRequest requst;
        String strCode = String.Empty;
        String strMsg = String.Empty;
        private StringBuilder _json = new StringBuilder();

        /// <summary>
        /// PersonalInfoHandler业务处理
        /// </summary>
        public PersonalInfoHandler(HttpRequest res, Data2.loginCzy _Czy)
        {
            requst = res;
            strCode = StatusCode._400;
            strMsg = String.Empty;
            if (_Czy != null)
            {
                Czy = _Czy;
            }
            else
            {
                // With no operator passed in, it is loaded from the request's "czyid" and
                // "czy_ksid" fields, so the request must carry them.
                Czy = DataAccess.bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }
        }

        /// <summary>
        /// 基本信息保存业务处理
        /// </summary>
        public Data2.PartnerPersonalInfo grxxarSave(out Boolean add)
        {
            Boolean blnAdd = false;
            // A missing ar_sfzh becomes an empty string in the filter, so it only matches records
            // with an empty ID number.
            Data2.PartnerPersonalInfo model = grxxarExsitGrid(requst["ar_sfzh"]);
            if (model == null)
            {
                model = new Data2.PartnerPersonalInfo();                       //yhid、grid、zt、dwid
                model.yhid = Czy.yhid;
                // A new record gets a fresh grid from JImportData.GetTableid for the operator's
                // unit.
                model.grid = JImportData.GetTableid(Czy.dwid);
                model.zt = 0;
                model.dwid = Czy.dwid;
                blnAdd = true;
            }
            // This runs for new and found records alike, so posted fields always override stored
            // values.
            grxxarWriteModel(model);
            add = blnAdd;
            return model;
        }

        public static Data2.PartnerPersonalInfo grxxarSave(Newtonsoft.Json.Linq.JObject ObjUser, JObject ObjHusband, out Boolean add)
        {
            Boolean blnAdd = false;
            // Convert.ToString turns a missing JSON key into an empty string, so an absent yhid or
            // sfz_hm is looked up as "".
            Data2.PartnerPersonalInfo model = grxxarExsitGrid(Convert.ToString(ObjUser["yhid"]), Convert.ToString(ObjHusband["sfz_hm"]));
            if (model == null)
            {
                model = new Data2.PartnerPersonalInfo();                       //yhid、grid、zt、dwid
                model.yhid = Convert.ToString(ObjUser["yhid"]); ;
                model.grid = JImportData.GetTableid(Convert.ToString(ObjUser["dwid"]));
                model.zt = 0;
                model.dwid = Convert.ToString(ObjUser["dwid"]); ;
                blnAdd = true;
            }
            grxxarWriteModel(ObjHusband, model);
            add = blnAdd;
            return model;
        }



        public void grxxarWriteModel(Data2.PartnerPersonalInfo model)
        {
            model.yhid = Czy.yhid;
            // A null check tells an absent field from an empty one: a posted empty string clears
            // the value, while an absent key keeps it.
            model.xm = (requst["ar_xm"] == null) ? model.xm.Trim(' ') : Convert.ToString(requst["ar_xm"]).Trim(' ');
            model.xb = "男";
            model.sfz_lx = (requst["ar_sfzlx"] == null) ? model.sfz_lx : Convert.ToString(requst["ar_sfzlx"]);
            // Unlike the fields around it, an empty ID number is ignored here, so the stored
            // number is kept.
            model.sfz_hm = String.IsNullOrEmpty(requst["ar_sfzh"]) ? model.sfz_hm : requst["ar_sfzh"];
            model.csrq = (requst["ar_csrq"] == null) ? model.csrq : JString.GMTToLocal(requst["ar_csrq"]);
            model.cxfl = (requst["ar_cxfl"] == null) ? model.cxfl : Convert.ToString(requst["ar_cxfl"]);
            model.czfl = (requst["ar_czfl"] == null) ? model.czfl : Convert.ToString(requst["ar_czfl"]);
            model.hjfl = (requst["ar_hjfl"] == null) ? model.hjfl : Convert.ToString(requst["ar_hjfl"]);
            model.mz = (requst["ar_mz"] == null) ? model.mz : Convert.ToString(requst["ar_mz"]);
            model.whcd = (requst["ar_whcd"] == null) ? model.whcd : Convert.ToString(requst["ar_whcd"]);
            model.gj = (requst["ar_gj"] == null) ? model.gj : Convert.ToString(requst["ar_gj"]);
            string dqid = (requst["ar_hk_arrdqid"] == null) ? model.hkdz_arrdqid : Convert.ToString(requst["ar_hk_arrdqid"]);
            // The posted region id is first normalised with GetDqid, then resolved within the
            // operator's yhid; if no region is found, the three hkdz region fields keep their old
            // values, but hkdz_mx is still updated below.
            string xzqh = DataAccess.AdminRegionLogic.GetDqid(dqid);
            Data2.AdminRegion xzqhObj = DataAccess.AdminRegionLogic.GetModel(Czy.yhid, xzqh);
            if (xzqhObj != null)
            {
                model.hkdz_arrdqid = xzqhObj.arrdqid;
                model.hkdz_dqid = xzqhObj.dqid;
                model.hkdz_dqfhmc = xzqhObj.dqfhmc;
            }
            model.hkdz_mx = (requst["ar_hk_mx"] == null) ? model.hkdz_mx : Convert.ToString(requst["ar_hk_mx"]);
            // When not posted, the home-address region falls back to the stored jtzz_arrdqid, then
            // to the household region. For a new record with only ar_hk_arrdqid posted,
            // jtzz_arrdqid is empty, so it copies the hkdz_arrdqid just set above; this must run
            // after that block.
            dqid = (requst["ar_jtzz_arrdqid"] == null) ? (String.IsNullOrEmpty(model.jtzz_arrdqid) ? model.hkdz_arrdqid : model.jtzz_arrdqid) : Convert.ToString(requst["ar_jtzz_arrdqid"]);
            xzqh = DataAccess.AdminRegionLogic.GetDqid(dqid);
            xzqhObj = DataAccess.AdminRegionLogic.GetModel(Czy.yhid, xzqh);
            if (xzqhObj != null)
            {
                model.jtzz_arrdqid = xzqhObj.arrdqid;
                model.jtzz_dqid = xzqhObj.dqid;
                model.jtzz_dqfhmc = xzqhObj.dqfhmc;
            }
            model.jtzz_mx = (requst["ar_jtzz_mx"] == null) ? model.jtzz_mx : Convert.ToString(requst["ar_jtzz_mx"]);
            model.bz = (requst["bz"] == null) ? model.bz : Convert.ToString(requst["bz"]);
            // Convert.ToByte throws on a non-numeric zt or one above 255.
            model.zt = (requst["zt"] == null) ? model.zt : Convert.ToByte(requst["zt"]);
            model.dwid = (requst["dwid"] == null) ? model.dwid : Convert.ToString(requst["dwid"]);
            model.last_modified = DateTime.Now;
            // Blood type prefers "xx_abo" and reads "ar_aboxx" only when the result is still
            // empty; Rh below follows the same rule.
            model.xx_abo = (requst["xx_abo"] == null) ? model.xx_abo : Convert.ToString(requst["xx_abo"]);
            if(String.IsNullOrEmpty(model.xx_abo))
            {
                model.xx_abo = (requst["ar_aboxx"] == null) ? model.xx_abo : Convert.ToString(requst["ar_aboxx"]);
            }
            model.xx_rh = (requst["xx_rh"] == null) ? model.xx_rh : Convert.ToString(requst["xx_rh"]);
            if (String.IsNullOrEmpty(model.xx_rh))
            {
                model.xx_rh = (requst["ar_rhxx"] == null) ? model.xx_rh : Convert.ToString(requst["ar_rhxx"]);
            }
        }

        public static void grxxarWriteModel(JObject ObjHusband,Data2.PartnerPersonalInfo model)
        {
            // The JSON keys have no "ar_" prefix, and yhid, zt and dwid are never touched here, so
            // they keep what grxxarSave set.
            model.xm = (ObjHusband["xm"] == null) ? model.xm.Trim(' ') : Convert.ToString(ObjHusband["xm"]).Trim(' ');
            model.xb = "男";
            model.sfz_lx = (ObjHusband["sfz_lx"] == null) ? model.sfz_lx : Convert.ToString(ObjHusband["sfz_lx"]);
            // A null or empty JSON value keeps the stored ID number.
            model.sfz_hm = (ObjHusband["sfz_hm"] == null) ? model.sfz_hm : String.IsNullOrEmpty(ObjHusband["sfz_hm"].ToString()) ? model.sfz_hm : ObjHusband["sfz_hm"].ToString();
            model.csrq = (ObjHusband["csrq"] == null) ? model.csrq : String.IsNullOrEmpty(ObjHusband["csrq"].ToString()) ? model.csrq : Convert.ToDateTime(ObjHusband["csrq"]);
            // When the birth date is still the default null date, it is derived from characters 7
            // to 14 of the ID number. For example, "xxxxxx19900307xxxx" gives "1990" + "03" +
            // "07", which is parsed as 1990-03-07. A short number or an invalid date throws, the
            // exception is swallowed, and the default stays.
            if (model.csrq == eroStandComm.DefaultValue.DefaultValueForNullDate && !String.IsNullOrEmpty(model.sfz_hm))
            {
                try
                {
                    string nStr = model.sfz_hm.Substring(6, 4);
                    string yStr = model.sfz_hm.Substring(10, 2);
                    string rStr = model.sfz_hm.Substring(12, 2);
                    model.csrq = Convert.ToDateTime(nStr + "-" + yStr + "-" + rStr);
                }
                catch (Exception) { }
            }
            model.cxfl = (ObjHusband["cxfl"] == null) ? model.cxfl : Convert.ToString(ObjHusband["cxfl"]);
            model.czfl = (ObjHusband["czfl"] == null) ? model.czfl : Convert.ToString(ObjHusband["czfl"]);
            model.hjfl = (ObjHusband["hjfl"] == null) ? model.hjfl : Convert.ToString(ObjHusband["hjfl"]);
            model.mz = (ObjHusband["mz"] == null) ? model.mz : Convert.ToString(ObjHusband["mz"]);
            model.whcd = (ObjHusband["whcd"] == null) ? model.whcd : Convert.ToString(ObjHusband["whcd"]);
            model.gj = (ObjHusband["gj"] == null) ? model.gj : Convert.ToString(ObjHusband["gj"]);
            string dqid = (ObjHusband["hk_dqid"] == null) ? model.hkdz_arrdqid : Convert.ToString(ObjHusband["hk_dqid"]);
            // Unlike the request path, hk_dqid goes straight to GetModel without GetDqid, and it
            // is scoped by model.yhid, so yhid must already be set.
            Data2.AdminRegion xzqhObj = DataAccess.AdminRegionLogic.GetModel(model.yhid, dqid);
            if (xzqhObj != null)
            {
                model.hkdz_arrdqid = xzqhObj.arrdqid;
                model.hkdz_dqid = xzqhObj.dqid;
                model.hkdz_dqfhmc = xzqhObj.dqfhmc;
            }
            model.hkdz_mx = (ObjHusband["hk_mx"] == null) ? model.hkdz_mx : Convert.ToString(ObjHusband["hk_mx"]);
            // The fallback tests jtzz_dqid rather than jtzz_arrdqid, but it still falls back to
            // hkdz_arrdqid.
            dqid = (ObjHusband["jtzz_dqid"] == null) ? (String.IsNullOrEmpty(model.jtzz_dqid) ? model.hkdz_arrdqid : model.jtzz_dqid) : Convert.ToString(ObjHusband["jtzz_dqid"]);
            xzqhObj = DataAccess.AdminRegionLogic.GetModel(model.yhid, dqid);
            if (xzqhObj != null)
            {
                model.jtzz_arrdqid = xzqhObj.arrdqid;
                model.jtzz_dqid = xzqhObj.dqid;
                model.jtzz_dqfhmc = xzqhObj.dqfhmc;
            }
            model.jtzz_mx = (ObjHusband["jtzz_mx"] == null) ? model.jtzz_mx : Convert.ToString(ObjHusband["jtzz_mx"]);
            model.bz = (ObjHusband["bz"] == null) ? model.bz : Convert.ToString(ObjHusband["bz"]);
            model.last_modified = DateTime.Now;
            model.xx_abo = (ObjHusband["xx_abo"] == null) ? model.xx_abo : Convert.ToString(ObjHusband["xx_abo"]);
            if (String.IsNullOrEmpty(model.xx_abo))
            {
                model.xx_abo = (ObjHusband["aboxx"] == null) ? model.xx_abo : Convert.ToString(ObjHusband["aboxx"]);
            }
            model.xx_rh = (ObjHusband["xx_rh"] == null) ? model.xx_rh : Convert.ToString(ObjHusband["xx_rh"]);
            if (String.IsNullOrEmpty(model.xx_rh))
            {
                model.xx_rh = (ObjHusband["rhxx"] == null) ? model.xx_rh : Convert.ToString(ObjHusband["rhxx"]);
            }
        }

        /// <summary>
        /// 判断是否存在
        /// </summary>
        public Data2.PartnerPersonalInfo grxxarExsitGrid(string sfz_hm)
        {
            Data2.PartnerPersonalInfo model = null;
            // Single quotes in the ID number are doubled so the value stays inside the SQL
            // literal. Only zt=0 records are considered, and if several match, the first returned
            // is used.
            List<Data2.PartnerPersonalInfo> bll = DataAccess.bSjfybjgrxxar.GetModelFilter(Czy.yhid, " and zt=0 and sfz_hm='" + (sfz_hm ?? "").Replace("'", "''") + "'");
            if (bll.Count > 0)
            {
                model = bll[0];
            }
            return model;
        }
        /// <summary>
        /// Same lookup as the instance overload, with the user id passed explicitly for callers
        /// that have no operator.
        /// </summary>
        public static Data2.PartnerPersonalInfo grxxarExsitGrid(string yhid,string sfz_hm)
        {
            Data2.PartnerPersonalInfo model = null;
            List<Data2.PartnerPersonalInfo> bll = DataAccess.bSjfybjgrxxar.GetModelFilter(yhid, " and zt=0 and sfz_hm='" + (sfz_hm ?? "").Replace("'", "''") + "'");
            if (bll.Count > 0)
            {
                model = bll[0];
            }
            return model;
        }
    }
}
