/*
 * Builds, saves and soft-deletes the per-stage records whose ccmc is "第一产程" through "第四产程", and
 * records the two kinds of handover between ward and delivery room, all driven by values read from
 * the HttpRequest held in requst. Each public method reads ckid and related keys, loads the
 * admission record through DataAccess.AdmissionRecordLogic and checks its cy and process values.
 * It then either returns a JSON view (ccjlInit) or collects SQL statements. Data statements go
 * into one ArrayList run by JDBGeneral.DbHelper.ExecuteSqlTran, and audit-log statements go into a
 * second list run afterwards on a background Task. The private ccjlWriteModel copies request
 * fields onto a stage entity for every save branch, and results pass through the shared strCode,
 * strMsg and _json fields into CallBackCode.
 */
using JGeneral;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;

using System.Threading.Tasks;
/*
 * 产程记录
 */
namespace AppYcf
{
    /// <summary>
    /// The public methods never reset the result fields below, so an instance serves one call: a
    /// second call on the same instance would start with the first call's code, message and JSON
    /// text.
    /// </summary>
    public class LaborStageHandler
    {
        /// <summary>
        /// Login object for the caller: its yhid scopes every repository lookup, its ryid is
        /// compared with record owners, and its dwid seeds new ids through JImportData.GetTableid.
        /// </summary>
        Data2.loginCzy Czy;
        /// <summary>
        /// Source of every input value. The System.Web HttpRequest indexer searches query string,
        /// form, cookies and server variables and yields null when the key is in none of them,
        /// which the assignments in this class treat differently from an empty string.
        /// </summary>
        HttpRequest requst;

