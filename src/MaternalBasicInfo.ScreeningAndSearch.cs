/*
 * Loads, saves and searches screening results kept on maternal records, driven by the shared
 * `requst` values. `sbscInit` uses `dyb` to choose either the basic record (looked up by `ycfid`)
 * or the admission record (looked up by `ckid`). It builds a JSON object in which every result
 * falls back to "阴性", the operator's `dwid` and the current time when the stored `sbsc` flag is
 * false or no record exists. `sbscSave` copies two JObjects onto a caller-owned model and only
 * adds an insert or update statement for the partner extension row to the caller's list; it runs
 * nothing itself. `jbzlSearch` turns optional request filters into an AND-joined WHERE clause over
 * a view. Both public methods report through `strCode`, `strMsg` and `_json` and return the
 * `CallBackCode` envelope.
 */
using AppEtbj;
using JGeneral;
using AppEtbj.业务逻辑.业务逻辑.jbzl;
using JDBGeneral;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Text;
using System.Web;
using AppInterFace;
using System.Collections;
using AppEtbj.业务逻辑.业务逻辑.bgkb;
using eroStandComm;
using Data2;

namespace AppYcf
{

    /// <summary>
    /// 孕产妇建册
    /// </summary>
    public partial class MaternalBasicInfo : BzInterFace
    {
        /// <summary>
        /// Returns the form data for one record. A `dyb` value other than the two handled table
        /// names leaves the object holding only "dyb", yet still reports success.
        /// </summary>
        public string sbscInit()
        {
            try
            {
                // A missing or empty `dyb` selects the basic-record branch by default.
                string dyb_SbscForm = string.IsNullOrEmpty(requst["dyb"]) ? "sj_ycf_jbzl" : requst["dyb"];
                string ycfid = requst["ycfid"];
                string ckid = requst["ckid"];
                JObject obj = new JObject();
                obj.Add("dyb", dyb_SbscForm);
                if (dyb_SbscForm == "sj_ycf_jbzl")
                {
                    // The lookup is scoped by the operator's `yhid`, so a `ycfid` from another
                    // `yhid` yields null and the defaults below.
                    MaternityBasicRecord jbzl_Model = DataAccess.CaseFileRepository.GetModel(currentOperator.yhid, ycfid);

                    bool issbsc = false;

                    // `issbsc` stays false without a record, so every result field below takes its
                    // default rather than a stored value.
                    if (jbzl_Model != null)
                    {
                        issbsc = jbzl_Model.sbsc;
                    }
                    else
                    {
                        // An empty model replaces null so the `yxqz` flag reads further down
                        // cannot throw; its flags are the type's defaults.
                        jbzl_Model = new MaternityBasicRecord();
                    }

                    obj.Add("key", ycfid);

                    #region 产妇基本信息
                    // When `sbsc` is false, each result reports "阴性" even if the stored row holds
                    // another value.
                    obj.Add("sbsc_hiv_jg", issbsc ? jbzl_Model.sbsc_hiv_jg : "阴性");
                    obj.Add("sbsc_tp_jg", issbsc ? jbzl_Model.sbsc_tp_jg : "阴性");
                    obj.Add("sbsc_hbsag", issbsc ? jbzl_Model.sbsc_hbsag : "阴性");
                    obj.Add("sbsc_hbsab", issbsc ? jbzl_Model.sbsc_hbsab : "阴性");
                    obj.Add("sbsc_hbeag", issbsc ? jbzl_Model.sbsc_hbeag : "阴性");
                    obj.Add("sbsc_hbeab", issbsc ? jbzl_Model.sbsc_hbeab : "阴性");
                    obj.Add("sbsc_hbcab", issbsc ? jbzl_Model.sbsc_hbcab : "阴性");
                    // The nested test reduces to "unit id empty and unit name not empty". For
                    // example, id "" with name "X" gives "X", while any non-empty id gives ""
                    // because the client is expected to show the name for that id.
                    obj.Add("sbsc_scdwmc", issbsc ? (!(!string.IsNullOrEmpty(jbzl_Model.sbsc_scdwid) || string.IsNullOrEmpty(jbzl_Model.sbsc_scdwmc)) ? jbzl_Model.sbsc_scdwmc : "") : "");
                    // Without stored results, the screening unit defaults to the current
                    // operator's unit.
                    obj.Add("sbsc_scdwid", issbsc ? jbzl_Model.sbsc_scdwid : currentOperator.dwid);
                    obj.Add("sbsc_scrq", issbsc ? jbzl_Model.sbsc_scrq : DateTime.Now);
                    // The status is built from the `yxqz` flags whatever `issbsc` is. For example,
                    // HIV and YG flags set give "HIV,YG," and then "HIV,YG" after the trim. With
                    // no flag set, the result is an empty string.
                    string ycStatus = string.Empty;
                    if (jbzl_Model.sbsc_hiv_yxqz)
                        ycStatus += "HIV,";
                    if (jbzl_Model.sbsc_tp_yxqz)
                        ycStatus += "TP,";
                    if (jbzl_Model.sbsc_yg_yxqz)
                        ycStatus += "YG,";

                    obj.Add("sbsc_yxstatus", ycStatus.TrimEnd(new char[] { ',' }));
                    #endregion
                    #region 丈夫三病筛查
                    // The partner extension row is looked up with the same `yhid` and `ycfid` as
                    // the basic record.
                    sj_ycf_jbqk_extend jbqkExtend_model = DataAccess.bSjycfjbqkextend.GetModel(currentOperator.yhid, ycfid);

                    bool arIssbsc = false;

                    if (jbqkExtend_model != null)
                    {
                        arIssbsc = jbqkExtend_model.sbsc;
                    }
                    else
                    {
                        jbqkExtend_model = new sj_ycf_jbqk_extend();
                    }

                    // Only here is `ar_sbsc` derived from data; the admission branch always sends
                    // "否".
                    obj.Add("ar_sbsc", arIssbsc ? "是" : "否");
                    obj.Add("ar_sbsc_hiv_jg", arIssbsc ? jbqkExtend_model.sbsc_hiv_jg : "阴性");
                    obj.Add("ar_sbsc_tp_jg", arIssbsc ? jbqkExtend_model.sbsc_tp_jg : "阴性");
                    obj.Add("ar_sbsc_hbsag", arIssbsc ? jbqkExtend_model.sbsc_hbsag : "阴性");
                    obj.Add("ar_sbsc_hbsab", arIssbsc ? jbqkExtend_model.sbsc_hbsab : "阴性");
                    obj.Add("ar_sbsc_hbeag", arIssbsc ? jbqkExtend_model.sbsc_hbeag : "阴性");
                    obj.Add("ar_sbsc_hbeab", arIssbsc ? jbqkExtend_model.sbsc_hbeab : "阴性");
                    obj.Add("ar_sbsc_hbcab", arIssbsc ? jbqkExtend_model.sbsc_hbcab : "阴性");
                    obj.Add("ar_sbsc_scdwmc", arIssbsc ? (!(!string.IsNullOrEmpty(jbqkExtend_model.sbsc_scdwid) || string.IsNullOrEmpty(jbqkExtend_model.sbsc_scdwmc)) ? jbqkExtend_model.sbsc_scdwmc : "") : "");
                    obj.Add("ar_sbsc_scdwid", arIssbsc ? jbqkExtend_model.sbsc_scdwid : currentOperator.dwid);
                    obj.Add("ar_sbsc_scrq", arIssbsc ? jbqkExtend_model.sbsc_scrq : DateTime.Now);
                    // The status string is reused, so it must be cleared before the partner flags
                    // are appended.
                    ycStatus = string.Empty;
                    if (jbqkExtend_model.sbsc_hiv_yxqz)
                        ycStatus += "HIV,";
                    if (jbqkExtend_model.sbsc_tp_yxqz)
                        ycStatus += "TP,";
                    if (jbqkExtend_model.sbsc_yg_yxqz)
                        ycStatus += "YG,";

                    obj.Add("ar_sbsc_yxstatus", ycStatus.TrimEnd(new char[] { ',' }));
                    #endregion
                }
                else if (dyb_SbscForm == "sj_ycf_ck_rydj")
                {
                    // The admission branch keys on `ckid`, not `ycfid`, and the JSON `key` below
                    // follows that.
                    AdmissionRecord ckrydj_Model = DataAccess.AdmissionRecordLogic.GetModel(currentOperator.yhid, ckid);
                    bool issbsc = false;

                    if (ckrydj_Model != null)
                    {
                        issbsc = ckrydj_Model.sbsc;
                    }
                    else
                    {
                        ckrydj_Model = new AdmissionRecord();
                    }

                    obj.Add("key", ckid);

                    // Same fallback rules as the basic-record branch, applied to the admission
                    // record's own fields.
                    obj.Add("sbsc_hiv_jg", issbsc ? ckrydj_Model.sbsc_hiv_jg : "阴性");
                    obj.Add("sbsc_tp_jg", issbsc ? ckrydj_Model.sbsc_tp_jg : "阴性");
                    obj.Add("sbsc_hbsag", issbsc ? ckrydj_Model.sbsc_hbsag : "阴性");
                    obj.Add("sbsc_hbsab", issbsc ? ckrydj_Model.sbsc_hbsab : "阴性");
                    obj.Add("sbsc_hbeag", issbsc ? ckrydj_Model.sbsc_hbeag : "阴性");
                    obj.Add("sbsc_hbeab", issbsc ? ckrydj_Model.sbsc_hbeab : "阴性");
                    obj.Add("sbsc_hbcab", issbsc ? ckrydj_Model.sbsc_hbcab : "阴性");
                    obj.Add("sbsc_scdwmc", issbsc ? (!(!string.IsNullOrEmpty(ckrydj_Model.sbsc_scdwid) || string.IsNullOrEmpty(ckrydj_Model.sbsc_scdwmc)) ? ckrydj_Model.sbsc_scdwmc : "") : "");
                    obj.Add("sbsc_scdwid", issbsc ? ckrydj_Model.sbsc_scdwid : currentOperator.dwid);
                    obj.Add("sbsc_scrq", issbsc ? ckrydj_Model.sbsc_scrq : DateTime.Now);
                    string ycStatus = string.Empty;
                    if (ckrydj_Model.sbsc_hiv_yxqz)
                        ycStatus += "HIV,";
                    if (ckrydj_Model.sbsc_tp_yxqz)
                        ycStatus += "TP,";
                    if (ckrydj_Model.sbsc_yg_yxqz)
                        ycStatus += "YG,";

                    obj.Add("sbsc_yxstatus", ycStatus.TrimEnd(new char[] { ',' }));

                    // No `ar_` result fields are sent for admissions; only this flag is sent.
                    obj.Add("ar_sbsc", "否");
                }
                // These are set only after the object is fully built, so a failure anywhere above
                // leaves `strCode` as it was before the call.
                strCode = StatusCode._200;
                strMsg = "数据获取成功";
                _json.Append(JsonHelper.SerializeObject(obj));
            }
            catch (Exception ex)
            {
                // Only the exception message, passed through `ReplaceAll`, reaches the caller; no
                // partial JSON is appended.
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            // Trailing commas in `_json` are trimmed before it is wrapped in the response envelope
            // under "data".
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }

        /// <summary>
        /// 保存三病筛查结果
        /// </summary>
        /// <param name="ObjDisease"></param>
        /// <param name="ObjHusbandDisease"></param>
        /// <param name="model"></param>
        /// <param name="_jbqk"></param>
        /// <param name="armodel"></param>
        /// <param name="List"></param>
        private static void sbscSave(JObject ObjDisease, JObject ObjHusbandDisease, MaternityBasicRecord model, BasicConditionRecord _jbqk, PartnerPersonalInfo armodel, ArrayList List)
        {
            #region 产妇的三病筛查
            // With `ObjDisease` null, the mother's fields on `model` are left exactly as passed
            // in.
            if (ObjDisease != null)
            {
                string creatAge = string.Empty;
                int yz2Day = 0;
                string scsd = string.Empty;
                string yzPrefix = "孕";
                string yzSuffix = "周";
                string yzlocaal = "yz";

                // A missing `sbsc` key clears the flag rather than keeping the model's previous
                // value.
                model.sbsc = ObjDisease["sbsc"] != null && Convert.ToBoolean(ObjDisease["sbsc"]);
                // A missing or empty date keeps the model's existing date; any other value must
                // parse as a DateTime, otherwise the conversion throws.
                model.sbsc_scrq = ObjDisease["sbsc_scrq"] != null && !string.IsNullOrEmpty(ObjDisease["sbsc_scrq"].ToString()) ? Convert.ToDateTime(ObjDisease["sbsc_scrq"]) : model.sbsc_scrq;

                // The gestational fields are recomputed only when a real date is present, so a
                // null-date model keeps its old `sbsc_yz`, `sbsc_yz2` and `sbsc_scsd`.
                if (model.sbsc_scrq != DefaultValue.DefaultValueForNullDate)
                {
                    // After delivery (`ckdj`), the text switches to days counted in "day" mode
                    // instead of weeks in "yz" mode.
                    if (model.ckdj)
                    {
                        yzPrefix = "产后";
                        yzlocaal = "day";
                        yzSuffix = "天";
                    }

                    // `GetYzNlYl` computes from `mcyj` to the screening date. For example,
                    // `creatAge` "12" gives "孕12周", or "产后12天" when `ckdj` is set. `yz2Day` is
                    // stored as the numeric value that the `scyz` filters in `jbzlSearch` compare
                    // against.
                    JString.GetYzNlYl(yzlocaal, model.mcyj, model.sbsc_scrq, out creatAge, out yz2Day, out scsd);
                    model.sbsc_yz = yzPrefix + creatAge + yzSuffix;
                    model.sbsc_yz2 = yz2Day;
                    model.sbsc_scsd = scsd;
                }
                // A missing key keeps the old unit id, but a key that is present, even when empty,
                // overwrites it.
                model.sbsc_scdwid = ObjDisease["sbsc_scdwid"] == null ? model.sbsc_scdwid : Convert.ToString(ObjDisease["sbsc_scdwid"]);

                // With a unit id, the name always comes from the unit lookup, and a failed lookup
                // keeps the old name. The posted free-text name is used only when no id is set.
                if (!string.IsNullOrEmpty(model.sbsc_scdwid))
                {
                    UnitCode dwModel = DataAccess.OrgUnitLogic.GetModel(model.yhid, model.sbsc_scdwid);
                    if (dwModel != null)
                    {
                        model.sbsc_scdwmc = dwModel.mc;
                    }
                }
                else
                {
                    model.sbsc_scdwmc = ObjDisease["sbsc_scdwmc"] == null ? model.sbsc_scdwmc : Convert.ToString(ObjDisease["sbsc_scdwmc"]);
                }
                // Each result string keeps the model's value when its key is absent; a present
                // key, even with an empty value, replaces it.
                model.sbsc_hiv_jg = ObjDisease["sbsc_hiv_jg"] == null ? model.sbsc_hiv_jg : Convert.ToString(ObjDisease["sbsc_hiv_jg"]);
                model.sbsc_tp_jg = ObjDisease["sbsc_tp_jg"] == null ? model.sbsc_tp_jg : Convert.ToString(ObjDisease["sbsc_tp_jg"]);
                model.sbsc_hbsag = ObjDisease["sbsc_hbsag"] == null ? model.sbsc_hbsag : Convert.ToString(ObjDisease["sbsc_hbsag"]);
                model.sbsc_hbsab = ObjDisease["sbsc_hbsab"] == null ? model.sbsc_hbsab : Convert.ToString(ObjDisease["sbsc_hbsab"]);
                model.sbsc_hbeag = ObjDisease["sbsc_hbeag"] == null ? model.sbsc_hbeag : Convert.ToString(ObjDisease["sbsc_hbeag"]);
                model.sbsc_hbeab = ObjDisease["sbsc_hbeab"] == null ? model.sbsc_hbeab : Convert.ToString(ObjDisease["sbsc_hbeab"]);
                model.sbsc_hbcab = ObjDisease["sbsc_hbcab"] == null ? model.sbsc_hbcab : Convert.ToString(ObjDisease["sbsc_hbcab"]);
                // Unlike the result strings, each `yxqz` flag becomes false when its key is
                // missing or empty. Text other than a boolean literal makes `Convert.ToBoolean`
                // throw.
                model.sbsc_hiv_yxqz = (ObjDisease["sbsc_hiv_yxqz"] != null && !string.IsNullOrEmpty(ObjDisease["sbsc_hiv_yxqz"].ToString()) && Convert.ToBoolean(ObjDisease["sbsc_hiv_yxqz"].ToString()));
                model.sbsc_tp_yxqz = (ObjDisease["sbsc_tp_yxqz"] != null && !string.IsNullOrEmpty(ObjDisease["sbsc_tp_yxqz"].ToString()) && Convert.ToBoolean(ObjDisease["sbsc_tp_yxqz"].ToString()));
                model.sbsc_yg_yxqz = (ObjDisease["sbsc_yg_yxqz"] != null && !string.IsNullOrEmpty(ObjDisease["sbsc_yg_yxqz"].ToString()) && Convert.ToBoolean(ObjDisease["sbsc_yg_yxqz"].ToString()));
            }
            #endregion
            #region 丈夫的三病筛查
            // The partner section needs all three objects. `_jbqk` is read only as part of this
            // null check.
            if (_jbqk != null && ObjHusbandDisease != null && armodel != null)
            {
                bool isnew = false;
                // The row is looked up with the mother's `yhid` and `ycfid`, so `model` must
                // already carry both.
                sj_ycf_jbqk_extend jbqkExtend_model = DataAccess.bSjycfjbqkextend.GetModel(model.yhid, model.ycfid);
                if (jbqkExtend_model == null)
                {
                    // A new row gets `sbsc` true, `zt` 0, a fixed `bz` note and the current time.
                    // An existing row keeps its own values for these fields, because they are not
                    // touched below.
                    jbqkExtend_model = new sj_ycf_jbqk_extend();
                    jbqkExtend_model.yhid = model.yhid;
                    jbqkExtend_model.ycfid = model.ycfid;
                    jbqkExtend_model.ar_grid = armodel.grid;
                    jbqkExtend_model.sbsc = true;
                    jbqkExtend_model.bz = "围产期丈夫三病筛查";
                    jbqkExtend_model.zt = 0;
                    jbqkExtend_model.last_modified = DateTime.Now;
                    isnew = true;
                }

                // A missing or empty partner date falls back to the mother's date, which was
                // possibly just updated above.
                jbqkExtend_model.sbsc_scrq = ObjHusbandDisease["sbsc_scrq"] != null && !string.IsNullOrEmpty(ObjHusbandDisease["sbsc_scrq"].ToString()) ? Convert.ToDateTime(ObjHusbandDisease["sbsc_scrq"]) : model.sbsc_scrq;
                // A missing partner unit id falls back to the mother's unit id rather than to the
                // row's previous id.
                jbqkExtend_model.sbsc_scdwid = ObjHusbandDisease["sbsc_scdwid"] == null ? model.sbsc_scdwid : Convert.ToString(ObjHusbandDisease["sbsc_scdwid"]);

                if (!string.IsNullOrEmpty(jbqkExtend_model.sbsc_scdwid))
                {
                    UnitCode dwModel = DataAccess.OrgUnitLogic.GetModel(model.yhid, jbqkExtend_model.sbsc_scdwid);
                    if (dwModel != null)
                    {
                        jbqkExtend_model.sbsc_scdwmc = dwModel.mc;
                    }
                }
                else
                {
                    // An empty posted name also falls back to the mother's unit name here, unlike
                    // the mother's section, where only a missing key falls back.
                    jbqkExtend_model.sbsc_scdwmc = ObjHusbandDisease["sbsc_scdwmc"] != null && !string.IsNullOrEmpty(ObjHusbandDisease["sbsc_scdwmc"].ToString()) ? Convert.ToString(ObjHusbandDisease["sbsc_scdwmc"]) : model.sbsc_scdwmc;
                }

                // Every absent partner field copies the mother's value from `model`, not the row's
                // stored value. For example, with no `sbsc_hbsag` key posted, the row takes
                // `model.sbsc_hbsag`.
                jbqkExtend_model.sbsc_hiv_jg = ObjHusbandDisease["sbsc_hiv_jg"] == null ? model.sbsc_hiv_jg : Convert.ToString(ObjHusbandDisease["sbsc_hiv_jg"]);
                // Partner flags fall back to the mother's flags when missing or empty, whereas the
                // mother's own flags reset to false in the same case.
                jbqkExtend_model.sbsc_hiv_yxqz = ObjHusbandDisease["sbsc_hiv_yxqz"] != null && !string.IsNullOrEmpty(ObjHusbandDisease["sbsc_hiv_yxqz"].ToString()) ? Convert.ToBoolean(ObjHusbandDisease["sbsc_hiv_yxqz"]) : model.sbsc_hiv_yxqz;
                jbqkExtend_model.sbsc_tp_jg = ObjHusbandDisease["sbsc_tp_jg"] == null ? model.sbsc_tp_jg : Convert.ToString(ObjHusbandDisease["sbsc_tp_jg"]);
                jbqkExtend_model.sbsc_tp_yxqz = ObjHusbandDisease["sbsc_tp_yxqz"] != null && !string.IsNullOrEmpty(ObjHusbandDisease["sbsc_tp_yxqz"].ToString()) ? Convert.ToBoolean(ObjHusbandDisease["sbsc_tp_yxqz"]) : model.sbsc_tp_yxqz;
                jbqkExtend_model.sbsc_hbsag = ObjHusbandDisease["sbsc_hbsag"] == null ? model.sbsc_hbsag : Convert.ToString(ObjHusbandDisease["sbsc_hbsag"]);
                jbqkExtend_model.sbsc_hbsab = ObjHusbandDisease["sbsc_hbsab"] == null ? model.sbsc_hbsab : Convert.ToString(ObjHusbandDisease["sbsc_hbsab"]);
                jbqkExtend_model.sbsc_hbeag = ObjHusbandDisease["sbsc_hbeag"] == null ? model.sbsc_hbeag : Convert.ToString(ObjHusbandDisease["sbsc_hbeag"]);
                jbqkExtend_model.sbsc_hbeab = ObjHusbandDisease["sbsc_hbeab"] == null ? model.sbsc_hbeab : Convert.ToString(ObjHusbandDisease["sbsc_hbeab"]);
                jbqkExtend_model.sbsc_hbcab = ObjHusbandDisease["sbsc_hbcab"] == null ? model.sbsc_hbcab : Convert.ToString(ObjHusbandDisease["sbsc_hbcab"]);
                jbqkExtend_model.sbsc_yg_yxqz = ObjHusbandDisease["sbsc_yg_yxqz"] != null && !string.IsNullOrEmpty(ObjHusbandDisease["sbsc_yg_yxqz"].ToString()) ? Convert.ToBoolean(ObjHusbandDisease["sbsc_yg_yxqz"]) : model.sbsc_yg_yxqz;

                // `isnew` records whether the lookup found nothing. It chooses the statement type,
                // and the statement is only queued in `List` for the caller.
                if (isnew)
                {
                    List.Add(DataAccess.bSjycfjbqkextend.AddSql(jbqkExtend_model));
                }
                else
                {
                    List.Add(DataAccess.bSjycfjbqkextend.UpdateSql(jbqkExtend_model));
                }
            }
            #endregion
        }

        /// <summary>
        /// Every filter is optional and added only when its request value is non-empty. With no
        /// filters, the clause stays "1=1" and the whole view is returned.
        /// </summary>
        public string jbzlSearch()
        {
            try
            {
                StringBuilder wherestr = new StringBuilder();
                if (!string.IsNullOrEmpty(requst["jzkh"]))
                {
                    // Text filters are wrapped as '%value%' contains-matches after `SqlText`
                    // doubles the single quotes.
                    wherestr.Append(" and kh like '%" + SqlText(requst["jzkh"]) + "%'");
                }
                if (!string.IsNullOrEmpty(requst["xm"]))
                {
                    wherestr.Append(" and xm like '%" + SqlText(requst["xm"]) + "%'");
                }
                if (!string.IsNullOrEmpty(requst["jdyyid"]))
                {
                    wherestr.Append(" and jdyyid ='" + SqlText(requst["jdyyid"]) + "'");
                }
                if (!string.IsNullOrEmpty(requst["sfz_hm"]))
                {
                    wherestr.Append(" and sfz_hm like '%" + SqlText(requst["sfz_hm"]) + "%'");
                }
                if (!string.IsNullOrEmpty(requst["jbzlStatus"]))
                {
                    // `jbzlStatus` is tested by substring, so several codes in one value combine.
                    // For example, "GWYCF,SBSC" adds both `gwycf='1'` and `sbsc='1'`.
                    if (requst["jbzlStatus"].IndexOf("GWYCF") > -1)
                    {
                        wherestr.Append(" and gwycf='1'");
                    }
                    if (requst["jbzlStatus"].IndexOf("CKDJ") > -1)
                    {
                        wherestr.Append(" and ckdj='1'");
                    }
                    if (requst["jbzlStatus"].IndexOf("ZG") > -1)
                    {
                        wherestr.Append(" and ja='0'");
                    }
                    if (requst["jbzlStatus"].IndexOf("SBSC") > -1)
                    {
                        wherestr.Append(" and sbsc='1'");
                    }
                    if (requst["jbzlStatus"].IndexOf("JA") > -1)
                    {
                        wherestr.Append(" and ja='1'");
                    }
                    if (requst["jbzlStatus"].IndexOf("ZZRS") > -1)
                    {
                        wherestr.Append(" and zzrc='1'");
                    }
                    if (requst["jbzlStatus"].IndexOf("YCFSW") > -1)
                    {
                        wherestr.Append(" and ycfsw='1'");
                    }
                    if (requst["jbzlStatus"].IndexOf("DQFL") > -1)
                    {
                        wherestr.Append(" and dqfl='是'");
                    }
                }
                // The shortened `dqid` is used as a prefix, so a parent area matches every id that
                // starts with it.
                string dqid = SqlText(JString.ShorDqid(requst["dqid"]));
                string dqlx = requst["dqlx"];
                // `dqlx` picks the address column. "or" matches any of the three columns and "and"
                // requires all three; a missing or unknown `dqlx` adds no area filter.
                switch (dqlx)
                {
                    case "hkdz":
                        wherestr.Append(" and hkdz_dqid like '" + dqid + "%'");
                        break;
                    case "jtzz":
                        wherestr.Append(" and jtzz_dqid like '" + dqid + "%'");
                        break;
                    case "jzdz":
                        wherestr.Append(" and dqid like '" + dqid + "%'");
                        break;
                    case "or":
                        wherestr.Append(" and (dqid like '" + dqid + "%' or jtzz_dqid like '" + dqid + "%' or hkdz_dqid like '" + dqid + "%')");
                        break;
                    case "and":
                        wherestr.Append(" and (dqid like '" + dqid + "%' and jtzz_dqid like '" + dqid + "%' and hkdz_dqid like '" + dqid + "%')");
                        break;
                }
                // The range comes as "start,end". The start bound is inclusive, and the end date
                // is made exclusive at the next day so that rows on the end day still match. An
                // empty start part, as in ",end", gives only the upper bound, and a missing end
                // part gives only the lower bound.
                if (!string.IsNullOrEmpty(requst["jdrq"]))
                {
                    string jzrq1 = requst["jdrq"].Split(',').Length > 0 ? requst["jdrq"].Split(',')[0] : "";
                    string jzrq2 = requst["jdrq"].Split(',').Length > 1 ? requst["jdrq"].Split(',')[1] : "";
                    if (!string.IsNullOrEmpty(jzrq1))
                    {
                        wherestr.Append(" and jdrq>='" + JString.GMTToLocal(jzrq1).ToString("yyyy-MM-dd") + "'");
                    }
                    if (!string.IsNullOrEmpty(jzrq2))
                    {
                        wherestr.Append(" and jdrq<'" + JString.GMTToLocal(jzrq2).AddDays(1).ToString("yyyy-MM-dd") + "'");
                    }
                }
                if (!string.IsNullOrEmpty(requst["ycq"]))
                {
                    string jzrq1 = requst["ycq"].Split(',').Length > 0 ? requst["ycq"].Split(',')[0] : "";
                    string jzrq2 = requst["ycq"].Split(',').Length > 1 ? requst["ycq"].Split(',')[1] : "";
                    if (!string.IsNullOrEmpty(jzrq1))
                    {
                        wherestr.Append(" and ycq>='" + JString.GMTToLocal(jzrq1).ToString("yyyy-MM-dd") + "'");
                    }
                    if (!string.IsNullOrEmpty(jzrq2))
                    {
                        wherestr.Append(" and ycq<'" + JString.GMTToLocal(jzrq2).AddDays(1).ToString("yyyy-MM-dd") + "'");
                    }
                }
                // These bounds are compared as quoted values against the `jdyz2` column.
                if (!string.IsNullOrEmpty(requst["jdyz1"]))
                {
                    wherestr.Append(" and jdyz2>='" + SqlText(requst["jdyz1"]) + "'");
                }
                if (!string.IsNullOrEmpty(requst["jdyz2"]))
                {
                    wherestr.Append(" and jdyz2<='" + SqlText(requst["jdyz2"]) + "'");
                }
                if (!string.IsNullOrEmpty(requst["yc1"]))
                {
                    wherestr.Append(" and yc>='" + SqlText(requst["yc1"]) + "'");
                }
                if (!string.IsNullOrEmpty(requst["yc2"]))
                {
                    wherestr.Append(" and yc<='" + SqlText(requst["yc2"]) + "'");
                }
                if (!string.IsNullOrEmpty(requst["cc1"]))
                {
                    wherestr.Append(" and cc>='" + SqlText(requst["cc1"]) + "'");
                }
                if (!string.IsNullOrEmpty(requst["cc2"]))
                {
                    wherestr.Append(" and cc<='" + SqlText(requst["cc2"]) + "'");
                }
                // `sbsc_yz2` is the numeric value that `sbscSave` stores from `yz2Day`.
                if (!string.IsNullOrEmpty(requst["scyz1"]))
                {
                    wherestr.Append(" and sbsc_yz2>='" + SqlText(requst["scyz1"]) + "'");
                }
                if (!string.IsNullOrEmpty(requst["scyz2"]))
                {
                    wherestr.Append(" and sbsc_yz2<='" + SqlText(requst["scyz2"]) + "'");
                }
                // Same "start,end" handling as the `jdrq` range, applied to the screening date.
                if (!string.IsNullOrEmpty(requst["scrq"]))
                {
                    string jzrq1 = requst["scrq"].Split(',').Length > 0 ? requst["scrq"].Split(',')[0] : "";
                    string jzrq2 = requst["scrq"].Split(',').Length > 1 ? requst["scrq"].Split(',')[1] : "";
                    if (!string.IsNullOrEmpty(jzrq1))
                    {
                        wherestr.Append(" and sbsc_scrq>='" + JString.GMTToLocal(jzrq1).ToString("yyyy-MM-dd") + "'");
                    }
                    if (!string.IsNullOrEmpty(jzrq2))
                    {
                        wherestr.Append(" and sbsc_scrq<'" + JString.GMTToLocal(jzrq2).AddDays(1).ToString("yyyy-MM-dd") + "'");
                    }
                }
                // The value "阳性确诊" selects by the confirmed flag; any other value is matched
                // exactly against the result text.
                if (!string.IsNullOrEmpty(requst["sbsc_hiv"]))
                {
                    if (requst["sbsc_hiv"].ToString() == "阳性确诊")
                    {
                        wherestr.Append(" and sbsc_hiv_yxqz ='1'");
                    }
                    else
                    {
                        wherestr.Append(" and sbsc_hiv_jg ='" + SqlText(requst["sbsc_hiv"]) + "'");
                    }
                }
                if (!string.IsNullOrEmpty(requst["sbsc_tp"]))
                {
                    if (requst["sbsc_tp"].ToString() == "阳性确诊")
                    {
                        wherestr.Append(" and sbsc_tp_yxqz ='1'");
                    }
                    else
                    {
                        wherestr.Append(" and sbsc_tp_jg ='" + SqlText(requst["sbsc_tp"]) + "'");
                    }
                }
                if (!string.IsNullOrEmpty(requst["sbsc_yg"]))
                {
                    if (requst["sbsc_yg"].ToString() == "阳性确诊")
                    {
                        wherestr.Append(" and sbsc_yg_yxqz ='1'");
                    }
                    else
                    {
                        // For `sbsc_yg`, the non-confirmed values are compared with the
                        // `sbsc_hbsag` column.
                        wherestr.Append(" and sbsc_hbsag ='" + SqlText(requst["sbsc_yg"]) + "'");
                    }
                }
                // Any non-empty value, whatever its content, restricts the results to rows with
                // `sbsc` set.
                if (!string.IsNullOrEmpty(requst["sbsc"]))
                {
                    wherestr.Append(" and sbsc=1");
                }
                if (!string.IsNullOrEmpty(requst["sbsc_scdwid"]))
                {
                    wherestr.Append(" and sbsc_scdwid='" + SqlText(requst["sbsc_scdwid"]) + "'");
                }
                // `xh` numbers the rows from 1 in the same `jdrq` descending order that the outer
                // ORDER BY uses, so the numbering matches the row order.
                string SQLSTR = "select ROW_NUMBER() over(order by jdrq desc) as xh,* from " + DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_wcbjtz  where 1=1 " + wherestr.ToString() + " order by jdrq desc";
                DataTable dt = DbHelper.Query(SQLSTR).Tables[0];
                dt.Dispose();
                // The rows are serialized for a data grid into `_json`, which is trimmed and
                // wrapped on return.
                _json.Append(JString.DataTableToDataGrid(dt));
                strCode = StatusCode._200;
                strMsg = "数据获取成功";
            }
            catch (Exception ex)
            {
                // On failure, only the filtered exception message is returned, and `_json` holds
                // nothing added by this call.
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Null passes through as null. Each single quote is doubled, so "a'b" becomes "a''b"
            // and stays inside the quoted SQL literal.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
