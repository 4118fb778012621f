/*
 * Builds patient records in memory from web request values or JSON objects, looking for existing
 * rows before creating new ones. SelectionSaver turns a JSON list of dictionary keys into new
 * AllergyRecord entries for one person, skipping any code that already has a row with zt 0 for
 * that grid. PersonRecordService finds a PatientInfo by grid, or else by ID card number. When
 * neither matches, it creates a fresh record with a newly generated grid, then overlays the
 * incoming fields through grxxWriteModel. Instance members take yhid and dwid from Czy, while the
 * static overloads take them from a user JObject, and both return the model with an add flag that
 * tells an insert from an update.
 */
using Data2;
using DataAccess;
using JGeneral;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Text;
using AppYcf;
using AppSocket;
using AppInterFace;

namespace AppYcf
{
    /// <summary>
    /// 孕妇妇保_孕情告知
    /// </summary>
    public class SelectionSaver
    {
        /// <summary>
        /// Operator context: its yhid scopes every lookup in this class, and its dwid is passed to
        /// GetTableid whenever a new id is generated.
        /// </summary>
        loginCzy Czy;
        HttpRequest requst;
        string strCode = string.Empty;
        string strMsg = string.Empty;
        StringBuilder _json = new StringBuilder();


        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="res">请求对象</param>
        /// <param name="_Czy">操作员对象</param>
        public SelectionSaver(HttpRequest res, loginCzy _Czy)
        {
            requst = res;
            strCode = StatusCode._400;
            strMsg = string.Empty;
            // A caller-supplied operator wins; otherwise the operator is loaded from the request's
            // czyid and czy_ksid values.
            if (_Czy != null)
            {
                Czy = _Czy;
            }
            else
            {
                Czy = bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }
        }

        #region 保存孕期告知
        /// <summary>
        /// 保存孕期告知
        /// </summary>
        /// <param name="gmyJson">[{key:目标码}]</param>
        /// <param name="grid">个人pkid</param>
        /// <returns>保存的孕情告知集合</returns>
        public List<AllergyRecord> gmsjSave(string gmyJson, string grid)
        {
            // Collects only the records that are new for this grid; existing matches add nothing,
            // and the list is returned to the caller.
            List<AllergyRecord> gmsjlist = new List<AllergyRecord>();
            if (!string.IsNullOrEmpty(gmyJson) && gmyJson != null)
            {
                // Each element's key is a dictionary code looked up below, so
                // [{key:"A"},{key:"B"}] leads to two lookups.
                List<selectJson> sechilist = JsonHelper.DeserializeJsonToObject<List<selectJson>>(gmyJson);
                foreach (selectJson s in sechilist)
                {
                    DictionaryItem modelgmy = DictionaryItemRepository.GetModel(Czy.yhid, s.key);
                    // Keys with no dictionary entry under the operator's yhid are skipped
                    // silently.
                    if (modelgmy != null)
                    {

                        // Looks for an existing row for this person and code with zt 0; single
                        // quotes in grid are doubled and a null grid becomes an empty string
                        // inside the filter literal.
                        List<AllergyRecord> model = SelectionRecordRepository.GetModelFilter(Czy.yhid, " and zt=0 and grid='" + (grid ?? string.Empty).Replace("'", "''") + "' and yhid='" + Czy.yhid + "' and dm='" + modelgmy.dm + "'");
                        // The check runs against stored rows only, not against gmsjlist, so a key
                        // repeated in the same input yields one new record per occurrence. With A
                        // already stored and B not, the example above returns only B's record.
                        if (model.Count == 0)
                        {
                            // New records start with zt 0, the same value the filter above
                            // searches for, and are stamped with the current time.
                            AllergyRecord md = new AllergyRecord();
                            md.yhid = Czy.yhid;
                            md.grid = grid;
                            // Each new record gets its own id, generated for the operator's dwid.
                            md.sjid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                            // dl takes the dictionary entry's dm_f, lbmc and dm both take its dm,
                            // and sm takes its zysx.
                            md.dl = modelgmy.dm_f;
                            md.lbmc = modelgmy.dm;
                            md.dm = modelgmy.dm;
                            md.mc = modelgmy.mc;
                            md.sm = modelgmy.zysx;
                            md.zt = 0;
                            md.dwid = Czy.dwid;
                            md.last_modified = DateTime.Now;
                            gmsjlist.Add(md);
                        }
                    }
                }
            }
            // An empty or null input returns an empty list, never null.
            return gmsjlist;
        }
        #endregion
    }

