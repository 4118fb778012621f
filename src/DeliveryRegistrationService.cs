/*
 * Builds, updates and serves delivery registration records for an admission, and returns every
 * result as a JString.CallBackCode envelope of status code, message and JSON data. The constructor
 * captures the HTTP request and an operator, and every method then reads its inputs from requst
 * and scopes each data-access call with Czy.yhid. fmdjSave loads or creates a DeliveryRecord and
 * passes it to fmdjWriteModel, which overlays request fields and fills derived values; the caller
 * does the saving. The four String-returning methods each append one serialized payload to the
 * shared _json buffer and set strCode and strMsg, so a second call on the same instance would
 * append to the first payload.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Collections;
using System.Security.Cryptography;
using System.Text;
using JGeneral;
using Data2;
using DataAccess;
using Newtonsoft.Json.Linq;
using eroStandComm;

//分娩相关数据库
namespace AppYcf
{
    public class DeliveryRegistrationService
    {
        /// <summary>
        /// Set to 400 by the constructor and moved to 200 only on a success path, so a missing
        /// record, a refused permission check or an exception all report as 400.
        /// </summary>
        private String strCode = String.Empty;
        private String strMsg = String.Empty;
        /// <summary>
        /// Its yhid is the first argument to every DataAccess lookup here, and its dwid and dwmc
        /// fill the delivering-unit fields and the edit check.
        /// </summary>
        private Data2.loginCzy Czy;
        private HttpRequest requst;

        /// <summary>
        /// Response buffer shared by all loaders; the returns trim a trailing comma from it before
        /// wrapping it in the envelope.
        /// </summary>
        StringBuilder _json = new StringBuilder();

        /// <summary>
        /// An operator passed in is cast directly; with null, the operator is loaded from the
        /// request's czyid and czy_ksid values.
        /// </summary>
        public DeliveryRegistrationService(HttpRequest res, Object _Czy)
        {
            requst = res;
            // Starting at 400 means every branch that never reaches a success assignment keeps a
            // failure code without setting it itself.
            strCode = StatusCode._400;
            strMsg = String.Empty;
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
        /// Doubles every single quote so a value can sit inside a quoted SQL literal in the
        /// concatenated filters, for example O'Neil becomes O''Neil; null passes through as null.
        /// </summary>
        private static String SqlText(String value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        //分娩登记保存
        public DeliveryRecord fmdjSave(AdmissionRecord rydj, out bool _b)
        {
            // _b tells the caller whether the record was newly built (true) or loaded from storage
            // (false); nothing is written to the database here.
            _b = false;
            
            //分娩登记
            DeliveryRecord fmdjModel = DataAccess.bSjycfckfmdj.GetModel(Czy.yhid, rydj.ckid);
            // A new record takes its identity (ckid, grid) from the admission and its delivering
            // unit from the operator, with zt starting at 0.
            if(fmdjModel == null)
            {
                fmdjModel = new DeliveryRecord();
                _b = true;
                fmdjModel.yhid = Czy.yhid;
                fmdjModel.ckid = rydj.ckid;
                fmdjModel.grid = rydj.grid;
                fmdjModel.dwid = Czy.dwid;
                fmdjModel.jsyy = Czy.dwmc;
                fmdjModel.jsyyid = Czy.dwid;
                fmdjModel.zt = 0;
            }

            // Both new and loaded records go through the same overlay, so request values always
            // win over stored ones.
            fmdjWriteModel(rydj, fmdjModel);      
            return fmdjModel;
        }

        /// <summary>
        /// Overlay rule used throughout: a string field takes the request value whenever the key is
        /// present, even as an empty string, while numeric and date fields change only for a
        /// non-empty value; an absent key keeps the model's current value. Conversion failures
        /// throw out of this method to the caller.
        /// </summary>
        public void fmdjWriteModel(AdmissionRecord rydj, DeliveryRecord model)
        {
            // fmsj is set before the fmyz block because the fallback derivation below reads
            // model.fmsj.
            model.fmsj = !string.IsNullOrEmpty(requst["fmsj"]) ? JString.GMTToLocal(requst["fmsj"]) : model.fmsj;
            model.fmyz = requst["fmyz"] != null ? Convert.ToString(requst["fmyz"]) : model.fmyz;

            // With no fmyz from the request or the model, it is derived from the admission's mcyj
            // and the delivery time through GetYzNlYl in "yz" mode: the string result goes to fmyz
            // and the integer to fmyz2.
            if (String.IsNullOrEmpty(model.fmyz))
            {
                string _year = string.Empty;
                int _nl = 0;
                string _yl = string.Empty;
                JString.GetYzNlYl("yz", rydj.mcyj, model.fmsj, out _year, out _nl, out _yl);
                model.fmyz = _year;
                model.fmyz2 = Convert.ToByte(_nl);
            }
            else
            {
                // Otherwise fmyz2 is the text before the first '+', so "39+2" gives 39; text that
                // is not a number from 0 to 255 makes Convert.ToByte throw.
                model.fmyz2 = Convert.ToByte(model.fmyz.Split('+')[0]);
            }
            model.ts = requst["ts"] != null ? Convert.ToString(requst["ts"]) : model.ts;
            // Each of the four recognised ts labels maps to 1 through 4 in ts2; any other text,
            // including empty, leaves ts2 at its previous value.
            switch (model.ts)
            {
                case "单胎": model.ts2 = 1; break;
                case "双胎": model.ts2 = 2; break;
                case "三胎": model.ts2 = 3; break;
                case "三胎以上": model.ts2 = 4; break;
            }
            model.tfw = requst["tfw"] != null ? Convert.ToString(requst["tfw"]) : model.tfw;
            model.fmfs = requst["fmfs"] != null ? Convert.ToString(requst["fmfs"]) : model.fmfs;
            model.sszz = requst["sszz"] != null ? Convert.ToString(requst["sszz"]) : model.sszz;
            model.ysqk_q = requst["ysqk_q"] != null ? Convert.ToString(requst["ysqk_q"]) : model.ysqk_q;
            model.ysqk_q_liang = !string.IsNullOrEmpty(requst["ysqk_q_liang"]) ? Convert.ToDecimal(requst["ysqk_q_liang"]) : model.ysqk_q_liang;
            model.hyqk = requst["hyqk"] != null ? Convert.ToString(requst["hyqk"]) : model.hyqk;
            model.hylscd = requst["hylscd"] != null ? Convert.ToString(requst["hylscd"]) : model.hylscd;
            model.hyqkfh = requst["hyqkfh"] != null ? Convert.ToString(requst["hyqkfh"]) : model.hyqkfh;
            model.hyxz = requst["hyxz"] != null ? Convert.ToString(requst["hyxz"]) : model.hyxz;
            model.hysz = requst["hysz"] != null ? Convert.ToString(requst["hysz"]) : model.hysz;
            model.gjls = requst["gjls"] != null ? Convert.ToString(requst["gjls"]) : model.gjls;
            model.gjls_bw = !string.IsNullOrEmpty(requst["gjls_bw"]) ? Convert.ToByte(requst["gjls_bw"]) : model.gjls_bw;
            model.gjls_cd = !string.IsNullOrEmpty(requst["gjls_cd"]) ? Convert.ToDecimal(requst["gjls_cd"]) : model.gjls_cd;
            model.fmtsqk = requst["fmtsqk"] != null ? Convert.ToString(requst["fmtsqk"]) : model.fmtsqk;

            // The birthplace region comes from the operator unit's xzdqid, falling back to its
            // dqid when that finds no region; if neither is found, the csd_ fields keep their
            // earlier values.
            var dwdm = DataAccess.OrgUnitLogic.GetModel(Czy.yhid, Czy.dwid);
            var dq = DataAccess.AdminRegionLogic.GetModel(Czy.yhid, dwdm.xzdqid);

            if (dq == null)
            {
                dq = DataAccess.AdminRegionLogic.GetModel(Czy.yhid, dwdm.dqid);
            }

            if (dq != null)
            {
                model.csd_dqid = dq.dqid;
                model.csd_arrdqid = dq.arrdqid;
                model.csd_dqfhmc = dq.dqfhmc;
            }

            // For each staff id the display name is replaced only when StaffCodeLogic finds a row
            // for that id.
            model.jsysid = requst["jsysid"] != null ? Convert.ToString(requst["jsysid"]) : model.jsysid;
            var dmx = DataAccess.StaffCodeLogic.GetModel(Czy.yhid, model.jsysid);
            if (dmx != null)
            {
                model.jsys = dmx.xm;
            }

            model.zdysid = requst["zdysid"] != null ? Convert.ToString(requst["zdysid"]) : model.zdysid;
            dmx = DataAccess.StaffCodeLogic.GetModel(Czy.yhid, model.zdysid);
            if (dmx != null)
            {
                model.zdys = dmx.xm;
            }
            //转归
            model.fhzs_n = !string.IsNullOrEmpty(requst["fhzs_n"]) ? Convert.ToInt32(requst["fhzs_n"]) : model.fhzs_n;
            model.fhzs_w = !string.IsNullOrEmpty(requst["fhzs_w"]) ? Convert.ToInt32(requst["fhzs_w"]) : model.fhzs_w;
            model.fhysid = requst["fhysid"] != null ? Convert.ToString(requst["fhysid"]) : model.fhysid;
            dmx = DataAccess.StaffCodeLogic.GetModel(Czy.yhid, model.fhysid);
            if (dmx != null)
            {
                model.fhys = dmx.xm;
            }
            model.bzsm = requst["bzsm"] != null ? Convert.ToString(requst["bzsm"]) : model.bzsm;

            // Stamped on every overlay, whether or not any request field actually changed.
            model.last_modified = DateTime.Now;

            model.csddfl = requst["csddfl"] != null ? Convert.ToString(requst["csddfl"]) : model.csddfl;
            // When no value is supplied or stored, csddfl is taken from the unit's xzjb: 5 and 4
            // pick the two specific labels, and every other level falls to the third.
            if (String.IsNullOrEmpty(model.csddfl))
            {
                model.csddfl = dwdm.xzjb == 5 ? "街道(乡镇)卫生院" : (dwdm.xzjb == 4 ? "区县级医院" : "省(地、市)级医院");
            }
            model.zg = requst["zg"] != null ? Convert.ToString(requst["zg"]) : model.zg;
            // An empty zg falls back to a fixed default label; wjqkSaveCallBack applies the same
            // default.
            if (String.IsNullOrEmpty(model.zg))
            {
                model.zg = "平安";
            }
            // These wjqk and zz fields are the same set that wjqkSaveCallBack edits on its own.
            model.wjqk = requst["wjqk"] != null ? Convert.ToString(requst["wjqk"]) : model.wjqk;
            model.wjqk_zz = requst["wjqk_zz"] != null ? Convert.ToString(requst["wjqk_zz"]) : model.wjqk_zz;
            model.wjqk_qj = requst["wjqk_qj"] != null ? Convert.ToString(requst["wjqk_qj"]) : model.wjqk_qj;
            model.zz = requst["zz"] != null ? Convert.ToString(requst["zz"]) : model.zz;
            model.zz_yy = requst["zz_yy"] != null ? Convert.ToString(requst["zz_yy"]) : model.zz_yy;
            model.zz_ks = requst["zz_ks"] != null ? Convert.ToString(requst["zz_ks"]) : model.zz_ks;
            model.zz_sm = requst["zz_sm"] != null ? Convert.ToString(requst["zz_sm"]) : model.zz_sm;
            model.ysqk_h = requst["ysqk_h"] != null ? Convert.ToString(requst["ysqk_h"]) : model.ysqk_h;
            model.ysqk_h_liang = !string.IsNullOrEmpty(requst["ysqk_h_liang"]) ? Convert.ToDecimal(requst["ysqk_h_liang"]) : model.ysqk_h_liang;
        }

        /// <summary>
        /// Looks the record up by the request's ckid and returns a "fmdj" summary, the newborn tabs
        /// in "xsedata", the first tab key in "activeKey" and all tab keys comma-joined in
        /// "objEtid".
        /// </summary>
        public String fmdjDataLoad()
        {
            try
            {
                JObject jObject = new JObject();
                DeliveryRecord fmdjModel = DataAccess.bSjycfckfmdj.GetModel(Czy.yhid, requst["ckid"]);

                //查询分娩登记
                if (fmdjModel != null)
                {
                    JObject fmdj = new JObject();
                    fmdj.Add("fmsj", fmdjModel.fmsj);
                    fmdj.Add("fmyz", fmdjModel.fmyz);
                    fmdj.Add("jsys", fmdjModel.jsys);
                    fmdj.Add("ts", fmdjModel.ts);

                    // Admission numbers are added only when the admission exists, and the mother's
                    // name is looked up only through that admission's grid.
                    var ry = DataAccess.AdmissionRecordLogic.GetModel(Czy.yhid, fmdjModel.ckid);
                    if (ry != null)
                    {
                        fmdj.Add("ckid", ry.ckid);
                        fmdj.Add("zyh", ry.ry_zyh);
                        fmdj.Add("bfh", ry.ry_bfh);
                        fmdj.Add("bch", ry.ry_bch);
                    }

                    var jkxx = ry != null ? DataAccess.PersonRecordRepository.GetModel(Czy.yhid, ry.grid) : null;
                    if (jkxx != null)
                    {
                        fmdj.Add("mq_xm", jkxx.xm);
                    }

                    jObject.Add("fmdj", fmdj);

                    //胎次
                    JArray tcArr = new JArray();
                    // Stored newborn rows come back ordered by cssj, so the earliest birth becomes
                    // the first tab and the activeKey.
                    List<NewbornRecord> xseList = DataAccess.bSjycfckxsedj.GetModelFilter(Czy.yhid, " and ckid='" + fmdjModel.ckid + "' order by cssj asc");
                    sj_ycf_ck_xsedj xsedj = new sj_ycf_ck_xsedj(requst, Czy);
                    String activeKey = String.Empty;
                    String objEtid = String.Empty;
                    if (xseList.Count > 0)
                    {
                        // Each stored newborn becomes a tab through XseObj with its own tc, and
                        // its etid becomes that tab's key.
                        foreach (var xse in xseList)
                        {
                            activeKey = String.IsNullOrEmpty(activeKey) ? xse.etid : activeKey;
                            objEtid += xse.etid + ",";
                            JObject xsejson = xsedj.XseObj(xse, xse.tc.ToString(), fmdjModel);
                            tcArr.Add(xsejson);
                        }
                    }
                    else
                    {
                        // With no stored newborns, ts2 placeholder tabs numbered 1 to ts2 are
                        // built from the keys XseObj generates; for example ts2 = 2 gives two tabs
                        // and objEtid "k1,k2" from their keys, while ts2 = 0 gives an empty array
                        // and an empty activeKey.
                        for (int i = 1; i <= fmdjModel.ts2; i++)
                        {
                            JObject xsejson = xsedj.XseObj(null, i.ToString(), fmdjModel);
                            String xse_ = xsejson["key"].ToString();
                            activeKey = String.IsNullOrEmpty(activeKey) ? xse_ : activeKey;
                            objEtid += xse_ + ",";
                            tcArr.Add(xsejson);
                        }
                    }

                    jObject.Add("activeKey", activeKey);
                    jObject.Add("ckid", fmdjModel.ckid);
                    // Both loops append a comma after every key, so the trailing one is trimmed
                    // here.
                    jObject.Add("objEtid", objEtid.TrimEnd(','));

                    jObject.Add("xsedata", tcArr);
                    _json.Append(JsonHelper.SerializeObject(jObject));

                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                }
                else
                {
                    // Status stays 400, so the client gets the failure code together with this
                    // message and an empty data value.
                    strMsg = "没有找到病人的分娩登记信息";
                }
            }
            catch (Exception ex)
            {
                // Any exception message is passed through ReplaceAll before it is returned as
                // strMsg with the current status code.
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }

            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        //客户端危急情况数据初始化
        public String wjqkDataLoad()
        {
            // Returns the first row of vw_ycf_ck_fmdj for the request's ckid as a single JSON
            // object; with no matching row an empty object is returned and the status is still
            // 200.
            try
            {
                JObject _fmdjObj = new JObject();
                JArray _jsonArr = new JArray();
                // The view is read from the FreeServiceDatabase database, with the ckid quoted
                // through SqlText.
                DataTable dt = JDBGeneral.DbHelper.Query("select * from " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_ck_fmdj where ckid='" + SqlText(requst["ckid"]) + "'").Tables[0];
                dt.Dispose();
                if (dt.Rows.Count > 0)
                {
                    // The table serializes to an array of row objects and the loop breaks after
                    // the first one, so only one row ever reaches the response.
                    _jsonArr = JArray.Parse(JsonHelper.SerializeObject(dt));
                    foreach (JObject jsons in _jsonArr)
                    {
                        _fmdjObj = JObject.Parse(JsonHelper.SerializeObject(jsons));
                        break;
                    }
                }
                _json.Append(JsonHelper.SerializeObject(_fmdjObj));
                strCode = StatusCode._200;
                strMsg = "数据初始化成功";
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        //危急情况保存
        public String wjqkSaveCallBack()
        {
            try
            {
                // Requires edit rights on both listed modules; when the check fails,
                // AppCheckOperator itself sets strCode and strMsg through the ref arguments and
                // nothing else runs.
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_fmdj,sj_ycf_wcbj_fmdj", "edit", ref strCode, ref strMsg))
                {
                    ArrayList list = new ArrayList();              
                    // Only an existing record can be edited here; the full registration has to be
                    // saved first.
                    DeliveryRecord md = DataAccess.bSjycfckfmdj.GetModel(Czy.yhid, requst["ckid"]);
                    if (md != null)
                    {
                        var ry = DataAccess.AdmissionRecordLogic.GetModel(Czy.yhid, md.ckid);
                        // The log statement is only queued at this point; when one of the checks
                        // below rejects the edit, the list is never executed, so no log entry is
                        // written.
                        list.Add(DataAccess.bRzsjycfckfmdj.WrieteRzSql(md, Czy, "edit", "危急情况数据提交"));
                        // Only the unit recorded as the delivering hospital (jsyyid) may change
                        // these fields.
                        if (md.jsyyid != Czy.dwid)
                        {
                            strMsg = "非接生机构不能修改";
                        }
                        else if (ry != null && ry.cy && DateTime.Compare(ry.last_modified, DateTime.Now.AddDays(-5)) < 0)
                        {
                            // Rejected when the admission is marked discharged and was last
                            // modified more than five days ago; for example, last modified six
                            // days ago is refused, while three days ago is still allowed.
                            strMsg = "已出院病人不能修改";
                        }
                        else
                        {
                            // Same overlay rule as fmdjWriteModel: a present key replaces the
                            // field, even with an empty string, and an absent key keeps the stored
                            // value.
                            md.zg = requst["zg"] != null ? Convert.ToString(requst["zg"]) : md.zg;
                            if (String.IsNullOrEmpty(md.zg))
                            {
                                md.zg = "平安";
                            }
                            md.wjqk = requst["wjqk"] != null ? Convert.ToString(requst["wjqk"]) : md.wjqk;
                            md.wjqk_zz = requst["wjqk_zz"] != null ? Convert.ToString(requst["wjqk_zz"]) : md.wjqk_zz;
                            md.wjqk_qj = requst["wjqk_qj"] != null ? Convert.ToString(requst["wjqk_qj"]) : md.wjqk_qj;
                            md.zz = requst["zz"] != null ? Convert.ToString(requst["zz"]) : md.zz;
                            md.zz_yy = requst["zz_yy"] != null ? Convert.ToString(requst["zz_yy"]) : md.zz_yy;
                            md.zz_ks = requst["zz_ks"] != null ? Convert.ToString(requst["zz_ks"]) : md.zz_ks;
                            md.zz_sm = requst["zz_sm"] != null ? Convert.ToString(requst["zz_sm"]) : md.zz_sm;
                            md.last_modified = DateTime.Now;
                            list.Add(DataAccess.bSjycfckfmdj.UpdateSql(md));
                            // The log insert and the record update run together in one
                            // ExecuteSqlTran call, so both are applied or neither is.
                            JDBGeneral.DbHelper.ExecuteSqlTran(list);
                            strCode = StatusCode._200;
                            strMsg = "数据提交成功";
                        }
                    }
                    else
                    {
                        strMsg = "请先提交分娩登记信息";
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.CallBackCode(strCode, strMsg, "data", _json.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        //分娩登记通知单查询
        public String fmdjSearch()
        {
            try
            {
                // Needs browse rights on the same two modules; every filter below is optional, is
                // added only when its request value is non-empty, and is ANDed after the "where
                // 1=1" base.
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_fmdj,sj_ycf_wcbj_fmdj", "browse", ref strCode, ref strMsg))
                {
                    StringBuilder sbWhere = new StringBuilder();
                    
                    // Card number, name and ID number are substring matches using like '%value%'.
                    if (!String.IsNullOrEmpty(requst["jzkh"]))
                    {
                        sbWhere.Append(" and kh like '%" + SqlText(requst["jzkh"]) + "%'");
                    }
                    if (!String.IsNullOrEmpty(requst["xm"]))
                    {
                        sbWhere.Append(" and xm like '%" + SqlText(requst["xm"]) + "%'");
                    }
                    if (!String.IsNullOrEmpty(requst["sfz_hm"]))
                    {
                        sbWhere.Append(" and sfz_hm like '%" + SqlText(requst["sfz_hm"]) + "%'");
                    }
                    if (!String.IsNullOrEmpty(requst["fmdjStatus"]))
                    {
                        // fmdjStatus is scanned for token substrings, so one value can carry
                        // several flags and each one found adds its own condition, for example
                        // "GWYCF,CY" adds both gwycf and cy.
                        if (requst["fmdjStatus"].IndexOf("GWYCF") > -1)
                        {
                            sbWhere.Append(" and gwycf='1'");
                        }
                        if (requst["fmdjStatus"].IndexOf("CY") > -1)
                        {
                            sbWhere.Append(" and cy='1'");
                        }
                        if (requst["fmdjStatus"].IndexOf("SBSC") > -1)
                        {
                            sbWhere.Append(" and sbsc='1'");
                        }
                        if (requst["fmdjStatus"].IndexOf("YCFSW") > -1)
                        {
                            sbWhere.Append(" and ycfsw='1'");
                        }
                        if (requst["fmdjStatus"].IndexOf("WDJ") > -1)
                        {
                            sbWhere.Append(" and jd='0'");
                        }
                    }
                    if (!String.IsNullOrEmpty(requst["dqfl"]))
                    {
                        // Codes 2 to 5 combine dqfl with a comparison of jdyyid and jsyyid; any
                        // code outside 0 to 5 adds no condition.
                        switch (requst["dqfl"])
                        {
                            case "0": //所有转出
                                sbWhere.Append(" and dqfl='是'");
                                break;
                            case "1": //所有不转出
                                sbWhere.Append(" and dqfl='否'");
                                break;
                            case "2": //市内转出
                                sbWhere.Append(" and jdyyid=jsyyid and dqfl='是'");
                                break;
                            case "3": //市外转出
                                sbWhere.Append(" and jdyyid<>jsyyid and dqfl='是'");
                                break;
                            case "4": //市内不转出
                                sbWhere.Append(" and jdyyid=jsyyid and dqfl='否'");
                                break;
                            case "5": //市外不转出
                                sbWhere.Append(" and jdyyid<>jsyyid and dqfl='否'");
                                break;
                        }
                    }
                    if (!String.IsNullOrEmpty(requst["fmfs"]))
                    {
                        sbWhere.Append(" and fmfs ='" + SqlText(requst["fmfs"]) + "'");
                    }
                    if (!String.IsNullOrEmpty(requst["ts"]))
                    {
                        sbWhere.Append(" and ts ='" + SqlText(requst["ts"]) + "'");
                    }

                    //地区
                    String dqid = SqlText(JString.ShorDqid(requst["dqid"]));
                    // The region id is shortened by ShorDqid and used as a prefix match (like
                    // 'id%'); dqlx chooses the column, with "or" and "and" applying the prefix to
                    // all four address columns, and a missing or unknown dqlx adds no region
                    // filter at all.
                    String dqlx = requst["dqlx"];
                    switch (dqlx)
                    {
                        case "hkdz"://户口地址
                            sbWhere.Append(" and hkdz_dqid like '" + dqid + "%'");
                            break;
                        case "jtzz"://居住地址
                            sbWhere.Append(" and jtzz_dqid like '" + dqid + "%'");
                            break;
                        case "xydz"://协议地址
                            sbWhere.Append(" and chxydz_dqid like '" + dqid + "%'");
                            break;
                        case "csdz"://档案地址
                            sbWhere.Append(" and dqid like '" + dqid + "%'");
                            break;
                        case "or"://或者

                            sbWhere.Append(" and (dqid like '" + dqid + "%' or jtzz_dqid like '" + dqid + "%' or hkdz_dqid like '" + dqid + "%' or chxydz_dqid like '" + dqid + "%')");
                            break;
                        case "and": //而且
                            sbWhere.Append(" and (dqid like '" + dqid + "%' and jtzz_dqid like '" + dqid + "%' and hkdz_dqid like '" + dqid + "%' and chxydz_dqid like '" + dqid + "%')");
                            break;
                    }

                    if (!String.IsNullOrEmpty(requst["fmrq"]))
                    {
                        // fmrq is "start,end" and either part may be empty; the start is inclusive
                        // from midnight, and the end becomes fmsj < end + 1 day so the whole end
                        // day is included, for example ",D" filters only up to the end of day D.
                        String ksrq = requst["fmrq"].Split(',').Length > 0 ? requst["fmrq"].Split(',')[0] : "";
                        String zzrq = requst["fmrq"].Split(',').Length > 1 ? requst["fmrq"].Split(',')[1] : "";
                        if (!String.IsNullOrEmpty(ksrq))
                        {
                            sbWhere.Append(" and fmsj>='" + JString.GMTToLocal(ksrq).ToString("yyyy-MM-dd") + "'");
                        }
                        if (!String.IsNullOrEmpty(zzrq))
                        {
                            sbWhere.Append(" and fmsj<'" + JString.GMTToLocal(zzrq).AddDays(1).ToString("yyyy-MM-dd") + "'");
                        }
                    }
                    // fmyz2 bounds are inclusive and are compared against quoted values taken
                    // straight from fmyz1 and fmyz2.
                    if (!String.IsNullOrEmpty(requst["fmyz1"]))
                    {
                        sbWhere.Append(" and fmyz2>='" + SqlText(requst["fmyz1"]) + "'");
                    }
                    if (!String.IsNullOrEmpty(requst["fmyz2"]))
                    {
                        sbWhere.Append(" and fmyz2<='" + SqlText(requst["fmyz2"]) + "'");
                    }

                    //本次产程查询
                    if (!String.IsNullOrEmpty(requst["yc1"]))
                    {
                        // The yc and cc bounds work the same way: inclusive, each side optional.
                        sbWhere.Append(" and yc>='" + SqlText(requst["yc1"]) + "'");
                    }
                    if (!String.IsNullOrEmpty(requst["yc2"]))
                    {
                        sbWhere.Append(" and yc<='" + SqlText(requst["yc2"]) + "'");
                    }

                    if (!String.IsNullOrEmpty(requst["cc1"]))
                    {
                        sbWhere.Append(" and cc>='" + SqlText(requst["cc1"]) + "'");
                    }
                    if (!String.IsNullOrEmpty(requst["cc2"]))
                    {
                        sbWhere.Append(" and cc<='" + SqlText(requst["cc2"]) + "'");
                    }

                    if (!String.IsNullOrEmpty(requst["sbsc_hiv"]))
                    {
                        // One fixed label switches the filter to the sbsc_hiv_yxqz flag column;
                        // any other value must equal sbsc_hiv_jg exactly.
                        if (requst["sbsc_hiv"].ToString() == "阳性确诊")
                        {
                            sbWhere.Append(" and sbsc_hiv_yxqz ='1'");
                        }
                        else
                        {
                            sbWhere.Append(" and sbsc_hiv_jg ='" + SqlText(requst["sbsc_hiv"]) + "'");
                        }                          
                    }
                    if (!String.IsNullOrEmpty(requst["sbsc_tp"]))
                    {
                        if (requst["sbsc_tp"].ToString() == "阳性确诊")
                        {
                            sbWhere.Append(" and sbsc_tp_yxqz ='1'");
                        }
                        else
                        {
                            // The tp filter follows the same pattern: the fixed label uses
                            // sbsc_tp_yxqz, and any other value is an exact match on sbsc_tp_jg.
                            sbWhere.Append(" and sbsc_tp_jg ='" + SqlText(requst["sbsc_tp"]) + "'");
                        }  
                    }
                    if (!String.IsNullOrEmpty(requst["sbsc_yg"]))
                    {
                        if (requst["sbsc_yg"].ToString() == "阳性确诊")
                        {
                            // For yg the fixed label uses sbsc_yg_yxqz, while any other value is
                            // matched against the sbsc_hbsag column.
                            sbWhere.Append(" and sbsc_yg_yxqz ='1'");
                        }
                        else
                        {
                            sbWhere.Append(" and sbsc_hbsag ='" + SqlText(requst["sbsc_yg"]) + "'");
                        }
                    }
                    if (!String.IsNullOrEmpty(requst["sbsc"]))
                    {
                        // Any non-empty sbsc value, whatever its content, adds the same sbsc=1
                        // condition.
                        sbWhere.Append(" and sbsc=1");
                    }
                    if (!String.IsNullOrEmpty(requst["dwid"]))
                    {
                        sbWhere.Append(" and jsyyid ='" + SqlText(requst["dwid"]) + "'");
                    }

                    // Rows come newest first by jdrq, and the whole result set is returned in one
                    // piece with no paging.
                    String fmdjSql = "select * from " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_fmdjtz where 1=1 " + sbWhere.ToString() + " order by jdrq desc";
                    DataTable dt = JDBGeneral.DbHelper.Query(fmdjSql).Tables[0];
                    dt.Dispose();
                    JArray jsonArr = JArray.Parse(JsonHelper.SerializeObject(dt));
                    // Each result row is enriched in place with labor durations and newborn
                    // summaries, which costs six further queries per row.
                    foreach (JObject obj in jsonArr)
                    {
                        String ckid = obj["ckid"].ToString();
                        // Each stage list is ordered by kssj ascending, so its first entry is that
                        // stage's earliest start time.
                        List<LaborProgressEntity> ccjlListFirst = DataAccess.bSjycfckccjl.GetModelFilter(Czy.yhid, " and ckid='" + ckid + "' and ccmc='第一产程' order by kssj asc");
                        List<LaborProgressEntity> ccjlListSecond = DataAccess.bSjycfckccjl.GetModelFilter(Czy.yhid, " and ckid='" + ckid + "' and ccmc='第二产程' order by kssj asc");
                        List<LaborProgressEntity> ccjlListThree = DataAccess.bSjycfckccjl.GetModelFilter(Czy.yhid, " and ckid='" + ckid + "' and ccmc='第三产程' order by kssj asc");
                        List<LaborProgressEntity> ccjlListFour = DataAccess.bSjycfckccjl.GetModelFilter(Czy.yhid, " and ckid='" + ckid + "' and ccmc='第四产程' order by kssj asc");
                        // The same fourth-stage query ordered descending, so its first entry is
                        // the latest fourth-stage start.
                        List<LaborProgressEntity> ccjlListFourskjsj = DataAccess.bSjycfckccjl.GetModelFilter(Czy.yhid, " and ckid='" + ckid + "' and ccmc='第四产程' order by kssj desc");
                        // DefaultValueForNullDate marks a stage with no records, and any duration
                        // that touches such a stage stays 0.
                        DateTime _ccjlFirst = DefaultValue.DefaultValueForNullDate;
                        DateTime _ccjlSecond = DefaultValue.DefaultValueForNullDate;
                        DateTime _ccjlThree = DefaultValue.DefaultValueForNullDate;
                        DateTime _ccjlFour = DefaultValue.DefaultValueForNullDate;
                        DateTime _ccjlFourskjsj = DefaultValue.DefaultValueForNullDate;
                        if (ccjlListFirst.Count > 0)
                        {
                            _ccjlFirst = ccjlListFirst[0].kssj;
                        }
                        if (ccjlListSecond.Count > 0)
                        {
                            _ccjlSecond = ccjlListSecond[0].kssj;
                        }
                        if (ccjlListThree.Count > 0)
                        {
                            _ccjlThree = ccjlListThree[0].kssj;
                        }
                        if (ccjlListFour.Count > 0)
                        {
                            _ccjlFour = ccjlListFour[0].kssj;
                        }
                        if (ccjlListFourskjsj.Count > 0)
                        {
                            _ccjlFourskjsj = ccjlListFourskjsj[0].kssj;
                        }
                        int cc1 = 0;
                        int cc2 = 0;
                        int cc3 = 0;
                        int cc4 = 0;
                        int zcc = 0;

                        // Each duration is the whole number of minutes from one stage's start to
                        // the next stage's start; for example, a first stage at 08:00 and a second
                        // stage at 14:30 give cc1 = 390.
                        if (_ccjlFirst != DefaultValue.DefaultValueForNullDate && _ccjlSecond != DefaultValue.DefaultValueForNullDate)
                        {
                            cc1 = (int)(_ccjlSecond - _ccjlFirst).TotalMinutes;//第一产程
                        }
                        if (_ccjlSecond != DefaultValue.DefaultValueForNullDate && _ccjlThree != DefaultValue.DefaultValueForNullDate)
                        {
                            cc2 = (int)(_ccjlThree - _ccjlSecond).TotalMinutes;//第二产程
                        }
                        if (_ccjlThree != DefaultValue.DefaultValueForNullDate && _ccjlFour != DefaultValue.DefaultValueForNullDate)
                        {
                            cc3 = (int)(_ccjlFour - _ccjlThree).TotalMinutes;//第三产程
                        }
                        if (_ccjlFour != DefaultValue.DefaultValueForNullDate && _ccjlFourskjsj != DefaultValue.DefaultValueForNullDate)
                        {
                            // The fourth-stage duration spans its own earliest to latest start, so
                            // a single fourth-stage record gives 0.
                            cc4 = (int)(_ccjlFourskjsj - _ccjlFour).TotalMinutes;//第四产程
                        }
                        // The total is the plain sum of the four durations, so any stage left at 0
                        // adds nothing to it.
                        zcc = cc1 + cc2 + cc3 + cc4;//总产程
                        obj.Add("cc1", cc1);
                        obj.Add("cc2", cc2);
                        obj.Add("cc3", cc3);
                        obj.Add("cc4", cc4);
                        obj.Add("zcc", zcc);
                        // Newborn rows are fetched with no ordering, and every field below is
                        // joined in the same loop order, so the segment at position i refers to
                        // the same newborn in every field.
                        List<NewbornRecord> xseSkjsj = DataAccess.bSjycfckxsedj.GetModelFilter(Czy.yhid, " and ckid='" + ckid + "'");
                        String _cssj = String.Empty;
                        String _xb = String.Empty;
                        String _sc = String.Empty;
                        String _tz = String.Empty;
                        String _aspf1 = String.Empty;
                        String _aspf5 = String.Empty;
                        String _aspf10 = String.Empty;
                        String _aspfzf = String.Empty;
                        String _xsexz = String.Empty;
                        String _kjmjz = String.Empty;
                        String _ygjz = String.Empty;
                        String _qxys = String.Empty;
                        String _csjj = String.Empty;
                        String _zz = string.Empty;
                        foreach (NewbornRecord model in xseSkjsj)
                        {
                            // Each value gets a '/' appended; null nullable values leave empty
                            // segments, so two newborns with the second sc missing give "8/" and
                            // not "8/9".
                            _cssj = _cssj + model.cssj.ToString("yyyy年MM月dd日 HH时mm分") + "/";
                            _xb = _xb + model.xb + "/";
                            _sc = _sc + model.sc?.ToString() + "/";
                            _tz = _tz + model.tz.ToString() + "/";
                            _aspf1 = _aspf1 + model.aspf_1?.ToString() + "/";
                            _aspf5 = _aspf5 + model.aspf_5?.ToString() + "/";
                            _aspf10 = _aspf10 + model.aspf_10?.ToString() + "/";
                            _aspfzf = _aspfzf + model.aspf_zf.ToString() + "/";
                            // xsezx is a boolean, so every newborn contributes exactly one of the
                            // two fixed labels here.
                            _xsexz += (model.xsezx ? "有" : "无") + "/";
                            _kjmjz = _kjmjz + model.kjm?.ToString() + "/";
                            _ygjz = _ygjz + model.ygmyqdb?.ToString() + "/";
                            _qxys = _qxys + model.qxys?.ToString() + "/";
                            _csjj = _csjj + model.csjj?.ToString() + "/";
                            _zz = _zz + model.zz?.ToString() + "/";
                        }
                        // The trailing '/' left by the loop is trimmed; with no newborns, every
                        // field becomes an empty string.
                        obj.Add("cssj", _cssj.TrimEnd('/'));
                        obj.Add("xb", _xb.TrimEnd('/'));
                        obj.Add("sc", _sc.TrimEnd('/'));
                        obj.Add("tz", _tz.TrimEnd('/'));
                        obj.Add("aspf1", _aspf1.TrimEnd('/'));
                        obj.Add("aspf5", _aspf5.TrimEnd('/'));
                        obj.Add("aspf10", _aspf10.TrimEnd('/'));
                        obj.Add("aspfzf", _aspfzf.TrimEnd('/'));
                        obj.Add("xsezx", _xsexz.TrimEnd('/'));
                        obj.Add("kjmjz", _kjmjz.TrimEnd('/'));
                        obj.Add("ygjz", _ygjz.TrimEnd('/'));
                        obj.Add("qxys", _qxys.TrimEnd('/'));
                        obj.Add("csjj", _csjj.TrimEnd('/'));
                    }
                    JObject jsonObj = new JObject();
                    // total equals the number of rows actually returned.
                    jsonObj.Add("total", jsonArr.Count);
                    jsonObj.Add("rows", jsonArr);
                    _json.Append(JsonHelper.SerializeObject(jsonObj));
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                }
            }
            catch (Exception ex)
            {
                // Exceptions keep whatever status was already set, which is 400 unless the
                // permission check changed it.
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            // The envelope is built even when the permission check failed; in that case _json is
            // empty and only the code and message set by AppCheckOperator are returned.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
    }
}
