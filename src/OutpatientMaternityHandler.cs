/*
 * Serves an outpatient maternity workspace: each public method reads fields from the wrapped
 * HttpRequest, usually checks the operator's browse right first, then queries database views, a
 * stored procedure, the BZ_IO_PatienList patient interface or a remote web API, and returns a JSON
 * envelope from JString.CallBackCode. The constructor resolves the operator and reads a local
 * setting that turns patient-interface retrieval on through _hisIo. All public methods share
 * strCode, strMsg and the _json builder. strCode starts at the 400 status and becomes 200 only
 * after a method succeeds. An exception's message replaces strMsg, and nothing clears these fields
 * between calls. mzhsPaitenList merges ycfLoad's filed and follow-up lists with patiensLoad's
 * registered patients, and jdDefaultValue picks OnLineJdObjInit or jdObjInit to prefill a filing
 * form.
 */
using AppInterFace;
using AppSocket;
using Data2;
using DataAccess;
using JDBGeneral;
using static JDBGeneral.JImportData;
using JGeneral;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI.WebControls;

namespace AppYcf
{
    /// <summary>
    /// 门诊孕产期管理
    /// </summary>
    public class OutpatientMaternityHandler : BzInterFace
    {
        /// <summary>
        /// The operator for this request, set once in the constructor. Its yhid, dwid, ksid, dqid,
        /// ryid and xm values scope every query and fill the default fields of the methods below.
        /// </summary>
        private loginCzy Czy;
        /// <summary>
        /// The request that every method reads its parameters from; nothing in this class writes to
        /// it.
        /// </summary>
        private HttpRequest requst;
        /// <summary>
        /// Status returned in the envelope. AppCheckOperator may overwrite it and strMsg through
        /// ref, so a failed permission check returns that check's own code and message.
        /// </summary>
        private string strCode = string.Empty;
        private string strMsg = string.Empty;
        /// <summary>
        /// Holds the JSON payload. Each method appends to it, and the trailing comma is trimmed
        /// when the envelope is built.
        /// </summary>
        StringBuilder _json = new StringBuilder();
        /// <summary>
        /// Paging state that SearchPregnancyRecords and ckmzhsSppechSearch fill from the page and
        /// pageSize fields. _ym1 and _ym2 hold the 1-based first and last row numbers of the
        /// requested page.
        /// </summary>
        private int _pageCurrent = 1;
        private int _pageSize = 1500;
        private int _ym1 = 1, _ym2 = 1500;

        /// <summary>
        /// True only when the operator's local setting reads "True" or "true". It gates every call
        /// to the HIS patient interface.
        /// </summary>
        private bool _hisIo = false;

        public OutpatientMaternityHandler(System.Web.HttpRequest res, object _Czy)
        {
            requst = res;
            // Every method starts from the 400 status, so a method that returns early or throws
            // before success reports it unless something else sets the code.
            strCode = StatusCode._400;
            strMsg = string.Empty;
            // A non-null operator object must be a loginCzy; the cast throws InvalidCastException
            // for any other type.
            if (_Czy != null)
            {
                Czy = (loginCzy)_Czy;
            }
            else
            {
                // Without a supplied operator, the czyid and czy_ksid request fields identify who
                // to load.
                Czy = DataAccess.bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }
            // The setting is read per user and per unit. Any value other than the two accepted
            // spellings, including null or an empty string, leaves _hisIo false.
            string isUseddqz = LocalSettingsLogic.getDqz(Czy.yhid, Czy.dwid, "109025");//门诊挂号，InterFaceHIS系统数据检索
            if (isUseddqz == "True" || isUseddqz == "true")
            {
                _hisIo = true;
            }
        }