    /// <summary>
    /// 孕妇妇保_个人信息
    /// </summary>
    public class PersonRecordService
    {
        /// <summary>
        /// Same operator context as in SelectionSaver; the instance grxxSave, grxxWriteModel and
        /// grxxExsitGrid methods all scope their lookups by its yhid.
        /// </summary>
        loginCzy Czy;
        /// <summary>
        /// Source of every field read by the instance methods; keys absent from it leave the
        /// model's values unchanged.
        /// </summary>
        HttpRequest requst;
        string strCode = string.Empty;
        string strMsg = string.Empty;
        StringBuilder _json = new StringBuilder();

        /// <summary>
        /// 获取数据
        /// </summary>
        /// <param name="res">请求对象</param>
        /// <param name="_Czy">操作员对象</param>
        public PersonRecordService(HttpRequest res, loginCzy _Czy)
        {
            requst = res;
            strCode = StatusCode._400;
            strMsg = string.Empty;
            // Falls back to the request's czyid and czy_ksid when no operator is passed in.
            if (_Czy != null)
            {
                Czy = _Czy;
            }
            else
            {
                Czy = bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }
        }

        /// <summary>
        /// 保存个人信息
        /// </summary>
        /// <param name="add">输出为添加Piad为True</param>
        public PatientInfo grxxSave(out bool add)
        {
            // add stays false whenever an existing record is found and becomes true only on the
            // creation branch below.
            add = false;
            PatientInfo model = new PatientInfo();
            // Lookup order: an explicit grid from the request wins, then the sfz_hm ID number;
            // with neither, the record is treated as new.
            if (!string.IsNullOrEmpty(requst["grid"]))
            {
                model = PersonRecordRepository.GetModel(Czy.yhid, requst["grid"]);
            }
            else if (!string.IsNullOrEmpty(requst["sfz_hm"]))
            {
                // Returns the first zt 0 row with that ID number, or null when there is none.
                model = grxxExsitGrid(requst["sfz_hm"]);
            }
            else
            {
                model = null;
            }
            // Also reached when a grid was sent but no row matched it, so an unknown grid produces
            // a new record with a freshly generated grid, not the one requested.
            if (model == null)
            {
                model = new PatientInfo();
                model.yhid = Czy.yhid;
                // The new grid comes from GetTableid for the operator's dwid, and zt starts at 0,
                // the value the filters in this class search for.
                model.grid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                model.zt = 0;
                model.dwid = Czy.dwid;
                add = true;
            }
            // Fields are overlaid after the lookup, so found and new models alike receive the
            // request values and a fresh last_modified.
            grxxWriteModel(model);
            return model;

        }

        /// <summary>
        /// 保存个人信息
        /// </summary>
        /// <param name="add">输出为添加Piad为True</param>
        public static PatientInfo grxxSave(JObject ObjUser, JObject ObjPerson, JObject ObjMedical, out bool add)
        {
            add = false;
            PatientInfo model = new PatientInfo();
            // A missing grid key is treated like an empty one and falls through to the ID number
            // lookup.
            string grid = ObjPerson["grid"] == null ? string.Empty : ObjPerson["grid"].ToString();
            if (!string.IsNullOrEmpty(grid))
            {
                // ObjUser must carry yhid here and below, because ToString is called on the token
                // directly.
                model = PersonRecordRepository.GetModel(ObjUser["yhid"].ToString(), ObjPerson["grid"].ToString());
            }
            else if (ObjPerson["sfz_hm"] != null && !string.IsNullOrEmpty((ObjPerson["sfz_hm"]).ToString()))
            {
                // Same first-match search as the instance overload, but scoped by the yhid from
                // ObjUser instead of Czy.
                model = grxxExsitGrid(ObjUser["yhid"].ToString(), (ObjPerson["sfz_hm"]).ToString());
            }
            else
            {
                model = null;
            }
            if (model == null)
            {
                model = new PatientInfo();
                model.yhid = ObjUser["yhid"].ToString();
                // A new record also needs dwid in ObjUser, because the next assignment calls
                // ToString on that token.
                model.grid = JDBGeneral.JImportData.GetTableid(System.Convert.ToString(ObjUser["dwid"]));
                model.zt = 0;
                model.dwid = ObjUser["dwid"].ToString();
                add = true;
            }
            // Person fields come from ObjPerson; medical history fields are written only when
            // ObjMedical is not null.
            grxxWriteModel(ObjPerson, ObjMedical, model);
            return model;
        }

        /// <summary>
        /// 保存个人信息(不需要用requst取值了)
        /// </summary>
        /// <param name="add">输出为添加Piad为True</param>
        public PatientInfo grxxSave(string grid, out bool add)
        {
            add = false;
            // Looks up by grid only, with no ID number fallback; a null or unmatched grid leads to
            // a new record.
            PatientInfo model = PersonRecordRepository.GetModel(Czy.yhid, grid);
            // add follows the same rule as the other overloads: true only when no row matched.
            if (model == null)
            {
                model = new PatientInfo();
                model.yhid = Czy.yhid;
                model.grid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                model.zt = 0;
                model.dwid = Czy.dwid;
                add = true;
            }
            grxxWriteModel(model);
            return model;
        }

