/*
 * Handles one nursing-record request for an admitted mother. It can build the initial form
 * payload, save a record together with its special-sign, intake/output, catheter and newborn
 * sub-lists, soft-delete a record and its children, or load a stored record. Each public method
 * reads its parameters from the captured HttpRequest and scopes lookups by the operator's yhid,
 * dwid and ryid. Each records its outcome in strCode and strMsg, puts any data in _json, and
 * returns all three through JString.CallBackCode. Data writes are gathered into one list and run
 * in a single ExecuteSqlTran call; audit statements are gathered into a second list and run on a
 * background Task. Because these fields hold the result of a call, a second call on the same
 * instance starts from the first call's code, message and output.
 */
using eroStandComm;
using JGeneral;
using JDBGeneral;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Collections.Generic;
using System.Linq;
using Data2;
using DataAccess;
using System.Text;
using System.Threading.Tasks;

namespace AppYcf
{
    /// <summary>
    /// Each public method is one endpoint and ends in a single CallBackCode return. The only
    /// exceptions are early exits for a discharged patient, a missing admission record, or a
    /// labour-stage process, which return the same shape with the failure code.
    /// </summary>
    public class NursingRecord
    {
        /// <summary>
        /// The operator whose yhid, dwid, ksid, ksmc and ryid scope every lookup, stamp new rows
        /// and decide the ownership checks in save and delete.
        /// </summary>
        loginCzy Czy;
        HttpRequest requst;
        /// <summary>
        /// Set to the failure code in the constructor and moved to StatusCode._200 only on success
        /// paths. Any early return, permission refusal or caught exception therefore reports
        /// failure.
        /// </summary>
        string strCode = string.Empty;
        /// <summary>
        /// Also works as the validation flag in save: once any check writes a message, no later SQL
        /// is queued and the transaction is not run.
        /// </summary>
        string strMsg = string.Empty;
        /// <summary>
        /// Holds the data part of the response. Callers pass it through TrimEnd(',') so the
        /// trailing comma that save appends after its object is dropped.
        /// </summary>
        private StringBuilder _json = new StringBuilder();


        /// <summary>
        /// Runs outside any try block, so a non-null _Czy that is not a loginCzy throws an
        /// InvalidCastException straight to the caller. A null _Czy means the operator is loaded
        /// from the czyid and czy_ksid request parameters instead.
        /// </summary>
        public NursingRecord(System.Web.HttpRequest res, object _Czy)
        {
            this.requst = res;
            // Start pessimistic: only a method that completes its work replaces this code.
            this.strCode = StatusCode._400;
            this.strMsg = string.Empty;
            if (_Czy != null)
            {
                this.Czy = (loginCzy)_Czy;
            }
            else
            {
                // With no operator object supplied, the request itself must carry czyid and
                // czy_ksid for the lookup.
                this.Czy = bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }
        }

