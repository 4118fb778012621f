/*
 * Saves, loads, charts and searches prenatal check records (sj_ycf_cqjc) for one request, along
 * with their linked measurement, body-condition, visit, appointment and special-item rows.
 * Instance methods read form values from the stored HttpRequest and report through the shared
 * strCode, strMsg and _json fields, which JString.CallBackCode wraps into the reply string. The
 * static JObject overloads serve callers that send JSON sections keyed by external ids; they
 * return a JObject or throw. A save builds its SQL statements in one ArrayList and runs them with
 * DbHelper.ExecuteSqlTran as a single transaction. Log statements go into a second list that runs
 * afterwards on a background task. SqlSafe doubles quotes in values that are placed into the
 * hand-built filter strings.
 */
using AppOpenIFS;
using Data2;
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
using System.Text;
using System.Threading.Tasks;
using System.Web;


namespace AppYcf
{
    /// <summary>
    /// One instance serves one request: the constructor binds the request and operator, and each
    /// public instance method fills _json once and returns the wrapped reply.
    /// </summary>
    public class PrenatalExamination
    {
        /// <summary>
        /// Operator whose yhid, dwid and ryid scope the queries and stamp new rows; it is set once
        /// in the constructor and read by every instance method.
        /// </summary>
        private loginCzy Czy;
        private HttpRequest requst;
        /// <summary>
        /// Starts as StatusCode._400 and becomes _200 only after a method finishes its work, so any
        /// early exit or caught exception replies with the failure code.
        /// </summary>
        private string strCode = string.Empty;
        private string strMsg = string.Empty;
        /// <summary>
        /// Appended to and never cleared, so calling two methods on one instance would return both
        /// payloads; callers trim the trailing comma left by AppendFormat before wrapping.
        /// </summary>
        private StringBuilder _json = new StringBuilder();

        /// <summary>
        /// The operator comes from _Czy when the caller already has one (the cast throws
        /// InvalidCastException for any other type); otherwise it is loaded from the czyid and
        /// czy_ksid request values.
        /// </summary>
        public PrenatalExamination(HttpRequest res, object _Czy)
        {
            requst = res;
            strCode = StatusCode._400;
            strMsg = string.Empty;
            if (_Czy != null)
            {
                Czy = (loginCzy)_Czy;
            }
            else
            {
                Czy = bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }
        }
        #region 产检数据提交