        /// <summary>
        /// Status code passed to CallBackCode. The constructor sets it to StatusCode._400 and only
        /// a completed transaction, or a finished read in ccjlInit, switches it to _200, so every
        /// early exit reports 400 unless AppCheckOperator wrote its own code.
        /// </summary>
        string strCode = string.Empty;
        /// <summary>
        /// Reply text, and also the stop flag of the save and delete methods: SQL runs only while
        /// this is still empty, so the first check that sets it cancels everything queued.
        /// </summary>
        string strMsg = string.Empty;
        /// <summary>
        /// JSON payload handed to CallBackCode under "data"; jjjlSaveCallBack appends an object
        /// followed by a comma, which the TrimEnd(',') in each return strips.
        /// </summary>
        System.Text.StringBuilder _json = new System.Text.StringBuilder();
        public LaborStageHandler(HttpRequest res, object _Czy)
        {
            this.requst = res;
            // Start from the failure code; each method overwrites it only on success.
            this.strCode = StatusCode._400;
            this.strMsg = string.Empty;

            // A supplied login object is cast directly, so anything that is not a Data2.loginCzy
            // throws InvalidCastException here; without one, it is loaded from the request's czyid
            // and czy_ksid values.
            if (_Czy != null)
            {
                this.Czy = (Data2.loginCzy)_Czy;

            }
            else
            {
                Czy = DataAccess.bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }

        }

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, for example
        /// a'b becomes a''b; null stays null. In this class only jjid in jjjlSaveCallBack goes
        /// through it.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Maps a Data2.NursingRecordEntity onto a fresh first-stage entity and returns it without
        /// saving, so persisting is up to the caller. ccid takes the nursing record's hlid, and
        /// ccmc and ksbz are fixed to the first-stage values whatever was posted.
        /// </summary>
        public Data2.LaborProgressEntity ccjlSave(Data2.NursingRecordEntity hljl)
        {
            Data2.LaborProgressEntity model = new Data2.LaborProgressEntity();
            model.yhid = Czy.yhid;
            model.ccid = hljl.hlid;
            model.ckid = hljl.ckid;
            model.grid = hljl.grid;
            model.ccmc = "第一产程";
            model.kssj = hljl.hlsj;
            model.ksbz = "开始规律宫缩";
            model.xy1 = hljl.xy1;
            model.xy2 = hljl.xy2;
            model.ttpf = hljl.ttpf;
            model.gscxsj = hljl.gscxsj;
            model.gsjxsj = hljl.gsjxsj;
            // String fields from the request replace the value whenever the key exists, even with
            // an empty value, and keep the new entity's default only when the key is absent.
            model.gsqd = (requst["gsqd"] == null) ? model.gsqd : Convert.ToString(requst["gsqd"]);
            model.gj_zd = (requst["gj_zd"] == null) ? model.gj_zd : Convert.ToString(requst["gj_zd"]);
            model.gk_dx = hljl.gkkd;
            model.xlgd = (requst["xlgd"] == null) ? model.xlgd : Convert.ToString(requst["xlgd"]);
            model.tm = hljl.tm;
            model.tm_pmsj = hljl.tm_pmsj;
            model.tm_pmfs = (requst["tm_pmfs"] == null) ? model.tm_pmfs : Convert.ToString(requst["tm_pmfs"]);
            model.tm_jcfs = (requst["tm_jcfs"] == null) ? model.tm_jcfs : Convert.ToString(requst["tm_jcfs"]);
            // Typed fields are parsed only when the posted value is non-empty. Convert.ToBoolean
            // accepts just "True" or "False" in any letter case, and any other text throws
            // FormatException to the caller.
            model.ccs = (requst["ccs"] != null && !string.IsNullOrEmpty(requst["ccs"])) ? Convert.ToBoolean(requst["ccs"]) : model.ccs;
            model.ccs_ld = (requst["ccs_ld"] != null && !string.IsNullOrEmpty(requst["ccs_ld"])) ? Convert.ToDecimal(requst["ccs_ld"]) : model.ccs_ld;
            model.ccs_ds = (requst["ccs_ds"] != null && !string.IsNullOrEmpty(requst["ccs_ds"])) ? Convert.ToInt32(requst["ccs_ds"]) : model.ccs_ds;
            model.gcjcz = hljl.hlzd;
            // Record and modification times both take the current server time, the record belongs
            // to the caller's ryid, xm and dwid, and zt starts at 0.
            model.jlsj = DateTime.Now;
            model.jlr = Czy.xm;
            model.jlrid = Czy.ryid;
            model.dwid = Czy.dwid;
            model.zt = 0;
            model.last_modified = DateTime.Now;

            return model;
        }
        /*
         * 产程记录初始化
         * ccjlInit
         * 
         * ckid 产程登记的ID
         * ccmc 产程名称
         * 
         */
        public string ccjlInit()
        {
            // Any exception in the build leaves strCode at 400 and returns the exception's message
            // instead of data.
            try
            {
                string ckid = requst["ckid"];//产程登记的ID
                string ccid = requst["ccid"];
                string jjid = requst["jjid"];
                string ccmc = requst["ccmc"];


                Newtonsoft.Json.Linq.JObject json = new Newtonsoft.Json.Linq.JObject();
                Newtonsoft.Json.Linq.JObject basejson = new Newtonsoft.Json.Linq.JObject();
                // Only the holder matching ccmc is filled; it is added to the reply under the
                // single key "ccjl".
                Newtonsoft.Json.Linq.JObject fc1json = new Newtonsoft.Json.Linq.JObject();
                Newtonsoft.Json.Linq.JObject fc2json = new Newtonsoft.Json.Linq.JObject();
                Newtonsoft.Json.Linq.JObject fc3json = new Newtonsoft.Json.Linq.JObject();
                Newtonsoft.Json.Linq.JObject fc4json = new Newtonsoft.Json.Linq.JObject();

                // Admission record for ckid. When none exists the whole build is skipped and the
                // reply is still code 200 with an empty JSON object.
                Data2.AdmissionRecord rydj = DataAccess.AdmissionRecordLogic.GetModel(Czy.yhid, ckid);
                Data2.LaborProgressEntity model = new Data2.LaborProgressEntity();
                // Table name that special-condition rows store in their dyb column to point at a
                // stage record.
                string dyb = "sj_ycf_ck_ccjl";

                if (rydj != null)
                {
                    // The delivery and personal records are read for every stage; the second to
                    // fourth stages merge the delivery record into the reply, and grxx feeds the
                    // summary block after the switch.
                    Data2.DeliveryRecord fmdj = DataAccess.bSjycfckfmdj.GetModel(Czy.yhid, rydj.ckid);
                    Data2.PatientInfo grxx = DataAccess.PersonRecordRepository.GetModel(Czy.yhid, rydj.grid);
                    // An unknown ccmc matches no case, so no "ccjl" key is added, but the summary
                    // block and ids are still returned.
                    switch (ccmc)
                    {
                        case "第一产程":
                            model = DataAccess.bSjycfckccjl.GetModel(Czy.yhid, ccid);
                            // A null result means ccid is empty or unknown, so the form is
                            // prefilled instead of loaded.
                            if (model == null)//创建新的数据
                            {
                                model = new Data2.LaborProgressEntity();
                                // Prefill source is the newest first-stage record of the same ckid
                                // by last_modified; clearing ccid and resetting jlsj makes the
                                // copy look like a new entry to the client.
                                List<Data2.LaborProgressEntity> list = DataAccess.bSjycfckccjl.GetModelFilter(Czy.yhid, " and ckid='" + rydj.ckid + "' and ccmc='" + ccmc + "' order by last_modified desc");
                                if (list.Count > 0)
                                {
                                    model = list[0];
                                    model.ccid = "";
                                    model.jlsj = DateTime.Now;
                                }
                                else
                                {
                                    // No earlier first-stage record: start from fixed defaults,
                                    // with the record time and start time both set to now.
                                    model.ckid = ckid;
                                    model.jlsj = DateTime.Now;
                                    model.jlrid = Czy.ryid;
                                    model.bfz = "无";
                                    model.hbz = "无";
                                    model.gj_zd = "软";
                                    model.hypfzb = "否";
                                    model.tm = "未破";
                                    model.kssj = DateTime.Now;
                                }
                                model.ccmc = ccmc;
                                // These fallbacks run after either path. The default path already
                                // set gj_zd to "软", so the "中" default only reaches a copied
                                // record whose gj_zd was empty.
                                if (string.IsNullOrEmpty(model.tm))
                                {
                                    model.tm = "未破";
                                }
                                if (string.IsNullOrEmpty(model.gj_zd))
                                {
                                    model.gj_zd = "中";
                                }
                            }
                            // The entity is round-tripped through JSON so single properties can be
                            // rewritten as strings below.
                            fc1json = Newtonsoft.Json.Linq.JObject.Parse(JGeneral.JsonHelper.SerializeObject(model));
                            // Fields still holding an eroStandComm sentinel are blanked so the
                            // form shows an empty box rather than the sentinel number; ccs_ds is
                            // compared with the decimal sentinel.
                            if (model.tw == eroStandComm.DefaultValue.DefaultValueForDecimal)
                            {
                                fc1json["tw"] = "";
                            }
                            if (model.hx == eroStandComm.DefaultValue.DefaultValueForInt)
                            {
                                fc1json["hx"] = "";
                            }
                            if (model.mb == eroStandComm.DefaultValue.DefaultValueForInt)
                            {
                                fc1json["mb"] = "";
                            }
                            if (model.spo == eroStandComm.DefaultValue.DefaultValueForDecimal)
                            {
                                fc1json["spo"] = "";
                            }
                            if (model.ccs_ds == eroStandComm.DefaultValue.DefaultValueForDecimal)
                            {
                                fc1json["ccs_ds"] = "";
                            }
                            Newtonsoft.Json.Linq.JArray jArray = new Newtonsoft.Json.Linq.JArray();
                            // Attached special-condition rows are those whose dyb is this table
                            // and whose dybid equals the record's ccid; with no rows an empty
                            // array is sent.
                            List <Data2.ExamSpecialItem> queryresult = DataAccess.FetusConditionRepository.GetModelFilter(Czy.yhid, " and dyb='" + dyb + "' and dybid='" + model.ccid + "'");
                            if (queryresult.Count > 0) {
                                jArray = (Newtonsoft.Json.Linq.JArray)Newtonsoft.Json.JsonConvert.DeserializeObject(JsonHelper.SerializeObject(queryresult));
                            }
                            // mcyj comes from the admission record, and dataSource carries the
                            // special-condition rows found above.
                            fc1json.Add("mcyj", rydj.mcyj);
                            fc1json.Add("dataSource", jArray);
                            json.Add("ccjl", fc1json);
                            break;
                        // Second-stage prefill order: the same ckid's latest second-stage record,
                        // then its latest first-stage record, then defaults; both lookups sort by
                        // jlsj descending.
                        case "第二产程":
                            model = DataAccess.bSjycfckccjl.GetModel(Czy.yhid, ccid);
                            if (model == null)
                            {
                                model = new Data2.LaborProgressEntity();
                                model.ckid = ckid;
                                model.ccmc = "第二产程";
                                List<Data2.LaborProgressEntity> list = DataAccess.bSjycfckccjl.GetModelFilter(Czy.yhid, " and ckid='" + rydj.ckid + "' and ccmc='" + model.ccmc + "' order by jlsj desc");
                                if (list.Count > 0)
                                {
                                    // The copied record replaces the object built above, so its
                                    // own ckid and ccmc take over; only ccid and jlsj are reset.
                                    model = list[0];
                                    model.ccid = "";
                                    model.hbz = list[0].hbz;
                                    model.jlsj = DateTime.Now;
                                }
                                else
                                {
                                    List<Data2.LaborProgressEntity> list2 = DataAccess.bSjycfckccjl.GetModelFilter(Czy.yhid, " and ckid='" + rydj.ckid + "' and ccmc='第一产程' order by jlsj desc");
                                    if (list2.Count > 0)
                                    {
                                        // Carrying the first-stage record forward keeps its ccmc
                                        // value "第一产程" inside the ccjl object, while the requested
                                        // ccmc is returned separately at the top level; only kssj
                                        // and jlsj are refreshed.
                                        model = list2[0];
                                        model.ccid = "";
                                        model.kssj = DateTime.Now;
                                        model.jlsj = DateTime.Now;
                                    }
                                    else
                                    {
                                        model.jlsj = DateTime.Now;
                                        model.jlrid = Czy.ryid;
                                        model.bfz = "无";
                                        model.hbz = "无";
                                        model.kssj = DateTime.Now;
                                    }
                                }
                                // Same tm and gj_zd fallbacks as the first stage, applied to
                                // whichever source was used.
                                if (string.IsNullOrEmpty(model.tm))
                                {
                                    model.tm = "未破";
                                }
                                if (string.IsNullOrEmpty(model.gj_zd))
                                {
                                    model.gj_zd = "中";
                                }
                            }
                            fc2json = Newtonsoft.Json.Linq.JObject.Parse(JGeneral.JsonHelper.SerializeObject(model));
                            
                            fc2json.Add("mcyj", rydj.mcyj);
                            // JObject.Merge with default settings copies every non-null property
                            // of the delivery record onto the stage object, so a property present
                            // in both ends up with the delivery record's value.
                            if (fmdj != null) {
                                var json1Object = Newtonsoft.Json.Linq.JObject.Parse(JGeneral.JsonHelper.SerializeObject(fmdj));
                                fc2json.Merge(json1Object);
                            }
                            json.Add("ccjl", fc2json);
                            break;
                        case "第三产程":
                            // Third-stage prefill copies the latest second-stage record with fresh
                            // start and record times; this stage has no tm or gj_zd fallback.
                            model = DataAccess.bSjycfckccjl.GetModel(Czy.yhid, ccid);
                            if (model == null)
                            {
                                model = new Data2.LaborProgressEntity();
                                List<Data2.LaborProgressEntity> list = DataAccess.bSjycfckccjl.GetModelFilter(Czy.yhid, " and ckid='" + rydj.ckid + "' and ccmc='第二产程' order by jlsj desc");
                                if (list.Count > 0)
                                {
                                    model = list[0];
                                    model.ccid = "";
                                    model.kssj = DateTime.Now;
                                    model.jlsj = DateTime.Now;
                                }
                                else
                                {
                                    model.ckid = ckid;
                                    model.ccmc = "第三产程";
                                    model.jlsj = DateTime.Now;
                                    model.jlrid = Czy.ryid;
                                    model.bfz = "无";
                                    model.hbz = "无";
                                    model.kssj = DateTime.Now;
                                }
                            }
                            fc3json = Newtonsoft.Json.Linq.JObject.Parse(JGeneral.JsonHelper.SerializeObject(model));
                            if (fmdj != null)
                            {
                                // An unset placenta time is shown as now. Only the in-memory
                                // delivery record used for the reply changes; this method saves
                                // nothing.
                                if (fmdj.tpmcsj == eroStandComm.DefaultValue.DefaultValueForNullDate)
                                {
                                    fmdj.tpmcsj = DateTime.Now;
                                }
                                var jsonObject = Newtonsoft.Json.Linq.JObject.Parse(JGeneral.JsonHelper.SerializeObject(fmdj));
                                fc3json.Merge(jsonObject);
                            }
                            json.Add("ccjl", fc3json);
                            break;
                        case "第四产程":
                            model = DataAccess.bSjycfckccjl.GetModel(Czy.yhid, ccid);
                            if (model == null)
                            {
                                model = new Data2.LaborProgressEntity();
                                // Fourth-stage prefill copies the latest third-stage record in the
                                // same way.
                                List<Data2.LaborProgressEntity> list = DataAccess.bSjycfckccjl.GetModelFilter(Czy.yhid, " and ckid='" + rydj.ckid + "' and ccmc='第三产程' order by jlsj desc");
                                if (list.Count > 0)
                                {
                                    model = list[0];
                                    model.ccid = "";
                                    model.kssj = DateTime.Now;
                                    model.jlsj = DateTime.Now;
                                }
                                else
                                {
                                    model.ckid = ckid;
                                    model.ccmc = "第四产程";
                                    model.jlsj = DateTime.Now;
                                    model.jlrid = Czy.ryid;
                                    model.bfz = "无";
                                    model.hbz = "无";
                                    model.kssj = DateTime.Now;
                                }
                            }
                            fc4json = Newtonsoft.Json.Linq.JObject.Parse(JGeneral.JsonHelper.SerializeObject(model));
                            if (fmdj != null)
                            {
                                var jsonObject = Newtonsoft.Json.Linq.JObject.Parse(JGeneral.JsonHelper.SerializeObject(fmdj));
                                fc4json.Merge(jsonObject);
                            }
                            else {
                                json.Add("hyxz","无");
                                json.Add("hysz", "无");

                            }
                            json.Add("ccjl", fc4json);
                            break;
                    }

                    // Summary block "jbqk" echoes the request ids and adds name, zyh, bfh and bch.
                    // A missing personal record makes grxx.xm throw, and the catch then returns
                    // that message with code 400.
                    basejson.Add("ccmc", ccmc);
                    basejson.Add("ckid", ckid);
                    basejson.Add("ccid", ccid);
                    basejson.Add("jjid", jjid);
                    basejson.Add("xm", grxx.xm);
                    basejson.Add("zyh", rydj.ry_zyh);
                    basejson.Add("bfh", rydj.ry_bfh);
                    basejson.Add("bch", rydj.ry_bch);
                    // The G/P text is added only when ycs_cc is not the byte sentinel: ycs_yc 2
                    // and ycs_cc 1 give "G2P1".
                    if (grxx.ycs_cc != eroStandComm.DefaultValue.DefaultValueForByte)
                    {
                        basejson.Add("ycc", "G" + grxx.ycs_yc.ToString() + "P" + grxx.ycs_cc.ToString());
                    }

                    // Scalar call to fun_ycf_getgwys in the database named by FreeServiceDatabase,
                    // with daid placed inside the quoted literal; a null result leaves gwys out of
                    // the summary.
                    object obj = JDBGeneral.DbHelper.GetSingle("select " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.fun_ycf_getgwys('" + rydj.daid + "')");
                    if (obj != null)
                    {
                        basejson.Add("gwys", obj.ToString());
                    }
                    //反馈数据
                    json.Add("jbqk", basejson);
                    // ccid, ckid and ccmc appear both inside jbqk and at the top level of the
                    // reply.
                    json.Add("ccid", ccid);
                    json.Add("ckid", ckid);
                    json.Add("ccmc", ccmc);
                }
                // Success is marked only after serialization, so an exception anywhere above keeps
                // code 400.
                _json.Append(JGeneral.JsonHelper.SerializeObject(json));
                strCode = StatusCode._200;
                strMsg = "数据读取成功";
            }
            catch (Exception ex)
            {
                // The exception text passes through ReplaceAll before it becomes the reply
                // message.
                strMsg = ex.Message.ToString().ReplaceAll();
            }
            // CallBackCode wraps the code, message and trimmed _json under the "data" key.
            return strCode.CallBackCode(strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }
        //产程检查保存
        public string ccjlSaveCallBack()
        {
            // Saves one stage record and, for a second-stage save that posts fmsj, the delivery
            // registration and the history updates that follow from it. Nothing is written unless
            // every check leaves strMsg empty.
            try
            {
                //产程类型
                string ckid = requst["ckid"];
                string ccid = requst["ccid"];
                string ccmc = requst["ccmc"];
                // permit is false when boolToCzfs turns it into the permission-check argument,
                // before any record is loaded. Later it becomes true when a new stage row is
                // created, and in the second stage fmdjSave overwrites it.
                bool permit = false;
                // On refusal AppCheckOperator fills strCode and strMsg by reference, and the
                // method falls through to the callback with those values.
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_ccjl", permit.boolToCzfs(), ref strCode, ref strMsg))
                {
                    ArrayList array = new ArrayList();
                    System.Collections.ArrayList ListRz = new System.Collections.ArrayList();
                    //病人基本信息
                    Data2.AdmissionRecord _rydj = DataAccess.AdmissionRecordLogic.GetModel(Czy.yhid, ckid);
                    if (_rydj != null)
                    {
                        Data2.PatientInfo _grxx = DataAccess.PersonRecordRepository.GetModel(Czy.yhid, _rydj.grid);
                        // Discharged patients and admissions already at "产后" are read-only; either
                        // message blocks every write.
                        if (_rydj.cy == true)
                        {
                            strMsg = "病人已出院";
                        }
                        else if (_rydj.process == "产后")
                        {
                            strMsg = "病人已转入病房,产程数据不能修改";
                        }
                        else
                        {
                            // Placeholders, so the checks after the switch have objects even when
                            // ccmc matches no case.
                            Data2.LaborProgressEntity queryresult = new Data2.LaborProgressEntity();
                            Data2.DeliveryRecord fmdj = new Data2.DeliveryRecord();
                            switch (ccmc)
                            {
                                case "第一产程":
                                    // Every stage branch has the same shape: load by ccid,
                                    // otherwise build a new row with a fresh ccid from GetTableid
                                    // and set permit to mark it for insert; for an existing row
                                    // the "update" log entry is built before the request values
                                    // are applied.
                                    queryresult = DataAccess.bSjycfckccjl.GetModel(Czy.yhid, ccid);
                                    if (queryresult == null)
                                    {
                                        queryresult = new Data2.LaborProgressEntity();
                                        permit = true;
                                        queryresult.yhid = Czy.yhid;
                                        queryresult.ccid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                                        queryresult.ckid = _rydj.ckid;
                                        queryresult.grid = _rydj.grid;
                                        queryresult.dwid = Czy.dwid;
                                        queryresult.zt = 0;
                                    }
                                    else
                                    { 
                                        ListRz.Add(DataAccess.bRzsjycfckccjl.WrieteRzSql(queryresult, Czy, "update", "第一产程数据更新"));
                                    }
                                    queryresult.ccmc = "第一产程";
                                    queryresult.ksbz = "开始规律宫缩";
                                    // ccjlWriteModel never writes ccmc or ksbz, so the fixed
                                    // values set just above always survive the request.
                                    this.ccjlWriteModel(queryresult);
                                    //提交分娩记录数据
                                    if (!string.IsNullOrEmpty(requst["list"]))
                                    {
                                        // When a list value is posted,
                                        // SpecialConditionHandler.teqkSave reads it against this
                                        // record's ccid and returns new items and changed items in
                                        // separate lists.
                                        System.Collections.Generic.List<Data2.ExamSpecialItem> listfmjl = new System.Collections.Generic.List<Data2.ExamSpecialItem>();
                                        System.Collections.Generic.List<Data2.ExamSpecialItem> listfmjl_update = new System.Collections.Generic.List<Data2.ExamSpecialItem>();
                                        SpecialConditionHandler kmodel = new SpecialConditionHandler(requst, Czy);
                                        kmodel.teqkSave(_rydj.daid, "sj_ycf_ck_ccjl", queryresult.ccid, requst["list"], out listfmjl, out listfmjl_update);
                                        // New items get an InsertUpdateSqlForValue statement in
                                        // the data transaction plus an "add" log entry.
                                        foreach (Data2.ExamSpecialItem fmjlmodel in listfmjl)
                                        {
                                            array.Add(DataAccess.FetusConditionRepository.InsertUpdateSqlForValue(fmjlmodel));
                                            ListRz.Add(DataAccess.FetusConditionLogRepository.WrieteRzSql(fmjlmodel, Czy, "add", "产程记录提交"));
                                        }
                                        // Changed items get only an "edit" log entry queued here.
                                        foreach (Data2.ExamSpecialItem fmjlmodel in listfmjl_update)
                                        {
                                            ListRz.Add(DataAccess.FetusConditionLogRepository.WrieteRzSql(fmjlmodel, Czy, "edit", "产程记录提交"));
                                        }
                                    }
                                    // A newly created first-stage row moves an admission still at
                                    // "临产" to "第一产程"; an admission in any other state keeps its
                                    // process.
                                    if (_rydj.process == "临产" && permit == true)
                                    {
                                        ListRz.Add(DataAccess.bRzsjycfckccjl.WrieteRzSql(queryresult, Czy, "edit", "产程变更"));
                                        _rydj.process = "第一产程";
                                        _rydj.last_modified = DateTime.Now;
                                        array.Add(DataAccess.AdmissionRecordLogic.UpdateSql(_rydj));
                                    }
                                    // permit true means the row was built above, so it is inserted
                                    // and logged as "add"; otherwise the loaded row is updated in
                                    // place.
                                    if (permit == true)
                                    {
                                        array.Add(DataAccess.bSjycfckccjl.AddSql(queryresult));
                                        ListRz.Add(DataAccess.bRzsjycfckccjl.WrieteRzSql(queryresult, Czy, "add", "第一产程数据提交"));
                                    }
                                    else
                                    {
                                        array.Add(DataAccess.bSjycfckccjl.UpdateSql(queryresult));
                                    }

                                    break;
                                case "第二产程":
                                    queryresult = DataAccess.bSjycfckccjl.GetModel(Czy.yhid, ccid);
                                    if (queryresult == null)
                                    {//无数据或是从未登记过的地方进入的
                                        queryresult = new Data2.LaborProgressEntity();
                                        permit = true;
                                        queryresult.yhid = Czy.yhid;
                                        queryresult.ccid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                                        queryresult.ckid = _rydj.ckid;
                                        queryresult.grid = _rydj.grid;
                                        queryresult.dwid = Czy.dwid;
                                        queryresult.zt = 0;
                                    }
                                    else
                                    {
                                        ListRz.Add(DataAccess.bRzsjycfckccjl.WrieteRzSql(queryresult, Czy, "update", "第二产程数据更新"));
                                    }
                                    // Without fmsj the row is stored as first stage even from the
                                    // second-stage form; with fmsj it becomes second stage, and
                                    // the success message names whichever was chosen.
                                    queryresult.ccmc = string.IsNullOrEmpty(requst["fmsj"])?"第一产程": "第二产程";
                                    ccjlWriteModel(queryresult);
                                    // ksbz is rebuilt from the latest first-stage record's gk_dx
                                    // through JString.DefulteValue; without a first-stage record,
                                    // ksbz keeps what the row already held.
                                    List<Data2.LaborProgressEntity> list = DataAccess.bSjycfckccjl.GetModelFilter(Czy.yhid, " and ckid='" + _rydj.ckid + "' and ccmc='第一产程' order by jlsj desc");
                                    if (list.Count > 0)
                                    {
                                        queryresult.ksbz = "宫口开大" + JGeneral.JString.DefulteValue(list[0].gk_dx) + "cm";
                                    }
                                    // The stage row's insert or update is queued here, before the
                                    // delivery registration can change permit.
                                    if (permit == true)
                                    {
                                        array.Add(DataAccess.bSjycfckccjl.AddSql(queryresult));
                                        ListRz.Add(DataAccess.bRzsjycfckccjl.WrieteRzSql(queryresult, Czy, "add", queryresult.ccmc + "数据提交"));
                                    }
                                    else
                                    {
                                        array.Add(DataAccess.bSjycfckccjl.UpdateSql(queryresult));
                                    }

                                    if (!string.IsNullOrEmpty(requst["fmsj"]))
                                    {
                                        // Delivery registration runs only when fmsj is posted, and
                                        // DeliveryRegistrationService builds its record from the
                                        // same request.
                                        DeliveryRegistrationService kfmdj = new DeliveryRegistrationService(requst, Czy);
                                        // fmdjSave reuses permit as its out flag, so from here on
                                        // permit means the delivery record is new, not the stage
                                        // row.
                                        fmdj = kfmdj.fmdjSave(_rydj, out permit);
                                        if (permit)
                                        {
                                            array.Add(DataAccess.bSjycfckfmdj.AddSql(fmdj));
                                            ListRz.Add(DataAccess.bRzsjycfckfmdj.WrieteRzSql(fmdj, Czy, "add", "分娩登记信息提交"));
                                        }
                                        else
                                        {
                                            // For an edit, the stored delivery record is read
                                            // before any statement runs, so its log entry holds
                                            // the values from before this save.
                                            Data2.DeliveryRecord fmdj_old = DataAccess.bSjycfckfmdj.GetModel(Czy.yhid, _rydj.ckid);
                                            if (fmdj_old != null)
                                            {
                                                ListRz.Add(DataAccess.bRzsjycfckfmdj.WrieteRzSql(fmdj_old, Czy, "edit", "分娩登记信息修改"));
                                            }
                                            array.Add(DataAccess.bSjycfckfmdj.UpdateSql(fmdj));
                                        }

                                        // The first delivery registration moves the admission to
                                        // "第二产程" unless it is already there.
                                        if (_rydj.process != "第二产程" && permit)
                                        {

                                            ListRz.Add(DataAccess.bRzsjycfckrydj.WrieteRzSql(_rydj, Czy, "edit", "产程更新"));
                                            _rydj.process = "第二产程";
                                            array.Add(DataAccess.AdmissionRecordLogic.UpdateSql(_rydj));
                                        }
                                        //分娩登记中必要字段验证
                                        //分娩时间、分娩孕周、分娩方式、前羊水情况、会阴情况、宫颈裂伤、会阴伤口、分娩胎数
                                        if (fmdj.fmsj == eroStandComm.DefaultValue.DefaultValueForNullDate)
                                        {
                                            // Required delivery fields are checked in order and
                                            // only the first missing one is reported; the
                                            // statements queued so far are then dropped, because
                                            // nothing executes while strMsg is set.
                                            strMsg = ("分娩时间不能为空");
                                        }
                                        else if (string.IsNullOrEmpty(fmdj.fmyz))
                                        {
                                            strMsg = ("分娩孕周不能为空");
                                        }
                                        else if (string.IsNullOrEmpty(fmdj.fmfs))
                                        {
                                            strMsg = ("分娩方式不能为空");
                                        }

                                        else if (string.IsNullOrEmpty(fmdj.ysqk_q))
                                        {
                                            strMsg = ("前羊水情况不能为空");
                                        }
                                        else if (string.IsNullOrEmpty(fmdj.hyqk))
                                        {
                                            strMsg = ("会阴情况不能为空");
                                        }
                                        else if (string.IsNullOrEmpty(fmdj.gjls))
                                        {
                                            strMsg = ("宫颈裂伤情况不能为空");
                                        }
                                        else if (string.IsNullOrEmpty(fmdj.hylscd))
                                        {
                                            strMsg = ("会阴伤口不能为空");
                                        }
                                        else if (string.IsNullOrEmpty(fmdj.ts))
                                        {
                                            strMsg = ("分娩胎数不能为空");
                                        }
                                        else if (DateTime.Compare(fmdj.fmsj, DateTime.Now) > 0)
                                        {
                                            // A delivery time later than the server clock is
                                            // refused.
                                            strMsg = ("分娩时间不能大于当前时间");
                                        }
                                        else if (string.IsNullOrEmpty(fmdj.jsys))
                                        {
                                            strMsg = ("接生医生不能为空");
                                        }
                                        //分娩登记记录在登记本中冗余到登记表中状态处理
                                        if (!_rydj.fmdj)
                                        {

                                            // First delivery for this admission: fmdj and fmrq are
                                            // copied onto the admission, and the maternity base
                                            // record gets ckdj and ckdj_fmrq if it is not marked
                                            // yet.
                                            ListRz.Add(DataAccess.bRzsjycfckrydj.WrieteRzSql(_rydj, Czy, "edit", "产程更新"));
                                            _rydj.fmdj = true;
                                            _rydj.fmrq = fmdj.fmsj;
                                            array.Add(DataAccess.AdmissionRecordLogic.UpdateSql(_rydj));
                                            Data2.MaternityBasicRecord _jbzl = DataAccess.CaseFileRepository.GetModel(Czy.yhid, _rydj.daid);
                                            if (_jbzl != null)
                                            {
                                                if (_jbzl.ckdj==false)
                                                {
                                                    ListRz.Add(DataAccess.bRzsjycfjbzl.WrieteRzSql(_jbzl, Czy, "edit", "分娩数据提交"));
                                                    _jbzl.ckdj = true;
                                                    _jbzl.ckdj_fmrq= fmdj.fmsj;
                                                    array.Add(DataAccess.CaseFileRepository.UpdateSql(_jbzl));
                                                }
                                               
                                            }
                                        }

                                        // Surgery history and birth counters change only when the
                                        // delivery record is new, so editing a saved delivery does
                                        // not count the birth twice.
                                        if (permit)
                                        {
                                            //新增的时候插入手术史记录数据
                                            if (fmdj.fmfs.IndexOf("剖宫产") > -1)
                                            {
                                                // Any fmfs containing "剖宫产" adds a surgery history
                                                // row (dl "S") for the personal record. bsdm is
                                                // chosen by the exact fmfs text: one code for
                                                // "子宫下段横切口剖宫产", one for "子宫体剖宫产", and one for every
                                                // other text.
                                                Data2.MedicalHistoryRecord model = new Data2.MedicalHistoryRecord();
                                                model.yhid = Czy.yhid;
                                                model.dyb = "sj_fybj_grxx_ar";
                                                model.dybid = _rydj.grid;
                                                model.sjid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                                                model.dl = "S";//表示手术(S)/表示输血(B)
                                                model.lbmc = "sss";
                                                model.bsdm = fmdj.fmfs == "子宫下段横切口剖宫产" ? "04150332876" : (fmdj.fmfs == "子宫体剖宫产" ? "04150332874" : "04150332880");
                                                // "子宫体剖宫产" is stored under the name "古典式剖宫产术"; any
                                                // other text is stored as given.
                                                model.bsmc = fmdj.fmfs == "子宫体剖宫产" ? "古典式剖宫产术" : fmdj.fmfs;
                                                // sm reads 于{fmsj}({fmyz})在{jsyy}{fmfs}分娩,{ts}, with
                                                // fmsj in the server's default date format.
                                                model.sm = "于" + fmdj.fmsj.ToString() + "(" + fmdj.fmyz + ")" + "在" + fmdj.jsyy + fmdj.fmfs + "分娩," + fmdj.ts;
                                                model.zy = false;
                                                model.zt = 0;
                                                model.dwid = Czy.dwid;
                                                model.last_modified = DateTime.Now;
                                                model.djsj = System.DateTime.Now;
                                                model.djys = Czy.xm;
                                                model.djyy = Czy.dwmc;
                                                array.Add(DataAccess.bSjfybjbsjl.AddSql(model));
                                                ListRz.Add(DataAccess.bRzsjfybjbsjl.WrieteRzSql(model, Czy, "add", "分娩登记记录手术史"));
                                            }
                                            if (_grxx != null)
                                            {
                                                // Counter rules: ycs_cc always rises by one; a text
                                                // containing "剖宫产" adds one to ycs_pgc and ycs_ssc,
                                                // any other text adds one to ycs_ydzc; fmyz2 below
                                                // 37 adds one to ycs_zc. For example, a
                                                // non-caesarean birth at fmyz2 36 raises ycs_cc,
                                                // ycs_ydzc and ycs_zc.
                                                ListRz.Add(DataAccess.bRzsjfybjgrxx.WrieteRzSql(_grxx, Czy, "edit", "分娩登记孕产史数据更新"));
                                                _grxx.ycs_cc++;
                                                _grxx.ycs_mcfmfs = fmdj.fmfs;
                                                _grxx.ycs_mcfmsj = fmdj.fmsj;
                                                if (fmdj.fmfs.IndexOf("剖宫产") > -1)
                                                {
                                                    _grxx.ycs_pgc++;
                                                    _grxx.ycs_ssc++;
                                                }
                                                else
                                                {
                                                    _grxx.ycs_ydzc++;
                                                }
                                                if (fmdj.fmyz2 < 37)
                                                {
                                                    _grxx.ycs_zc++;
                                                }

                                                array.Add(DataAccess.PersonRecordRepository.UpdateSql(_grxx));
                                            }


                                        }
                                        //判断登记状态
                                        //产程基本信息里面的process状态，第二产程、第三产程、第四产程、产后
                                        if ((_rydj.process != "第二产程" && _rydj.process != "第三产程" && _rydj.process != "第四产程" && _rydj.process != "产后") && permit)
                                        {

                                            // Moves the admission to "第二产程" only when it is in
                                            // none of the second, third, fourth or "产后" states.
                                            ListRz.Add(DataAccess.bRzsjycfckrydj.WrieteRzSql(_rydj, Czy, "edit", "产程更新"));
                                            _rydj.process = "第二产程";
                                            array.Add(DataAccess.AdmissionRecordLogic.UpdateSql(_rydj));
                                        }

                                    }
                                    // Every second-stage save, with or without fmsj, logs the
                                    // admission, clears hlpg, pgid and zdid, and queues one more
                                    // update of it.
                                    ListRz.Add(DataAccess.bRzsjycfckrydj.WrieteRzSql(_rydj, Czy, "edit", "产程数据更新"));
                                    _rydj.hlpg = false;
                                    _rydj.pgid = string.Empty;
                                    _rydj.zdid = string.Empty;
                                    _rydj.last_modified = System.DateTime.Now;
                                    array.Add(DataAccess.AdmissionRecordLogic.UpdateSql(_rydj));

                                    break;
                                case "第三产程":
                                    // The third and fourth stages need a saved delivery record;
                                    // without one they stop with a message and queue nothing.
                                    fmdj = DataAccess.bSjycfckfmdj.GetModel(Czy.yhid, _rydj.ckid);
                                    if (fmdj != null)
                                    {
                                        queryresult = DataAccess.bSjycfckccjl.GetModel(Czy.yhid, ccid);
                                        if (queryresult == null)
                                        {//无数据或是从未登记过的地方进入的
                                            queryresult = new Data2.LaborProgressEntity();
                                            permit = true;
                                            queryresult.yhid = Czy.yhid;
                                            queryresult.ccid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                                            queryresult.ckid = _rydj.ckid;
                                            queryresult.grid = _rydj.grid;
                                            queryresult.dwid = Czy.dwid;
                                            queryresult.zt = 0;
                                        }
                                        else
                                        {
                                            ListRz.Add(DataAccess.bRzsjycfckccjl.WrieteRzSql(queryresult, Czy, "update", "第三产程数据更新"));
                                        }
                                        queryresult.ccmc = "第三产程";
                                        queryresult.ksbz = "胎盘娩出";
                                        ccjlWriteModel(queryresult);
                                        // Insert for a new third-stage row, update for a loaded
                                        // one.
                                        if (permit)
                                        {
                                            array.Add(DataAccess.bSjycfckccjl.AddSql(queryresult));
                                            ListRz.Add(DataAccess.bRzsjycfckccjl.WrieteRzSql(queryresult, Czy, "add", "第三产程数据提交"));
                                        }
                                        else
                                        {
                                            array.Add(DataAccess.bSjycfckccjl.UpdateSql(queryresult));
                                        }
                                        // A new third-stage row moves the admission to "第三产程"
                                        // unless it is already third, fourth or "产后".
                                        if ((_rydj.process != "第三产程" && _rydj.process != "第四产程" && _rydj.process != "产后") && permit)
                                        {
                                            ListRz.Add(DataAccess.bRzsjycfckrydj.WrieteRzSql(_rydj, Czy, "edit", "第三产程数据提交"));
                                            _rydj.process = "第三产程";
                                            array.Add(DataAccess.AdmissionRecordLogic.UpdateSql(_rydj));
                                        }
                                        // Placenta fields are written only when tpmcqk is posted;
                                        // tpmc is then set true, and the delivery record is logged
                                        // before the changes and updated after them.
                                        if (!string.IsNullOrEmpty(requst["tpmcqk"]))
                                        {
                                            ListRz.Add(DataAccess.bRzsjycfckfmdj.WrieteRzSql(fmdj, Czy, "edit", "第三产程数据提交"));
                                            fmdj.tpmc = true;
                                            fmdj.tpmcsj = (requst["tpmcsj"] != null && !string.IsNullOrEmpty(requst["tpmcsj"])) ? JString.GMTToLocal(requst["tpmcsj"]) : fmdj.tpmcsj;
                                            fmdj.tpmcqk =  requst["tpmcqk"] == null ? fmdj.tpmcqk : Convert.ToString(requst["tpmcqk"]);
                                            fmdj.tpmcfs =  requst["tpmcfs"] == null?fmdj.tpmcfs: Convert.ToString(requst["tpmcfs"]);
                                            // tpmc_sl is parsed as a byte, so a value outside 0 to
                                            // 255 throws OverflowException and the outer catch
                                            // reports it.
                                            fmdj.tpmc_sl = (requst["tpmc_sl"] != null && !string.IsNullOrEmpty(requst["tpmc_sl"])) ? Convert.ToByte(requst["tpmc_sl"]) : fmdj.tpmc_sl;
                                            fmdj.tpmc_qs =  requst["tpmc_qs"] == null ? fmdj.tpmc_qs : Convert.ToString(requst["tpmc_qs"]);
                                            fmdj.tpmc_cc =  requst["tpmc_cc"] == null ? fmdj.tpmc_cc : Convert.ToString(requst["tpmc_cc"]);
                                            fmdj.tpmc_tp_z = (requst["tpmc_tp_z"] != null && !string.IsNullOrEmpty(requst["tpmc_tp_z"])) ? Convert.ToDecimal(requst["tpmc_tp_z"]) : fmdj.tpmc_tp_z;
                                            fmdj.tpmcycqk =  requst["tpmcycqk"] == null ? fmdj.tpmcycqk : Convert.ToString(requst["tpmcycqk"]);
                                            fmdj.hyqkfh =  requst["hyqkfh"] == null ? fmdj.hyqkfh : Convert.ToString(requst["hyqkfh"]);
                                            fmdj.hyxz =  requst["hyxz"] == null ? fmdj.hyxz : Convert.ToString(requst["hyxz"]);
                                            fmdj.hysz =  requst["hysz"] == null ? fmdj.hysz : Convert.ToString(requst["hysz"]);
                                            array.Add(DataAccess.bSjycfckfmdj.UpdateSql(fmdj));
                                        }

                                    }
                                    else
                                    {
                                        strMsg = ("还没有提交第二产程的分娩信息");
                                    }
                                    break;
                                case "第四产程":
                                    fmdj = DataAccess.bSjycfckfmdj.GetModel(Czy.yhid, _rydj.ckid);
                                    if (fmdj != null)
                                    {
                                        queryresult = DataAccess.bSjycfckccjl.GetModel(Czy.yhid, ccid);
                                        if (queryresult == null)
                                        {//无数据或是从未登记过的地方进入的
                                            queryresult = new Data2.LaborProgressEntity();
                                            permit = true;
                                            queryresult.yhid = Czy.yhid;
                                            queryresult.ccid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                                            queryresult.ckid = _rydj.ckid;
                                            queryresult.grid = _rydj.grid;
                                            queryresult.dwid = Czy.dwid;
                                            queryresult.zt = 0;
                                        }
                                        else
                                        {
                                            ListRz.Add(DataAccess.bRzsjycfckccjl.WrieteRzSql(queryresult, Czy, "update", "第四产程数据更新"));
                                        }
                                        queryresult.ccmc = "第四产程";
                                        // Insert or update of the fourth-stage row follows the
                                        // same permit rule as the other stages.
                                        queryresult.ksbz = "产后观察";
                                        ccjlWriteModel(queryresult);
                                        if (permit)
                                        {
                                            array.Add(DataAccess.bSjycfckccjl.AddSql(queryresult));
                                            ListRz.Add(DataAccess.bRzsjycfckccjl.WrieteRzSql(queryresult, Czy, "add", "第四产程数据提交"));
                                        }
                                        else
                                        {
                                            array.Add(DataAccess.bSjycfckccjl.UpdateSql(queryresult));
                                        }
                                        // Unlike the third stage, this move to "第四产程" does not
                                        // depend on permit, so editing an existing fourth-stage
                                        // row also advances the admission.
                                        if (_rydj.process != "产后" && _rydj.process != "第四产程")
                                        {
                                            ListRz.Add(DataAccess.bRzsjycfckrydj.WrieteRzSql(_rydj, Czy, "edit", "第四产程数据提交"));
                                            _rydj.process = "第四产程";
                                            array.Add(DataAccess.AdmissionRecordLogic.UpdateSql(_rydj));
                                        }
  // hyxz and hysz are written to the delivery record on every fourth-stage save, with the log
  // entry queued before the change.
  ListRz.Add(DataAccess.bRzsjycfckfmdj.WrieteRzSql(fmdj, Czy, "edit", "第四产程数据提交"));
                                            fmdj.hyxz =  requst["hyxz"] == null ? fmdj.hyxz : Convert.ToString(requst["hyxz"]);
                                            fmdj.hysz =  requst["hysz"] == null ? fmdj.hysz : Convert.ToString(requst["hysz"]);
                                            array.Add(DataAccess.bSjycfckfmdj.UpdateSql(fmdj));

                                    }
                                    else
                                    {
                                        strMsg = ("还没有提交第二产程的分娩信息");
                                    }
                                    break;
                            }


                            //已有分娩登记的消息时不再核对产程记录
                            if (string.IsNullOrEmpty(strMsg))
                            if (queryresult.jlsj == eroStandComm.DefaultValue.DefaultValueForNullDate)
                            {
                                // The outer if has no braces, so this whole else-if chain runs
                                // only while strMsg is still empty; an earlier delivery message
                                // stays as the reply.
                                strMsg = "记录时间不能为空";
                            }
                            else if (queryresult.tm == "已破" && queryresult.tm_pmsj == eroStandComm.DefaultValue.DefaultValueForNullDate)
                            {
                                // A ruptured membrane ("已破") needs both tm_pmsj and tm_pmfs.
                                strMsg = "破膜时间不能为空";
                            }
                            else if (queryresult.tm == "已破" && string.IsNullOrEmpty(queryresult.tm_pmfs))
                            {
                                strMsg = "破膜方式不能为空";
                            }
                            else if (string.IsNullOrEmpty(queryresult.jlr))
                            {
                                strMsg = "记录人不能为空";
                            }
                            else if (DateTime.Compare(queryresult.jlsj, DateTime.Now) > 0)
                            {
                                strMsg = "记录时间不能大于当前时间";
                            }
                            else if (queryresult.jlrid != Czy.ryid)
                            {
                                // ccjlWriteModel takes jlrid from the request, so a record naming
                                // anyone other than the caller's ryid is refused.
                                strMsg = "非登记人不能提交";
                            }


                            // With no message, data statements run as one transaction; if nothing
                            // was queued, the code stays as it was and strMsg stays empty.
                            if (string.IsNullOrEmpty(strMsg))
                            {
                                if (array.Count > 0)
                                {
                                    JDBGeneral.DbHelper.ExecuteSqlTran(array);
                                    strCode = StatusCode._200;
                                    strMsg = queryresult.ccmc + "数据提交成功";
                                }
                                if (ListRz.Count > 0)
                                {
                                    // Audit statements run afterwards on a separate Task, outside
                                    // the data transaction and even when no data statement ran.
                                    // Failures are written through bRzexcption and do not change
                                    // the reply.
                                    var task = new System.Threading.Tasks.Task(() => {
                                        try
                                        {
                                            JDBGeneral.DbHelper.ExecuteSqlTran(ListRz);
                                        }
                                        catch (Exception ex) {
                                            DataAccess.bRzexcption.WriteExcption("ccjlSaveCallBack", ex, Czy);
                                        }
                                    });
                                    task.Start();
                                }
                                // After a new delivery record on a second-stage save, ycfidHx
                                // starts in the background with the patient's sfz_hm and this
                                // ckid; an exception there, including one from a null _grxx, is
                                // only logged.
                                if (queryresult.ccmc== "第二产程" && _rydj.fmdj && permit)
                                {
                                    var task = new System.Threading.Tasks.Task(() => {
                                        try
                                        {
                                            DataAccess.bSjhjyyjbzl.ycfidHx(_grxx.sfz_hm, "ckid", _rydj.ckid, Czy);
                                        }
                                        catch (Exception ex)
                                        {
                                            DataAccess.bRzexcption.WriteExcption("ccjlSaveCallBack", ex, Czy);
                                        }
                                    });
                                    task.Start();
                                }
                            }
                        }




                    }
                    else
                    {
                        strMsg = ("没有找到病人的入院信息");
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception leaves the code as it was and replies with the cleaned message.
                strMsg = JGeneral.JString.ReplaceAll(ex.Message.ToString());
            }

            string callback = strCode.CallBackCode(strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
            return callback;

        }
        /// <summary>
        /// Soft-deletes the stage record named by ccmc, with its dependent rows, for the stage the
        /// admission is currently in.
        /// </summary>
        public string ccjlDelete()
        {
            try
            {
                //产程类型
                string ckid = requst["ckid"];
                string ccid = requst["ccid"];
                string ccmc = requst["ccmc"];
                // Needs the "delete" permission on the stage table; on refusal the checker's code
                // and message are returned.
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_ccjl", "delete", ref strCode, ref strMsg))
                {
                    ArrayList array = new ArrayList();
                    System.Collections.ArrayList ListRz = new System.Collections.ArrayList();
                    //病人基本信息
                    Data2.AdmissionRecord _rydj = DataAccess.AdmissionRecordLogic.GetModel(Czy.yhid, ckid);
                    if (_rydj != null)
                    {
                        if (_rydj.cy == true)
                        {
                            strMsg = "病人已出院";
                        }
                        else if (_rydj.process == "产后")
                        {
                            strMsg = "病人已转入病房,产程数据不能删除";
                        }
                        else
                        {
                            Data2.LaborProgressEntity queryresult = new Data2.LaborProgressEntity();
                            Data2.DeliveryRecord fmdj = new Data2.DeliveryRecord();
                            // Only the current stage can be removed: process must equal ccmc,
                            // otherwise the reply is "历史产程数据不能删除".
                            if (_rydj.process == ccmc)
                            {
                                switch (ccmc)
                                {
                                    case "第一产程":
                                        queryresult = DataAccess.bSjycfckccjl.GetModel(Czy.yhid, ccid);
                                        if (queryresult != null)
                                        {
                                            ListRz.Add(DataAccess.bRzsjycfckccjl.WrieteRzSql(queryresult, Czy, "delete", "第一产程数据删除"));
                                            // Deletion is an update with zt 1 and a fresh
                                            // last_modified, so the row stays in the table.
                                            queryresult.zt = 1;
                                            queryresult.last_modified = DateTime.Now;
                                            array.Add(DataAccess.bSjycfckccjl.UpdateSql(queryresult));

                                            // Linked special-condition rows get their log and
                                            // DeleteArr statements appended to ListRz, so they run
                                            // in the background batch after the data transaction
                                            // rather than inside it.
                                            List<Data2.ExamSpecialItem> listxyqmc = DataAccess.FetusConditionRepository.GetModelFilter(Czy.yhid, " and dyb='sj_ycf_ck_ccjl' and dybid='" + queryresult.ccid + "'");
                                            if (listxyqmc.Count > 0)
                                            {
                                                JGeneral.JString.ArrayListConcat(ListRz, DataAccess.FetusConditionLogRepository.WrieteRzTotalSql(listxyqmc, Czy, "delete", "第一产程数据删除"));
                                                JGeneral.JString.ArrayListConcat(ListRz, DataAccess.FetusConditionRepository.DeleteArr(listxyqmc));
                                            }
                                        }
                                        else
                                        {
                                            strMsg = "没有找到产程信息";
                                        }
                                        break;
                                    case "第二产程":
                                        queryresult = DataAccess.bSjycfckccjl.GetModel(Czy.yhid, ccid);
                                        if (queryresult != null)
                                        {
                                            ListRz.Add(DataAccess.bRzsjycfckccjl.WrieteRzSql(queryresult, Czy, "delete", "第二产程数据删除"));
                                            queryresult.zt = 1;
                                            queryresult.last_modified = DateTime.Now;
                                            array.Add(DataAccess.bSjycfckccjl.UpdateSql(queryresult));

                                            List<Data2.ExamSpecialItem> listxyqmc = DataAccess.FetusConditionRepository.GetModelFilter(Czy.yhid, " and dyb='sj_ycf_ck_ccjl' and dybid='" + queryresult.ccid + "'");
                                            if (listxyqmc.Count > 0)
                                            {
                                                JGeneral.JString.ArrayListConcat(ListRz, DataAccess.FetusConditionLogRepository.WrieteRzTotalSql(listxyqmc, Czy, "delete", "第二产程数据删除"));
                                                JGeneral.JString.ArrayListConcat(ListRz, DataAccess.FetusConditionRepository.DeleteArr(listxyqmc));
                                            }
                                        }
                                        else
                                        {
                                            strMsg = "没有找到产程信息";
                                        }

                                        // The delivery record is soft-deleted as well when one
                                        // exists; if the stage row was missing, the message above
                                        // still stops execution.
                                        fmdj = DataAccess.bSjycfckfmdj.GetModel(Czy.yhid, _rydj.ckid);
                                        if (fmdj != null)
                                        {
                                            ListRz.Add(DataAccess.bRzsjycfckfmdj.WrieteRzSql(fmdj, Czy, "delete", "第二产程数据删除"));
                                            fmdj.zt = 1;
                                            fmdj.last_modified = DateTime.Now;
                                            array.Add(DataAccess.bSjycfckfmdj.UpdateSql(fmdj));
                                        }


                                        //删除新生儿信息
                                        List<Data2.NewbornRecord> listxse = DataAccess.bSjycfckxsedj.GetModelFilter(Czy.yhid, " and ckid='" + _rydj.ckid + "'");
                                        // Newborn records of this ckid are removed only while none
                                        // has a cszm_bh; one that has it sets a message that
                                        // cancels the whole delete, including rows already queued.
                                        if (listxse.Count > 0)
                                        {
                                            JGeneral.JString.ArrayListConcat(ListRz, DataAccess.bRzsjycfckxsedj.WrieteRzTotalSql(listxse, Czy, "delete", "第二产程数据删除"));
                                            foreach (Data2.NewbornRecord xsemodel in listxse)
                                            {
                                                if (string.IsNullOrEmpty(xsemodel.cszm_bh))
                                                {
                                                    ListRz.Add(DataAccess.bRzsjycfckxsedj.WrieteRzSql(xsemodel, Czy, "delete", "第二产程数据删除"));
                                                    xsemodel.zt = 1;
                                                    xsemodel.last_modified = DateTime.Now;
                                                    array.Add(DataAccess.bSjycfckxsedj.UpdateSql(xsemodel));

                                                    //登记信息
                                                    Data2.sj_ycf_ck_xsedj_jbqk jbqk = DataAccess.bSjycfckxsedjjbqk.GetModel(Czy.yhid, xsemodel.etid);
                                                    // Each removable newborn's jbqk record is
                                                    // soft-deleted too, and its Apgar rows are removed
                                                    // through DeleteArr statements in ListRz.
                                                    if (jbqk != null)
                                                    {
                                                        ListRz.Add(DataAccess.bRzsjycfckxsedjjbqk.WrieteRzSql(jbqk, Czy, "delete", "第二产程数据删除"));
                                                        jbqk.zt = 1;
                                                        jbqk.last_modified = DateTime.Now;
                                                        array.Add(DataAccess.bSjycfckxsedjjbqk.UpdateSql(jbqk));
                                                    }
                                                    //阿普加评分
                                                    List<Data2.NewbornAssessment> listaspf = DataAccess.bSjycfckxsedjaspf.GetModelFilter(Czy.yhid, " and etid='" + xsemodel.etid + "'");
                                                    if (listaspf.Count > 0)
                                                    {
                                                        JGeneral.JString.ArrayListConcat(ListRz, DataAccess.bRzsjycfckxsedjaspf.WrieteRzTotalSql(listaspf, Czy, "delete", "第二产程数据删除"));
                                                        JGeneral.JString.ArrayListConcat(ListRz, DataAccess.bSjycfckxsedjaspf.DeleteArr(listaspf));
                                                    }
                                                }
                                                else
                                                {
                                                    strMsg = "新生儿已签发出生证明不能删除";
                                                }
                                            }
                                        }
                                        break;
                                    case "第三产程":
                                        // The third stage's row can be deleted only while a
                                        // delivery record exists.
                                        fmdj = DataAccess.bSjycfckfmdj.GetModel(Czy.yhid, _rydj.ckid);
                                        if (fmdj != null)
                                        {
                                            queryresult = DataAccess.bSjycfckccjl.GetModel(Czy.yhid, ccid);
                                            if (queryresult != null)
                                            {
                                                ListRz.Add(DataAccess.bRzsjycfckccjl.WrieteRzSql(queryresult, Czy, "delete", "第三产程数据删除"));
                                                queryresult.zt = 1;
                                                queryresult.last_modified = DateTime.Now;
                                                array.Add(DataAccess.bSjycfckccjl.UpdateSql(queryresult));

                                                List<Data2.ExamSpecialItem> listtpmc = DataAccess.FetusConditionRepository.GetModelFilter(Czy.yhid, " and dyb='sj_ycf_ck_ccjl' and dybid='" + queryresult.ccid + "'");
                                                if (listtpmc.Count > 0)
                                                {
                                                    JGeneral.JString.ArrayListConcat(ListRz, DataAccess.FetusConditionLogRepository.WrieteRzTotalSql(listtpmc, Czy, "delete", "第三产程数据删除"));
                                                    JGeneral.JString.ArrayListConcat(ListRz, DataAccess.FetusConditionRepository.DeleteArr(listtpmc));
                                                }
                                            }
                                            else
                                            {
                                                strMsg = "没有找到产程信息";
                                            }

                                        }
                                        else
                                        {
                                            strMsg = ("还没有提交第二产程的分娩信息");
                                        }
                                        break;
                                    case "第四产程":
                                        // The fourth stage follows the same rule: no delivery
                                        // record, no delete.
                                        fmdj = DataAccess.bSjycfckfmdj.GetModel(Czy.yhid, _rydj.ckid);
                                        if (fmdj != null)
                                        {
                                            queryresult = DataAccess.bSjycfckccjl.GetModel(Czy.yhid, ccid);
                                            if (queryresult != null)
                                            {
                                                ListRz.Add(DataAccess.bRzsjycfckccjl.WrieteRzSql(queryresult, Czy, "delete", "第四产程数据删除"));
                                                queryresult.zt = 1;
                                                queryresult.last_modified = DateTime.Now;
                                                array.Add(DataAccess.bSjycfckccjl.UpdateSql(queryresult));

                                                List<Data2.ExamSpecialItem> listydclmc = DataAccess.FetusConditionRepository.GetModelFilter(Czy.yhid, " and dyb='sj_ycf_ck_ccjl' and dybid='" + queryresult.ccid + "'");
                                                if (listydclmc.Count > 0)
                                                {
                                                    JGeneral.JString.ArrayListConcat(ListRz, DataAccess.FetusConditionLogRepository.WrieteRzTotalSql(listydclmc, Czy, "delete", "第四产程数据删除"));
                                                    JGeneral.JString.ArrayListConcat(ListRz, DataAccess.FetusConditionRepository.DeleteArr(listydclmc));
                                                }
                                            }
                                            else
                                            {
                                                strMsg = "没有找到产程信息";
                                            }

                                        }
                                        else
                                        {
                                            strMsg = ("还没有提交第二产程的分娩信息");
                                        }
                                        break;
                                }




                                // Execution mirrors the save path: data statements in one
                                // transaction, log and ListRz statements later on a Task.
                                if (string.IsNullOrEmpty(strMsg))
                                {
                                    if (array.Count > 0)
                                    {
                                        JDBGeneral.DbHelper.ExecuteSqlTran(array);
                                        strCode = StatusCode._200;
                                        // queryresult.ccmc names the deleted stage in the success
                                        // message.
                                        strMsg = queryresult.ccmc + "数据删除成功";

                                    }
                                    else
                                    {
                                        // With nothing queued, the reply keeps its failure code
                                        // and this message, but the ListRz batch below still runs
                                        // if it has entries.
                                        strMsg = "没有需要执行的数据";
                                    }
                                    if (ListRz.Count > 0)
                                    {
                                        var task = new System.Threading.Tasks.Task(() => {
                                            try
                                            {
                                                JDBGeneral.DbHelper.ExecuteSqlTran(ListRz);
                                            }
                                            catch (Exception ex)
                                            {
                                                DataAccess.bRzexcption.WriteExcption("ccjlDeleteCallBack", ex, Czy);
                                            }
                                        });
                                        task.Start();
                                    }
                                }
                            }
                            else
                            {
                                strMsg = "历史产程数据不能删除";
                            }


                        }




                    }
                    else
                    {
                        strMsg = ("没有找到病人的入院信息");
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = JGeneral.JString.ReplaceAll(ex.Message.ToString());
            }

            string callback = strCode.CallBackCode(strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
            return callback;

        }

        /*
         * 产程记录实体操作
         */
        private void ccjlWriteModel(Data2.LaborProgressEntity model)
        {
            // Numeric and date fields change only when the posted value is non-empty, so a blank
            // box keeps the stored number; non-numeric text throws FormatException to the caller's
            // catch.
            model.xy1 = (requst["xy1"] != null && !string.IsNullOrEmpty(requst["xy1"])) ? Convert.ToDecimal(requst["xy1"]) : model.xy1;
            model.xy2 = (requst["xy2"] != null && !string.IsNullOrEmpty(requst["xy2"])) ? Convert.ToDecimal(requst["xy2"]) : model.xy2;
            model.mb = (requst["mb"] != null && !string.IsNullOrEmpty(requst["mb"])) ? Convert.ToInt32(requst["mb"]) : model.mb;
            model.hx = (requst["hx"] != null && !string.IsNullOrEmpty(requst["hx"])) ? Convert.ToInt32(requst["hx"]) : model.hx;
            model.spo = (requst["spo"] != null && !string.IsNullOrEmpty(requst["spo"])) ? Convert.ToDecimal(requst["spo"]) : model.spo;
            model.tw = (requst["tw"] != null && !string.IsNullOrEmpty(requst["tw"])) ? Convert.ToDecimal(requst["tw"]) : model.tw;
            model.ttpf = (requst["ttpf"] != null && !string.IsNullOrEmpty(requst["ttpf"])) ? Convert.ToInt32(requst["ttpf"]) : model.ttpf;
            model.gscxsj = (requst["gscxsj"] != null && !string.IsNullOrEmpty(requst["gscxsj"])) ? Convert.ToInt32(requst["gscxsj"]) : model.gscxsj;
            // String fields follow a different rule: a present key always overwrites, so posting
            // gsjxsj empty clears it, and only a missing key keeps the old text.
            model.gsjxsj = (requst["gsjxsj"] == null) ? model.gsjxsj : Convert.ToString(requst["gsjxsj"]);
            model.gsqd = (requst["gsqd"] == null) ? model.gsqd : Convert.ToString(requst["gsqd"]);
            model.gj_zd = (requst["gj_zd"] == null) ? model.gj_zd : Convert.ToString(requst["gj_zd"]);



            model.gk_dx = (requst["gk_dx"] != null && !string.IsNullOrEmpty(requst["gk_dx"])) ? Convert.ToDecimal(requst["gk_dx"]) : model.gk_dx;
            model.gg = (requst["gg"] != null && !string.IsNullOrEmpty(requst["gg"])) ? Convert.ToDecimal(requst["gg"]) : model.gg;
            model.xlgd = (requst["xlgd"] == null) ? model.xlgd : Convert.ToString(requst["xlgd"]);
            model.tm = (requst["tm"] == null) ? model.tm : Convert.ToString(requst["tm"]);
            // Posted times go through JString.GMTToLocal before storage.
            model.tm_pmsj = (requst["tm_pmsj"] != null && !string.IsNullOrEmpty(requst["tm_pmsj"])) ? JString.GMTToLocal(requst["tm_pmsj"]) : model.tm_pmsj;
            model.tm_pmfs = (requst["tm_pmfs"] == null) ? model.tm_pmfs : Convert.ToString(requst["tm_pmfs"]);
            model.tm_jcfs = (requst["tm_jcfs"] == null) ? model.tm_jcfs : Convert.ToString(requst["tm_jcfs"]);

            // ccs is derived from ccs_ld rather than read from the request: non-empty ccs_ld sets
            // it true, anything else false, so a save without ccs_ld sets ccs false while ccs_ld
            // keeps its stored number.
            if (requst["ccs_ld"] != null && !string.IsNullOrEmpty(requst["ccs_ld"]))
            {
                model.ccs = true;
            }
            else
            {
                model.ccs = false;
            }
            model.ccs_ld = (requst["ccs_ld"] != null && !string.IsNullOrEmpty(requst["ccs_ld"])) ? Convert.ToDecimal(requst["ccs_ld"]) : model.ccs_ld;
            // ccs_ds is parsed as a decimal here.
            model.ccs_ds = (requst["ccs_ds"] != null && !string.IsNullOrEmpty(requst["ccs_ds"])) ? Convert.ToDecimal(requst["ccs_ds"]) : model.ccs_ds;
            model.pgcyqk = (requst["pgcyqk"] == null) ? model.pgcyqk : Convert.ToString(requst["pgcyqk"]);
            model.cxl = (requst["cxl"] != null && !string.IsNullOrEmpty(requst["cxl"])) ? Convert.ToDecimal(requst["cxl"]) : model.cxl;
            model.gcjcz = (requst["gcjcz"] == null) ? model.gcjcz : Convert.ToString(requst["gcjcz"]);
            model.bfz = (requst["bfz"] == null) ? model.bfz : Convert.ToString(requst["bfz"]);
            model.hbz = (requst["hbz"] == null) ? model.hbz : Convert.ToString(requst["hbz"]);
            model.hypfzb = (requst["hypfzb"] == null) ? model.hypfzb : Convert.ToString(requst["hypfzb"]);
            // jlsj must be set before kssj, because kssj falls back to it.
            model.jlsj = (requst["jlsj"] != null && !string.IsNullOrEmpty(requst["jlsj"])) ? JString.GMTToLocal(requst["jlsj"]) : model.jlsj;
            // kssj takes the posted value; otherwise an unset kssj (the null-date sentinel) copies
            // the jlsj just computed, so a new row posted with jlsj T and no kssj starts at T; an
            // already set kssj is kept.
            model.kssj= (requst["kssj"] != null && !string.IsNullOrEmpty(requst["kssj"])) ? JString.GMTToLocal(requst["kssj"]) : (model.kssj == eroStandComm.DefaultValue.DefaultValueForNullDate ? model.jlsj : model.kssj);
            model.jlrid = (requst["jlrid"] == null) ? model.jlrid : Convert.ToString(requst["jlrid"]);
            // jlr is looked up from the staff code table by jlrid; when no staff row matches, jlr
            // keeps its previous value, which can leave it empty and trigger the "记录人不能为空" check.
            Data2.StaffCode rydm = DataAccess.StaffCodeLogic.GetModel(Czy.yhid, model.jlrid);
            if (rydm != null)
            {
                model.jlr = rydm.xm;
            }
            // last_modified is refreshed on every write, even when no field changed.
            model.last_modified = DateTime.Now;

        }

        /// <summary>
        /// 更改产程交接数据状态
        /// </summary>
        public string jjjlSaveCallBack()
        {
            // Creates or edits a handover record of the kind named by zzmc, "病房转待产室" or "产房转病房",
            // and advances the admission's process in the same transaction.
            try
            {
                string ckid = requst["ckid"];
                string zzmc = requst["zzmc"];//转诊类别
                string jjid = requst["jjid"];
                // The admission is loaded before the permission check, but a missing admission is
                // reported only after permission passes.
                Data2.AdmissionRecord _rydj = DataAccess.AdmissionRecordLogic.GetModel(Czy.yhid, ckid);
                ArrayList array = new ArrayList();
                System.Collections.ArrayList ListRz = new System.Collections.ArrayList();
                // Permission is checked as "permit" on the handover table; a refusal returns the
                // checker's code and message.
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_ccjl_jjjl", "permit", ref strCode, ref strMsg))
                {

                    if (_rydj != null)
                    {
                        
                        if (_rydj.cy == true)
                        {
                            strMsg = "已出院病人不需要登记";
                        }
                        else if (_rydj.ryksid != Czy.ksid)
                        {
                            // Only the admission's own department (ryksid) may register a
                            // handover.
                            strMsg = "非本科室病人不能登记";
                        }
                        else
                        {
                            string jjry = string.Empty;
                            if (zzmc == "病房转待产室")
                            {
                                // Duplicate guard: any other pending (jsqz=0) handover of this
                                // kind for the ckid, excluding the jjid being edited, blocks the
                                // save; SqlText doubles quotes in jjid before it enters the
                                // literal.
                                List<Data2.HandoverRecord> jjjllist = DataAccess.bSjycfckccjljjjl.GetModelFilter(Czy.yhid, " and jsqz=0 and ckid='" + _rydj.ckid + "' and dyb='sj_ycf_ck_ccjl' and dybsm='病房转待产室' and jjid<>'" + SqlText(jjid) + "'");
                                if (jjjllist.Count > 0) {
                                    strMsg = "已有转出申请,请勿重复转出";
                                }
                                else
                                {
                                    bool permit = false;
                                    LaborHandoverHandler bmodel = new LaborHandoverHandler(requst, Czy);
                                
                                // LaborHandoverHandler.ccjlSave builds or loads the record for
                                // jjid and reports through permit whether it is new.
                                Data2.HandoverRecord model = bmodel.ccjlSave(_rydj, jjid, out permit);

                                // A new handover points at the latest first-stage record (by jlsj)
                                // when one exists, otherwise at the admission itself.
                                if (permit) {
                                    List<Data2.LaborProgressEntity> list = DataAccess.bSjycfckccjl.GetModelFilter(Czy.yhid, " and ckid='" + _rydj.ckid + "' and ccmc='第一产程' order by jlsj desc");
                                    if (list.Count > 0)
                                    {
                                        model.dyb = "sj_ycf_ck_ccjl";
                                        model.dybid = list[0].ccid;
                                        model.dybsm = "病房转待产室";
                                    }
                                    else
                                    {
                                        model.dyb = "sj_ycf_ck_rydj";
                                        model.dybid = _rydj.ckid;
                                        model.dybsm = "病房转待产室";
                                    }
                                }
                                

                                // Signed-off handovers (jsqz) cannot change, and only the person
                                // in tbhsid may change one; for a new record this compares
                                // whatever ccjlSave put into tbhsid.
                                if (model.jsqz)
                                {
                                    strMsg = "已交接数据不能修改";
                                }
                                else if (model.tbhsid != Czy.ryid)
                                {
                                    strMsg = "非交接人不能修改";
                                }

                                if (string.IsNullOrEmpty(strMsg))
                                {
                                    // jjid is refreshed from the model so a newly generated id
                                    // reaches the reply.
                                    jjid = model.jjid;
                                        if (permit)
                                        {
                                            array.Add(DataAccess.bSjycfckccjljjjl.AddSql(model));
                                            ListRz.Add(DataAccess.bRzsjycfckccjljjjl.WrieteRzSql(model, Czy, "add", "病房转待产室"));
                                        }
                                        else
                                        {
                                            array.Add(DataAccess.bSjycfckccjljjjl.UpdateSql(model));
                                            // The stored copy is read after its update is queued
                                            // but before anything runs, so its log holds the
                                            // values from before this edit.
                                            Data2.HandoverRecord model_old = DataAccess.bSjycfckccjljjjl.GetModel(Czy.yhid, jjid);
                                            if (model_old != null)
                                            {
                                                ListRz.Add(DataAccess.bRzsjycfckccjljjjl.WrieteRzSql(model_old, Czy, "update", "病房转待产室修改"));
                                            }
                                        }


                                        

                                    }
                                
                                // jjry marks the target process. It is set even when a check
                                // failed, but the process change needs queued data statements, so
                                // it has no effect then.
                                jjry = "第一产程";

                                }

                            }
                            else if (zzmc == "产房转病房")
                            {
                                bool permit = false;
                                // The same duplicate guard, for pending "产房转病房" handovers.
                                List<Data2.HandoverRecord> jjjllist = DataAccess.bSjycfckccjljjjl.GetModelFilter(Czy.yhid, " and jsqz=0 and ckid='" + _rydj.ckid + "' and dyb='sj_ycf_ck_ccjl' and dybsm='产房转病房' and jjid<>'" + SqlText(jjid) + "'");
                                if (jjjllist.Count > 0)
                                {
                                    strMsg = "已有转出申请,请勿重复转出";
                                }
                                else
                                {
                                    LaborHandoverHandler bmodel = new LaborHandoverHandler(requst, Czy);
                                    Data2.HandoverRecord model = bmodel.ccjlSave(_rydj, jjid, out permit);

                                    if (permit)
                                    {
                                        // A new ward handover points at the latest fourth-stage
                                        // record when one exists, otherwise at the admission.
                                        List<Data2.LaborProgressEntity> list = DataAccess.bSjycfckccjl.GetModelFilter(Czy.yhid, " and ckid='" + _rydj.ckid + "' and ccmc='第四产程' order by jlsj desc");
                                        if (list.Count > 0)
                                        {
                                            model.dyb = "sj_ycf_ck_ccjl";
                                            model.dybid = list[0].ccid;
                                            model.dybsm = "产房转病房";
                                        }
                                        else
                                        {
                                            model.dyb = "sj_ycf_ck_rydj";
                                            model.dybid = _rydj.ckid;
                                            model.dybsm = "产房转病房";
                                        }
                                    }
                                    // Same sign-off and owner checks as the first branch.
                                    if (model.jsqz)
                                    {
                                        strMsg = "已交接数据不能修改";
                                    }
                                    else if (model.tbhsid != Czy.ryid)
                                    {
                                        strMsg = "非交接人不能修改";
                                    }
                                    if (string.IsNullOrEmpty(strMsg))
                                    {
                                        jjid = model.jjid;


                                            if (permit)
                                            {
                                                array.Add(DataAccess.bSjycfckccjljjjl.AddSql(model));
                                                ListRz.Add(DataAccess.bRzsjycfckccjljjjl.WrieteRzSql(model, Czy, "add", "产房转病房"));
                                            }
                                            else
                                            {
                                                array.Add(DataAccess.bSjycfckccjljjjl.UpdateSql(model));
                                                Data2.HandoverRecord model_old = DataAccess.bSjycfckccjljjjl.GetModel(Czy.yhid, jjid);
                                                if (model_old != null)
                                                {
                                                    ListRz.Add(DataAccess.bRzsjycfckccjljjjl.WrieteRzSql(model_old, Czy, "update", "产房转病房"));
                                                }
                                            }

                                        }



                                    }

                                    // Target process for the ward handover; the change still needs
                                    // queued statements.
                                    jjry = "产后";
                            }
                            else
                            {
                                // An unknown zzmc queues nothing, so the reply is a failure with
                                // this message.
                                strMsg = "转诊分类不明确";
                            }

                            // Process changes join the handover's transaction: "临产" becomes "第一产程"
                            // after a ward-to-labor handover, and any state other than "产后"
                            // becomes "产后" after a delivery-room-to-ward handover.
                            if (array.Count > 0)
                            {
                                ///记录房产程及产程登记数据状态

                                if (jjry == "第一产程" && _rydj.process == "临产")
                                {
                                    ListRz.Add(DataAccess.bRzsjycfckrydj.WrieteRzSql(_rydj, Czy, "edit", "病房转待产室"));
                                    _rydj.process = "第一产程";
                                    _rydj.last_modified = DateTime.Now;
                                    array.Add(DataAccess.AdmissionRecordLogic.UpdateSql(_rydj));
                                }
                                else if (jjry == "产后" && _rydj.process != "产后")
                                {

                                    ListRz.Add(DataAccess.bRzsjycfckrydj.WrieteRzSql(_rydj, Czy, "edit", "产房转病房"));
                                    _rydj.process = "产后";
                                    _rydj.last_modified = DateTime.Now;
                                    array.Add(DataAccess.AdmissionRecordLogic.UpdateSql(_rydj));
                                }

                                // The handover insert or update and any admission update commit
                                // together.
                                JDBGeneral.DbHelper.ExecuteSqlTran(array);
                                strCode = StatusCode._200;
                                strMsg = "数据提交成功";
                                // Returns the handover id, for example {"jjid":"abc"}; TrimEnd
                                // removes the trailing comma when the callback is built.
                                _json.AppendFormat("{{\"jjid\":\"{0}\"}},", jjid);
                            }
                            if (ListRz.Count > 0)
                            {
                                // Audit statements run on a background Task after the data
                                // transaction; failures are logged under "jjjlSaveCallBack" and
                                // never reach the reply.
                                var task = new System.Threading.Tasks.Task(() => {
                                    try
                                    {
                                        JDBGeneral.DbHelper.ExecuteSqlTran(ListRz);
                                    }
                                    catch (Exception ex) {
                                        DataAccess.bRzexcption.WriteExcption("jjjlSaveCallBack", ex, Czy);
                                    }
                                });
                                task.Start();
                            }
                        }
                    }
                    else
                    {
                        strMsg = ("没有找到对应的入院信息");
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = ex.Message.ToString().ReplaceAll();
            }

            string callback = strCode.CallBackCode(strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
            return callback;


        }
    }
}