        /// <summary>
        /// 写入Model对象
        /// </summary>
        public void grxxWriteModel(PatientInfo model)
        {

            // Rule for most fields: a key absent from the request keeps the model's current value,
            // while a present key replaces it, even when empty. The name is trimmed of spaces in
            // both cases.
            model.xm = requst["xm"] == null ? model.xm.Trim(' ') : Convert.ToString(requst["xm"]).Trim(' ');                                                                       //姓名
            // Sex is the exception: a missing or empty value resets it to "女" instead of keeping
            // the stored value.
            model.xb = string.IsNullOrEmpty(requst["xb"]) ? ("女") : requst["xb"];                                                                         //性别
            model.sfz_lx = requst["sfz_lx"] == null ? model.sfz_lx : Convert.ToString(requst["sfz_lx"]);                                                           //身份证类型
            model.sfz_hm = requst["sfz_hm"] == null ? model.sfz_hm : Convert.ToString(requst["sfz_hm"]);                                                           //身份证号码
            // Applied after the overlay, so an empty sfz_lx sent in the request is also replaced
            // by the default type.
            if (string.IsNullOrEmpty(model.sfz_lx))
            {
                model.sfz_lx = "居民身份证";
            }

            // The birth date text goes through JString.GMTToLocal before it is stored.
            model.csrq = requst["csrq"] == null ? model.csrq : JString.GMTToLocal(requst["csrq"]);

            //出生日期 取身份证时 2020-01-17
            if (model.csrq == eroStandComm.DefaultValue.DefaultValueForNullDate && !string.IsNullOrEmpty(model.sfz_hm))
            {
                // Runs only when csrq still equals the null-date default and an ID number exists.
                // The number is read as YYYYMMDD at offsets 6 to 13: year at 6, month at 10, day
                // at 12. A number shorter than 14 characters, or digits that do not form a date,
                // throw, and the empty catch leaves csrq at the default.
                try
                {
                    string year = model.sfz_hm.Substring(6, 4);
                    string month = model.sfz_hm.Substring(10, 2);
                    string day = model.sfz_hm.Substring(12, 2);
                    model.csrq = (Convert.ToDateTime(year + "-" + month + "-" + day));
                }
                catch (Exception)
                {
                }
            }

            model.cxfl = requst["cxfl"] == null ? model.cxfl : Convert.ToString(requst["cxfl"]);                                                                   //出生分类
            model.czfl = requst["czfl"] == null ? model.czfl : Convert.ToString(requst["czfl"]);                                                                   //常住分类
            model.hjfl = requst["hjfl"] == null ? model.hjfl : Convert.ToString(requst["hjfl"]);                                                                   //户籍分类
            model.mz = requst["mz"] == null ? model.mz : Convert.ToString(requst["mz"]);                                                                           //民族
            model.whcd = requst["whcd"] == null ? model.whcd : Convert.ToString(requst["whcd"]);                                                                   //文化程度
            model.gj = requst["gj"] == null ? model.gj : Convert.ToString(requst["gj"]);                                                                           //国籍
            // Household region: the request's hkdz_arrdqid, or the stored one, is reduced by
            // GetDqid to the id used for the region lookup.
            string hkdz_dqid = requst["hkdz_arrdqid"] == null ? model.hkdz_arrdqid : Convert.ToString(requst["hkdz_arrdqid"]);                                        //户口地址
            string hkdz_dqid2 = AdminRegionLogic.GetDqid(hkdz_dqid);
            AdminRegion dmDq = AdminRegionLogic.GetModel(Czy.yhid, hkdz_dqid2);
            // The three region fields change together and only when the lookup finds a region;
            // otherwise all three keep their old values, even if the request sent a new id.
            if (dmDq != null)
            {
                model.hkdz_arrdqid = dmDq.arrdqid;
                model.hkdz_dqid = dmDq.dqid;
                model.hkdz_dqfhmc = dmDq.dqfhmc;
            }
            model.hkdz_mx = requst["hkdz_mx"] == null ? model.hkdz_mx : Convert.ToString(requst["hkdz_mx"]);                                                       //户口待详细信息
            // Home region falls back to the stored home id, and when that is empty, to
            // hkdz_arrdqid, which the block above has just updated. Moving this block above the
            // household block would change which region a record without home data inherits.
            string jtzz_dqid = requst["jtzz_arrdqid"] == null ? (string.IsNullOrEmpty(model.jtzz_arrdqid) ? model.hkdz_arrdqid : model.jtzz_arrdqid) : Convert.ToString(requst["jtzz_arrdqid"]);                                       //家庭住址
            string jtzz_dqid2 = AdminRegionLogic.GetDqid(jtzz_dqid);
            AdminRegion dmDq2 = AdminRegionLogic.GetModel(Czy.yhid, jtzz_dqid2);
            if (dmDq2 != null)
            {
                model.jtzz_arrdqid = dmDq2.arrdqid;
                model.jtzz_dqid = dmDq2.dqid;
                model.jtzz_dqfhmc = dmDq2.dqfhmc;
            }
            model.jtzz_mx = requst["jtzz_mx"] == null ? model.jtzz_mx : Convert.ToString(requst["jtzz_mx"]);                                                       //家庭住址(详细描述)

            // Unlike the ycs_ fields below, these yjs_ byte and boolean values check only for
            // absence, so any present value must parse or Convert throws out of this method.
            model.yjs_cc = requst["yjs_cc"] == null ? model.yjs_cc : Convert.ToByte(requst["yjs_cc"]);                                                             //一般健康状况问卷调查月经初潮
            model.yjs_jq = requst["yjs_jq"] == null ? model.yjs_jq : Convert.ToString(requst["yjs_jq"]);
            model.yjs_zq = requst["yjs_zq"] == null ? model.yjs_zq : Convert.ToString(requst["yjs_zq"]);
            model.yjs_s = requst["yjs_s"] == null ? model.yjs_s : Convert.ToString(requst["yjs_s"]);
            model.yjs_l = requst["yjs_l"] == null ? model.yjs_l : Convert.ToString(requst["yjs_l"]);
            model.yjs_tj = requst["yjs_tj"] == null ? model.yjs_tj : Convert.ToString(requst["yjs_tj"]);
            model.yjs_xk = requst["yjs_xk"] == null ? model.yjs_xk : Convert.ToString(requst["yjs_xk"]);
            // yjs_jj is parsed as "True" or "False" first; when that throws, "是" maps to true and
            // any other text, such as "否", maps to false.
            try
            {
                model.yjs_jj = requst["yjs_jj"] == null ? model.yjs_jj : Convert.ToBoolean(requst["yjs_jj"]);
            }
            catch (Exception)
            {
                model.yjs_jj = requst["yjs_jj"] != null ? (requst["yjs_jj"] == "是" ? true : false) : model.yjs_jj;
            }

            model.yjs_jj_n = requst["yjs_jj_n"] == null ? model.yjs_jj_n : Convert.ToString(requst["yjs_jj_n"]);
            model.yjs_jj_y = requst["yjs_jj_y"] == null ? model.yjs_jj_y : Convert.ToByte(requst["yjs_jj_y"]);
            model.yjs_jj_ssjj = requst["yjs_jj_ssjj"] == null ? model.yjs_jj_ssjj : Convert.ToBoolean(requst["yjs_jj_ssjj"]);

            // The ycs_ counts skip both missing and empty values; a present value must be a whole
            // number from 0 to 255, or Convert.ToByte throws.
            model.ycs_yc = requst["ycs_yc"] == null || string.IsNullOrEmpty(requst["ycs_yc"]) ? model.ycs_yc : Convert.ToByte(requst["ycs_yc"]);
            model.ycs_cc = requst["ycs_cc"] == null || string.IsNullOrEmpty(requst["ycs_cc"]) ? model.ycs_cc : Convert.ToByte(requst["ycs_cc"]);
            model.ycs_ydzc = requst["ycs_ydzc"] == null || string.IsNullOrEmpty(requst["ycs_ydzc"]) ? model.ycs_ydzc : Convert.ToByte(requst["ycs_ydzc"]);
            model.ycs_pgc = requst["ycs_pgc"] == null || string.IsNullOrEmpty(requst["ycs_pgc"]) ? model.ycs_pgc : Convert.ToByte(requst["ycs_pgc"]);
            model.ycs_zrlc = requst["ycs_zrlc"] == null || string.IsNullOrEmpty(requst["ycs_zrlc"]) ? model.ycs_zrlc : Convert.ToByte(requst["ycs_zrlc"]);
            model.ycs_rglc = requst["ycs_rglc"] == null || string.IsNullOrEmpty(requst["ycs_rglc"]) ? model.ycs_rglc : Convert.ToByte(requst["ycs_rglc"]);
            model.ycs_ywlc = requst["ycs_ywlc"] == null || string.IsNullOrEmpty(requst["ycs_ywlc"]) ? model.ycs_ywlc : Convert.ToByte(requst["ycs_ywlc"]);
            model.ycs_zqyc = requst["ycs_zqyc"] == null || string.IsNullOrEmpty(requst["ycs_zqyc"]) ? model.ycs_zqyc : Convert.ToByte(requst["ycs_zqyc"]);
            model.ycs_gwy = requst["ycs_gwy"] == null || string.IsNullOrEmpty(requst["ycs_gwy"]) ? model.ycs_gwy : Convert.ToByte(requst["ycs_gwy"]);
            model.ycs_ptt = requst["ycs_ptt"] == null || string.IsNullOrEmpty(requst["ycs_ptt"]) ? model.ycs_ptt : Convert.ToByte(requst["ycs_ptt"]);
            model.ycs_zc = requst["ycs_zc"] == null || string.IsNullOrEmpty(requst["ycs_zc"]) ? model.ycs_zc : Convert.ToByte(requst["ycs_zc"]);
            model.ycs_nc = requst["ycs_nc"] == null || string.IsNullOrEmpty(requst["ycs_nc"]) ? model.ycs_nc : Convert.ToByte(requst["ycs_nc"]);
            model.ycs_ssc = requst["ycs_ssc"] == null || string.IsNullOrEmpty(requst["ycs_ssc"]) ? model.ycs_ssc : Convert.ToByte(requst["ycs_ssc"]);
            model.ycs_st = requst["ycs_st"] == null || string.IsNullOrEmpty(requst["ycs_st"]) ? model.ycs_st : Convert.ToByte(requst["ycs_st"]);
            model.ycs_sc = requst["ycs_sc"] == null || string.IsNullOrEmpty(requst["ycs_sc"]) ? model.ycs_sc : Convert.ToByte(requst["ycs_sc"]);
            model.ycs_xsesw = requst["ycs_xsesw"] == null || string.IsNullOrEmpty(requst["ycs_xsesw"]) ? model.ycs_xsesw : Convert.ToByte(requst["ycs_xsesw"]);
            model.ycs_qxe_sl = requst["ycs_qxe_sl"] == null || string.IsNullOrEmpty(requst["ycs_qxe_sl"]) ? model.ycs_qxe_sl : Convert.ToByte(requst["ycs_qxe_sl"]);
            // Trailing slashes are stripped, so "a/b/" is stored as "a/b".
            model.ycs_qxe_qxys = requst["ycs_qxe_qxys"] == null ? model.ycs_qxe_qxys : Convert.ToString(requst["ycs_qxe_qxys"]).TrimEnd('/');
            model.ycs_mcfmfs = requst["ycs_mcfmfs"] == null ? model.ycs_mcfmfs : Convert.ToString(requst["ycs_mcfmfs"]);
            // Both date fields here use the same GMTToLocal conversion as csrq.
            model.ycs_mcfmsj = requst["ycs_mcfmsj"] == null ? model.ycs_mcfmsj : JString.GMTToLocal(requst["ycs_mcfmsj"]);
            model.ycs_qc_rszzfs = requst["ycs_qc_rszzfs"] == null ? model.ycs_qc_rszzfs : Convert.ToString(requst["ycs_qc_rszzfs"]);
            model.ycs_qc_rszzsj = requst["ycs_qc_rszzsj"] == null ? model.ycs_qc_rszzsj : JString.GMTToLocal(requst["ycs_qc_rszzsj"]);
            model.ycs_qt = requst["ycs_qt"] == null ? model.ycs_qt : Convert.ToString(requst["ycs_qt"]);

            model.bs_grs = requst["bs_grs"] == null ? model.bs_grs : Convert.ToString(requst["bs_grs"]);                                                           //保密个人
            model.bz = requst["bz"] == null ? model.bz : Convert.ToString(requst["bz"]);                                                                           //备注
            // last_modified is always set, even when no request key changed anything.
            model.last_modified = DateTime.Now;                                                                                                                    //最后编辑日期
        }