        /// 产检数据提交
        /// <returns></returns>
        public string cqjcSaveCallBack()
        {
            try
            {
                // Permission gate for browsing sj_ycf_cqjc; strCode and strMsg are passed by ref,
                // so when it refuses, the reply carries whatever it set there and no record is
                // read or written.
                if (bLoginCzy.AppCheckOperator(this.Czy, "sj_ycf_cqjc", "browse", ref strCode, ref strMsg))
                {
                    // s holds the data statements committed together in one transaction; ListRz
                    // holds log statements that run separately, and only after that commit
                    // succeeds.
                    ArrayList s = new ArrayList();
                    ArrayList ListRz = new ArrayList();

                    string ycfid = requst["ycfid"];
                    string patientid = requst["patientid"];
                    string ghid = requst["ghid"];
                    string jzid = requst["jzid"];
                    string sjid = requst["sjid"];
                    string clid = requst["clid"];

                    
                    // Both the basic record and the condition record may be null for an unknown
                    // ycfid; grid is then null, and the measurement, dqfl and high-risk steps
                    // below are skipped.
                    MaternityBasicRecord _jbzl = CaseFileRepository.GetModel(Czy.yhid, ycfid);
                    BasicConditionRecord _jbqk = bSjycfjbqk.GetModel(Czy.yhid, ycfid);
                    string grid = _jbzl?.grid;


                    // isNew decides later whether the check row is inserted or updated, whether sz
                    // and jccs are recomputed, and whether pending appointments are marked as
                    // attended.
                    bool isNew = true;
                    //产检数据提交
                    PrenatalCheckup _cqjc = PrenatalCheckRepository.GetModel(Czy.yhid, sjid);
                    if (_cqjc != null)
                    {
                        isNew = false;
                        // The log row is built from the stored copy before cqjcWriteModel changes
                        // it, so the log keeps the pre-edit values.
                        ListRz.Add(bRzsjycfcqjc.WrieteRzSql(_cqjc, Czy, "edit", "产检数据修改"));
                    }
                    else
                    {
                        _cqjc = new PrenatalCheckup();
                        string guid = System.Guid.NewGuid().ToString();
                        _cqjc.yhid = Czy.yhid;
                        _cqjc.sjid = JImportData.GetTableid(Czy.yhid);
                        // The new row's ycfid falls back from the ycfid value to patientid, then
                        // to a fresh guid. For example, an empty ycfid with patientid "P1" gives
                        // "P1", and both empty give the same guid that patientid and ghid may also
                        // receive.
                        _cqjc.ycfid = string.IsNullOrEmpty(requst["ycfid"]) ? string.IsNullOrEmpty(requst["patientid"]) ? guid : Convert.ToString(requst["patientid"]) : requst["ycfid"];
                        _cqjc.patientid = string.IsNullOrEmpty(patientid) ? guid : patientid;
                        // Only a missing ghid key gets the guid; an empty string that is present
                        // is kept as is.
                        _cqjc.ghid = requst["ghid"] == null ? guid : Convert.ToString(requst["ghid"]); 
                        _cqjc.dwid = Czy.dwid;
                        _cqjc.zt = 0;
                    }
                    // mcyj feeds the gestational-week calculation in cqjcWriteModel; without a
                    // basic record the current time is used.
                    DateTime mcyj = _jbzl == null ? DateTime.Now : _jbzl.mcyj;
                    
                    
                    // This must run before the steps below, because they read the sz, yszd, jcrq,
                    // zdysid and dwid values it fills in from the request.
                    cqjcWriteModel(_cqjc, mcyj, isNew);

                    //产检--体格检查
                    PhysicalExamRecord tgcl_sj = new PhysicalExamRecord();
                    bool tgcl_IsNew = false;
                    bool tgcl_IsUpdateJbqk = false;
                    // A measurement is saved only when a basic record exists and the form sent a
                    // clid; otherwise tgcl_sj stays an empty record that is never queued.
                    if (_jbzl != null)
                    {
                        if (!string.IsNullOrEmpty(clid))
                        {
                            //产检--体格检查
                            PregnancyPhysicalExam tgcl_Sj = new PregnancyPhysicalExam(requst, Czy);
                            // tgclSave reports through its out flags whether the measurement is
                            // new and whether the condition record must be rewritten;
                            // tgcl_IsUpdateJbqk may also be raised later by the fetus count.
                            tgcl_sj = tgcl_Sj.tgclSave(_jbzl, _jbqk, _cqjc.ycfid, "cqjc", clid, out tgcl_IsNew, out tgcl_IsUpdateJbqk);

                            if (!tgcl_IsNew)
                            {
                                // The stored measurement is read before its update is queued, so
                                // the edit log shows the previous values.
                                PhysicalExamRecord tgcl_m = bSjycftgcl.GetModel(Czy.yhid, clid);
                                if (tgcl_m != null)
                                {
                                    ListRz.Add(bRzsjycftgcl.WrieteRzSql(tgcl_m, Czy, "edit", "测量数据提交"));
                                }
                                s.Add(bSjycftgcl.UpdateSql(tgcl_sj));
                            }
                            else
                            {
                                s.Add(bSjycftgcl.AddSql(tgcl_sj));
                                ListRz.Add(bRzsjycftgcl.WrieteRzSql(tgcl_sj, Czy, "add", "产检测量数据提交"));
                            }
                        }
                    }
                    // Only a first visit (sz) copies the form's dqfl onto the basic record.
                    if (_cqjc.sz && _jbzl != null)
                    {
                        _jbzl.dqfl = requst["dqfl"];
                        s.Add(CaseFileRepository.UpdateSql(_jbzl));
                    }

                    if (_jbqk != null)
                    {
                        //更新胎数
                        int m_Cs = 1;
                        if (_cqjc.yszd.IndexOf("双胎") > -1) {
                            m_Cs = 2;
                        }else if(_cqjc.yszd.IndexOf("三胎") > -1)
                        {
                            m_Cs = 3;
                        }else if (_cqjc.yszd.IndexOf("四胎") > -1)
                        {
                            m_Cs = 4;
                        }
                        else if (_cqjc.yszd.IndexOf("多胎") > -1)
                        {
                            m_Cs = 5;

                        }
                        // The condition record is flagged for rewrite only when the count actually
                        // changes, which avoids an update on every save.
                        if (_jbqk.ckjc_ts != m_Cs)
                        {
                            tgcl_IsUpdateJbqk = true;
                            _jbqk.ckjc_ts = m_Cs;
                        }

                    }
                    // A single condition-record update covers both reasons for rewriting it: the
                    // measurement result and the fetus count.
                    if (tgcl_IsUpdateJbqk)
                    {
                        s.Add(bSjycfjbqk.UpdateSql(_jbqk));
                        BasicConditionRecord jbqk_m = bSjycfjbqk.GetModel(Czy.yhid, ycfid);
                        if (jbqk_m != null)
                        {
                            s.Add(bRzsjycfjbqk.WrieteRzSql(_jbqk, Czy, "edit", "产检数据提交"));
                        }
                    }



                    // The body-condition record is saved only on a first visit; stqkSave either
                    // finds the existing record for this ycfid (update) or builds a new one
                    // (insert).
                    if (_cqjc.sz)
                    {
                        //身体情况--含编辑  如果存在编辑 直接编辑  不存在 添加
                        bool stqk_IsNew = false;
                        MaternityStatusForm stqk_Sj = new MaternityStatusForm(requst, Czy);
                        BodyConditionRecord stqk_model = stqk_Sj.stqkSave(_cqjc.ycfid, out stqk_IsNew);

                        if (!stqk_IsNew)
                        {
                            s.Add(bSjycfstqk.UpdateSql(stqk_model));
                            BodyConditionRecord stqk_m = bSjycfstqk.GetModel(Czy.yhid, _cqjc.ycfid);
                            if (stqk_m != null)
                            {
                                s.Add(bRzsjycfstqk.WrieteRzSql(stqk_m, Czy, "edit", "身体情况数据更新"));
                            }
                        }
                        else
                        {
                            s.Add(bSjycfstqk.AddSql(stqk_model));

                            s.Add(bRzsjycfstqk.WrieteRzSql(stqk_model, Czy, "add", "身体情况数据新增"));
                        }
                    }

                    //新建产检--相关预约标记为已到

                    if (isNew)
                    {                       
                        // Picks this unit's open check appointments (zt=0, not yet attended, not
                        // closed, not expired) dated before the day after jcrq. Each is marked yd
                        // so the new check counts as the visit. This runs only for new checks, so
                        // re-saving an existing check leaves appointments untouched.
                        List<AppointmentNotice> yytzLists = bSjfybjyytz.GetModelFilter(Czy.yhid, " and zt=0 and yhid='" + Czy.yhid + "' and dwid='" + Czy.dwid + "' and dyb='sj_ycf_cqjc' and yyrq<'" + _cqjc.jcrq.AddDays(1) + "' and yd=0 and gb=0 and gq=0");
                        foreach(AppointmentNotice mody in yytzLists)
                        {
                            // The log entry is built before yd and last_modified are changed, so
                            // it records the appointment as it stood.
                            ListRz.Add(bRzsjfybjyytz.WrieteRzSql(mody, Czy, "update", "新建产前检查"));
                            mody.yd = true;
                            mody.last_modified = DateTime.Now;
                            s.Add(bSjfybjyytz.UpdateSql(mody));
                        }
                    }

                    //就诊记录
                    bool isNewJzjl = false;
                    // SaveVisitFromPrenatalCheck derives the visit record from the check and says
                    // through isNewJzjl whether to insert it; the visit's jzid is later returned
                    // to the client.
                    VisitRecord _jzjl = VisitRecordHandler.SaveVisitFromPrenatalCheck(_cqjc, jzid, grid, ycfid, out isNewJzjl);
                    if (!isNewJzjl)
                    {
                        // For an existing visit, the stored copy is read before the update is
                        // queued so the log holds the old values.
                        VisitRecord m_jzjl = bSjfybjjzjl.GetModel(Czy.yhid, jzid);
                        if (m_jzjl != null)
                        {
                            ListRz.Add(bRzsjfybjjzjl.WrieteRzSql(m_jzjl, Czy, "edit", "产检数据提交"));
                        }
                        s.Add(bSjfybjjzjl.UpdateSql(_jzjl));
                    }
                    else
                    {
                        s.Add(bSjfybjjzjl.AddSql(_jzjl));
                        ListRz.Add(bRzsjfybjjzjl.WrieteRzSql(_jzjl, Czy, "add", "产检数据提交产生就诊数据"));
                    }

                    //体检情况
                    if (!string.IsNullOrEmpty(requst["list"]))
                    {
                        // The list value is handed to teqkSave, which turns it into
                        // special-condition items bound to this check's sjid; each item in m_list
                        // is queued as an insert-or-update statement.
                        SpecialConditionHandler _obj = new SpecialConditionHandler(requst, Czy);
                        List<ExamSpecialItem> m_list = new List<ExamSpecialItem>();
                        List<ExamSpecialItem> m_list2 = new List<ExamSpecialItem>();
                        _obj.teqkSave(_cqjc.ycfid, "sj_ycf_cqjc", _cqjc.sjid, requst["list"], out m_list, out m_list2);
                        foreach (ExamSpecialItem item in m_list)
                        {
                            s.Add(FetusConditionRepository.InsertUpdateSqlForValue(item));
                        }
                        foreach (ExamSpecialItem items in m_list)
                        {
                            ListRz.Add(FetusConditionLogRepository.WrieteRzSql(items, Czy, "edit", "产检数据提交"));
                        }
                    }

                    // Checks run in order and the first failure sets strMsg: the record must
                    // belong to the operator's unit, the operator must be the diagnosing doctor,
                    // zdrq must not be the null-date default, and jcrq must not be in the future.
                    // Until now the statements were only built, so a rejection leaves the database
                    // unchanged.
                    if (_cqjc.dwid != Czy.dwid)
                    {
                        strMsg = "非本单位数据不能操作";
                    }
                    else if (_cqjc.zdysid != Czy.ryid)
                    {
                        strMsg = "非诊断医生不能操作";
                    }
                    else if (_cqjc.zdrq == DefaultValue.DefaultValueForNullDate)
                    {
                        strMsg = "诊断不能为空";
                    }
                    else if (DateTime.Compare(_cqjc.jcrq, DateTime.Now) > 0)
                    {
                        strMsg = "诊断时间不能大于当前时间";
                    }
                    if (string.IsNullOrEmpty(strMsg))
                    {
                        // When no measurement is linked yet, the newest measurement for the same
                        // ycfid and unit on jcrq's calendar day is used. A check at 15:00 searches
                        // from that day's midnight up to, but not including, the next midnight.
                        if (string.IsNullOrEmpty(_cqjc.tgjc_clid))
                        {
                            List<PhysicalExamRecord> clList = bSjycftgcl.GetModelFilter(Czy.yhid, " and ycfid='" + SqlSafe(_cqjc.ycfid) + "' and clyyid='" + SqlSafe(_cqjc.dwid) + "' and clrq>='" + _cqjc.jcrq.ToString("yyyy-MM-dd") + "' and clrq<'" + _cqjc.jcrq.AddDays(1).ToString("yyyy-MM-dd") + "' order by clrq desc");
                            if (clList.Count > 0)
                            {
                                _cqjc.tgjc_clid = clList[0].clid;
                            }
                        }
                        if (!string.IsNullOrEmpty(requst["freeData"]))
                        {
                            // GmsfwSave receives s and appends its own statements, so the
                            // free-service rows commit in the same transaction. The week label is
                            // built as "孕" + yz + "周", so a yz of "20+3" gives "孕20+3周".
                            FreeServiceRecordLogic.GmsfwSave(Czy, _cqjc.ycfid, "sj_ycf_cqjc", _cqjc.sjid, _cqjc.jcrq, _cqjc.zdyyid, _cqjc.zdysid, "孕" + _cqjc.yz + "周", Convert.ToInt32(_cqjc.yz2), requst["freeData"], s);
                        }

                        // The check row itself is queued last, after the statements for the
                        // records it was built from.
                        if (isNew)
                        {
                            s.Add(PrenatalCheckRepository.AddSql(_cqjc));
                        }
                        else
                        {
                            s.Add(PrenatalCheckRepository.UpdateSql(_cqjc));
                        }

                        // Commits every queued statement as one transaction; if it throws, control
                        // jumps to the catch, strCode stays non-200, and neither the log task nor
                        // the follow-up steps run.
                        DbHelper.ExecuteSqlTran(s);

                        strCode = StatusCode._200;
                        strMsg = "数据提交成功";
                        // The reply data is {"sjid":...,"jzid":...} followed by a comma, which the
                        // TrimEnd at the end of the method removes.
                        _json.AppendFormat("{{\"sjid\":\"{0}\",\"jzid\":\"{1}\"}},", _cqjc.sjid, _jzjl.jzid);

                        //产前检查--满意度调查
                        SatisfactionSurveyHandler _obj = new SatisfactionSurveyHandler(requst);
                        // The satisfaction survey is saved after the commit, outside the main
                        // transaction. An exception here, or in the later steps, reaches the catch
                        // with strCode already _200 and the check data already stored.
                        _obj.myddcSave(Czy, _jzjl.yhid, _jzjl.grid, _jzjl.mkid, "sj_fybj_jzjl", _jzjl.jzid);

                        //日志--线程
                        Task taskLog = new Task(() =>
                        {
                            try
                            {
                                // The log batch runs on a separate task after the data commit. A
                                // failure here is written through bRzexcption and never changes
                                // the reply that has already been built.
                                DbHelper.ExecuteSqlTran(ListRz);
                            }
                            catch (Exception ex)
                            {
                                bRzexcption.WriteExcption("cqjcSaveCallBack", ex, Czy);
                            }
                        });
                        taskLog.Start();
                        //高危分析
                        if (_jbzl != null)
                        {
                            // High-risk analysis also runs on a task. It receives the check's
                            // date, doctor, hospital and week in a ConsultationObject, and any
                            // exception is recorded under the "jbzlSaveCallBack[高危分析]" label.
                            Task taskTask = new Task(() =>
                            {
                                try
                                {

                                    GwycfHandler _dylist = new GwycfHandler(requst, Czy);
                                    ConsultationObject _gwysobj = new ConsultationObject();
                                    _gwysobj.rq = _cqjc.jcrq;
                                    _gwysobj.ys = _cqjc.zdys;
                                    _gwysobj.ysid = _cqjc.zdysid;
                                    _gwysobj.dwmc = _cqjc.zdyy;
                                    _gwysobj.dwid = _cqjc.zdyyid;
                                    _gwysobj.yzdw = "周";
                                    _gwysobj.yz = _cqjc.yz;
                                    _dylist.gwycfSaveTask(_jbzl, _gwysobj);
                                }
                                catch (Exception exTask)
                                {
                                    bRzexcption.WriteExcption("jbzlSaveCallBack[高危分析]", exTask, Czy);
                                }
                            });
                            taskTask.Start();
                        }

                        // Runs synchronously on the request thread and only when a basic record
                        // exists, passing the patient's name and sfz_hm together with the saved
                        // visit.
                        if (_jbzl != null)
                            OpenIFS.ServiceScoreSend(_jbzl.xm, _jbzl.sfz_hm, _jzjl);


                        
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception message becomes strMsg after JString.ReplaceAll, and the reply is
                // still built normally below instead of the exception propagating.
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            string str = JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
            return str;
        }

        /// <summary>
        /// 产检数据提交-高服务器
        /// </summary>
        /// <param name="ObjBody"></param>
        /// <returns></returns>
        public static JObject cqjcSaveCallBack(JObject ObjBody)
        {
            // Same two lists as the form path, but ListRz is never executed here, so this path
            // writes no log rows. Exceptions are not caught and reach the caller.
            ArrayList s = new ArrayList();
            ArrayList ListRz = new ArrayList();

            // The body is split into sections. Examination and User are dereferenced without
            // checks, so they must be present; Fetus, BodyInfo and CheckData are optional and
            // their steps are skipped when they are null.
            JObject ObjExamination = (JObject)ObjBody["Examination"]?.ToObject<JObject>();
            JObject ObjFetus = (JObject)ObjBody["Fetus"]?.ToObject<JObject>();
            JObject ObjBodyInfo = (JObject)ObjBody["BodyInfo"]?.ToObject<JObject>();
            JObject ObjUser = (JObject)ObjBody["User"]?.ToObject<JObject>();
            JObject ObjCheckData = (JObject)ObjBody["CheckData"]?.ToObject<JObject>();

            //预约调查
            JObject jsonYytz = (JObject)ObjExamination["Reservation"]?.ToObject<JObject>();
            //高服务器需要传递的钥匙
            string daid = ObjExamination["daid"]?.ToString();
            //高服务器需要传递的钥匙
            string outkey = ObjExamination["outkey"]?.ToString();
            // outkey identifies the basic record and outkey1 (sent as dataid) identifies the
            // check, both as keys of the calling system.
            string outkey1 = ObjExamination["dataid"]?.ToString();
            //外部医院系统用户信息
            string yhid = ObjUser["yhid"]?.ToString();
            // These user values stand in for the operator that the instance methods take from Czy.
            string dwid = ObjUser["dwid"]?.ToString();
            string dwmc = ObjUser["dwmc"]?.ToString();
            string ryid = ObjUser["ryid"]?.ToString();
            string ryxm = ObjUser["ryxm"]?.ToString();


            //产检
            PrenatalCheckup _cqjc = new PrenatalCheckup();


            // With no daid given, the basic record's id is resolved through the sj_link_outkey
            // mapping for outkey under table sj_ycf_jbzl.
            if (string.IsNullOrEmpty(daid))
            {
                daid = bSjlinkoutkey.GetDataKey(yhid, "sj_ycf_jbzl", outkey, string.Empty);
            }

            MaternityBasicRecord _jbzl = CaseFileRepository.GetModel(yhid, daid);
            BasicConditionRecord _jbqk = bSjycfjbqk.GetModel(yhid, daid);

            // Unlike the form path, a missing basic record is fatal here, and so is a closed
            // record (ja).
            if (_jbzl == null)
            {
                throw new Exception("无效的基础信息");
            }

            if (_jbzl.ja)
            {
                throw new Exception("已经结案的产妇不能操作");
            }

            // The check id is looked up through the link table using outkey1, and the lookup
            // result is also passed to the visit handler below.
            string dataid = bSjlinkoutkey.GetDataKey(yhid, "sj_ycf_cqjc", outkey1, string.Empty);
            bool isNew = true;
            _cqjc = PrenatalCheckRepository.GetModel(_jbzl.yhid, dataid);
            if (_cqjc == null)
            {
                // When no linked check exists, the newest check for this ycfid dated today is
                // reused. For example, a second same-day submission with a different outkey1
                // updates that check instead of inserting a duplicate.
                List<PrenatalCheckup> tempList = PrenatalCheckRepository.GetModelFilter(_jbzl.yhid, " and ycfid='" + SqlSafe(_jbzl.ycfid) + "' and jcrq>='" + DateTime.Now.ToString("yyyy-MM-dd") + "' and jcrq<'" + System.DateTime.Now.AddDays(1).ToString("yyyy-MM-dd") + "' order by jcrq desc");

                if (tempList.Count > 0)
                {
                    _cqjc = tempList[0];
                }
            }
            if (_cqjc == null)
            {
                isNew = true;
                _cqjc = new PrenatalCheckup();
                string ghid = System.Guid.NewGuid().ToString();
                _cqjc.yhid = _jbzl.yhid;
                _cqjc.sjid = JImportData.GetTableid(_jbzl.yhid);
                _cqjc.ycfid = _jbzl.ycfid;                
                // patientid and ghid are copied from the body as they are and may be null, since
                // no guid fallback is applied here.
                _cqjc.patientid = ObjExamination["patientid"]?.ToString();
                _cqjc.ghid = ObjExamination["ghid"]?.ToString();
                _cqjc.dwid = dwid;
                _cqjc.zt = 0;
            }
            else
            {
                isNew = false;
            }
            DateTime mcyj = _jbzl == null ? System.DateTime.Now : _jbzl.mcyj;
            // The JSON variant fills the model; unlike the form variant, it always recomputes yz
            // from mcyj and jcrq.
            cqjcWriteModel(ObjExamination, _cqjc, mcyj, isNew);

            //产检--体格检查
            if (ObjCheckData != null)
            {
                bool tgcl_IsNew = false;
                // tgclSave sets tgcl_IsNew through ref; the measurement statement is queued with
                // no log entry and no check on the condition record.
                PhysicalExamRecord tgcl_Sj = PregnancyPhysicalExam.tgclSave(ObjUser, ObjCheckData, _cqjc, _jbzl, _jbqk, ref tgcl_IsNew);
                if (tgcl_IsNew)
                {
                    s.Add(bSjycftgcl.AddSql(tgcl_Sj));
                }
                else
                {
                    s.Add(bSjycftgcl.UpdateSql(tgcl_Sj));
                }
            }

            if (_cqjc.sz)
            {
                // dqfl keeps the record's current value when the body does not send one.
                _jbzl.dqfl = JString.GetValueOrDefault<string>(ObjExamination["dqfl"], _jbzl.dqfl);
                s.Add(CaseFileRepository.UpdateSql(_jbzl));
            }

            if (_jbqk != null)
            {
                // Same rule as the form path: the first of "双胎", "三胎", "四胎", "多胎" found in yszd
                // gives 2 to 5, and no match gives 1.
                int m_Cs = 1;
                if(_cqjc.yszd.IndexOf("双胎") > -1)
                {
                    m_Cs = 2;
                } else if(_cqjc.yszd.IndexOf("三胎") > -1)
                {
                    m_Cs = 3;
                }else if(_cqjc.yszd.IndexOf("四胎") > -1)
                {
                    m_Cs =4;
                }else if(_cqjc.yszd.IndexOf("多胎") > -1)
                {
                    m_Cs=5;
                }
                if (_jbqk.ckjc_ts != m_Cs)
                {
                    _jbqk.ckjc_ts = m_Cs;
                }
                // The condition record is rewritten on every submission that has one, whether or
                // not the count changed.
                s.Add(bSjycfjbqk.UpdateSql(_jbqk));
            }


            //身体情况--含编辑  如果存在编辑 直接编辑  不存在 添加
            if (_cqjc.sz && ObjBodyInfo != null)
            {
                bool stqk_IsNew = false;
                // The body-condition record is keyed by the basic record; the out flag chooses
                // between insert and update.
                BodyConditionRecord stqk_Sj = MaternityStatusForm.stqkSave(ObjBodyInfo, _jbzl, out stqk_IsNew);
                if (!stqk_IsNew)
                {
                    s.Add(bSjycfstqk.UpdateSql(stqk_Sj));
                }
                else
                {
                    s.Add(bSjycfstqk.AddSql(stqk_Sj));
                }
            }
            //新建产检--相关预约标记为已到
            if (isNew)
            {
                // Same appointment rule as the form path, filtered by the basic record's unit and
                // without log entries.
                List<AppointmentNotice> yytzLists = bSjfybjyytz.GetModelFilter(_jbzl.yhid, " and zt=0 and dwid='" + SqlSafe(_jbzl.dwid) + "' and dyb='sj_ycf_cqjc' and yyrq<'" + _cqjc.jcrq.AddDays(1) + "' and yd=0 and gb=0 and gq=0");
                foreach (AppointmentNotice mody in yytzLists)
                {
                    mody.yd = true;
                    mody.last_modified = DateTime.Now;
                    s.Add(bSjfybjyytz.UpdateSql(mody));
                }
            }
            //就诊记录
            bool isNewJzjl = false;
            // The resolved dataid and daid are passed in the positions where the form path passes
            // jzid and ycfid.
            VisitRecord _jzjl = VisitRecordHandler.SaveVisitFromPrenatalCheck(_cqjc, dataid, _jbzl.grid, daid, out isNewJzjl);
            if (!isNewJzjl)
            {
                s.Add(bSjfybjjzjl.UpdateSql(_jzjl));
            }
            else
            {
                s.Add(bSjfybjjzjl.AddSql(_jzjl));
            }

            //体检情况
            if (ObjFetus != null)
            {
                List<ExamSpecialItem> m_list = new List<ExamSpecialItem>();
                // teqkWrite reads the special items from the Fetus section and binds them to this
                // check's sjid; each is queued as an upsert.
                SpecialConditionHandler.teqkWrite(ObjFetus, _cqjc, "sj_ycf_cqjc", _cqjc.sjid, out m_list);
                foreach (ExamSpecialItem item in m_list)
                {
                    s.Add(FetusConditionRepository.InsertUpdateSqlForValue(item));
                }
            }
            // Validation throws before the transaction runs, so a rejected body writes nothing;
            // the unit and doctor checks of the form path do not apply here.
            if (_cqjc.zdrq == DefaultValue.DefaultValueForNullDate)
            {
                throw new Exception("诊断不能为空");
            }
            else if (DateTime.Compare(_cqjc.jcrq, DateTime.Now) > 0)
            {
                throw new Exception("诊断时间不能大于当前时间");
            }

            //预约调查
            if (jsonYytz != null)
            {
                bool m_IsNewYytz = false;
                // A Reservation section creates or updates the follow-up appointment for this
                // check, tagged "常规产检".
                AppointmentNotice _modelYytz = AppointmentNoticeHandler.SaveAppointment(jsonYytz, _cqjc.yhid, _cqjc.dwid, "sj_ycf_cqjc", _cqjc.sjid, "常规产检", _cqjc.ycfid, out m_IsNewYytz);
                // yyrq_jgts is the whole-day gap from the check date to the appointment. An
                // appointment 14 days and 5 hours after jcrq stores 14, because TimeSpan.Days
                // drops partial days.
                _modelYytz.yyrq_jgts = (_modelYytz.yyrq - _cqjc.jcrq).Days;
                if (m_IsNewYytz)
                {
                    s.Add(bSjfybjyytz.AddSql(_modelYytz));
                }
                else
                {
                    s.Add(bSjfybjyytz.UpdateSql(_modelYytz));
                }
            }

            // Same same-day measurement lookup as the form path, scoped by the check's ycfid and
            // unit.
            if (string.IsNullOrEmpty(_cqjc.tgjc_clid))
            {
                List<PhysicalExamRecord> clList = bSjycftgcl.GetModelFilter(_jbzl.yhid, " and ycfid='" + SqlSafe(_cqjc.ycfid) + "' and clyyid='" + SqlSafe(_cqjc.dwid) + "' and clrq>='" + _cqjc.jcrq.ToString("yyyy-MM-dd") + "' and clrq<'" + _cqjc.jcrq.AddDays(1).ToString("yyyy-MM-dd") + "' order by clrq desc");
                if (clList.Count > 0)
                {
                    _cqjc.tgjc_clid = clList[0].clid;
                }
            }
            if (isNew)
            {
                s.Add(PrenatalCheckRepository.AddSql(_cqjc));
                // For a new check, a link row maps outkey and outkey1 to the new sjid, so the next
                // call with the same dataid finds this check through GetDataKey.
                sj_link_outkey _link = new sj_link_outkey()
                {
                    yhid = _jbzl.yhid,
                    dyb = "sj_ycf_cqjc",
                    dybid = _cqjc.sjid,
                    outkey = outkey,
                    outkey1 = outkey1,
                    zt = 0,
                    last_modified = DateTime.Now
                };
                s.Add(bSjlinkoutkey.AddSql(_link));
            }
            else
            {
                s.Add(PrenatalCheckRepository.UpdateSql(_cqjc));
            }
            // Runs all queued statements in one transaction; a failure propagates to the caller
            // and nothing is written.
            DbHelper.ExecuteSqlTran(s);

            if (_jbzl != null)
            {
                // High-risk analysis runs off the request thread using the full original body. It
                // starts only after the commit and does not delay the reply.
                Task taskTask = new Task(() =>
                {
                    try
                    {
                        ConsultationObject _gwysobj = new ConsultationObject();
                        _gwysobj.rq = _cqjc.jcrq;
                        _gwysobj.ys = _cqjc.zdys;
                        _gwysobj.ysid = _cqjc.zdysid;
                        _gwysobj.dwmc = _cqjc.zdyy;
                        _gwysobj.dwid = _cqjc.zdyyid;
                        _gwysobj.yzdw = "周";
                        _gwysobj.yz = _cqjc.yz;
                        GwycfHandler.gwycfSaveTaskStatic(ObjBody, _jbzl, _gwysobj);
                    }
                    catch (Exception exTask)
                    {
                    }
                });
                taskTask.Start();
            }



            // The reply returns the internal ids (daid = ycfid, dataid = sjid) so the caller can
            // send them on its next request.
            JObject obj = new JObject();
            obj.Add("msg", "产检数据提交完成");
            obj.Add("daid", _jbzl.ycfid);
            obj.Add("dataid", _cqjc.sjid);
            return obj;
        }

        /// <summary>
        ///产检数据填充
        /// </summary>
        /// <param name="model"></param>
        /// <param name="mcyj"></param>
        public void cqjcWriteModel(PrenatalCheckup model, DateTime mcyj, bool b)
        {
            // For a new check, sz and jccs are derived from existing active first-visit rows
            // (zt=0, sz=1) of the same ycfid. With none, sz is true and jccs is 1; with one, sz is
            // false and jccs is 2.
            if (b)
            {
                List<PrenatalCheckup> sjList = PrenatalCheckRepository.GetModelFilter(Czy.yhid, " and zt=0 and sz=1 and ycfid='" + SqlSafe(model.ycfid) + "' and yhid='" + Czy.yhid + "'");
                model.sz = sjList.Count > 0 ? false : true;
                int jcCs = sjList.Count;
                // Convert.ToByte throws OverflowException above 255, which ends the save in the
                // caller's catch.
                model.jccs = Convert.ToByte(jcCs + 1);
            }
            model.free = false;
            // zdrq changes only when the request sends a non-empty value, and jcrq always mirrors
            // zdrq, so the check date equals the diagnosis date.
            model.zdrq = requst["zdrq"] != null && !string.IsNullOrEmpty(requst["zdrq"]) ? JString.GMTToLocal(requst["zdrq"]) : model.zdrq;
            model.jcrq = model.zdrq;
            // A missing mzh becomes "未发卡"; a present but empty mzh falls back to jzkh when that
            // key exists.
            model.mzh = requst["mzh"] == null ? "未发卡" : Convert.ToString(requst["mzh"]);
            if (string.IsNullOrEmpty(model.mzh) && requst["jzkh"] != null)
            {
                model.mzh = requst["jzkh"];
            }
            // yz2 is the whole-week part before '+', so "20+3" gives 20. A non-numeric first part
            // makes Convert.ToByte throw.
            model.yz = requst["yz"] == null ? model.yz : Convert.ToString(requst["yz"]);
            if (!string.IsNullOrEmpty(model.yz))
            {
                model.yz2 = Convert.ToByte(model.yz.Split('+')[0]);
            }
            else
            {
                // When no week is known, GetYzNlYl derives it from mcyj and the check date; only
                // its yz output is used here.
                JString.GetYzNlYl("yz", mcyj, model.jcrq, out string yz, out int nl, out string yl);
                model.yz = yz;
                model.yz2 = Convert.ToByte(model.yz.Split('+')[0]);
            }
            // Each of these fields takes the request value when its key is present, even when that
            // value is empty, and keeps the stored value when the key is absent.
            model.zjzz_td = requst["zjzz_td"] == null ? model.zjzz_td : Convert.ToString(requst["zjzz_td"]);
            model.zjzz_ft = requst["zjzz_ft"] == null ? model.zjzz_ft : Convert.ToString(requst["zjzz_ft"]);
            model.zjzz_pfsy = requst["zjzz_pfsy"] == null ? model.zjzz_pfsy : Convert.ToString(requst["zjzz_pfsy"]);
            model.ckjc_ydcx = requst["ckjc_ydcx"] == null ? model.ckjc_ydcx : Convert.ToString(requst["ckjc_ydcx"]);
            model.ckjc_ydyy = requst["ckjc_ydyy"] == null ? model.ckjc_ydyy : Convert.ToString(requst["ckjc_ydyy"]);
            model.zjzz_ty = requst["zjzz_ty"] == null ? model.zjzz_ty : Convert.ToString(requst["zjzz_ty"]);
            model.zjzz_yh = requst["zjzz_yh"] == null ? model.zjzz_yh : Convert.ToString(requst["zjzz_yh"]);
            model.zjzz_hxkn = requst["zjzz_hxkn"] == null ? model.zjzz_hxkn : Convert.ToString(requst["zjzz_hxkn"]);
            model.zjzz_fr = requst["zjzz_fr"] == null ? model.zjzz_fr : Convert.ToString(requst["zjzz_fr"]);
            model.zjzz_ex = requst["zjzz_ex"] == null ? model.zjzz_ex : Convert.ToString(requst["zjzz_ex"]);
            model.zjzz_ot = requst["zjzz_ot"] == null ? model.zjzz_ot : Convert.ToString(requst["zjzz_ot"]);
            model.zjzz_xj = requst["zjzz_xj"] == null ? model.zjzz_xj : Convert.ToString(requst["zjzz_xj"]);
            model.zs = requst["zs"] == null ? model.zs : Convert.ToString(requst["zs"]);
            model.yszd = requst["yszd"] == null ? model.yszd : Convert.ToString(requst["yszd"]);
            model.bjzd = requst["bjzd"] == null ? model.bjzd : Convert.ToString(requst["bjzd"]);
            model.zdysid = requst["zdysid"] == null ? model.zdysid : Convert.ToString(requst["zdysid"]);
            // The doctor, department and hospital names are refreshed from code tables by their
            // ids; when a lookup finds nothing, the old name stays.
            StaffCode rydmModel = StaffCodeLogic.GetModel(Czy.yhid, model.zdysid);
            if (rydmModel != null)
            {
                model.zdys = rydmModel.xm;
            }
            model.zdksid = requst["zdksid"] == null ? model.zdksid : Convert.ToString(requst["zdksid"]);
            Department ksModel = bDmxtgldwdmbmks.GetModel(Czy.yhid, model.zdksid, Czy.dwid);
            if (ksModel != null)
            {
                model.zdksmc = ksModel.mc;
            }
            // Unlike the fields above, a missing zdyyid resets to the operator's unit instead of
            // keeping the stored value.
            model.zdyyid = requst["zdyyid"] == null ? Czy.dwid : Convert.ToString(requst["zdyyid"]);
            UnitCode dwModel = OrgUnitLogic.GetModel(Czy.yhid, model.zdyyid);
            if (dwModel != null)
            {
                model.zdyy = dwModel.mc;
            }

            // Every save stamps last_modified, even when no field changed.
            model.last_modified = DateTime.Now;
        }

        public static void cqjcWriteModel(JObject ObjExamination, PrenatalCheckup model, DateTime mcyj, bool b)
        {

            // For a new check, a missing sz defaults to false and a missing jccs to 1; for an
            // existing check, the stored values are kept. Neither is derived from other rows, as
            // the form variant does.
            model.sz = JString.GetValueOrDefault<bool>(ObjExamination["sz"], b ? false : model.sz);
            model.jccs =
                JString.GetValueOrDefault<byte>(ObjExamination["jccs"], b ? Convert.ToByte(1) : model.jccs);
            model.free = false;
            // As in the form variant, jcrq follows zdrq, and the stored zdrq remains when the body
            // omits it.
            model.zdrq =
                JString.GetValueOrDefault<DateTime>(ObjExamination["zdrq"], model.zdrq);
            model.jcrq = model.zdrq;
            // mzh becomes "未发卡" whenever the body omits it, even on an existing check.
            model.mzh = JString.GetValueOrDefault<string>(ObjExamination["mzh"], "未发卡");
            // The week is always recalculated from mcyj and jcrq, and any yz sent in the body is
            // ignored.
            JString.GetYzNlYl("yz", mcyj, model.jcrq, out string yz, out int nl, out string yl);
            model.yz = yz;
            model.yz2 = Convert.ToByte(model.yz.Split('+')[0]);
            model.zjzz_td =
             JString.GetValueOrDefault<string>(ObjExamination["zjzz_td"], model.zjzz_td);
            model.zjzz_ft =
                    JString.GetValueOrDefault<string>(ObjExamination["zjzz_ft"], model.zjzz_ft);
            model.zjzz_pfsy =
                    JString.GetValueOrDefault<string>(ObjExamination["zjzz_pfsy"], model.zjzz_pfsy);
            model.ckjc_ydcx =
                    JString.GetValueOrDefault<string>(ObjExamination["ckjc_ydcx"], model.ckjc_ydcx);
            model.ckjc_ydyy =
                    JString.GetValueOrDefault<string>(ObjExamination["ckjc_ydyy"], model.ckjc_ydyy);
            model.zjzz_ty =
                                        JString.GetValueOrDefault<string>(ObjExamination["zjzz_ty"], model.zjzz_ty);
            model.zjzz_yh =
                                        JString.GetValueOrDefault<string>(ObjExamination["zjzz_yh"], model.zjzz_yh);
            model.zjzz_hxkn =
                                        JString.GetValueOrDefault<string>(ObjExamination["zjzz_hxkn"], model.zjzz_hxkn);
            model.zjzz_fr =
                                        JString.GetValueOrDefault<string>(ObjExamination["zjzz_fr"], model.zjzz_fr);
            model.zjzz_ex =
                                        JString.GetValueOrDefault<string>(ObjExamination["zjzz_ex"], model.zjzz_ex);
            model.zjzz_ot =
                                        JString.GetValueOrDefault<string>(ObjExamination["zjzz_ot"], model.zjzz_ot);
            model.zjzz_xj =
                                        JString.GetValueOrDefault<string>(ObjExamination["zjzz_xj"], model.zjzz_xj);
            model.zs =
                    JString.GetValueOrDefault<string>(ObjExamination["zs"], model.zs);
            model.yszd =
                    JString.GetValueOrDefault<string>(ObjExamination["yszd"], model.yszd);
            model.bjzd =
                    JString.GetValueOrDefault<string>(ObjExamination["bjzd"], model.bjzd);
            model.zdysid =
                    JString.GetValueOrDefault<string>(ObjExamination["zdysid"], model.zdysid);
            // Lookups are scoped by the model's yhid and dwid, since there is no operator on this
            // path.
            StaffCode rydmModel = StaffCodeLogic.GetModel(model.yhid, model.zdysid);
            if (rydmModel != null)
            {
                model.zdys = rydmModel.xm;
            }
            model.zdksid =
                    JString.GetValueOrDefault<string>(ObjExamination["zdksid"], model.zdksid);
            Department ksModel = bDmxtgldwdmbmks.GetModel(model.yhid, model.zdksid, model.dwid);
            if (ksModel != null)
            {
                model.zdksmc = ksModel.mc;
            }
            // A missing zdyyid defaults to the check's own dwid, which for new checks is the
            // user's unit.
            model.zdyyid =
                    JString.GetValueOrDefault<string>(ObjExamination["zdyyid"], model.dwid);

            UnitCode dwModel = OrgUnitLogic.GetModel(model.yhid, model.zdyyid);
            if (dwModel != null)
            {
                model.zdyy = dwModel.mc;
            }
            model.last_modified = DateTime.Now;
        }


        #endregion

        #region 产检-产检初始化

        public string cqjcInit()
        {

            try
            {

                // The reply groups tgcl (measurement), the order-record data merged at the top
                // level, wybg, yszd (the check plus body condition), dataSource (special items),
                // sz, sfz_hm and editObj.
                JObject _tgcl = new JObject();//体格检查
                JObject _wybg = new JObject();//外医报告
                JArray list = new JArray();
                JObject json = new JObject();
                JObject _edit = new JObject();


                string jzid = requst["jzid"];
                string sjid = requst["sjid"];
                string grid = requst["grid"];
                string ghid = requst["ghid"];
                string jzkh = requst["jzkh"];

                string ycfid = requst["ycfid"];
                // The measurement id may arrive as clid or, when that is empty, as tgcl.
                string clid = string.IsNullOrEmpty(requst["clid"]) ? requst["tgcl"] : requst["clid"];


                BasicConditionRecord _jbqk = bSjycfjbqk.GetModel(Czy.yhid, ycfid);
                MaternityBasicRecord _jbzl = CaseFileRepository.GetModel(Czy.yhid, ycfid);
                VisitRecord _jzjl = bSjfybjjzjl.GetModel(Czy.yhid, jzid);
                PatientInfo _grxx = PersonRecordRepository.GetModel(Czy.yhid, grid);

                // editObj echoes the ids the form must send back on save; ycfid is sent both as
                // ycfid and as daid.
                _edit.Add("grid", grid);
                //孕妇id
                _edit.Add("ycfid", ycfid);
                //孕产妇id
                _edit.Add("daid", ycfid);
                _edit.Add("jzid", jzid);
                _edit.Add("jzkh", jzkh);
                _edit.Add("ghid", ghid);
                _edit.Add("sjid", sjid);
                _edit.Add("ckdj", false);//初次建档
                _edit.Add("jd", _jbzl != null ? "已建档" : "未建档");//建档
                _edit.Add("sfz_hm", _jbzl != null ? _jbzl.sfz_hm : "");
                if (_jbzl != null)
                {
                    // patientid is added only when the card record linked through kxxid is found
                    // for the operator's unit.
                    Data2.MaternalBasicInfo _kxx = bSjfybjkxx.GetModel(Czy.yhid, _jbzl.kxxid, Czy.dwid);
                    if (_kxx != null)
                    {
                        _edit.Add("patientid", _kxx.patientid);
                    }
                }


                #region 体格检查
                //-------体格检查-----
                PhysicalExamRecord _cl = bSjycftgcl.GetModel(Czy.yhid, clid);
                // Without a stored measurement, a cqjc measurement from this unit within one day
                // either side of the database's current time is reused. Failing that, a blank one
                // is prefilled from the operator and the condition record.
                if (_cl == null)
                {
                    List<PhysicalExamRecord> clList = bSjycftgcl.GetModelFilter(Czy.yhid, " and ycfid='" + SqlSafe(ycfid) + "' and datatype='cqjc' and clrq>" + "DATEADD(DAY,-1,GETDATE())" + " and clrq<" + "DATEADD(DAY,1,GETDATE())" + " and zt=0 and clyyid='" + Czy.dwid + "'");
                    if (clList.Count > 0)
                    {
                        _cl = clList[0];
                        _edit.Add("clid", _cl.clid);
                    }
                    else
                    {
                        _cl = new PhysicalExamRecord();
                        _cl.tgjc_fz = "无";
                        _cl.datatype = "cqjc";
                        _cl.clrq = System.DateTime.Now;
                        _cl.clysid = Czy.ryid;
                        _cl.clyy = Czy.dwmc;
                        _cl.clyyid = Czy.dwid;
                        if (_jbqk != null)
                        {
                            // The pre-pregnancy weight is copied into tgjc_tz only when the basic
                            // record was created today; otherwise tz stays at the decimal null
                            // default and is dropped from the reply further down.
                            _cl.tgjc_tz = _jbzl.jdrq.ToString("yyyy-MM-dd") == System.DateTime.Now.ToString("yyyy-MM-dd") ? _jbqk.tgjc_yqtz : DefaultValue.DefaultValueForDecimal;
                            _cl.tgjc_mbtz = _jbqk.tgjc_mbtz;
                        }
                    }
                }
                else
                {
                    _edit.Add("clid", _cl.clid);
                }
                string yz = string.Empty;
                int nl = 0;
                string yl = string.Empty;
                DateTime mcyj = _jbzl == null ? DateTime.Now : _jbzl.mcyj;
                // nl from this call drives both the tgjc_zzmb choice and the week-specific hints;
                // the date used is the measurement's clrq.
                JString.GetYzNlYl("yz", mcyj, _cl != null ? _cl.clrq : System.DateTime.Now, out yz, out nl, out yl);
                if (_cl != null)
                {
                    _tgcl = JObject.Parse(JsonHelper.SerializeObject(_cl));
                    // mbtzpj is "超标" when the measured weight exceeds the target weight and empty
                    // otherwise.
                    _tgcl.Add("mbtzpj", _cl.tgjc_tz > _cl.tgjc_mbtz ? "超标" : "");

                }
                if (_jbqk != null)
                {
                    // Condition-record values equal to the decimal null default are sent as empty
                    // strings instead of the default value.
                    _tgcl.Add("tgjc_yqtz", _jbqk.tgjc_yqtz == DefaultValue.DefaultValueForDecimal ? "" : Convert.ToString(_jbqk.tgjc_yqtz));
                    _tgcl.Add("ysww", _jbqk.ysww == DefaultValue.DefaultValueForDecimal ? "" : Convert.ToString(_jbqk.ysww));
                    _tgcl.Add("jbqk_tgjc_bmi", _jbqk.tgjc_bmi == DefaultValue.DefaultValueForDecimal ? "" : Convert.ToString(_jbqk.tgjc_bmi));
                    _tgcl.Add("jbqk_tgjc_mbtz", _jbqk.tgjc_mbtz == DefaultValue.DefaultValueForDecimal ? "" : Convert.ToString(_jbqk.tgjc_mbtz));
                    // tgjc_sc prefers the measurement's own value and falls back to the condition
                    // record's.
                    if (_cl.tgjc_sc == DefaultValue.DefaultValueForDecimal)
                    {
                        _tgcl["tgjc_sc"] = _jbqk.tgjc_sc == DefaultValue.DefaultValueForDecimal ? "" : Convert.ToString(_jbqk.tgjc_sc);
                    }
                    else
                    {
                        _tgcl["tgjc_sc"] = _cl.tgjc_sc == DefaultValue.DefaultValueForDecimal ? "" : Convert.ToString(_cl.tgjc_sc);
                    }
                }



                if (_jbzl != null)
                {
                    //加载左侧妊娠期
                    string zzmb = string.Empty;
                    // tgjc_zzmb is "2" for nl below 13 and "5" from 13 to 40; for example, nl 20
                    // gives "5". From 41 up it stays empty.
                    if (nl < 13)
                    {
                        zzmb = "2";
                    }
                    else if (nl < 13)
                    {
                        zzmb = "2";
                    }
                    else if (nl < 29)
                    {
                        zzmb = "5";
                    }
                    else if (nl < 41)
                    {
                        zzmb = "5";
                    }
                    _tgcl.Add("tgjc_zzmb", zzmb);
                }

                // tgjc_sc is dropped whenever the condition record has no value, even if the
                // measurement has one.
                if (_jbqk != null && _jbqk.tgjc_sc == DefaultValue.DefaultValueForDecimal)
                {
                    _tgcl.Remove("tgjc_sc");
                }
                // Fields still holding the null-default value are removed, so the client receives
                // absent keys instead of the default numbers.
                if (_cl.tgjc_tz == DefaultValue.DefaultValueForDecimal)
                {
                    _tgcl.Remove("tgjc_tz");
                }
                if (_cl.tgjc_bmi == DefaultValue.DefaultValueForDecimal)
                {
                    _tgcl.Remove("tgjc_bmi");
                }
                if (_cl.tgjc_tzzz == DefaultValue.DefaultValueForDecimal)
                {
                    _tgcl.Remove("tgjc_tzzz");
                }
                if (_cl.tgjc_mbtz == DefaultValue.DefaultValueForDecimal)
                {
                    _tgcl.Remove("tgjc_mbtz");
                }
                if (_cl.tgjc_xy1 == DefaultValue.DefaultValueForDecimal)
                {
                    _tgcl.Remove("tgjc_xy1");
                }
                if (_cl.tgjc_xy2 == DefaultValue.DefaultValueForDecimal)
                {
                    _tgcl.Remove("tgjc_xy2");
                }
                if (_cl.tgjc_xl == DefaultValue.DefaultValueForInt)
                {
                    _tgcl.Remove("tgjc_xl");
                }
                if (_cl.tgjc_tw == DefaultValue.DefaultValueForDecimal)
                {
                    _tgcl.Remove("tgjc_tw");
                }
                if (_cl.tgjc_gg == DefaultValue.DefaultValueForDecimal)
                {
                    _tgcl.Remove("tgjc_gg");
                }
                if (_cl.tgjc_fw == DefaultValue.DefaultValueForDecimal)
                {
                    _tgcl.Remove("tgjc_fw");
                }
                json.Add("tgcl", _tgcl);
                #endregion

                #region 医嘱调查
                //-------医嘱-----
                JObject yzjlJson = OrderRecordController.yzBgdObj(Czy, _grxx, _jzjl, "jzid", jzid, jzkh);
                // The order-record object is merged into the top level of the reply instead of
                // being nested under a key.
                json.Merge(yzjlJson);
                #endregion

                #region 外医报告单
                //-------外医报告单-----
                _wybg = new JObject();
                // External reports for the person and visit are nested under wybg.
                ExternalReportHandler _jzjlWybg = new ExternalReportHandler(requst, Czy);
                _wybg = _jzjlWybg.BuildExternalReportObject(_grxx, _jzjl, jzid, jzkh);
                json.Add("wybg", _wybg);
                #endregion

                //-------产检-----
                PrenatalCheckup _cqjc = PrenatalCheckRepository.GetModel(Czy.yhid, sjid);
                // A new check is prefilled with today's date, the operator as doctor, the visit's
                // department (or the operator's), "有" for zjzz_td and "无" for the other symptom
                // fields.
                if (_cqjc == null)
                {
                    _cqjc = new PrenatalCheckup();
                    _cqjc.jcrq = DateTime.Now;
                    _cqjc.zjzz_td = "有";
                    _cqjc.zjzz_ft = "无";
                    _cqjc.zjzz_pfsy = "无";
                    _cqjc.ckjc_ydcx = "无";
                    _cqjc.ckjc_ydyy = "无";
                    _cqjc.zjzz_ty = "无";
                    _cqjc.zjzz_yh = "无";
                    _cqjc.zjzz_hxkn = "无";
                    _cqjc.zjzz_fr = "无";
                    _cqjc.zjzz_ex = "无";
                    _cqjc.zjzz_ot = "无";
                    _cqjc.zjzz_xj = "无";
                    // sz is true only when the ycfid has no active first-visit check yet, the same
                    // rule cqjcWriteModel applies on save.
                    List<PrenatalCheckup> sjList = PrenatalCheckRepository.GetModelFilter(Czy.yhid, " and zt=0 and sz=1 and ycfid='" + SqlSafe(ycfid) + "' and yhid='" + Czy.yhid + "'");
                    _cqjc.sz = sjList.Count > 0 ? false : true;
                    // The default yszd embeds the computed week, so yz "20+3" gives
                    // "孕20+3周正常妊娠医疗保健".
                    _cqjc.yszd = "孕" + yz + "周正常妊娠医疗保健";//预设诊断
                    //各孕周检查项目提示
                    List<dm_xtgl_zdlr> _zdlr = bDmxtglzdlr.GetModelFilter(Czy.yhid, " and mrx=1 and num='" + nl + "' and mkid='204' and zt=0 order by xh asc");
                    // Each default entry from module 204 that matches this nl becomes a line
                    // prefixed with "☆", sorted by xh; the joined text fills bjzd.
                    StringBuilder _jcxm = new StringBuilder();
                    if (_zdlr.Count > 0)
                    {
                        foreach (dm_xtgl_zdlr item in _zdlr)
                        {
                            _jcxm.AppendLine("☆" + item.zdlr);
                        }
                    }
                    _cqjc.bjzd = _jcxm.ToString().TrimEnd(',');//补诊项目
                    _cqjc.yz = yz;
                    _cqjc.zdrq = DateTime.Now;
                    _cqjc.zdysid = Czy.ryid;
                    _cqjc.zdksid = _jzjl == null ? Czy.ksid : _jzjl.jzksid;
                }
                // The serialized check is extended with dqfl (defaulting to "是"), type "cqjc" and
                // mcyj before the body-condition fields are merged in.
                JObject obj = JObject.Parse(JsonHelper.SerializeObject(_cqjc));
                obj.Add("dqfl", _jbzl == null || string.IsNullOrEmpty(_jbzl.dqfl) ? "是" : _jbzl.dqfl);
                obj.Add("type", "cqjc");
                obj.Add("mcyj", mcyj);
                //19身体情况
                BodyConditionRecord _stqk = bSjycfstqk.GetModel(Czy.yhid, ycfid);
                // A missing body-condition record is replaced by an empty one, so every field
                // below gets its default text.
                JObject objStqk = new JObject();
                if (_stqk == null)
                {
                    _stqk = new BodyConditionRecord();
                }
                objStqk.Add("tgjc_xin", string.IsNullOrEmpty(_stqk.tgjc_xin) ? "心律齐" : _stqk.tgjc_xin);
                objStqk.Add("tgjc_gan", string.IsNullOrEmpty(_stqk.tgjc_xin) ? "未见异常" : _stqk.tgjc_gan);
                objStqk.Add("tgjc_pi", string.IsNullOrEmpty(_stqk.tgjc_xin) ? "未见异常" : _stqk.tgjc_pi);
                objStqk.Add("tgjc_fei", string.IsNullOrEmpty(_stqk.tgjc_xin) ? "未见异常" : _stqk.tgjc_fei);
                objStqk.Add("tgjc_xk", string.IsNullOrEmpty(_stqk.tgjc_xin) ? "未见异常" : _stqk.tgjc_xk);
                objStqk.Add("tgjc_jz", string.IsNullOrEmpty(_stqk.tgjc_xin) ? "未见异常" : _stqk.tgjc_jz);
                objStqk.Add("tgjc_jzx", string.IsNullOrEmpty(_stqk.tgjc_xin) ? "未见异常" : _stqk.tgjc_jzx);
                objStqk.Add("tgjc_kq", string.IsNullOrEmpty(_stqk.tgjc_xin) ? "未见异常" : _stqk.tgjc_kq);
                objStqk.Add("tgjc_pf", string.IsNullOrEmpty(_stqk.tgjc_xin) ? "未见异常" : _stqk.tgjc_pf);
                objStqk.Add("tgjc_sz", string.IsNullOrEmpty(_stqk.tgjc_xin) ? "未见异常" : _stqk.tgjc_sz);
                objStqk.Add("tgjc_rf", string.IsNullOrEmpty(_stqk.tgjc_xin) ? "未见异常" : _stqk.tgjc_rf);
                objStqk.Add("tgjc_rt", string.IsNullOrEmpty(_stqk.tgjc_rt) ? "凸" : _stqk.tgjc_rt);
                objStqk.Add("tgjc_yan", string.IsNullOrEmpty(_stqk.tgjc_xin) ? "未见异常" : _stqk.tgjc_yan);
                objStqk.Add("tgjc_hx", string.IsNullOrEmpty(_stqk.tgjc_xin) ? "未见异常" : _stqk.tgjc_hx);
                objStqk.Add("tgjc_yyzk", string.IsNullOrEmpty(_stqk.tgjc_xin) ? "良好" : _stqk.tgjc_yyzk);
                objStqk.Add("tgjc_fyzk", string.IsNullOrEmpty(_stqk.tgjc_xin) ? "良好" : _stqk.tgjc_fyzk);
                objStqk.Add("tgjc_gmhr", string.IsNullOrEmpty(_stqk.tgjc_xin) ? "无" : _stqk.tgjc_gmhr);
                objStqk.Add("ckjc_wy", string.IsNullOrEmpty(_stqk.ckjc_wy) ? "未见异常" : _stqk.ckjc_wy);
                objStqk.Add("ckjc_yd", string.IsNullOrEmpty(_stqk.ckjc_yd) ? "未见异常" : _stqk.ckjc_yd);
                objStqk.Add("ckjc_gj", string.IsNullOrEmpty(_stqk.ckjc_gj) ? "未见异常" : _stqk.ckjc_gj);
                objStqk.Add("ckjc_gt", string.IsNullOrEmpty(_stqk.ckjc_gt) ? "未见异常" : _stqk.ckjc_gt);
                objStqk.Add("ckjc_fj", string.IsNullOrEmpty(_stqk.ckjc_fj) ? "未见异常" : _stqk.ckjc_fj);
                objStqk.Add("ckjc_tct", string.IsNullOrEmpty(_stqk.ckjc_tct) ? "未见异常" : _stqk.ckjc_tct);
                obj.Merge(objStqk);
                //23体检情况
                JArray array = new JArray();
                // Special items are loaded by this check's sjid; an empty result leaves dataSource
                // as an empty array.
                List<ExamSpecialItem> teqkList = FetusConditionRepository.GetModelFilter(Czy.yhid, " and dyb='sj_ycf_cqjc' and dybid='" + SqlSafe(sjid) + "'");
                if (teqkList.Count > 0)
                {
                    array = JArray.Parse(JsonHelper.SerializeObject(teqkList));
                }
                json.Add("dataSource", array);
                json.Add("yszd", obj);
                json.Add("sz", _cqjc != null && _cqjc.sz);
                json.Add("sfz_hm", _jbzl != null ? _jbzl.sfz_hm : "");
                json.Add("editObj", _edit);
                strCode = StatusCode._200;
                strMsg = "数据提交成功";
                _json.Append(JsonHelper.SerializeObject(json));
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }

            string str = JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
            return str;
        }


        #endregion

        #region 产检趋势图


       

        /// <summary>
        /// 产检趋势图
        /// </summary>
        /// <returns></returns>
        public string cqjcChart()
        {
            try
            {
                StringBuilder strBuilder = new StringBuilder();
                string ycfid = requst["ycfid"];
                string lb = requst["lb"];
                string fl = requst["fl"];
                // For lb "tzbz", the fl sent by the client is replaced with a BMI band taken from
                // the condition record. When that record is missing, the client's fl is used.
                if (lb == "tzbz")
                {
                    BasicConditionRecord _jbqk = bSjycfjbqk.GetModel(Czy.yhid, ycfid);
                    if (_jbqk != null)
                    {
                        // Bands: below 18.5 gives "1", 18.5 up to 25 gives "2", below 30 otherwise
                        // gives "3", and 30 or more gives "4". For example, a BMI of 27.1 gives
                        // "3".
                        if (_jbqk.tgjc_bmi < Convert.ToDecimal(18.5))
                        {
                            fl = "1";
                        }
                        else if (_jbqk.tgjc_bmi < Convert.ToDecimal(25) && _jbqk.tgjc_bmi >= Convert.ToDecimal(18.5))
                        {
                            fl = "2";
                        }
                        else if (_jbqk.tgjc_bmi < Convert.ToDecimal(30) && _jbqk.tgjc_bmi < Convert.ToDecimal(30))
                        {
                            fl = "3";
                        }
                        else if (_jbqk.tgjc_bmi >= Convert.ToDecimal(30))
                        {
                            fl = "4";
                        }
                    }
                }
                // The stored procedure receives the operator's yhid, ycfid, lb and fl and returns
                // one row per week with maximum, minimum, average and measured values.
                string strSql = "exec " + DbHelper.FreeServiceDatabase + ".dbo.proc_cqjc_chart" +
                    " '" + Czy.yhid + "'" +
                    ",'" + SqlSafe(ycfid) + "'" +
                    ",'" + SqlSafe(lb) + "'" +
                    ",'" + SqlSafe(fl) + "';";
                DataTable dt = DbHelper.Query(strSql).Tables[0];
                dt.Dispose();

                // Each row yields three or four chart points that share the "<yz>周" label, and the
                // value goes out as an unquoted JSON number.
                foreach (DataRow dr in dt.Rows)
                {
                    _json.AppendFormat("{{\"yz\":\"{0}\",\"city\":\"{1}\",\"temperature\":{2}}},", dr["yz"]?.ToString() + "周", "最大值", dr["maxvalue"]);
                    _json.AppendFormat("{{\"yz\":\"{0}\",\"city\":\"{1}\",\"temperature\":{2}}},", dr["yz"]?.ToString() + "周", "最小值", dr["minvalue"]);
                    _json.AppendFormat("{{\"yz\":\"{0}\",\"city\":\"{1}\",\"temperature\":{2}}},", dr["yz"]?.ToString() + "周", "平均值", dr["avtvalue"]);
                    // A measured-value point is added only for weeks where a check value exists.
                    if (!(dr["jcvalue"] is DBNull))
                    {
                        _json.AppendFormat("{{\"yz\":\"{0}\",\"city\":\"{1}\",\"temperature\":{2}}},", dr["yz"]?.ToString() + "周", "测量值", dr["jcvalue"]);
                    }
                }
                strCode = StatusCode._200;
                strMsg = "数据获取成功";
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            // The points are wrapped in brackets here, after the trailing comma is trimmed, to
            // form a JSON array.
            string str = JString.CallBackCode(strCode, strMsg, "data", "[" + _json.ToString().TrimEnd(new char[] { ',' }) + "]");
            return str;

        }


        /// <summary>
        /// 产检看表单
        /// </summary>
        /// <returns></returns>
        public string LoadRecords()
        {
            try
            {
                StringBuilder strBuilder = new StringBuilder();
                string ycfid = requst["ycfid"];
                // Returns the active checks for one ycfid, newest first, with jcrq formatted by
                // SQL style 23 and zdyy renamed to jcyy.
                string strSql = "select CONVERT(varchar,jcrq,23) as jcrq,yz,tgjc_gg,tgjc_fw,tgjc_bmi,tgjc_tzzz,tgjc_xy1,tgjc_xy2,zdys,zdyy as jcyy from " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_cqjc where zt=0 and ycfid='" + SqlSafe(ycfid) + "' order by jcrq desc";
                DataTable dt = DbHelper.Query(strSql).Tables[0];
                dt.Dispose();
                _json.Append(JsonHelper.SerializeObject(dt));
                strCode = StatusCode._200;
                strMsg = "数据获取成功";
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }


        #endregion

        #region 门诊档案管理

        /// <summary>
        /// 门诊档案管理
        /// </summary>
        /// <returns></returns>
        public string mzdjbSearch()
        {
            try
            {
                StringBuilder strWhere = new StringBuilder();

                // Card number, sfz_hm and name match as substrings; hospital and doctor ids must
                // match exactly.
                if (!string.IsNullOrEmpty(requst["jzkh"]))
                {
                    strWhere.Append(" and kh like '%" + SqlSafe(requst["jzkh"]) + "%'");
                }
                if (!string.IsNullOrEmpty(requst["sfz_hm"]))
                {
                    strWhere.Append(" and sfz_hm like '%" + SqlSafe(requst["sfz_hm"]) + "%'");
                }
                if (!string.IsNullOrEmpty(requst["xm"]))
                {
                    strWhere.Append(" and xm like '%" + SqlSafe(requst["xm"]) + "%'");
                }
                if (!string.IsNullOrEmpty(requst["jzyyid"]))
                {
                    strWhere.Append(" and jzyyid='" + SqlSafe(requst["jzyyid"]) + "'");
                }
                if (!string.IsNullOrEmpty(requst["zdysid"]))
                {
                    strWhere.Append(" and zdysid='" + SqlSafe(requst["zdysid"]) + "'");
                }

                //高危孕产妇
                if ((requst["cqjcStatus"] ?? string.Empty).IndexOf("GWYCF") > -1)
                {
                    // cqjcStatus is tested by substring, so one value can switch on several flags;
                    // for example, "GWYCF,JA" adds both the gwycf and ja conditions.
                    strWhere.Append(" and gwycf='1'");
                }

                if ((requst["cqjcStatus"] ?? string.Empty).IndexOf("CKDJ") > -1)
                {
                    strWhere.Append(" and ckdj='1'");
                }
                if ((requst["cqjcStatus"] ?? string.Empty).IndexOf("SBSC") > -1)
                {
                    strWhere.Append(" and sbsc='1'");
                }
                //结案
                if ((requst["cqjcStatus"] ?? string.Empty).IndexOf("JA") > -1)
                {
                    strWhere.Append(" and ja='1'");
                }
                //转诊
                if ((requst["cqjcStatus"] ?? string.Empty).IndexOf("ZZRS") > -1)
                {
                    strWhere.Append(" and zzrc='1'");
                }

                if ((requst["cqjcStatus"] ?? string.Empty).IndexOf("YCFSW") > -1)
                {
                    strWhere.Append(" and ycfsw='1'");
                }


                // dqid is matched as a prefix. dqlx picks which address column to test, with "or"
                // meaning any of the three and "and" meaning all three; any other dqlx adds no
                // area filter.
                string dqid = SqlSafe(JString.ShorDqid(requst["dqid"]));
                string dqlx = requst["dqlx"];
                if (dqlx == "hkdz")
                {
                    strWhere.Append(" and hkdz_dqid like '" + dqid + "%'");
                }
                else if (dqlx == "jtzz")
                {
                    strWhere.Append(" and jtzz_dqid like '" + dqid + "%'");
                }
                else if (dqlx == "jzdz")
                {
                    strWhere.Append(" and dqid like '" + dqid + "%'");
                }
                else if (dqlx == "or")
                {
                    strWhere.Append(" and (dqid like '" + dqid + "%' or jtzz_dqid like '" + dqid + "%' or hkdz_dqid like '" + dqid + "%')");
                }
                else if (dqlx == "and")
                {
                    strWhere.Append(" and (dqid like '" + dqid + "%' and jtzz_dqid like '" + dqid + "%' and hkdz_dqid like '" + dqid + "%')");
                }

                //获取查询条件数据--产检日期
                if (!string.IsNullOrEmpty(requst["jcrq"]))
                {
                    // Date ranges arrive as "min,max". The lower bound is inclusive, and the upper
                    // bound becomes the start of the following day so the whole max day is
                    // included. Either part may be empty; ",X" sets only the upper bound.
                    string jcrqMin = requst["jcrq"].Split(',').Length > 0 ? requst["jcrq"].Split(',')[0] : "";
                    string jcrqMax = requst["jcrq"].Split(',').Length > 1 ? requst["jcrq"].Split(',')[1] : "";
                    if (!string.IsNullOrEmpty(jcrqMin))
                    {
                        strWhere.Append(" and jcrq>='" + JString.GMTToLocal(jcrqMin).ToString("yyyy-MM-dd") + "'");
                    }
                    if (!string.IsNullOrEmpty(jcrqMax))
                    {
                        strWhere.Append(" and jcrq<'" + JString.GMTToLocal(jcrqMax).AddDays(1).ToString("yyyy-MM-dd") + "'");
                    }
                }

                //获取查询条件数据--建档日期
                if (!string.IsNullOrEmpty(requst["jdrq"]))
                {
                    string jdrqMin = requst["jdrq"].Split(',').Length > 0 ? requst["jdrq"].Split(',')[0] : "";
                    string jdrqMax = requst["jdrq"].Split(',').Length > 1 ? requst["jdrq"].Split(',')[1] : "";
                    if (!string.IsNullOrEmpty(jdrqMin))
                    {
                        strWhere.Append(" and jdrq>='" + JString.GMTToLocal(jdrqMin).ToString("yyyy-MM-dd") + "'");
                    }
                    if (!string.IsNullOrEmpty(jdrqMax))
                    {
                        strWhere.Append(" and jdrq<'" + JString.GMTToLocal(jdrqMax).AddDays(1).ToString("yyyy-MM-dd") + "'");
                    }
                }

                //获取查询条件数据--预产期
                if (!string.IsNullOrEmpty(requst["ycq"]))
                {
                    string ycqMin = requst["ycq"].Split(',').Length > 0 ? requst["ycq"].Split(',')[0] : "";
                    string ycqMax = requst["ycq"].Split(',').Length > 1 ? requst["ycq"].Split(',')[1] : "";
                    if (!string.IsNullOrEmpty(ycqMin))
                    {
                        strWhere.Append(" and ycq>='" + JString.GMTToLocal(ycqMin).ToString("yyyy-MM-dd") + "'");
                    }
                    if (!string.IsNullOrEmpty(ycqMax))
                    {
                        strWhere.Append(" and ycq<'" + JString.GMTToLocal(ycqMax).AddDays(1).ToString("yyyy-MM-dd") + "'");
                    }
                }

                //获取查询条件数据--孕周
                if (!string.IsNullOrEmpty(requst["yz1"]))
                {
                    // The week and count bounds are compared inclusively; these values are quoted
                    // and escaped, not parsed as numbers.
                    strWhere.Append(" and yz2>='" + SqlSafe(requst["yz1"]) + "'");
                }
                if (!string.IsNullOrEmpty(requst["yz2"]))
                {
                    strWhere.Append(" and yz2<='" + SqlSafe(requst["yz2"]) + "'");
                }

                if (!string.IsNullOrEmpty(requst["yc1"]))
                {
                    strWhere.Append(" and yc>='" + SqlSafe(requst["yc1"]) + "'");
                }
                if (!string.IsNullOrEmpty(requst["yc2"]))
                {
                    strWhere.Append(" and yc<='" + SqlSafe(requst["yc2"]) + "'");
                }

                //获取查询条件数据--次数
                if (!string.IsNullOrEmpty(requst["cc1"]))
                {
                    strWhere.Append(" and cc>='" + SqlSafe(requst["cc1"]) + "'");
                }
                if (!string.IsNullOrEmpty(requst["cc2"]))
                {
                    strWhere.Append(" and cc<='" + SqlSafe(requst["cc2"]) + "'");
                }

                //获取查询条件数据--首诊
                if (!string.IsNullOrEmpty(requst["sz"]))
                {
                    strWhere.Append(" and sz='" + SqlSafe(requst["sz"]) + "'");
                }

                //获取查询条件数据--定期复查
                if (!string.IsNullOrEmpty(requst["dqfl"]))
                {
                    // dqfl "0" filters on "是" and "1" on "否"; any other value adds no condition.
                    switch (requst["dqfl"])
                    {
                        case "0":
                            strWhere.Append(" and dqfl='是'");
                            break;
                        case "1":
                            strWhere.Append(" and dqfl='否'");
                            break;
                    }
                }

                // xh numbers the rows by descending jcrq, matching the final order.
                string strSql = "select  ROW_NUMBER() over(order by jcrq desc) as xh,* from " + DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_mzdjb" +
                    " where 1=1 " + strWhere.ToString() +
                    " order by jcrq desc";
                DataTable dt = DbHelper.Query(strSql).Tables[0];
                dt.Dispose();
                // DataTableToDataGrid shapes the table for the client's grid.
                _json.Append(JString.DataTableToDataGrid(dt));
                strCode = StatusCode._200;
                strMsg = "数据读取成功";
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }

        #endregion

        #region 预约调查

        /// <summary>
        /// 预约人数获取
        /// </summary>
        /// <returns></returns>
        public string GetAppointmentInfo()
        {
            try
            {
                JObject json = new JObject();
                VisitRecord _jzjl = bSjfybjjzjl.GetModel(Czy.yhid, requst["jzid"]);
                int m_yyrs = 0;
                int m_ammyyrs = 0;
                int m_pmyyrs = 0;
                // Convert.ToDateTime returns DateTime.MinValue for a missing yyrq and throws on
                // unparseable text, which ends in the catch with that message.
                DateTime yyrq = Convert.ToDateTime(requst["yyrq"]);
                // Counts are looked up only when the visit exists and a date was sent; otherwise
                // all three counts stay zero.
                if (_jzjl != null && !string.IsNullOrEmpty(requst["yyrq"]))
                {
                    // The stored procedure receives the visit's yhid, hospital and doctor and the
                    // date, and returns the total plus the morning and afternoon counts in its
                    // first row.
                    string strSql = "exec " + DbHelper.FreeServiceDatabase + ".dbo.proc_dpsc_yqjcyyqk '" + _jzjl.yhid + "','" + _jzjl.jzyyid + "','" + _jzjl.jzysid + "','" + yyrq.ToString() + "'";
                    DataTable dtYyqk = DbHelper.Query(strSql).Tables[0];
                    if (dtYyqk.Rows.Count > 0)
                    {
                        m_yyrs = Convert.ToInt32(dtYyqk.Rows[0]["zs"]);
                        m_ammyyrs = Convert.ToInt32(dtYyqk.Rows[0]["am_zs"]);
                        m_pmyyrs = Convert.ToInt32(dtYyqk.Rows[0]["pm_zs"]);
                    }
                }
                // The reply always includes the date as yyyy-MM-dd, even when the counts are zero.
                json.Add("yyrs", m_yyrs);
                json.Add("am_yyrs", m_ammyyrs);
                json.Add("pm_yyrs", m_pmyyrs);
                json.Add("yyrq", yyrq.ToString("yyyy-MM-dd"));
                strCode = StatusCode._200;
                strMsg = "数据获取成功";
                _json.Append(JsonConvert.SerializeObject(json));
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }

        #endregion

        /// <summary>
        /// SQL字符串值转义
        /// </summary>
        private static string SqlSafe(string value)
        {
            // Doubling each single quote keeps a value inside its SQL string literal, so "a'b"
            // becomes "a''b"; null stays null.
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
