/*
 * Handles lab results for a web request. It lists the result rows for an order and an encounter,
 * and builds or updates a lab record and its item list from request fields and a JSON list. It
 * deletes one result item after permission and ownership checks. In a background task it rereads
 * stored results for each case file to update infection-screening fields, a prenatal screening
 * record and a follow-up handler. Instance methods share Czy, the request and the
 * strCode/strMsg/_json fields behind the returned callback string. The save methods write nothing
 * to the database themselves: they hand back the record, its items and the prior item copies
 * through out parameters.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Text;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using System.Collections;
using JGeneral;
using JDBGeneral;
using eroStandComm;
using Data2;
using DataAccess;

namespace AppYcf
{
    /// <summary>
    /// Per-request handler: the constructor fixes the operator and request that every instance
    /// method reads, and the static methods take both as arguments instead.
    /// </summary>
    public class LabResultHandler
    {
        /// <summary>
        /// Operator context; its yhid scopes every lookup and query, dwid stamps new rows, and xm
        /// is the default staff name.
        /// </summary>
        loginCzy Czy;
        HttpRequest requst;
        /// <summary>
        /// Starts at status 400 in the constructor and is switched to 200 only when a method
        /// finishes its success path, so any early exit or exception reports 400.
        /// </summary>
        string strCode = string.Empty;
        string strMsg = string.Empty;
        /// <summary>
        /// Accumulates the data payload; a trailing comma is trimmed when the callback string is
        /// built.
        /// </summary>
        StringBuilder _json = new StringBuilder();
        /// <summary>
        /// When _Czy is given it must be a loginCzy, since the cast throws otherwise; when null,
        /// the operator is loaded from the czyid and czy_ksid request fields.
        /// </summary>
        public LabResultHandler(HttpRequest res, object _Czy )
        {
            requst = res;
            strCode = JGeneral.StatusCode._400;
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

        #region 获取化验结果明细列表
        /// <summary>
        /// 获取化验结果明细列表
        /// </summary>
        /// <returns></returns>
        public string hymxList()
        {
            try
            {
                // Single quotes are doubled so the value stays inside its SQL string literal when
                // concatenated.
                string yzid = (requst["yzid"] ?? string.Empty).Replace("'", "''");
                string jzid = (requst["jzid"] ?? string.Empty).Replace("'", "''");
                // The right join keeps every order row even when no result items are saved yet,
                // and the inner join to the catalog supplies the name, unit and sequence defaults.
                // key is the saved item sjid or "temp"+xmid, which WriteResultItems later turns
                // back into a catalog lookup. For example, with no saved item for xmid A1 the row
                // has key "tempA1", jg '' and pj '-'. yzsjid is the id that hymxDeleteCallBack
                // expects back.
                string sqlCommand = "select distinct yzjl.yzid,yzjl.jzid,yzjl.sjid as yzsjid,isnull(hymx.sjid,'') as sjid,isnull(hymx.sjid,'temp'+mx.xmid) as [key],ISNULL(hymx.xmmc,mx.xmmc) as xmmc,ISNULL(hymx.jg,'') as jg,ISNULL(hymx.pj,'-') as pj,ISNULL(hymx.dw,mx.dw) as dw, " +
                                    "ISNULL(hymx.ckbz,'') as ckbz,ISNULL(hymx.xh, mx.xh) as xh " +
                                    "from " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_yzjl_hyjc_mx hymx right join " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_yzjl yzjl " +
                                    "on hymx.yzid = yzjl.yzid and hymx.jzid = yzjl.jzid and hymx.zt = 0 " +
                                    "inner join " + JDBGeneral.DbHelper.DataModelDatabase + ".dbo.dm_xtgl_yzdm_mx mx on yzjl.yzid = mx.yzid " +
                                    "where yzjl.zt = 0 and mx.zt = 0 " +
                                    "and yzjl.yzid = '" + yzid + "' and yzjl.jzid = '" + jzid + "' and yzjl.yhid = '" + Czy.yhid + "' " +
                                    "order by ISNULL(hymx.xh, mx.xh) asc";
                DataTable dt = JDBGeneral.DbHelper.Query(sqlCommand).Tables[0];
                dt.Dispose();
                strCode = JGeneral.StatusCode._200;
                strMsg = "数据读取成功";
                // Only reached when the query succeeds; the table is rendered in the grid format
                // the callers expect.
                _json.Append(JGeneral.JString.DataTableToDataGrid(dt));
            }
            catch (Exception msg)
            {
                // On failure strCode keeps its 400 value and the exception text, after ReplaceAll,
                // becomes the message.
                strMsg = JGeneral.JString.ReplaceAll(msg.Message.ToString());
            }
            // Both paths return the same envelope; on failure the data part is empty.
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        #endregion

        #region 化验结果主表保存
        /// <summary>
        /// 化验结果主表保存
        /// </summary>
        /// <param name="_yzjl"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public void hyjcSave(OrderRecord _yzjl,out bool b,out LabOrderRecord hyjc, out List<LabOrderItem> listHymx, out List<LabOrderItem> listHymxRz)
        {
            b = false;
            hyjc = new LabOrderRecord();
            listHymx = new List<LabOrderItem>();
            listHymxRz = new List<LabOrderItem>();
            // Looks for an existing record by operator yhid, jzid and yzid; when none exists a new
            // one gets a fresh hyid from GetTableid, and b is set true so the caller knows to
            // insert rather than update.
            hyjc = bSjfybjyzjlhyjc.GetModel(Czy.yhid, _yzjl.jzid, _yzjl.yzid);
            if (hyjc == null)
            {
                hyjc = new LabOrderRecord();
                hyjc.yhid = Czy.yhid;
                hyjc.hyid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                hyjc.yzid = _yzjl.yzid;
                hyjc.jzid = _yzjl.jzid;
                hyjc.dwid = Czy.dwid;
                hyjc.zt = 0;
                hyjc.last_modified = DateTime.Now;
                b = true;
            }
            // Request fields are applied to both new and existing records, so a resave overwrites
            // only the fields the request carries.
            hyjcWrite(hyjc);
            // Items are processed only when the request has a non-empty "list"; otherwise both
            // item lists come back empty.
            if (!string.IsNullOrEmpty(requst["list"]))
            {
                WriteResultItems(requst["list"], hyjc,out listHymx,out listHymxRz);
            }
        }
        public void hyjcWrite(LabOrderRecord hyjc)
        {
            // Defaults the result type to "录入" only when it is empty, so a type set earlier is
            // kept.
            hyjc.jglx = string.IsNullOrEmpty(hyjc.jglx) ? "录入" : hyjc.jglx;
            // A field missing from the request (null) keeps the stored value, while a field sent
            // as an empty string overwrites it.
            hyjc.zxysid = requst["zxysid"] == null ? hyjc.zxysid : Convert.ToString(requst["zxysid"]);
            // The name is reset to the operator's name on every call and replaced with the staff
            // record's name only when zxysid resolves, so an unknown id leaves the operator's
            // name.
            hyjc.zxys = Czy.xm;
            StaffCode rydm = new StaffCode();
            if (!string.IsNullOrEmpty(hyjc.zxysid))
            {
                rydm = StaffCodeLogic.GetModel(Czy.yhid, hyjc.zxysid);
                if (rydm != null)
                {
                    hyjc.zxys = rydm.xm;
                }
            }
            // Incoming times are converted with GMTToLocal before storage.
            hyjc.zxsj = requst["zxsj"] == null ? hyjc.zxsj : JString.GMTToLocal(requst["zxsj"]);
            hyjc.shysid = requst["shysid"] == null ? hyjc.shysid : Convert.ToString(requst["shysid"]);
            hyjc.shys = Czy.xm;
            if (!string.IsNullOrEmpty(hyjc.shysid))
            {
                rydm = StaffCodeLogic.GetModel(Czy.yhid, hyjc.shysid);
                if (rydm != null)
                {
                    hyjc.shys = rydm.xm;
                }
            }
            hyjc.shsj = requst["shsj"] == null ? hyjc.shsj : JString.GMTToLocal(requst["shsj"]);
            // The summary result comes from "hyjg"; the plain "jg" field is used only when that
            // leaves it empty.
            hyjc.hyjg = requst["hyjg"] == null ? hyjc.hyjg : Convert.ToString(requst["hyjg"]);
            if (string.IsNullOrEmpty(hyjc.hyjg))
            {
                hyjc.hyjg = requst["jg"] == null ? hyjc.hyjg : Convert.ToString(requst["jg"]);
            }
            hyjc.last_modified = DateTime.Now;
        }
        #endregion

        #region 化验结果子表保存
        /// <summary>
        /// 化验结果子表保存
        /// </summary>
        /// <param name="jsonList"></param>
        /// <param name="hyjc"></param>
        public void WriteResultItems(string jsonList, LabOrderRecord hyjc, out List<LabOrderItem> listHymx,out List<LabOrderItem> listHymxRz)
        {
            // Each JSON entry is matched by key: a key equal to a saved item's sjid updates that
            // item, and any other key is treated as a catalog item to create. Entries matching
            // neither are dropped without error.
            listHymx = new List<LabOrderItem>();
            listHymxRz = new List<LabOrderItem>();
            if (!string.IsNullOrEmpty(jsonList))
            {
                List<LabResultJson> list = JGeneral.JsonHelper.DeserializeJsonToList<LabResultJson>(jsonList);
                foreach (LabResultJson json in list)
                {
                    // An existing item gets only jg, pj and last_modified changed; its name,
                    // sequence and ids stay as stored.
                    LabOrderItem model = bSjfybjyzjlhyjcmx.GetModel(Czy.yhid, json.key);
                    if (model != null)
                    {
                        //需要先判断是修改／如果是修改记录原值进行日志记录
                        listHymxRz.Add(bSjfybjyzjlhyjcmx.GetModel(Czy.yhid, json.key));
                        model.jg = json.jg;
                        model.pj = json.pj;
                        model.last_modified = DateTime.Now;
                        listHymx.Add(model);
                    }
                    else
                    {
                        // Every "temp" is stripped to recover the catalog id, e.g. "tempA1"
                        // becomes "A1", and it is looked up under this record's yzid.
                        OrderCatalogItemDetail dmxz = bDmxtglyzdmmx.GetModel(Czy.yhid, json.key.Replace("temp", ""), hyjc.yzid);
                        if (dmxz != null)
                        {
                            model = new LabOrderItem();
                            model.yhid = hyjc.yhid;
                            // New items get their own id from GetTableid and inherit yhid, hyid,
                            // jzid and yzid from the parent record, which ties them to it.
                            model.sjid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                            model.hyid = hyjc.hyid;
                            model.jzid = hyjc.jzid;
                            model.yzid = hyjc.yzid;
                            model.xmmc = dmxz.xmmc;
                            // The literal texts "null" and "undefined" sent by the client are
                            // removed from new items only; for example "undefined" becomes "".
                            // Updated items take jg exactly as sent.
                            model.jg = json.jg.Replace("null", "").Replace("undefined", "");
                            model.pj = json.pj;
                            model.xh = json.xh;
                            model.zt = 0;
                            model.dwid = Czy.dwid;
                            model.last_modified = DateTime.Now;
                            listHymx.Add(model);
                        }
                    }
                }
            }
        }
        #endregion

        #region 指标删除
        /// <summary>
        /// 指标删除
        /// </summary>
        /// <returns></returns>
        public string hymxDeleteCallBack()
        {
            try
            {
                // AppCheckOperator sets strCode and strMsg itself when the operator lacks delete
                // rights, and then nothing below runs. Each later check that fails leaves strCode
                // at 400 with its own message.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_fybj_yzjl", "delete", ref strCode, ref strMsg))
                {
                    // The visit must exist and belong to the operator's unit, compared by jzyyid
                    // against dwid.
                    VisitRecord jzMode = bSjfybjjzjl.GetModel(Czy.yhid, requst["jzid"]);
                    if (jzMode != null)
                    {
                        if (jzMode.jzyyid != Czy.dwid)
                        {
                            strMsg = "非本单位数据不能删除";
                        }
                        else
                        {
                            // The order is fetched by yzsjid, the id hymxList returns, not by
                            // yzid.
                            OrderRecord yzModel = bSjfybjyzjl.GetModel(Czy.yhid, requst["yzsjid"]);
                            if (yzModel != null)
                            {
                                // Orders whose process is "已完成" are locked against item deletion.
                                if (yzModel.process == "已完成")
                                {
                                    strMsg = "已完成的医嘱不能删除";
                                }
                                else
                                {
                                    LabOrderItem model = bSjfybjyzjlhyjcmx.GetModel(Czy.yhid, requst["sjid"]);
                                    // The item must belong to this visit and this order, so an
                                    // sjid from another encounter or order is refused even if the
                                    // ids exist.
                                    if (model != null && model.jzid == jzMode.jzid && model.yzid == yzModel.yzid)
                                    {
                                        // The item row is deleted first, and the log entry is then
                                        // written from the copy still held in memory.
                                        bSjfybjyzjlhyjcmx.Delete(Czy.yhid, model.sjid);
                                        bRzsjfybjyzjlhyjcmx.WrieteRz(model, Czy, "delete", "医嘱指标删除");
                                        strCode = JGeneral.StatusCode._200;
                                        strMsg = "医嘱指标删除完成";
                                    }
                                    else
                                    {
                                        strMsg = "没有找到对应的医嘱指标";
                                    }
                                }
                            }
                            else
                            {
                                strMsg = "没有找到对应的医嘱记录";
                            }
                        }
                    }
                    else
                    {
                        strMsg = "没有找到对应的就诊记录";
                    }
                }
            }
            catch (Exception msg)
            {
                strMsg = JGeneral.JString.ReplaceAll(msg.Message.ToString());
            }
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        #endregion

        #region 告病化验结果保存
        /// <summary>
        /// 告病化验结果保存
        /// </summary>
        /// <param name="_yzjl"></param>
        /// <param name="b"></param>
        public void SaveAbnormalResult(OrderRecord _yzjl,DateTime _rq,string list, out bool b, out LabOrderRecord hyjc, out List<LabOrderItem> listHymx, out List<LabOrderItem> listHymxRz)
        {
            // Mirrors hyjcSave's find-or-create step, but fills the record from the operator and
            // _rq instead of request fields, and takes the items from the list argument.
            b = false;
            hyjc = new LabOrderRecord();
            listHymx = new List<LabOrderItem>();
            listHymxRz = new List<LabOrderItem>();
            hyjc = bSjfybjyzjlhyjc.GetModel(Czy.yhid, _yzjl.jzid, _yzjl.yzid);
            if (hyjc == null)
            {
                hyjc = new LabOrderRecord();
                hyjc.yhid = Czy.yhid;
                hyjc.hyid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                hyjc.yzid = _yzjl.yzid;
                hyjc.jzid = _yzjl.jzid;
                hyjc.dwid = Czy.dwid;
                hyjc.zt = 0;
                hyjc.last_modified = DateTime.Now;
                b = true;
            }
            hyjc.jglx = string.IsNullOrEmpty(hyjc.jglx) ? "录入" : hyjc.jglx;
            // The operator is both the executing and the reviewing person, and both times are _rq.
            hyjc.zxysid = Czy.ryid;
            hyjc.zxys = Czy.xm;
            hyjc.zxsj = _rq;
            hyjc.shysid = Czy.ryid;
            hyjc.shys = Czy.xm;
            hyjc.shsj = _rq;
            // The summary result is always set to "异常", overwriting any earlier value.
            hyjc.hyjg = "异常";
            hyjc.last_modified = DateTime.Now;
            if (!string.IsNullOrEmpty(list))
            {
                // The same item rules as hyjcSave apply: existing keys are updated and "temp" keys
                // are created from the catalog.
                WriteResultItems(list, hyjc,out listHymx, out listHymxRz);
            }
        }
        #endregion

        #region 化验结果回传
        /// <summary>
        /// 化验结果回传
        /// </summary>
        /// <param name="res"></param>
        public static void yzjlWriteBack(HttpRequest res)
        {
            // Builds an operator from the request's dwid, yhid and dwmc, with ryid and xm fixed to
            // "admin", for use in lookups and logs.
            string _dwid = res["dwid"];
            string _yhid = res["yhid"];
            string _dwmc = res["dwmc"];
            loginCzy Czy = new loginCzy();
            Czy.yhid = _yhid;
            Czy.dwid = _dwid;
            Czy.dwmc = _dwmc;
            Czy.ryid = "admin";
            Czy.xm = "admin";
            // The work runs in a task that is started and not awaited, so the method returns at
            // once. Exceptions inside are written through WriteExcption and never reach the
            // caller.
            var requestTask = new Task(() =>
            {
                string strMsg = string.Empty;
                try
                {
                    StringBuilder daids = new StringBuilder();
                    // jzjlList must be a JSON array of objects with a daid; an element without
                    // daid throws and is logged by the catch below.
                    JArray jzjllist = JArray.Parse(res["jzjlList"]);
                    if (jzjllist.Count > 0)
                    {
                        foreach (JObject item in jzjllist)
                        {
                            // Each daid is quoted with its quotes doubled. For example, daids a
                            // and b give "'a','b'" after TrimEnd, which becomes the ycfid filter.
                            daids.Append("'" + item["daid"].ToString().Replace("'", "''") + "',");
                        }
                        if (!string.IsNullOrEmpty(daids.ToString()))
                        {
                            List<MaternityBasicRecord> list = CaseFileRepository.GetModelFilter(_yhid, " and ycfid in (" + daids.ToString().TrimEnd(',') + ")");
                            foreach (MaternityBasicRecord model in list)
                            {
                                // Case files are handled one after another in the same task, each
                                // with its own query and updates.
                                hyjgLoad(model, Czy, res);
                            }
                        }
                    }
                }
                catch (Exception err)
                {
                    bRzexcption.WriteExcption("yzjlWriteBack", err, Czy);
                }
            });
            requestTask.Start();
        }
        /// <summary>
        /// 异常指标加载
        /// </summary>
        /// <param name="jbzl"></param>
        public static void hyjgLoad(MaternityBasicRecord jbzl, loginCzy Czy, HttpRequest res)
        {
            // Reads result rows with a non-null jg for this case file, matching daid to ycfid, and
            // for this yhid. Only the listed infection and prenatal-screening ywsx codes are read,
            // and any xmmc containing "总蛋白" is excluded.
            DataTable dt = DbHelper.Query("select * from " + DbHelper.FreeServiceDatabase + ".dbo.vw_fybj_jzjl_hyjg where jg is not null and daid='"+jbzl.ycfid+"' and yhid='"+jbzl.yhid+"' and ywsx in ('HBsAg','HBsAb','HBeAg','HBeAb','HBcAb','TPHA','TP','TPPA','HIV','AFP','FreeβhcG','UE3','PAPP-A','β-HCG','INHA','21三体风险','18三体风险','13三体风险','NTD风险') and xmmc not like '%总蛋白%'").Tables[0];
            dt.Dispose();
            // Screening updates run only when rows exist. GwysAutoJudge is called either way and
            // returns early itself on an empty table.
            if (dt.Rows.Count > 0)
            {
                SbscState(jbzl, dt, Czy, res);
                CsczState(jbzl, dt, Czy);
            }
            GwysAutoJudge(jbzl, dt, Czy, res);
        }

        /// <summary>
        /// Each marker group is selected from dt and sorted by jzrq descending. The screening date
        /// and unit come from the newest row of the first group present, checked in the order HIV,
        /// TP, HBsAg, HBsAb, HBeAg, HBeAb, HBcAb, so a newer HBsAg row does not replace an HIV
        /// date.
        /// </summary>
        public static void SbscState(MaternityBasicRecord jbzl, DataTable dt, loginCzy Czy, HttpRequest res)
        {
            try
            {
                bool boolMs = false;
                DateTime dtMs = DefaultValue.DefaultValueForNullDate;
                string yz = string.Empty;
                int yz2 = DefaultValue.DefaultValueForInt;
                string sd = string.Empty;
                string mzyyid = string.Empty;
                string mzyymc = string.Empty;
                bool isJg = false;
                DataRow[] dr_hiv = dt.Select("ywsx='HIV'", "jzrq desc");//HIV
                // A row counts as positive when jg contains "阳性" or "+"; every "(+)" value already
                // matches the "+" test.
                DataRow[] dr_hiv_yx = dt.Select("ywsx='HIV' and (jg like '%阳性%' or jg like '%+%' or jg like '%(+)%')", "jzrq desc");//HIV
                if (dr_hiv.Length > 0)
                {
                    isJg = true;
                    if (!boolMs)
                    {
                        boolMs = true;
                        dtMs = Convert.ToDateTime(dr_hiv[0]["jzrq"]);
                        mzyyid = dr_hiv[0]["jzyyid"].ToString();
                        mzyymc = dr_hiv[0]["jzyy"].ToString();
                    }
                    // The stored result is the newest positive row's jg text, or "阴性" when there
                    // is none. The confirmed flag needs more than one positive row; for example,
                    // two HIV rows with one "+" give jg "+" and a false flag.
                    jbzl.sbsc_hiv_jg = dr_hiv_yx.Length > 0 ? dr_hiv_yx[0]["jg"].ToString() : "阴性";
                    jbzl.sbsc_hiv_yxqz = dr_hiv_yx.Length > 1 ? true : false;
                }
                DataRow[] dr_tp = dt.Select("ywsx='TPHA' or ywsx='TPPA' or ywsx='TP'", "jzrq desc");//TP
                // TPHA, TPPA and TP are pooled into one syphilis group, so positives from any of
                // them count together.
                DataRow[] dr_tp_yx = dt.Select("(ywsx='TPHA' or ywsx='TPPA'or ywsx='TP') and (jg like '%阳性%' or jg like '%+%' or jg like '%(+)%')", "jzrq desc");//TP
                if (dr_tp.Length > 0)
                {
                    isJg = true;
                    if (!boolMs)
                    {
                        boolMs = true;
                        dtMs = Convert.ToDateTime(dr_tp[0]["jzrq"]);
                        mzyyid = dr_tp[0]["jzyyid"].ToString();
                        mzyymc = dr_tp[0]["jzyy"].ToString();
                    }
                    jbzl.sbsc_tp_jg = dr_tp_yx.Length > 0 ? dr_tp_yx[0]["jg"].ToString() : "阴性";
                    jbzl.sbsc_tp_yxqz = dr_tp_yx.Length > 1 ? true : false;
                }
                DataRow[] dr_hbsag = dt.Select("ywsx='HBsAg'", "jzrq desc");//HBsAg
                DataRow[] dr_hbsab = dt.Select("ywsx='HBsAb'", "jzrq desc");//HBsAb
                DataRow[] dr_hbeag = dt.Select("ywsx='HBeAg'", "jzrq desc");//HBeAg
                DataRow[] dr_hbeab = dt.Select("ywsx='HBeAb'", "jzrq desc");//HBeAb
                DataRow[] dr_hbcab = dt.Select("ywsx='HBcAb'", "jzrq desc");//HBcAb
                DataRow[] dr_hbsag_yx = dt.Select("ywsx='HBsAg' and (jg like '%阳性%' or jg like '%+%' or jg like '%(+)%')", "jzrq desc");//HBsAg
                DataRow[] dr_hbsab_yx = dt.Select("ywsx='HBsAb' and (jg like '%阳性%' or jg like '%+%' or jg like '%(+)%')", "jzrq desc");//HBsAb
                DataRow[] dr_hbeag_yx = dt.Select("ywsx='HBeAg' and (jg like '%阳性%' or jg like '%+%' or jg like '%(+)%')", "jzrq desc");//HBeAg
                DataRow[] dr_hbeab_yx = dt.Select("ywsx='HBeAb' and (jg like '%阳性%' or jg like '%+%' or jg like '%(+)%')", "jzrq desc");//HBeAb
                DataRow[] dr_hbcab_yx = dt.Select("ywsx='HBcAb' and (jg like '%阳性%' or jg like '%+%' or jg like '%(+)%')", "jzrq desc");//HBcAb
                if (dr_hbsag.Length > 0)
                {
                    isJg = true;
                    if (!boolMs)
                    {
                        boolMs = true;
                        dtMs = Convert.ToDateTime(dr_hbsag[0]["jzrq"]);
                        mzyyid = dr_hbsag[0]["jzyyid"].ToString();
                        mzyymc = dr_hbsag[0]["jzyy"].ToString();
                    }
                    jbzl.sbsc_hbsag = dr_hbsag_yx.Length > 0 ? dr_hbsag_yx[0]["jg"].ToString() : "阴性";
                }
                if (dr_hbsab.Length > 0)
                {
                    isJg = true;
                    if (!boolMs)
                    {
                        boolMs = true;
                        dtMs = Convert.ToDateTime(dr_hbsab[0]["jzrq"]);
                        mzyyid = dr_hbsab[0]["jzyyid"].ToString();
                        mzyymc = dr_hbsab[0]["jzyy"].ToString();
                    }
                    jbzl.sbsc_hbsab = dr_hbsab_yx.Length > 0 ? dr_hbsab_yx[0]["jg"].ToString() : "阴性";
                }
                if (dr_hbeag.Length > 0)
                {
                    isJg = true;
                    if (!boolMs)
                    {
                        boolMs = true;
                        dtMs = Convert.ToDateTime(dr_hbeag[0]["jzrq"]);
                        mzyyid = dr_hbeag[0]["jzyyid"].ToString();
                        mzyymc = dr_hbeag[0]["jzyy"].ToString();
                    }
                    jbzl.sbsc_hbeag = dr_hbeag_yx.Length > 0 ? dr_hbeag_yx[0]["jg"].ToString() : "阴性";
                }
                if (dr_hbeab.Length > 0)
                {
                    isJg = true;
                    if (!boolMs)
                    {
                        boolMs = true;
                        dtMs = Convert.ToDateTime(dr_hbeab[0]["jzrq"]);
                        mzyyid = dr_hbeab[0]["jzyyid"].ToString();
                        mzyymc = dr_hbeab[0]["jzyy"].ToString();
                    }
                    jbzl.sbsc_hbeab = dr_hbeab_yx.Length > 0 ? dr_hbeab_yx[0]["jg"].ToString() : "阴性";
                }
                if (dr_hbcab.Length > 0)
                {
                    isJg = true;
                    if (!boolMs)
                    {
                        boolMs = true;
                        dtMs = Convert.ToDateTime(dr_hbcab[0]["jzrq"]);
                        mzyyid = dr_hbcab[0]["jzyyid"].ToString();
                        mzyymc = dr_hbcab[0]["jzyy"].ToString();
                    }
                    jbzl.sbsc_hbcab = dr_hbcab_yx.Length > 0 ? dr_hbcab_yx[0]["jg"].ToString() : "阴性";
                }
                // The hepatitis B confirmed flag is set from HBsAg, HBeAg, HBeAb and HBcAb
                // positives, each needing more than one row; HBsAb positives are not counted. It
                // is recalculated on every run.
                if (dr_hbsag_yx.Length > 1 || dr_hbeag_yx.Length > 1 || dr_hbeab_yx.Length > 1 || dr_hbcab_yx.Length > 1)
                {
                    jbzl.sbsc_yg_yxqz = true;
                }
                else
                {
                    jbzl.sbsc_yg_yxqz = false;
                }
                // The screening date, gestation outputs and unit are written only the first time.
                // When sbsc is already true they are kept, while the marker results above still
                // refresh.
                if (boolMs && !jbzl.sbsc)
                {
                    // GetYzNlYl derives yz, yz2 and sd from mcyj and the screening date, and these
                    // fill sbsc_yz, sbsc_yz2 and sbsc_scsd.
                    JString.GetYzNlYl("yz", jbzl.mcyj, dtMs, out yz, out yz2, out sd);
                    jbzl.sbsc = true;
                    jbzl.sbsc_scrq = dtMs;
                    jbzl.sbsc_yz = yz;
                    jbzl.sbsc_yz2 = yz2;
                    jbzl.sbsc_scsd = sd;
                    jbzl.sbsc_scdwid = mzyyid;
                    jbzl.sbsc_scdwmc = mzyymc;
                }
                // The case file is saved only when some marker row existed. The stored copy is
                // read before Update so that the log entry holds the previous values.
                if (isJg)
                {
                    MaternityBasicRecord _mode = CaseFileRepository.GetModel(jbzl.yhid, jbzl.ycfid);
                    CaseFileRepository.Update(jbzl);
                    bRzsjycfjbzl.WrieteRz(_mode, Czy, "edit", "三病结果自动更新");
                }
            }
            catch (Exception err)
            {
                // Errors are logged under the three-disease tag and do not stop CsczState or
                // GwysAutoJudge from running.
                bRzexcption.WriteExcption("hyjgLoad[三病判断]", err, Czy);
            }
        }
        /// <summary>
        /// Works only when AFP rows exist. The newest AFP row identifies the screening record by
        /// ycfid, jzrq as scrq, and jzid as both jzid and dybid. A match is updated; otherwise a
        /// record is built from that row.
        /// </summary>
        public static void CsczState(MaternityBasicRecord jbzl, DataTable dt, loginCzy Czy)
        {
            try
            {
                ArrayList array = new ArrayList();
                DataRow[] dr_AFP = dt.Select("ywsx='AFP'", "jzrq desc");
                DataRow[] dr_fhcg = dt.Select("ywsx='FreeβhcG'", "jzrq desc");
                DataRow[] dr_ue3 = dt.Select("ywsx='UE3'", "jzrq desc");
                DataRow[] dr_paa = dt.Select("ywsx='PAPP-A'", "jzrq desc");
                DataRow[] dr_108 = dt.Select("ywsx='β-HCG'", "jzrq desc");
                DataRow[] dr_inh = dt.Select("ywsx='INHA'", "jzrq desc");
                DataRow[] dr_21 = dt.Select("ywsx='21三体风险'", "jzrq desc");
                DataRow[] dr_18 = dt.Select("ywsx='18三体风险'", "jzrq desc");
                DataRow[] dr_13 = dt.Select("ywsx='13三体风险'", "jzrq desc");
                DataRow[] dr_ntd = dt.Select("ywsx='NTD风险'", "jzrq desc");
                string yz = string.Empty;
                int yz2 = 0;
                string sd = string.Empty;
                if (dr_AFP.Length > 0)
                {
                    bool isAdd = false;
                    PrenatalMeasurement model = new PrenatalMeasurement();
                    List<PrenatalMeasurement> list = bSjycfcscz.GetModelFilter(Czy.yhid, " and ycfid='" + jbzl.ycfid + "' and scrq='" + dr_AFP[0]["jzrq"]?.ToString() + "' and jzid='" + dr_AFP[0]["jzid"]?.ToString() + "' and dyb='sj_fybj_jzjl' and dybid='" + dr_AFP[0]["jzid"]?.ToString() + "'");
                    if (list.Count > 0)
                    {
                        model = list[0];
                        // For an existing record the log SQL is built before any field changes, so
                        // it holds the old values.
                        array.Add(bRzsjycfcscz.WrieteRzSql(model, Czy, "edit", "产筛结果自动分析"));
                    }
                    else
                    {
                        isAdd = true;
                        model.yhid = Czy.yhid;
                        model.csid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                        model.jzid = dr_AFP[0]["jzid"].ToString();
                        model.ycfid = dr_AFP[0]["ycfid"].ToString();
                        model.dyb = "sj_fybj_jzjl";
                        model.dybid = dr_AFP[0]["jzid"].ToString();
                        model.dwid = Czy.dwid;
                        model.zt = 0;
                        model.zdlb = "产前筛查";
                        model.scrq = Convert.ToDateTime(dr_AFP[0]["jzrq"]);
                        JString.GetYzNlYl("yz", jbzl.mcyj, model.scrq, out yz, out yz2, out sd);
                        model.scsd = sd;
                        // Missing sample time, reviewer or report date fall back to the visit date
                        // or the visiting doctor, so these fields are never left null.
                        model.cysj = dr_AFP[0]["zxsj"] is DBNull ? Convert.ToDateTime(dr_AFP[0]["jzrq"]) : Convert.ToDateTime(dr_AFP[0]["zxsj"]);
                        model.cyyz = yz;
                        model.cyyz2 = Convert.ToByte(yz2);
                        model.ybzt = "合格";
                        // The screening number is "209" followed by the visit time as yyMMddHHmm
                        // and a four-character value from GetRandom.
                        model.scbh = "209" + Convert.ToDateTime(dr_AFP[0]["jzrq"]).ToString("yyMMddHHmm") + JString.GetRandom(4);
                        model.jcyyid = dr_AFP[0]["jzyyid"].ToString();
                        UnitCode dwModel = OrgUnitLogic.GetModel(Czy.yhid, model.jcyyid);
                        if (dwModel != null)
                        {
                            model.jcyy = dwModel.mc;
                        }
                        model.jcryid = dr_AFP[0]["jzysid"].ToString();
                        StaffCode rydm = StaffCodeLogic.GetModel(Czy.yhid, model.jcryid);
                        if (rydm != null)
                        {
                            model.jcry = rydm.xm;
                        }
                        model.shryid = dr_AFP[0]["shysid"] is DBNull ? dr_AFP[0]["jzysid"].ToString() : dr_AFP[0]["shysid"].ToString();
                        rydm = StaffCodeLogic.GetModel(Czy.yhid, model.shryid);
                        if (rydm != null)
                        {
                            model.shry = rydm.xm;
                        }
                        model.bgrq = dr_AFP[0]["last_modified"] is DBNull ? Convert.ToDateTime(dr_AFP[0]["jzrq"]) : Convert.ToDateTime(dr_AFP[0]["last_modified"]);
                    }
                    // The screened items list names every marker group that has rows; for example,
                    // AFP and UE3 rows give "AFP,μE3".
                    model.fxjs = "21-三体风险,18-三体风险,神经管缺陷风险,年龄组风险";
                    string scxm = string.Empty;
                    if (dr_AFP.Length > 0)
                    {
                        scxm += "AFP,";
                    }
                    if (dr_fhcg.Length > 0)
                    {
                        scxm += "Free β hCG,";
                    }
                    if (dr_ue3.Length > 0)
                    {
                        scxm += "μE3,";
                    }
                    if (dr_paa.Length > 0)
                    {
                        scxm += "PAPP-A,";
                    }
                    if (dr_108.Length > 0)
                    {
                        scxm += "BHCG,";
                    }
                    if (dr_inh.Length > 0)
                    {
                        scxm += "血清抑制素A,";
                    }
                    model.scxm = scxm.TrimEnd(',');
                    // Each risk result is filled only while empty, so a result already saved or
                    // entered by hand is not recalculated.
                    if (dr_21.Length > 0 && string.IsNullOrEmpty(model.fxl_21_jg))
                    {
                        model.fxl_21_h = "低风险＜1:500，临界风险1: 500 - 1:270，高风险≥1:270";
                        model.fxl_21_l = dr_21[0]["jg"].ToString();
                        // "1/300" or "1:300" both become 300. A value of 270 or below is high,
                        // above 500 is low, and anything between is borderline; for example, 300
                        // gives "临界风险". Text that is not an integer throws, and the outer catch
                        // logs it with nothing saved.
                        int fxz = Convert.ToInt32(model.fxl_21_l.Replace("1/", "").Replace("1:", ""));
                        model.fxl_21_jg = fxz <= 270 ? "高风险" : fxz > 500 ? "低风险" : "临界风险";
                    }
                    if (dr_18.Length > 0 && string.IsNullOrEmpty(model.fxl_18_jg))
                    {
                        model.fxl_18_h = "低风险＜1:1000，临界风险1:350-1:1000，高风险≥1:350";
                        model.fxl_18_l = dr_18[0]["jg"].ToString();
                        int fxz = Convert.ToInt32(model.fxl_18_l.Replace("1/", "").Replace("1:", ""));
                        // Uses the 350 and 1000 cut-offs; for example, "1:400" gives borderline
                        // and "1:1200" gives low.
                        model.fxl_18_jg = fxz <= 350 ? "高风险" : fxz > 1000 ? "低风险" : "临界风险";
                    }
                    if (dr_13.Length > 0 && string.IsNullOrEmpty(model.fxl_13_jg))
                    {
                        model.fxl_13_h = "低风险＜1:1000，临界风险1:350-1:1000，高风险≥1:350";
                        model.fxl_13_l = dr_13[0]["jg"].ToString();
                        int fxz = Convert.ToInt32(model.fxl_13_l.Replace("1/", "").Replace("1:", ""));
                        model.fxl_13_jg = fxz <= 350 ? "高风险" : fxz > 1000 ? "低风险" : "临界风险";
                    }
                    if (dr_ntd.Length > 0 && string.IsNullOrEmpty(model.fxl_ntd_jg))
                    {
                        model.fxl_ntd_h = "低风险＜2.5，高风险≥2.5";
                        model.fxl_ntd_l = dr_ntd[0]["jg"].ToString();
                        // The NTD value is parsed as a double and compared with 2.5; for example,
                        // "1.8" gives low and "2.5" gives high.
                        double fxz = Convert.ToDouble(model.fxl_ntd_l.Replace("1/", "").Replace("1:", ""));
                        model.fxl_ntd_jg = fxz < 2.5 ? "低风险" : "高风险";
                    }
                    if (string.IsNullOrEmpty(model.fxl_nlz_jg))
                    {
                        model.fxl_nlz_h = "＜35岁";
                        model.fxl_nlz_l = jbzl.nl.ToString();
                        // Age risk is high from 35 upward, based on the case file's nl.
                        model.fxl_nlz_jg = jbzl.nl < 35 ? "低风险" : "高风险";
                    }
                    if (string.IsNullOrEmpty(model.scjg))
                    {
                        // All four low gives low. Otherwise any high gives high, and any
                        // borderline among 21, 18 and 13 also gives high. Anything else is low;
                        // for example, with NTD unset and the other three low, the result is low.
                        model.scjg = (model.fxl_21_jg == "低风险" && model.fxl_18_jg == "低风险" && model.fxl_13_jg == "低风险" && model.fxl_ntd_jg == "低风险") ? "低风险" :
                                    (model.fxl_21_jg == "高风险" || model.fxl_18_jg == "高风险" || model.fxl_13_jg == "高风险" || model.fxl_ntd_jg == "高风险") ? "高风险" :
                                    (model.fxl_21_jg == "临界风险" || model.fxl_18_jg == "临界风险" || model.fxl_13_jg == "临界风险") ? "高风险" : "低风险";
                    }
                    if (string.IsNullOrEmpty(model.lcjy))
                    {
                        model.lcjy = "无";
                    }
                    model.last_modified = DateTime.Now;
                    // A new record is added and then its add log is queued; an existing record is
                    // updated and its log was queued earlier.
                    if (isAdd)
                    {
                        bSjycfcscz.Add(model);
                        array.Add(bRzsjycfcscz.WrieteRzSql(model, Czy, "add", "产筛结果自动分析"));
                    }
                    else
                    {
                        bSjycfcscz.Update(model);
                    }
                    if (array.Count > 0)
                    {
                        try
                        {
                            // The queued log statements run in their own transaction after the
                            // record write, so a failure here is logged under "CsczState" and
                            // leaves the record write in place.
                            DbHelper.ExecuteSqlTran(array);
                        }
                        catch (Exception err)
                        {
                            bRzexcption.WriteExcption("CsczState", err, Czy);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                bRzexcption.WriteExcption("hyjgLoad[产筛判断]", err, Czy);
            }

        }
        /// <summary>
        /// 高危妊娠判断
        /// </summary>
        /// <param name="jbzl"></param>
        /// <param name="dt"></param>
        public static void GwysAutoJudge(MaternityBasicRecord jbzl, DataTable dt, loginCzy Czy, HttpRequest res)
        {
            // Nothing is judged without result rows.
            if (dt.Rows.Count == 0)
            {
                return;
            }
            // Date, doctor and unit come from the first row in the order the query returned them.
            DateTime rq = Convert.ToDateTime(dt.Rows[0]["jzrq"]);
            string ys = dt.Rows[0]["jzys"].ToString();
            string ysid = dt.Rows[0]["jzysid"].ToString();
            string dwmc = dt.Rows[0]["jzyy"].ToString();
            string dwid = dt.Rows[0]["jzyyid"].ToString();
            string yz = string.Empty;
            int yz2 = DefaultValue.DefaultValueForInt;
            string sd = string.Empty;
            JString.GetYzNlYl("yz", jbzl.mcyj, rq, out yz, out yz2, out sd);
            ConsultationObject obj = new ConsultationObject();
            // A default null date is replaced by the current time.
            obj.rq = rq == DefaultValue.DefaultValueForNullDate ? DateTime.Now : rq;
            obj.ys = ys;
            obj.ysid = ysid;
            obj.dwmc = dwmc;
            obj.dwid = dwid;
            // When ckdj is set, the interval is counted in days from ckdj_fmrq with unit "天";
            // otherwise it is gestation counted from mcyj with unit "周".
            if (jbzl.ckdj)
            {
                obj.yzdw = "天";
                JString.GetYzNlYl("day", jbzl.ckdj_fmrq, rq, out yz, out yz2, out sd);
                obj.yz = yz;
            }
            else
            {
                obj.yzdw = "周";
                JString.GetYzNlYl("yz", jbzl.mcyj, rq, out yz, out yz2, out sd);
                obj.yz = yz;
            }
            // The judging and saving are handed to GwycfHandler.gwycfSaveTask with the case file
            // and the built consultation object.
            GwycfHandler jb = new GwycfHandler(res, Czy);
            jb.gwycfSaveTask(jbzl, obj);
        }
        #endregion

    }
}