        /// <summary>
        /// SQL字符串值转义
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal, so
            // O'Neil becomes O''Neil. A null input returns null, and string concatenation then
            // adds nothing.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 产科门诊检索
        /// </summary>
        public string ckmzhsSearch()
        {
            try
            {
                // Only a passing browse check on this permission key fills the result. Otherwise
                // the envelope carries the check's code and message with empty data.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_mzgzt_hs", "browse", ref strCode, ref strMsg))
                {
                    JArray arr = new JArray();
                    // With the interface switched off, arr stays empty and the method still
                    // answers 200 with an empty grid.
                    if (_hisIo)
                    {
                        // Without an rq filter, the registration window runs from today's date to
                        // the next day's date.
                        string startDate = DateTime.Now.ToString("yyyy-MM-dd");
                        string endDate = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
                        if (!string.IsNullOrEmpty(requst["rq"]))
                        {
                            // rq holds up to two comma-separated GMT date strings. The first
                            // becomes the start date, and the second gets one day added so the
                            // whole end day is covered.
                            string jdrq1 = requst["rq"].Split(',').Length > -1 ? requst["rq"].Split(',')[0] : "";
                            string jdrq2 = requst["rq"].Split(',').Length > 1 ? requst["rq"].Split(',')[1] : "";
                            if (!string.IsNullOrEmpty(jdrq1))
                            {
                                startDate = JString.GMTToLocal(jdrq1).ToString("yyyy-MM-dd");
                            }
                            if (!string.IsNullOrEmpty(jdrq2))
                            {
                                endDate = JString.GMTToLocal(jdrq2).AddDays(1).ToString("yyyy-MM-dd");
                            }
                        }
                        // The interface takes its filters as an array of paramename/paramevalue
                        // pairs. Number and Name come straight from the request and may be null.
                        JArray paraJarr = new JArray();
                        JObject paraJobj = new JObject();
                        paraJobj.Add("paramename", "Number");
                        paraJobj.Add("paramevalue", requst["jzkh"]);
                        paraJarr.Add(paraJobj);
                        paraJobj = new JObject();
                        paraJobj.Add("paramename", "RegisterTime1");
                        paraJobj.Add("paramevalue", startDate);
                        paraJarr.Add(paraJobj);
                        paraJobj = new JObject();
                        paraJobj.Add("paramename", "RegisterTime2");
                        paraJobj.Add("paramevalue", endDate);
                        paraJarr.Add(paraJobj);
                        paraJobj = new JObject();
                        paraJobj.Add("paramename", "DoctorName");
                        paraJobj.Add("paramevalue", Czy.xm);
                        paraJarr.Add(paraJobj);
                        // The department filter is added only when a department record exists for
                        // the operator's user, department and unit.
                        Department dwbmModel = bDmxtgldwdmbmks.GetModel(Czy.yhid, Czy.ksid, Czy.dwid);
                        if (dwbmModel != null)
                        {
                            paraJobj = new JObject();
                            paraJobj.Add("paramename", "DepartmentsName");
                            paraJobj.Add("paramevalue", dwbmModel.mc);
                            paraJarr.Add(paraJobj);
                        }
                        paraJobj = new JObject();
                        paraJobj.Add("paramename", "Name");
                        paraJobj.Add("paramevalue", requst["xm"]);
                        paraJarr.Add(paraJobj);
                        // The interface returns the registered patients. Each one is turned into a
                        // grid row that uses the same lowercase keys as locally filed records.
                        List <I_Patiens> patiensArr = BzInterFace.BZ_IO_PatienList(Czy, paraJarr);
                        foreach (I_Patiens patiensModel in patiensArr)
                        {
                            // Serializing the model first keeps every interface field, and the Add
                            // calls then place aliases such as ghid, key and jzkh beside them.
                            JObject patiensObj = JObject.Parse(JsonConvert.SerializeObject(patiensModel));
                            patiensObj.Add("ghid", patiensModel.RegisterId);
                            patiensObj.Add("key", patiensModel.PatientID);
                            // The full pinyin of the name is stored in xm_code so the client can
                            // search by romanized name.
                            string xm_code = PinYinConverterHelp.GetTotalPingYin(patiensModel.Name);
                            patiensObj.Add("xm_code", xm_code);
                            patiensObj.Add("xm", patiensModel.Name);
                            patiensObj.Add("lxdh", patiensModel.PhoneNumber);
                            patiensObj.Add("nl", patiensModel.Age);
                            patiensObj.Add("jzkh", patiensModel.Number);
                            patiensObj.Add("patientid", patiensModel.PatientID);
                            
                            // Finds the patient's latest filed record by its ContactID field, with
                            // the newest jdrq first.
                            JArray ckmzJarr = DbHelper.QueryArr("select top 1 * from "+DbHelper.FreeServiceDatabase+ ".dbo.vw_ckmz_hs_zg where sfz_hm='" + EscapeSql(JString.ToObjStr(patiensObj["ContactID"])) + "' order by jdrq desc");
                            // The merge is skipped when ContactID is empty, even if the query
                            // returned rows.
                            if (ckmzJarr.Count > 0 && !string.IsNullOrEmpty(JString.ToObjStr(patiensObj["ContactID"])))
                            {
                                JObject ckmzobj = new JObject();
                                // The query asks for at most one row, and the loop keeps only the
                                // first JObject.
                                foreach (JObject jobj in ckmzJarr)
                                {
                                    ckmzobj = jobj;
                                    break;
                                }
                                // Merge copies every column of the filed record onto the row and
                                // replaces same-named values that came from the interface.
                                patiensObj.Merge(ckmzobj);
                            }
                            arr.Add(patiensObj);
                        }
                    }
                    // JarrayToDataGrid wraps the array in the grid format the client expects; an
                    // empty array still produces a valid grid.
                    _json.Append(JString.JarrayToDataGrid(arr));
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                }
            }
            catch (Exception e)
            {
                // Any failure, whether from the interface, the database or the parsing, is
                // reported only through strMsg. strCode keeps its last value, normally 400.
                strMsg = e.Message.ToString().ReplaceAll();
            }
            // A trailing comma left by the serializer is removed before the payload is embedded
            // under the data key.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// Builds default values for the filing form. A non-empty swid always wins and loads an
        /// online appointment. Otherwise jdObjInit picks a branch by ycfid, then grid, then
        /// patientid. Exceptions such as an appointment already accepted or not found become the
        /// message.
        /// </summary>
        public string jdDefaultValue()
        {
            try
            {
                JObject obj = new JObject();
                string swid = requst["swid"];
                if (!string.IsNullOrEmpty(swid))
                {
                    obj = OnLineJdObjInit(swid);
                }
                else
                {
                    string grid = requst["grid"];
                    string ycfid = requst["ycfid"];
                    string patientid = requst["patientid"];
                    string jzkh = requst["jzkh"];
                    obj = jdObjInit(ycfid, grid, patientid, jzkh);
                }
                
                strCode = StatusCode._200;
                strMsg = "数据读取成功";
                _json.Append(JsonHelper.SerializeObject(obj));
            }
            catch (Exception e)
            {
                strMsg = e.Message.ToString().ReplaceAll();
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// Returns the form object from the first non-empty identifier, checked in the order
        /// _ycfid, _grid, _patientid, and falls back to pure defaults when all are empty. Every
        /// branch ends by adding ycfjbzl_status.
        /// </summary>
        public JObject jdObjInit(string _ycfid,string _grid, string _patientid,string _jzkh)
        {
            JObject obj = new JObject();
            if (!string.IsNullOrEmpty(_ycfid))
            {
                // Both the basic record and the condition record are keyed by the same ycfid. The
                // condition record is optional.
                MaternityBasicRecord jbzlModel = CaseFileRepository.GetModel(Czy.yhid, _ycfid);
                BasicConditionRecord jbqkModel = bSjycfjbqk.GetModel(Czy.yhid, _ycfid);
                if (jbzlModel != null)
                {
                    obj = JObject.Parse(JsonHelper.SerializeObject(jbzlModel));
                    JObject jbqkObj = new JObject();
                    if (jbqkModel != null)
                    {
                        jbqkObj = JObject.Parse(JsonHelper.SerializeObject(jbqkModel));
                        // Condition fields are merged over the basic record, so their values win
                        // on any shared key.
                        obj.Merge(jbqkObj);
                        // A negative ar_nl is dropped rather than sent, so the form shows the
                        // field empty.
                        if (jbqkModel.ar_nl < 0)
                        {
                            obj.Remove("ar_nl");
                        }
                    }
                    // The personal record and the latest partner row are looked up by _grid, which
                    // this branch never checks and may be empty. The partner rows are those whose
                    // fn_gx is '妻子', newest last_modified first.
                    PatientInfo grxxModel = PersonRecordRepository.GetModel(Czy.yhid, _grid);
                    List<PartnerPersonalInfo> ar_grxxModel = bSjfybjgrxxar.GetModelFilter(Czy.yhid, " and fn_grid='" + EscapeSql(_grid) + "' and fn_gx='妻子' order by last_modified desc");
                    JObject grxxObj = new JObject();
                    if (grxxModel != null)
                    {
                        grxxObj = JObject.Parse(JsonHelper.SerializeObject(grxxModel));
                        JObject ar_grxxObj = new JObject();
                        if (ar_grxxModel.Count > 0)
                        {
                            ar_grxxObj = JObject.Parse(JsonHelper.SerializeObject(ar_grxxModel[0]));
                            // The partner row is merged only when the personal record exists. The
                            // personal record is merged last, so its values override both the
                            // partner row and the basic record on shared keys.
                            obj.Merge(ar_grxxObj);
                        }
                    }
                    obj.Merge(grxxObj);
                }
                else
                {
                    // When a ycfid is given but no basic record exists, only the card number, the
                    // filing time and the operator's unit and person are preset. Here jdrq is a
                    // DateTime, while other branches use ToGMTString.
                    obj.Add("kh", _jzkh);
                    obj.Add("jdrq", DateTime.Now);
                    obj.Add("jdyyid", Czy.dwid);
                    obj.Add("jdysid", Czy.ryid);
                }
            }
            else if (!string.IsNullOrEmpty(_grid))
            {
                PatientInfo grxxModel = PersonRecordRepository.GetModel(Czy.yhid, _grid);
                List<PartnerPersonalInfo> ar_grxxModel = bSjfybjgrxxar.GetModelFilter(Czy.yhid, " and fn_grid='" + EscapeSql(_grid) + "' and fn_gx='妻子' order by last_modified desc");
                if (grxxModel != null)
                {
                    // When only the personal record is known, the form starts from that record and
                    // gets filing defaults, including the '自然受孕' value for rsfs.
                    obj = JObject.Parse(JsonConvert.SerializeObject(grxxModel));
                    obj.Add("kh", _jzkh);
                    obj.Add("jdrq", JString.ToGMTString(DateTime.Now));
                    obj.Add("jdyyid", Czy.dwid);
                    obj.Add("jdysid", Czy.ryid);
                    obj.Add("rsfs", "自然受孕");
                    JObject ar_grxxObj = new JObject();
                    if (ar_grxxModel.Count > 0)
                    {
                        ar_grxxObj = JObject.Parse(JsonConvert.SerializeObject(ar_grxxModel[0]));
                        // The merge order is reversed here. The person object is merged onto the
                        // partner row, so the person's fields and the defaults win over same-named
                        // partner fields.
                        ar_grxxObj.Merge(obj);
                        obj = ar_grxxObj;
                    }
                }
            }
            else if (!string.IsNullOrEmpty(_patientid))
            {
                // The patientid value only selects this branch. The data comes from the row field,
                // which holds a serialized I_Patiens such as a row from ckmzhsSearch.
                I_Patiens patModel = JsonConvert.DeserializeObject<I_Patiens>(requst["row"]);
                if (patModel != null)
                {
                    bool chkfmz = false;
                    string strsheng = string.Empty;
                    string strshi = string.Empty;
                    string strxian = string.Empty;
                    string strxiang = string.Empty;
                    AdminRegion _xzdqModel;
                    // When an address is present, XzdqDistance tries to match it to a region and
                    // fills the province-to-township parts by ref. chkfmz records whether it
                    // succeeded.
                    if (!string.IsNullOrEmpty(patModel.Address))
                    {
                        string mzaddress = patModel.Address;
                        chkfmz = strCompare.XzdqDistance(mzaddress, Czy.yhid, ref strsheng, ref strshi, ref strxian, ref strxiang);
                    }
                    else
                    {
                        strshi = Czy.dqid;
                    }
                    // Resolves the household region in order: the operator's region, then the
                    // first six characters of ContactID when the address did not match, then the
                    // matched city part when it did, and finally the operator's region again if
                    // the lookup came back null.
                    _xzdqModel = AdminRegionLogic.GetModel(Czy.yhid, Czy.dqid);
                    if (!chkfmz)
                    {
                        if (patModel.ContactID != null && patModel.ContactID.Length >= 6)
                        {
                            // A ContactID shorter than six characters skips this lookup, so the
                            // operator's region stays in use.
                            _xzdqModel = AdminRegionLogic.GetModel(Czy.yhid, patModel.ContactID.Substring(0, 6));
                        }
                    }
                    else
                    {
                        _xzdqModel = AdminRegionLogic.GetModel(Czy.yhid, strshi);
                    }
                    if (_xzdqModel == null)
                    {
                        _xzdqModel = AdminRegionLogic.GetModel(Czy.yhid, Czy.dqid);
                    }
                    // If even the operator's own region is missing, _xzdqModel is null here and
                    // the exception is reported as the message.
                    obj.Add("hkdz_arrdqid", _xzdqModel.arrdqid);
                    // The home address and the partner's household address default to the
                    // operator's region, while the woman's household and ar_hk_arrdqid use the
                    // region resolved above.
                    AdminRegion xzdqModel = AdminRegionLogic.GetModel(Czy.yhid, Czy.dqid);
                    if (xzdqModel != null)
                    {
                        obj.Add("jtzz_arrdqid", xzdqModel.arrdqid);
                        obj.Add("ar_hkdz_arrdqid", xzdqModel.arrdqid);
                    }
                    obj.Add("ar_hk_arrdqid", _xzdqModel.arrdqid);
                    obj.Add("kh", patModel.Number);
                    obj.Add("xm", patModel.Name);
                    obj.Add("csrq", patModel.BirtDay);
                    obj.Add("nl", patModel.Age);
                    obj.Add("sfz_hm", patModel.ContactID);
                    obj.Add("lxdh", patModel.PhoneNumber);
                    // An empty nationality or '中华人民共和国' is stored as '中国'; any other value passes
                    // through unchanged.
                    obj.Add("gj", string.IsNullOrEmpty(patModel.Nationality) ? "中国" : (patModel.Nationality == "中华人民共和国" ? "中国": patModel.Nationality));
                    // An empty ethnic group, or any value containing the character 0, becomes
                    // '汉族'. For example, a coded value of 01 becomes '汉族', and 03 does too because
                    // it contains 0.
                    obj.Add("mz", string.IsNullOrEmpty(patModel.EthnicGroup) ? "汉族" : (patModel.EthnicGroup.IndexOf("0") > -1 ? "汉族" : patModel.EthnicGroup));
                    // The marital status follows the same rule: empty or containing 0 gives '已婚',
                    // and anything else is kept.
                    obj.Add("hyzk", string.IsNullOrEmpty(patModel.Maritalstatus) ? "已婚" : (patModel.Maritalstatus.IndexOf("0") > -1 ? "已婚" : patModel.Maritalstatus));
                    obj.Add("zy", patModel.Occupation);
                    // An empty DegreeCode defaults to '本科'; a non-empty code is stored as it is.
                    obj.Add("whcd", string.IsNullOrEmpty(patModel.DegreeCode) ? "本科" : patModel.DegreeCode);
                    obj.Add("gzdw", patModel.WorkPlaceName);

                }
                else
                {
                    // If the row field does not deserialize to an object, the three address
                    // regions all come from the operator's region, when that region exists.
                    AdminRegion xzdqModel = AdminRegionLogic.GetModel(Czy.yhid, Czy.dqid);
                    if (xzdqModel != null)
                    {
                        obj.Add("hkdz_arrdqid", xzdqModel.arrdqid);
                        obj.Add("jtzz_arrdqid", xzdqModel.arrdqid);
                        obj.Add("ar_hkdz_arrdqid", xzdqModel.arrdqid);
                    }
                    obj.Add("kh", _jzkh);
                    obj.Add("gj", "中国");
                    obj.Add("hyzk", "已婚");
                }
                // These defaults apply whether or not the row was read. JObject.Add throws on an
                // existing key, so none of these keys may be added earlier in this branch.
                obj.Add("hjfl", "户籍");
                obj.Add("cxfl", "城镇");
                obj.Add("yc", 1);
                obj.Add("cc", 0);
                obj.Add("sfz_lx", "居民身份证");
                obj.Add("ar_sfzlx", "居民身份证");
                obj.Add("ar_gj", "中国");
                obj.Add("ar_mz", "汉族");
                obj.Add("ar_whcd", "本科");
                obj.Add("ar_hyfl", "已婚");
                obj.Add("ar_xy", "从不吸");
                obj.Add("ar_yj", "偶尔");
                obj.Add("ar_stqk", "强壮");
                obj.Add("jdrq", JString.ToGMTString(DateTime.Now));
                obj.Add("jdyyid", Czy.dwid);
                obj.Add("jdysid", Czy.ryid);
                obj.Add("rsfs", "自然受孕");
            }
            else
            {
                // With no identifier at all, the form gets the operator's region for every address
                // and a full set of defaults for both the woman and her partner.
                AdminRegion xzdqModel = AdminRegionLogic.GetModel(Czy.yhid,Czy.dqid);
                if (xzdqModel != null)
                {
                    obj.Add("hkdz_arrdqid", xzdqModel.arrdqid);
                    obj.Add("jtzz_arrdqid", xzdqModel.arrdqid);
                    obj.Add("ar_hkdz_arrdqid", xzdqModel.arrdqid);
                }
                obj.Add("whcd", "本科");
                obj.Add("hyzk", "已婚");
                obj.Add("hjfl", "户籍");
                obj.Add("cxfl", "城镇");
                obj.Add("gj", "中国");
                obj.Add("mz", "汉族");
                obj.Add("yc", 1);
                obj.Add("cc", 0);
                obj.Add("sfz_lx", "居民身份证");
                obj.Add("ar_sfzlx", "居民身份证");
                obj.Add("ar_gj", "中国");
                obj.Add("ar_mz", "汉族");
                obj.Add("ar_whcd", "本科");
                obj.Add("ar_hyfl", "已婚");
                obj.Add("ar_xy", "从不吸");
                obj.Add("ar_yj", "偶尔");
                obj.Add("ar_stqk", "强壮");
                obj.Add("jdrq", JString.ToGMTString(DateTime.Now));
                obj.Add("jdyyid",Czy.dwid);
                obj.Add("jdysid", Czy.ryid);
                obj.Add("rsfs", "自然受孕");
            }
            // This status list is added in every branch. In the ycfid branch, Add throws if a
            // merged record already carries a ycfjbzl_status property.
            obj.Add("ycfjbzl_status", "MZJKSC,HIVXJ,CSCZXJ,CJMZJKJY");
            return obj;
        }
         
        /// <summary>
        /// 预约建档默认值
        /// </summary>
        /// <param name="swid"></param>
        public JObject OnLineJdObjInit(string swid)
        {
            // Prefills a filing form from an online appointment. It throws when the appointment is
            // missing or already accepted, and jdDefaultValue turns the throw into the returned
            // message.
            try
            {
                JObject objs = new JObject();
                // The appointment record is looked up by the operator's user id and the swid from
                // the request.
                AppointmentRecord yyswModel = bSjfybjyyswwcbj.GetModel(Czy.yhid, swid);
                if (yyswModel != null)
                {
                    // An appointment that is confirmed with qr_status '受理' cannot be filed again.
                    // The message includes the acceptance date.
                    if (yyswModel.qr && yyswModel.qr_status == "受理")
                    {
                        throw new Exception("当前建档申请在" + yyswModel.qr_rq.ToString("yyyy-MM-dd") + "已经被受理");
                    }
                    // The appointment's own fields form the base, and the values derived below are
                    // added beside them.
                    objs = JObject.Parse(JsonConvert.SerializeObject(yyswModel));
                    string nl, yzcalBy;
                    int yzcalOut; 
                    string nlcalOut;
                    // In "nl" mode GetYzNlYl computes the age from csrq up to now into nl. The
                    // other two outputs are ignored here.
                    JString.GetYzNlYl("nl", yyswModel.csrq,DateTime.Now,out nl, out yzcalOut, out nlcalOut);
                    objs.Add("nl", nl);
                    objs.Add("sfz_lx", "居民身份证");
                    objs.Add("ar_sfzlx", "居民身份证");
                    // The woman is marked '户籍' when the first six characters of the operator's
                    // region equal those of her household region. A region id shorter than six
                    // characters makes Substring throw.
                    objs.Add("hjfl", Czy.dqid.Substring(0, 6) == yyswModel.hkdz_dqid.Substring(0,6)? "户籍":"非户籍");
                    objs.Add("gj", "中国");
                    objs.Add("lxr", yyswModel.lxr_xm);
                    objs.Add("ar_gj", "中国");
                    if (!string.IsNullOrEmpty(yyswModel.ar_sfzh))
                    {
                        // The partner's birth date and age are derived from ar_sfzh. A malformed
                        // number is swallowed, and then ar_csrq and ar_nl are simply absent.
                        try
                        {

                            DateTime birt = JString.IdCardtoDate(yyswModel.ar_sfzh);
                            objs.Add("ar_csrq", birt.ToString("yyyy-MM-dd"));
                            JString.GetYzNlYl("nl", birt, DateTime.Now, out nl, out yzcalOut, out nlcalOut);
                            objs.Add("ar_nl", nl);
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                    // The expected delivery date is mcyj plus 280 days, which is 40 weeks. For
                    // example, mcyj plus 280 days lands exactly 40 weeks later.
                    DateTime dtChan = yyswModel.mcyj.AddDays(280);
                    objs.Add("ycq", dtChan.ToString("yyyy-MM-dd"));
                    // In "yz" mode the same helper returns, through yzcalBy, the gestational age
                    // between mcyj and today, and it is stored as jdyz.
                    JString.GetYzNlYl("yz", yyswModel.mcyj, DateTime.Now, out yzcalBy, out yzcalOut, out nlcalOut);
                    objs.Add("jdyz", yzcalBy);
                    objs.Add("jdrq", DateTime.Now.ToString("yyyy-MM-dd"));
                    objs.Add("jdysid",Czy.ryid);
                    objs.Add("ycfjbzl_status", "MZJKSC,HIVXJ,CSCZXJ,CJMZJKJY");
                    return objs;
                }
                // Reached only when no appointment matches swid.
                throw new Exception("没有找到预约建档信息");
            }
            catch (Exception ex)
            {
                // Rethrows to jdDefaultValue, whose catch turns the message into strMsg.
                throw ex;
            }

        }

        /// <summary>
        /// 产科门诊孕妇建档诊断信息检索
        /// </summary>
        public string SearchPregnancyRecords()
        {
            try
            {
                // Lists women filed at the operator's unit, with the same browse permission as the
                // workspace search.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_mzgzt_hs", "browse", ref strCode, ref strMsg))
                {
                    string strWhere = string.Empty;
                    string strTable = string.Empty;
                    string order = "desc";
                    string ordercol = "jdrq";
                    if (!string.IsNullOrEmpty(requst["page"]))
                    {
                        // A non-numeric page or pageSize makes Convert.ToInt32 throw, and the
                        // error becomes the message.
                        _pageCurrent = Convert.ToInt32(requst["page"]);
                    }
                    if (!string.IsNullOrEmpty(requst["pageSize"]))
                    {
                        _pageSize = Convert.ToInt32(requst["pageSize"]);
                        // A zero or negative page size falls back to 1500, the same as the field
                        // default.
                        if (_pageSize < 1)
                        {
                            _pageSize = 1500;
                        }
                        // The sort fields are read only when pageSize is also supplied.
                        if (!string.IsNullOrEmpty(requst["sortOrder"]))
                        {
                            order = requst["sortOrder"];
                            ordercol = requst["sortName"];
                        }
                    }

                    if (_pageCurrent > 0)
                    {
                        // For example, page 3 with pageSize 20 gives rows 41 to 60: the first row
                        // is (3-1)*20+1 = 41 and the last is 3*20 = 60.
                        _ym1 = (_pageCurrent - 1) * _pageSize + 1;
                        _ym2 = _pageCurrent * _pageSize;
                    }

                    StringBuilder strSql = new StringBuilder();
                    // Every search is limited to records filed at this unit whose zt and ja are 0
                    // and whose jdzt is 1. Only the request filters after this are optional.
                    strSql.Append(" and jdyyid='"+ Czy.dwid +"' and zt=0 and ja=0 and jdzt=1 ");
                    if (!string.IsNullOrEmpty(requst["sfz_hm"]))
                    {
                        // The ID number, card number and name filters are substring matches, so a
                        // partial value such as the last digits also matches.
                        strSql.Append(" and sfz_hm like '%" + EscapeSql(requst["sfz_hm"]) + "%'");
                    }
                    if (!string.IsNullOrEmpty(requst["jzkh"]))
                    {
                        strSql.Append(" and kh like '%" + EscapeSql(requst["jzkh"]) + "%'");
                    }
                    if (!string.IsNullOrEmpty(requst["xm"]))
                    {
                        strSql.Append(" and xm like '%"+ EscapeSql(requst["xm"]) +"%'");
                    }
                    if (!string.IsNullOrEmpty(requst["scan"]))
                    {
                        string scan = EscapeSql(requst["scan"]);
                        // The scan value must equal ycfid, kh or ycfbh exactly, so a scanned code
                        // matches whichever identifier it is.
                        strSql.Append(" and (ycfid='" + scan + "' or kh='" + scan + "' or ycfbh='" + scan + "')");
                    }
                    if (!string.IsNullOrEmpty(requst["rq"]))
                    {
                        // The filing dates cover the start day inclusive and stop before the day
                        // after the end date, so the whole end date is included.
                        string jdrq1 = requst["rq"].Split(',').Length != 0 ? requst["rq"].Split(',')[0] : "";
                        string jdrq2 = requst["rq"].Split(',').Length > 1 ? requst["rq"].Split(',')[1] : "";
                        if (!string.IsNullOrEmpty(jdrq1))
                        {
                            strSql.Append(" and jdrq>='" + JString.GMTToLocal(jdrq1).ToString("yyyy-MM-dd") + "'");
                        }
                        if (!string.IsNullOrEmpty(jdrq2))
                        {
                            strSql.Append(" and jdrq<'" + JString.GMTToLocal(jdrq2).AddDays(1).ToString("yyyy-MM-dd") + "'");
                        }
                    }
                    // Adds a row number and a key column, plus two correlated subqueries. One
                    // gives the latest jzid recorded for the woman at this unit within the past 24
                    // hours, and the other gives the latest cjid from sj_ycf_cqjc in the same
                    // window. Both are null when nothing recent exists.
                    strWhere = " row_number()over(order by jdrq desc) as xh,ycfid as [key],*,(select top 1 jzid from "+ DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_jzjl where zt=0 and daid=zg.ycfid and dwid='" + Czy.dwid + "' and jzrq>dateadd(day,-1,getdate()) order by jzrq desc) as jzid,(select top 1 sjid from " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_cqjc where zt = 0 and ycfid=zg.ycfid and jcrq>dateadd(day,-1,getdate()) order by jcrq desc) as cjid ";
                    strTable = DbHelper.FreeServiceDatabase+".dbo.vw_ycf_mzgzt_zg zg";
                    // The full filtered set is returned in one query, ordered by filing date with
                    // the newest first.
                    DataTable dt = DbHelper.Query("select " + strWhere + " from " + strTable + " where 1=1 " + strSql + " order by jdrq desc").Tables[0];
                    dt.Dispose();
                    // DataTableToDataGrid converts the rows into the grid format the client
                    // expects.
                    _json.Append(JString.DataTableToDataGrid(dt));
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                }
            }
            catch (Exception e)
            {
                strMsg = e.Message.ToString().ReplaceAll();
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 就诊登记--语音检索
        /// </summary>
        public string ckmzhsSppechSearch()
        {
            try
            {
                // A failed permission check returns at once with the code and message set by
                // AppCheckOperator.
                if (!bLoginCzy.AppCheckOperator(Czy, "sj_ycf_mzgzt_hs", "browse", ref strCode, ref strMsg))
                {
                    return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
                }
                string strWhere = string.Empty;
                string strTable = string.Empty;
                string order = "desc";
                string ordercol = "jdrq";
                if (!string.IsNullOrEmpty(requst["page"]))
                {
                    _pageCurrent = Convert.ToInt32(requst["page"]);
                }
                if (!string.IsNullOrEmpty(requst["pageSize"]))
                {
                    _pageSize = Convert.ToInt32(requst["pageSize"]);
                    if (_pageSize < 1)
                    {
                        _pageSize = 1500;
                    }
                    if (!string.IsNullOrEmpty(requst["sortOrder"]))
                    {
                        order = requst["sortOrder"];
                        ordercol = requst["sortName"];
                    }
                }
                if (_pageCurrent > 0)
                {
                    _ym1 = (_pageCurrent - 1) * _pageSize + 1;
                    _ym2 = _pageCurrent * _pageSize;
                }
                StringBuilder strSql = new StringBuilder();
                string speech = requst["speech"];
                string xmInfo = string.Empty;
                // The keywords are tested in order and the first one found wins. Its spoken prefix
                // is stripped and the rest becomes a substring filter. For example, '查找病人卡号123'
                // yields kh like '%123%'. If the exact prefix is absent, the whole phrase stays in
                // the filter. A null speech throws and becomes the message.
                if (speech.IndexOf("证件号码") > -1)
                {
                    xmInfo = speech.Replace("查找病人证件号码", "");
                    strSql.Append(" and sfz_hm like '%" + EscapeSql(xmInfo) + "%'");
                }
                else if (speech.IndexOf("编号") > -1)
                {
                    xmInfo = speech.Replace("查找病人编号", "");
                    strSql.Append(" and ycfbh like '%" + EscapeSql(xmInfo) + "%'");
                }
                else if (speech.IndexOf("卡号") > -1)
                {
                    xmInfo = speech.Replace("查找病人卡号", "");
                    strSql.Append(" and kh like '%" + EscapeSql(xmInfo) + "%'");
                }
                else if (speech.IndexOf("姓名") > -1)
                {
                    xmInfo = speech.Replace("查找病人姓名", "");
                    strSql.Append(" and xm like '%" + EscapeSql(xmInfo) + "%'");
                }
                else if (speech.IndexOf("联系电话") > -1)
                {
                    xmInfo = speech.Replace("查找病人联系电话", "");
                    strSql.Append(" and lxdh like '%" + EscapeSql(xmInfo) + "%'");
                }
                // The same recent-visit and recent-check subqueries as the filing search, without
                // the row number and key columns.
                strWhere = " *,(select top 1 jzid from " + DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_jzjl where zt=0 and daid=zg.ycfid and dwid='" + Czy.dwid + "' and jzrq>dateadd(day,-1,getdate()) order by jzrq desc) as jzid,(select top 1 sjid from " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_cqjc where zt = 0 and ycfid=zg.ycfid and jcrq>dateadd(day,-1,getdate()) order by jcrq desc) as cjid ";
                strTable = DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_mzgzt_zg zg";
                // Only the clause added by a recognized keyword filters this query; no unit
                // condition is added here.
                DataTable dt = DbHelper.Query("select " + strWhere + " from " + strTable + " where 1=1 " + strSql + " order by jdrq desc").Tables[0];
                dt.Dispose();
                _json.Append(JString.DataTableToDataGrid(dt));
                strCode = StatusCode._200;
                strMsg = "数据获取成功";
            }
            catch (Exception e)
            {
                strMsg = e.Message.ToString().ReplaceAll();
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 产科门诊随访检索
        /// </summary>
        public string ckmzhsSfSearch()
        {
            try
            {
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_mzgzt_hs", "browse", ref strCode, ref strMsg))
                {
                    StringBuilder strSql = new StringBuilder();
                    // Follow-up appointments are restricted to the operator's unit and user.
                    strSql.Append(" and dwid='"+Czy.dwid+"' and yhid='"+Czy.yhid+"' ");
                    if (!string.IsNullOrEmpty(requst["sfz_hm"]))
                    {
                        strSql.Append(" and sfz_hm like '%" + EscapeSql(requst["sfz_hm"]) + "%'");
                    }
                    if (!string.IsNullOrEmpty(requst["jzkh"]))
                    {
                        strSql.Append(" and kh like '%" + EscapeSql(requst["jzkh"]) + "%'");
                    }
                    if (!string.IsNullOrEmpty(requst["xm"]))
                    {
                        strSql.Append(" and xm like '%" + EscapeSql(requst["xm"]) + "%'");
                    }
                    if (!string.IsNullOrEmpty(requst["rq"]))
                    {
                        // Here the date range applies to yyrq, with the same rule as the filing
                        // search: the start day inclusive and the end day fully included.
                        string jdrq1 = requst["rq"].Split(',').Length != 0 ? requst["rq"].Split(',')[0] : "";
                        string jdrq2 = requst["rq"].Split(',').Length > 1 ? requst["rq"].Split(',')[1] : "";
                        if (!string.IsNullOrEmpty(jdrq1))
                        {
                            strSql.Append(" and yyrq>='" + JString.GMTToLocal(jdrq1).ToString("yyyy-MM-dd") + "'");
                        }
                        if (!string.IsNullOrEmpty(jdrq2))
                        {
                            strSql.Append(" and yyrq<'" + JString.GMTToLocal(jdrq2).AddDays(1).ToString("yyyy-MM-dd") + "'");
                        }
                    }
                    JArray jarr = DbHelper.QueryArr("select * from " + DbHelper.FreeServiceDatabase + ".dbo.vw_ckmz_yysf where 1=1 " + strSql + " order by yyrq desc");
                    // Unlike the other searches, the rows are serialized as a plain JSON array,
                    // not in grid format.
                    _json.Append(JsonConvert.SerializeObject(jarr));
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                }
            }
            catch (Exception e)
            {
                strMsg = e.Message.ToString().ReplaceAll();
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }


        /// <summary>
        /// 自动建档数据加载
        /// </summary>
        public string zdjdDataLoad()
        {
            // Loads a filing form for a scanned code by fetching the woman's records from the
            // remote API.
            string ycfjbzlJsonStr = string.Empty;
            try
            {
                string scan = requst["scan"];
                // The scan must have at least three comma-separated parts: a scheme, an ID number
                // and a HIS card number. Fewer parts throw IndexOutOfRangeException, which becomes
                // the message.
                string[] scanArr = scan.Split(',');
                
                string schem = scanArr[0];
                string sfzh = scanArr[1];
                string hisKh = scanArr[2];
                Dictionary<string, string> postData = new Dictionary<string, string>();
                postData.Add("kh", hisKh);
                postData.Add("sfz_hm", sfzh);
                // Only the wx scheme is handled. Any other scheme leaves the status at 400 and
                // returns no data.
                if (schem == "wx")
                {
                    // The card number and ID number are posted as form fields, and the reply must
                    // be a JSON object with statusCode, data and message.
                    string signUp = HttpHelper.HttpPost(DbHelper._WXURL+ "sehr20_wx/api/Fn/GetFilesByIdCardAndCardNo", postData);
                    JObject wxFnInfo = JObject.Parse(signUp);
                    // On a 200 reply, data holds jbzl and jbqk as JSON. The condition fields are
                    // merged over the basic ones.
                    if (wxFnInfo["statusCode"].ToString()== "200")
                    {
                        JObject data = JObject.Parse(wxFnInfo["data"].ToString());
                        JObject jbzlObj = JObject.Parse(data["jbzl"].ToString());
                        JObject jbqkObj = JObject.Parse(data["jbqk"].ToString());
                        jbzlObj.Merge(jbqkObj);
                        // ycfid and yhidid are blanked, so the returned form carries no record
                        // identifiers from the remote side.
                        jbzlObj["ycfid"] = "";
                        jbzlObj["yhidid"] = "";
                        ycfjbzlJsonStr = JsonHelper.SerializeObject(jbzlObj);
                        _json.Append(ycfjbzlJsonStr);
                        strCode = StatusCode._200;
                        strMsg = "数据提取成功";
                    }
                    else
                    {
                        // A non-200 reply passes the remote message through while the status stays
                        // 400.
                        strMsg = wxFnInfo["message"].ToString();
                    }
                }
            }
            catch (Exception e)
            {
                strMsg = e.Message.ToString().ReplaceAll();
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 加载His系统挂号患者信息
        /// </summary>
        public string mzhsPaitenList()
        {
            // Returns three lists for the workspace: jzlist for registered patients, jdlist for
            // filed women and sflist for follow-ups. Each list is empty when its source is
            // skipped.
            try
            {
                string strValue = string.Empty;
                if (!string.IsNullOrEmpty(requst["value"]))
                {
                    strValue = requst["value"];
                }
                // searchType may contain ycf, his or both. The check is a substring test, so any
                // text containing these words enables that source.
                string searchType = "his,ycf";//his,ycf,
                // Any gztType other than "hs" adds the doctor's name as a filter in patiensLoad.
                string gztType = "ys";
                if (!string.IsNullOrEmpty(requst["searchType"]))
                {
                    searchType = requst["searchType"];
                }
                if (!string.IsNullOrEmpty(requst["gztType"]))
                {
                    gztType = requst["gztType"];
                }

                StringBuilder strWhere = new StringBuilder();
                // Each code found in dataState (JD, GS, JT or HK) adds one OR condition. The
                // conditions are filing unit, and region prefix of the GS, home or household
                // address. The region prefix is the operator's region cut to the operator's
                // administrative level.
                if (!string.IsNullOrEmpty(requst["dataState"]))
                {
                    string dqz = JString.GetRegionIdByLevel(Czy.xzjb, Czy.dqid);
                    StringBuilder strWhereSql = new StringBuilder();
                    if (requst["dataState"].IndexOf("JD") > -1)
                    {
                        // Single quotes are doubled because this clause is later placed inside a
                        // quoted argument of the stored procedure call in ycfLoad.
                        strWhereSql.Append(" jdyyid=''" + Czy.dwid + "'' or");
                    }
                    if (requst["dataState"].IndexOf("GS") > -1)
                    {
                        strWhereSql.Append(" gsd_dqid like ''" + JString.ShorDqid(dqz) + "%'' or");
                    }
                    if (requst["dataState"].IndexOf("JT") > -1)
                    {
                        strWhereSql.Append(" jtzz_dqid like ''" + JString.ShorDqid(dqz) + "%'' or");
                    }
                    if (requst["dataState"].IndexOf("HK") > -1)
                    {
                        strWhereSql.Append(" hkdz_dqid like ''" + JString.ShorDqid(dqz) + "%'' or");
                    }
                    // TrimEnd('r') and then TrimEnd('o') strip the final "or". For example, JD
                    // with HK gives " and ( jdyyid=''U'' or hkdz_dqid like ''P%'' )", where U is
                    // the unit id and P is the region prefix.
                    strWhere.Append(" and ("+ strWhereSql.ToString().TrimEnd('r').TrimEnd('o') + ")");
                }
                else {
                    // Without dataState, only women filed at this unit are listed.
                    strWhere.Append(" and jdyyid=''" + Czy.dwid + "''");
                }
                JObject dataObj = new JObject();
                JArray jarr = new JArray();
                JArray jzyycfarr = new JArray();
                JArray jdycfarr = new JArray();
                JArray sfycfarr = new JArray();
                if (searchType.IndexOf("ycf") > -1)
                {
                    // ycfLoad always assigns both out arrays, so an empty result still leaves
                    // empty arrays in place.
                    ycfLoad(out jdycfarr, out sfycfarr, strValue, strWhere.ToString());
                }
                if (searchType.IndexOf("his") > -1)
                {
                    // The HIS source is used only when the operator's setting enables it;
                    // otherwise jzlist stays empty.
                    if (_hisIo)
                    {
                        patiensLoad(jarr, strValue, gztType);
                    }
                }
                dataObj.Add("jzlist",jarr);
                dataObj.Add("jdlist", jdycfarr);
                dataObj.Add("sflist", sfycfarr);

                _json.Append(JsonConvert.SerializeObject(dataObj));
                strCode = StatusCode._200;
                strMsg = "数据加载完成";

            }
            catch (Exception e)
            {
                strMsg = e.Message.ToString().ReplaceAll();
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// Patiens加载
        /// </summary>
        /// <param name="arrPaiten">待返回patiens数组</param>
        void patiensLoad(JArray arrPaiten, string _value,string _gztType)
        {
            // Fills arrPaiten with today's or the requested registrations, each merged with the
            // patient's latest filed record. When _value is set, only rows that match it are kept.
            Department dwbmModel = bDmxtgldwdmbmks.GetModel(Czy.yhid, Czy.ksid, Czy.dwid);
            // Default window: from the start of today up to the start of tomorrow.
            string startDate = DateTime.Now.ToString("yyyy-MM-dd");
            string endDate = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
            // For units whose id contains this code, registrations come from the local
            // sj_his_registerlist table instead of the interface.
            if (Czy.dwid.IndexOf("23070001") > -1)
            {
                StringBuilder strSql = new StringBuilder();
                if (!string.IsNullOrEmpty(requst["rq"]))
                {
                    string jdrq1 = requst["rq"].Split(',').Length != 0 ? requst["rq"].Split(',')[0] : "";
                    string jdrq2 = requst["rq"].Split(',').Length > 1 ? requst["rq"].Split(',')[1] : "";
                    if (!string.IsNullOrEmpty(jdrq1))
                    {
                        // A requested range runs from 00:00:00 on the start day to 23:59:00 on the
                        // end day, and the query uses strict less-than on the end.
                        startDate = JString.GMTToLocal(jdrq1).ToString("yyyy-MM-dd") + " 00:00:00";
                    }
                    if (!string.IsNullOrEmpty(jdrq2))
                    {
                        endDate = JString.GMTToLocal(jdrq2).ToString("yyyy-MM-dd") + " 23:59:00";
                    }
                }
                strSql.Append(" and RegisterTime>='" + startDate + "' and RegisterTime<'" + endDate + "'");

                if (!string.IsNullOrEmpty(requst["jzkh"]))
                {
                    strSql.Append(" and Number like '%" + EscapeSql(requst["jzkh"]) + "%'");
                }
                // The nurse view ("hs") lists all of the department's registrations; other views
                // see only this doctor's.
                if (_gztType != "hs")
                {
                    strSql.Append(" and DoctorName ='" + EscapeSql(Czy.xm) + "'");
                }
                if (dwbmModel != null)
                {
                    strSql.Append(" and DepartmentsName ='" + EscapeSql(dwbmModel.mc) + "'");
                }
                // Rows are newest registration first, and each row becomes a JObject that is
                // changed in place below.
                JArray jarr = DbHelper.QueryArr("select * from " + DbHelper._HIS + ".dbo.sj_his_registerlist where 1=1 " + strSql + " order by RegisterTime desc");
                foreach (JObject jarrobj in jarr)
                {
                    jarrobj.Add("ghid", jarrobj["RegisterId"]);
                    jarrobj.Add("key", jarrobj["PatientID"]);
                    // xm_code comes from the table's own column and is empty when that column is
                    // missing or null. Unlike the interface path, no pinyin is computed here.
                    string xm_code = string.IsNullOrEmpty(JString.ToObjStr(jarrobj["xm_code"])) ? string.Empty : JString.ToObjStr(jarrobj["xm_code"]);
                   
                    jarrobj.Add("xm", jarrobj["Name"]);
                    jarrobj.Add("lxdh", jarrobj["PhoneNumber"]);
                    jarrobj.Add("nl", jarrobj["Age"]);
                    jarrobj.Add("patientid", jarrobj["PatientID"]);
                    jarrobj.Add("jzkh", jarrobj["Number"]);
                    // The filed record is matched by ID number first, then by patient id, then by
                    // card number. patientid and jzkh were copied from PatientID and Number just
                    // above.
                    string chksql = string.Empty;
                    if (!string.IsNullOrEmpty(JString.ToObjStr(jarrobj["ContactID"])))
                    {
                        chksql = "select top 1 * from " + DbHelper.FreeServiceDatabase + ".dbo.vw_ckmz_hs_zg where sfz_hm='" + EscapeSql(JString.ToObjStr(jarrobj["ContactID"])) + "' order by jdrq desc";
                    } else if (!string.IsNullOrEmpty(JString.ToObjStr(jarrobj["patientid"])))
                    {
                        chksql = "select top 1 * from " + DbHelper.FreeServiceDatabase + ".dbo.vw_ckmz_hs_zg where patientid='" + EscapeSql(JString.ToObjStr(jarrobj["patientid"])) + "' order by jdrq desc";
                    }
                    else if (!string.IsNullOrEmpty(JString.ToObjStr(jarrobj["jzkh"])))
                    {
                        chksql = "select top 1 * from " + DbHelper.FreeServiceDatabase + ".dbo.vw_ckmz_hs_zg where jzkh='" + EscapeSql(JString.ToObjStr(jarrobj["jzkh"])) + "' order by jdrq desc";
                    }
                    JArray ckmzJarr = DbHelper.QueryArr(chksql);
                    if (ckmzJarr.Count > 0)
                    {
                        JObject ckmzobj = new JObject();
                        foreach (JObject jobj in ckmzJarr)
                        {
                            ckmzobj = jobj;
                            break;
                        }
                        // The matched record's columns overwrite same-named registration fields.
                        jarrobj.Merge(ckmzobj);
                    }
                    // With search text, a row is kept when the lowercased text occurs in xm_code,
                    // or the text as typed occurs in the name, card number, phone or ID number.
                    // Without search text, every row is kept.
                    if (!string.IsNullOrEmpty(_value))
                    {
                        string uname = string.IsNullOrEmpty(JString.ToObjStr(jarrobj["Name"])) ? "" : JString.ToObjStr(jarrobj["Name"]);
                        string utype = string.IsNullOrEmpty(JString.ToObjStr(jarrobj["Number"])) ? "" : JString.ToObjStr(jarrobj["Number"]);
                        string uphNum = string.IsNullOrEmpty(JString.ToObjStr(jarrobj["PhoneNumber"])) ? "" : JString.ToObjStr(jarrobj["PhoneNumber"]);
                        string usfzh = string.IsNullOrEmpty(JString.ToObjStr(jarrobj["ContactID"])) ? "" : JString.ToObjStr(jarrobj["ContactID"]);
                        if (xm_code.IndexOf(_value.ToLower()) > -1 || uname.IndexOf(_value) > -1 || utype.IndexOf(_value) > -1 || uphNum.IndexOf(_value) > -1 || usfzh.IndexOf(_value) > -1)
                        {
                            arrPaiten.Add(jarrobj);
                        }
                    }
                    else
                    {
                        arrPaiten.Add(jarrobj);
                    }
                }
            }
            else
            {
                // Other units query the patient interface with the same date rules and filters,
                // passed as name/value pairs.
                if (!string.IsNullOrEmpty(requst["rq"]))
                {
                    string jdrq1 = requst["rq"].Split(',').Length != 0 ? requst["rq"].Split(',')[0] : "";
                    string jdrq2 = requst["rq"].Split(',').Length > 1 ? requst["rq"].Split(',')[1] : "";
                    if (!string.IsNullOrEmpty(jdrq1))
                    {
                        startDate = JString.GMTToLocal(jdrq1).ToString("yyyy-MM-dd") + " 00:00:00";
                    }
                    if (!string.IsNullOrEmpty(jdrq2))
                    {
                        endDate = JString.GMTToLocal(jdrq2).ToString("yyyy-MM-dd") + " 23:59:00";
                    }
                }
                JArray paraJarr = new JArray();
                JObject paraJobj = new JObject();
                paraJobj.Add("paramename", "Number");
                paraJobj.Add("paramevalue", requst["jzkh"]);
                paraJarr.Add(paraJobj);
                paraJobj = new JObject();
                paraJobj.Add("paramename", "RegisterTime1");
                paraJobj.Add("paramevalue", startDate);
                paraJarr.Add(paraJobj);
                paraJobj = new JObject();
                paraJobj.Add("paramename", "RegisterTime2");
                paraJobj.Add("paramevalue", endDate);
                paraJarr.Add(paraJobj);
                if (_gztType != "hs")
                {
                    paraJobj = new JObject();
                    paraJobj.Add("paramename", "DoctorName");
                    paraJobj.Add("paramevalue", Czy.xm);
                    paraJarr.Add(paraJobj);
                }
                if (dwbmModel != null)
                {
                    paraJobj = new JObject();
                    paraJobj.Add("paramename", "DepartmentsName");
                    paraJobj.Add("paramevalue", dwbmModel.mc);
                    paraJarr.Add(paraJobj);
                }
                paraJobj = new JObject();
                paraJobj.Add("paramename", "Name");
                // An empty or missing xm request field is sent as an empty string, not null.
                paraJobj.Add("paramevalue", !string.IsNullOrEmpty(requst["xm"])?requst["xm"]:"");
                paraJarr.Add(paraJobj);

                // Each interface result is converted into a JObject and then enriched the same way
                // as the table rows.
                List<I_Patiens> patiensArr = BzInterFace.BZ_IO_PatienList(Czy, paraJarr);
                foreach (I_Patiens patiensModel in patiensArr)
                {
                    JObject patiensObj = JObject.Parse(JsonConvert.SerializeObject(patiensModel));
                    patiensObj.Add("ghid", patiensModel.RegisterId);
                    patiensObj.Add("key", patiensModel.PatientID);
                    patiensObj.Add("xm", patiensModel.Name);
                    // Here xm_code is the computed full pinyin of the name. It is both returned
                    // and used for the search match below.
                    string xm_code = PinYinConverterHelp.GetTotalPingYin(patiensModel.Name);
                    patiensObj.Add("xm_code", xm_code);
                    patiensObj.Add("lxdh", patiensModel.PhoneNumber);
                    patiensObj.Add("nl", patiensModel.Age);
                    patiensObj.Add("patientid", patiensModel.PatientID);
                    patiensObj.Add("jzkh", patiensModel.Number);
                    // Same lookup order as the table path: ID number, then patient id, then card
                    // number.
                    string chksql = string.Empty;
                    if (!string.IsNullOrEmpty(JString.ToObjStr(patiensObj["ContactID"])))
                    {
                        chksql = "select top 1 * from " + DbHelper.FreeServiceDatabase + ".dbo.vw_ckmz_hs_zg where sfz_hm='" + EscapeSql(JString.ToObjStr(patiensObj["ContactID"])) + "' order by jdrq desc";
                    }
                    else if (!string.IsNullOrEmpty(JString.ToObjStr(patiensObj["patientid"])))
                    {
                        chksql = "select top 1 * from " + DbHelper.FreeServiceDatabase + ".dbo.vw_ckmz_hs_zg where patientid='" + EscapeSql(JString.ToObjStr(patiensObj["patientid"])) + "' order by jdrq desc";
                    }
                    else if (!string.IsNullOrEmpty(JString.ToObjStr(patiensObj["jzkh"])))
                    {
                        chksql = "select top 1 * from " + DbHelper.FreeServiceDatabase + ".dbo.vw_ckmz_hs_zg where jzkh='" + EscapeSql(JString.ToObjStr(patiensObj["jzkh"])) + "' order by jdrq desc";
                    }
                    JArray ckmzJarr = DbHelper.QueryArr(chksql);
                    if (ckmzJarr.Count > 0)
                    {
                        JObject ckmzobj = new JObject();
                        foreach (JObject jobj in ckmzJarr)
                        {
                            ckmzobj = jobj;
                            break;
                        }
                        patiensObj.Merge(ckmzobj);
                    }
                    if (!string.IsNullOrEmpty(_value))
                    {
                        // The null-coalescing keeps a missing name, number or phone from throwing
                        // during the match.
                        if (xm_code.IndexOf(_value.ToLower()) > -1 || (patiensModel.Name ?? "").IndexOf(_value) > -1 || (patiensModel.Number ?? "").IndexOf(_value) > -1 || (patiensModel.PhoneNumber ?? "").IndexOf(_value) > -1|| JString.ToObjStr(patiensObj["ContactID"]).IndexOf(_value) > -1)
                        {
                            arrPaiten.Add(patiensObj);
                        }
                    }
                    else
                    {
                        arrPaiten.Add(patiensObj);
                    }
                }
            }
        }

        /// <summary>
        /// 产科门诊患者信息加载
        /// </summary>
        /// <param name="arrJd">返回建档他数据数组</param>
        /// <param name="arrSf">返回随访数据数组</param>
        void ycfLoad(out JArray arrJd, out JArray arrSf,string _value,string strwhere)
        {
            // Both arrays start empty and are replaced only when the matching result table has
            // rows.
            arrJd = new JArray();
            arrSf = new JArray();
            // Without search text the procedure is scoped to the operator's unit. With search text
            // the scope widens to the region prefix at the unit's administrative level, so women
            // filed elsewhere in that region can be found.
            string swdw = Czy.dwid;
            // The unit record must exist when _value is set, because its xzjb selects the region
            // level.
            UnitCode dwdm = OrgUnitLogic.GetModel(Czy.yhid, Czy.dwid);
            if (!string.IsNullOrEmpty(_value))
            {
                swdw = JString.ShorDqid(JString.GetRegionIdByLevel(dwdm.xzjb, Czy.dqid));
            }
            // The procedure takes five quoted arguments: user, scope, department, search text and
            // the extra where clause. The search text is escaped here, and the where clause
            // arrives with its quotes already doubled by mzhsPaitenList.
            DataSet dstext = DbHelper.Query("exec " + DbHelper.FreeServiceDatabase + ".dbo.proc_ckmz_hs '" + Czy.yhid + "','" + swdw + "','" + Czy.ksid + "','" + EscapeSql(_value) + "','" + strwhere.ToString() + "'");
            dstext.Dispose();
            // The procedure must return at least two result sets. The first fills the filed list
            // and the second the follow-up list, and a missing second set throws.
            if (dstext.Tables[0].Rows.Count > 0)
            {
                // Serializing the DataTable gives one JSON object per row, keyed by column name.
                arrJd = JArray.Parse(JsonConvert.SerializeObject(dstext.Tables[0]));
            }
            if (dstext.Tables[1].Rows.Count > 0)
            {
                arrSf = JArray.Parse(JsonConvert.SerializeObject(dstext.Tables[1]));
            }
        }
    }
}
