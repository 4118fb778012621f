/*
 * Runs the server side of handover records tied to an admission. It fills a record from request
 * fields, builds a print view, searches a view, soft-deletes records and confirms them. The
 * constructor stores the HTTP request and the operator (Czy), whose yhid, dwid, ksid and ryid
 * scope every lookup and query. Each public method writes into the shared strCode, strMsg and
 * _json fields and returns them through CallBackCode. The state lives on the instance, so a second
 * call on the same object starts with the first call's status and buffer.
 */
using Data2;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace AppYcf
{
    /// <summary>
    /// Create one instance per request: the constructor reads the request and operator, then a
    /// single public method produces the callback string.
    /// </summary>
    public class LaborHandoverHandler
    {
        /// <summary>
        /// Operator whose yhid scopes every data access call and whose ksid, dwid and ryid drive
        /// the filters and permission rules below.
        /// </summary>
        private loginCzy Czy;  //登陆操作员对象
        private System.Web.HttpRequest requst;  //参数获取类对象
        /// <summary>
        /// Starts as 400 in the constructor, and only the success branches raise it to 200.
        /// </summary>
        private string strCode = string.Empty; //返回的状态码
        private string strMsg = string.Empty;   //返回的消息
        /// <summary>
        /// Holds the data payload. It is appended, never cleared, so it grows if several methods
        /// run on one instance.
        /// </summary>
        StringBuilder _json = new StringBuilder();//要返回的json

        ///<summary> 
        /// 初始化构造函数
        ///</summary> 
        public LaborHandoverHandler(System.Web.HttpRequest res, object _Czy)
        {
            this.requst = res;
            // Any path that leaves a method without reaching a success branch therefore returns
            // 400, with whatever message strMsg holds.
            strCode = JGeneral.StatusCode._400;
            strMsg = string.Empty;
            if (_Czy != null)
            {
                this.Czy = (loginCzy)_Czy;
            }
            else
            {//如果传的空的操作员则获取一下操作员
                // With no operator passed in, it is loaded from the request's czyid and czy_ksid
                // parameters.
                this.Czy = DataAccess.bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }
        }

        /// <summary>
        /// Doubles single quotes so the value can be placed inside a quoted SQL literal, for
        /// example O'Neil becomes O''Neil. Null becomes an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns a record to be saved but does not write it. It looks up jjid for the operator's
        /// yhid. If none exists, it builds a new one from the admission's ids with a new jjid, zt 0
        /// and jsqz false, and sets _b true so the caller can tell a new record from an existing
        /// one.
        /// </summary>
        public Data2.HandoverRecord ccjlSave(Data2.AdmissionRecord rydj, string jjid,out bool _b)
        {
            _b = false;
            Data2.HandoverRecord _jjjl = DataAccess.bSjycfckccjljjjl.GetModel(this.Czy.yhid, jjid);
            if (_jjjl == null)
            {
                _b = true;
                _jjjl = new Data2.HandoverRecord();
                _jjjl.yhid = rydj.yhid;
                _jjjl.jjid = JDBGeneral.JImportData.GetTableid(this.Czy.yhid);
                _jjjl.ckid = rydj.ckid;
                _jjjl.grid = rydj.grid;
                _jjjl.dwid = rydj.dwid;
                _jjjl.zt = ((byte)0);
                _jjjl.jsqz = false;
            }
            // tbsj changes only when the parameter is non-empty; the value passes through
            // GMTToLocal. Otherwise the stored value is kept.
            _jjjl.tbsj = (this.requst["tbsj"] != null && !string.IsNullOrEmpty(this.requst["tbsj"])) ? JGeneral.JString.GMTToLocal(this.requst["tbsj"]) : _jjjl.tbsj;
            // Only a missing parameter keeps the old value. An empty string sent by the client
            // overwrites tbhsid with an empty string.
            _jjjl.tbhsid = (this.requst["tbhsid"]) == null ? _jjjl.tbhsid : Convert.ToString(this.requst["tbhsid"]);
            // Normalises xdbl to 是 or 否. Empty gives 否, 是 and 否 pass through, and anything else
            // goes to Convert.ToBoolean. So "true" gives 是, while text such as "1" throws a
            // FormatException out of this method.
            _jjjl.xdbl = string.IsNullOrEmpty(this.requst["xdbl"]) ? "否" : this.requst["xdbl"] == "是" ? "是" : this.requst["xdbl"] == "否" ? "否" : Convert.ToBoolean(this.requst["xdbl"]) ? "是" : "否";

            // When tbhsid matches a staff entry, tbhs takes that person's name. tbksid is set from
            // the operator's ksid, not the staff entry's, and the department name is resolved
            // under the operator's dwid.
            Data2.StaffCode _ry = DataAccess.StaffCodeLogic.GetModel(this.Czy.yhid, _jjjl.tbhsid);
            if (_ry != null)
            {
                _jjjl.tbhs = _ry.xm; _jjjl.tbksid = this.Czy.ksid;
                Data2.Department _tbyskss = DataAccess.bDmxtgldwdmbmks.GetModel(this.Czy.yhid, _jjjl.tbksid, this.Czy.dwid);
                if (_tbyskss != null)
                {
                    _jjjl.tbksmc = _tbyskss.mc;
                }
            }
            // Same null-only rule as tbhsid. The department lookup runs every time, so jsksmc is
            // refreshed, and it is left unchanged when no department matches.
            _jjjl.jsksid = (this.requst["jsksid"]) == null ? _jjjl.jsksid : Convert.ToString(this.requst["jsksid"]);
            Data2.Department _jsyskss = DataAccess.bDmxtgldwdmbmks.GetModel(this.Czy.yhid, _jjjl.jsksid, this.Czy.dwid);
            if(_jsyskss!= null)
            {
                _jjjl.jsksmc = _jsyskss.mc;
            }
            _jjjl.xdyp = (this.requst["xdyp"]) == null ? _jjjl.xdyp : Convert.ToString(this.requst["xdyp"]);
            // Stamped on every call, for both new and existing records.
            _jjjl.last_modified = DateTime.Now;
            return _jjjl;
        }

        /// <summary>
        /// Builds one JSON object for printing a handover. Common fields come from the record, its
        /// unit, the admission and the patient. Extra fields depend on dybsm: a ward-to-labour-room
        /// handover adds first-stage labour data, and any other value adds delivery and newborn
        /// data.
        /// </summary>
        public string jjjlPrintView()
        {
            try
            {
                Newtonsoft.Json.Linq.JObject datatalbe = new Newtonsoft.Json.Linq.JObject();
                string jjid = this.requst["jjid"];
                Data2.HandoverRecord model_tb = DataAccess.bSjycfckccjljjjl.GetModel(this.Czy.yhid, jjid);
                if (model_tb != null)
                {
                    Data2.UnitCode model_dw = DataAccess.OrgUnitLogic.GetModel(Czy.yhid, model_tb.dwid);
                    // The admission is looked up by the record's ckid, and its grid then locates
                    // the patient details.
                    Data2.AdmissionRecord init = DataAccess.AdmissionRecordLogic.GetModel(Czy.yhid, model_tb.ckid);
                    Data2.PatientInfo _grxx = DataAccess.PersonRecordRepository.GetModel(Czy.yhid, init.grid);
                    datatalbe.Add("jzkh", init.jzkh);
                    datatalbe.Add("xm", _grxx.xm);
                    datatalbe.Add("jjid", model_tb.jjid);
                    datatalbe.Add("ckid", model_tb.ckid);
                    datatalbe.Add("dwmc", model_dw.mc);
                    datatalbe.Add("dybsm", model_tb.dybsm);
                    datatalbe.Add("ry_zyh", init.ry_zyh);
                    datatalbe.Add("ry_bfh", init.ry_bfh);
                    datatalbe.Add("ry_bch", init.ry_bch);
                    datatalbe.Add("xdyp", model_tb.xdyp);
                    datatalbe.Add("tbsj",model_tb.tbsj);
                    datatalbe.Add("tbhs",model_tb.tbhs);
                    datatalbe.Add("jsjs",model_tb.jsjs);
                    datatalbe.Add("jsr",model_tb.jsr);
                    datatalbe.Add("tbksmc",model_tb.tbksmc);
                    datatalbe.Add("jsksmc",model_tb.jsksmc);
                    //待产室交班
                    if (model_tb.dybsm == "病房转待产室")
                    {
                        // Takes only the newest 第一产程 entry for this admission, ordered by jlsj
                        // descending.
                        List<Data2.LaborProgressEntity> columndata = DataAccess.bSjycfckccjl.GetModelFilter(this.Czy.yhid, " and ckid='" + init.ckid + "' and ccmc='第一产程' order by jlsj desc");
                        if (columndata.Count > 0)
                        {
                            Data2.LaborProgressEntity model = columndata[0];
                            // An empty gsjxsj is printed as 规律, and any value as 不规律.
                            datatalbe.Add("gsjxsj", string.IsNullOrEmpty(model.gsjxsj)?"规律" : "不规律");
                            datatalbe.Add("hypfzb", model.hypfzb=="有"?"已准备":"未准备");
                            datatalbe.Add("gk_dx",model.gk_dx);
                            // Child items are matched by the table name and the entry's ccid.
                            // Their tx values are joined with "/": A and B become "A/B/", trimmed
                            // to "A/B", and no items gives 未查.
                            List<Data2.ExamSpecialItem> lis_teqk = DataAccess.FetusConditionRepository.GetModelFilter(Czy.yhid, " and dyb='sj_ycf_ck_ccjl' and dybid='" + model.ccid + "'");
                            string tmp_lx = "";
                            if (lis_teqk.Count > 0)
                            {
                                foreach (var tmp in lis_teqk)
                                {
                                    tmp_lx += tmp.tx + "/";
                                }
                            }
                            tmp_lx = tmp_lx.TrimEnd('/');
                            if(string.IsNullOrEmpty(tmp_lx))
                            {
                                tmp_lx = "未查";
                            }
                            datatalbe.Add("tx", tmp_lx);
                            datatalbe.Add("bl",model_tb.xdbl);
                            datatalbe.Add("tm", model.tm);
                            datatalbe.Add("hbz", model.hbz);
                        }
                        // Added outside the entry check, so xdbl is present even when no
                        // first-stage entry exists. When one does exist, the same value also
                        // appears as bl.
                        datatalbe.Add("xdbl", model_tb.xdbl);
                    }
                    else
                    {
                        // Every other dybsm value reads the delivery record for the admission.
                        // Without one, only the common fields are printed.
                        Data2.DeliveryRecord fmdj = DataAccess.bSjycfckfmdj.GetModel(Czy.yhid, model_tb.ckid);
                        if (fmdj != null)
                        {
                            datatalbe.Add("fmfs", fmdj.fmfs);
                            datatalbe.Add("fmsj", fmdj.fmsj);
                            datatalbe.Add("ts", fmdj.ts);
                            // A hylscd containing 侧切 is moved to hyqks and hylscd is printed
                            // empty. Otherwise hylscd is kept and hyqks is empty.
                            if (fmdj.hylscd.IndexOf("侧切") > -1)
                            {
                                datatalbe.Add("hylscd", "");
                                datatalbe.Add("hyqks", fmdj.hylscd);
                            }
                            else
                            {
                                datatalbe.Add("hylscd", fmdj.hylscd);
                                datatalbe.Add("hyqks", "");
                            }
                            
                            datatalbe.Add("hyqkfh", fmdj.hyqkfh);
                            datatalbe.Add("hysz", fmdj.hysz);
                            datatalbe.Add("hyxz", fmdj.hyxz);
                            // Fourth-stage entries for the admission, newest last_modified first.
                            // Their amounts feed the bleeding total, and the first entry feeds the
                            // status below.
                            List<Data2.LaborProgressEntity> ccjls = DataAccess.bSjycfckccjl.GetModelFilter(Czy.yhid, " and ccmc='第四产程' and ckid='" + model_tb.ckid + "' order by last_modified desc");
                            string zgss_bq = "良好";decimal chanxue = 0;
                            if(ccjls.Count >0)
                            {
                                foreach (var item in ccjls)
                                {
                                    // Entries holding the decimal default sentinel count as zero:
                                    // 100, sentinel and 50 sum to 150.
                                    chanxue += item.cxl == eroStandComm.DefaultValue.DefaultValueForDecimal ? 0 : item.cxl;
                                }
                                try
                                {
                                    // gsqd above 30 on the newest entry gives 良好, otherwise 不好. A
                                    // value that cannot convert is swallowed and leaves the
                                    // initial 良好, as does having no entries.
                                    zgss_bq = Convert.ToInt32(ccjls[0].gsqd) > 30 ? "良好" : "不好";
                                }
                                catch (Exception)
                                {
                                  
                                }
                            }
                            datatalbe.Add("zgssqk", zgss_bq);
                            datatalbe.Add("chcx", chanxue);
                            List<Data2.NewbornRecord> xsedjs = DataAccess.bSjycfckxsedj.GetModelFilter(this.Czy.yhid, " and ckid='" + model_tb.ckid + "'");
                            Newtonsoft.Json.Linq.JArray datababy = new Newtonsoft.Json.Linq.JArray();
                            if (xsedjs.Count > 0)
                            {
                                // The newborn list is serialised and re-parsed into a JArray so it
                                // nests as an array. With no newborns, xsedata is an empty array.
                                datababy = Newtonsoft.Json.Linq.JArray.Parse(JGeneral.JsonHelper.SerializeObject(xsedjs));
                            }
                            datatalbe.Add("xsedata", datababy);

                        }
                    }
                    // Reached only when the record exists. A missing jjid keeps the 400 code with
                    // the not-found message.
                    this.strCode = JGeneral.StatusCode._200;
                    this.strMsg = "数据获取成功";
                    this._json.Append(JGeneral.JsonHelper.SerializeObject(datatalbe));
                }
                else
                {
                    this.strMsg = "没有找到对应的交接申请";
                }
            }
            catch (Exception e)
            {
                // Any exception, such as a missing unit or admission, ends as a 400 with the
                // cleaned exception message.
                this.strMsg = JGeneral.JString.ReplaceAll(e.Message.ToString());
            }
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// Queries the handover view, always limited to the operator's unit. type=jjsw ignores
        /// every other filter and lists unconfirmed records where the operator's department is the
        /// sending or receiving side.
        /// </summary>
        public string jjjlSearch()
        {
            try
            {
                StringBuilder whereSql = new StringBuilder();
                string srYyph = this.requst["type"];
                whereSql.Append(" and dwid='" + this.Czy.dwid + "'");
                if (srYyph == "jjsw")
                {
                    whereSql.Append(" and (tbksid='" + this.Czy.ksid + "' or jsksid='" + this.Czy.ksid + "') and jsqz=0 ");
                }
                else
                {//查询条件执行
                    if (!string.IsNullOrEmpty(this.requst["jzkh"]))
                    {
                        // Free-text filters are substring matches, wrapped in % on both sides.
                        whereSql.Append(" and jzkh like '%" + SqlText(requst["jzkh"]) + "%'");
                    }
                    if (!string.IsNullOrEmpty(this.requst["xm"]))
                    {
                        whereSql.Append(" and xm like '%" + SqlText(requst["xm"]) + "%'");
                    }
                    if (!string.IsNullOrEmpty(this.requst["sfz_hm"]))
                    {
                        whereSql.Append(" and sfz_hm like '%" + SqlText(requst["sfz_hm"]) + "%'");
                    }

                    if (!string.IsNullOrEmpty(this.requst["zyh"]))
                    {
                        whereSql.Append(" and ry_zyh like '%" + SqlText(requst["zyh"]) + "%'");
                    }
                    if (!string.IsNullOrEmpty(this.requst["js_bfh"]))
                    {
                        whereSql.Append(" and ry_bfh like '%" + SqlText(requst["js_bfh"]) + "%'");
                    }
                    if (!string.IsNullOrEmpty(this.requst["js_bch"]))
                    {
                        whereSql.Append(" and ry_bch like '%" + SqlText(requst["js_bch"]) + "%'");
                    }
                    if (!string.IsNullOrEmpty(this.requst["jjjlStatus"]))
                    {
                        // Checked by substring, so a value containing both SQ and JS appends both
                        // jsqz=0 and jsqz=1, and no row can meet both.
                        if (this.requst["jjjlStatus"].IndexOf("SQ") > -1)
                        {
                            whereSql.Append(" and jsqz=0");
                        }
                        if (this.requst["jjjlStatus"].IndexOf("JS") > -1)
                        {
                            whereSql.Append(" and jsqz=1");
                        }
                    }
                    if(!string.IsNullOrEmpty(this.requst["tbsj"]))
                    {
                        // tbsj is a "begin,end" pair, and either half may be empty. The end is
                        // moved forward one day and compared with <, so every time on the end date
                        // is included.
                        string sq_begin = this.requst["tbsj"].Split(',').Length > 0 ? this.requst["tbsj"].Split(',')[0] : "";
                        string sq_end = this.requst["tbsj"].Split(',').Length > 1 ? this.requst["tbsj"].Split(',')[1] : "";
                        if(!string.IsNullOrEmpty(sq_begin))
                        {
                            whereSql.Append(" and tbsj>='" + JGeneral.JString.GMTToLocal(sq_begin).ToString("yyyy-MM-dd") + "'");
                        }
                        if (!string.IsNullOrEmpty(sq_end))
                        {
                            whereSql.Append(" and tbsj<'" + JGeneral.JString.GMTToLocal(sq_end).AddDays(1).ToString("yyyy-MM-dd") + "'");
                        }
                    }
                    if (!string.IsNullOrEmpty(this.requst["jsjs"]))
                    {
                        // Same begin,end handling as tbsj, applied to jsjs.
                        string jj_begin = this.requst["jsjs"].Split(',').Length > 0 ? this.requst["jsjs"].Split(',')[0] : "";
                        string jj_end = this.requst["jsjs"].Split(',').Length > 1 ? this.requst["jsjs"].Split(',')[1] : "";
                        if (!string.IsNullOrEmpty(jj_begin))
                        {
                            whereSql.Append(" and jsjs>='" + JGeneral.JString.GMTToLocal(jj_begin).ToString("yyyy-MM-dd") + "'");
                        }
                        if (!string.IsNullOrEmpty(jj_end))
                        {
                            whereSql.Append(" and jsjs<'" + JGeneral.JString.GMTToLocal(jj_end).AddDays(1).ToString("yyyy-MM-dd") + "'");
                        }
                    }
                    if (!string.IsNullOrEmpty(this.requst["sq_ksid"]))
                    {
                        // Department filters are exact matches, unlike the text filters.
                        whereSql.Append(" and tbksid='" + SqlText(this.requst["sq_ksid"]) + "'");
                    }
                    if (!string.IsNullOrEmpty(this.requst["js_ksid"]))
                    {
                        whereSql.Append(" and jsksid='" + SqlText(this.requst["js_ksid"]) + "'");
                    }
                }

                // Reads the view in FreeServiceDatabase, also exposes topcolor as gwtopcolor, and
                // lists the newest tbsj first.
                string sql = "select *,topcolor as gwtopcolor from " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_ck_ccjl_jjjl where 1=1 " + whereSql.ToString() + " order by tbsj desc";
                DataTable dt = JDBGeneral.DbHelper.Query(sql).Tables[0];
                dt.Dispose();
                // The table is turned into the grid JSON that fills the data field of the
                // callback.
                _json.Append(JGeneral.JString.DataTableToDataGrid(dt));
                this.strCode = JGeneral.StatusCode._200;
                this.strMsg = "数据获取成功";
            }
            catch (Exception e)
            {
                this.strMsg = JGeneral.JString.ReplaceAll(e.Message.ToString());
            }

            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// Soft-deletes a handover by setting zt to 1. The operator must hold delete permission on
        /// the table. AppCheckOperator gets strCode and strMsg by ref, so a refusal can set both.
        /// </summary>
        public string jjjlDelete()
        {
            try
            {
                //验证操作权限
                if (DataAccess.bLoginCzy.AppCheckOperator(this.Czy, "sj_ycf_ck_ccjl_jjjl", "delete", ref this.strCode, ref this.strMsg))
                {
                    ArrayList al = new ArrayList();
                    Data2.HandoverRecord model_jj = DataAccess.bSjycfckccjljjjl.GetModel(this.Czy.yhid, this.requst["jjid"]);
                    // The admission comes from the request's ckid parameter, and its cy flag
                    // blocks deletion after discharge.
                    Data2.AdmissionRecord rydj = DataAccess.AdmissionRecordLogic.GetModel(this.Czy.yhid, this.requst["ckid"]);
                    if (model_jj != null)
                    {
                        // Checks run in order: discharged, already confirmed, then author. Only
                        // the person whose ryid equals tbhsid can delete.
                        if (rydj.cy == true)
                        {
                            this.strMsg = "病人已出院";
                        }
                        else if (model_jj.jsqz == true)
                        {
                            this.strMsg = "已经交接确认不能删除";
                        }
                        else if (model_jj.tbhsid != this.Czy.ryid)
                        {
                            this.strMsg = "非填报人不能删除";
                        }
                        else
                        {
                            // The log SQL is built before zt and last_modified change. The log and
                            // the update run in one transaction, so neither is written without the
                            // other.
                            al.Add(DataAccess.bRzsjycfckccjljjjl.WrieteRzSql(model_jj, Czy, "delete", "产程记录删除"));
                            model_jj.zt = (byte)1;
                            model_jj.last_modified = DateTime.Now;
                            al.Add(DataAccess.bSjycfckccjljjjl.UpdateSql(model_jj));
                            JDBGeneral.DbHelper.ExecuteSqlTran(al);
                            this.strCode = JGeneral.StatusCode._200;
                            this.strMsg = "数据删除成功";
                        }
                    }
                    else
                    {
                        this.strMsg = "没有找到需要删除的交接记录";
                    }
                }
            }
            catch (Exception e)
            {
                this.strMsg = JGeneral.JString.ReplaceAll(e.Message.ToString());
            }

            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", this._json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// Confirms receipt of a handover. It needs permit permission, rejects records already
        /// confirmed, and requires that the operator's department is jsksid or that the staff
        /// entry's ksid text contains jsksid.
        /// </summary>
        public string jjjlStatus()
        {
            try
            {
                if (DataAccess.bLoginCzy.AppCheckOperator(this.Czy, "sj_ycf_ck_ccjl_jjjl", "permit", ref this.strCode, ref this.strMsg))
                {
                    ArrayList al = new ArrayList();
                    string jjid = this.requst["jjid"];
                    Data2.HandoverRecord model_jj = DataAccess.bSjycfckccjljjjl.GetModel(this.Czy.yhid, jjid);
                    if (model_jj != null)
                    {
                        Data2.StaffCode model_hs = DataAccess.StaffCodeLogic.GetModel(this.Czy.yhid, this.Czy.ryid);
                        if (model_jj.jsqz == true)
                        {
                            this.strMsg = "已确认交接单不能重复交接";
                        }
                        else if (model_jj.jsksid != this.Czy.ksid && model_hs.ksid.IndexOf(model_jj.jsksid) < 0)
                        {
                            this.strMsg = "非本科室交接单不能交接";
                        }
                        else
                        {
                            // The log is written first, then jsqz, receiver name, time and id are
                            // set. Both statements run in one transaction, and the record is
                            // afterwards no longer deletable or confirmable.
                            al.Add(DataAccess.bRzsjycfckccjljjjl.WrieteRzSql(model_jj, Czy, "edit", "交接确认"));
                            model_jj.jsqz = true;
                            model_jj.jsr = this.Czy.xm;
                            model_jj.jsjs = DateTime.Now;
                            model_jj.jsrid = this.Czy.ryid;
                            al.Add(DataAccess.bSjycfckccjljjjl.UpdateSql(model_jj));
                            JDBGeneral.DbHelper.ExecuteSqlTran(al);
                            this.strCode = JGeneral.StatusCode._200;
                            this.strMsg = "交接确认完成";
                        }
                    }
                    else
                    {
                        this.strMsg = "没有找到需要接收的交接记录";
                    }
                }
            }
            catch (Exception e)
            {
                this.strMsg = JGeneral.JString.ReplaceAll(e.Message.ToString());
            }
            // No payload is added here, so the data field carries whatever _json already holds,
            // usually nothing.
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", this._json.ToString().TrimEnd(','));
        }
    }
}