        /// <summary>
        /// 写入Model对象
        /// </summary>
        public static void grxxWriteModel(JObject ObjPerson, JObject ObjMedical, PatientInfo model)
        {

            // Same overlay rule as the request-based overload, applied to JSON keys: a missing key
            // keeps the stored value.
            model.xm = ObjPerson["xm"] == null ? model.xm.Trim(' ') : Convert.ToString(ObjPerson["xm"]).Trim(' ');                                                                       //姓名
            // Here only a missing xb resets to "女"; an empty string from ObjPerson is stored as
            // is, unlike in the request-based overload.
            model.xb = ObjPerson["xb"] == null ? ("女") : (ObjPerson["xb"]).ToString();                                                                         //性别
            model.sfz_lx = ObjPerson["sfz_lx"] == null ? model.sfz_lx : Convert.ToString(ObjPerson["sfz_lx"]);                                                           //身份证类型
            model.sfz_hm = ObjPerson["sfz_hm"] == null ? model.sfz_hm : Convert.ToString(ObjPerson["sfz_hm"]);                                                           //身份证号码
            if (string.IsNullOrEmpty(model.sfz_lx))
            {
                model.sfz_lx = "居民身份证";
            }
            // csrq is converted directly with Convert.ToDateTime, with no GMTToLocal step, before
            // the ID number fallback below.
            model.csrq = ObjPerson["csrq"] == null ? model.csrq : Convert.ToDateTime(ObjPerson["csrq"]);

            //出生日期 取身份证时 2020-01-17
            if (model.csrq == eroStandComm.DefaultValue.DefaultValueForNullDate && !string.IsNullOrEmpty(model.sfz_hm))
            {
                // Same YYYYMMDD extraction from offsets 6 to 13 as in the request-based overload,
                // with failures ignored.
                try
                {
                    string year = model.sfz_hm.Substring(6, 4);
                    string month = model.sfz_hm.Substring(10, 2);
                    string day = model.sfz_hm.Substring(12, 2);
                    model.csrq = (Convert.ToDateTime(year + "-" + month + "-" + day));
                }
                catch (Exception)
                {
                }
            }

            model.cxfl = ObjPerson["cxfl"] == null ? model.cxfl : Convert.ToString(ObjPerson["cxfl"]);                                                                   //出生分类
            model.czfl = ObjPerson["czfl"] == null ? model.czfl : Convert.ToString(ObjPerson["czfl"]);                                                                   //常住分类
            model.hjfl = ObjPerson["hjfl"] == null ? model.hjfl : Convert.ToString(ObjPerson["hjfl"]);                                                                   //户籍分类
            model.mz = ObjPerson["mz"] == null ? model.mz : Convert.ToString(ObjPerson["mz"]);                                                                           //民族
            model.whcd = ObjPerson["whcd"] == null ? model.whcd : Convert.ToString(ObjPerson["whcd"]);                                                                   //文化程度
            model.gj = ObjPerson["gj"] == null ? model.gj : Convert.ToString(ObjPerson["gj"]);                                                                           //国籍
            // JSON callers send hkdz_dqid and jtzz_dqid instead of the arrdqid keys read from
            // requests, while the stored fallback is still hkdz_arrdqid.
            string hkdz_dqid = ObjPerson["hkdz_dqid"] == null ? model.hkdz_arrdqid : Convert.ToString(ObjPerson["hkdz_dqid"]);                                        //户口地址
            string hkdz_dqid2 = AdminRegionLogic.GetDqid(hkdz_dqid);
            // Region lookups are scoped by model.yhid, so the model must already carry yhid; the
            // static grxxSave sets it on every record it creates.
            AdminRegion dmDq = AdminRegionLogic.GetModel(model.yhid, hkdz_dqid2);
            if (dmDq != null)
            {
                model.hkdz_arrdqid = dmDq.arrdqid;
                model.hkdz_dqid = dmDq.dqid;
                model.hkdz_dqfhmc = dmDq.dqfhmc;
            }
            model.hkdz_mx = ObjPerson["hkdz_mx"] == null ? model.hkdz_mx : Convert.ToString(ObjPerson["hkdz_mx"]);                                                       //户口待详细信息
            // Same home-region fallback to the freshly updated household id as in the
            // request-based overload.
            string jtzz_dqid = ObjPerson["jtzz_dqid"] == null ? (string.IsNullOrEmpty(model.jtzz_arrdqid) ? model.hkdz_arrdqid : model.jtzz_arrdqid) : Convert.ToString(ObjPerson["jtzz_dqid"]);                                       //家庭住址
            string jtzz_dqid2 = AdminRegionLogic.GetDqid(jtzz_dqid);
            AdminRegion dmDq2 = AdminRegionLogic.GetModel(model.yhid, jtzz_dqid2);
            if (dmDq2 != null)
            {
                model.jtzz_arrdqid = dmDq2.arrdqid;
                model.jtzz_dqid = dmDq2.dqid;
                model.jtzz_dqfhmc = dmDq2.dqfhmc;
            }
            model.jtzz_mx = ObjPerson["jtzz_mx"] == null ? model.jtzz_mx : Convert.ToString(ObjPerson["jtzz_mx"]);                                                       //家庭住址(详细描述)

            // With no ObjMedical, none of the yjs_, ycs_ or bs_grs fields are touched.
            if (ObjMedical != null)
            {
                // As in the request-based overload, a present but empty yjs_ byte value is not
                // skipped and must parse.
                model.yjs_cc = ObjMedical["yjs_cc"] == null ? model.yjs_cc : Convert.ToByte(ObjMedical["yjs_cc"]);                                                             //一般健康状况问卷调查月经初潮
                model.yjs_jq = ObjMedical["yjs_jq"] == null ? model.yjs_jq : Convert.ToString(ObjMedical["yjs_jq"]);
                model.yjs_zq = ObjMedical["yjs_zq"] == null ? model.yjs_zq : Convert.ToString(ObjMedical["yjs_zq"]);
                model.yjs_s = ObjMedical["yjs_s"] == null ? model.yjs_s : Convert.ToString(ObjMedical["yjs_s"]);
                model.yjs_l = ObjMedical["yjs_l"] == null ? model.yjs_l : Convert.ToString(ObjMedical["yjs_l"]);
                model.yjs_tj = ObjMedical["yjs_tj"] == null ? model.yjs_tj : Convert.ToString(ObjMedical["yjs_tj"]);
                model.yjs_xk = ObjMedical["yjs_xk"] == null ? model.yjs_xk : Convert.ToString(ObjMedical["yjs_xk"]);
                try
                {
                    // Same boolean-then-"是" fallback for yjs_jj as in the request-based overload.
                    model.yjs_jj = ObjMedical["yjs_jj"] == null ? model.yjs_jj : Convert.ToBoolean(ObjMedical["yjs_jj"]);
                }
                catch (Exception)
                {
                    model.yjs_jj = ObjMedical["yjs_jj"] != null ? ((ObjMedical["yjs_jj"]).ToString() == "是" ? true : false) : model.yjs_jj;
                }
                model.yjs_jj_n = ObjMedical["yjs_jj_n"] == null ? model.yjs_jj_n : Convert.ToString(ObjMedical["yjs_jj_n"]);
                model.yjs_jj_y = ObjMedical["yjs_jj_y"] == null ? model.yjs_jj_y : Convert.ToByte(ObjMedical["yjs_jj_y"]);
                model.yjs_jj_ssjj = ObjMedical["yjs_jj_ssjj"] == null ? model.yjs_jj_ssjj : Convert.ToBoolean(ObjMedical["yjs_jj_ssjj"]);

                // The counts call ToString so that empty values, as well as missing keys, keep the
                // stored number.
                model.ycs_yc = ObjMedical["ycs_yc"] == null || string.IsNullOrEmpty(ObjMedical["ycs_yc"].ToString()) ? model.ycs_yc : Convert.ToByte(ObjMedical["ycs_yc"]);
                model.ycs_cc = ObjMedical["ycs_cc"] == null || string.IsNullOrEmpty(ObjMedical["ycs_cc"].ToString()) ? model.ycs_cc : Convert.ToByte(ObjMedical["ycs_cc"]);
                model.ycs_ydzc = ObjMedical["ycs_ydzc"] == null || string.IsNullOrEmpty(ObjMedical["ycs_ydzc"].ToString()) ? model.ycs_ydzc : Convert.ToByte(ObjMedical["ycs_ydzc"]);
                model.ycs_pgc = ObjMedical["ycs_pgc"] == null || string.IsNullOrEmpty(ObjMedical["ycs_pgc"].ToString()) ? model.ycs_pgc : Convert.ToByte(ObjMedical["ycs_pgc"]);
                model.ycs_zrlc = ObjMedical["ycs_zrlc"] == null || string.IsNullOrEmpty(ObjMedical["ycs_zrlc"].ToString()) ? model.ycs_zrlc : Convert.ToByte(ObjMedical["ycs_zrlc"]);
                model.ycs_rglc = ObjMedical["ycs_rglc"] == null || string.IsNullOrEmpty(ObjMedical["ycs_rglc"].ToString()) ? model.ycs_rglc : Convert.ToByte(ObjMedical["ycs_rglc"]);
                model.ycs_ywlc = ObjMedical["ycs_ywlc"] == null || string.IsNullOrEmpty(ObjMedical["ycs_ywlc"].ToString()) ? model.ycs_ywlc : Convert.ToByte(ObjMedical["ycs_ywlc"]);
                model.ycs_zqyc = ObjMedical["ycs_zqyc"] == null || string.IsNullOrEmpty(ObjMedical["ycs_zqyc"].ToString()) ? model.ycs_zqyc : Convert.ToByte(ObjMedical["ycs_zqyc"]);
                model.ycs_gwy = ObjMedical["ycs_gwy"] == null || string.IsNullOrEmpty(ObjMedical["ycs_gwy"].ToString()) ? model.ycs_gwy : Convert.ToByte(ObjMedical["ycs_gwy"]);
                model.ycs_ptt = ObjMedical["ycs_ptt"] == null || string.IsNullOrEmpty(ObjMedical["ycs_ptt"].ToString()) ? model.ycs_ptt : Convert.ToByte(ObjMedical["ycs_ptt"]);
                model.ycs_zc = ObjMedical["ycs_zc"] == null || string.IsNullOrEmpty(ObjMedical["ycs_zc"].ToString()) ? model.ycs_zc : Convert.ToByte(ObjMedical["ycs_zc"]);
                model.ycs_nc = ObjMedical["ycs_nc"] == null || string.IsNullOrEmpty(ObjMedical["ycs_nc"].ToString()) ? model.ycs_nc : Convert.ToByte(ObjMedical["ycs_nc"]);
                model.ycs_ssc = ObjMedical["ycs_ssc"] == null || string.IsNullOrEmpty(ObjMedical["ycs_ssc"].ToString()) ? model.ycs_ssc : Convert.ToByte(ObjMedical["ycs_ssc"]);
                model.ycs_st = ObjMedical["ycs_st"] == null || string.IsNullOrEmpty(ObjMedical["ycs_st"].ToString()) ? model.ycs_st : Convert.ToByte(ObjMedical["ycs_st"]);
                model.ycs_sc = ObjMedical["ycs_sc"] == null || string.IsNullOrEmpty(ObjMedical["ycs_sc"].ToString()) ? model.ycs_sc : Convert.ToByte(ObjMedical["ycs_sc"]);
                model.ycs_xsesw = ObjMedical["ycs_xsesw"] == null || string.IsNullOrEmpty(ObjMedical["ycs_xsesw"].ToString()) ? model.ycs_xsesw : Convert.ToByte(ObjMedical["ycs_xsesw"]);
                model.ycs_qxe_sl = ObjMedical["ycs_qxe_sl"] == null || string.IsNullOrEmpty(ObjMedical["ycs_qxe_sl"].ToString()) ? model.ycs_qxe_sl : Convert.ToByte(ObjMedical["ycs_qxe_sl"]);
                model.ycs_qxe_qxys = ObjMedical["ycs_qxe_qxys"] == null ? model.ycs_qxe_qxys : Convert.ToString(ObjMedical["ycs_qxe_qxys"]).TrimEnd('/');
                model.ycs_mcfmfs = ObjMedical["ycs_mcfmfs"] == null ? model.ycs_mcfmfs : Convert.ToString(ObjMedical["ycs_mcfmfs"]);
                // Both date fields keep their stored value on a missing or empty token; otherwise
                // they go through Convert.ToDateTime.
                model.ycs_mcfmsj = ObjMedical["ycs_mcfmsj"] == null ? model.ycs_mcfmsj : string.IsNullOrEmpty(ObjMedical["ycs_mcfmsj"].ToString()) ? model.ycs_mcfmsj : Convert.ToDateTime(ObjMedical["ycs_mcfmsj"]);
                model.ycs_qc_rszzfs = ObjMedical["ycs_qc_rszzfs"] == null ? model.ycs_qc_rszzfs : Convert.ToString(ObjMedical["ycs_qc_rszzfs"]);
                model.ycs_qc_rszzsj = ObjMedical["ycs_qc_rszzsj"] == null ? model.ycs_qc_rszzsj : string.IsNullOrEmpty(ObjMedical["ycs_qc_rszzsj"].ToString()) ? model.ycs_qc_rszzsj : Convert.ToDateTime(ObjMedical["ycs_qc_rszzsj"]);
                model.ycs_qt = ObjMedical["ycs_qt"] == null ? model.ycs_qt : Convert.ToString(ObjMedical["ycs_qt"]);

                model.bs_grs = ObjMedical["bs_grs"] == null ? model.bs_grs : Convert.ToString(ObjMedical["bs_grs"]);                                                           //保密个人
            }
            // bz is read from ObjPerson outside the medical block, so it is updated even when
            // ObjMedical is null.
            model.bz = ObjPerson["bz"] == null ? model.bz : Convert.ToString(ObjPerson["bz"]);                                                                           //备注
            model.last_modified = DateTime.Now;                                                                                                                    //最后编辑日期
        }
    
