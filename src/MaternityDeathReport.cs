/*
 * Handles the maternal death report card for a mobile client: it fills in the initial form, saves
 * it and reads it back. Each of these returns a callback string that JString.CallBackCode builds
 * from strCode, strMsg and the accumulated _json. The initial form is prefilled either from a case
 * file (daid) or from an obstetric admission (ckid). Saving loads the case file, the admission or
 * both, depending on type, and marks them. It then builds a new report row through SaveDeathReport
 * and validates it. The update and insert statements run as one transaction, followed by a second
 * transaction of log statements.
 */
using Data2;
using eroStandComm;
using JDBGeneral;
using JGeneral;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Web;

namespace AppYcf
{
    /// <summary>
    /// One instance serves the request passed to the constructor; its methods read parameters from
    /// requst and share strCode, strMsg and _json.
    /// </summary>
    public class MaternityDeathReport
    {
        /// <summary>
        /// Logged-in operator; its yhid scopes every lookup, and its ids and names are stamped onto
        /// the records written.
        /// </summary>
        loginCzy Czy;
        HttpRequest requst;
        string strCode = string.Empty;
        string strMsg = string.Empty;
        /// <summary>
        /// Response payload; this class only appends to it and never clears it, so calling two
        /// methods on one instance concatenates their output.
        /// </summary>
        StringBuilder _json = new StringBuilder();
        public MaternityDeathReport(HttpRequest res, object _Czy)
        {
            requst = res;
            // Starting at _400 means any path that does not reach an explicit success, including a
            // caught exception, reports failure.
            strCode = StatusCode._400; strMsg = string.Empty;

            // The session operator object is used when one is given; otherwise the operator is
            // loaded from the czyid and czy_ksid request parameters.
            if (_Czy != null) { Czy = (loginCzy)_Czy; }
            else { Czy = DataAccess.bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]); }
        }
        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal, and turns null
        /// into an empty string; for example O'Neil becomes O''Neil.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return (value ?? string.Empty).Replace("'", "''");
        }
        /// <summary>
        /// Builds the initial form values. The case file path wins when daid is present and is not
        /// the 未建档 marker, and ckid is tried only otherwise. Registration fields from the operator
        /// and the current time are added in every case, even when no record was found.
        /// </summary>
        public string swbgkInit()
        {
            try
            {
                Newtonsoft.Json.Linq.JObject tj = new Newtonsoft.Json.Linq.JObject();
                string daid = requst["daid"];
                string ckid = requst["ckid"];
                string nl = string.Empty;
                int yz = 0;
                string yl = string.Empty;
                if (!string.IsNullOrEmpty(daid) && daid != "未建档")
                {
                    Data2.MaternityBasicRecord zj = DataAccess.CaseFileRepository.GetModel(Czy.yhid, daid);
                    if (zj != null)
                    {
                        tj.Add("xm", zj.xm);
                        // Only the nl output is kept here; yz and yl are discarded.
                        JString.GetYzNlYl("nl", zj.csrq, DateTime.Now, out nl, out yz, out yl);
                        tj.Add("lxdh", zj.lxdh);
                        tj.Add("jdrq", zj.jdrq);
                        tj.Add("jdyz", zj.jdyz);
                        tj.Add("jdyy", zj.jdyy);

                        // The daid sent back is the record's ycfid, and sw_fm and sw_fmsj prefill
                        // the delivery part of the form.
                        tj.Add("daid", zj.ycfid);
                        tj.Add("sw_fm", zj.ckdj);
                        tj.Add("sw_fmsj", zj.ckdj_fmrq);
                    }
                }
                else if (!string.IsNullOrEmpty(ckid))//判断从产科入院登记取出数据
                {
                    Data2.AdmissionRecord model_ycfckrydj = DataAccess.AdmissionRecordLogic.GetModel(Czy.yhid, ckid);
                    if (model_ycfckrydj != null)
                    {
                        // The first matching referral record supplies the phone number; the
                        // admission id is escaped because it is spliced into the filter text.
                        List<Data2.ReferralRecord> zzjl = DataAccess.bSjfybjzzjl.GetModelFilter(Czy.yhid, " and dyb='sj_ycf_ck_rydj' and dybid='" + EscapeSql(model_ycfckrydj.ckid) + "'");
                        if (zzjl.Count > 0)
                        {
                            tj.Add("lxdh", zzjl[0].lxdh);
                        }
                        // Name and birth date come from the person record linked by grid; if that
                        // record is missing, nl stays empty.
                        Data2.PatientInfo model_grxx = DataAccess.PersonRecordRepository.GetModel(Czy.yhid, model_ycfckrydj.grid);
                        if (model_grxx != null)
                        {
                            tj.Add("xm", model_grxx.xm);
                            JString.GetYzNlYl("nl", model_grxx.csrq, DateTime.Now, out nl, out yz, out yl);
                        }
                        tj.Add("zyh", model_ycfckrydj.ry_zyh);
                        tj.Add("bfh", model_ycfckrydj.ry_bfh);
                        tj.Add("bch", model_ycfckrydj.ry_bch);

                        tj.Add("sw_fm", model_ycfckrydj.fmdj);
                        tj.Add("daid", model_ycfckrydj.daid);
                        tj.Add("sw_fmsj", model_ycfckrydj.fmrq);
                    }
                }
                // nl is added after both branches, so the key is present, though empty, when
                // neither lookup found anything.
                tj.Add("nl", nl);
                tj.Add("sw_djysid", Czy.ryid);
                tj.Add("sw_djyyid", Czy.dwid);
                tj.Add("sw_djrq", DateTime.Now);

                _json.Append(JsonHelper.SerializeObject(tj));
                strCode = StatusCode._200; strMsg = "数据读取成功";
            }
            catch (Exception EE) { strMsg = JString.ReplaceAll(EE.Message.ToString()); }
            // The trailing comma trim applies to the whole payload before it is wrapped into the
            // callback string.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        /// <summary>
        /// Runs only if the operator passes the permit check for sj_ycf_swbgk; that check sets
        /// strCode and strMsg itself on refusal. strMsg doubles as the error flag: any step that
        /// sets it stops the save, and nothing reaches the database before the final checks pass.
        /// </summary>
        public string swbgkSaveCallBack()
        {
            try
            {
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_ycf_swbgk", "permit", ref strCode, ref strMsg))
                {
                    // Statements are collected first and executed together at the end: sqllist
                    // holds the data changes and rzsqllist the log entries.
                    ArrayList sqllist = new ArrayList();
                    ArrayList rzsqllist = new ArrayList();
                    string type = requst["type"];
                    Data2.MaternityBasicRecord model_jbzl = new Data2.MaternityBasicRecord();
                    Data2.BasicConditionRecord model_jbqk = new Data2.BasicConditionRecord();
                    Data2.AdmissionRecord model_ckrydj = new Data2.AdmissionRecord();
                    // Type wcbh starts from a case file keyed by the key parameter, and ckzy
                    // starts from an admission keyed the same way. Any other value leaves the
                    // three models as new empty objects.
                    switch (type)
                    {
                        case "wcbh":
                            model_jbzl = DataAccess.CaseFileRepository.GetModel(Czy.yhid, requst["key"]);
                            if (model_jbzl != null)
                            {
                                // A case already flagged ycfsw is rejected, so a death is not
                                // registered twice.
                                if (model_jbzl.ycfsw)
                                { strMsg = "死亡信息已登记"; }
                                else
                                {
                                    model_jbqk = DataAccess.bSjycfjbqk.GetModel(Czy.yhid, model_jbzl.ycfid);
                                    // Log statements are generated before any field is changed, so
                                    // they are built from the records as loaded.
                                    rzsqllist.Add(DataAccess.bRzsjycfjbzl.WrieteRzSql(model_jbzl, Czy, "edit", "孕产妇死亡登记"));
                                    rzsqllist.Add(DataAccess.bRzsjycfjbqk.WrieteRzSql(model_jbqk, Czy, "edit", "孕产妇死亡登记"));

                                    // The case file is closed (ja) at the current time and flagged
                                    // as a death. The death time is the ycfsw_sj parameter
                                    // converted from GMT, or the current time when that parameter
                                    // is absent.
                                    model_jbzl.ja = true;
                                    model_jbzl.ja_sj = DateTime.Now;
                                    model_jbzl.ycfsw = true;
                                    model_jbzl.ycfsw_sj = requst["ycfsw_sj"] == null ? DateTime.Now : JString.GMTToLocal(requst["ycfsw_sj"]);
                                    sqllist.Add(DataAccess.CaseFileRepository.UpdateSql(model_jbzl));
                                    string yz = string.Empty; int yz2 = 0; string yl = string.Empty;
                                    // Computes yz from mcyj up to the close time; its string and
                                    // numeric forms go to sw_yz and sw_yz2.
                                    JString.GetYzNlYl("yz", model_jbzl.mcyj, model_jbzl.ja_sj, out yz, out yz2, out yl);
                                    model_jbqk.ja_yy = "孕产妇死亡登记";
                                    model_jbqk.ja_sm = requst["sw_jbzd_a"];
                                    model_jbqk.ja_djdwid = Czy.dwid;
                                    model_jbqk.ja_djdwmc = Czy.dwmc;
                                    model_jbqk.ja_djczyid = Czy.czyid;
                                    model_jbqk.ja_djczyxm = Czy.xm;
                                    model_jbqk.sw_yz = yz;
                                    // Convert.ToByte throws OverflowException outside 0 to 255;
                                    // the catch below then returns that exception's message.
                                    model_jbqk.sw_yz2 = Convert.ToByte(yz2);
                                    sqllist.Add(DataAccess.bSjycfjbqk.UpdateSql(model_jbqk));
                                }
                            }
                            else { strMsg = "没有找到对应的围产档案"; }
                            break;
                        // The admission is discharged with the death time as its discharge date.
                        // The linked case file is then updated the same way as for wcbh, unless
                        // daid is the 未建档 marker.
                        case "ckzy":

                            model_ckrydj = DataAccess.AdmissionRecordLogic.GetModel(Czy.yhid, requst["key"]);
                            if (model_ckrydj != null)
                            {
                                rzsqllist.Add(DataAccess.bRzsjycfckrydj.WrieteRzSql(model_ckrydj, Czy, "edit", "孕产妇死亡登记"));
                                model_ckrydj.cy = true;
                                model_ckrydj.process = "出院";
                                model_ckrydj.cy_rq = requst["ycfsw_sj"] == null ? DateTime.Now : JString.GMTToLocal(requst["ycfsw_sj"]);
                                model_ckrydj.zlxg = "孕产妇死亡";
                                model_ckrydj.cy_djksid = Czy.ksid;
                                model_ckrydj.cy_djksmc = Czy.ksmc;
                                model_ckrydj.cy_djys = Czy.xm;
                                model_ckrydj.cy_djysid = Czy.ryid;
                                sqllist.Add(DataAccess.AdmissionRecordLogic.UpdateSql(model_ckrydj));

                                // If the case file is missing or already flagged as a death,
                                // strMsg is set after the admission update has been queued, and
                                // the queued statements are then never executed.
                                if (model_ckrydj.daid != "未建档")
                                {
                                    model_jbzl = DataAccess.CaseFileRepository.GetModel(Czy.yhid, model_ckrydj.daid);
                                    if (model_jbzl != null)
                                    {
                                        if (model_jbzl.ycfsw)
                                        { strMsg = "死亡信息已登记"; }
                                        else
                                        {
                                            model_jbqk = DataAccess.bSjycfjbqk.GetModel(Czy.yhid, model_jbzl.ycfid);
                                            rzsqllist.Add(DataAccess.bRzsjycfjbzl.WrieteRzSql(model_jbzl, Czy, "edit", "孕产妇死亡登记"));
                                            rzsqllist.Add(DataAccess.bRzsjycfjbqk.WrieteRzSql(model_jbqk, Czy, "edit", "孕产妇死亡登记"));

                                            model_jbzl.ja = true;
                                            model_jbzl.ja_sj = DateTime.Now;
                                            model_jbzl.ycfsw = true;
                                            model_jbzl.ycfsw_sj = requst["ycfsw_sj"] == null ? DateTime.Now : JString.GMTToLocal(requst["ycfsw_sj"]);
                                            sqllist.Add(DataAccess.CaseFileRepository.UpdateSql(model_jbzl));
                                            string yz = string.Empty; int yz2 = 0; string yl = string.Empty;
                                            JString.GetYzNlYl("yz", model_jbzl.mcyj, model_jbzl.ja_sj, out yz, out yz2, out yl);
                                            model_jbqk.ja_yy = "孕产妇死亡登记";
                                            model_jbqk.ja_sm = requst["sw_jbzd_a"];
                                            model_jbqk.ja_djdwid = Czy.dwid;
                                            model_jbqk.ja_djdwmc = Czy.dwmc;
                                            model_jbqk.ja_djczyid = Czy.czyid;
                                            model_jbqk.ja_djczyxm = Czy.xm;
                                            model_jbqk.sw_yz = yz;
                                            model_jbqk.sw_yz2 = Convert.ToByte(yz2);
                                            sqllist.Add(DataAccess.bSjycfjbqk.UpdateSql(model_jbqk));
                                        }
                                    }
                                    else { strMsg = "没有找到对应的围产档案"; }
                                }
                            }
                            break;
                    }
                    if (string.IsNullOrEmpty(strMsg))
                    {
                        Data2.sj_ycf_swbgk model = new Data2.sj_ycf_swbgk();
                        model.yhid = Czy.yhid;
                        // The report's ycfid is the case id when a case file exists. For an
                        // admission without a case file, the admission id is used and jd is false.
                        if (type == "ckzy")
                        {
                            if (model_ckrydj.daid != "未建档")
                            {
                                model.ycfid = model_jbzl.ycfid;
                                model.jd = model_jbzl.jd;
                            }
                            else
                            {
                                model.ycfid = model_ckrydj.ckid;
                                model.jd = false;
                            }
                        }
                        else
                        {
                            model.ycfid = model_jbzl.ycfid;
                            model.jd = model_jbzl.jd;
                        }
                        model.dwid = Czy.dwid;
                        model.zt = 0;
                        // The death time comes from the case record as updated above, or from the
                        // discharge time when the admission has no case file.
                        model.sw_sj = type == "ckzy" && model_ckrydj.daid == "未建档" ? model_ckrydj.cy_rq : model_jbzl.ycfsw_sj;

                        // SaveDeathReport fills bh, the request fields and the registration stamp.
                        // It must run before the checks below because they read what it writes.
                        SaveDeathReport(model);
                        // Checks run in order and the first missing item sets strMsg; the three
                        // delivery checks apply only when sw_fm is true, and
                        // DefaultValueForNullDate marks an unset date.
                        if (model.sw_sj == DefaultValue.DefaultValueForNullDate) { strMsg = "死亡时间不能为空"; }
                        else if (string.IsNullOrEmpty(model.sw_swdd)) { strMsg = "死亡地点不能为空"; }
                        else if (string.IsNullOrEmpty(model.sw_jbzd_a)) { strMsg = "直接死因不能为空"; }
                        else if (string.IsNullOrEmpty(model.sw_swzdyj)) { strMsg = "死因诊断不能为空"; }
                        else if (string.IsNullOrEmpty(model.sw_syfl_dm)) { strMsg = "根本死因分类不能为空"; }
                        else if (model.sw_fm && model.sw_fmsj == DefaultValue.DefaultValueForNullDate) { strMsg = "分娩时间不能为空"; }
                        else if (model.sw_fm && string.IsNullOrEmpty(model.sw_fmdd)) { strMsg = "分娩地点不能为空"; }
                        else if (model.sw_fm && string.IsNullOrEmpty(model.sw_fmfs)) { strMsg = "分娩方式不能为空"; }

                        if (string.IsNullOrEmpty(strMsg))
                        {
                            sqllist.Add(DataAccess.bSjycfswbgk.AddSql(model));
                            rzsqllist.Add(DataAccess.bRzsjycfswbgk.WrieteRzSql(model, Czy, "add", "孕产妇死亡登记"));
                            // The data batch runs before the log batch, as two separate
                            // transactions, so the log entries are written only after the data
                            // batch returns.
                            DbHelper.ExecuteSqlTran(sqllist);
                            DbHelper.ExecuteSqlTran(rzsqllist);
                            strCode = StatusCode._200; strMsg = "数据提交成功";
                        }
                    }
                }
            }
            catch (Exception EE) { strMsg = JString.ReplaceAll(EE.Message.ToString()); }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        /// <summary>
        /// Fills a report model from the request without writing it. An absent (null) parameter
        /// keeps the model's current value. For sw_fm, sw_fmsj and sw_fm_xfjs an empty string also
        /// keeps it, while the plain string fields take the empty value.
        /// </summary>
        public void SaveDeathReport(Data2.sj_ycf_swbgk model)
        {
            // The serial number bh is found among active (zt=0) reports whose sw_djdqid starts
            // with the first six characters of the operator's dqid: it is their largest numeric bh
            // plus one. With none found, it is those six characters followed by 01. Example: dqid
            // 123456789 with a highest bh of 12345607 gives 12345608, and with no rows gives
            // 12345601. A dqid shorter than six characters throws ArgumentOutOfRangeException.
            string bh = Czy.dqid.Substring(0, 6) + "01";
            object bh_ = DbHelper.GetSingle("select top 1 bh from " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_swbgk where zt=0 and sw_djdqid like '" + EscapeSql(Czy.dqid.Substring(0, 6)) + "%' order by convert(int,bh) desc");
            if (bh_ != null) { int bh_no = Convert.ToInt32(bh_); bh_no++; bh = bh_no.ToString(); }
            model.bh = bh;

            // Convert.ToBoolean accepts true or false in any letter case and throws
            // FormatException on any other text.
            model.sw_fm = requst["sw_fm"] != null && !string.IsNullOrEmpty(requst["sw_fm"]) ? Convert.ToBoolean(requst["sw_fm"]) : model.sw_fm;
            model.sw_swdd = requst["sw_swdd"] == null ? model.sw_swdd : Convert.ToString(requst["sw_swdd"]);
            // Delivery details are read only when sw_fm is true; otherwise they keep whatever the
            // model already holds.
            if (model.sw_fm)
            {
                model.sw_fmsj = requst["sw_fmsj"] != null && !string.IsNullOrEmpty(requst["sw_fmsj"]) ? JString.GMTToLocal(requst["sw_fmsj"]) : model.sw_fmsj;
                model.sw_fmdd = requst["sw_fmdd"] == null ? model.sw_fmdd : Convert.ToString(requst["sw_fmdd"]);
                model.sw_fmfs = requst["sw_fmfs"] == null ? model.sw_fmfs : Convert.ToString(requst["sw_fmfs"]);
                model.sw_fm_xfjs = requst["sw_fm_xfjs"] != null && !string.IsNullOrEmpty(requst["sw_fm_xfjs"]) ? Convert.ToBoolean(requst["sw_fm_xfjs"]) : model.sw_fm_xfjs;
                model.sw_fm_jsy = requst["sw_fm_jsy"] == null ? model.sw_fm_jsy : Convert.ToString(requst["sw_fm_jsy"]);
            }
            model.sw_jbzd_a = requst["sw_jbzd_a"] == null ? model.sw_jbzd_a : Convert.ToString(requst["sw_jbzd_a"]);
            model.sw_jbzd_b = requst["sw_jbzd_b"] == null ? model.sw_jbzd_b : Convert.ToString(requst["sw_jbzd_b"]);
            model.sw_jbzd_c = requst["sw_jbzd_c"] == null ? model.sw_jbzd_c : Convert.ToString(requst["sw_jbzd_c"]);
            model.sw_jbzd_d = requst["sw_jbzd_d"] == null ? model.sw_jbzd_d : Convert.ToString(requst["sw_jbzd_d"]);
            model.sw_swzdyj = requst["sw_swzdyj"] == null ? model.sw_swzdyj : Convert.ToString(requst["sw_swzdyj"]);
            // sw_syfl_dm arrives as a JSON object whose key and label become the code and the name
            // of the cause classification.
            selectJson s_b = JsonHelper.DeserializeJsonToObject<selectJson>(requst["sw_syfl_dm"]);
            model.sw_syfl_dm = s_b.key;
            model.sw_syfl_mc = s_b.label;

            // The registration stamp always comes from the current operator and time, replacing
            // any earlier values.
            model.sw_djrq = DateTime.Now;
            model.sw_djys = Czy.xm;
            model.sw_djysid = Czy.ryid;
            model.sw_djyy =  Czy.dwmc;
            model.sw_dyyyid = Czy.dwid;
            model.sw_djdqid=Czy.dqid;
            model.sw_djdqfhmc = Czy.dqfhmc;
            model.last_modified = DateTime.Now;
        }
        /// <summary>
        /// Returns the report view rows for the operator's yhid and the ycfid given in key; both
        /// are escaped before being spliced into the query.
        /// </summary>
        public string swbgkRead()
        {
            try
            {
                System.Data.DataSet ds = DbHelper.Query("select * from " + DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_swbgk where yhid='" + EscapeSql(Czy.yhid) + "' and ycfid='" + EscapeSql(requst["key"]) + "'");
                System.Data.DataTable dt = ds.Tables[0]; dt.Dispose();
                strCode = StatusCode._200; strMsg = "数据获取成功";
                // With no rows the payload is [{}], so the client still receives an array with one
                // empty object.
                if (dt.Rows.Count > 0)
                { _json.Append(JsonHelper.SerializeObject(dt)); }
                else { _json.Append("[{}]"); }
            }
            catch (Exception EE) { strMsg = JString.ReplaceAll(EE.Message.ToString()); }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
    }//死亡报告卡步骤
}
