/*
 * Serves newborn nursing records for one admission, read from and written back to the current HTTP
 * request. xseHlInit builds one JSON object per newborn through XsehlObjInit. Each object holds
 * the saved record's fields, or default values when no record is found. xsehlSaveCallBack runs
 * xsehlSave and then xsehlWriteModel for every newborn and commits all inserts and updates in one
 * transaction, with log rows written afterwards in the background. xsehlDeleteCallBack marks a
 * single record as deleted. Every entry point shares the operator, the request and the
 * strCode/strMsg pair set up by the constructor.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace AppYcf
{
    /// <summary>
    /// One instance serves one request: the fields below hold that request's state, and each public
    /// entry point ends by turning strCode and strMsg into the response.
    /// </summary>
    public class NewbornNursingHandler
    {
        /// <summary>
        /// Operator context: yhid, dwid, ksid and ryid are read from it for every lookup, default
        /// and ownership check.
        /// </summary>
        Data2.loginCzy Czy;
        HttpRequest requst;
        /// <summary>
        /// Starts as status 400 in the constructor, so any path that never reaches a success branch
        /// answers with 400 and whatever text strMsg holds.
        /// </summary>
        string strCode = string.Empty;
        /// <summary>
        /// Also used as an error flag in xsehlSaveCallBack: once it is non-empty, no further
        /// statements are queued and the transaction does not run.
        /// </summary>
        string strMsg = string.Empty;
       /// <summary>
       /// Only xseHlInit appends to this buffer; the other entry points return it untouched inside
       /// their callback.
       /// </summary>
       StringBuilder _json = new StringBuilder();

        /// <summary>
        /// 新生儿护理
        /// </summary>
        public NewbornNursingHandler(HttpRequest res, object _Czy)
        {
            // Kept so later methods can read form and query values by key.
            requst = res;
            strCode = JGeneral.StatusCode._400;
            strMsg = string.Empty;
            if (_Czy != null)
            {
                // A caller-supplied operator object is cast directly; otherwise the operator is
                // loaded from the request's czyid and czy_ksid values.
                Czy = (Data2.loginCzy)_Czy;
            }
            else {
                Czy = DataAccess.bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }
        }

        /// <summary>
        /// Doubles every single quote so a value can sit inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil; null and empty strings are returned unchanged.
        /// </summary>
        private static string SqlText(string value)
        {
            return string.IsNullOrEmpty(value) ? value : value.Replace("'", "''");
        }

        #region 初始化

        /// <summary>
        /// Lists the admission's newborns given by the ckid request value and returns their nursing
        /// fields together with the nursing time, next time, department and nurse. Because the out
        /// values are overwritten on each pass, the last newborn's values are the ones reported;
        /// with no newborns, they stay DateTime.MinValue and empty strings.
        /// </summary>
        public string xseHlInit()
        {
            JObject jdata = new JObject();
            JArray jarry = new JArray();
            DateTime hlsj = DateTime.MinValue;
            DateTime hlsj_xc = DateTime.MinValue;

            string hlksid = string.Empty;
            string hlsdjid = string.Empty;


            List<Data2.NewbornRecord> ListXse = DataAccess.bSjycfckxsedj.GetModelFilter(Czy.yhid, " and ckid='" + SqlText(requst["ckid"]) + "'");
            foreach (Data2.NewbornRecord item in ListXse)
            {
                // Empty dyb and dybid are passed, so a record is found only through the request's
                // hlid; without hlid every newborn receives the default values.
                JObject o1 = XsehlObjInit(requst["ckid"], requst["hlid"], "", "", item, out hlsj, out hlsj_xc, out hlksid, out hlsdjid);
                jarry.Add(o1);
            }
            jdata.Add("xse_hlsj", hlsj);
            jdata.Add("xse_hlsj_xc", hlsj_xc);
            jdata.Add("xse_hlksid", hlksid);
            jdata.Add("xse_hlrid", hlsdjid);
            jdata.Add("dataSource", jarry);
            _json.Append(JGeneral.JsonHelper.SerializeObject(jdata));
            strCode = JGeneral.StatusCode._200;
            strMsg = "新生儿数据初始化完成";
            // TrimEnd(',') removes any trailing commas from the serialized text before it is
            // wrapped with the status code and message.
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 新生护理字段返回
        /// </summary>
        public JObject XsehlObjInit(string ckid, string hlid, string dyb, string dybid, Data2.NewbornRecord xse, out DateTime hlsj, out DateTime hlsj_xc, out string hlksid, out string hlrid)
        {
            // Every field key is suffixed with the newborn's etid so that several newborns fit
            // into one flat object; for etid E1, zz_fy becomes zz_fyE1.
            JObject jdata = new JObject();
            hlsj = DateTime.MinValue;
            hlsj_xc = DateTime.MinValue;
            hlksid = string.Empty;
            hlrid = string.Empty;
            try
            {
                Data2.NewbornNursingRecordEntity model = new Data2.NewbornNursingRecordEntity();
                // Lookup priority: the hlid key first, then the newest record matching etid, dyb
                // and dybid (sorted by hlsj desc), otherwise no record, which selects the default
                // branch.
                if (!string.IsNullOrEmpty(hlid))
                {
                    model = DataAccess.bSjycfckhljlxsehl.GetModel(Czy.yhid, hlid, xse.etid); //有打印ID时，使用打印ID
                }
                else if (!string.IsNullOrEmpty(dybid))
                {
                    List<Data2.NewbornNursingRecordEntity> ListModel = DataAccess.bSjycfckhljlxsehl.GetModelFilter(Czy.yhid, " and etid='" + SqlText(xse.etid) + "' and dyb='" + SqlText(dyb) + "' and dybid='" + SqlText(dybid) + "' order by hlsj desc");//没有打印ID时，使用dyb和dybid,按时间倒序排序
                    // If the filtered query finds nothing, model keeps the blank entity created
                    // above, so the field branch runs with empty values rather than the defaults.
                    if (ListModel.Count > 0) model = ListModel[0];
                }
                else
                {
                    model = null;
                }
                jdata.Add("etid", xse.etid);
                jdata.Add("xm", xse.xm);
                // An existing record copies its stored values and its own times, department and
                // nurse to the out parameters.
                if (model != null)
                {
                    // Keys here use model.etid; the default branch uses xse.etid. The two agree
                    // when the record was looked up by that newborn's etid.
                    jdata.Add("tz_tw" + model.etid, model.tz_tw);
                    jdata.Add("tz_mb" + model.etid, model.tz_mb);
                    jdata.Add("tz_hx" + model.etid, model.tz_hx);
                    jdata.Add("tz_xyhl" + model.etid, model.tz_xyhl);
                    jdata.Add("zz_fy" + model.etid, model.zz_fy);
                    jdata.Add("zz_ks" + model.etid, model.zz_ks);
                    jdata.Add("zz_jzl" + model.etid, model.zz_jzl);
                    jdata.Add("zz_pf" + model.etid, model.zz_pf);
                    jdata.Add("zz_jb" + model.etid, model.zz_jb);
                    jdata.Add("zz_tb" + model.etid, model.zz_tb);
                    jdata.Add("zz_szwn" + model.etid, model.zz_szwn);

                    jdata.Add("hx_yl" + model.etid, model.hx_yl);
                    jdata.Add("hx_yl_ll" + model.etid, model.hx_yl_ll);
                    jdata.Add("hx_xt" + model.etid, model.hx_xt);
                    jdata.Add("hx_xt_l" + model.etid, model.hx_xt_l);
                    jdata.Add("hx_xt_xz" + model.etid, model.hx_xt_xz);
                    jdata.Add("hx_whpb" + model.etid, model.hx_whpb);
                    jdata.Add("aq_sy" + model.etid, model.aq_sy);
                    jdata.Add("aq_sy_pg" + model.etid, model.aq_sy_pg);
                    jdata.Add("aq_wdpg" + model.etid, model.aq_wdpg);
                    jdata.Add("aq_gdpg" + model.etid, model.aq_gdpg);
                    jdata.Add("aq_wxwd" + model.etid, model.aq_wxwd);
                    jdata.Add("hl_fs" + model.etid, model.hl_fs);
                    jdata.Add("hl_pfhl" + model.etid, model.hl_pfhl);
                    jdata.Add("hl_kqhl" + model.etid, model.hl_kqhl);
                    jdata.Add("hl_ybhl" + model.etid, model.hl_ybhl);
                    jdata.Add("hl_qbhl" + model.etid, model.hl_qbhl);
                    jdata.Add("hl_tbhl" + model.etid, model.hl_tbhl);
                    jdata.Add("hl_my" + model.etid, model.hl_my);
                    jdata.Add("hl_bzsm" + model.etid, model.hl_bzsm);
                    jdata.Add("wyfs" + model.etid, model.wyfs);
                    jdata.Add("cn_cs" + model.etid, model.cn_cs);
                    jdata.Add("cn_liang" + model.etid, model.cn_liang);
                    jdata.Add("xb_cs" + model.etid, model.xb_cs);
                    jdata.Add("db_cs" + model.etid, model.db_cs);
                    jdata.Add("db_xz" + model.etid, model.db_xz);

                    hlsj = model.hlsj;
                    hlsj_xc = model.hlsj_xc;
                    hlksid = model.hlksid;
                    hlrid = model.hlrid;
                }
                else
                {
                    // With no record, only a subset of fields gets preset answers; measurements
                    // such as tz_tw are left out entirely rather than set to empty.
                    jdata.Add("zz_fy" + xse.etid, "好");
                    jdata.Add("zz_ks" + xse.etid, "好");
                    jdata.Add("zz_jzl" + xse.etid, "正常");
                    jdata.Add("zz_pf" + xse.etid, "红润");
                    jdata.Add("zz_jb" + xse.etid, "未见异常");
                    jdata.Add("zz_tb" + xse.etid, "正常");
                    jdata.Add("zz_szwn" + xse.etid, "温暖");

                    jdata.Add("hx_yl" + xse.etid, "无");
                    jdata.Add("hx_xt" + xse.etid, "无");
                    jdata.Add("hx_whpb" + xse.etid, "无");

                    jdata.Add("aq_sy_pg" + xse.etid, "-");
                    jdata.Add("aq_wdpg" + xse.etid, "-");
                    jdata.Add("aq_gdpg" + xse.etid, "-");

                    jdata.Add("hl_fs" + xse.etid, "有");
                    jdata.Add("hl_pfhl" + xse.etid, "有");
                    jdata.Add("hl_kqhl" + xse.etid, "有");
                    jdata.Add("hl_ybhl" + xse.etid, "有");
                    jdata.Add("hl_qbhl" + xse.etid, "有");
                    jdata.Add("hl_tbhl" + xse.etid, "有");
                    jdata.Add("hl_my" + xse.etid, "有");
                    // Defaults for a new record: nursing time is now, the next time is exactly one
                    // day later, and department and nurse are the current operator's.
                    hlsj = DateTime.Now;
                    hlsj_xc = DateTime.Now.AddDays(1);
                    hlksid = Czy.ksid;
                    hlrid = Czy.ryid;
                }
            }
            catch (Exception)
            {
            }
            return jdata;
        }
        #endregion
        #region 写入数据

        /// <summary>
        /// Saves a nursing record for every newborn of the admission in one pass. The checks run in
        /// order: permission, admission found, not discharged, delivery registered, at least one
        /// newborn. A failed check sets strMsg and keeps the status at 400.
        /// </summary>
        public string xsehlSaveCallBack()
        {
            try
            {
                ArrayList listIFX = new ArrayList();
                ArrayList ListRz = new ArrayList();

                string _ckid = requst["ckid"];
                string hlid = requst["hlid"];

                // If the permission check fails, this method returns the code and message that
                // AppCheckOperator left in strCode and strMsg.
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_hljl_xsehl", "add", ref strCode, ref strMsg))
                {
                    Data2.AdmissionRecord ckmodel = DataAccess.AdmissionRecordLogic.GetModel(Czy.yhid, _ckid);
                    if (ckmodel != null)
                    {
                        if (ckmodel.cy)
                        {
                            strMsg = "病人已出院";
                        }
                        else if (!ckmodel.fmdj)
                        {
                            strMsg = "还没有对应的分娩信息";
                        }
                        else
                        {
                            // A missing or empty dyb or dybid is stored as "-", so records saved
                            // without them are still grouped under one fixed value.
                            string dyb = string.IsNullOrEmpty(requst["dyb"]) ? "-" : requst["dyb"];
                            string dybid = string.IsNullOrEmpty(requst["dybid"]) ? "-" : requst["dybid"];

                            // Newborns are processed in ascending tc order, which is also the
                            // order their statements are queued.
                            List<Data2.NewbornRecord> ListXSE = DataAccess.bSjycfckxsedj.GetModelFilter(Czy.yhid, " and ckid='" + SqlText(_ckid) + "' order by tc asc");
                            if (ListXSE.Count > 0)
                            {
                                foreach (Data2.NewbornRecord item in ListXSE)
                                {
                                    bool IsNew = false;
                                    Data2.NewbornNursingRecordEntity model = xsehlSave(hlid, dyb, dybid, item, out IsNew);
                                    if (!IsNew)
                                    {
                                        // The stored row is loaded again before the edit, because
                                        // model already holds the request's new values; this way
                                        // the edit log keeps the state as it was before the
                                        // change.
                                        Data2.NewbornNursingRecordEntity Oldmodel = DataAccess.bSjycfckhljlxsehl.GetModel(Czy.yhid, model.hlid, model.etid);
                                        if (Oldmodel != null)
                                            ListRz.Add(DataAccess.bRzsjycfckhljlxsehl.WrieteRzSql(Oldmodel, Czy, "edit", "新生儿护理记录修改"));
                                    }
                                    // Ownership checks apply to both new and existing records. A
                                    // new record takes hlrid from the request, so a different
                                    // xse_hlrid value also fails the nurse check.
                                    if (model.dwid != Czy.dwid)
                                    {
                                        strMsg = "非本单位数据不能操作";
                                    }
                                    else if (model.hlrid != Czy.ryid)
                                    {
                                        strMsg = "非录入人员不能操作";
                                    }
                                    else if (DateTime.Compare(model.hlsj, DateTime.Now) > 0)
                                    {
                                        strMsg = "护理时间不能大于当前时间";

                                    }
                                    // strMsg is shared across the loop, so after one newborn fails
                                    // a check, later newborns queue nothing and the transaction
                                    // below is skipped. Log entries added earlier are skipped too,
                                    // because strCode never becomes 200.
                                    if (string.IsNullOrEmpty(strMsg))
                                    {
                                        if (IsNew)
                                        {
                                            // A new record gets an insert statement and an add log
                                            // entry; an existing one gets an update statement, and
                                            // its edit log was queued above.
                                            listIFX.Add(DataAccess.bSjycfckhljlxsehl.AddSql(model));
                                            ListRz.Add(DataAccess.bRzsjycfckhljlxsehl.WrieteRzSql(model, Czy, "add", "新生儿护理记录提交"));
                                        }
                                        else
                                        {
                                            listIFX.Add(DataAccess.bSjycfckhljlxsehl.UpdateSql(model));
                                        }
                                    }
                                }
                                if (listIFX.Count > 0 && string.IsNullOrEmpty(strMsg))
                                {
                                    // All inserts and updates run as one transaction; if it
                                    // throws, the outer catch puts the exception text into strMsg
                                    // and the status stays 400.
                                    JDBGeneral.DbHelper.ExecuteSqlTran(listIFX);
                                    strCode = JGeneral.StatusCode._200;
                                    strMsg = "数据提交成功";
                                }
                                if (ListRz.Count > 0 && strCode == JGeneral.StatusCode._200)
                                {
                                    // Log rows are written on a background task after the main
                                    // transaction has committed, so the response does not wait for
                                    // them; a failure is only recorded through bRzexcption and
                                    // does not change the reply.
                                    System.Threading.Tasks.Task task = new System.Threading.Tasks.Task(() =>
                                    {
                                        try
                                        {
                                            JDBGeneral.DbHelper.ExecuteSqlTran(ListRz);
                                        }
                                        catch (Exception ex)
                                        {
                                            DataAccess.bRzexcption.WriteExcption("xsehlSaveCallBack", ex, Czy);
                                        }
                                    });
                                    task.Start();
                                }
                            }
                            else
                            {
                                strMsg = "还没有对应的新生儿信息";
                            }
                        }
                    }
                    else
                    {
                        strMsg = "没有找到病人的入院信息";
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from lookups, from conversions in xsehlWriteModel (for example a
                // non-numeric tz_mb) or from the transaction all end up here as the reply message.
                strMsg = JGeneral.JString.ReplaceAll(ex.Message.ToString());
            }
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

       
        /// <summary>
        /// 更新
        /// </summary>
        public Data2.NewbornNursingRecordEntity xsehlSave(string _hlid, string dyb, string dybid, Data2.NewbornRecord xse, out bool _b)
        {
            // Returns the stored record for (hlid, etid), or builds a new one; _b tells the caller
            // which case applied, true meaning the record is new.
            _b = false;
            Data2.NewbornNursingRecordEntity model = DataAccess.bSjycfckhljlxsehl.GetModel(Czy.yhid, _hlid, xse.etid);
            if (model == null)
            {
                // Without a request hlid, a fresh id is generated for each newborn, so every
                // newborn gets a separate record id in one save.
                if (string.IsNullOrEmpty(_hlid)) _hlid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                _b = true;
                model = new Data2.NewbornNursingRecordEntity();
                model.yhid = Czy.yhid;
                model.hlid = _hlid;
                model.etid = xse.etid;
                model.dyb = dyb;
                model.dybid = dybid;

                // Department resolution: an absent xse_hlksid key falls back to the operator's
                // department, while an empty one falls through to the per-newborn key
                // xse_hlksid+etid. If that key is also absent, the operator's department is used.
                model.hlksid = requst["xse_hlksid"] == null ? Czy.ksid : Convert.ToString(requst["xse_hlksid"]);
                if (string.IsNullOrEmpty(model.hlksid))
                {
                    model.hlksid = requst["xse_hlksid" + xse.etid] == null ? Czy.ksid : Convert.ToString(requst["xse_hlksid" + xse.etid]);
                }
                Data2.Department ksmodel = DataAccess.bDmxtgldwdmbmks.GetModel(Czy.yhid, model.hlksid, Czy.dwid);
                // The department name is filled in only when the department can be found;
                // otherwise hlksmc keeps its default.
                if (ksmodel != null) model.hlksmc = ksmodel.mc;
               
                // The nurse id follows the same rule as the department: the shared key first, then
                // the per-newborn key, then the operator's ryid; the name is filled in from the
                // staff record.
                model.hlrid = requst["xse_hlrid"] == null ? Czy.ryid : Convert.ToString(requst["xse_hlrid"]);
                if (string.IsNullOrEmpty(model.hlrid))
                {
                    model.hlrid = requst["xse_hlrid" + xse.etid] == null ? Czy.ryid : Convert.ToString(requst["xse_hlrid" + xse.etid]);
                }
                Data2.StaffCode rymodel = DataAccess.StaffCodeLogic.GetModel(Czy.yhid, model.hlrid);
                if (rymodel != null) model.hlr = rymodel.xm;
                model.dwid = Czy.dwid;
                // zt 0 marks an active record; xsehlDeleteCallBack sets it to 1.
                model.zt = 0;
                model.last_modified = DateTime.Now;
            }
            else
            {
                _hlid = model.hlid;
                _b = false;
            }
            // Request values are applied to new and existing records alike, so an update
            // overwrites only the fields the request carries.
            xsehlWriteModel(model, xse.etid);
            return model;
        }

        /// <summary>
        /// 写入字段
        /// </summary>
        public void xsehlWriteModel(Data2.NewbornNursingRecordEntity model, string etid)
        {
            // The shared xse_hlsj value wins when it is non-empty. If the result still equals the
            // null-date default, the per-newborn key is used, and failing that, the current time.
            model.hlsj = requst["xse_hlsj"] != null && !string.IsNullOrEmpty(requst["xse_hlsj"]) ? JGeneral.JString.GMTToLocal(requst["xse_hlsj"]) : model.hlsj;
            if (model.hlsj == eroStandComm.DefaultValue.DefaultValueForNullDate)
            {
                model.hlsj = requst["xse_hlsj" + etid] != null ? JGeneral.JString.GMTToLocal(requst["xse_hlsj" + etid]) : DateTime.Now;
            }
            // Next nursing time follows the same order, except that with neither key present it
            // keeps its current value instead of taking the current time.
            model.hlsj_xc = requst["xse_hlsj_xc"] != null && !string.IsNullOrEmpty(requst["xse_hlsj_xc"]) ? JGeneral.JString.GMTToLocal(requst["xse_hlsj_xc"]) : model.hlsj_xc;
            if (model.hlsj_xc == eroStandComm.DefaultValue.DefaultValueForNullDate)
            {
                model.hlsj_xc = requst["xse_hlsj_xc" + etid] != null ? JGeneral.JString.GMTToLocal(requst["xse_hlsj_xc" + etid]) : model.hlsj_xc;
            }
            // Numeric fields change only for non-empty values, so a blank input keeps the stored
            // number. Byte fields such as tz_mb throw for text or for values outside 0 to 255, and
            // the save stops with that message.
            model.tz_tw = requst["tz_tw" + etid] != null && !string.IsNullOrEmpty(requst["tz_tw" + etid]) ? Convert.ToDecimal(requst["tz_tw" + etid]) : model.tz_tw;
            model.tz_mb = requst["tz_mb" + etid] != null && !string.IsNullOrEmpty(requst["tz_mb" + etid]) ? Convert.ToByte(requst["tz_mb" + etid]) : model.tz_mb;
            model.tz_hx = requst["tz_hx" + etid] != null && !string.IsNullOrEmpty(requst["tz_hx" + etid]) ? Convert.ToByte(requst["tz_hx" + etid]) : model.tz_hx;
            model.tz_xyhl = requst["tz_xyhl" + etid] != null && !string.IsNullOrEmpty(requst["tz_xyhl" + etid]) ? Convert.ToDecimal(requst["tz_xyhl" + etid]) : model.tz_xyhl;
            model.tz_tz = requst["tz_tz" + etid] != null && !string.IsNullOrEmpty(requst["tz_tz" + etid]) ? Convert.ToDecimal(requst["tz_tz" + etid]) : model.tz_tz;

            // Text fields change whenever the key is present, even if its value is empty, so an
            // empty input clears the stored text; an absent key leaves it as is.
            model.zz_fy = requst["zz_fy" + etid] == null ? model.zz_fy : Convert.ToString(requst["zz_fy" + etid]);
            model.zz_ks = requst["zz_ks" + etid] == null ? model.zz_ks : Convert.ToString(requst["zz_ks" + etid]);
            model.zz_jzl = requst["zz_jzl" + etid] == null ? model.zz_jzl : Convert.ToString(requst["zz_jzl" + etid]);
            model.zz_pf = requst["zz_pf" + etid] == null ? model.zz_pf : Convert.ToString(requst["zz_pf" + etid]);
            model.zz_jb = requst["zz_jb" + etid] == null ? model.zz_jb : Convert.ToString(requst["zz_jb" + etid]);
            model.zz_tb = requst["zz_tb" + etid] == null ? model.zz_tb : Convert.ToString(requst["zz_tb" + etid]);
            model.zz_szwn = requst["zz_szwn" + etid] == null ? model.zz_szwn : Convert.ToString(requst["zz_szwn" + etid]);

            model.hx_yl = requst["hx_yl" + etid] == null ? model.hx_yl : Convert.ToString(requst["hx_yl" + etid]);
            model.hx_yl_ll = requst["hx_yl_ll" + etid] != null && !string.IsNullOrEmpty(requst["hx_yl_ll" + etid]) ? Convert.ToDecimal(requst["hx_yl_ll" + etid]) : model.hx_yl_ll;
            model.hx_xt = requst["hx_xt" + etid] == null ? model.hx_xt : Convert.ToString(requst["hx_xt" + etid]);
            model.hx_xt_l = requst["hx_xt_l" + etid] != null && !string.IsNullOrEmpty(requst["hx_xt_l" + etid]) ? Convert.ToDecimal(requst["hx_xt_l" + etid]) : model.hx_xt_l;
            model.hx_xt_xz = requst["hx_xt_xz" + etid] == null ? model.hx_xt_xz : Convert.ToString(requst["hx_xt_xz" + etid]);
            model.hx_whpb = requst["hx_whpb" + etid] == null ? model.hx_whpb : Convert.ToString(requst["hx_whpb" + etid]);
            model.aq_sy = requst["aq_sy" + etid] == null ? model.aq_sy : Convert.ToString(requst["aq_sy" + etid]);
            model.aq_sy_pg = requst["aq_sy_pg" + etid] == null ? model.aq_sy_pg : Convert.ToString(requst["aq_sy_pg" + etid]);
            model.aq_wdpg = requst["aq_wdpg" + etid] == null ? model.aq_wdpg : Convert.ToString(requst["aq_wdpg" + etid]);
            model.aq_gdpg = requst["aq_gdpg" + etid] == null ? model.aq_gdpg : Convert.ToString(requst["aq_gdpg" + etid]);
            model.aq_wxwd = requst["aq_wxwd" + etid] != null && !string.IsNullOrEmpty(requst["aq_wxwd" + etid]) ? Convert.ToDecimal(requst["aq_wxwd" + etid]) : model.aq_wxwd;
            model.hl_fs = requst["hl_fs" + etid] == null ? model.hl_fs : Convert.ToString(requst["hl_fs" + etid]);
            model.hl_pfhl = requst["hl_pfhl" + etid] == null ? model.hl_pfhl : Convert.ToString(requst["hl_pfhl" + etid]);
            model.hl_kqhl = requst["hl_kqhl" + etid] == null ? model.hl_kqhl : Convert.ToString(requst["hl_kqhl" + etid]);
            model.hl_ybhl = requst["hl_ybhl" + etid] == null ? model.hl_ybhl : Convert.ToString(requst["hl_ybhl" + etid]);
            model.hl_qbhl = requst["hl_qbhl" + etid] == null ? model.hl_qbhl : Convert.ToString(requst["hl_qbhl" + etid]);
            model.hl_tbhl = requst["hl_tbhl" + etid] == null ? model.hl_tbhl : Convert.ToString(requst["hl_tbhl" + etid]);
            model.hl_my = requst["hl_my" + etid] == null ? model.hl_my : Convert.ToString(requst["hl_my" + etid]);
            model.wyfs = requst["wyfs" + etid] == null ? model.wyfs : Convert.ToString(requst["wyfs" + etid]);
            model.cn_cs = requst["cn_cs" + etid] != null && !string.IsNullOrEmpty(requst["cn_cs" + etid]) ? Convert.ToByte(requst["cn_cs" + etid]) : model.cn_cs;
            model.cn_liang = requst["cn_liang" + etid] != null && !string.IsNullOrEmpty(requst["cn_liang" + etid]) ? Convert.ToDecimal(requst["cn_liang" + etid]) : model.cn_liang;
            model.xb_cs = requst["xb_cs" + etid] != null && !string.IsNullOrEmpty(requst["xb_cs" + etid]) ? Convert.ToByte(requst["xb_cs" + etid]) : model.xb_cs;
            model.db_cs= requst["db_cs" + etid] != null && !string.IsNullOrEmpty(requst["db_cs" + etid]) ? Convert.ToByte(requst["db_cs" + etid]) : model.db_cs;
            model.db_xz = requst["db_xz" + etid] == null ? model.db_xz : Convert.ToString(requst["db_xz" + etid]);
            model.hl_bzsm = requst["hl_bzsm" + etid] == null ? model.hl_bzsm : Convert.ToString(requst["hl_bzsm" + etid]);
            // Stamped on every write, whether the record is new or existing.
            model.last_modified = DateTime.Now;

        }
        #endregion
        #region 数据删除

        /// <summary>
        /// Deletes the record identified by the hlid and etid request values by setting its status
        /// flag, not by removing the row. Only a record of the operator's unit that was entered by
        /// the operator may be deleted.
        /// </summary>
        public string xsehlDeleteCallBack()
        {
            try
            {
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_hljl_xsehl", "delete", ref strCode, ref strMsg))
                {
                    ArrayList listIFX = new ArrayList();
                    Data2.NewbornNursingRecordEntity model = DataAccess.bSjycfckhljlxsehl.GetModel(Czy.yhid, requst["hlid"], requst["etid"]);
                    if (model != null)
                    {
                        if (model.dwid != Czy.dwid)
                        {
                            strMsg = "非本单位数据不能删除";
                        }
                        else if (model.hlrid != Czy.ryid)
                        {
                            strMsg = "非录入人不能删除";
                        }
                        else
                        {
                            // The log entry is built from the record before zt changes, and it
                            // runs in the same transaction as the update, so either both are
                            // written or neither is.
                            listIFX.Add(DataAccess.bRzsjycfckhljlxsehl.WrieteRzSql(model, Czy, "delete", "新生儿护理记录删除"));
                            // zt 1 marks the record as deleted; the row stays in the table.
                            model.zt = 1;
                            model.last_modified = DateTime.Now;
                            listIFX.Add(DataAccess.bSjycfckhljlxsehl.UpdateSql(model));
                            JDBGeneral.DbHelper.ExecuteSqlTran(listIFX);
                            strCode = JGeneral.StatusCode._200;
                            strMsg = "数据删除成功";
                        }
                    }
                    else
                    {
                        strMsg = "没有找到对应的护理记录";
                    }


                }
            }
            catch (Exception ex)
            {
                // A failed lookup or transaction leaves strCode at its earlier value and returns
                // the exception text as the message.
                strMsg = JGeneral.JString.ReplaceAll(ex.Message.ToString());
            }
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));

        }

        #endregion
    }
}
