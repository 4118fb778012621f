/*
 * Serves the request handlers for records in the sj_fybj_zzjl table: prefilling a new form,
 * saving, changing status, printing, searching and reading one record. Each public method reads
 * its parameters from the shared HttpRequest and scopes lookups by the operator context Czy. Each
 * writes its outcome into the shared strCode, strMsg and _json fields and returns them wrapped by
 * JString.CallBackCode. Save and status change queue data SQL in one list and committed together
 * through DbHelper.ExecuteSqlTran. Log SQL goes in a second list that runs afterwards on a
 * background task, so a log failure does not change the response.
 */
using JDBGeneral;
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Text.RegularExpressions;
using JGeneral;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using System.Web;
using Data2;
using DataAccess;
using eroStandComm;
namespace AppYcf
{
    /// <summary>
    /// Holds per-request state, so one instance is meant for one handler call: _json and strMsg are
    /// never reset, and a second call would start from what the first left behind.
    /// </summary>
    public class ReferralHandler
    {
        /// <summary>
        /// Operator context whose yhid, dwid, ksid, ryid and dqid fields scope every lookup,
        /// default several form values and drive the ownership checks in save and status change.
        /// </summary>
        loginCzy Czy;
        HttpRequest requst;
        /// <summary>
        /// Starts as StatusCode._400 in the constructor and is set to _200 only on a success path,
        /// so any early exit or caught exception reports the failure code.
        /// </summary>
        string strCode = string.Empty;
        /// <summary>
        /// Empty means no error so far; the save method relies on this, treating any non-empty
        /// value as a reason not to commit.
        /// </summary>
        string strMsg = string.Empty;
        /// <summary>
        /// Response payload. Save appends an object followed by a comma, which the TrimEnd(',') at
        /// each return strips again.
        /// </summary>
        System.Text.StringBuilder _json = new StringBuilder();
        /// <summary>
        /// The supplied operator object wins; otherwise the operator is reloaded from the czyid and
        /// czy_ksid request parameters.
        /// </summary>
        public ReferralHandler(HttpRequest res, object _Czy)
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

        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' SQL literal, and turns
        /// null into an empty string; for example O'Neil becomes O''Neil.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// Accepts only an identifier that starts with a letter or underscore and continues with
        /// letters, digits or underscores. For example "grid" passes, while "", "1a" or "grid x"
        /// fail. zzjlPrint uses it because keytype is placed into SQL as a bare column name, not as
        /// a quoted literal.
        /// </summary>
        private static bool IsSqlName(string value)
        {
            return !string.IsNullOrEmpty(value) && Regex.IsMatch(value, @"^[A-Za-z_][A-Za-z0-9_]*$");
        }

