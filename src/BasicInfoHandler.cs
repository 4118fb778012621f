/*
 * Turns form posts or JSON bodies into updates of a pregnancy case's jbqk record, its pelvimetry
 * and NT screening results, and the linked visit, order and report rows. It also serves a clinic
 * dashboard and a spoken patient summary, and saves special-situation entries. Instance methods
 * read the ASP.NET request and the operator resolved in the constructor. Each one writes into the
 * shared strCode, strMsg and _json fields and returns them as one callback string. Static
 * overloads take JObject sections and need no request. Writes are queued as SQL text in
 * ArrayLists, run in one transaction, and followed by a separate batch of log statements.
 */
using DataAccess;
using eroStandComm;
using JDBGeneral;
using JGeneral;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace AppYcf
{
    /// <summary>
    /// Build one instance per request. Every instance method appends to the same _json builder and
    /// overwrites strCode and strMsg, so a second call on the same instance would carry over the
    /// first call's output text.
    /// </summary>
    public class BasicInfoHandler
    {
        /// <summary>
        /// 操作员
        /// </summary>
        Data2.loginCzy Czy;
        /// <summary>
        /// Form and query values are read by key from this request. A key that is absent returns
        /// null, which most writers below treat as "keep the stored value".
        /// </summary>
        System.Web.HttpRequest requst;
        /// <summary>
        /// Holds the response status code. It starts at StatusCode._400 and changes only where a
        /// method reaches its success branch, so every early exit reports the failure code.
        /// </summary>
        string strCode = string.Empty;
        /// <summary>
        /// Holds the human-readable result text. Several methods also use it as an error flag: a
        /// non-empty value before the commit step stops the transaction from running.
        /// </summary>
        string strMsg = string.Empty;
        /// <summary>
        /// Holds the JSON text of the data payload. Builders append objects followed by a trailing
        /// comma, which is trimmed once when the callback string is built.
        /// </summary>
        StringBuilder _json = new StringBuilder();

        /// <summary>
        /// If _Czy is passed, it must already be a Data2.loginCzy, because the cast below throws
        /// for any other type. If it is null, the operator is loaded from the czyid and czy_ksid
        /// request values.
        /// </summary>
        public BasicInfoHandler(System.Web.HttpRequest res, object _Czy)
        {
            requst = res;
            // This default makes any path that never sets _200 report failure, including a refused
            // permission check or a caught exception.
            strCode = StatusCode._400;
            strMsg = string.Empty;
            if (_Czy != null)
            {
                Czy = (Data2.loginCzy)_Czy;
            }
            else
            {
                Czy = bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }
        }

        /// <summary>
        /// Prepares text for embedding inside single-quoted SQL literals by doubling each quote, so
        /// "a'b" becomes "a''b". Null becomes an empty string, so concatenation never produces the
        /// word null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// Loads the jbqk record for this operator's yhid and the given ycfid, or creates a new one
        /// with zt 0 and the operator's dwid. It then fills it from the request. It only builds the
        /// object; the caller decides whether to insert or update it.
        /// </summary>
        public Data2.BasicConditionRecord jbqkSave(string ycfid)
        {
            Data2.BasicConditionRecord model = bSjycfjbqk.GetModel(Czy.yhid, ycfid);
            if (model == null)
            {
                model = new Data2.BasicConditionRecord();
                model.yhid = Czy.yhid;
                model.ycfid = ycfid;
                model.dwid = Czy.dwid;
                model.zt = 0;
            }
            // The request overlay runs for both new and existing records, so on an existing record
            // only the keys present in the request change.
            jbqkWriteModel(model);
            return model;
        }

        /// <summary>
        /// Same load-or-create step as the request overload, but the yhid and dwid come from
        /// arguments instead of the logged-in operator, which lets callers without a request use
        /// it.
        /// </summary>
        public static Data2.BasicConditionRecord jbqkSave(JObject ObjPerson, JObject ObjHusband, JObject ObjHealth, JObject ObjMedical, JObject ObjMore, JObject ObjPelvimetry, string yhid, string dwid, string ycfid)
        {
            Data2.BasicConditionRecord model = bSjycfjbqk.GetModel(yhid, ycfid);
            if (model == null)
            {
                model = new Data2.BasicConditionRecord();
                model.yhid = yhid;
                model.ycfid = ycfid;
                model.dwid = dwid;
                model.zt = 0;
            }
            // The record is filled from up to six JSON sections. Sections that are null are
            // skipped entirely inside the writer, except ObjPerson, which is read unconditionally.
            jbqkWriteModel(ObjPerson, ObjHusband, ObjHealth, ObjMedical, ObjMore, ObjPelvimetry, model);
            return model;
        }

        /// <summary>
        /// 传统post写入model对象
        /// </summary>
        /// <param name="model"></param>
        public void jbqkWriteModel(Data2.BasicConditionRecord model)
        {
            // The pattern used throughout: a null value means the key was not posted and the
            // stored value is kept. An empty string is a real value and overwrites with empty
            // text.
            model.srqk = requst["srqk"] == null ? model.srqk : Convert.ToString(requst["srqk"]);
            // Date fields pass through JString.GMTToLocal, so the client is expected to send a
            // GMT-style date string rather than a local one.
            model.ckjc_nt_sj = requst["ckjc_nt_sj"] == null ? model.ckjc_nt_sj : JString.GMTToLocal(requst["ckjc_nt_sj"]);
            model.ckjc_nt_yz = requst["ckjc_nt_yz"] == null ? model.ckjc_nt_yz : Convert.ToString(requst["ckjc_nt_yz"]);
            // Integer fields use IsNullOrEmpty instead of a null test, so an empty posted value
            // leaves the number unchanged instead of failing in Convert.ToInt32. Non-numeric text
            // still throws.
            model.ckjc_nt_yz2 = string.IsNullOrEmpty(requst["ckjc_nt_yz2"]) ? model.ckjc_nt_yz2 : Convert.ToInt32(requst["ckjc_nt_yz2"]);
            model.ckjc_nt_nt = requst["ckjc_nt_nt"] == null ? model.ckjc_nt_nt : requst["ckjc_nt_nt"];
            model.ckjc_nt_sdj = requst["ckjc_nt_sdj"] == null ? model.ckjc_nt_sdj : requst["ckjc_nt_sdj"];
            model.ckjc_nt_crl = requst["ckjc_nt_crl"] == null ? model.ckjc_nt_crl : requst["ckjc_nt_crl"];
            model.ckjc_ts = string.IsNullOrEmpty(requst["ckjc_ts"]) ? model.ckjc_ts : Convert.ToInt32(requst["ckjc_ts"]);
            model.lxr = requst["lxr"] == null ? model.lxr : Convert.ToString(requst["lxr"]);
            model.lxr_gx = requst["lxr_gx"] == null ? model.lxr_gx : Convert.ToString(requst["lxr_gx"]);
            model.lxr_lxdh = requst["lxr_lxdh"] == null ? model.lxr_lxdh : Convert.ToString(requst["lxr_lxdh"]);
            model.ar_xm = requst["ar_xm"] == null ? model.ar_xm : Convert.ToString(requst["ar_xm"]);
            // The spouse fields below are written only when the spouse name is neither empty nor
            // "/". A "/" name therefore freezes every other ar_ field at its stored value, even if
            // new values are posted.
            if (model.ar_xm != "/" && !string.IsNullOrEmpty(model.ar_xm))
            {
                model.ar_lxdh = requst["ar_lxdh"] == null ? model.ar_lxdh : Convert.ToString(requst["ar_lxdh"]);
                model.ar_csrq = requst["ar_csrq"] == null ? model.ar_csrq : JString.GMTToLocal(requst["ar_csrq"]);
                model.ar_sfzlx = requst["ar_sfzlx"] == null ? model.ar_sfzlx : Convert.ToString(requst["ar_sfzlx"]);
                model.ar_sfzh = requst["ar_sfzh"] == null ? model.ar_sfzh : Convert.ToString(requst["ar_sfzh"]);
                // When an ID number exists but no ID type does, the type defaults to the fixed
                // resident-ID label. An explicitly posted type is never replaced.
                if (string.IsNullOrEmpty(model.ar_sfzlx) && !string.IsNullOrEmpty(model.ar_sfzh))
                {
                    model.ar_sfzlx = "居民身份证";
                }
                // Age goes through Convert.ToInt16, so any value outside the Int16 range throws
                // and ends the whole request in the catch block.
                model.ar_nl = string.IsNullOrEmpty(requst["ar_nl"]) ? model.ar_nl : Convert.ToInt16(requst["ar_nl"]);
                model.ar_whcd = requst["ar_whcd"] == null ? model.ar_whcd : Convert.ToString(requst["ar_whcd"]);
                model.ar_gj = requst["ar_gj"] == null ? model.ar_gj : Convert.ToString(requst["ar_gj"]);
                model.ar_zy = requst["ar_zy"] == null ? model.ar_zy : Convert.ToString(requst["ar_zy"]);
                model.ar_gz = requst["ar_gz"] == null ? model.ar_gz : Convert.ToString(requst["ar_gz"]);
                model.ar_gzdw = requst["ar_gzdw"] == null ? model.ar_gzdw : Convert.ToString(requst["ar_gzdw"]);
                model.ar_mz = requst["ar_mz"] == null ? model.ar_mz : Convert.ToString(requst["ar_mz"]);
                // ar_status is a combined flag string. Containing "CQBZJ" anywhere sets ar_cqbzj
                // to true, and any other posted value sets it to false. An absent key leaves the
                // flag as it was.
                if (requst["ar_status"] != null)
                {
                    model.ar_cqbzj = requst["ar_status"].IndexOf("CQBZJ") > -1 ? true : false;
                }
                // The posted region path falls back to the stored one. With neither present,
                // GetDqid receives null, and the three region fields change only if a region
                // record is actually found.
                string arrdqid = requst["ar_hk_arrdqid"] == null ? model.ar_hk_arrdqid : Convert.ToString(requst["ar_hk_arrdqid"]);
                // The region path is reduced to a single dqid, and the region record is looked up
                // under the operator's yhid. All three stored region columns are then taken from
                // that record, so they always stay consistent with each other.
                string dqid = AdminRegionLogic.GetDqid(arrdqid);
                Data2.AdminRegion xzdq = AdminRegionLogic.GetModel(Czy.yhid, dqid);
                if (xzdq != null)
                {
                    model.ar_hk_arrdqid = xzdq.arrdqid;
                    model.ar_hk_dqid = xzdq.dqid;
                    model.ar_hk_dqfhmc = xzdq.dqfhmc;
                }
                model.ar_hk_mx = requst["ar_hk_mx"] == null ? model.ar_hk_mx : Convert.ToString(requst["ar_hk_mx"]);
                model.ar_xy = requst["ar_xy"] == null ? model.ar_xy : Convert.ToString(requst["ar_xy"]);
                model.ar_yj = requst["ar_yj"] == null ? model.ar_yj : Convert.ToString(requst["ar_yj"]);
                model.ar_stqk = requst["ar_stqk"] == null ? model.ar_stqk : Convert.ToString(requst["ar_stqk"]);
                model.ar_aboxx = requst["ar_aboxx"] == null ? model.ar_aboxx : Convert.ToString(requst["ar_aboxx"]);
                model.ar_rhxx = requst["ar_rhxx"] == null ? model.ar_rhxx : Convert.ToString(requst["ar_rhxx"]);
            }

            // Here both null and empty keep the stored byte. Convert.ToByte throws on values above
            // 255 or on non-numeric text.
            model.ycs_xsesw = requst["ycs_xsesw"] != null && !string.IsNullOrEmpty(requst["ycs_xsesw"]) ? Convert.ToByte(requst["ycs_xsesw"]) : model.ycs_xsesw;
            model.ycs_qt = requst["ycs_qt"] == null ? model.ycs_qt : Convert.ToString(requst["ycs_qt"]);
            model.ysfy_kssj = requst["ysfy_kssj"] == null ? model.ysfy_kssj : Convert.ToString(requst["ysfy_kssj"]);
            model.ysfy_gl = requst["ysfy_gl"] == null ? model.ysfy_gl : Convert.ToString(requst["ysfy_gl"]);
            model.bs_jdqyc = requst["bs_jdqyc"] == null ? model.bs_jdqyc : Convert.ToString(requst["bs_jdqyc"]);
            model.bs_yqbj = requst["bs_yqbj"] == null ? model.bs_yqbj : Convert.ToString(requst["bs_yqbj"]);
            model.bs_rshbz = requst["bs_rshbz"] == null ? model.bs_rshbz : Convert.ToString(requst["bs_rshbz"]);
            model.bs_rsbfz = requst["bs_rsbfz"] == null ? model.bs_rsbfz : Convert.ToString(requst["bs_rsbfz"]);
            model.bs_yqfy = requst["bs_yqfy"] == null ? model.bs_yqfy : Convert.ToString(requst["bs_yqfy"]);
            // For decimal measurements, absent keeps the stored value, an empty string resets it
            // to DefaultValue.DefaultValueForDecimal (which means "not recorded" in this file),
            // and anything else is parsed.
            model.tgjc_sc = requst["tgjc_sc"] == null ? model.tgjc_sc : requst["tgjc_sc"] == "" ? DefaultValue.DefaultValueForDecimal : Convert.ToDecimal(requst["tgjc_sc"]);
            model.tgjc_yqtz = requst["tgjc_yqtz"] == null ? model.tgjc_yqtz : requst["tgjc_yqtz"] == "" ? DefaultValue.DefaultValueForDecimal : Convert.ToDecimal(requst["tgjc_yqtz"]);
            // BMI is derived only when no BMI is posted. If a BMI is posted it is used as given,
            // even if it disagrees with the height and weight.
            if (string.IsNullOrEmpty(requst["tgjc_bmi"]))
            {
                // Both height and pre-pregnancy weight must hold real values. Otherwise the stored
                // BMI is left unchanged and is not cleared.
                if (model.tgjc_sc != DefaultValue.DefaultValueForDecimal && model.tgjc_yqtz != DefaultValue.DefaultValueForDecimal)
                {
                    // Height is in centimetres. For 160 cm, 160*160/10000 gives 2.56 square
                    // metres, and 55 kg / 2.56 gives 21.484375, which is stored as 21.48 after the
                    // "0.00" format round-trip.
                    decimal bmi1 = (model.tgjc_sc * model.tgjc_sc) / 10000;
                    decimal bmi2 = model.tgjc_yqtz / bmi1;
                    model.tgjc_bmi = Convert.ToDecimal(bmi2.ToString("0.00"));
                }
            }
            else
            {
                // This branch is reached only with a non-empty tgjc_bmi, so the null and empty
                // tests here always fall through to the parse.
                model.tgjc_bmi = requst["tgjc_bmi"] == null ? model.tgjc_bmi : requst["tgjc_bmi"] == "" ? DefaultValue.DefaultValueForDecimal : Convert.ToDecimal(requst["tgjc_bmi"]);
            }
            model.tgjc_mbtz = requst["tgjc_mbtz"] == null ? model.tgjc_mbtz : requst["tgjc_mbtz"] == "" ? DefaultValue.DefaultValueForDecimal : Convert.ToDecimal(requst["tgjc_mbtz"]);
            // One combined status string drives four booleans by substring match. Each marker that
            // is present sets its flag true and each missing one sets it false, but only when the
            // key is posted.
            if (requst["ycfjbzl_status"] != null)
            {
                model.mzjksc = requst["ycfjbzl_status"].IndexOf("MZJKSC") > -1 ? true : false;
                model.hivgzs = requst["ycfjbzl_status"].IndexOf("HIVXJ") > -1 ? true : false;
                model.cqscgzs = requst["ycfjbzl_status"].IndexOf("CSCZXJ") > -1 ? true : false;
                model.ckmzjkjy = requst["ycfjbzl_status"].IndexOf("CJMZJKJY") > -1 ? true : false;
            }
            // bbh and last_modified are stamped on every write, including when no posted key
            // changed any field.
            model.bbh = System.DateTime.Now;
            model.last_modified = System.DateTime.Now;
            // Unlike the other decimals, an empty ysww keeps the stored value instead of resetting
            // it to the default.
            model.ysww = string.IsNullOrEmpty(requst["ysww"]) ? model.ysww : Convert.ToDecimal(requst["ysww"]);
        }

        /// <summary>
        /// The JSON counterpart of the request writer. Keys are read from named sections such as
        /// husband, health, medical, more and pelvimetry, and the same "absent means keep" rule
        /// applies. Spouse keys drop the ar_ prefix here.
        /// </summary>
        public static void jbqkWriteModel(JObject ObjPerson, JObject ObjHusband, JObject ObjHealth, JObject ObjMedical, JObject ObjMore, JObject ObjPelvimetry, Data2.BasicConditionRecord model)
        {
            model.srqk = ObjPerson["srqk"] == null ? model.srqk : Convert.ToString(ObjPerson["srqk"]);
            model.lxr = ObjPerson["lxr"] == null ? model.lxr : Convert.ToString(ObjPerson["lxr"]);
            model.lxr_gx = ObjPerson["lxr_gx"] == null ? model.lxr_gx : Convert.ToString(ObjPerson["lxr_gx"]);
            model.lxr_lxdh = ObjPerson["lxr_lxdh"] == null ? model.lxr_lxdh : Convert.ToString(ObjPerson["lxr_lxdh"]);

            // A missing husband section leaves every ar_ field untouched. The name-is-"/" rule
            // then applies inside, just as in the request writer.
            if (ObjHusband != null)
            {
                model.ar_xm = ObjHusband["xm"] == null ? model.ar_xm : Convert.ToString(ObjHusband["xm"]);
                if (model.ar_xm != "/" && !string.IsNullOrEmpty(model.ar_xm))
                {
                    model.ar_lxdh = ObjHusband["lxdh"] == null ? model.ar_lxdh : Convert.ToString(ObjHusband["lxdh"]);
                    // JSON dates are read with Convert.ToDateTime directly, without GMT
                    // conversion, and an empty value keeps the stored date rather than clearing
                    // it.
                    model.ar_csrq = ObjHusband["csrq"] == null ? model.ar_csrq : string.IsNullOrEmpty((ObjHusband["csrq"]).ToString()) ? model.ar_csrq : Convert.ToDateTime(ObjHusband["csrq"]);
                    model.ar_sfzlx = ObjHusband["sfzlx"] == null ? model.ar_sfzlx : Convert.ToString(ObjHusband["sfzlx"]);
                    model.ar_sfzh = ObjHusband["sfzh"] == null ? model.ar_sfzh : Convert.ToString(ObjHusband["sfzh"]);
                    if (string.IsNullOrEmpty(model.ar_sfzlx) && !string.IsNullOrEmpty(model.ar_sfzh))
                    {
                        model.ar_sfzlx = "居民身份证";
                    }
                    model.ar_nl = ObjHusband["nl"] == null ? model.ar_nl : string.IsNullOrEmpty((ObjHusband["nl"]).ToString()) ? model.ar_nl : Convert.ToInt16(ObjHusband["nl"]);
                    model.ar_whcd = ObjHusband["whcd"] == null ? model.ar_whcd : Convert.ToString(ObjHusband["whcd"]);
                    model.ar_gj = ObjHusband["gj"] == null ? model.ar_gj : Convert.ToString(ObjHusband["gj"]);
                    model.ar_zy = ObjHusband["zy"] == null ? model.ar_zy : Convert.ToString(ObjHusband["zy"]);
                    model.ar_gz = ObjHusband["gz"] == null ? model.ar_gz : Convert.ToString(ObjHusband["gz"]);
                    model.ar_gzdw = ObjHusband["gzdw"] == null ? model.ar_gzdw : Convert.ToString(ObjHusband["gzdw"]);
                    model.ar_mz = ObjHusband["mz"] == null ? model.ar_mz : Convert.ToString(ObjHusband["mz"]);
                    // The status token is converted to text and searched for "CQBZJ", so both a
                    // string and a JSON array containing it set the flag.
                    if (ObjHusband["status"] != null)
                    {
                        model.ar_cqbzj = ObjHusband["status"].ToString().IndexOf("CQBZJ") > -1 ? true : false;
                    }
                    // The region lookup uses model.yhid, not the operator's, so it depends on yhid
                    // being set before this writer is called. Both jbqkSave overloads guarantee
                    // that for new records.
                    string hk_dqid = ObjHusband["hk_dqid"] == null ? model.ar_hk_arrdqid : Convert.ToString(ObjHusband["hk_dqid"]);
                    string dqid = AdminRegionLogic.GetDqid(hk_dqid);
                    Data2.AdminRegion xzdq = AdminRegionLogic.GetModel(model.yhid, dqid);
                    if (xzdq != null)
                    {
                        model.ar_hk_arrdqid = xzdq.arrdqid;
                        model.ar_hk_dqid = xzdq.dqid;
                        model.ar_hk_dqfhmc = xzdq.dqfhmc;
                    }
                    model.ar_hk_mx = ObjHusband["hk_mx"] == null ? model.ar_hk_mx : Convert.ToString(ObjHusband["hk_mx"]);
                    model.ar_xy = ObjHusband["xy"] == null ? model.ar_xy : Convert.ToString(ObjHusband["xy"]);
                    model.ar_yj = ObjHusband["yj"] == null ? model.ar_yj : Convert.ToString(ObjHusband["yj"]);
                    model.ar_stqk = ObjHusband["stqk"] == null ? model.ar_stqk : Convert.ToString(ObjHusband["stqk"]);
                    model.ar_aboxx = ObjHusband["aboxx"] == null ? model.ar_aboxx : Convert.ToString(ObjHusband["aboxx"]);
                    model.ar_rhxx = ObjHusband["rhxx"] == null ? model.ar_rhxx : Convert.ToString(ObjHusband["rhxx"]);
                }
            }
            if (ObjHealth != null)
            {
                model.ckjc_nt_sj = ObjHealth["ckjc_nt_sj"] == null ? model.ckjc_nt_sj : string.IsNullOrEmpty((ObjHealth["ckjc_nt_sj"]).ToString()) ? model.ckjc_nt_sj : Convert.ToDateTime(ObjHealth["ckjc_nt_sj"]);
                model.ckjc_nt_yz = ObjHealth["ckjc_nt_yz"] == null ? model.ckjc_nt_yz : Convert.ToString(ObjHealth["ckjc_nt_yz"]);
                // The integer week is always re-derived from the week text. A posted ckjc_nt_yz2
                // is never read in this overload.
                if (!string.IsNullOrEmpty(model.ckjc_nt_yz))
                {
                    // The week text is split on '+': for "12+3" the stored integer is 12. A value
                    // with no '+' parses whole, and non-numeric text before the '+' throws.
                    model.ckjc_nt_yz2 = Convert.ToInt32(model.ckjc_nt_yz.Split('+')[0]);
                }
                model.ckjc_nt_nt = ObjHealth["ckjc_nt_nt"] == null ? model.ckjc_nt_nt : (ObjHealth["ckjc_nt_nt"]).ToString();
                model.ckjc_nt_sdj = ObjHealth["ckjc_nt_sdj"] == null ? model.ckjc_nt_sdj : (ObjHealth["ckjc_nt_sdj"]).ToString();
                model.ckjc_nt_crl = ObjHealth["ckjc_nt_crl"] == null ? model.ckjc_nt_crl : (ObjHealth["ckjc_nt_crl"]).ToString();
                model.ckjc_ts = ObjHealth["ckjc_ts"] == null ? model.ckjc_ts : string.IsNullOrEmpty((ObjHealth["ckjc_ts"]).ToString()) ? model.ckjc_ts : Convert.ToInt32(ObjHealth["ckjc_ts"]);
                // An empty height or weight resets the field to the decimal default, which in turn
                // blocks the BMI recalculation just below.
                model.tgjc_sc = ObjHealth["tgjc_sc"] == null ? model.tgjc_sc : string.IsNullOrEmpty((ObjHealth["tgjc_sc"]).ToString()) ? DefaultValue.DefaultValueForDecimal : Convert.ToDecimal(ObjHealth["tgjc_sc"]);
                model.tgjc_yqtz = ObjHealth["tgjc_yqtz"] == null ? model.tgjc_yqtz : string.IsNullOrEmpty((ObjHealth["tgjc_yqtz"]).ToString()) ? DefaultValue.DefaultValueForDecimal : Convert.ToDecimal(ObjHealth["tgjc_yqtz"]);
                // Here BMI is recalculated whenever both values are real, with no posted-BMI
                // override, using the same centimetre formula and two-decimal rounding as the
                // request writer.
                if (model.tgjc_sc != DefaultValue.DefaultValueForDecimal && model.tgjc_yqtz != DefaultValue.DefaultValueForDecimal)
                {
                    decimal bmi1 = (model.tgjc_sc * model.tgjc_sc) / 10000;
                    decimal bmi2 = model.tgjc_yqtz / bmi1;
                    model.tgjc_bmi = Convert.ToDecimal(bmi2.ToString("0.00"));
                }
                model.tgjc_mbtz = ObjHealth["tgjc_mbtz"] == null ? model.tgjc_mbtz : string.IsNullOrEmpty((ObjHealth["tgjc_mbtz"]).ToString()) ? DefaultValue.DefaultValueForDecimal : Convert.ToDecimal(ObjHealth["tgjc_mbtz"]);
                // Like the request writer, an empty ysww keeps the stored value.
                model.ysww = ObjHealth["ysww"] == null ? model.ysww : string.IsNullOrEmpty((ObjHealth["ysww"]).ToString()) ? model.ysww : Convert.ToDecimal(ObjHealth["ysww"]);
            }
            if (ObjMedical != null)
            {
                model.ycs_xsesw = ObjMedical["ycs_xsesw"] != null && !string.IsNullOrEmpty((ObjMedical["ycs_xsesw"]).ToString()) ? Convert.ToByte(ObjMedical["ycs_xsesw"]) : model.ycs_xsesw;
                model.ycs_qt = ObjMedical["ycs_qt"] == null ? model.ycs_qt : Convert.ToString(ObjMedical["ycs_qt"]);
                model.ysfy_kssj = ObjMedical["ysfy_kssj"] == null ? model.ysfy_kssj : Convert.ToString(ObjMedical["ysfy_kssj"]);
                model.ysfy_gl = ObjMedical["ysfy_gl"] == null ? model.ysfy_gl : Convert.ToString(ObjMedical["ysfy_gl"]);
                model.bs_jdqyc = ObjMedical["bs_jdqyc"] == null ? model.bs_jdqyc : Convert.ToString(ObjMedical["bs_jdqyc"]);
                model.bs_yqbj = ObjMedical["bs_yqbj"] == null ? model.bs_yqbj : Convert.ToString(ObjMedical["bs_yqbj"]);
                model.bs_rshbz = ObjMedical["bs_rshbz"] == null ? model.bs_rshbz : Convert.ToString(ObjMedical["bs_rshbz"]);
                model.bs_rsbfz = ObjMedical["bs_rsbfz"] == null ? model.bs_rsbfz : Convert.ToString(ObjMedical["bs_rsbfz"]);
                model.bs_yqfy = ObjMedical["bs_yqfy"] == null ? model.bs_yqfy : Convert.ToString(ObjMedical["bs_yqfy"]);
            }
            // In contrast to the status string used by the request writer, each flag here is its
            // own key. An absent key sets the flag to false rather than keeping it, and a
            // non-boolean value makes Convert.ToBoolean throw.
            if (ObjMore != null)
            {
                model.mzjksc = ObjMore["MZJKSC"] != null && Convert.ToBoolean((ObjMore["MZJKSC"]).ToString());
                model.hivgzs = ObjMore["HIVXJ"] != null && Convert.ToBoolean((ObjMore["HIVXJ"]).ToString());
                model.cqscgzs = ObjMore["CSCZXJ"] != null && Convert.ToBoolean((ObjMore["CSCZXJ"]).ToString());
                model.ckmzjkjy = ObjMore["CJMZJKJY"] != null && Convert.ToBoolean((ObjMore["CJMZJKJY"]).ToString());
            }
            // For pelvimetry, empty values keep the stored ones. Unlike tgjc_ fields, a posted
            // empty string never resets them to the default.
            if (ObjPelvimetry != null)
            {
                model.gpcl_qjjj = ObjPelvimetry["gpcl_qjjj"] == null ? model.gpcl_qjjj : string.IsNullOrEmpty((ObjPelvimetry["gpcl_qjjj"]).ToString()) ? model.gpcl_qjjj : Convert.ToDecimal(ObjPelvimetry["gpcl_qjjj"]);
                model.gpcl_qiajijj = ObjPelvimetry["gpcl_qiajijj"] == null ? model.gpcl_qiajijj : string.IsNullOrEmpty((ObjPelvimetry["gpcl_qiajijj"]).ToString()) ? model.gpcl_qiajijj : Convert.ToDecimal(ObjPelvimetry["gpcl_qiajijj"]);
                model.gpcl_dcwj = ObjPelvimetry["gpcl_dcwj"] == null ? model.gpcl_dcwj : string.IsNullOrEmpty((ObjPelvimetry["gpcl_dcwj"]).ToString()) ? model.gpcl_dcwj : Convert.ToDecimal(ObjPelvimetry["gpcl_dcwj"]);
                model.gpcl_ckhj = ObjPelvimetry["gpcl_ckhj"] == null ? model.gpcl_ckhj : string.IsNullOrEmpty((ObjPelvimetry["gpcl_ckhj"]).ToString()) ? model.gpcl_ckhj : Convert.ToDecimal(ObjPelvimetry["gpcl_ckhj"]);
                model.gpcl_dcnj = ObjPelvimetry["gpcl_dcnj"] == null ? model.gpcl_dcnj : string.IsNullOrEmpty((ObjPelvimetry["gpcl_dcnj"]).ToString()) ? model.gpcl_dcnj : Convert.ToDecimal(ObjPelvimetry["gpcl_dcnj"]);
                model.gpcl_hszj = ObjPelvimetry["gpcl_hszj"] == null ? model.gpcl_hszj : string.IsNullOrEmpty((ObjPelvimetry["gpcl_hszj"]).ToString()) ? model.gpcl_hszj : Convert.ToDecimal(ObjPelvimetry["gpcl_hszj"]);
                model.gpcl_gpqx = ObjPelvimetry["gpcl_gpqx"] == null ? model.gpcl_gpqx : string.IsNullOrEmpty((ObjPelvimetry["gpcl_gpqx"]).ToString()) ? model.gpcl_gpqx : Convert.ToString(ObjPelvimetry["gpcl_gpqx"]);
                model.gpcl_gpjx = ObjPelvimetry["gpcl_gpjx"] == null ? model.gpcl_gpjx : string.IsNullOrEmpty((ObjPelvimetry["gpcl_gpjx"]).ToString()) ? model.gpcl_gpjx : Convert.ToString(ObjPelvimetry["gpcl_gpjx"]);
                model.gpcl_sj = ObjPelvimetry["gpcl_sj"] == null ? model.gpcl_sj : string.IsNullOrEmpty((ObjPelvimetry["gpcl_sj"]).ToString()) ? model.gpcl_sj : Convert.ToDateTime(ObjPelvimetry["gpcl_sj"]);
                model.gpcl_ysid = ObjPelvimetry["gpcl_ysid"] == null ? model.gpcl_ysid : Convert.ToString(ObjPelvimetry["gpcl_ysid"]);
                // The examiner's name is always refreshed from the staff table using gpcl_ysid,
                // even when that id did not change.
                Data2.StaffCode ys = StaffCodeLogic.GetModel(model.yhid, model.gpcl_ysid);
                if (ys != null)
                {
                    model.gpcl_ys = ys.xm;
                }
                else
                {
                    // If no staff record matches, including when gpcl_ysid is empty, the examiner
                    // name is set to the fixed text "admin".
                    model.gpcl_ys = ("admin");
                }
            }
            // Both timestamps are stamped even when every section was null.
            model.bbh = System.DateTime.Now;
            model.last_modified = System.DateTime.Now;
        }

        /// <summary>
        /// 骨盆测量提交
        /// </summary>
        /// <returns>执行状态</returns>
        public string gpclSaveCallback()
        {
            // Saves pelvimetry values from the request. The steps are: check edit permission, load
            // the case and its jbqk, queue log statements first so they capture the old values,
            // flag the case with gpcl, apply the posted measurements, then commit.
            try
            {
                ArrayList List = new ArrayList();
                ArrayList ListRz = new ArrayList();
                // On refusal, AppCheckOperator fills strCode and strMsg through ref, and that
                // result is returned unchanged.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_jbzl", "edit", ref strCode, ref strMsg))
                {
                    Data2.MaternityBasicRecord model = CaseFileRepository.GetModel(Czy.yhid, requst["ycfid"]);
                    if (model != null)
                    {
                        // The jbqk record is looked up by the case's own ycfid, not the raw
                        // request value, so both records always refer to the same case.
                        var jbqk = bSjycfjbqk.GetModel(Czy.yhid, model.ycfid);
                        if (jbqk != null)
                        {
                            // The logs are built from the models before they are modified, so they
                            // record the state before this submission.
                            ListRz.Add(bRzsjycfjbzl.WrieteRzSql(model, Czy, "edit", "骨盆测量数据提交"));
                            ListRz.Add(bRzsjycfjbqk.WrieteRzSql(jbqk, Czy, "edit", "骨盆测量数据提交"));
                            model.gpcl = true;
                            model.last_modified = System.DateTime.Now;
                            List.Add(CaseFileRepository.UpdateSql(model));
                            // Any pelvimetry key that is absent or empty keeps its stored value.
                            // Only non-empty values are parsed.
                            jbqk.gpcl_qjjj = requst["gpcl_qjjj"] != null && !string.IsNullOrEmpty(requst["gpcl_qjjj"]) ? Convert.ToDecimal(requst["gpcl_qjjj"]) : jbqk.gpcl_qjjj;
                            jbqk.gpcl_qiajijj = requst["gpcl_qiajijj"] != null && !string.IsNullOrEmpty(requst["gpcl_qiajijj"]) ? Convert.ToDecimal(requst["gpcl_qiajijj"]) : jbqk.gpcl_qiajijj;
                            jbqk.gpcl_dcwj = requst["gpcl_dcwj"] != null && !string.IsNullOrEmpty(requst["gpcl_dcwj"]) ? Convert.ToDecimal(requst["gpcl_dcwj"]) : jbqk.gpcl_dcwj;
                            jbqk.gpcl_ckhj = requst["gpcl_ckhj"] != null && !string.IsNullOrEmpty(requst["gpcl_ckhj"]) ? Convert.ToDecimal(requst["gpcl_ckhj"]) : jbqk.gpcl_ckhj;
                            jbqk.gpcl_dcnj = requst["gpcl_dcnj"] != null && !string.IsNullOrEmpty(requst["gpcl_dcnj"]) ? Convert.ToDecimal(requst["gpcl_dcnj"]) : jbqk.gpcl_dcnj;
                            jbqk.gpcl_hszj = requst["gpcl_hszj"] != null && !string.IsNullOrEmpty(requst["gpcl_hszj"]) ? Convert.ToDecimal(requst["gpcl_hszj"]) : jbqk.gpcl_hszj;
                            jbqk.gpcl_gpqx = requst["gpcl_gpqx"] != null && !string.IsNullOrEmpty(requst["gpcl_gpqx"]) ? Convert.ToString(requst["gpcl_gpqx"]) : jbqk.gpcl_gpqx;
                            jbqk.gpcl_gpjx = requst["gpcl_gpjx"] != null && !string.IsNullOrEmpty(requst["gpcl_gpjx"]) ? Convert.ToString(requst["gpcl_gpjx"]) : jbqk.gpcl_gpjx;
                            // The measurement time is converted with GMTToLocal like other request
                            // dates. A missing value keeps the previous time.
                            jbqk.gpcl_sj = requst["gpcl_sj"] != null && !string.IsNullOrEmpty(requst["gpcl_sj"]) ? JString.GMTToLocal(requst["gpcl_sj"]) : jbqk.gpcl_sj;
                            jbqk.gpcl_ysid = requst["gpcl_ysid"] != null && !string.IsNullOrEmpty(requst["gpcl_ysid"]) ? Convert.ToString(requst["gpcl_ysid"]) : jbqk.gpcl_ysid;
                            // The examiner name comes from the staff record. If none is found, the
                            // logged-in operator's name is used instead.
                            Data2.StaffCode ys = StaffCodeLogic.GetModel(Czy.yhid, jbqk.gpcl_ysid);
                            if (ys != null)
                            {
                                jbqk.gpcl_ys = ys.xm;
                            }
                            else
                            {
                                jbqk.gpcl_ys = Czy.xm;
                            }
                            jbqk.last_modified = System.DateTime.Now;
                            List.Add(bSjycfjbqk.UpdateSql(jbqk));
                            // The unit check runs after all update statements have been queued. A
                            // case owned by another dwid still has its statements built, but
                            // setting strMsg stops them from running.
                            if (model.dwid != Czy.dwid)
                            {
                                strMsg = "非本单位数据不能操作";
                            }
                            // An empty strMsg is the only commit condition. Any earlier message
                            // skips both transactions, leaving strCode at 400.
                            if (string.IsNullOrEmpty(strMsg))
                            {
                                // The updates commit first, and the log batch runs afterwards in
                                // its own transaction. A failure in the log batch lands in the
                                // catch and replaces the success message, but the updates are
                                // already committed.
                                DbHelper.ExecuteSqlTran(List);
                                strCode = StatusCode._200;
                                strMsg = "数据提交成功";
                                DbHelper.ExecuteSqlTran(ListRz);
                            }
                        }
                        else
                        {
                            // The case exists but has no jbqk record, so nothing is written.
                            strMsg = "基本情况数据异常";
                        }
                    }
                    else
                    {
                        strMsg = "没有找到围产保健信息";
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception becomes the message text, and strCode keeps whatever it held. If
                // the failure comes after a commit has succeeded, the status stays 200 but the
                // message is the error text.
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            // This method never appends to _json, so the data part of the reply is empty unless
            // the instance was used before.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        /// <summary>
        /// Stateless pelvimetry save for JSON callers. The user and the pelvimetry sections are
        /// re-parsed from the body, the case is found by daid or by an external key, and on success
        /// the method returns a small object instead of the callback string.
        /// </summary>
        public static JObject gpclSaveCallback(JObject ObjBody)
        {
            try
            {
                // Each section is turned into text and parsed again, so a section sent as a JSON
                // string and one sent as an object are both accepted.
                JObject ObjUser = ObjBody["User"] == null ? null : JObject.Parse(ObjBody["User"].ToString());
                JObject ObjPelvimetry = ObjBody["Pelvimetry"]== null ? null : JObject.Parse(ObjBody["Pelvimetry"].ToString());

                ArrayList List = new ArrayList();
                ArrayList ListRz = new ArrayList();

                string Yhid = ObjUser["yhid"] == null ? string.Empty : ObjUser["yhid"].ToString();
                string Dwid = ObjUser["dwid"] == null ? string.Empty : ObjUser["dwid"].ToString();
                string Dwmc = ObjUser["dwmc"] == null ? string.Empty : ObjUser["dwmc"].ToString();
                string Ryid = ObjUser["ryid"] == null ? string.Empty : ObjUser["ryid"].ToString();
                string Ryxm = ObjUser["ryxm"] == null ? string.Empty : ObjUser["ryxm"].ToString();

                // daid is the case id. When it is missing, the outkey/outdatakey pair is used
                // instead.
                string daid = ObjPelvimetry["daid"] ==null ? "": ObjPelvimetry["daid"].ToString();
                string outkey = ObjPelvimetry["outkey"] == null ? "" : ObjPelvimetry["outkey"].ToString();
                string outdatakey = ObjPelvimetry["outdatakey"] == null ? "" : ObjPelvimetry["outdatakey"].ToString();
                // The single & evaluates both tests, but the outcome equals && here. The
                // external-key lookup runs only when daid is empty and an outkey exists.
                if(string.IsNullOrEmpty(daid)&!string.IsNullOrEmpty(outkey))
                {
                    // Maps the external key pair to the internal case id within the sj_ycf_jbzl
                    // scope of this yhid.
                    daid = bSjlinkoutkey.GetDataKey(Yhid, "sj_ycf_jbzl", outkey, outdatakey);
                }
                
                
                // The case and its jbqk record are fetched with the same id. The checks below stop
                // on the first failure in the order: missing case, closed case, missing jbqk.
                var model = CaseFileRepository.GetModel(Yhid, daid);
                var jbqk = bSjycfjbqk.GetModel(Yhid, daid);
                if (model==null)
                {
                    throw new Exception("未找到有效的个案信息");
                }
                // A closed case (ja) is rejected before anything is queued.
                if (model.ja)
                {
                    throw new Exception("已结案数据不能操作");
                }
                if(jbqk==null)
                {
                    throw new Exception("无效的个案拓展数据");
                }
                // Unlike the instance version, no log statements are collected here and no
                // unit-ownership check is made.
                model.gpcl = true;
                model.last_modified = System.DateTime.Now;
                List.Add(CaseFileRepository.UpdateSql(model));

                // Empty values keep the stored ones, matching the static jbqkWriteModel rule for
                // pelvimetry.
                jbqk.gpcl_qjjj = ObjPelvimetry["gpcl_qjjj"] == null ? jbqk.gpcl_qjjj : string.IsNullOrEmpty((ObjPelvimetry["gpcl_qjjj"]).ToString()) ? jbqk.gpcl_qjjj : Convert.ToDecimal(ObjPelvimetry["gpcl_qjjj"]);
                jbqk.gpcl_qiajijj = ObjPelvimetry["gpcl_qiajijj"] == null ? jbqk.gpcl_qiajijj : string.IsNullOrEmpty((ObjPelvimetry["gpcl_qiajijj"]).ToString()) ? jbqk.gpcl_qiajijj : Convert.ToDecimal(ObjPelvimetry["gpcl_qiajijj"]);
                jbqk.gpcl_dcwj = ObjPelvimetry["gpcl_dcwj"] == null ? jbqk.gpcl_dcwj : string.IsNullOrEmpty((ObjPelvimetry["gpcl_dcwj"]).ToString()) ? jbqk.gpcl_dcwj : Convert.ToDecimal(ObjPelvimetry["gpcl_dcwj"]);
                jbqk.gpcl_ckhj = ObjPelvimetry["gpcl_ckhj"] == null ? jbqk.gpcl_ckhj : string.IsNullOrEmpty((ObjPelvimetry["gpcl_ckhj"]).ToString()) ? jbqk.gpcl_ckhj : Convert.ToDecimal(ObjPelvimetry["gpcl_ckhj"]);
                jbqk.gpcl_dcnj = ObjPelvimetry["gpcl_dcnj"] == null ? jbqk.gpcl_dcnj : string.IsNullOrEmpty((ObjPelvimetry["gpcl_dcnj"]).ToString()) ? jbqk.gpcl_dcnj : Convert.ToDecimal(ObjPelvimetry["gpcl_dcnj"]);
                jbqk.gpcl_hszj = ObjPelvimetry["gpcl_hszj"] == null ? jbqk.gpcl_hszj : string.IsNullOrEmpty((ObjPelvimetry["gpcl_hszj"]).ToString()) ? jbqk.gpcl_hszj : Convert.ToDecimal(ObjPelvimetry["gpcl_hszj"]);
                jbqk.gpcl_gpqx = ObjPelvimetry["gpcl_gpqx"] == null ? jbqk.gpcl_gpqx : string.IsNullOrEmpty((ObjPelvimetry["gpcl_gpqx"]).ToString()) ? jbqk.gpcl_gpqx : Convert.ToString(ObjPelvimetry["gpcl_gpqx"]);
                jbqk.gpcl_gpjx = ObjPelvimetry["gpcl_gpjx"] == null ? jbqk.gpcl_gpjx : string.IsNullOrEmpty((ObjPelvimetry["gpcl_gpjx"]).ToString()) ? jbqk.gpcl_gpjx : Convert.ToString(ObjPelvimetry["gpcl_gpjx"]);
                jbqk.gpcl_sj = ObjPelvimetry["gpcl_sj"] == null ? jbqk.gpcl_sj : string.IsNullOrEmpty((ObjPelvimetry["gpcl_sj"]).ToString()) ? jbqk.gpcl_sj : Convert.ToDateTime(ObjPelvimetry["gpcl_sj"]);
                jbqk.gpcl_ysid = ObjPelvimetry["gpcl_ysid"] == null ? jbqk.gpcl_ysid : string.IsNullOrEmpty((ObjPelvimetry["gpcl_ysid"]).ToString()) ? jbqk.gpcl_ysid : Convert.ToString(ObjPelvimetry["gpcl_ysid"]);
                // The staff lookup uses jbqk.yhid. When no match is found, the caller's ryxm from
                // the user section is used as the examiner name.
                Data2.StaffCode clyy = StaffCodeLogic.GetModel(jbqk.yhid, jbqk.gpcl_ysid);
                if (clyy != null)
                {
                    jbqk.gpcl_ys = clyy.xm;
                }
                else
                {
                    jbqk.gpcl_ys = Ryxm;
                }
                jbqk.last_modified = System.DateTime.Now;
                List.Add(bSjycfjbqk.UpdateSql(jbqk));
                // Both updates commit together or not at all.
                DbHelper.ExecuteSqlTran(List);//事务执行所有语句
                // The reply carries the resolved daid, which is useful when the caller sent only
                // an external key, and the case's personal id.
                JObject ObjEcho = new JObject();
                ObjEcho.Add("msg", "骨盆测量数据写入完成");
                ObjEcho.Add("daid", model.ycfid);
                ObjEcho.Add("personid", model.grid);
                return ObjEcho;

            }
            catch (Exception ex)
            {
                // Failures are thrown again carrying only the stack trace as the message, so the
                // caller receives a new exception rather than the original one.
                throw new Exception(ex.StackTrace);
            }

        }
        /// <summary>
        /// 骨盆测量初始化
        /// </summary>
        /// <returns></returns>
        public string gpclInit()
        {
            // Builds the data for the pelvimetry form. Stored "not recorded" defaults are turned
            // into empty strings or preset defaults for display.
            try
            {
                // A missing jbqk record is replaced by a blank one, so the form still opens,
                // filled with defaults. No permission check is made here.
                var jbqk = bSjycfjbqk.GetModel(Czy.yhid, requst["ycfid"]);
                if (jbqk == null)
                {
                    jbqk = new Data2.BasicConditionRecord();
                }
                JObject _model = new JObject();
                // The decimal default means the value was never measured, and it is sent as an
                // empty string instead of the default number.
                _model.Add("gpcl_qjjj", jbqk.gpcl_qjjj == DefaultValue.DefaultValueForDecimal ? "" : jbqk.gpcl_qjjj.ToString());
                _model.Add("gpcl_qiajijj", jbqk.gpcl_qiajijj == DefaultValue.DefaultValueForDecimal ? "" : jbqk.gpcl_qiajijj.ToString());
                _model.Add("gpcl_dcwj", jbqk.gpcl_dcwj == DefaultValue.DefaultValueForDecimal ? "" : jbqk.gpcl_dcwj.ToString());
                _model.Add("gpcl_ckhj", jbqk.gpcl_ckhj == DefaultValue.DefaultValueForDecimal ? "" : jbqk.gpcl_ckhj.ToString());
                _model.Add("gpcl_dcnj", jbqk.gpcl_dcnj == DefaultValue.DefaultValueForDecimal ? "" : jbqk.gpcl_dcnj.ToString());
                _model.Add("gpcl_hszj", jbqk.gpcl_hszj == DefaultValue.DefaultValueForDecimal ? "" : jbqk.gpcl_hszj.ToString());
                // An empty pelvis shape falls back to the fixed "normal" label, and the finding
                // below falls back to "none". These are display defaults only; nothing is saved.
                _model.Add("gpcl_gpqx", string.IsNullOrEmpty(jbqk.gpcl_gpqx) ? "正常" : jbqk.gpcl_gpqx.ToString());
                _model.Add("gpcl_gpjx", string.IsNullOrEmpty(jbqk.gpcl_gpjx) ? "无" : jbqk.gpcl_gpjx.ToString());
                // A stored null-date default is shown as the current time, so a new entry starts
                // with the time the form was opened.
                _model.Add("gpcl_sj", jbqk.gpcl_sj == DefaultValue.DefaultValueForNullDate ? System.DateTime.Now : jbqk.gpcl_sj);
                // When no examiner is stored, the current operator's ryid is proposed.
                _model.Add("gpcl_ysid", string.IsNullOrEmpty(jbqk.gpcl_ysid) ? Czy.ryid : jbqk.gpcl_ysid.ToString());
                _model.Add("ycfid", requst["ycfid"]);

                strCode = StatusCode._200;
                strMsg = "数据获取成功";
                _json.Append(JsonHelper.SerializeObject(_model));
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            // Returns the form object under the data key with status 200, or status 400 with the
            // error text.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 门诊助手数据读取
        /// </summary>
        /// <returns></returns>
        public string mzzxDataLoad()
        {
            // Dashboard feed. One stored procedure call is keyed by type, unit, date range and
            // operator, and its result sets are shaped into a different JSON layout for each type.
            try
            {
                string type = requst["type"];
                string czydwid = Czy.dwid;
                string rq1 = string.Empty;
                string rq2 = string.Empty;
                if (!string.IsNullOrEmpty(requst["rq1"]))
                {
                    rq1 = requst["rq1"];
                }
                if (!string.IsNullOrEmpty(requst["rq2"]))
                {
                    // The end date is moved forward by one day and reformatted as yyyy-MM-dd
                    // before being passed to the procedure. The start date is passed exactly as
                    // posted.
                    DateTime _rq2 = Convert.ToDateTime(requst["rq2"]);
                    _rq2 = _rq2.AddDays(1);
                    rq2 = _rq2.ToString("yyyy-MM-dd");
                }

                // All five arguments are passed as quoted literals after SqlText escaping. A
                // missing date therefore arrives as an empty string, not as a SQL NULL.
                DataSet ds = DbHelper.Query("exec " + DbHelper.FreeServiceDatabase + ".dbo.proc_ycf_mzzx '" + SqlText(type) + "','" + SqlText(czydwid) + "','" + SqlText(rq1) + "','" + SqlText(rq2) + "','" + SqlText(Czy.ryid) + "'");
                ds.Dispose();
                var Sb = new StringBuilder();
                // An unknown or missing type falls to the default branch, which returns the first
                // result set as a grid.
                switch (type)
                {
                    case "datatatol":
                        // Only the first row of the first table is read. With no rows, every
                        // counter is sent as "0", so the client always receives all eight keys.
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            Sb.Append(JString.ModelToJson("yy_zs", ds.Tables[0].Rows[0]["yy_zs"].ToString(), ""));
                            Sb.Append(JString.ModelToJson("yy_zs_gw", ds.Tables[0].Rows[0]["yy_zs_gw"].ToString(), ""));
                            Sb.Append(JString.ModelToJson("yy_gwsf", ds.Tables[0].Rows[0]["yy_gwsf"].ToString(), ""));
                            Sb.Append(JString.ModelToJson("yy_cqjc", ds.Tables[0].Rows[0]["yy_cqjc"].ToString(), ""));
                            Sb.Append(JString.ModelToJson("fm_zs", ds.Tables[0].Rows[0]["fm_zs"].ToString(), ""));
                            Sb.Append(JString.ModelToJson("fm_zs_gw", ds.Tables[0].Rows[0]["fm_zs_gw"].ToString(), ""));
                            Sb.Append(JString.ModelToJson("jc42_zs", ds.Tables[0].Rows[0]["jc42_zs"].ToString(), ""));
                            Sb.Append(JString.ModelToJson("jc42_gw", ds.Tables[0].Rows[0]["jc42_gw"].ToString(), ""));
                        }
                        else
                        {
                            Sb.Append(JString.ModelToJson("yy_zs", "0", ""));
                            Sb.Append(JString.ModelToJson("yy_zs_gw", "0", ""));
                            Sb.Append(JString.ModelToJson("yy_gwsf", "0", ""));
                            Sb.Append(JString.ModelToJson("yy_cqjc", "0", ""));
                            Sb.Append(JString.ModelToJson("fm_zs", "0", ""));
                            Sb.Append(JString.ModelToJson("fm_zs_gw", "0", ""));
                            Sb.Append(JString.ModelToJson("jc42_zs", "0", ""));
                            Sb.Append(JString.ModelToJson("jc42_gw", "0", ""));
                        }
                        // ModelToJson output is joined, its trailing comma trimmed, and the result
                        // wrapped as one object. The trailing comma added here is removed by the
                        // final TrimEnd.
                        _json.Append("{" + Sb.ToString().TrimEnd(',') + "},");
                        break;
                    case "linechart":
                        // Running totals across all month rows feed the three pie charts below.
                        int n1 = 0, n2 = 0, n3 = 0, n4 = 0;
                        StringBuilder Pie1 = new StringBuilder();
                        StringBuilder Pie2 = new StringBuilder();
                        StringBuilder Pie3 = new StringBuilder();
                        foreach (DataRow ro in ds.Tables[0].Rows)
                        {
                            // Each month row becomes seven line points, one per series. Only the
                            // first series carries a stroke colour. The month label is the yf
                            // value followed by the month character.
                            Sb.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2},\"stroke\":\"{3}\"}},", ro["yf"]?.ToString() + "月", "建档人数", ro["jds"], "#ff223c");
                            Sb.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", ro["yf"]?.ToString() + "月", "产检人数", ro["cjs"]);
                            Sb.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", ro["yf"]?.ToString() + "月", "产检人次", ro["cjcs"]);
                            Sb.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", ro["yf"]?.ToString() + "月", "三病筛查数", ro["sbscs"]);
                            Sb.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", ro["yf"]?.ToString() + "月", "早孕建档数", ro["zyjds"]);
                            Sb.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", ro["yf"]?.ToString() + "月", "高危建档数", ro["gwjds"]);
                            Sb.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", ro["yf"]?.ToString() + "月", "孕妇流失数", ro["ycflss"]);
                            // Convert.ToInt32 throws on a DBNull column, so every month row must
                            // carry numbers in these four columns.
                            n1 = n1 + Convert.ToInt32(ro["jds"]);
                            n2 = n2 + Convert.ToInt32(ro["zyjds"]);
                            n3 = n3 + Convert.ToInt32(ro["sbscs"]);
                            n4 = n4 + Convert.ToInt32(ro["ycflss"]);
                        }
                        // The late and early registration slices split the total. With jds totals
                        // of 30 and zyjds totals of 12, the slices are 18 and 12.
                        Pie1.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", ">=13周建档", n1 - n2);
                        Pie1.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "<13周建档", n2);
                        // The unscreened slice is total minus screened. For 30 registered and 25
                        // screened, the slices are 5 and 25.
                        Pie2.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "三病未筛查", (n1 - n3));
                        Pie2.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "三病已筛查", n3);
                        // The lost count is taken as is, and the in-care count is total minus
                        // lost.
                        Pie3.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "孕妇流失", n4);
                        Pie3.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "孕妇在管", (n1 - n4));
                        // The four arrays are placed in one object. Each array's trailing comma is
                        // trimmed, so empty months produce "[]".
                        _json.AppendFormat("{{\"linedata\":{0},\"pieone\":{1},\"pietwo\":{2},\"piethree\":{3}}},",
                            "[" + Sb.ToString().TrimEnd(',') + "]",
                            "[" + Pie1.ToString().TrimEnd(',') + "]",
                            "[" + Pie2.ToString().TrimEnd(',') + "]",
                            "[" + Pie3.ToString().TrimEnd(',') + "]"
                            );
                        break;
                    // This type expects two result sets: the first becomes tipsdata and the second
                    // msgdata. An empty table is sent as "[]".
                    case "tzxxdata":
                        var Sb1 = new StringBuilder();
                        var Sb2 = new StringBuilder();
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            Sb1.Append(JsonHelper.SerializeObject(ds.Tables[0]));
                        }
                        else
                        {
                            Sb1.Append("[]");
                        }
                        if (ds.Tables[1].Rows.Count > 0)
                        {
                            Sb2.Append(JsonHelper.SerializeObject(ds.Tables[1]));
                        }
                        else
                        {
                            Sb2.Append("[]");
                        }
                        _json.AppendFormat("{{\"tipsdata\":{0},\"msgdata\":{1}}},", Sb1.ToString().TrimEnd(','), Sb2.ToString().TrimEnd(','));
                        break;
                    default:
                        // Any other type returns the first table through DataTableToDataGrid
                        // unchanged.
                        _json.Append(JString.DataTableToDataGrid(ds.Tables[0]));
                        break;
                }
                // Success is reported even when the procedure returned no rows.
                strCode = StatusCode._200;
                strMsg = "数据获取成功";
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// mzbl语音播报
        /// </summary>
        /// <returns></returns>
        public string mzblPlay()
        {
            // Builds the text read aloud for one case. The wording depends on whether the case is
            // closed, in the postpartum stage, or still pregnant. The risk colour and risk factors
            // are taken from the request as given.
            try
            {
                string daid = requst["ycfid"];
                string gwys = requst["gwys"];
                string gwtopcolor = requst["gwtopcolor"];
                var model = CaseFileRepository.GetModel(Czy.yhid, daid);
                JObject _model = new JObject();
                StringBuilder Sb = new StringBuilder();
                // An unknown case id still returns status 200 with an empty message.
                if (model != null)
                {
                    string jdyz = string.Empty;
                    int j = 0;
                    string str = string.Empty;
                    // The first out value gives the age text computed from the birth date. The
                    // integer and extra string outputs are not used here.
                    JString.GetYzNlYl("nl", model.csrq, System.DateTime.Now, out jdyz, out j, out str);
                    Sb.Append(" 姓名 " + model.xm);
                    Sb.Append("," + jdyz + "岁 ");
                    // A closed case stops after the name and age.
                    if (!model.ja)
                    {
                        // The postpartum branch reports the delivery record found through the
                        // active admission, then the number of days since the delivery date.
                        if (model.ckdj)
                        {
                            // Only the first active admission row (zt 0) of this case is used. A
                            // missing admission, admission record or delivery record each just
                            // leaves out the delivery phrase.
                            var info = DbHelper.Query("select * from " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_ck_ryd where daid='" + SqlText(model.ycfid) + "' and zt=0 and yhid='" + SqlText(model.yhid) + "'");
                            if (info.Tables[0].Rows.Count > 0)
                            {
                                var ryd = AdmissionRecordLogic.GetModel(Czy.yhid, info.Tables[0].Rows[0]["ckid"].ToString());
                                if (ryd != null)
                                {
                                    var fmdj = bSjycfckfmdj.GetModel(Czy.yhid, ryd.ckid);
                                    if (fmdj != null)
                                    {
                                        Sb.Append("," + fmdj.ts + " " + fmdj.fmfs);
                                    }
                                }
                            }
                            JString.GetYzNlYl("day", model.ckdj_fmrq, System.DateTime.Now, out jdyz, out j, out str);
                            Sb.Append(",当前产后 " + jdyz + "天 ");
                        }
                        else
                        {
                            // The pregnancy week text is computed from the last menstrual date
                            // (mcyj) up to now.
                            JString.GetYzNlYl("yz", model.mcyj, System.DateTime.Now, out jdyz, out j, out str);

                            Sb.Append(",当前孕 " + jdyz + "周 ");
                            var jbqk = bSjycfjbqk.GetModel(Czy.yhid, model.ycfid);
                            if (jbqk != null)
                            {
                                // DefulteValue converts the stored weights for speech, which
                                // covers the "not recorded" value.
                                Sb.Append(",孕前体重 " + JString.DefulteValue(jbqk.tgjc_yqtz) + "千克 ");
                                Sb.Append(",目标体重 " + JString.DefulteValue(jbqk.tgjc_mbtz) + "千克 ");
                                // Only the newest body-measurement row that has a weight is used,
                                // because the filter sorts by clrq descending.
                                var tgcl = bSjycftgcl.GetModelFilter(Czy.yhid, " and zt=0 and ycfid='" + SqlText(model.ycfid) + "' and tgjc_tz is not null order by clrq desc");
                                if (tgcl.Count > 0)
                                {
                                    // When the stored gain is empty, it is derived as current
                                    // weight minus pre-pregnancy weight: 62.5 kg and 55 kg give
                                    // 7.5.
                                    string tgjc_tzzz = JString.DefulteValue(tgcl[0].tgjc_tzzz);
                                    if (string.IsNullOrEmpty(tgjc_tzzz))
                                    {
                                        tgjc_tzzz = Convert.ToString(tgcl[0].tgjc_tz - jbqk.tgjc_yqtz);
                                    }
                                    Sb.Append(",当前体重 " + JString.DefulteValue(tgcl[0].tgjc_tz) + "千克 ");
                                    Sb.Append(",体重增长 " + tgjc_tzzz + "千克 ");
                                }

                                // An empty NT week text marks NT screening as not done. This is
                                // tested only when a jbqk record exists.
                                if (string.IsNullOrEmpty(jbqk.ckjc_nt_yz))
                                {
                                    Sb.Append(",NT未查 ");
                                }
                            }
                            // For each of the three infections, a confirmed positive flag
                            // overrides the stored result text.
                            if (model.sbsc)
                            {

                                if (model.sbsc_hiv_yxqz)
                                {
                                    Sb.Append(",HIV 阳性确诊 ");
                                }
                                else
                                {
                                    Sb.Append(",HIV " + model.sbsc_hiv_jg + " ");
                                }
                                if (model.sbsc_tp_yxqz)
                                {
                                    Sb.Append(",TP 阳性确诊 ");
                                }
                                else
                                {
                                    Sb.Append(",TP " + model.sbsc_tp_jg + " ");
                                }
                                if (model.sbsc_yg_yxqz)
                                {
                                    Sb.Append(",HBV 阳性确诊 ");
                                }
                                else
                                {
                                    Sb.Append(",HBV " + model.sbsc_hbsag + " ");
                                }
                            }
                            else
                            {
                                Sb.Append("三病未筛查 ");
                            }
                            // Every prenatal screening row is spoken in ascending date order, each
                            // ending with a comma.
                            var cscz = bSjycfcscz.GetModelFilter(Czy.yhid, " and ycfid='" + SqlText(model.ycfid) + "' order by scrq asc");
                            if (cscz.Count > 0)
                            {
                                foreach (var each in cscz)
                                {
                                    Sb.Append(" " + each.scsd + each.zdlb + " " + each.scjg + ",");
                                }
                            }
                            else
                            {
                                Sb.Append(" 未进行产前筛查 ");
                            }

                            // Only the four known colour names add a risk-level phrase. Any other
                            // value, or none, adds nothing.
                            if (gwtopcolor == "yellow")
                            {
                                Sb.AppendLine(" 高危黄色风险");
                            }
                            else if (gwtopcolor == "orange")
                            {
                                Sb.AppendLine(" 高危橙色风险");
                            }
                            else if (gwtopcolor == "red")
                            {
                                Sb.AppendLine(" 高危红色风险");
                            }
                            else if (gwtopcolor == "purple")
                            {
                                Sb.AppendLine(" 高危紫色风险");
                            }
                            if (!string.IsNullOrEmpty(gwys))
                            {
                                Sb.Append(",高危因素 " + gwys + " ");
                            }
                            // The newest visit supplies the date, complaint and diagnosis phrases.
                            // AppendLine adds line breaks into the spoken text at these points.
                            var jzjl = bSjfybjjzjl.GetModelFilter(Czy.yhid, " and daid='" + SqlText(model.ycfid) + "' order by jzrq desc ");
                            if (jzjl.Count > 0)
                            {
                                Sb.AppendLine(",末次就诊 " + jzjl[0].jzrq.ToString("yyyy年MM月dd日") + " ");
                                Sb.AppendLine(",病人主诉 " + jzjl[0].zssm + " ");
                                Sb.AppendLine(",诊断结果 " + jzjl[0].zdjl + " ");
                            }
                        }
                    }
                }
                // The whole text goes out as a single msg field.
                _model.Add("msg", Sb.ToString());
                strCode = StatusCode._200;
                strMsg = "数据获取成功";
                _json.Append(JsonHelper.SerializeObject(_model));
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 胎儿NT初始化
        /// </summary>
        /// <returns></returns>
        public string ntInit()
        {
            // Prepares the NT screening form: case identity, the latest NT visit id, the stored NT
            // values, and a report object. The report comes from an imaging order, an external
            // report, or a preset blank.
            try
            {
                JObject _model = new JObject();
                // Without a case record, only the not-found message is returned, with status 400.
                var ycfjbzl = CaseFileRepository.GetModel(Czy.yhid, requst["ycfid"]);
                if (ycfjbzl != null)
                {
                    // The person record is loaded here only to pass into the imaging report
                    // builder below.
                    var grxx = PersonRecordRepository.GetModel(Czy.yhid,ycfjbzl.grid);

                    _model.Add("ycfid", ycfjbzl.ycfid);
                    _model.Add("xm", ycfjbzl.xm);
                    _model.Add("nl", ycfjbzl.nl);
                    _model.Add("ycfbh", ycfjbzl.ycfbh);
                    _model.Add("lxdh", ycfjbzl.lxdh);
                    //读取就诊记录
                    var jzjl = bSjfybjjzjl.GetModelFilter(Czy.yhid, " and dyb='sj_ycf_jbzl_nt' and dybid='" + SqlText(ycfjbzl.ycfid) + "' order by jzrq desc");
                    if (jzjl.Count > 0)
                    {
                        _model.Add("jzid", jzjl[0].jzid);
                    }
                    var jbqk = bSjycfjbqk.GetModel(Czy.yhid, ycfjbzl.ycfid);
                    var yzbgd = new JObject();
                    if (jbqk != null)
                    {
                        // A stored null-date default is shown as the current time.
                        _model.Add("ckjc_nt_sj", jbqk.ckjc_nt_sj == DefaultValue.DefaultValueForNullDate ? System.DateTime.Now : jbqk.ckjc_nt_sj);
                        _model.Add("ckjc_nt_yz", jbqk.ckjc_nt_yz);
                        _model.Add("ckjc_nt_yz2", jbqk.ckjc_nt_yz2);
                        // The stored count code becomes a label: 2, 3 and 4 have their own labels,
                        // and every other value, including the unset default, shows as a single
                        // fetus.
                        _model.Add("ckjc_ts", jbqk.ckjc_ts == 2 ? "双胎" : jbqk.ckjc_ts == 3 ? "三胎儿" : jbqk.ckjc_ts == 4 ? "三胎及以上" : "单胎");
                        _model.Add("ckjc_nt_nt", jbqk.ckjc_nt_nt);
                        _model.Add("ckjc_nt_sdj", jbqk.ckjc_nt_sdj);
                        // Next, the report link is resolved. When ckjc_nt_dyb names the imaging
                        // table, the report is rebuilt from that order and its visit.
                        _model.Add("ckjc_nt_crl", jbqk.ckjc_nt_crl);
                        //读取影像报告单
                        if (jbqk.ckjc_nt_dyb == "sj_fybj_yzjl_yxjc")
                        {
                            var yzjl = bSjfybjyzjlyxjc.GetModel(Czy.yhid, jbqk.ckjc_nt_dybid);
                            if (yzjl != null)
                            {
                                var jzjl1 = bSjfybjjzjl.GetModel(Czy.yhid, yzjl.jzid);
                                if (jzjl1 != null)
                                {
                                    // A missing imaging order or visit leaves yzbgd empty and no
                                    // dyb key set.
                                    yzbgd = OrderRecordController.yzBgdObj(Czy, grxx, jzjl1, "yzid", yzjl.yzid, jzjl1.jzkh);
                                    _model.Add("dyb", jbqk.ckjc_nt_dyb);
                                }
                            }
                        }
                        else
                        {
                            // Any other link type is handled as an external report. The dyb value
                            // is set before the lookup, so it is present even when the preset
                            // blank is used.
                            _model.Add("dyb", "sj_fybj_jzjl_wybg");
                            var jzjlwybg = bSjfybjjzjlwybg.GetModel(Czy.yhid, jbqk.ckjc_nt_dybid);
                            if (jzjlwybg != null)
                            {
                                // A found external report is serialized and parsed back, so every
                                // property of that record appears in bgd.
                                yzbgd = JObject.Parse(JsonHelper.SerializeObject(jzjlwybg));
                            }
                            else
                            {
                                // When no report is linked, a preset blank imaging report is
                                // returned, credited to the current operator and unit and dated
                                // now.
                                yzbgd.Add("bgmc", "NT检查");
                                yzbgd.Add("bglx", "影像");
                                yzbgd.Add("bgjg", "未见异常");
                                yzbgd.Add("zdjl", "妊娠子宫超声检查");
                                yzbgd.Add("scysid", Czy.ryid);
                                yzbgd.Add("scyyid", Czy.dwid);
                                yzbgd.Add("scrq", System.DateTime.Now);
                            }
                        }
                    }
                    else
                    {
                        // Without a jbqk record, the same preset blank is used and no NT values
                        // are sent.
                        _model.Add("dyb", "sj_fybj_jzjl_wybg");
                        yzbgd.Add("bgmc", "NT检查");
                        yzbgd.Add("bglx", "影像");
                        yzbgd.Add("bgjg", "未见异常");
                        yzbgd.Add("zdjl", "妊娠子宫超声检查");
                        yzbgd.Add("scysid", Czy.ryid);
                        yzbgd.Add("scyyid", Czy.dwid);
                        yzbgd.Add("scrq", System.DateTime.Now);
                    }
                    // The report object is always present under bgd, empty only if the imaging
                    // lookup failed.
                    _model.Add("bgd", yzbgd);
                    _json.Append(JsonHelper.SerializeObject(_model));
                    strCode = StatusCode._200;
                    strMsg = "数据提交成功";
                }
                else
                {
                    strMsg = "没有找到对应的围产保健信息";
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 胎儿NT回调
        /// </summary>
        /// <returns></returns>
        public string ntSaveCallBack()
        {
            try
            {
                // Saves NT results. It reuses or creates the NT visit and the fixed NT order,
                // stores an external report when an image is posted, rewrites the fetus rows from
                // the NT values, and updates jbqk. It may also move the case's last menstrual
                // date. The main list commits in one transaction, and the log list runs afterwards
                // in a background task.
                ArrayList List = new ArrayList();
                ArrayList ListRz = new ArrayList();
                // The case is loaded before the permission check, but it is only used once the
                // check passes.
                var model = CaseFileRepository.GetModel(Czy.yhid, requst["ycfid"]);
                // This save requires the permit right, not edit.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_jbzl", "permit", ref strCode, ref strMsg))
                {
                    if (model != null)
                    {
                        var jbqk = bSjycfjbqk.GetModel(Czy.yhid, model.ycfid);
                        // The checks stop at the first failure: closed case, not managed by this
                        // unit (none of dwid, gsdwid or jdyyid match), or missing jbqk.
                        if (model.ja)
                        {
                            strMsg = "已结案不能操作";
                        }
                        else if (model.dwid != Czy.dwid && model.gsdwid != Czy.dwid&& model.jdyyid != Czy.dwid)
                        {
                            strMsg = "非管理单位不能手工提交";
                        }
                        else if (jbqk == null)
                        {
                            strMsg = "基本情况数据异常";
                        }
                        else
                        {
                            // ckjc_nt_nt can hold several values separated by '/', one per fetus,
                            // and drives the fetus rows further down.
                            string ckjc_nt_nt = requst["ckjc_nt_nt"];
                            // A missing NT time defaults to now. That time is also the reference
                            // for the week recalculation at the end.
                            DateTime ntsj = string.IsNullOrEmpty(requst["ntsj"]) ? System.DateTime.Now : Convert.ToDateTime(requst["ntsj"]);
                            string yz = requst["ckjc_nt_yz"];
                            string ts = requst["ckjc_ts"];
                            string jzid = requst["jzid"];
                            string imgstr = requst["imgstr"];  //影像图片字符串
                            //就诊桥梁
                            var jzjl = bSjfybjjzjl.GetModel(Czy.yhid, jzid);
                            // b records whether the visit is new, which picks between insert and
                            // update.
                            bool b = false;
                            if (jzjl == null)
                            {
                                b = true;
                                jzjl = new Data2.VisitRecord();
                                jzjl.yhid = Czy.yhid;
                                // A new visit gets a fresh table id from the unit id. patientid
                                // and ghid become empty strings when absent, and mkid defaults to
                                // "204".
                                jzjl.jzid = JImportData.GetTableid(Czy.dwid);
                                jzjl.dwid = Czy.dwid;
                                jzjl.zt = 0;
                                jzjl.grid = model.grid;
                                jzjl.daid = model.ycfid;
                                jzjl.patientid = string.IsNullOrEmpty(requst["patientid"]) ? "" : requst["patientid"];
                                jzjl.ghid = string.IsNullOrEmpty(requst["ghid"]) ? "" : requst["ghid"];
                                jzjl.mkid = string.IsNullOrEmpty(requst["mkid"]) ? "204" : requst["mkid"];
                                // The visit number prefix is mkid followed by today's date in
                                // yyMMdd. The largest active number with that prefix, plus one,
                                // becomes the next number.
                                string jdh = jzjl.mkid + System.DateTime.Now.ToString("yyMMdd");
                                var jdhobj = DbHelper.GetSingle("select MAX(CONVERT(bigint,jzdh)) as num from " + DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_jzjl where zt=0 and jzdh like '" + SqlText(jdh) + "%'");
                                // If the largest existing number with the prefix ends in 0007, the
                                // new one ends in 0008. With no match the query yields null and
                                // the first number of the day ends in 0001.
                                if (jdhobj != null)
                                {
                                    long _jdh = Convert.ToInt64(jdhobj);
                                    _jdh++;
                                    jzjl.jzdh = _jdh.ToString();
                                }
                                else
                                {
                                    jzjl.jzdh = jdh + "0001";
                                }
                                // The dyb and dybid markers tie the visit to this case. ntInit and
                                // ntDeleteMethod find it by the same pair.
                                jzjl.dyb = "sj_ycf_jbzl_nt";
                                jzjl.dybid = model.ycfid;
                                jzjl.process = "已完成";
                                // The visit card number prefers the case's kh and falls back to
                                // ycfbh.
                                jzjl.jzkh = string.IsNullOrEmpty(model.kh) ? model.ycfbh : model.kh;
                                jzjl.jzrq = System.DateTime.Now;
                                jzjl.jzlb = "NT筛查";
                                jzjl.jzyy = Czy.dwmc;
                                jzjl.jzyyid = Czy.dwid;
                                jzjl.jzysid = Czy.ryid;
                                jzjl.jzys = Czy.xm;
                                jzjl.jzksid = Czy.ksid;
                                jzjl.jzksmc = Czy.ksmc;
                                jzjl.zdysid = Czy.ryid;
                                jzjl.zdys = Czy.xm;
                                jzjl.zdksid = Czy.ksid;
                                jzjl.zdksmc = Czy.ksmc;
                                jzjl.zssm = "NT筛查";
                                jzjl.zdsj = System.DateTime.Now;
                                jzjl.bssm = "未询问";
                                jzjl.cbzd = "NT筛查诊断";
                                jzjl.wxyz = true;
                                jzjl.wxcf = true;
                                jzjl.last_modified = System.DateTime.Now;
                            }
                            else
                            {
                                // An existing visit is logged before its diagnosis text is
                                // replaced.
                                ListRz.Add(bRzsjfybjjzjl.WrieteRzSql(jzjl, Czy, "add", "NT诊断数据提交"));
                            }
                            // The diagnosis line joins week, count and the three measurements,
                            // each followed by ';', and the final separator is trimmed.
                            string zdjl = string.Empty;
                            zdjl += "孕周：" + yz + ";";
                            zdjl += "胎数：" + ts + ";";
                            zdjl += "颈部透明带：" + requst["ckjc_nt_nt"] + ";";
                            zdjl += "头臀长：" + requst["ckjc_nt_crl"] + ";";
                            zdjl += "双顶径：" + requst["ckjc_nt_sdj"] + ";";

                            jzjl.zdjl = zdjl.TrimEnd(';');
                            // For a new visit, the insert and its log both go into the main list,
                            // so they commit together.
                            if (b)
                            {
                                List.Add(bSjfybjjzjl.AddSql(jzjl));
                                List.Add(bRzsjfybjjzjl.WrieteRzSql(jzjl, Czy, "add", "NT诊断数据提交"));
                            }
                            else
                            {
                                List.Add(bSjfybjjzjl.UpdateSql(jzjl));
                            }

                            //医嘱桥梁
                            var yzjl = new Data2.OrderRecord();
                            // The NT order is identified by a fixed yzid under this visit. An
                            // active match is reused unchanged, so a repeat save adds no second
                            // order.
                            yzjl = bSjfybjyzjl.GetModelFilter(Czy.yhid, " and zt=0 and yzid='5101070000119111609332298545' and jzid='" + SqlText(jzjl.jzid) + "'").FirstOrDefault();
                            // A new order is created as completed and not free, with quantity 1
                            // and a placeholder order number.
                            if (yzjl == null)
                            {
                                yzjl = new Data2.OrderRecord();
                                yzjl.yhid = Czy.yhid;
                                yzjl.yzid = "5101070000119111609332298545";
                                yzjl.yzmc = "胎儿NT";
                                yzjl.sjid = JImportData.GetTableid(Czy.dwid);
                                yzjl.jzid = jzjl.jzid;
                                yzjl.yzdh = "000000";
                                yzjl.sl = 1;
                                yzjl.free = false;
                                yzjl.xh = 0;
                                yzjl.process = "已完成";
                                yzjl.zt = 0;
                                yzjl.lrr = Czy.xm;
                                yzjl.lrrid = Czy.ryid;
                                yzjl.lrsj = System.DateTime.Now;
                                yzjl.dwid = Czy.dwid;
                                yzjl.dy = false;
                                yzjl.last_modified = System.DateTime.Now;
                                List.Add(bSjfybjyzjl.AddSql(yzjl));
                                ListRz.Add(bRzsjfybjyzjl.WrieteRzSql(yzjl, Czy, "add", "胎儿NT提交"));
                            }
                            string bgdlx = string.Empty;
                            string bgdlxid = string.Empty;
                            // A report is written only when image data is posted. Otherwise
                            // bgdlxid stays empty and the stored report link is kept.
                            if (!string.IsNullOrEmpty(imgstr))
                            {
                                ExternalReportHandler wybg = new ExternalReportHandler(requst, Czy);
                                // The existing report is found through the link stored in jbqk. A
                                // new one gets a new id and is tied to this visit, case and
                                // person.
                                var jzjlwybg = bSjfybjjzjlwybg.GetModel(Czy.yhid, jbqk.ckjc_nt_dybid);
                                bool b1 = false;
                                if (jzjlwybg == null)
                                {
                                    b1 = true;
                                    jzjlwybg = new Data2.ExternalReport();
                                    jzjlwybg.yhid = Czy.yhid;
                                    jzjlwybg.sjid = JImportData.GetTableid(Czy.dwid);
                                    jzjlwybg.jzid = jzjl.jzid;
                                    jzjlwybg.daid = jzjl.daid;
                                    jzjlwybg.grid = jzjl.grid;
                                }
                                else
                                {
                                    ListRz.Add(bRzsjfybjjzjlwybg.WrieteRzSql(jzjlwybg, Czy, "add", "外院报告提交"));
                                }
                                // The id is captured before wybgSave fills the report from the
                                // request and restored afterwards, so the record keeps the id
                                // chosen here whatever wybgSave does to sjid.
                                string wybgid = jzjlwybg.sjid;
                                wybg.wybgSave(jzjl, jzjlwybg);
                                jzjlwybg.sjid = wybgid;
                                if (b1)
                                {
                                    List.Add(bSjfybjjzjlwybg.AddSql(jzjlwybg));
                                    ListRz.Add(bRzsjfybjjzjlwybg.WrieteRzSql(jzjlwybg, Czy, "add", "外院报告提交"));
                                }
                                else
                                {
                                    List.Add(bSjfybjjzjlwybg.UpdateSql(jzjlwybg));
                                }
                                // These values replace the stored report link further down.
                                bgdlx = "sj_fybj_jzjl_wybg";
                                bgdlxid = jzjlwybg.sjid;
                            }
                            // Fetus rows are rewritten only when NT values are posted.
                            if(!string.IsNullOrEmpty(ckjc_nt_nt))
                            {
                                // This local list hides the _json field inside this block. The
                                // callback at the end still reads the field.
                                List<Data2.teqkJson> _json = new List<Data2.teqkJson>();
                                int i1 = 0;
                                // The existing fetus rows linked to this visit and case are
                                // fetched so that their ids can be reused in order.
                                var tjcteqk = FetusConditionRepository.GetModelFilter(Czy.yhid, " and dyb='sj_fybj_jzjl' and dybid='" + SqlText(jzjl.jzid)+"' and ycfid='"+SqlText(model.ycfid)+"'");

                                // For "1.2/1.5", two entries are built. The first reuses existing
                                // row 0's sjid if there is one; otherwise the keys become "temp0"
                                // and "temp1" for new rows.
                                foreach (var each in ckjc_nt_nt.Split('/'))
                                {
                                    var json = new Data2.teqkJson();
                                    json.key = tjcteqk.Count >i1?tjcteqk[i1].sjid: "temp" + i1;
                                    json.sjid = tjcteqk.Count > i1 ? tjcteqk[i1].sjid : "temp" + i1;
                                    json.tejbtmd = each;
                                    _json.Add(json);
                                    i1++;
                                }
                                SpecialConditionHandler cqjcteqk = new SpecialConditionHandler(requst, Czy);
                                List<Data2.ExamSpecialItem> by = new List<Data2.ExamSpecialItem>();
                                List<Data2.ExamSpecialItem> il = new List<Data2.ExamSpecialItem>();
                                // teqkWrite returns the rows to insert or update in by and their
                                // log entries in il. Both are added to the main list, so fetus
                                // changes commit together with the NT update.
                                cqjcteqk.teqkWrite(_json, model.ycfid, "sj_fybj_jzjl", jzjl.jzid, out by, out il);
                                foreach (var each in by)
                                {
                                    List.Add(FetusConditionRepository.InsertUpdateSqlForValue(each));
                                }
                                foreach (var each in il)
                                {
                                    List.Add(FetusConditionLogRepository.WrieteRzSql(each, Czy, "edit", "胎儿情况更新"));
                                }
                            }

                            // jbqk is logged before the NT fields are overwritten.
                            ListRz.Add(bRzsjycfjbqk.WrieteRzSql(jbqk, Czy, "edit", "nt数据提交"));

                            if (!string.IsNullOrEmpty(bgdlxid))
                            {
                                jbqk.ckjc_nt_dyb = bgdlx;
                                jbqk.ckjc_nt_dybid = bgdlxid;
                            }

                            // Count labels become codes: single 1, twin 2, triplet label 3, and
                            // every other non-empty label 4. An empty value keeps the stored code.
                            jbqk.ckjc_ts = string.IsNullOrEmpty(ts) ? jbqk.ckjc_ts : ts == "单胎" ? 1 : ts == "双胎" ? 2 : ts == "三胎" ? 3 : 4;
                            jbqk.ckjc_nt_sj = ntsj;
                            jbqk.ckjc_nt_yz = yz;
                            // The week text must be present: a null yz throws on Split, and the
                            // part before '+' must be numeric.
                            jbqk.ckjc_nt_yz2 = Convert.ToInt32(yz.Split('+')[0]);
                            jbqk.ckjc_nt_nt = requst["ckjc_nt_nt"];
                            jbqk.ckjc_nt_crl = requst["ckjc_nt_crl"];
                            jbqk.ckjc_nt_sdj = requst["ckjc_nt_sdj"];
                            List.Add(bSjycfjbqk.UpdateSql(jbqk));

                            string jzjdyz = string.Empty;
                            int jdyzint = 0;
                            string str = string.Empty;
                            // The week is computed from the stored last menstrual date up to the
                            // NT time, and jdyzint gets its whole-week count.
                            JString.GetYzNlYl("yz", model.mcyj, jbqk.ckjc_nt_sj, out jzjdyz, out jdyzint, out str);
                            // If the ultrasound week differs from the computed one, the last
                            // menstrual date is moved to agree with the ultrasound.
                            if (jdyzint != jbqk.ckjc_nt_yz2)
                            {
                                ListRz.Add(bRzsjycfjbzl.WrieteRzSql(model, Czy, "edit", "nt数据提交更新建档孕周和末次月经"));
                                int jd1 = jbqk.ckjc_nt_yz2;
                                int jd2 = 0;
                                if (yz.Split('+').Length > 1)
                                {
                                    jd2 = Convert.ToInt32(yz.Split('+')[1]);
                                }
                                // For "12+3", jd3 is 12*7+3 = 87, so mcyj becomes the NT time
                                // minus 87 days. jdyz and jdyz2 take the values computed from the
                                // old date.
                                int jd3 = jd1 * 7 + jd2;
                                var jd4 = jbqk.ckjc_nt_sj.AddDays(-jd3);
                                model.mcyj = jd4;
                                model.jdyz = jzjdyz;
                                model.jdyz2 = jdyzint;
                                List.Add(CaseFileRepository.UpdateSql(model));
                            }
                            // Every visit, order, report, fetus, jbqk and case change commits in
                            // one transaction.
                            DbHelper.ExecuteSqlTran(List);//事务执行所有语句
                            strCode = StatusCode._200;
                            strMsg = "数据提交成功";
                            // The log batch runs on a started task after the reply is built. Its
                            // failures are written to the exception log and never reach the
                            // caller.
                            Task task = new Task(() =>
                            {
                                try
                                {
                                    if (ListRz.Count > 0)
                                    {
                                        DbHelper.ExecuteSqlTran(ListRz);//事务执行所有语句
                                    }

                                }
                                catch (Exception ex)
                                {
                                    bRzexcption.WriteExcption("ntSaveCallBack", ex, Czy);
                                }
                            });
                            task.Start();
                        }
                    }
                    else
                    {
                        strMsg = "没有找到围产保健信息";
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            // _json is never filled on this path, so the data part of the reply is empty.
            string result = JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
            return result;
        }

        /// <summary>
        /// 胎儿NT 删除
        /// </summary>
        /// <returns></returns>
        public string ntDelete()
        {
            // Deletes NT results, with the same permit right and the same case checks as the save.
            // The work is done by ntDeleteMethod, the main changes commit in one transaction, and
            // the logs run in a background task.
            try
            {
                ArrayList List = new ArrayList();
                ArrayList ListRz = new ArrayList();
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_jbzl", "permit", ref strCode, ref strMsg))
                {
                    var model = CaseFileRepository.GetModel(Czy.yhid, requst["ycfid"]);
                    if (model != null)
                    {
                        var jbqk = bSjycfjbqk.GetModel(Czy.yhid, model.ycfid);
                        if (model.ja)
                        {
                            strMsg = "已结案不能操作";
                        }
                        else if (model.dwid != Czy.dwid && model.gsdwid != Czy.dwid && model.jdyyid != Czy.dwid)
                        {
                            strMsg = "非管理单位不能手工提交";
                        }
                        else if (jbqk == null)
                        {
                            strMsg = "基本情况数据异常";
                        }
                        else
                        {
                            // ntDeleteMethod only queues statements. Nothing changes in the
                            // database until the transaction on the next line runs.
                            ntDeleteMethod(jbqk, List, ListRz);
                            DbHelper.ExecuteSqlTran(List);//事务执行所有语句
                            strCode = StatusCode._200;
                            strMsg = "数据提交成功";
                            // As in the save, a failing log batch is only recorded through
                            // bRzexcption and does not change the reply.
                            Task task = new Task(() =>
                            {
                                try
                                {
                                    if (ListRz.Count > 0)
                                    {
                                        DbHelper.ExecuteSqlTran(ListRz);//事务执行所有语句
                                    }
                                }
                                catch (Exception ex)
                                {
                                    bRzexcption.WriteExcption("ntDelete", ex, Czy);
                                }
                            });
                            task.Start();
                        }
                    }
                    else
                    {
                        strMsg = "没有找到围产保健信息";
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            string result = JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
            return result;
        }
        /// <summary>
        /// nt删除方法
        /// </summary>
        /// <param name="_jbqk"></param>
        /// <param name="List"></param>
        /// <param name="ListRz"></param>
        public void ntDeleteMethod(Data2.BasicConditionRecord _jbqk, ArrayList List, ArrayList ListRz)
        {
            // Clears every NT field of jbqk, after logging its previous state, and soft-deletes
            // the linked NT visit, order, external report and fetus rows by setting zt to 1.
            // Statements go into List and logs into ListRz, and the caller decides when to execute
            // them.
            ListRz.Add(bRzsjycfjbqk.WrieteRzSql(_jbqk, Czy, "delete", "NT结果删除"));
            _jbqk.ckjc_nt_dyb = string.Empty;
            _jbqk.ckjc_nt_dybid = string.Empty;
            // The date and week reset to the file's null-date and int defaults, which ntInit reads
            // as "not recorded".
            _jbqk.ckjc_nt_sj = DefaultValue.DefaultValueForNullDate;
            _jbqk.ckjc_nt_yz = string.Empty;
            _jbqk.ckjc_nt_yz2 = DefaultValue.DefaultValueForInt;
            _jbqk.ckjc_nt_nt = string.Empty;
            _jbqk.ckjc_nt_crl = string.Empty;
            _jbqk.ckjc_nt_sdj = string.Empty;
            List.Add(bSjycfjbqk.UpdateSql(_jbqk));
            string jzid = string.Empty;
            // Only the first visit with the NT marker for this case is deleted, and its jzid
            // scopes the remaining deletions.
            var jzjl = bSjfybjjzjl.GetModelFilter(Czy.yhid, " and dyb='sj_ycf_jbzl_nt' and dybid='" + SqlText(_jbqk.ycfid)+ "'");
            if (jzjl.Count>0)
            {
                var jzjl1 = jzjl[0];
                jzid = jzjl1.jzid;
                ListRz.Add(bRzsjfybjjzjl.WrieteRzSql(jzjl1, Czy, "delete", "NT结果删除"));
                jzjl1.zt = 1;
                jzjl1.last_modified = System.DateTime.Now;
                List.Add(bSjfybjjzjl.UpdateSql(jzjl1));
            }
            // Without a linked visit, the order, report and fetus rows are left as they are.
            if (!string.IsNullOrEmpty(jzid))
            {
                // This matches the fixed NT yzid without a zt filter, so the first match may
                // already be deleted.
                var yzjl = bSjfybjyzjl.GetModelFilter(Czy.yhid, " and yzid='5101070000119111609332298545' and jzid='" + SqlText(jzid) + "'");
                if (yzjl.Count>0)
                {
                    var yzjl1 = yzjl[0];
                    ListRz.Add(bRzsjfybjyzjl.WrieteRzSql(yzjl1, Czy, "delete", "NT结果删除"));
                    yzjl1.zt = 1;
                    yzjl1.last_modified = System.DateTime.Now;
                    List.Add(bSjfybjyzjl.UpdateSql(yzjl1));
                }
                // Only the first report under this visit whose bgmc is the NT check title is
                // deleted.
                var wybg = bSjfybjjzjlwybg.GetModelFilter(Czy.yhid, " and jzid='" + SqlText(jzid) + "' and bgmc='NT检查'");
                if (wybg.Count>0)
                {
                    var wybg1 = wybg[0];
                    ListRz.Add(bRzsjfybjjzjlwybg.WrieteRzSql(wybg1, Czy, "delete", "NT结果删除"));
                    wybg1.zt = 1;
                    wybg1.last_modified = System.DateTime.Now;
                    List.Add(bSjfybjjzjlwybg.UpdateSql(wybg1));

                }
                var cqjcteqk = FetusConditionRepository.GetModelFilter(Czy.yhid, " and dyb='sj_fybj_jzjl' and dybid='" +SqlText(jzid) + "' and ycfid='"+SqlText(_jbqk.ycfid)+"'");
                if (cqjcteqk.Count>0)
                {
                    // The fetus logs are built in one call and appended to ListRz before every row
                    // is marked deleted.
                    JString.ArrayListConcat(ListRz,FetusConditionLogRepository.WrieteRzTotalSql(cqjcteqk,Czy,"delete","NT结果删除"));
                    foreach(var each in cqjcteqk)
                    {
                        each.zt = 1;
                        each.last_modified = System.DateTime.Now;
                        List.Add(FetusConditionRepository.UpdateSql(each));
                    }
                }
            }
        }

        /// <summary>
        /// 特殊情况添加
        /// </summary>
        /// <returns></returns>
        public string tsqkSave()
        {
            // Adds or edits a special-situation entry. An unknown sjid creates a new record, whose
            // dyb and daid are fixed on creation; later posts can change only date, registrant and
            // text fields. The checks run after the model has been filled.
            try
            {
                bool b = false;
                ArrayList List = new ArrayList();
                // A null or unknown sjid means a new entry. Edits are logged into the same list,
                // so the log commits only if the update does.
                var model = bSjfybjtsqkdj.GetModel(Czy.yhid, requst["sjid"]);
                if (model == null)
                {
                    model = new Data2.sj_fybj_tsqkdj();
                    model.yhid = Czy.yhid;
                    model.sjid = JImportData.GetTableid(Czy.dwid);
                    model.dyb = requst["dyb"] == null ? model.dyb : Convert.ToString(requst["dyb"]);
                    model.daid = requst["daid"] == null ? model.daid : Convert.ToString(requst["daid"]);
                    model.zt = 0;
                    model.djjgid = Czy.dwid;
                    model.djjgmc = Czy.dwmc;
                    b = true;
                }
                else
                {
                    List.Add(bRzsjfybjtsqkdj.WrieteRzSql(model, Czy, "edit", "特殊情况修改"));
                }
                // An absent or empty date keeps the stored one. Others pass through GMTToLocal.
                model.djrq = requst["djrq"] != null && !string.IsNullOrEmpty(requst["djrq"]) ? JString.GMTToLocal(requst["djrq"]) : model.djrq;
                model.djrid = requst["djrid"] == null ? model.djrid : Convert.ToString(requst["djrid"]);
                // The registrant name is refreshed only when djrid matches a staff record.
                // Otherwise the previous name stays.
                var ryxx = StaffCodeLogic.GetModel(Czy.yhid, model.djrid);
                if (ryxx != null)
                    model.djr = ryxx.xm;
                model.qkjj = requst["qkjj"] == null ? model.qkjj : Convert.ToString(requst["qkjj"]);
                model.qksm = requst["qksm"] == null ? model.qksm : Convert.ToString(requst["qksm"]);
                model.bz = requst["bz"] == null ? model.bz : Convert.ToString(requst["bz"]);
                model.last_modified = System.DateTime.Now;
                // Both text fields are required, and only the registrant (djrid equal to the
                // operator's ryid) may save, whether adding or editing.
                if (string.IsNullOrEmpty(model.qkjj))
                {
                    strMsg = "情况简介说明不能为空";
                }
                else if (string.IsNullOrEmpty(model.qksm))
                {
                    strMsg = "情况详细说明不能为空";
                }
                else if (model.djrid != Czy.ryid)
                {
                    strMsg = "非登记人不能操作";
                }
                // Any failed check leaves strMsg set, so nothing is executed and strCode stays
                // 400.
                if (string.IsNullOrEmpty(strMsg))
                {
                    // A new entry gets its insert plus an add log. An edit gets the update, placed
                    // after the edit log queued earlier.
                    if (b)
                    {
                        List.Add(bSjfybjtsqkdj.AddSql(model));
                        List.Add(bRzsjfybjtsqkdj.WrieteRzSql(model, Czy, "add", "特殊情况增加"));
                    }
                    else
                    {
                        List.Add(bSjfybjtsqkdj.UpdateSql(model));
                    }
                    // All statements, logs included, commit in a single transaction.
                    DbHelper.ExecuteSqlTran(List);//事务执行所有语句
                    strCode = StatusCode._200;
                    strMsg = "数据提交成功";
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }


    }
}