        /// <summary>
        /// 初始化护理记录对象
        /// </summary>
        /// <returns></returns>
        public string hljlInit()
        {
            // Builds the form object returned to the client, with sections hljl, crl, dg and xsehl
            // plus the flags fmdj, bycf and objXse. Nothing is written to the database here; a new
            // record is only prepared in memory with defaults.
            try
            {
                var ckid = requst["ckid"];
                var hlid = requst["hlid"];
                var crid = requst["crid"];
                var APPTYPE = requst["APPTYPE"];
                // Doubles single quotes so hlid can sit inside the quoted literal of the
                // concatenated crl and dg queries; a null hlid becomes an empty string. With an
                // empty hlid those queries match only rows whose hlid is empty.
                var hlidSql = (hlid ?? string.Empty).Replace("'", "''");

                // _j gathers the newborn objects of every newborn for objXse. _ja is reused by
                // each section and reset to a new array before each one, so sections never share
                // rows.
                JArray _j = new JArray();
                JArray _ja = new JArray();
                DataTable dt = new DataTable();

                //产妇对象
                AdmissionRecord rydj = AdmissionRecordLogic.GetModel(Czy.yhid, ckid);
                // A missing or empty activeKey means the full form, "hljl".
                var activeKey = string.IsNullOrEmpty(requst["activeKey"]) ? "hljl" : requst["activeKey"];
                bool isFm = false;
                if (rydj != null)
                {
                    // Decide which sections are filled. With activeKey "hljl", the hljl, crl and
                    // dg sections are filled, and xsehl only if rydj.fmdj is true. With "crl",
                    // only crl is filled, and the other sections are still emitted but with empty
                    // dataSource arrays.
                    bool cx_kx = activeKey == "hljl" ? true : false;//常规护理开关
                    bool cx_crl = activeKey == "crl" || activeKey == "hljl" ? true : false;//出入量开关
                    bool cx_dg = activeKey == "dg" || activeKey == "hljl" ? true : false;//导管开关
                    bool cx_xse = activeKey == "xse" || (activeKey == "hljl" && rydj.fmdj) ? true : false;  //新生儿护理开关,常规护理时仅分娩后需要
                    // bycf is true when daid is non-empty and not "未建档". The next check also makes
                    // it true when mcyj holds a real date rather than the null-date default. The
                    // flag is only passed to the client.
                    bool cx_bycf = rydj.daid != "未建档" && !string.IsNullOrEmpty(rydj.daid) ? true : false;//是否不孕不育产妇

                    if (!cx_bycf && rydj.mcyj != DefaultValue.DefaultValueForNullDate)  //无孕史且指标已录入末次月经
                    {
                        cx_bycf = true;
                    }

                    JObject _j_rydj = new JObject();
                    // A discharged patient ends the call here with the failure code and empty
                    // data, before any section is built.
                    if (rydj.cy)
                    {
                        strMsg = "该病人已办理出院";
                        return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
                    }

                    //常规护理
                    JObject _j_cgzl = new JObject();
                    _ja = new JArray();

                    if (cx_kx)
                    {
                        // Editing an existing record: the stored entity is serialized as the
                        // section, and its special-sign rows are attached as dataSource.
                        var model = NursingRecordRepository.GetModel(Czy.yhid, hlid);
                        if (model != null)
                        {
                            _j_cgzl = (JObject)JsonConvert.DeserializeObject(JsonHelper.SerializeObject(model));
                            // Special-sign rows are linked through dyb set to the table name and
                            // dybid set to the record's hlid. Only zt=0 rows are read, and sjid is
                            // aliased as key for the client list.
                            dt = DbHelper.Query("select sjid as [key],* from " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_cqjc_teqk where zt=0 and dyb='sj_ycf_ck_hljl' and dybid='" + model.hlid + "' and yhid='" + model.yhid + "'").Tables[0];
                            dt.Dispose();
                            if (dt.Rows.Count > 0)
                            {
                                _ja = (JArray)JsonConvert.DeserializeObject(JsonHelper.SerializeObject(dt));
                            }
                            _j_cgzl.Add("process", rydj.process);
                        }
                        else
                        {
                            // No stored record: a default entity is prepared for the form. Its
                            // hlid stays empty, so a later save treats it as an add.
                            model = new NursingRecordEntity();
                            model.ckid = rydj.ckid;
                            model.hlid = "";
                            model.ksid = Czy.ksid;
                            model.hlsj = DateTime.Now;
                            // The next nursing time defaults to exactly one day after now.
                            model.hlsj_xc = DateTime.Now.AddDays(1);
                            model.hlhsid = Czy.ryid;
                            model.zyh = rydj.ry_zyh;
                            model.bfh = rydj.ry_bfh;
                            model.bch = rydj.ry_bch;

                            model.el = "无";
                            model.sz = "清晰";
                            model.bq = "稳定";
                            model.qx = "良好";
                            model.smqk = "良好";
                            model.hlzd = "饮食指导,心理疏导";//护理指导

                            model.mrwy_pfjc = "有";
                            model.mrwy_zsx = "有";
                            model.mrwy_myts = "有";
                            model.mrwy_axbr = "有";
                            model.mrwy_cmrwy = "有";
                            model.mrwy_wnpnznf = "有";
                            model.mrwy_przszq = "有";
                            model.mrwy_znsfzq = "有";

                            string yz_tips = string.Empty;
                            int yz = 0;
                            string yz_str = string.Empty;

                            // The yz text is chosen in order. After delivery it counts days since
                            // fmrq (for example "产后3天" when yz_tips is 3). Otherwise, if mcyj is
                            // set, it counts weeks since mcyj as "孕N周". Otherwise it counts days
                            // since admission as "入院N天". The numeric yz goes to yz2.
                            if (rydj.fmdj)
                            {
                                JString.GetYzNlYl("day", rydj.fmrq, DateTime.Now, out yz_tips, out yz, out yz_str);
                                // The text built here replaces whatever yz_str GetYzNlYl produced;
                                // only yz_tips feeds the label.
                                yz_str = "产后" + yz_tips + "天";
                            }
                            else if (!rydj.fmdj && rydj.mcyj != DefaultValue.DefaultValueForNullDate)  //无孕史且指标已录入末次月经
                            {
                                JString.GetYzNlYl("yz", rydj.mcyj, DateTime.Now, out yz_tips, out yz, out yz_str);
                                yz_str = "孕" + yz_tips + "周";
                            }
                            else
                            {
                                JString.GetYzNlYl("day", rydj.ryrq, DateTime.Now, out yz_tips, out yz, out yz_str);
                                yz_str = "入院" + yz_tips + "天";
                            }
                            model.yz = yz_str;
                            model.yz2 = yz;
                            model.hlsj = DateTime.Now;

                            string fmfs = string.Empty;
                            // The delivery method fmfs drives the post-delivery defaults below.
                            // Without a delivery record, fmfs stays empty and membrane and
                            // amniotic-fluid defaults are filled in instead.
                            DeliveryRecord fmdj = bSjycfckfmdj.GetModel(Czy.yhid, rydj.ckid);
                            if (fmdj != null)
                            {
                                fmfs = fmdj.fmfs;
                            }
                            else
                            {
                                model.tm = "未破";
                                model.gs = "无";
                                model.ys_l = "多";
                                model.ys_xz = "清";
                            }

                            model.zgss = "好";
                            model.pq = "无";
                            model.fz = "无";
                            // When fmfs contains "自然", the natural-delivery defaults are used; any
                            // other value, including the empty string when no delivery record
                            // exists, selects the other branch.
                            model.skqk = fmfs.IndexOf("自然") > -1 ? "无伤口" : "未见异常";
                            model.rf_rz = "多";
                            model.rf_rfzt = "无";
                            model.el = fmfs.IndexOf("自然") > -1 ? "无" : "血性恶露";
                            model.hdqk = fmfs.IndexOf("自然") > -1 ? "良好" : "差";
                            model.jsqk = fmfs.IndexOf("自然") > -1 ? "流质" : "无";

                            // isFm becomes true only when the mother has delivered and fmrq is not
                            // later than hlsj. For example, fmrq yesterday with hlsj now gives
                            // "产后"; no delivery gives "产前".
                            if (rydj.fmdj)
                            {
                                if (DateTime.Compare(rydj.fmrq, model.hlsj) <= 0)
                                {
                                    isFm = true;
                                }
                            }

                            model.hlsd = isFm ? "产后" : "产前";

                            _j_cgzl = (JObject)JsonConvert.DeserializeObject(JsonHelper.SerializeObject(model));
                            // Sends an empty tm_pmsj so the client shows a blank field instead of
                            // the entity's default date.
                            _j_cgzl["tm_pmsj"] = "";
                            _j_cgzl.Add("process", rydj.process);
                        }
                    }
                    else
                    {
                        // With the routine section off, only ckid and hlid are sent so the client
                        // can still tie the other sections to this record.
                        _j_cgzl.Add("ckid", rydj.ckid);
                        _j_cgzl.Add("hlid", hlid);
                    }

                    // dataSource holds the special-sign rows, or an empty array for a new record
                    // or a section that is off.
                    _j_cgzl.Add("dataSource", _ja);
                    _j_rydj.Add("hljl", _j_cgzl);

                    //出入量
                    JObject _j_crl = new JObject();
                    _ja = new JArray();

                    if (cx_crl)
                    {
                        // Reads the intake/output rows of this admission and record, with crid
                        // aliased as key.
                        dt = DbHelper.Query("select crid as [key],* from " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_ck_hljl_crl where zt=0 and ckid='" + rydj.ckid + "' and hlid='" + hlidSql + "'").Tables[0];
                        dt.Dispose();
                        // With rows and APPTYPE "PC", the section gets the first row's jlsj and
                        // jlhsid plus all rows. With rows and any other APPTYPE, it gets only the
                        // rows. With no rows, it gets the current time and the operator's ryid as
                        // defaults for the first entry.
                        if (dt.Rows.Count > 0)//有数据的先显示本次记录人及记录时间
                        {
                            if (APPTYPE == "PC")  //网页端调用
                            {
                                _j_crl.Add("crl_jlsj", dt.Rows[0]["jlsj"].ToString());
                                _j_crl.Add("crl_jlhsid", dt.Rows[0]["jlhsid"].ToString());
                                _ja = (JArray)JsonConvert.DeserializeObject(JsonHelper.SerializeObject(dt));
                            }
                        }
                        if (dt.Rows.Count > 0 && APPTYPE != "PC")//有数据的显示即往数据
                        {
                            _ja = (JArray)JsonConvert.DeserializeObject(JsonHelper.SerializeObject(dt));
                        }
                        else if (dt.Rows.Count == 0)//没有数据的反之第一条采用本次记录时间作为该条数据ID
                        {
                            _j_crl.Add("crl_jlsj", DateTime.Now);
                            _j_crl.Add("crl_jlhsid", Czy.ryid);
                        }
                    }

                    _j_crl.Add("dataSource", _ja);
                    _j_rydj.Add("crl", _j_crl);

                    //导管
                    JObject _j_dg = new JObject();
                    _ja = new JArray();
                    if (cx_dg)
                    {
                        // Same three cases as intake/output, applied to the catheter rows: PC with
                        // rows, non-PC with rows, or no rows.
                        dt = DbHelper.Query("select sjid as [key],* from " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_ck_hljl_dg where zt=0 and ckid='" + rydj.ckid + "' and hlid='" + hlidSql + "'").Tables[0];
                        dt.Dispose();
                        if (dt.Rows.Count > 0)//有数据的先显示本次记录人及记录时间
                        {
                            if (APPTYPE == "PC")  //网页端调用
                            {
                                _j_dg.Add("dg_jlsj", dt.Rows[0]["jlsj"].ToString());
                                _j_dg.Add("dg_jlhsid", dt.Rows[0]["jlhsid"].ToString());
                                _ja = (JArray)JsonConvert.DeserializeObject(JsonHelper.SerializeObject(dt));
                            }
                        }
                        if (dt.Rows.Count > 0 && APPTYPE != "PC")//有数据的显示即往数据
                        {
                            _ja = (JArray)JsonConvert.DeserializeObject(JsonHelper.SerializeObject(dt));
                        }
                        else if (dt.Rows.Count == 0)//没有数据的反之第一条采用本次记录时间作为该条数据ID
                        {
                            _j_dg.Add("dg_jlsj", DateTime.Now);
                            _j_dg.Add("dg_jlhsid", Czy.ryid);
                        }
                    }

                    _j_dg.Add("dataSource", _ja);
                    _j_rydj.Add("dg", _j_dg);

                    JObject _j_xsehl = new JObject();
                    _ja = new JArray();
                    //新生儿
                    if (cx_xse)
                    {
                        // These out values are overwritten for each newborn. After the loop they
                        // hold the last newborn's values, or default(DateTime) and empty strings
                        // when the admission has no newborns.
                        DateTime xse_hlsj = default(DateTime), xse_hlsj_xc = default(DateTime);
                        string xse_hlksid = string.Empty, xse_hlrid = string.Empty;

                        NewbornNursingHandler hl = new NewbornNursingHandler(this.requst, this.Czy);

                        // The filter text is appended to the lookup's own conditions, limiting
                        // newborns to this admission.
                        IList<Data2.NewbornRecord> xsedjList = bSjycfckxsedj.GetModelFilter(Czy.yhid, " and ckid='" + rydj.ckid + "'");
                        foreach (var item in xsedjList)
                        {
                            // Each newborn's nursing object goes both into the section's
                            // dataSource and into the combined objXse array.
                            JObject dataSource = hl.XsehlObjInit(rydj.ckid, "", "sj_ycf_ck_hljl", hlid, item, out xse_hlsj, out xse_hlsj_xc, out xse_hlksid, out xse_hlrid);
                            _ja.Add(dataSource);
                            _j.Add(dataSource);
                        }
                        _j_xsehl.Add("xse_hlsj", xse_hlsj);
                        _j_xsehl.Add("xse_hlsj_xc", xse_hlsj_xc);
                        _j_xsehl.Add("xse_hlksid", xse_hlksid);
                        _j_xsehl.Add("xse_hlrid", xse_hlrid);
                        _j_xsehl.Add("dataSource", _ja);
                    }

                    _j_rydj.Add("xsehl", _j_xsehl);
                    _j_rydj.Add("fmdj", rydj.fmdj);
                    _j_rydj.Add("bycf", cx_bycf);
                    _j_rydj.Add("objXse", _j);

                    // The payload is serialized once at the end, so _json stays empty on every
                    // path that fails earlier.
                    _json.Append(JsonHelper.SerializeObject(_j_rydj));

                    strCode = StatusCode._200;
                    strMsg = "数据读取成功";
                }
                else
                {
                    // An unknown ckid keeps the failure code and returns no data.
                    strMsg = "没有找到病人的入院记录";
                }
            }
            catch (Exception ex)
            {
                // Any exception, including a failed query or a cast of deserialized JSON, is
                // reported as the message text with the failure code kept.
                strMsg = JGeneral.JString.ReplaceAll(ex.Message.ToString());
            }

            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 产妇护理提交,包含新生儿护理提交
        /// </summary>
        /// <returns></returns>
        public string hljlSaveCallBack()
        {
            // Save flow: check permission, load the record and admission, refuse discharged or
            // labour-stage patients, and copy request fields onto the record. Next, queue
            // special-sign, labour-transition, record, intake/output, catheter and newborn SQL.
            // Finally, commit everything in one transaction only if no validation message was set.
            try
            {
                var hlid = requst["hlid"];
                var ckid = requst["ckid"];
                // An empty hlid means add. The flag is also forced to true later when an hlid is
                // given but no stored record matches it.
                bool isAdd = string.IsNullOrEmpty(hlid) ? true : false;
                var APPTYPE = requst["APPTYPE"];

                //附加执行的语句
                ArrayList ListSql = new ArrayList();
                ArrayList ListRz = new ArrayList();

                //权限判断
                if (bLoginCzy.AppCheckOperator(this.Czy, "sj_ycf_ck_hljl", JGeneral.JString.boolToCzfs(isAdd), ref this.strCode, ref this.strMsg))
                {
                    //获取修改对象
                    NursingRecordEntity model = NursingRecordRepository.GetModel(Czy.yhid, hlid);

                    //获取产妇信息
                    AdmissionRecord rydj = AdmissionRecordLogic.GetModel(Czy.yhid, ckid);

                    // Reached only when AppCheckOperator allows the add or edit. Otherwise it has
                    // already written the code and message through ref, and the method falls
                    // through to the final return.
                    if (rydj != null)
                    {
                        // The three refusals below return at once with the failure code, before
                        // anything is queued.
                        if (rydj.cy)
                        {
                            strMsg = "病人已出院";
                            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
                        }

                        // Records whose process is "临产" or contains "产程" must be kept in the
                        // labour-observation register, so nursing saves are refused for them.
                        if (rydj.process == "临产")
                        {
                            strMsg = "请在产程观察登记记录产程数";
                            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
                        }

                        if (rydj.process.IndexOf("产程") > -1)
                        {
                            strMsg = "请在产程观察登记记录产程数";
                            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
                        }

                        // A new record gets a fresh hlid from GetTableid for the operator's dwid
                        // and starts as valid. The sub-lists below link to model.hlid, so they
                        // attach to this new id.
                        if (model == null)
                        {
                            isAdd = true;
                            model = new NursingRecordEntity();
                            model.yhid = Czy.yhid;
                            model.hlid = JImportData.GetTableid(Czy.dwid);
                            model.ckid = rydj.ckid;
                            model.grid = rydj.grid;
                            model.dwid = Czy.dwid;
                            model.zt = (byte)eZt.valid;
                        }
                        else
                        {
                            // The edit audit entry is built before hljlWriteModel changes the
                            // entity, so it is taken from the stored values.
                            ListRz.Add(bRzsjycfckhljl.WrieteRzSql(model, this.Czy, "edit", "护理记录修改"));
                        }

                        // Applies the request fields. hlsj, gs and gkkd set here drive the
                        // validation and the labour transition that follow.
                        this.hljlWriteModel(model, rydj);

                        #region 特殊体征
                        // teqkSave sorts the submitted special-sign list into new and changed
                        // items. New items get insert SQL and an add audit entry. Changed items
                        // add only an edit audit entry to ListRz.
                        if (!string.IsNullOrEmpty(this.requst["teqklist"]))
                        {
                            List<ExamSpecialItem> addlist = new List<ExamSpecialItem>();
                            List<ExamSpecialItem> updatelist = new List<ExamSpecialItem>();
                            SpecialConditionHandler teqk = new SpecialConditionHandler(this.requst, this.Czy);
                            teqk.teqkSave(rydj.daid, "sj_ycf_ck_hljl", model.hlid, this.requst["teqklist"], out addlist, out updatelist);
                            foreach (var item in addlist)
                            {
                                ListSql.Add(FetusConditionRepository.InsertUpdateSqlForValue(item));
                                ListRz.Add(FetusConditionLogRepository.WrieteRzSql(item, this.Czy, "add", "护理记录提交"));
                            }
                            foreach (var item in updatelist)
                            {
                                ListRz.Add(FetusConditionLogRepository.WrieteRzSql(item, this.Czy, "edit", "护理记录提交"));
                            }
                        }
                        #endregion

                        //规律宫缩且宫颈开口>=3cm时转入临产,并生成第一产程数据
                        if (model.gs == "规律" && model.gkkd >= 3)
                        {
                            // Regular contractions with gkkd of at least 3 move the admission to
                            // "临产". For example, gkkd 3.0 qualifies and 2.5 does not. The
                            // admission audit is queued in ListSql before process changes,
                            // followed by the admission update and a first labour-stage row built
                            // from this record. These statements are still dropped if validation
                            // fails below.
                            ListSql.Add(bRzsjycfckrydj.WrieteRzSql(rydj, this.Czy, "edit", "规律宫缩,宫颈开口>=3cm"));
                            rydj.process = "临产";
                            ListSql.Add(AdmissionRecordLogic.UpdateSql(rydj));
                            LaborStageHandler ccjl = new LaborStageHandler(this.requst, this.Czy);
                            Data2.LaborProgressEntity model_ccjl = ccjl.ccjlSave(model);
                            ListSql.Add(bSjycfckccjl.AddSql(model_ccjl));
                            ListRz.Add(bRzsjycfckccjl.WrieteRzSql(model_ccjl, this.Czy, "add", "规律宫缩,宫颈开口>=3cm,生成第一产程数据"));
                        }

                        // Checked in order, with the first failure setting the message: hlzd is
                        // empty, hlxg is empty, or hlsj is later than the server time. Any message
                        // blocks the record SQL and the final commit.
                        if (string.IsNullOrEmpty(model.hlzd))
                        {
                            this.strMsg = "护理指导不能为空";
                        }
                        else if (string.IsNullOrEmpty(model.hlxg))
                        {
                            this.strMsg = "护理效果不能为空";
                        }
                        else if (DateTime.Compare(model.hlsj, DateTime.Now) > 0)  //护理时间与服务器时间校验
                        {
                            this.strMsg = "护理时间不能大于当前时间";
                        }

                        if (string.IsNullOrEmpty(this.strMsg))
                        {
                            // An edit queues no audit entry here because its snapshot was taken
                            // before the fields were applied.
                            if (isAdd)
                            {
                                ListSql.Add(NursingRecordRepository.AddSql(model));
                                ListRz.Add(bRzsjycfckhljl.WrieteRzSql(model, this.Czy, "add", "护理记录提交"));
                            }
                            else
                            {
                                ListSql.Add(NursingRecordRepository.UpdateSql(model));
                            }
                        }

                        #region 出入量处理
                        // Intake/output items are saved against model.hlid and the admission's
                        // ckid. New items get insert SQL. For changed items only the edit audit
                        // statement is queued, and it goes into ListSql, so it commits with the
                        // transaction.
                        if (!string.IsNullOrEmpty(this.requst["crllist"]))
                        {
                            IntakeRecordHandler crl = new IntakeRecordHandler(this.requst, this.Czy);
                            List<Data2.IntakeOutputEntity> addlist = new List<IntakeOutputEntity>();
                            List<Data2.IntakeOutputEntity> updatelist = new List<IntakeOutputEntity>();
                            crl.crlSave(model.hlid, rydj.ckid, this.requst["crllist"], out addlist, out updatelist);
                            foreach (var item in addlist)
                            {
                                ListSql.Add(IntakeRecordLogic.InsertUpdateSqlForValue(item));
                            }
                            foreach (var item in updatelist)
                            {
                                ListSql.Add(IntakeLogLogic.WrieteRzSql(item, this.Czy, "edit", "出入量记录提交"));
                            }
                        }
                        #endregion

                        #region 导管处理
                        // Catheter items follow the same pattern as intake/output. New items get
                        // insert SQL, and changed items contribute an edit audit statement inside
                        // ListSql.
                        if (!string.IsNullOrEmpty(this.requst["dglist"]))
                        {
                            DrainageRecordHandler dg = new DrainageRecordHandler(this.requst, this.Czy);
                            List<Data2.CatheterEntity> addlist = new List<CatheterEntity>();
                            List<Data2.CatheterEntity> updatelist = new List<CatheterEntity>();
                            dg.dgSave(model.hlid, rydj.ckid, this.requst["dglist"], out addlist, out updatelist);
                            foreach (var item in addlist)
                            {
                                ListSql.Add(DrainageRecordLogic.InsertUpdateSqlForValue(item));
                            }
                            foreach (var item in updatelist)
                            {
                                ListSql.Add(DrainageLogLogic.WrieteRzSql(item, this.Czy, "edit", "导管记录提交"));
                            }
                        } 
                        #endregion

                        #region 新生儿护理提交
                        //传入新生儿护理时间,或者非网页端调用时进入
                        if (!string.IsNullOrEmpty(this.requst["xse_hlsj"]) || APPTYPE != "PC")
                        {
                            // Newborns are processed in tc order. This block runs when xse_hlsj is
                            // supplied or the caller is not PC.
                            var xsedjList = bSjycfckxsedj.GetModelFilter(Czy.yhid, " and ckid='" + rydj.ckid + "' order by tc asc");
                            if (xsedjList.Count > 0)
                            {
                                NewbornNursingHandler hl = new NewbornNursingHandler(this.requst, this.Czy);
                                foreach (var item in xsedjList)
                                {
                                    bool append = false;
                                    // xsehlSave returns the newborn nursing row for this record.
                                    // append tells whether it must be inserted even though the
                                    // mother's record is being edited.
                                    var xsehl = hl.xsehlSave(model.hlid, "sj_ycf_ck_hljl", model.hlid, item, out append);

                                    // When editing, any stored newborn row is audited before the
                                    // update so the log holds its earlier values.
                                    if (!isAdd)
                                    {
                                        var xsehlModel = bSjycfckhljlxsehl.GetModel(Czy.yhid, xsehl.hlid, xsehl.etid);
                                        if (xsehlModel != null)
                                        {
                                            ListRz.Add(bRzsjycfckhljlxsehl.WrieteRzSql(xsehlModel, this.Czy, "edit", "新生儿护理记录修改"));
                                        }
                                    }

                                    // A newborn row from another dwid, entered by another nurse,
                                    // or timed in the future sets a message. That message skips
                                    // SQL for this and every later newborn and blocks the whole
                                    // commit, because strMsg is never cleared.
                                    if (xsehl.dwid != Czy.dwid)
                                    {
                                        this.strMsg = "非本单位数据不能操作";
                                    }
                                    else if (xsehl.hlrid != Czy.ryid)
                                    {
                                        this.strMsg = "非录入人员不能操作";
                                    }
                                    else if (DateTime.Compare(xsehl.hlsj, DateTime.Now) > 0)  //护理时间与服务器时间校验
                                    {
                                        this.strMsg = "护理时间不能大于当前时间";
                                    }

                                    if (string.IsNullOrEmpty(this.strMsg))
                                    {
                                        // Inserted when the mother's record is new or xsehlSave
                                        // asked to append; otherwise the stored row is updated.
                                        if (isAdd || append)
                                        {
                                            ListSql.Add(bSjycfckhljlxsehl.AddSql(xsehl));
                                            ListRz.Add(bRzsjycfckhljlxsehl.WrieteRzSql(xsehl, this.Czy, "add", "新生儿护理记录提交"));
                                        }
                                        else
                                        {
                                            ListSql.Add(bSjycfckhljlxsehl.UpdateSql(xsehl));
                                        }
                                    }
                                }
                            }
                        }
                        #endregion

                        // Nothing queued in ListSql runs unless every check above left the message
                        // empty.
                        if (string.IsNullOrEmpty(this.strMsg))
                        {
                            if (ListSql.Count > 0)
                            {
                                // All data statements commit together. If this throws, the catch
                                // reports the error and the code stays at failure.
                                DbHelper.ExecuteSqlTran(ListSql);

                                strCode = StatusCode._200;
                                strMsg = "数据提交成功";
                                // Returns the saved identifiers as one object, for example
                                // {"ckid":"A1","hlid":"B2"}. The trailing comma is trimmed at
                                // return.
                                this._json.AppendFormat("{{\"ckid\":\"{0}\",\"hlid\":\"{1}\"}},", rydj.ckid, model.hlid);
                            }

                            if (ListRz.Count > 0)
                            {
                                // Audit statements run on a thread-pool task after the data commit
                                // and do not delay or change the response. A failure is only
                                // recorded through bRzexcption under this method's name.
                                Task task = new Task(() =>
                                {
                                    try
                                    {
                                        DbHelper.ExecuteSqlTran(ListRz);
                                    }
                                    catch (Exception ex)
                                    {
                                        bRzexcption.WriteExcption("hljlSaveCallBack", ex, this.Czy);
                                    }

                                });
                                task.Start();
                            }
                        }
                    }
                    else
                    {
                        // An unknown ckid returns at once with the failure code.
                        strMsg = "没有找到病人的入院信息";
                        return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
                    }
                }
            }
            catch (Exception ex)
            {
                // Conversion errors from hljlWriteModel, such as a non-numeric tz_tw, also arrive
                // here and become the returned message.
                this.strMsg = JGeneral.JString.ReplaceAll(ex.Message.ToString());
            }

            string rst = JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
            return rst;
        }

        /// <summary>
        /// Copies request values onto the entity. Text fields change only when the parameter is
        /// present, and an empty string clears them. Numeric and date fields change only when the
        /// parameter is non-empty. Bad numbers or dates throw to the calling method's catch.
        /// </summary>
        public void hljlWriteModel(Data2.NursingRecordEntity model, Data2.AdmissionRecord rydj)
        {
            // hlsj is set first because the yz label and hlsd below are computed from it.
            model.hlsj = requst["hlsj"] != null && !string.IsNullOrEmpty(requst["hlsj"]) ? JString.GMTToLocal(requst["hlsj"]) : model.hlsj;
            model.hlsj_xc = requst["hlsj_xc"] != null && !string.IsNullOrEmpty(requst["hlsj_xc"]) ? JString.GMTToLocal(requst["hlsj_xc"]) : model.hlsj_xc;

            // A record with no ksid takes the operator's ksid. Otherwise the request's ksid is
            // used. If the department lookup returns null, both ksid and ksmc fall back to the
            // operator's.
            model.ksid = string.IsNullOrEmpty(model.ksid) ? Czy.ksid : Convert.ToString(requst["ksid"]);
            Data2.Department ks_model = bDmxtgldwdmbmks.GetModel(Czy.yhid, model.ksid, Czy.dwid);
            if (ks_model != null)
            {
                model.ksmc = ks_model.mc;
            }
            else
            {
                model.ksmc = Czy.ksmc;
                model.ksid = Czy.ksid;
            }

            // An absent hlhsid keeps the stored nurse. hlhs is refreshed only when the staff
            // lookup finds that id; otherwise the previous name stays.
            model.hlhsid = requst["hlhsid"] == null ? model.hlhsid : Convert.ToString(requst["hlhsid"]);
            var ry_model = StaffCodeLogic.GetModel(Czy.yhid, model.hlhsid);
            if (ry_model != null)
            {
                model.hlhs = ry_model.xm;
            }

            // Ward, bed and admission numbers always follow the admission record, never the
            // request.
            model.zyh = rydj.ry_zyh;
            model.bfh = rydj.ry_bfh;
            model.bch = rydj.ry_bch;

            string yz_tips = string.Empty;
            int yz = 0;
            string yz_str = string.Empty;
            // Same three-way choice as in hljlInit, but measured to model.hlsj rather than now,
            // and also setting the unit yz_dw to "天" or "周".
            if (rydj.fmdj)
            {
                JString.GetYzNlYl("day", rydj.fmrq, model.hlsj, out yz_tips, out yz, out yz_str);
                model.yz = "产后" + yz_tips + "天";
                model.yz2 = yz;
                model.yz_dw = "天";
            }
            else if (!rydj.fmdj && rydj.mcyj != DefaultValue.DefaultValueForNullDate)
            {
                JString.GetYzNlYl("yz", rydj.mcyj, model.hlsj, out yz_tips, out yz, out yz_str);
                model.yz = "孕" + yz_tips + "周";
                model.yz2 = yz;
                model.yz_dw = "周";
            }
            else
            {
                JString.GetYzNlYl("day", rydj.ryrq, model.hlsj, out yz_tips, out yz, out yz_str);
                model.yz = "入院" + yz_tips + "天";
                model.yz2 = yz;
                model.yz_dw = "天";
            }

            // For text fields, a missing parameter keeps the value and a present one replaces it.
            model.sz = requst["sz"] == null ? model.sz : Convert.ToString(requst["sz"]);
            model.bq = requst["bq"] == null ? model.bq : Convert.ToString(requst["bq"]);
            // For numeric fields, a missing or empty parameter keeps the stored value;
            // Convert.ToDecimal or Convert.ToInt32 throws on text that is not a number.
            model.tz_tw = requst["tz_tw"] != null && !string.IsNullOrEmpty(requst["tz_tw"]) ? Convert.ToDecimal(requst["tz_tw"]) : model.tz_tw;
            model.tz_mb = requst["tz_mb"] != null && !string.IsNullOrEmpty(requst["tz_mb"]) ? Convert.ToDecimal(requst["tz_mb"]) : model.tz_mb;
            model.tz_hx = requst["tz_hx"] != null && !string.IsNullOrEmpty(requst["tz_hx"]) ? Convert.ToInt32(requst["tz_hx"]) : model.tz_hx;
            model.xy1 = requst["xy1"] != null && !string.IsNullOrEmpty(requst["xy1"]) ? Convert.ToDecimal(requst["xy1"]) : model.xy1;
            model.xy2 = requst["xy2"] != null && !string.IsNullOrEmpty(requst["xy2"]) ? Convert.ToDecimal(requst["xy2"]) : model.xy2;
            model.spo = requst["spo"] != null && !string.IsNullOrEmpty(requst["spo"]) ? Convert.ToDecimal(requst["spo"]) : model.spo;
            model.syds = requst["syds"] != null && !string.IsNullOrEmpty(requst["syds"]) ? Convert.ToInt32(requst["syds"]) : model.syds;
            model.qx = requst["qx"] == null ? model.qx : Convert.ToString(requst["qx"]);
            model.smqk = requst["smqk"] == null ? model.smqk : Convert.ToString(requst["smqk"]);
            model.gs = requst["gs"] == null ? model.gs : Convert.ToString(requst["gs"]);
            model.gscxsj = requst["gscxsj"] != null && !string.IsNullOrEmpty(requst["gscxsj"]) ? Convert.ToInt32(requst["gscxsj"]) : model.gscxsj;
            model.gsjxsj = requst["gsjxsj"] == null ? model.gsjxsj : Convert.ToString(requst["gsjxsj"]);
            model.ttpf = requst["ttpf"] != null && !string.IsNullOrEmpty(requst["ttpf"]) ? Convert.ToInt32(requst["ttpf"]) : model.ttpf;
            // gkkd and gs together decide the labour transition in hljlSaveCallBack.
            model.gkkd = requst["gkkd"] != null && !string.IsNullOrEmpty(requst["gkkd"]) ? Convert.ToDecimal(requst["gkkd"]) : model.gkkd;
            model.tm = requst["tm"] == null ? model.tm : Convert.ToString(requst["tm"]);
            model.tm_pmsj = requst["tm_pmsj"] != null && !string.IsNullOrEmpty(requst["tm_pmsj"]) ? JString.GMTToLocal(requst["tm_pmsj"]) : model.tm_pmsj;
            model.ys_xz = requst["ys_xz"] == null ? model.ys_xz : Convert.ToString(requst["ys_xz"]);
            model.ys_l = requst["ys_l"] == null ? model.ys_l : Convert.ToString(requst["ys_l"]);
            model.gg = requst["gg"] == null ? model.gg : Convert.ToString(requst["gg"]);
            model.skqk = requst["skqk"] == null ? model.skqk : Convert.ToString(requst["skqk"]);
            model.ydcx = requst["ydcx"] == null ? model.ydcx : Convert.ToString(requst["ydcx"]);
            model.hycx = requst["hycx"] == null ? model.hycx : Convert.ToString(requst["hycx"]);
            model.zgss = requst["zgss"] == null ? model.zgss : Convert.ToString(requst["zgss"]);
            model.pq = requst["pq"] == null ? model.pq : Convert.ToString(requst["pq"]);
            model.fz = requst["fz"] == null ? model.fz : Convert.ToString(requst["fz"]);
            model.rf_rz = requst["rf_rz"] == null ? model.rf_rz : Convert.ToString(requst["rf_rz"]);
            model.rf_rfzt = requst["rf_rfzt"] == null ? model.rf_rfzt : Convert.ToString(requst["rf_rfzt"]);
            model.el = requst["el"] == null ? model.el : Convert.ToString(requst["el"]);
            model.el_liang = requst["el_liang"] == null ? model.el_liang : Convert.ToString(requst["el_liang"]);
            model.hdqk = requst["hdqk"] == null ? model.hdqk : Convert.ToString(requst["hdqk"]);
            model.jsqk = requst["jsqk"] == null ? model.jsqk : Convert.ToString(requst["jsqk"]);
            model.hlzd = requst["hlzd"] == null ? model.hlzd : Convert.ToString(requst["hlzd"]);
            model.hlxg = requst["hlxg"] == null ? model.hlxg : Convert.ToString(requst["hlxg"]);
            model.mrwy_pfjc = requst["mrwy_pfjc"] == null ? model.mrwy_pfjc : Convert.ToString(requst["mrwy_pfjc"]);
            model.mrwy_zsx = requst["mrwy_zsx"] == null ? model.mrwy_zsx : Convert.ToString(requst["mrwy_zsx"]);
            model.mrwy_myts = requst["mrwy_myts"] == null ? model.mrwy_myts : Convert.ToString(requst["mrwy_myts"]);
            model.mrwy_axbr = requst["mrwy_axbr"] == null ? model.mrwy_axbr : Convert.ToString(requst["mrwy_axbr"]);
            model.mrwy_cmrwy = requst["mrwy_cmrwy"] == null ? model.mrwy_cmrwy : Convert.ToString(requst["mrwy_cmrwy"]);
            model.mrwy_wnpnznf = requst["mrwy_wnpnznf"] == null ? model.mrwy_wnpnznf : Convert.ToString(requst["mrwy_wnpnznf"]);
            model.mrwy_przszq = requst["mrwy_przszq"] == null ? model.mrwy_przszq : Convert.ToString(requst["mrwy_przszq"]);
            model.mrwy_znsfzq = requst["mrwy_znsfzq"] == null ? model.mrwy_znsfzq : Convert.ToString(requst["mrwy_znsfzq"]);
            model.bzsm = requst["bzsm"] == null ? model.bzsm : Convert.ToString(requst["bzsm"]);
            // Stamped on every write, even when no request field changed.
            model.last_modified = DateTime.Now;

            // hlsd is recomputed from the final hlsj. For example, fmrq at 10:00 and hlsj at 09:30
            // the same day gives "产前".
            bool isFm = false;
            if (rydj.fmdj)
            {
                if (DateTime.Compare(rydj.fmrq, model.hlsj) <= 0)
                {
                    isFm = true;
                }
            }

            model.hlsd = isFm ? "产后" : "产前";
        }

        /// <summary>
        /// 删除护理记录
        /// </summary>
        /// <returns></returns>
        public string hljlDeleteCallBack()
        {
            // Soft delete: the record and all its special-sign, intake/output, catheter and
            // newborn nursing rows get zt set to deleted in one transaction. Each row's audit
            // entry is built before its zt changes.
            try
            {
                var hlid = requst["hlid"];
                var ckid = requst["ckid"];
                var APPTYPE = requst["APPTYPE"];
                bool isAdd = string.IsNullOrEmpty(hlid) ? true : false;

                ArrayList ListSql = new ArrayList();
                ArrayList ListRz = new ArrayList();

                //权限判断
                if (bLoginCzy.AppCheckOperator(this.Czy, "sj_ycf_ck_hljl", "delete", ref this.strCode, ref this.strMsg))
                {
                    // A missing or unknown hlid leaves model null and ends with "没有找到对应的护理信息".
                    NursingRecordEntity model = NursingRecordRepository.GetModel(Czy.yhid, hlid);

                    AdmissionRecord rydj = AdmissionRecordLogic.GetModel(Czy.yhid, ckid);

                    if (rydj != null)
                    {
                        // Discharged patients are refused before the record is even checked.
                        if (rydj.cy)
                        {
                            strMsg = "病人已出院";
                            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
                        }

                        if (model != null)
                        {
                            // Only the nurse recorded in hlhsid may delete; anyone else gets a
                            // message with the failure code.
                            if (model.hlhsid != this.Czy.ryid)
                            {
                                this.strMsg = "非登记人不能删除";
                            }
                            else
                            {
                                // The entry is logged as an edit because the row is only marked
                                // deleted, not removed.
                                ListRz.Add(bRzsjycfckhljl.WrieteRzSql(model, this.Czy, "edit", "护理记录删除"));
                                model.zt = (byte)eZt.del;
                                model.last_modified = DateTime.Now;
                                ListSql.Add(NursingRecordRepository.UpdateSql(model));

                                // Special signs link by dyb and dybid; intake/output, catheter and
                                // newborn rows link by hlid.
                                List<Data2.ExamSpecialItem> teqk = FetusConditionRepository.GetModelFilter(this.Czy.yhid, " and dyb='sj_ycf_ck_hljl' and dybid='" + model.hlid + "'");
                                foreach (var item in teqk)
                                {
                                    ListRz.Add(FetusConditionLogRepository.WrieteRzSql(item, this.Czy, "edit", "护理记录删除"));
                                    item.zt = (byte)eZt.del;
                                    item.last_modified = DateTime.Now;
                                    ListSql.Add(FetusConditionRepository.UpdateSql(item));
                                }

                                List<Data2.IntakeOutputEntity> crl = IntakeRecordLogic.GetModelFilter(this.Czy.yhid, " and hlid='" + model.hlid + "'");
                                foreach (var item in crl)
                                {
                                    ListRz.Add(IntakeLogLogic.WrieteRzSql(item, this.Czy, "edit", "护理记录删除"));
                                    item.zt = (byte)eZt.del;
                                    item.last_modified = DateTime.Now;
                                    ListSql.Add(IntakeRecordLogic.UpdateSql(item));
                                }

                                List<Data2.CatheterEntity> dg = DrainageRecordLogic.GetModelFilter(this.Czy.yhid, " and hlid='" + model.hlid + "'");
                                foreach (var item in dg)
                                {
                                    ListRz.Add(DrainageLogLogic.WrieteRzSql(item, this.Czy, "edit", "护理记录删除"));
                                    item.zt = (byte)eZt.del;
                                    item.last_modified = DateTime.Now;
                                    ListSql.Add(DrainageRecordLogic.UpdateSql(item));
                                }

                                List<NewbornNursingRecordEntity> xse = bSjycfckhljlxsehl.GetModelFilter(this.Czy.yhid, " and hlid='" + model.hlid + "'");
                                foreach (var item in xse)
                                {
                                    ListRz.Add(bRzsjycfckhljlxsehl.WrieteRzSql(item, this.Czy, "edit", "护理记录删除"));
                                    item.zt = (byte)eZt.del;
                                    item.last_modified = DateTime.Now;
                                    ListSql.Add(bSjycfckhljlxsehl.UpdateSql(item));
                                }

                                // The record update is always queued on this path, so the
                                // transaction runs whenever the nurse check passes.
                                if (ListSql.Count > 0)
                                {
                                    DbHelper.ExecuteSqlTran(ListSql);
                                    strCode = StatusCode._200;
                                    strMsg = "护理记录删除成功";
                                }

                                if (ListRz.Count > 0)
                                {
                                    // Audit entries run on a background task after the commit;
                                    // their failures are only logged and never reach the response.
                                    Task task = new Task(() =>
                                    {
                                        try
                                        {
                                            DbHelper.ExecuteSqlTran(ListRz);
                                        }
                                        catch (Exception ex)
                                        {
                                            bRzexcption.WriteExcption("hljlDeleteCallBack", ex, this.Czy);
                                        }

                                    });
                                    task.Start();
                                }
                            }
                        }
                        else
                        {
                            strMsg = "没有找到对应的护理信息";
                        }
                    }
                    else
                    {
                        strMsg = "没有找到病人的入院信息";
                        // An unknown ckid returns at once with the failure code.
                        return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
                    }
                }
            }
            catch (Exception ex)
            {
                this.strMsg = JGeneral.JString.ReplaceAll(ex.Message.ToString());
            }

            string rst = JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
            return rst;
        }

        /// <summary>
        /// 加载护理记录及其特殊体征、出入量、导管数据
        /// </summary>
        /// <returns></returns>
        public string HljlLoad()
        {
            // Returns the stored record with teqklist, crllist and dglist beside its own fields.
            // When no record matches hlid, it returns an object with those three lists and
            // xsehllist, each empty. Both cases report success.
            try
            {
                var hlid = requst["hlid"];
                NursingRecordEntity model = NursingRecordRepository.GetModel(Czy.yhid, hlid);

                JObject _jo = new JObject();
                var _ja = new JArray();

                if (model != null)
                {
                    _jo.Add("xsehllist", _ja);
                    // The serialized record becomes the top-level object, so the lists added next
                    // sit beside the record's own properties.
                    _jo = (JObject)JsonConvert.DeserializeObject(JsonHelper.SerializeObject(model));

                    List<Data2.ExamSpecialItem> teqkList = FetusConditionRepository.GetModelFilter(Czy.yhid, " and dyb='sj_ycf_ck_hljl' and dybid='" + model.hlid + "'");
                    if (teqkList.Count > 0)
                    {
                        // Special signs use the same dyb and dybid link as in hljlInit.
                        _ja = (JArray)JsonConvert.DeserializeObject(JsonHelper.SerializeObject(teqkList));
                    }
                    _jo.Add("teqklist", _ja);

                    // Each list starts from a fresh array so an empty result never repeats the
                    // previous list.
                    _ja = new JArray();
                    // Intake/output and catheter rows come newest first, ordered by jlsj
                    // descending.
                    var crlList = IntakeRecordLogic.GetModelFilter(Czy.yhid, " and hlid='" + model.hlid + "' order by jlsj desc");
                    if (crlList.Count > 0)
                    {
                        _ja = (JArray)JsonConvert.DeserializeObject(JsonHelper.SerializeObject(crlList));
                    }
                    _jo.Add("crllist", _ja);

                    _ja = new JArray();
                    var dgList = DrainageRecordLogic.GetModelFilter(Czy.yhid, " and hlid='" + model.hlid + "' order by jlsj desc");
                    if (dgList.Count > 0)
                    {
                        _ja = (JArray)JsonConvert.DeserializeObject(JsonHelper.SerializeObject(dgList));
                    }
                    _jo.Add("dglist", _ja);
                }
                else
                {
                    // Each of the four keys gets an empty array so the client sees the same keys
                    // even without a record.
                    _jo.Add("teqklist", _ja);
                    _jo.Add("crllist", _ja);
                    _jo.Add("dglist", _ja);
                    _jo.Add("xsehllist", _ja);
                }


                _json.Append(JsonHelper.SerializeObject(_jo));
                // Success is reported even when no record was found; only an exception leaves the
                // failure code.
                strCode = StatusCode._200;
                strMsg = "数据读取成功";
            }
            catch (Exception ex)
            {
                strMsg = JGeneral.JString.ReplaceAll(ex.Message.ToString());
            }

            // The data is the serialized object, or empty when an exception occurred before
            // serialization.
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
    }

}