        #region > 入院单资料 <
        /// <summary>
        /// Builds the data for the form. An existing record found by sjid is returned with some
        /// patient fields added. Otherwise, for mkid "204" only, fields are prefilled from the
        /// first non-empty of daid, grid or patientid. Every non-existing case also gets the sq_
        /// defaults.
        /// </summary>
        public string zzjlInit()
        {
            try
            {
                var zzid = requst["sjid"];
                var jzkh = requst["jzkh"];
                var daid = requst["daid"];
                var grid = requst["grid"];
                string mkid = requst["mkid"];
                var patientid = requst["patientid"];
                var json = new Newtonsoft.Json.Linq.JObject();
                ReferralRecord _zzjl = bSjfybjzzjl.GetModel(Czy.yhid, zzid);
                string nlshow;
                int nlnum;
                string nldw;
                if (_zzjl != null)
                {
                    // The serialized record is the base object; the patient keys below are added
                    // on top of it.
                    json = JObject.Parse(JsonHelper.SerializeObject(_zzjl));
                    PatientInfo _grxx = PersonRecordRepository.GetModel(Czy.yhid, _zzjl.grid);
                    json.Add("hkdz_arrdqid", _grxx.hkdz_arrdqid);
                    json.Add("jtzz_arrdqid", _grxx.jtzz_arrdqid);
                    json.Add("xm", _grxx.xm);
                    // Only the display value nlshow is used; nlnum and nldw are filled but
                    // discarded here and in the other branches.
                    JString.GetYzNlYl("nl", _grxx.csrq, DateTime.Now, out nlshow, out nlnum, out nldw);
                    json.Add("nl", nlshow);
                    json.Add("csrq", _grxx.csrq);
                }
                else
                {
                    // Any mkid other than "204" skips all prefill sources and receives only the
                    // defaults added after this block.
                    if (mkid == "204")
                    {
                        if (!string.IsNullOrEmpty(daid))
                        {
                            MaternityBasicRecord _jbzl = CaseFileRepository.GetModel(Czy.yhid, daid);
                            // Loaded from the same daid. Its contact fields are copied only when
                            // both this record and _jbzl exist.
                            BasicConditionRecord _jbqk = bSjycfjbqk.GetModel(Czy.yhid, daid);
                            if (_jbzl != null)
                            {
                                json.Add("hkdz_arrdqid", _jbzl.hkdz_arrdqid);
                                json.Add("jtzz_arrdqid", _jbzl.jtzz_arrdqid);
                                json.Add("sfz_hm", _jbzl.sfz_hm);
                                json.Add("xm", _jbzl.xm);
                                JString.GetYzNlYl("nl", _jbzl.csrq, DateTime.Now, out nlshow, out nlnum, out nldw);
                                json.Add("nl", nlshow);
                                json.Add("csrq", _jbzl.csrq);
                                json.Add("hyqk", _jbzl.hyzk);
                                json.Add("lxdh", _jbzl.lxdh);
                                json.Add("gj", _jbzl.gj);
                                json.Add("mz", _jbzl.mz);
                                if (_jbqk != null)
                                {
                                    json.Add("lxr_xm", _jbqk.lxr);
                                    json.Add("lxr_gx", _jbqk.lxr_gx);
                                    json.Add("lxr_lxdh", _jbqk.lxr_lxdh);
                                }
                                string yzshow;
                                int yznum;
                                string yzdw;
                                // The "yz" mode works from _jbzl.mcyj, and its display value
                                // yzshow is embedded in the default sq_yszd text.
                                JString.GetYzNlYl("yz", _jbzl.mcyj, DateTime.Now,
                                    out yzshow, out yznum, out yzdw);
                                json.Add("sq_yszd", "孕" + yzshow + "周,入院待产");
                            }
                        }
                        else if (!string.IsNullOrEmpty(grid))
                        {
                            PatientInfo _grxx = PersonRecordRepository.GetModel(Czy.yhid, grid);
                            if (_grxx != null)
                            {
                                json.Add("hkdz_arrdqid", _grxx.hkdz_arrdqid);
                                json.Add("jtzz_arrdqid", _grxx.jtzz_arrdqid);
                                json.Add("xm", _grxx.xm);
                                json.Add("sfz_hm", _grxx.sfz_hm);
                                json.Add("gj", _grxx.gj);
                                json.Add("mz", _grxx.mz);
                                JString.GetYzNlYl("nl", _grxx.csrq, DateTime.Now, out nlshow, out nlnum, out nldw);
                                json.Add("nl", nlshow);
                                json.Add("csrq", _grxx.csrq);
                            }
                        }
                        else if (!string.IsNullOrEmpty(patientid))
                        {
                            // Only the first row is used. A patientid with no row leaves json
                            // holding just the defaults added below.
                            DataTable _dt = DbHelper.Query("select * from " + DbHelper.FreeServiceDatabase + ".dbo.vw_his_patient where patientid='" + SqlText(patientid) + "'").Tables[0];
                            _dt.Dispose();
                            if (_dt.Rows.Count > 0)
                            {
                                DataRow _dr = _dt.Rows[0];
                                string hkdz_dqfhmc = _dr["hkdz_dqfhmc"].ToString();
                                string jtzz_sheng = string.Empty;
                                string jtzz_xzdqid = string.Empty;
                                string jtzz_shi = string.Empty;
                                string jtzz_xian = string.Empty;
                                // Matches the hkdz_dqfhmc text for the operator's yhid. Only the
                                // returned flag and jtzz_xzdqid are used afterwards; the other ref
                                // outputs are ignored.
                                bool booljd = JImportData.strCompare.XzdqDistance(hkdz_dqfhmc, Czy.yhid,
                                    ref jtzz_sheng, ref jtzz_xzdqid, ref jtzz_shi, ref jtzz_xian);
                                AdminRegion _xzdq = new AdminRegion();
                                // Without a match, the region code is the first six characters of
                                // sfz_hm. A shorter value makes Substring throw, and the outer
                                // catch turns that into strMsg with the 400 code.
                                if (!booljd)
                                {
                                    _xzdq = AdminRegionLogic.GetModel(Czy.yhid, _dr["sfz_hm"].ToString().Substring(0, 6));
                                }
                                else
                                {
                                    _xzdq = AdminRegionLogic.GetModel(Czy.yhid, jtzz_xzdqid);
                                }
                                // Last fallback is the operator's own dqid. Whichever region wins
                                // is written to both hkdz_arrdqid and jtzz_arrdqid.
                                if (_xzdq == null) { _xzdq = AdminRegionLogic.GetModel(Czy.yhid, Czy.dqid); }
                                json.Add("hkdz_arrdqid", _xzdq.arrdqid);
                                json.Add("jtzz_arrdqid", _xzdq.arrdqid);
                                json.Add("xm", _dr["xm"].ToString());
                                json.Add("sfz_hm", _dr["sfz_hm"].ToString());
                                // A database null birth date is replaced by the current time, so
                                // the age shown is computed from now.
                                DateTime _csrq = (_dr["csrq"] is System.DBNull) ? DateTime.Now : Convert.ToDateTime(_dr["csrq"]);
                                JString.GetYzNlYl("nl", _csrq, DateTime.Now, out nlshow, out nlnum, out nldw);
                                json.Add("nl", nlshow);
                                json.Add("lxdh", _dr["lxdh"].ToString());
                                json.Add("csrq", _csrq);
                                json.Add("gj", _dr["gj"].ToString());
                                json.Add("mz", _dr["mz"].ToString());
                            }
                        }
                    }
                    // These defaults are added whenever no existing record was found, after the
                    // prefill, regardless of mkid.
                    json.Add("jzkh", jzkh);
                    json.Add("sq_ksid", Czy.ksid);
                    json.Add("sq_rq", DateTime.Now);
                    json.Add("sq_ysid", Czy.ryid);
                    json.Add("sq_wjqk", "一般");
                    json.Add("sq_brly", "门诊");
                }
                // Reported as success even when no prefill source matched, because an empty
                // prefill is not treated as an error.
                strCode = StatusCode._200;
                strMsg = "数据初始化成功";
                _json.Append(JsonHelper.SerializeObject(json));
            }
            catch (Exception ex)
            {
                strMsg = ex.Message.ToString().ReplaceAll();
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// Adds a record when sjid is empty and edits it otherwise. The steps run in order: patient
        /// resolution, field merge, bed allocation, validation, then a duplicate check. Data SQL
        /// goes into _listSql and audit SQL into ListRz. Nothing is written unless strMsg is still
        /// empty at the end.
        /// </summary>
        public string zzjlSaveCallBack()
        {
            try
            {
                string zzid = requst["sjid"];
                var daid = requst["daid"];
                var grid = requst["grid"];
                string mkid = requst["mkid"];
                var patientid = requst["patientid"];
                bool isAdd = true;
                if (!string.IsNullOrEmpty(zzid)) { isAdd = false; }
                ArrayList _listSql = new ArrayList();
                ArrayList ListRz = new ArrayList();
                PatientInfo _grxx = new PatientInfo();
                MaternityBasicRecord _jbzl = new MaternityBasicRecord();
                // On refusal, AppCheckOperator fills strCode and strMsg through ref, and the
                // method returns them without touching data.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_fybj_zzjl", JString.boolToCzfs(isAdd), ref strCode, ref strMsg))
                {
                    ReferralRecord _zzjl = new ReferralRecord();
                    if (isAdd)
                    {
                        //没有获取到zzid步骤
                        _jbzl = CaseFileRepository.GetModel(Czy.yhid, daid);
                        // grid comes from the loaded _jbzl when one exists, otherwise from the
                        // request grid parameter.
                        _grxx = PersonRecordRepository.GetModel(Czy.yhid, _jbzl != null ? _jbzl.grid : grid);
                        _zzjl.yhid = Czy.yhid;
                        _zzjl.sjid = JImportData.GetTableid(Czy.dwid);
                        // A missing mkid defaults to "204", which also becomes the leading part of
                        // the zyh number below.
                        _zzjl.mkid = requst["mkid"] == null ? "204" : Convert.ToString(requst["mkid"]);
                        _zzjl.patientid = requst["patientid"];
                        // Three paths set grid and daid: an existing _jbzl gives its ycfid as
                        // daid. An existing person with no _jbzl gives the fixed placeholder daid.
                        // With neither, a person is created from the request.
                        if (_jbzl != null)
                        {
                            _zzjl.grid = _jbzl.grid;
                            _zzjl.daid = _jbzl.ycfid;
                        }
                        else if (_grxx != null)
                        {
                            _zzjl.grid = _grxx.grid;
                            _zzjl.daid = "未建档";
                        }
                        else
                        {
                            PersonRecordService _model = new PersonRecordService(requst, Czy);
                            bool isNew = false;
                            // grxxSave reports through isNew whether it made a new person. Only
                            // then are the insert and its log queued, so the person insert commits
                            // in the same transaction as the record.
                            _grxx = _model.grxxSave(out isNew);
                            _zzjl.grid = _grxx.grid;
                            _zzjl.daid = "未建档";
                            if (isNew)
                            {
                                _listSql.Add(PersonRecordRepository.AddSql(_grxx));
                                ListRz.Add(bRzsjfybjgrxx.WrieteRzSql(_grxx, Czy, "add", "办理入院新建"));
                            }
                        }
                        // New records start with zt 0 and js, zz and zz_cy all false, which is the
                        // state the validation and duplicate checks below expect.
                        _zzjl.dwid = Czy.dwid;
                        _zzjl.zt = 0;
                        _zzjl.js = false;
                        _zzjl.zz = false;
                        _zzjl.zz_cy = false;
                        // The zyh prefix is mkid followed by yyMMdd. The query takes the numeric
                        // maximum of existing zyh values with that prefix for this dwid and mkid.
                        // For example, a maximum of prefix+"007" yields prefix+"008"; with none
                        // found, prefix+"001".
                        string zyh = (_zzjl.mkid + DateTime.Now.ToString("yyMMdd"));
                        object obj = DbHelper.GetSingle("select max(convert(bigint,zyh)) from " + DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_zzjl where dwid='"
                           + Czy.dwid + "' and mkid='" + SqlText(_zzjl.mkid) + "' and zyh like '" + SqlText(zyh) + "%'");
                        if (obj != null)
                        {
                            long _num = Convert.ToInt64(obj);
                            _num++;
                            _zzjl.zyh = _num.ToString();
                        }
                        else
                        {
                            _zzjl.zyh = zyh + "001";
                        }
                    }
                    else
                    {
                        // The edit path logs the record as it was before any request values are
                        // applied.
                        _zzjl = bSjfybjzzjl.GetModel(Czy.yhid, zzid);
                        _jbzl = CaseFileRepository.GetModel(Czy.yhid, _zzjl.daid);
                        ListRz.Add(bRzsjfybjzzjl.WrieteRzSql(_zzjl, Czy, "edit", "修改转诊记录"));
                    }
                    // PC requests take the contact fields from the request, keeping stored values
                    // for absent parameters. Other clients copy them from _jbzl and its
                    // basic-condition record, only when _jbzl exists.
                    if (requst["APPTYPE"] == "PC")
                    {
                        _zzjl.jzkh = requst["jzkh"] == null ? _zzjl.jzkh : Convert.ToString(requst["jzkh"]);
                        _zzjl.lxdh = requst["lxdh"] == null ? _zzjl.lxdh : Convert.ToString(requst["lxdh"]).Replace(" ", "");
                        _zzjl.hyqk = requst["hyqk"] == null ? _zzjl.hyqk : Convert.ToString(requst["hyqk"]);
                        _zzjl.lxr_xm = requst["lxr_xm"] == null ? _zzjl.lxr_xm : Convert.ToString(requst["lxr_xm"]);
                        _zzjl.lxr_gx = requst["lxr_gx"] == null ? _zzjl.lxr_gx : Convert.ToString(requst["lxr_gx"]);
                        _zzjl.lxr_lxdh = requst["lxr_lxdh"] == null ? _zzjl.lxr_lxdh : Convert.ToString(requst["lxr_lxdh"]).Replace(" ", "");
                    }
                    else if (_jbzl != null)
                    {
                        _zzjl.jzkh = _jbzl.kh;
                        _zzjl.lxdh = _jbzl.lxdh.Replace(" ", "");
                        _zzjl.hyqk = _jbzl.hyzk;
                        BasicConditionRecord _jbqk = bSjycfjbqk.GetModel(Czy.yhid, _jbzl.ycfid);
                        // A non-empty ar_xm replaces the contact name and sets the fixed relation
                        // string. The phone instead switches on ar_lxdh, so name and phone can
                        // come from different sources.
                        _zzjl.lxr_xm = string.IsNullOrEmpty(_jbqk.ar_xm) ? _jbqk.lxr : _jbqk.ar_xm;
                        _zzjl.lxr_gx = string.IsNullOrEmpty(_jbqk.ar_xm) ? _jbqk.lxr_gx : "丈夫";
                        _zzjl.lxr_lxdh = string.IsNullOrEmpty(_jbqk.ar_lxdh) ? _jbqk.lxr_lxdh : _jbqk.ar_lxdh.Replace(" ", "");
                    }
                    // The request value wins; otherwise the stored value is kept, and if that is
                    // empty the operator's ksid is used. The department name is refreshed only
                    // when the lookup finds a row.
                    _zzjl.sq_ksid = requst["sq_ksid"] == null ? (string.IsNullOrEmpty(_zzjl.sq_ksid) ? Czy.ksid : _zzjl.sq_ksid) : Convert.ToString(requst["sq_ksid"]);
                    Department _bmks = bDmxtgldwdmbmks.GetModel(Czy.yhid, _zzjl.sq_ksid, Czy.dwid);
                    if (_bmks != null)
                    {
                        _zzjl.sq_ksmc = _bmks.mc;
                    }
                    // The same precedence applies to the doctor id: request value, stored value,
                    // then Czy.ryid. The validation below still requires the result to equal
                    // Czy.ryid.
                    _zzjl.sq_ysid = requst["sq_ysid"] == null ? (string.IsNullOrEmpty(_zzjl.sq_ysid) ? Czy.ryid : _zzjl.sq_ysid) : Convert.ToString(requst["sq_ysid"]);
                    StaffCode _rydm = StaffCodeLogic.GetModel(Czy.yhid, _zzjl.sq_ysid);
                    if (_rydm != null)
                    {
                        _zzjl.sq_ys = _rydm.xm;
                    }
                    // An absent or empty sq_rq sets the current time, on edit as well as on add; a
                    // given value is converted with GMTToLocal.
                    _zzjl.sq_rq = (requst["sq_rq"] != null && !string.IsNullOrEmpty(requst["sq_rq"])) ? JString.GMTToLocal(requst["sq_rq"]) : DateTime.Now;
                    _zzjl.sq_yszd = requst["sq_yszd"] == null ? _zzjl.sq_yszd : Convert.ToString(requst["sq_yszd"]);
                    _zzjl.sq_wjqk = requst["sq_wjqk"] == null ? _zzjl.sq_wjqk : Convert.ToString(requst["sq_wjqk"]);
                    _zzjl.sq_brly = requst["sq_brly"] == null ? _zzjl.sq_brly : Convert.ToString(requst["sq_brly"]);
                    // Convert.ToDecimal throws on a non-numeric yjje, and the outer catch reports
                    // that as the message.
                    _zzjl.yjje = (requst["yjje"] != null && !string.IsNullOrEmpty(requst["yjje"])) ? Convert.ToDecimal(requst["yjje"]) : _zzjl.yjje;
                    _zzjl.js_ksid = requst["js_ksid"] == null ? _zzjl.js_ksid : Convert.ToString(requst["js_ksid"]);
                    _bmks = bDmxtgldwdmbmks.GetModel(Czy.yhid, _zzjl.js_ksid, Czy.dwid);
                    if (_bmks != null)
                    {
                        _zzjl.js_ksmc = _bmks.mc;
                    }
                    // On add, the requested bed is looked up and, if found, copied onto the
                    // record, marked with the allocated status and queued for update with a log
                    // row.
                    if (isAdd)
                    {
                        dm_xtgl_dw_bcxx _dwbcxx = bDmxtgldwbcxx.GetModel(Czy.yhid, requst["js_bcid"]);
                        if (_dwbcxx != null)
                        {
                            _zzjl.js_bcid = _dwbcxx.sjid;
                            _zzjl.js_bfh = _dwbcxx.bfh;
                            _zzjl.js_bch = _dwbcxx.bch;
                            ListRz.Add(bRzdmxtgldwbcxx.WrieteRzSql(_dwbcxx, Czy, "edit", "病人办理住院"));
                            _dwbcxx.bczt = "已分配";
                            _listSql.Add(bDmxtgldwbcxx.UpdateSql(_dwbcxx));
                        }
                    }
                    else
                    {
                        // On edit, beds change only when a js_bcid is sent and differs from the
                        // stored one. The old bed is reset to the free status, then the requested
                        // bed is assigned as on add.
                        if (requst["js_bcid"] != null && requst["js_bcid"] != _zzjl.js_bcid)
                        {
                            dm_xtgl_dw_bcxx _dwbcxx = bDmxtgldwbcxx.GetModel(Czy.yhid, _zzjl.js_bcid);
                            if (_dwbcxx != null)
                            {
                                if (_dwbcxx != null)
                                {
                                    ListRz.Add(bRzdmxtgldwbcxx.WrieteRzSql(_dwbcxx, Czy, "edit", "病人办理住院信息修改"));
                                    _dwbcxx.bczt = "空闲";
                                    _listSql.Add(bDmxtgldwbcxx.UpdateSql(_dwbcxx));
                                }
                                _dwbcxx = bDmxtgldwbcxx.GetModel(Czy.yhid, requst["js_bcid"]);
                                if (_dwbcxx != null)
                                {
                                    _zzjl.js_bcid = _dwbcxx.sjid;
                                    _zzjl.js_bfh = _dwbcxx.bfh;
                                    _zzjl.js_bch = _dwbcxx.bch;
                                    ListRz.Add(bRzdmxtgldwbcxx.WrieteRzSql(_dwbcxx, Czy, "edit", "病人办理住院"));
                                    _dwbcxx.bczt = "已分配";
                                    _listSql.Add(bDmxtgldwbcxx.UpdateSql(_dwbcxx));
                                }
                            }
                        }
                    }
                    // Validation sets only the first failing message, in this order: sq_wjqk,
                    // sq_brly and sq_yszd empty, zz set, js set, a foreign dwid, a different
                    // sq_ysid, then no bed. The bed updates queued above are discarded with
                    // _listSql when any check fails.
                    _zzjl.last_modified = DateTime.Now;
                    if (string.IsNullOrEmpty(_zzjl.sq_wjqk))
                    {
                        strMsg = "请选择危急情况";
                    }
                    else if (string.IsNullOrEmpty(_zzjl.sq_brly))
                    {
                        strMsg = "请选择病人来源";
                    }
                    else if (string.IsNullOrEmpty(_zzjl.sq_yszd))
                    {
                        strMsg = "请输入简单的诊断信息";
                    }
                    else if (_zzjl.zz)
                    {
                        strMsg = "已终止的转诊记录不能操作";
                    }
                    else if (_zzjl.js)
                    {
                        strMsg = "已完成的转诊记录不能操作";
                    }
                    else if (_zzjl.dwid != Czy.dwid)
                    {
                        strMsg = "非本单位数据不能操作";
                    }
                    else if (_zzjl.sq_ysid != Czy.ryid)
                    {
                        strMsg = "非本人提交的转诊记录不能操作";
                    }
                    else if (string.IsNullOrEmpty(_zzjl.js_bcid))
                    {
                        strMsg = "病床号不能为空";
                    }
                    // The duplicate check runs after the validations and overwrites their message
                    // when it finds a match.
                    if (isAdd)
                    {
                        // On add, a pending duplicate is another row with the same mkid and grid,
                        // zt 0 and zz 0, whose sq_rq falls within the last day.
                        object objCheck = DbHelper.GetSingle("select sjid from " + DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_zzjl where zt=0 and mkid='" + SqlText(_zzjl.mkid) + "' and grid='" + SqlText(_zzjl.grid) + "' and zz=0 and sq_rq>=dateadd(day,-1,getdate())");
                        if (objCheck != null)
                        {
                            strMsg = "当前病人还有未处理的转诊请求";
                        }
                    }
                    else
                    {
                        // On edit there is no time window: any other row for the same mkid and
                        // grid with zt 0 and zz 0 blocks the save.
                        object objCheck = DbHelper.GetSingle("select sjid from " + DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_zzjl where zt=0 and mkid='" + SqlText(_zzjl.mkid) + "' and grid='" + SqlText(_zzjl.grid) + "' and zz=0 and sjid<>'" + SqlText(_zzjl.sjid) + "'");
                        if (objCheck != null)
                        {
                            strMsg = "当前病人还有未处理的转诊请求";
                        }
                    }
                    // Everything queued (person insert, bed updates, record insert or update,
                    // notices) commits in one ExecuteSqlTran call, so a failure there applies none
                    // of it.
                    if (string.IsNullOrEmpty(strMsg))
                    {
                        if (isAdd)
                        {
                            _listSql.Add(bSjfybjzzjl.AddSql(_zzjl));
                            ListRz.Add(bRzsjfybjzzjl.WrieteRzSql(_zzjl, Czy, "add", "新建转诊记录"));
                        }
                        else
                        {
                            _listSql.Add(bSjfybjzzjl.UpdateSql(_zzjl));
                        }
                        #region > 入院通知 <
                        if (isAdd)
                        {
                            // Only new records send a notice, and only when the receiving
                            // department js_ksid has staff. tzxxSave is handed both lists, so
                            // anything it queues commits in the main transaction and its logs run
                            // later.
                            var ListRyid = StaffCodeLogic.KsRyidListLoad(_zzjl.js_ksid, _zzjl.yhid, _zzjl.dwid);
                            if (ListRyid.Count > 0)
                            {
                                bSjfybjtzxx.tzxxSave(Czy, "msg", "sj_fybj_zzjl", _zzjl.sjid, "病人入院通知",
                                    "病人" + _grxx.xm + "办理入院,请及时处理", ListRyid, _listSql, ListRz);
                            }
                        }
                        #endregion
                        DbHelper.ExecuteSqlTran(_listSql);
                        strCode = StatusCode._200;
                        strMsg = "数据提交成功";
                        // The response data is {"zzid":"<sjid>"}, and the trailing comma is
                        // stripped when the response is built.
                        _json.AppendFormat("{{\"zzid\":\"{0}\"}},", _zzjl.sjid);
                        // Log SQL runs after the main commit on a separate task. Its exceptions
                        // are written through bRzexcption and never reach the caller, whose
                        // response is already decided.
                        Task _Task = new Task(() =>
                        {
                            try
                            {
                                DbHelper.ExecuteSqlTran(ListRz);
                            }
                            catch (Exception e) { bRzexcption.WriteExcption("zzjlSaveCallBack", e, Czy); }
                        });
                        _Task.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = ex.Message.ToString().ReplaceAll();
            }
            string json = JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
            return json;
        }

        /// <summary>
        /// Applies the action named by lx to the record found by sjid. "stop" fills the zz_ fields
        /// and "delete" sets zt to 1. Every other value, including "check", leaves the record
        /// fields unchanged but still writes the record back. Every lx except "check" also frees
        /// the assigned bed.
        /// </summary>
        public string zzjlStatusCallBack()
        {
            try
            {
                ArrayList _listSql = new ArrayList();
                ArrayList ListRz = new ArrayList();
                if (bLoginCzy.AppCheckOperator(Czy, "sj_fybj_zzjl", "permit", ref strCode, ref strMsg))
                {
                    string lx = requst["lx"];
                    // sm defaults to a fixed description when empty; it feeds the log rows and the
                    // notice close, while zz_yy below takes the raw request value.
                    string sm = string.IsNullOrEmpty(requst["sm"]) ? "入院单状态变更" : requst["sm"];
                    ReferralRecord _zzjl = bSjfybjzzjl.GetModel(Czy.yhid, requst["sjid"]);
                    if (_zzjl != null)
                    {
                        PatientInfo _grxx = PersonRecordRepository.GetModel(Czy.yhid, _zzjl.grid);
                        // The log row is built from the state before the change, but it only runs
                        // if the update commits.
                        ListRz.Add(bRzsjfybjzzjl.WrieteRzSql(_zzjl, Czy, lx, sm));
                        // Refusals are tested in this order: zz_cy, zz, js, a foreign dwid, then a
                        // sq_ysid other than the operator's ryid; only the first matching message
                        // is kept.
                        if (_zzjl.zz_cy)
                        {
                            strMsg = "已出院不能操作";
                        }
                        else if (_zzjl.zz)
                        {
                            strMsg = "已终止数据不能操作";
                        }
                        else if (_zzjl.js)
                        {
                            strMsg = "已接收数据不能操作";
                        }
                        else if (_zzjl.dwid != Czy.dwid)
                        {
                            strMsg = "非本单位数据不能操作";
                        }
                        else if (_zzjl.sq_ysid != Czy.ryid)
                        {
                            strMsg = "非办理医生不能操作";
                        }
                        else
                        {
                            switch (lx)
                            {
                                case "stop":
                                    _zzjl.zz = true;
                                    _zzjl.zz_rq = DateTime.Now;
                                    _zzjl.zz_ys = Czy.xm;
                                    _zzjl.zz_ysid = Czy.ryid;
                                    _zzjl.zz_yy = requst["sm"];
                                    _zzjl.last_modified = DateTime.Now;
                                    break;
                                case "delete":
                                    _zzjl.zt = 1;
                                    _zzjl.last_modified = DateTime.Now;
                                    break;
                            }
                            if (lx != "check")
                            {
                                //释放床位
                                dm_xtgl_dw_bcxx _dwbcxx = bDmxtgldwbcxx.GetModel(Czy.yhid, _zzjl.js_bcid);
                                // The bed is reset to the free status with an empty rz_sm and the
                                // library's default null date in rz_rq. A missing bed is skipped
                                // silently.
                                if (_dwbcxx != null)
                                {
                                    ListRz.Add(bRzdmxtgldwbcxx.WrieteRzSql(_dwbcxx, Czy, lx, sm));
                                    _dwbcxx.bczt = "空闲";
                                    _dwbcxx.rz_rq = DefaultValue.DefaultValueForNullDate;
                                    _dwbcxx.rz_sm = string.Empty;
                                    _listSql.Add(bDmxtgldwbcxx.UpdateSql(_dwbcxx));
                                }
                            }
                            _listSql.Add(bSjfybjzzjl.UpdateSql(_zzjl));
                            if (string.IsNullOrEmpty(strMsg))
                            {
                                // The bed release and the record update commit together in one
                                // transaction.
                                DbHelper.ExecuteSqlTran(_listSql);
                                strCode = StatusCode._200;
                                strMsg = "请求提交成功";

                                Task _Task = new Task(() =>
                                {
                                    try
                                    {
                                        DbHelper.ExecuteSqlTran(ListRz);
                                    }
                                    catch (Exception e) { bRzexcption.WriteExcption("jzjlStatusCallBack", e, Czy); }
                                });
                                _Task.Start();
                                if (lx != "check")
                                {
                                    // Closing notices for this record runs on its own task after
                                    // the commit. It captures the request and operator, and its
                                    // errors are only logged.
                                    Task Task_tzxx = new Task(() =>
                                    {
                                        try
                                        {
                                            NoticeService tzxx = new NoticeService(requst, Czy);
                                            tzxx.tzxxClose("sj_fybj_zzjl", _zzjl.sjid, sm);
                                        }
                                        catch (Exception e) { bRzexcption.WriteExcption("zzjlStatusCallBack", e, Czy); }
                                    });
                                    Task_tzxx.Start();
                                }
                            }
                        }
                    }
                    else
                    {
                        strMsg = "没有找到对应的记录";
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = ex.Message.ToString().ReplaceAll();
            }
            string json = JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
            return json;
        }
        #endregion

        #region > 住院单打印 <
        /// <summary>
        /// Finds the record by sjid when given; otherwise by the newest row (by last_modified)
        /// whose keytype column equals key and whose zz_cy is 0. It then returns the first matching
        /// row of the print view.
        /// </summary>
        public string zzjlPrint()
        {
            try
            {
                if (bLoginCzy.AppCheckOperator(Czy, "sj_fybj_zzjl", "print", ref strCode, ref strMsg))
                {
                    var zzID = requst["sjid"];
                    var key = requst["key"];
                    var keytype = requst["keytype"];
                    // Without sjid and with an invalid keytype, this empty object stays in place
                    // and is not null, so the print view is queried with its sjid.
                    ReferralRecord _zzjl = new ReferralRecord();
                    if (!string.IsNullOrEmpty(zzID))
                    {
                        _zzjl = bSjfybjzzjl.GetModel(Czy.yhid, requst["sjid"]);
                    }
                    else if (IsSqlName(keytype))
                    {
                        // keytype goes in unquoted as a column name, which is why IsSqlName must
                        // pass first; key is quoted through SqlText.
                        var zzjllist = bSjfybjzzjl.GetModelFilter(Czy.yhid, " and " + keytype + "='" + SqlText(key)
                            + "' and zz_cy=0 order by last_modified desc");
                        if (zzjllist.Count > 0)
                        {
                            _zzjl = zzjllist[0];
                        }
                    }

                    // Null here only when the sjid lookup returned nothing, giving the "not found"
                    // message with the 400 code.
                    if (_zzjl != null)
                    {
                        var _list = bVwfybjzzjlprint.GetModelFilter(Czy.yhid, " and sjid='" + SqlText(_zzjl.sjid) + "'");
                        if (_list.Count > 0)
                        {
                            _json.Append(JsonHelper.SerializeObject(_list[0]));
                            strCode = StatusCode._200;
                            strMsg = "数据读取成功";
                        }
                        else
                        {
                            strMsg = "没有找到对应的记录";
                        }
                    }
                    else
                    {
                        strMsg = "没有找到对应的数据";
                    }
                }
            }
            catch (Exception e)
            {
                strMsg = e.Message.ToString().ReplaceAll();
            }
            // Unlike the other handlers, the payload is passed without TrimEnd, since nothing here
            // appends a trailing comma.
            string results = JString.CallBackCode(strCode, strMsg, "data", _json.ToString());
            return results;
        }
        #endregion

        #region > 入院单查询 <
        /// <summary>
        /// Builds a WHERE clause from optional request filters, always limited to the operator's
        /// dwid, and returns the matching view rows in data-grid form.
        /// </summary>
        public string zzjlSearch()
        {
            try
            {
                StringBuilder sbWhere = new StringBuilder();
                sbWhere.Append(" and dwid='" + Czy.dwid + "'");
                // Text filters use LIKE with wildcards on both sides. Note that the jzkh parameter
                // filters the kh column.
                if (!string.IsNullOrEmpty(requst["jzkh"])) { sbWhere.Append(" and kh like '%" + SqlText(requst["jzkh"]) + "%'"); }
                if (!string.IsNullOrEmpty(requst["xm"])) { sbWhere.Append(" and xm like '%" + SqlText(requst["xm"]) + "%'"); }
                if (!string.IsNullOrEmpty(requst["sfz_hm"])) { sbWhere.Append(" and sfz_hm like '%" + SqlText(requst["sfz_hm"]) + "%'"); }
                if (!string.IsNullOrEmpty(requst["zyh"])) { sbWhere.Append(" and zyh like '%" + SqlText(requst["zyh"]) + "%'"); }
                if (!string.IsNullOrEmpty(requst["js_bfh"])) { sbWhere.Append(" and js_bfh like '%" + SqlText(requst["js_bfh"]) + "%'"); }
                if (!string.IsNullOrEmpty(requst["js_bch"])) { sbWhere.Append(" and js_bch like '%" + SqlText(requst["js_bch"]) + "%'"); }
                // Each code found anywhere in zzjlStatus appends its condition with AND, so codes
                // accumulate rather than combine as alternatives. For example, "SQ" alone adds
                // js=0 and zz=0.
                if (!string.IsNullOrEmpty(requst["zzjlStatus"]))
                {
                    if (requst["zzjlStatus"].IndexOf("SQ") > -1)
                    {
                        sbWhere.Append(" and js=0 and zz=0");
                    }
                    if (requst["zzjlStatus"].IndexOf("JS") > -1)
                    {
                        sbWhere.Append(" and js=1 and zz=0");
                    }
                    if (requst["zzjlStatus"].IndexOf("ZZ") > -1)
                    {
                        sbWhere.Append(" and zz=1");
                    }
                    if (requst["zzjlStatus"].IndexOf("CY") > -1)
                    {
                        sbWhere.Append(" and zz=1 and zz_cy=1");
                    }
                }
                // The value is "start,end", and either part may be empty. The end bound is the
                // next day, exclusive, so an end date D matches every sq_rq on D itself.
                if (!string.IsNullOrEmpty(requst["sq_rq"]))
                {
                    //时间范围，起始时间,终止时间
                    string rqkssj = requst["sq_rq"].Split(',').Length > 0 ? requst["sq_rq"].Split(',')[0] : "";
                    string rqjssj = requst["sq_rq"].Split(',').Length > 1 ? requst["sq_rq"].Split(',')[1] : "";
                    if (!string.IsNullOrEmpty(rqkssj))
                    {
                        sbWhere.Append(" and sq_rq>='" + JString.GMTToLocal(rqkssj).ToString("yyyy-MM-dd") + "'");
                    }
                    if (!string.IsNullOrEmpty(rqjssj))
                    {
                        sbWhere.Append(" and sq_rq<'" + JString.GMTToLocal(rqjssj).AddDays(1).ToString("yyyy-MM-dd") + "'");
                    }
                }
                // Same "start,end" handling as sq_rq, applied to js_rq.
                if (!string.IsNullOrEmpty(requst["js_rq"]))
                {
                    //时间范围，起始时间,终止时间
                    string rqkssj = requst["js_rq"].Split(',').Length > 0 ? requst["js_rq"].Split(',')[0] : "";
                    string rqjssj = requst["js_rq"].Split(',').Length > 1 ? requst["js_rq"].Split(',')[1] : "";
                    if (!string.IsNullOrEmpty(rqkssj))
                    {
                        sbWhere.Append(" and js_rq>='" + JString.GMTToLocal(rqkssj).ToString("yyyy-MM-dd") + "'");
                    }
                    if (!string.IsNullOrEmpty(rqjssj))
                    {
                        sbWhere.Append(" and js_rq<'" + JString.GMTToLocal(rqjssj).AddDays(1).ToString("yyyy-MM-dd") + "'");
                    }
                }
                if (!string.IsNullOrEmpty(requst["sq_ksid"])) { sbWhere.Append(" and sq_ksid='" + SqlText(requst["sq_ksid"]) + "'"); }
                if (!string.IsNullOrEmpty(requst["js_ksid"])) { sbWhere.Append(" and js_ksid='" + SqlText(requst["js_ksid"]) + "'"); }
                // The where 1=1 prefix lets every appended condition start with " and ".
                string strWhere = "select * from " + DbHelper.FreeServiceDatabase + ".dbo.vw_fybj_zzjl where 1=1 " + sbWhere.ToString();
                DataTable _dt = DbHelper.Query(strWhere).Tables[0];
                _dt.Dispose();
                _json.Append(_dt.DataTableToDataGrid());
                strCode = StatusCode._200;
                strMsg = "数据获取成功";
            }
            catch (Exception ex)
            {
                strMsg = ex.Message.ToString().ReplaceAll();
            }
            string json = JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
            return json;
        }
        #endregion
        #region > 入院单读取 <
        /// <summary>
        /// Returns the record by sjid merged with its person, its _jbzl and that record's
        /// basic-condition JSON. _jbzl and the basic-condition record are looked up by daid, and
        /// the basic-condition merge happens only when _jbzl exists.
        /// </summary>
        public string zzjlRead()
        {
            try
            {
                var json = new Newtonsoft.Json.Linq.JObject();
                ReferralRecord _zzjl = bSjfybjzzjl.GetModel(Czy.yhid, requst["sjid"]);
                if (_zzjl != null)
                {
                    json = JObject.Parse(JsonHelper.SerializeObject(_zzjl));
                    PatientInfo _grxx = PersonRecordRepository.GetModel(Czy.yhid, _zzjl.grid);
                    if (_grxx != null)
                    {
                        var jsongrxx = JObject.Parse(JsonHelper.SerializeObject(_grxx));
                        // JObject.Merge with default settings replaces same-named values and
                        // ignores nulls in the incoming object. So for shared keys, later merges
                        // (person, then _jbzl, then the basic-condition record) win over the
                        // record's own fields.
                        json.Merge(jsongrxx);
                    }
                    MaternityBasicRecord _jbzl = CaseFileRepository.GetModel(Czy.yhid, _zzjl.daid);
                    if (_jbzl != null)
                    {
                        var jsonjbzl = JObject.Parse(JsonHelper.SerializeObject(_jbzl));
                        json.Merge(jsonjbzl);
                        BasicConditionRecord _jbqk = bSjycfjbqk.GetModel(Czy.yhid, _zzjl.daid);
                        if (_jbqk != null)
                        {
                            var jsonjbqk = JObject.Parse(JsonHelper.SerializeObject(_jbqk));
                            json.Merge(jsonjbqk);
                        }
                    }
                    _json.Append(JsonHelper.SerializeObject(json));
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                }
                else
                {
                    // Only this branch keeps the 400 code; a missing person or _jbzl still counts
                    // as success with fewer fields.
                    strMsg = "没有找到对应的入院记录";
                }
            }
            catch (Exception ex)
            {
                strMsg = ex.Message.ToString().ReplaceAll();
            }
            string results = JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
            return results;
        }

        #endregion
    }
}