        /// <summary>
        /// 根据身份证号是否存在
        /// </summary>
        /// <param name="sfz_hm">身份证号码</param>
        /// <returns>不存在返回NULL</returns>
        public PatientInfo grxxExsitGrid(string sfz_hm)
        {
            // A null sfz_hm is searched as an empty string, and single quotes are doubled inside
            // the filter literal.
            PatientInfo model = null;
            List<PatientInfo> listModel = PersonRecordRepository.GetModelFilter(Czy.yhid, " and zt=0 and sfz_hm='" + (sfz_hm ?? string.Empty).Replace("'", "''") + "'");
            // When several rows share the number, only the first one in the returned list is used.
            if (listModel.Count > 0)
            {
                model = listModel[0];
            }

            return model;
        }

        /// <summary>
        /// 根据身份证号是否存在
        /// </summary>
        /// <param name="yhid">操作员ID</param>
        /// <param name="sfz_hm">身份证号码</param>
        /// <returns>不存在返回NULL</returns>
        public static PatientInfo grxxExsitGrid(string yhid, string sfz_hm)
        {
            PatientInfo model = null;
            // Static counterpart of the method above, scoped by the given yhid instead of Czy,
            // with the same first-match and null-when-absent result.
            List<PatientInfo> listModel = PersonRecordRepository.GetModelFilter(yhid, " and zt=0 and sfz_hm='" + (sfz_hm ?? string.Empty).Replace("'", "''") + "'");
            if (listModel.Count > 0)
            {
                model = listModel[0];
            }

            return model;
        }
    }
}
