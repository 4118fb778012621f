/*
 * Handles saving, reading, listing and soft-deleting PhysicalExamRecord rows tied to a
 * MaternityBasicRecord. Instance methods read an HttpRequest, and static overloads take JSON
 * objects. Saving either finds an existing record or builds a new one, may refresh the linked
 * BasicConditionRecord's tgjc_sc, tgjc_yqtz, tgjc_bmi and tgjc_mbtz, and then lets tgclWriteModel
 * copy the fields and derive tgjc_bmi, tgjc_tzzz and tgjc_mbtz. All SQL built along the way is
 * queued in an ArrayList and handed once to DbHelper.ExecuteSqlTran, after which a background Task
 * passes the measurement to GwycfHandler. Instance methods share strCode, strMsg and _json and
 * answer through JString.CallBackCode; static methods return a JObject or throw.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using JDBGeneral;
using JGeneral;
using eroStandComm;
using Data2;
using DataAccess;

namespace AppYcf
{
    public class PregnancyPhysicalExam
    {
        #region 构造函数
        /// <summary>
        /// Operator whose yhid, dwid, dwmc, xm and ryid scope every lookup and stamp every new
        /// record.
        /// </summary>
        private loginCzy Czy;
        private HttpRequest requst;
        private string strCode = string.Empty;
        /// <summary>
        /// strCode and strMsg are filled in by each public method, including by ref inside
        /// bLoginCzy.AppCheckOperator, and then packed into the reply.
        /// </summary>
        private string strMsg = string.Empty;
        /// <summary>
        /// Reply payload: a public method appends to it and sends it back with trailing commas
        /// trimmed. Calling two public methods on one instance would concatenate both payloads.
        /// </summary>
        private StringBuilder _json = new StringBuilder();
        /// <summary>
        /// When no operator object is passed, it is loaded from the request's czyid and czy_ksid
        /// values. strCode starts at _400, so every path that does not reach an explicit success
        /// reports 400.
        /// </summary>
        public PregnancyPhysicalExam(HttpRequest res, object _Czy)
        {
            this.requst = res;
            strCode = StatusCode._400;
            strMsg = string.Empty;
            if (_Czy != null)
            {
                this.Czy = (loginCzy)_Czy;
            }
            else
            {
                this.Czy = bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }
        }
        #endregion

        #region 工具
        /// <summary>
        /// Flow: permission check, find or create the record, optionally update the
        /// BasicConditionRecord, fill the record, queue the SQL, commit, reply with
        /// BuildRecordJson, then start the background analysis. Nothing is written before
        /// ExecuteSqlTran, so an exception at any earlier step leaves the database untouched and
        /// strMsg carries the exception message.
        /// </summary>
        public string tgclSaveCallBack()
        {
            try
            {
                ArrayList list = new ArrayList();
                // When the check fails, AppCheckOperator is expected to set strCode and strMsg
                // itself; the method then skips straight to the reply.
                if (bLoginCzy.AppCheckOperator(this.Czy, "sj_ycf_tgcl", "edit", ref strCode, ref strMsg))
                {
                    string datatype = requst["datatype"];
                    string bh = requst["ycfid"];
                    MaternityBasicRecord _jbzl=CaseFileRepository.GetModel(this.Czy.yhid, bh);
                    if (_jbzl != null)
                    {
                        bool blTgcl = false;
                        // Lookup order: first by the explicit clid, then by the case file,
                        // datatype and today's date. A second save on the same day with no clid
                        // therefore updates that day's record instead of adding another.
                        PhysicalExamRecord _tgcl = bSjycftgcl.GetModel(this.Czy.yhid, requst["clid"]);
                        if (_tgcl == null)
                        {
                            _tgcl = bSjycftgcl.GetModel(this.Czy.yhid, _jbzl.ycfid, datatype, DateTime.Now.ToString("yyyy-MM-dd"));
                        }
                        if (_tgcl == null)
                        {
                            blTgcl = true;
                            _tgcl = new PhysicalExamRecord();
                            _tgcl.yhid = this.Czy.yhid;
                            _tgcl.ycfid = bh;
                            _tgcl.ghid = requst["ghid"];
                            _tgcl.clid = JImportData.GetTableid(this.Czy.dwid);
                            // Only the emptiness of datatype matters here: empty gives "jzjl", and
                            // any non-empty value is stored as "cqjc", not as the value sent.
                            _tgcl.datatype = string.IsNullOrEmpty(datatype) ? "jzjl" : "cqjc";
                            _tgcl.clyy = this.Czy.dwmc;
                            _tgcl.clyyid = this.Czy.dwid;
                            _tgcl.clys = this.Czy.xm;
                            _tgcl.clysid = this.Czy.ryid;
                            _tgcl.zt= (byte)0;
                        }
                        else
                        {
                            // An existing record gets its log row queued before it is modified, so
                            // the log captures the state before the edit.
                            list.Add(bRzsjycftgcl.WrieteRzSql(_tgcl, this.Czy, "edit","更新体格测量"));
                        }

                        BasicConditionRecord dt = bSjycfjbqk.GetModel(this.Czy.yhid, _tgcl.ycfid);
                        // Only the integer part is kept: "160.5" splits to "160" and becomes 160.
                        // A missing or empty value gives 0.
                        int tgjc_sc = requst["tgjc_sc"] == null ? 0 : requst["tgjc_sc"] == "" ? 0 : Convert.ToInt32(requst["tgjc_sc"].Split('.')[0]);
                    decimal yqtz=requst["tgjc_yqtz"]==null ? (decimal)0 : string.IsNullOrEmpty(requst["tgjc_yqtz"]) ? (decimal)0 : Convert.ToDecimal(requst["tgjc_yqtz"]);
                        if (dt != null)
                        {
                            //计算BMI
                            if (!string.IsNullOrEmpty(requst["tgjc_sc"]))
                            {
                                // The log row is queued before dt is changed, so it records the
                                // old values.
                                list.Add(bRzsjycfjbqk.WrieteRzSql(dt, this.Czy, "edit","体格测量数据更新"));
                                // The conditional always ends with the request value, so the
                                // request's tgjc_sc and tgjc_yqtz replace the stored ones.
                                dt.tgjc_sc = dt.tgjc_sc!=tgjc_sc? tgjc_sc : dt.tgjc_sc;
                                dt.tgjc_yqtz = dt.tgjc_yqtz != yqtz ? yqtz :dt.tgjc_yqtz;
                                tgjc_sc = Convert.ToInt32(dt.tgjc_sc);
                                yqtz = dt.tgjc_yqtz;
                                // Worked example: tgjc_yqtz 55 and tgjc_sc 160 give 55 / 25600 *
                                // 10000 = 21.484375, which is stored as 21.48 after the "0.00"
                                // round trip.
                                decimal bmi = dt.tgjc_yqtz / (decimal)(tgjc_sc * tgjc_sc) * 10000;
                                dt.tgjc_bmi = Convert.ToDecimal(bmi.ToString("0.00"));

                                decimal mbtz=JString.tgjcMbtz(dt.tgjc_bmi, yqtz,0,"yq");
                                dt.tgjc_mbtz = dt.tgjc_mbtz != mbtz ? mbtz :dt.tgjc_mbtz;
                                // An empty ysww keeps the stored value; otherwise the request
                                // value is parsed as a decimal.
                                dt.ysww =  string.IsNullOrEmpty(requst["ysww"]) ? dt.ysww : Convert.ToDecimal(requst["ysww"]);
                                list.Add(bSjycfjbqk.UpdateSql(dt));
                            }
                            else
                            {
                                tgjc_sc = Convert.ToInt32(dt.tgjc_sc);
                                yqtz = dt.tgjc_yqtz;
                            }
                        }
                        // Runs after the baseline step, so the record's own tgjc_tzzz and
                        // tgjc_mbtz use the refreshed tgjc_sc and tgjc_yqtz.
                        tgclWriteModel(_tgcl, tgjc_sc, yqtz, _jbzl.mcyj);
                        if (blTgcl)
                        {
                            // For a new record the insert is queued before its "add" log row. An
                            // updated record already had its "edit" log row queued earlier.
                            list.Add(bSjycftgcl.AddSql(_tgcl));
                            list.Add(bRzsjycftgcl.WrieteRzSql(_tgcl, this.Czy, "add","新增体格测量"));
                        }
                        else
                        {
                            list.Add(bSjycftgcl.UpdateSql(_tgcl));
                        }

                        // The only point where the queued statements for the record, the
                        // BasicConditionRecord and the log rows reach the database.
                        DbHelper.ExecuteSqlTran(list);
                        // BuildRecordJson reads the BasicConditionRecord and case file again, so
                        // the reply reflects what was just committed.
                        _json.Append(JsonConvert.SerializeObject(BuildRecordJson(_tgcl.ycfid, _tgcl)));
                        strCode = StatusCode._200;
                        strMsg = "数据提交成功";

                        // Started only after the commit and never awaited. Its failures are
                        // written through bRzexcption and cannot change the reply that has already
                        // been built. It captures requst and Czy from this instance.
                        Task gwycfSaveTaskTask = new Task(delegate ()
                        {
                            try
                            {
                                GwycfHandler _gwtj = new GwycfHandler(requst, Czy);

                                ConsultationObject gw = new ConsultationObject();
                                gw.rq = _tgcl.clrq;
                                gw.ys = _tgcl.clys;
                                gw.ysid = _tgcl.clysid;
                                gw.dwmc = _tgcl.clyy;
                                gw.dwid = _tgcl.clyyid;
                                gw.yzdw = "周";
                                string strCurrentYz = string.Empty;
                                int iCurrentYz = 0;
                                string strCurrentTs = string.Empty;
                                // Derives the yz text from the case file's mcyj and the record's
                                // clrq; iCurrentYz and strCurrentTs are not used further here.
                                JString.GetYzNlYl("yz", _jbzl.mcyj, _tgcl.clrq, out strCurrentYz, out iCurrentYz, out strCurrentTs);
                                gw.yz = strCurrentYz;

                                _gwtj.gwycfSaveTask(_jbzl, gw);
                            }
                            catch (Exception ex)
                            {
                                bRzexcption.WriteExcption("tgclSaveCallBacks[高危分析]", ex, this.Czy);
                            }
                        });
                        gwycfSaveTaskTask.Start();
                    }
                    else
                    {
                        strMsg = "没有找到对应的孕产妇档案信息";
                    }
                }
            }
            catch (Exception e)
            {
                strMsg = e.Message.ToString();
            }
            string result = JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
            return result;
        }

        /// <summary>
        /// JSON counterpart of the form save. ObjBody must hold both "User" and "CheckData"
        /// objects, because their keys are indexed without further null checks. Unlike the instance
        /// version, it has no permission check and writes no log rows. An unknown case file throws
        /// instead of returning a message.
        /// </summary>
        public static JObject tgclSaveCallBack(JObject ObjBody)
        {
            ArrayList list = new ArrayList();

            JObject ObjUser = ObjBody["User"]?.ToObject<JObject>();
            JObject ObjCheckData = ObjBody["CheckData"]?.ToObject<JObject>();

            string bh = ObjCheckData["daid"]?.ToObject<string>();
            string _outkey = ObjCheckData["outkey"]?.ToObject<string>();
            string yhid = ObjUser["yhid"]?.ToObject<string>();

            MaternityBasicRecord _jbzl = CaseFileRepository.GetModel(yhid, bh);
            if (_jbzl != null)
            {
                BasicConditionRecord dt = bSjycfjbqk.GetModel(_jbzl.yhid, _jbzl.ycfid);
                bool blTgcl = false;
                // tgclObjModel finds or creates the record and, when a tgjc_sc value above 0 was
                // sent, mutates dt in place. blTgcl comes back true only for a new record.
                PhysicalExamRecord _tgcl=tgclObjModel(ObjUser, ObjCheckData, _jbzl, dt, _outkey, ref blTgcl);
                if (blTgcl)
                {
                    list.Add(bSjycftgcl.AddSql(_tgcl));
                }
                else
                {
                    list.Add(bSjycftgcl.UpdateSql(_tgcl));
                }

                // dt is updated whenever it exists, even if tgclObjModel left its values
                // unchanged.
                if (dt != null)
                {
                    list.Add(bSjycfjbqk.UpdateSql(dt));
                }

                DbHelper.ExecuteSqlTran(list);

                // Runs after the commit like the instance version, but any exception inside it is
                // discarded without a log entry.
                Task gwycfSaveTaskTask = new Task(delegate ()
                {
                    try
                    {
                        ConsultationObject gw = new ConsultationObject();
                        gw.rq = _tgcl.clrq;
                        gw.ys = _tgcl.clys;
                        gw.ysid = _tgcl.clysid;
                        gw.dwmc = _tgcl.clyy;
                        gw.dwid = _tgcl.clyyid;
                        gw.yzdw = "周";
                        string strCurrentYz = string.Empty;
                        int iCurrentYz = 0;
                        string strCurrentTs = string.Empty;
                        JString.GetYzNlYl("yz", _jbzl.mcyj, _tgcl.clrq, out strCurrentYz, out iCurrentYz, out strCurrentTs);
                        gw.yz = strCurrentYz;

                        GwycfHandler.gwycfSaveTaskStatic(ObjBody, _jbzl, gw);
                    }
                    catch (Exception)
                    {
                    }
                });
                gwycfSaveTaskTask.Start();

                //信息反馈
                JObject rtnResult = new JObject();
                // The caller gets the case file id as "daid" and the record id as "checkid", which
                // it can use to refer to the same record later.
                rtnResult.Add("msg", "体格测量数据写入完成");
                rtnResult.Add("daid", _jbzl.ycfid);
                rtnResult.Add("checkid", _tgcl.clid);

                return rtnResult;
            }
            else
            {
                throw new Exception("无效的个案信息");
            }
        }

        /// <summary>
        /// Resolves the record through an outkey mapping first: bSjlinkoutkey maps _outkey to a
        /// clid in sj_ycf_tgcl, and that clid is used to load the record. If none is found, the
        /// same-day lookup by case file and datatype follows, and only then is a new record
        /// created. _b is set to true only on creation and is never reset, so the caller's starting
        /// value counts.
        /// </summary>
        private static PhysicalExamRecord tgclObjModel(JObject ObjUser, JObject ObjCheckData, MaternityBasicRecord _jbzl, BasicConditionRecord _jbqk, string _outkey, ref bool _b)
        {
            string datatype = ObjCheckData["datatype"]?.ToObject<string>();
            string ghid = ObjCheckData["ghid"]?.ToObject<string>();

            string yhid = ObjUser["yhid"]?.ToObject<string>();
            string dwid = ObjUser["dwid"]?.ToObject<string>();
            string dwmc = ObjUser["dwmc"]?.ToObject<string>();
            string ryid = ObjUser["ryid"]?.ToObject<string>();
            string ryxm = ObjUser["ryxm"]?.ToObject<string>();

            //Logic:根据OutKey和类型查找。针对平台互拦截替换码另存案例，类型依然沿用原有保存值
            string _clid = bSjlinkoutkey.GetDataKey(_jbzl.yhid, "sj_ycf_tgcl", _outkey, "");
            PhysicalExamRecord _tgcl = bSjycftgcl.GetModel(_jbzl.yhid, _clid);
            if (_tgcl == null) _tgcl = bSjycftgcl.GetModel(_jbzl.yhid, _jbzl.ycfid, datatype, DateTime.Now.ToString("yyyy-MM-dd"));
            if (_tgcl == null)
            {
                _b = true;
                _tgcl = new PhysicalExamRecord();
                _tgcl.yhid = _jbzl.yhid;
                _tgcl.ycfid = _jbzl.ycfid;
                _tgcl.ghid = ghid;
                _tgcl.clid = JImportData.GetTableid(dwid);
                // Here datatype is stored exactly as sent, unlike the instance save, which maps it
                // to "jzjl" or "cqjc".
                _tgcl.datatype = datatype;
                _tgcl.clyy = dwmc;
                _tgcl.clyyid = dwid;
                _tgcl.clys = ryxm;
                _tgcl.clysid = ryid;
                _tgcl.zt= (byte)0;
            }
            // Same integer-part parsing as the form version: "160.5" becomes 160, and a missing or
            // empty value becomes 0.
            int tgjc_sc = ObjCheckData["tgjc_sc"] == null ? 0 : string.IsNullOrEmpty(ObjCheckData["tgjc_sc"].ToString()) ? 0 : Convert.ToInt32(ObjCheckData["tgjc_sc"].ToString().Split('.')[0]);
            decimal yqtz= ObjCheckData["tgjc_yqtz"]==null ? (decimal)0 : string.IsNullOrEmpty(ObjCheckData["tgjc_yqtz"].ToString()) ? (decimal)0 : Convert.ToDecimal(ObjCheckData["tgjc_yqtz"]);
            if (_jbqk != null)
            {
                // The trigger here is a value above 0, not a non-empty string, so a sent "0" falls
                // back to the stored tgjc_sc and tgjc_yqtz.
                if (tgjc_sc>0)
                {
                    _jbqk.tgjc_sc = _jbqk.tgjc_sc != tgjc_sc ? tgjc_sc : _jbqk.tgjc_sc;
                    _jbqk.tgjc_yqtz = _jbqk.tgjc_yqtz != yqtz ? yqtz : _jbqk.tgjc_yqtz;
                    tgjc_sc = Convert.ToInt32(_jbqk.tgjc_sc);
                    yqtz = _jbqk.tgjc_yqtz;
                    decimal bmi = _jbqk.tgjc_yqtz / (decimal)(tgjc_sc * tgjc_sc) * 10000;
                    _jbqk.tgjc_bmi = Convert.ToDecimal(bmi.ToString("0.00"));

                    decimal mbtz = JString.tgjcMbtz(_jbqk.tgjc_bmi, yqtz, 0, "yq");
                    _jbqk.tgjc_mbtz = _jbqk.tgjc_mbtz != mbtz ? mbtz : _jbqk.tgjc_mbtz;
                    // ysww is replaced only when the key is present and non-empty.
                    _jbqk.ysww = ObjCheckData["ysww"] == null ? _jbqk.ysww : string.IsNullOrEmpty(ObjCheckData["ysww"].ToString()) ? _jbqk.ysww : Convert.ToDecimal(ObjCheckData["ysww"]);
                }
                else
                {
                    tgjc_sc = Convert.ToInt32(_jbqk.tgjc_sc);
                    yqtz = _jbqk.tgjc_yqtz;
                }
            }
            // Uses the case file's mcyj directly; no override is read from ObjCheckData.
            tgclWriteModel(ObjCheckData, _tgcl, tgjc_sc, yqtz, _jbzl.mcyj);

            return _tgcl;
        }

        /// <summary>
        /// Doubles every single quote so a value can sit inside a quoted SQL literal in the filters
        /// below; null becomes an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }
        #endregion

        #region 测量
        /// <summary>
        /// Loads one record for the form. The id is taken from clid, or from the tgcl parameter
        /// when clid is empty. When no record is found, BuildRecordJson returns a default form
        /// filled from the BasicConditionRecord.
        /// </summary>
        public string tgclDefaultValue()
        {
            try
            {
                string _ycfid = requst["ycfid"];
                string clid = string.IsNullOrEmpty(requst["clid"]) ? requst["tgcl"] : requst["clid"];
                PhysicalExamRecord zh = bSjycftgcl.GetModel(this.Czy.yhid, clid);
                JObject pp = BuildRecordJson(_ycfid, zh);
                strCode = StatusCode._200;
                strMsg = "数据获取成功";
                _json.Append(JsonHelper.SerializeObject(pp));
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// Builds one of two shapes. For an existing record, it serialises the record and adds
        /// values from the BasicConditionRecord, mbtzpj and tgjc_zzmb. For no record, it returns
        /// form defaults dated now and stamped with the operator. Case file name, kh and lxdh are
        /// added in both cases.
        /// </summary>
        public JObject BuildRecordJson(string _ycfid, PhysicalExamRecord _tgcl)
        {
            JObject ObjTgcl = new JObject();
            BasicConditionRecord _jbqk = bSjycfjbqk.GetModel(this.Czy.yhid, _ycfid);
            MaternityBasicRecord _jbzl = CaseFileRepository.GetModel(this.Czy.yhid, _ycfid);
            if (_tgcl != null)
            {
                // Keys added below must not already be properties of the serialised record,
                // because JObject.Add throws on a duplicate name.
                ObjTgcl = JObject.Parse(JsonHelper.SerializeObject(_tgcl));
                if (_jbqk != null)
                {
                    // DefaultValueForDecimal marks an unset value, and it is sent as an empty
                    // string rather than as the raw number.
                    ObjTgcl.Add("tgjc_yqtz", _jbqk.tgjc_yqtz == DefaultValue.DefaultValueForDecimal ? "" : Convert.ToString(_jbqk.tgjc_yqtz));
                    ObjTgcl.Add("ysww", _jbqk.ysww == DefaultValue.DefaultValueForDecimal ? "" : Convert.ToString(_jbqk.ysww));
                    ObjTgcl.Add("jbqk_tgjc_bmi", _jbqk.tgjc_bmi == DefaultValue.DefaultValueForDecimal ? "" : Convert.ToString(_jbqk.tgjc_bmi));
                    ObjTgcl.Add("jbqk_tgjc_mbtz", _jbqk.tgjc_mbtz == DefaultValue.DefaultValueForDecimal ? "" : Convert.ToString(_jbqk.tgjc_mbtz));
                }
                // "超标" is set only when tgjc_tz and tgjc_mbtz are both set and tgjc_tz is the
                // larger; in every other case it is empty.
                ObjTgcl.Add("mbtzpj", _tgcl.tgjc_tz > _tgcl.tgjc_mbtz && _tgcl.tgjc_tz != DefaultValue.DefaultValueForDecimal && _tgcl.tgjc_mbtz != DefaultValue.DefaultValueForDecimal ? "超标" : "");        //目标体重评价

                if (_jbzl != null)
                {
                    string yz = string.Empty;
                    int yzday = 0;
                    string qmts = string.Empty;
                    //计算当前孕周
                    JString.GetYzNlYl("yz", _jbzl.mcyj, _tgcl.clrq, out yz, out yzday, out qmts);
                    string zzmb = string.Empty;
                    // Mapping by yzday: below 13 gives "2", 13 to 40 gives "5", and 41 or more
                    // leaves it empty. For example, yzday 20 gives "5".
                    if (yzday < 13) zzmb = "2";
                    else if (yzday < 13) zzmb = "2";
                    else if (yzday < 29) zzmb = "5";
                    else if (yzday < 41) zzmb = "5";
                    ObjTgcl.Add("tgjc_zzmb", zzmb);
                }
            }
            else
            {
                if (_jbqk != null)
                {
                    ObjTgcl.Add("tgjc_sc", _jbqk.tgjc_sc == DefaultValue.DefaultValueForDecimal ? "" : Convert.ToString(_jbqk.tgjc_sc));
                    ObjTgcl.Add("tgjc_yqtz", _jbqk.tgjc_yqtz == DefaultValue.DefaultValueForDecimal ? "" : Convert.ToString(_jbqk.tgjc_yqtz));
                    ObjTgcl.Add("ysww", _jbqk.ysww == DefaultValue.DefaultValueForDecimal ? "" : Convert.ToString(_jbqk.ysww));
                }
                // Defaults for a blank form: the current time, the operator's unit and name,
                // tgjc_fz "无" and datatype "cqjc".
                ObjTgcl.Add("clrq", DateTime.Now);
                ObjTgcl.Add("clyy", this.Czy.dwmc);
                ObjTgcl.Add("clys", this.Czy.xm);
                ObjTgcl.Add("tgjc_fz", "无");
                ObjTgcl.Add("datatype", "cqjc");
                ObjTgcl.Add("mbtzpj", "");
                ObjTgcl.Add("tgjc_zzmb", "");
            }

            if (_jbzl != null)
            {
                ObjTgcl.Add("xm", _jbzl.xm);
                ObjTgcl.Add("kh", _jbzl.kh);
                ObjTgcl.Add("lxdh", _jbzl.lxdh);
            }
            return ObjTgcl;
        }
        /// <summary>
        /// Form-based builder for callers that do the queuing themselves. It looks up only by clid
        /// and never by date. b reports a newly created record, which needs an insert. ejbqk
        /// reports that _jbqk was changed and needs its own update. Nothing is written here.
        /// </summary>
        public PhysicalExamRecord tgclSave(MaternityBasicRecord _jbzl, BasicConditionRecord _jbqk, string ycfid, string datatype, string clid, out bool b, out bool ejbqk)
        {
            ejbqk = false;
            b = false;
            PhysicalExamRecord _tgcl = bSjycftgcl.GetModel(this.Czy.yhid, clid);
            if (_tgcl == null)
            {
                _tgcl = new PhysicalExamRecord();
                _tgcl.yhid = this.Czy.yhid;
                _tgcl.ycfid = ycfid;
                _tgcl.ghid = requst["ghid"];
                _tgcl.clid = JImportData.GetTableid(this.Czy.dwid);
                _tgcl.datatype = datatype;
                _tgcl.clyy = this.Czy.dwmc;
                _tgcl.clyyid = this.Czy.dwid;
                _tgcl.clys = this.Czy.xm;
                _tgcl.clysid = this.Czy.ryid;
                _tgcl.zt= (byte)0;
                b = true;
            }
            int tgjc_sc = requst["tgjc_sc"] == null ? 0 : requst["tgjc_sc"] == "" ? 0 : Convert.ToInt32(requst["tgjc_sc"].Split('.')[0]);
            decimal yqtz=requst["tgjc_yqtz"]==null ? (decimal)0 : string.IsNullOrEmpty(requst["tgjc_yqtz"]) ? (decimal)0 : Convert.ToDecimal(requst["tgjc_yqtz"]);
            if (_jbqk != null)
            {
                if (!string.IsNullOrEmpty(requst["tgjc_sc"]))
                {
                    ejbqk = true;
                    _jbqk.tgjc_sc = _jbqk.tgjc_sc != tgjc_sc ? tgjc_sc : _jbqk.tgjc_sc;
                    _jbqk.tgjc_yqtz = _jbqk.tgjc_yqtz != yqtz ? yqtz : _jbqk.tgjc_yqtz;
                    tgjc_sc = Convert.ToInt32(_jbqk.tgjc_sc);
                    yqtz = _jbqk.tgjc_yqtz;
                    // Same result as the save path, computed in a different order: 160 * 160 /
                    // 10000 = 2.56, and 55 / 2.56 = 21.484375, stored as 21.48.
                    decimal mi = (decimal)(tgjc_sc * tgjc_sc) / 10000;
                    decimal bmi = _jbqk.tgjc_yqtz / mi;
                    _jbqk.tgjc_bmi = Convert.ToDecimal(bmi.ToString("0.00"));

                    decimal mbtz = JString.tgjcMbtz(_jbqk.tgjc_bmi, yqtz, 0, "yq");
                    _jbqk.tgjc_mbtz = _jbqk.tgjc_mbtz != mbtz ? mbtz : _jbqk.tgjc_mbtz;
                    _jbqk.ysww = string.IsNullOrEmpty(requst["ysww"]) ? _jbqk.ysww : Convert.ToDecimal(requst["ysww"]);
                }
                else
                {
                    tgjc_sc = Convert.ToInt32(_jbqk.tgjc_sc);
                    yqtz = _jbqk.tgjc_yqtz;
                }
            }
            // No case file means mcyj defaults to now. Otherwise a request mcyj, when given,
            // overrides the case file's value.
            DateTime mcyj = _jbzl == null ? DateTime.Now : string.IsNullOrEmpty(requst["mcyj"]) ? _jbzl.mcyj : Convert.ToDateTime(requst["mcyj"]);

            this.tgclWriteModel(_tgcl, tgjc_sc, yqtz, mcyj);
            return _tgcl;
        }

        /// <summary>
        /// JSON counterpart that reads outkey from ObjCheckData and delegates to tgclObjModel; the
        /// result still has to be queued and committed by the caller.
        /// </summary>
        public static PhysicalExamRecord tgclSave(JObject ObjUser, JObject ObjCheckData, PrenatalCheckup cqjc, MaternityBasicRecord _jbzl, BasicConditionRecord _jbqk, ref bool b)
        {
            string _outkey = ObjCheckData["outkey"]?.ToObject<string>();
            PhysicalExamRecord _tgcl = tgclObjModel(ObjUser, ObjCheckData, _jbzl, _jbqk, _outkey, ref b);
            return _tgcl;
        }

        //只在保存的时候修改
        public void tgclWriteModel(PhysicalExamRecord model, int _sc, decimal _yqtz, DateTime _mcyj)
        {
            // A missing or empty clrq becomes the current time; otherwise the value goes through
            // JString.GMTToLocal.
            model.clrq = requst["clrq"] == null ? DateTime.Now : requst["clrq"] == "" ? DateTime.Now : JString.GMTToLocal(requst["clrq"]);
            model.tgjc_sc = Convert.ToDecimal(_sc);
            // A missing key keeps the current tgjc_tz, and an empty value clears it to
            // DefaultValueForDecimal. The same null-keeps and empty-clears rule applies to the
            // numeric fields further down.
            model.tgjc_tz = requst["tgjc_tz"] == null ? model.tgjc_tz : requst["tgjc_tz"] == "" ? DefaultValue.DefaultValueForDecimal : Convert.ToDecimal(requst["tgjc_tz"]);
            // BMI is recomputed only when tgjc_sc is above 0. For example, tgjc_tz 60 with tgjc_sc
            // 160 gives 60 / 25600 * 10000 = 23.4375, stored as 23.44. When tgjc_sc is 0, the
            // previous tgjc_bmi is kept.
            if (model.tgjc_sc > 0)
            {
                decimal ss = (decimal)(model.tgjc_sc * model.tgjc_sc);
                decimal b = model.tgjc_tz / ss * 10000;
                model.tgjc_bmi = Convert.ToDecimal(b.ToString("0.00"));
            }

            // Finds this case file's active records dated before this one, excluding this record,
            // newest first. fill[0] is therefore the closest earlier measurement.
            List<PhysicalExamRecord> fill = bSjycftgcl.GetModelFilter(this.Czy.yhid, " and zt=0 and clid<>'" + SqlText(model.clid) + "' and ycfid='" + SqlText(model.ycfid) + "' and clrq<'" + model.clrq.ToString() + "' order by clrq desc");
            if (fill.Count > 0)
            {
                if (fill[0].tgjc_tz != eroStandComm.DefaultValue.DefaultValueForDecimal)
                {
                    // The change is measured against the previous measurement: 58 before and 60
                    // now gives tgjc_tzzz 2. If that earlier weight is unset, tgjc_tzzz is left as
                    // it was.
                    model.tgjc_tzzz = model.tgjc_tz - fill[0].tgjc_tz;
                }
            }
            else
            {
                if (_yqtz!=DefaultValue.DefaultValueForDecimal)
                {
                    // With no earlier record, the change is measured against the baseline
                    // tgjc_yqtz instead. For example, a baseline of 55 and 60 now gives 5.
                    model.tgjc_tzzz = model.tgjc_tz - _yqtz;
                }
            }
            // tgjc_mbtz is recomputed only when a baseline tgjc_yqtz exists, and it uses the yzday
            // derived from mcyj and clrq.
            if (_yqtz != DefaultValue.DefaultValueForDecimal)
            {
                string yz = string.Empty;
                int yzday = 0;
                string qmts = string.Empty;
                //计算当前孕周
                JString.GetYzNlYl("yz", _mcyj, model.clrq, out yz, out yzday, out qmts);

                model.tgjc_mbtz = JString.tgjcMbtz(model.tgjc_bmi, _yqtz, yzday, "yz");
            }


            model.tgjc_xy1 = requst["tgjc_xy1"] == null ? model.tgjc_xy1 : requst["tgjc_xy1"] == "" ? DefaultValue.DefaultValueForDecimal : Convert.ToDecimal(requst["tgjc_xy1"]);
            model.tgjc_xy2 = requst["tgjc_xy2"] == null ? model.tgjc_xy2 : requst["tgjc_xy2"] == "" ? DefaultValue.DefaultValueForDecimal : Convert.ToDecimal(requst["tgjc_xy2"]);
            model.tgjc_xl = requst["tgjc_xl"] == null ? model.tgjc_xl : requst["tgjc_xl"] == "" ? DefaultValue.DefaultValueForInt : Convert.ToInt32(requst["tgjc_xl"]);
            model.tgjc_tw = requst["tgjc_tw"] == null ? model.tgjc_tw : requst["tgjc_tw"] == "" ? DefaultValue.DefaultValueForDecimal : Convert.ToDecimal(requst["tgjc_tw"]);
            // Text fields keep their old value only when the key is missing; an empty string is
            // stored as given.
            model.tgjc_fz = requst["tgjc_fz"] == null ? model.tgjc_fz : Convert.ToString(requst["tgjc_fz"]);
            model.tgjc_fz_sm = requst["tgjc_fz_sm"] == null ? model.tgjc_fz_sm : Convert.ToString(requst["tgjc_fz_sm"]);
            model.tgjc_gg = requst["tgjc_gg"] == null ? model.tgjc_gg : requst["tgjc_gg"] == "" ? DefaultValue.DefaultValueForDecimal : Convert.ToDecimal(requst["tgjc_gg"]);
            model.tgjc_fw = requst["tgjc_fw"] == null ? model.tgjc_fw : requst["tgjc_fw"] == "" ? DefaultValue.DefaultValueForDecimal : Convert.ToDecimal(requst["tgjc_fw"]);
            model.tgjc_tx = requst["tgjc_tx"] == null ? model.tgjc_tx : Convert.ToString(requst["tgjc_tx"]);
            model.tgjc_td = requst["tgjc_td"] == null ? model.tgjc_td : Convert.ToString(requst["tgjc_td"]);

            model.last_modified = DateTime.Now;
        }

        /// <summary>
        /// JSON counterpart of tgclWriteModel with the same order and calculations. Each field
        /// falls back to its current value through JString.GetValueOrDefault, and the
        /// previous-record filter is scoped by model.yhid instead of the operator.
        /// </summary>
        public static void tgclWriteModel(JObject ObjCheckData, PhysicalExamRecord model, int _sc, decimal _yqtz, DateTime _mcyj)
        {
            model.clrq = JString.GetValueOrDefault(ObjCheckData["clrq"], DateTime.Now);
            model.tgjc_sc = Convert.ToDecimal(_sc);
            model.tgjc_tz = JString.GetValueOrDefault(ObjCheckData["tgjc_tz"], model.tgjc_tz);
            if (model.tgjc_sc > 0)
            {
                decimal ss = (decimal)(model.tgjc_sc * model.tgjc_sc);
                decimal b = model.tgjc_tz / ss * 10000;
                model.tgjc_bmi = Convert.ToDecimal(b.ToString("0.00"));
            }

            List<PhysicalExamRecord> fill = bSjycftgcl.GetModelFilter(model.yhid, " and zt=0 and clid<>'" + SqlText(model.clid) + "' and ycfid='" + SqlText(model.ycfid) + "' and clrq<'" + model.clrq.ToString() + "' order by clrq desc");
            if (fill.Count > 0)
            {
                if (fill[0].tgjc_tz != eroStandComm.DefaultValue.DefaultValueForDecimal)
                {
                    model.tgjc_tzzz = model.tgjc_tz - fill[0].tgjc_tz;
                }
            }
            else
            {
                if (_yqtz != DefaultValue.DefaultValueForDecimal)
                {
                    model.tgjc_tzzz = model.tgjc_tz - _yqtz;
                }
            }
            if (_yqtz != DefaultValue.DefaultValueForDecimal)
            {
                string yz = string.Empty;
                int yzday = 0;
                string qmts = string.Empty;
                //计算当前孕周
                JString.GetYzNlYl("yz", _mcyj, model.clrq, out yz, out yzday, out qmts);

                model.tgjc_mbtz = JString.tgjcMbtz(model.tgjc_bmi, _yqtz, yzday, "yz");
            }



            model.tgjc_xy1 = JString.GetValueOrDefault(ObjCheckData["tgjc_xy1"], model.tgjc_xy1);
            model.tgjc_xy2 = JString.GetValueOrDefault(ObjCheckData["tgjc_xy2"], model.tgjc_xy2);
            model.tgjc_xl = JString.GetValueOrDefault(ObjCheckData["tgjc_xl"], model.tgjc_xl);
            model.tgjc_tw = JString.GetValueOrDefault(ObjCheckData["tgjc_tw"], model.tgjc_tw);
            model.tgjc_fz = JString.GetValueOrDefault(ObjCheckData["tgjc_fz"], model.tgjc_fz);
            model.tgjc_fz_sm = JString.GetValueOrDefault(ObjCheckData["tgjc_fz_sm"], model.tgjc_fz_sm);
            model.tgjc_gg = JString.GetValueOrDefault(ObjCheckData["tgjc_gg"], model.tgjc_gg);
            model.tgjc_fw = JString.GetValueOrDefault(ObjCheckData["tgjc_fw"], model.tgjc_fw);
            model.tgjc_tx = JString.GetValueOrDefault(ObjCheckData["tgjc_tx"], model.tgjc_tx);
            model.tgjc_td = JString.GetValueOrDefault(ObjCheckData["tgjc_td"], model.tgjc_td);

            model.last_modified = DateTime.Now;
        }
        #endregion

        #region 读取体格测量
        /// <summary>
        /// Returns the case file's active records, newest first, as a JSON array numbered by xh
        /// starting at 1. When there are none, the array is empty and the call still succeeds.
        /// </summary>
        public string tgclListLoad()
        {
            try
            {
                JArray oja = new JArray();
                List<PhysicalExamRecord> fill = DataAccess.bSjycftgcl.GetModelFilter(this.Czy.yhid, " and zt=0 and ycfid='" + SqlText(requst["ycfid"]) + "' order by clrq desc");
                if (fill.Count > 0)
                {
                    int i = 1;
                    foreach (var p in fill)
                    {
                        JObject oj = JObject.Parse(JsonHelper.SerializeObject(p));
                        oj.Add("xh", i);
                        //目标体重评价
                        if (p.tgjc_mbtz!=eroStandComm.DefaultValue.DefaultValueForDecimal && p.tgjc_tz != eroStandComm.DefaultValue.DefaultValueForDecimal)
                        {
                            oj.Add("mbtzpj", p.tgjc_tz > p.tgjc_mbtz ? "超标" : "");
                        }
                        oja.Add(oj);
                        i = i + 1;
                    }
                }
                _json.Append(JsonHelper.SerializeObject(oja));
                strCode = StatusCode._200;
                strMsg = "数据获取成功";
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        #endregion

        #region 删除测量信息
        /// <summary>
        /// Soft delete: it needs the delete permission and succeeds only for the person who
        /// recorded the measurement. It sets zt to 1, so list queries that filter on zt=0 no longer
        /// show the record.
        /// </summary>
        public string tgclDelete()
        {
            try
            {
                ArrayList list = new ArrayList();
                if (bLoginCzy.AppCheckOperator(this.Czy, "sj_ycf_tgcl", "delete", ref strCode, ref strMsg))
                {
                    PhysicalExamRecord pv = bSjycftgcl.GetModel(this.Czy.yhid, requst["clid"]);
                    if (pv != null)
                    {
                        if (pv.clysid != this.Czy.ryid)
                        {
                            // A mismatch leaves strCode at 400 and writes nothing.
                            strMsg = "非测量人不能删除";
                        }
                        else
                        {
                            // The log row is queued before zt changes, so it records the record as
                            // it was before deletion.
                            list.Add(bRzsjycftgcl.WrieteRzSql(pv, this.Czy, "delete","体格测量数据删除"));
                            pv.zt= (byte)1;
                            pv.last_modified = DateTime.Now;
                            list.Add(bSjycftgcl.UpdateSql(pv));

                            //删除关联产前检查体格测量信息
                            List<PrenatalCheckup> cqjcList = PrenatalCheckRepository.GetModelFilter(this.Czy.yhid, " and ycfid='" + SqlText(pv.ycfid) + "' and tgjc_clid='" + SqlText(pv.clid) + "'");
                            foreach (var it in cqjcList)
                            {
                                it.tgjc_clid = string.Empty;
                                list.Add(PrenatalCheckRepository.UpdateSql(it));
                            }

                            // The soft delete, the log row and all the unlinks are committed
                            // together in one call.
                            DbHelper.ExecuteSqlTran(list);
                            strMsg = "体格测量数据删除成功";
                            strCode = StatusCode._200;
                        }
                    }
                    else
                    {
                        strMsg = "没有找到对应的测量数据";
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = ex.Message.ToString();
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        #endregion
    }
}
