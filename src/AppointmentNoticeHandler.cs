/*
 * Handles appointment-notice requests for one logged-in Czy, reading parameters from the HTTP
 * request held in requst. Each public callback checks the Czy's permission on the table
 * sj_fybj_yytz, reads or builds notice records and their item lines, writes them, and returns a
 * status envelope from JString.CallBackCode. The instance fields are shared state: strCode starts
 * at 400 and becomes 200 only on a success branch, strMsg carries the message, and _json is filled
 * only by yytzInit. The constructor must run first because it resolves Czy. The SaveAppointment
 * overloads and yytzListWrite only build models, leaving persistence to their callers.
 */
using JGeneral;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Threading.Tasks;
using System.Web;

namespace AppYcf
{
    /// <summary>
    /// 诊疗预约
    /// </summary>
    public class AppointmentNoticeHandler
    {
        /// <summary>
        /// Supplies the yhid, dwid, ryid and dwmc that scope every lookup and fill new records.
        /// </summary>
        private Data2.loginCzy Czy;
        private HttpRequest requst;
        /// <summary>
        /// Starts at 400 in the constructor and is set to 200 only on a success branch, so any
        /// early exit or exception reports 400.
        /// </summary>
        private string strCode = String.Empty;
        /// <summary>
        /// In yytzSaveCallBack a non-empty value is the failure signal that stops any write, so a
        /// validation step only has to set it.
        /// </summary>
        private string strMsg = String.Empty;
        /// <summary>
        /// Only yytzInit appends to this, so the other callbacks return an empty data part.
        /// </summary>
        private System.Text.StringBuilder _json = new System.Text.StringBuilder();

        /// <summary>
        /// When _Czy is null, the Czy is loaded from the czyid and czy_ksid request parameters.
        /// Otherwise it is cast directly, which throws if the object is of another type.
        /// </summary>
        public AppointmentNoticeHandler(System.Web.HttpRequest res, object _Czy)
        {
            requst = res;
            strCode = JGeneral.StatusCode._400;
            strMsg = String.Empty;

            if (_Czy != null)
            {
                Czy = (Data2.loginCzy)_Czy;
            }
            else
            {
                Czy = DataAccess.bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside a quoted SQL literal, e.g. O'Neil
        /// becomes O''Neil. Null is returned as null, and string concatenation turns it into empty
        /// text.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
       
        /// <summary>
        /// Finds the open notice for dyb/dybid or builds a new one, then fills it from the request.
        /// It can also update a linked prenatal checkup and upsert item lines from the list
        /// parameter. Only after all statements are queued does it validate; any message set there
        /// discards everything queued.
        /// </summary>
        public string yytzSaveCallBack()
        {
            try
            {
                // A missing or empty mkid becomes "204", which selects the branch below that
                // composes the notice text.
                string dyb = requst["dyb"], //预约来源对应表
                dybid = requst["dybid"], //预约来源对应表id
                yyfl = requst["yyfl"], //预约分类
                daid = requst["daid"], //档案id
                mkid = string.IsNullOrEmpty(requst["mkid"]) ? "204" : requst["mkid"];
                // arr holds data statements and ListRz holds log statements. Nothing runs until
                // validation has passed.
                ArrayList arr = new ArrayList();
                ArrayList ListRz = new ArrayList();
                // True only for a newly built notice. At the end it chooses AddSql over UpdateSql.
                bool flag = false;
                // Requires "add" permission. When the check fails it may fill strCode and strMsg
                // through ref, and the method goes straight to the response.
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_fybj_yytz", "add", ref strCode, ref strMsg))
                {
                    Data2.AppointmentNotice  yytzModel = new Data2.AppointmentNotice ();

                    // Only notices that are not closed, expired or arrived are matched. Because of
                    // the yyrq desc order, the latest one is reused when several match.
                    List<Data2.AppointmentNotice> listYyms = DataAccess.bSjfybjyytz.GetModelFilter(Czy.yhid, " and dyb='" + SqlText(dyb) + "' and dybid='" + SqlText(dybid) + "' and gb=0 and gq=0 and yd=0 order by yyrq desc");
                    if (listYyms.Count > 0)
                    {
                        yytzModel = listYyms[0];
                        // The log statement is built here, before the request values below are
                        // applied to the model.
                        ListRz.Add(DataAccess.bRzsjfybjyytz.WrieteRzSql(yytzModel, Czy, "add", "更新预约通知"));
                    }
                    else
                    {
                        yytzModel = new Data2.AppointmentNotice();
                        yytzModel.yhid = Czy.yhid;
                        // The new notice id comes from GetTableid keyed by the Czy's dwid.
                        yytzModel.yyid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                        yytzModel.dyb = dyb;
                        yytzModel.dybid = dybid;
                        yytzModel.yyfl = yyfl;
                        yytzModel.daid = daid;
                        yytzModel.yd = false;
                        yytzModel.gb = false;
                        yytzModel.send = false;
                        yytzModel.gq = false;
                        yytzModel.dwid = Czy.dwid;
                        yytzModel.zt = 0;
                        flag = true;
                    }

                    // For each field, an absent parameter keeps the stored value. yyrq is
                    // converted from GMT text with GMTToLocal.
                    yytzModel.yyrq = requst["yyrq"] == null ? yytzModel.yyrq : JString.GMTToLocal(requst["yyrq"]);
                    // An absent yyrq_sj keeps the stored slot. If the stored slot is empty, the
                    // default slot text is used.
                    yytzModel.yyrq_sj = requst["yyrq_sj"] == null ? (string.IsNullOrEmpty(yytzModel.yyrq_sj)?"上午":yytzModel.yyrq_sj) : Convert.ToString(requst["yyrq_sj"]);
                    // Must follow the yyrq assignment, because the weekday is derived from it when
                    // yyrq_xqi is absent. The "d" format gives Sunday 0 to Saturday 6, e.g. a
                    // Wednesday date gives 3.
                    yytzModel.yyrq_xqi = requst["yyrq_xqi"] == null ? Convert.ToByte(yytzModel.yyrq.DayOfWeek.ToString("d")) : Convert.ToByte(requst["yyrq_xqi"]);
                    // Unlike the other fields, an empty yyrq_jgts is treated like an absent one.
                    // Non-numeric text throws and ends in the catch.
                    yytzModel.yyrq_jgts = (requst["yyrq_jgts"] != null && !string.IsNullOrEmpty(requst["yyrq_jgts"])) ? Convert.ToInt32(requst["yyrq_jgts"]) : yytzModel.yyrq_jgts;
                    yytzModel.yyrq_sd_value = requst["yyrq_sd_value"] == null ? yytzModel.yyrq_sd_value : Convert.ToString(requst["yyrq_sd_value"]);
                    
                    yytzModel.wxts = requst["wxts"] == null ? yytzModel.wxts : Convert.ToString(requst["wxts"]);
                    yytzModel.xxtx = requst["xxtx"] == null ? yytzModel.xxtx : Convert.ToBoolean(requst["xxtx"]);
                    // Only for module 204 is the notice text yylr rebuilt here. If no case file is
                    // found for daid, the greeting name stays empty.
                    if (mkid == "204")
                    {
                        string khxm = string.Empty;
                        Data2.MaternityBasicRecord ycfModel = DataAccess.CaseFileRepository.GetModel(Czy.yhid, daid);
                        if(ycfModel!=null)
                        {
                            khxm = ycfModel.xm;
                        }
                        // Here an absent parameter resets the unit and the sd prefix to their
                        // defaults instead of keeping the stored values.
                        yytzModel.yyrq_sd_unit = requst["yyrq_sd_unit"] == null ? "周" : Convert.ToString(requst["yyrq_sd_unit"]);
                        yytzModel.yyrq_sd = requst["yyrq_sd"] == null ? "孕" : Convert.ToString(requst["yyrq_sd"]);
                        string wxts = string.IsNullOrEmpty(yytzModel.wxts) ? "保持良好睡眠习惯" : yytzModel.wxts;
                        // The date uses the given pattern and is followed by the slot and
                        // Czy.dwmc. The prefix, value and unit are then joined, e.g. "孕", "28" and
                        // "周" give "孕28周", followed by yyfl and the tip. An empty wxts gets the
                        // default tip.
                        yytzModel.yylr = khxm + "您好!为了您和宝宝的健康,请您于" + yytzModel.yyrq.ToString("yyyy年MM月dd日") + yytzModel.yyrq_sj + "到" + Czy.dwmc + "进行"+ yytzModel.yyrq_sd + yytzModel.yyrq_sd_value + yytzModel.yyrq_sd_unit + yytzModel.yyfl + "(温馨提示：" + wxts + ")";
                    }
                    
                    yytzModel.last_modified = DateTime.Now;

                    // Uses the notice's own dyb, which for a reused notice is the stored one. The
                    // checkup's log is built before its date, slot and weekday are overwritten
                    // with the notice's values.
                    if (yytzModel.dyb == "sj_ycf_cqjc")
                    {
                        Data2.PrenatalCheckup cqjcmodel = DataAccess.PrenatalCheckRepository.GetModel(Czy.yhid, dybid);
                        if (cqjcmodel != null)
                        {
                            ListRz.Add(DataAccess.bRzsjycfcqjc.WrieteRzSql(cqjcmodel, Czy, "edit", "预约日期提交"));
                            cqjcmodel.yyrq = yytzModel.yyrq;
                            cqjcmodel.yyrq_sjd = yytzModel.yyrq_sj;
                            cqjcmodel.yyrq_xqi = yytzModel.yyrq_xqi;
                            arr.Add(DataAccess.PrenatalCheckRepository.UpdateSql(cqjcmodel));
                        }
                    }

                    // list is a JSON array of items with key, yzid and bzsm. A key that matches an
                    // existing line's sjid updates that line; otherwise a new line is created
                    // under this notice's yyid.
                    if (!string.IsNullOrEmpty(requst["list"]))
                    {
                        List<Data2.yytzJson> json = JsonHelper.DeserializeJsonToList<Data2.yytzJson>(requst["list"]);
                        foreach (Data2.yytzJson item in json)
                        {
                            Data2.sj_fybj_yytz_yyqd Model = DataAccess.bSjfybjyytzyyqd.GetModel(Czy.yhid, item.key);
                            bool flag1 = false;
                            if (Model != null)
                            {
                                // For an existing line the log is built before changes. For a new
                                // line, the log is queued after its AddSql.
                                ListRz.Add(DataAccess.bRzsjfybjyytzyyqd.WrieteRzSql(Model, Czy, "edit", "预约更新"));
                            }
                            else
                            {
                                Model = new Data2.sj_fybj_yytz_yyqd();
                                Model.yhid = Czy.yhid;
                                // The new line id comes from GetTableid keyed by yhid, not by dwid
                                // as for the notice.
                                Model.sjid = JDBGeneral.JImportData.GetTableid(Czy.yhid);
                                Model.yyid = yytzModel.yyid;
                                Model.yzid = item.yzid;
                                Model.dwid = Czy.dwid;
                                Model.zt = 0;
                                flag1 = true;
                            }
                            // An empty bzsm in the item keeps the stored note. An existing line's
                            // yzid is never changed here.
                            Model.bzsm = string.IsNullOrEmpty(item.bzsm) ? Model.bzsm : Convert.ToString(item.bzsm);
                            Model.last_modified = DateTime.Now;

                            if (flag1)
                            {
                                arr.Add(DataAccess.bSjfybjyytzyyqd.AddSql(Model));
                                ListRz.Add(DataAccess.bRzsjfybjyytzyyqd.WrieteRzSql(Model, Czy, "add", "预约新增"));
                            }
                            else
                            {
                                arr.Add(DataAccess.bSjfybjyytzyyqd.UpdateSql(Model));       
                            }
                        }
                    }

                    // A result above -1 means now is at or after yyrq, so only a strictly future
                    // date passes. A new notice saved without yyrq keeps the default DateTime and
                    // is rejected here. The checks are exclusive, so only the first failing one
                    // sets the message.
                    if (System.DateTime.Compare(DateTime.Now, yytzModel.yyrq) > -1)
                    {
                        strMsg = "预约日期不能小于当前日期";
                    }
                    else if (yytzModel.yd == true)
                    {
                        strMsg = "已到达预约就诊不能修改";
                    }
                    else if (yytzModel.gb == true)
                    {
                        strMsg = "已关闭预约就诊不能修改";
                    }
                    else if (yytzModel.gq == true)
                    {
                        strMsg = "已过期预约就诊不能修改";
                    }
                    else
                    {
                        // Applies only when every state check passed and the source is a visit
                        // record. The Czy's ryid must equal the record's zdysid, and a missing
                        // visit record skips this check.
                        if (dyb == "sj_fybj_jzjl")
                        {
                            Data2.VisitRecord jzmodel = DataAccess.bSjfybjjzjl.GetModel(Czy.yhid,dybid);
                            if (jzmodel != null)
                            {
                                if (jzmodel.zdysid != Czy.ryid)
                                {
                                    strMsg = "非诊断医生不能预约";
                                }
                            }
                        }
                    }
                    

                    // An empty strMsg is the single gate for writing.
                    if (string.IsNullOrEmpty(strMsg))
                    {
                        // The notice insert or update is queued last in arr, after the checkup and
                        // item-line statements.
                        if (flag)
                        {
                            arr.Add(DataAccess.bSjfybjyytz.AddSql(yytzModel));
                            ListRz.Add(DataAccess.bRzsjfybjyytz.WrieteRzSql(yytzModel, Czy, "add", "新建预约通知"));
                        }
                        else
                        {
                            arr.Add(DataAccess.bSjfybjyytz.UpdateSql(yytzModel));                           
                        }

                        // All queued data statements run in one transaction. If it throws, the
                        // catch sets the message and strCode stays 400.
                        JDBGeneral.DbHelper.ExecuteSqlTran(arr);
                        strCode = StatusCode._200;
                        strMsg = "预约提交成功";

                        // The logs run on a separate task after success is recorded. A failure
                        // there is only written through WriteExcption and never changes the
                        // response.
                        Task taskRz = new Task(() =>
                        {
                            try
                            {
                                JDBGeneral.DbHelper.ExecuteSqlTran(ListRz);
                            }
                            catch (Exception ex)
                            {
                                DataAccess.bRzexcption.WriteExcption("yytzSaveCallBack", ex, Czy);
                            }
                        });
                        taskRz.Start();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception message, passed through ReplaceAll, becomes the response message.
                strMsg = ex.Message.ToString().ReplaceAll();
            }
            // _json is empty here, so the data part of the envelope is empty.
            string json1 = JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
            return json1;
        }
        /// <summary>
        /// Unlike yytzSaveCallBack, the lookup matches any zt=0 notice regardless of its closed,
        /// expired or arrived flags. b is false when a stored notice is reused and true when a new
        /// one is built. The model is filled from the request but not written, so the caller uses b
        /// to choose insert or update.
        /// </summary>
        public Data2.AppointmentNotice SaveAppointment(string dyb, string dybid, string yyfl, string daid,out bool b)
        {
            b = true;

            Data2.AppointmentNotice model=new Data2.AppointmentNotice();
            // GetSingle yields the yyid of one matching row or null when none matches.
            object id = JDBGeneral.DbHelper.GetSingle("select yyid from " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_yytz where zt=0 and dyb='" + SqlText(dyb) + "' and dybid='" + SqlText(dybid) + "' and yhid='" + Czy.yhid + "'");
            if (id != null)
            {
                model = DataAccess.bSjfybjyytz.GetModel(Czy.yhid, id.ToString());
                b = false;      
            }
            else
            {
                model.yhid = Czy.yhid;
                model.yyid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                model.dyb = dyb; 
                model.dybid = dybid; 
                model.yyfl = yyfl; 
                model.daid = daid; 
                model.yd = false;
                model.gb = false;
                model.send = false;
                model.gq = false;
                model.dwid = Czy.dwid;
                model.zt = 0;
            }
            yytzWriteModel(model);
            
            return model;
        }

        /// <summary>
        /// Same find-or-build flow as the instance overload, but with explicit yhid and dwid and
        /// with field values taken from a JSON body instead of the request.
        /// </summary>
        public static Data2.AppointmentNotice SaveAppointment(JObject ObjBody,string yhid,string dwid,string dyb, string dybid, string yyfl, string daid, out bool b)
        {
            b = true;

            Data2.AppointmentNotice model = new Data2.AppointmentNotice();
            object id = JDBGeneral.DbHelper.GetSingle("select yyid from " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_yytz where zt=0 and dyb='" + SqlText(dyb) + "' and dybid='" + SqlText(dybid) + "' and yhid='" + SqlText(yhid) + "'");
            if (id != null)
            {
                model = DataAccess.bSjfybjyytz.GetModel(yhid, id.ToString());
                b = false;
            }
            else
            {
                model.yhid = yhid;
                model.yyid = JDBGeneral.JImportData.GetTableid(dwid);
                model.dyb = dyb;
                model.dybid = dybid;
                model.yyfl = yyfl;
                model.daid = daid;
                model.yd = false;
                model.gb = false;
                model.send = false;
                model.gq = false;
                model.dwid = dwid;
                model.zt = 0;
            }
            yytzWriteModel(ObjBody, model);

            return model;
        }

        /// <summary>
        /// Unlike the save callback, yyrq_sd and yyrq_sd_unit keep their stored values before
        /// falling back to defaults, and yylr is taken as sent rather than composed. yyrq_jgts is
        /// not touched.
        /// </summary>
        private void yytzWriteModel(Data2.AppointmentNotice model)
        {
            // yyrq must be set first, because yyrq_xqi below is derived from it when absent.
            model.yyrq = requst["yyrq"] == null ? model.yyrq : JString.GMTToLocal(requst["yyrq"]);
            model.yyrq_sj = requst["yyrq_sj"] == null ? (string.IsNullOrEmpty(model.yyrq_sj)?"上午":model.yyrq_sj) : Convert.ToString(requst["yyrq_sj"]);
            model.yyrq_xqi = requst["yyrq_xqi"] == null ? Convert.ToByte(model.yyrq.DayOfWeek.ToString("d")) : Convert.ToByte(requst["yyrq_xqi"]);
            model.yyrq_sd = requst["yyrq_sd"] == null ? (string.IsNullOrEmpty(model.yyrq_sd)? "孕" : model.yyrq_sd) : Convert.ToString(requst["yyrq_sd"]);
            model.yyrq_sd_value = requst["yyrq_sd_value"] == null ? model.yyrq_sd_value : Convert.ToString(requst["yyrq_sd_value"]);
            model.yyrq_sd_unit = requst["yyrq_sd_unit"] == null ? (string.IsNullOrEmpty(model.yyrq_sd_unit) ? "周" : model.yyrq_sd_unit) : Convert.ToString(requst["yyrq_sd_unit"]);
            model.wxts = requst["wxts"] == null ? model.wxts : Convert.ToString(requst["wxts"]);
            model.xxtx = requst["xxtx"] == null ? model.xxtx : Convert.ToBoolean(requst["xxtx"]);
            // An absent yylr keeps the stored text. No text is generated here.
            model.yylr = requst["yylr"] == null ? model.yylr : Convert.ToString(requst["yylr"]);
            model.last_modified = DateTime.Now;
        }

        /// <summary>
        /// Same fields and fallbacks as the request version, but read from a JObject. yyrq is
        /// parsed with Convert.ToDateTime rather than GMTToLocal.
        /// </summary>
        private static void yytzWriteModel(JObject ObjBody,Data2.AppointmentNotice model)
        {
            // An empty yyrq value keeps the stored date, as an absent property does.
            model.yyrq = ObjBody["yyrq"] == null ? model.yyrq : (string.IsNullOrEmpty(ObjBody["yyrq"].ToString())? model.yyrq : Convert.ToDateTime(ObjBody["yyrq"]));
            model.yyrq_sj = ObjBody["yyrq_sj"] == null ? (string.IsNullOrEmpty(model.yyrq_sj) ? "上午" : model.yyrq_sj) : Convert.ToString(ObjBody["yyrq_sj"]);
            // Weekday number from the just-assigned yyrq when the body has none, e.g. a Friday
            // gives 5.
            model.yyrq_xqi = ObjBody["yyrq_xqi"] == null ? Convert.ToByte(model.yyrq.DayOfWeek.ToString("d")) : Convert.ToByte(ObjBody["yyrq_xqi"]);
            model.yyrq_sd = ObjBody["yyrq_sd"] == null ? (string.IsNullOrEmpty(model.yyrq_sd) ? "孕" : model.yyrq_sd) : Convert.ToString(ObjBody["yyrq_sd"]);
            model.yyrq_sd_value = ObjBody["yyrq_sd_value"] == null ? model.yyrq_sd_value : Convert.ToString(ObjBody["yyrq_sd_value"]);
            model.yyrq_sd_unit = ObjBody["yyrq_sd_unit"] == null ? (string.IsNullOrEmpty(model.yyrq_sd_unit) ? "周" : model.yyrq_sd_unit) : Convert.ToString(ObjBody["yyrq_sd_unit"]);
            model.wxts = ObjBody["wxts"] == null ? model.wxts : Convert.ToString(ObjBody["wxts"]);
            model.xxtx = ObjBody["xxtx"] == null ? model.xxtx : Convert.ToBoolean(ObjBody["xxtx"]);
            model.yylr = ObjBody["yylr"] == null ? model.yylr : Convert.ToString(ObjBody["yylr"]);
            model.last_modified = DateTime.Now;
        }

        /// <summary>
        /// Builds item-line models from a JSON array without persisting them. Every item goes into
        /// listYyqd, and only the loaded, pre-existing lines also go into listYyqdRz for logging.
        /// </summary>
        public void yytzListWrite(string yyid,string json, out List<Data2.sj_fybj_yytz_yyqd> listYyqd, out  List<Data2.sj_fybj_yytz_yyqd> listYyqdRz)
        {
            listYyqd = new List<Data2.sj_fybj_yytz_yyqd>();
            listYyqdRz = new List<Data2.sj_fybj_yytz_yyqd>();
            List<Data2.yytzJson> json1 = JsonHelper.DeserializeJsonToList<Data2.yytzJson>(json);
            foreach (Data2.yytzJson item in json1)
            {
                Data2.sj_fybj_yytz_yyqd Model = new Data2.sj_fybj_yytz_yyqd();
                // A key containing "temp" anywhere marks an item that is not yet stored, so a new
                // line is built under yyid. Any other key is loaded as a stored sjid.
                if (item.key.IndexOf("temp") > -1)
                {                    
                    Model.yhid = Czy.yhid;
                    Model.yyid = yyid;
                    // The new line id here comes from GetTableid keyed by dwid.
                    Model.sjid = JDBGeneral.JImportData.GetTableid(Czy.dwid);               
                    Model.zt = 0;
                }
                else
                {
                    Model = DataAccess.bSjfybjyytzyyqd.GetModel(Czy.yhid, item.key);
                    listYyqdRz.Add(Model);
                }
                // Both yzid and bzsm are taken as sent, even when empty, unlike the save callback,
                // which keeps a stored bzsm.
                Model.yzid = item.yzid;
                Model.bzsm = item.bzsm;
                Model.last_modified = DateTime.Now;
                listYyqd.Add(Model);
            }
        }
       
        /// <summary>
        /// 删除预约医嘱
        /// </summary>
        public string yytzDeleteCallBack()
        {
            try
            {
                // Requires "edit" permission. The line is soft-deleted by setting zt to 1, so the
                // row stays and later queries filtering zt=0 skip it.
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_fybj_yytz", "edit", ref strCode, ref strMsg))
                {
                    Data2.sj_fybj_yytz_yyqd model = DataAccess.bSjfybjyytzyyqd.GetModel(Czy.yhid, requst["sjid"]);                    
                    // Loaded a second time to supply the log record, before zt is changed on
                    // model.
                    Data2.sj_fybj_yytz_yyqd modelRz = DataAccess.bSjfybjyytzyyqd.GetModel(Czy.yhid, requst["sjid"]);
                    if (model != null)
                    {                       
                        model.zt = 1;
                        model.last_modified = DateTime.Now;
                        // The update and the log write run separately, not in one transaction, and
                        // the update goes first.
                        DataAccess.bSjfybjyytzyyqd.Update(model);
                        DataAccess.bRzsjfybjyytzyyqd.WrieteRz(modelRz, Czy, "delete", "预约医嘱信息删除");
                        strCode = StatusCode._200;
                        strMsg = "预约医嘱删除成功";
                    }
                    else
                    {
                        strMsg = "没有找到对应的预约医嘱数据";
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
        /// 手动改变预约状态
        /// type:gb,send,gq,yd
        /// </summary>
        public string UpdateStatus()
        {
            try
            {
                // Requires "edit" permission, and the notice must belong to the Czy's dwid. type
                // chooses which flag is set from status.
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_fybj_yytz", "edit", ref strCode, ref strMsg))
                {
                    Data2.AppointmentNotice model = DataAccess.bSjfybjyytz.GetModel(Czy.yhid, requst["yyid"]);
                    Data2.AppointmentNotice modelRz = DataAccess.bSjfybjyytz.GetModel(Czy.yhid, requst["yyid"]);
                    if (model != null)
                    {
                        if (model.dwid != Czy.dwid)
                        {
                            strMsg = "非本单位数据不能操作";
                        }
                        else
                        {
                            var type = requst["type"];
                            // Convert.ToBoolean accepts "true" or "false" in any case, gives false
                            // for a missing value, and throws on other text.
                            bool boo = Convert.ToBoolean(requst["status"]);
                            // An unrecognised type changes no flag, yet the record is still saved,
                            // logged and reported as changed.
                            switch (type)
                            {
                                case "send":
                                    model.send = boo;
                                    break;
                                case "gb":
                                    model.gb = boo;
                                    break;
                                case "gq":
                                    model.gq = boo;
                                    break;
                                case "yd":
                                    model.yd = boo;
                                    break;
                            }

                            model.last_modified = DateTime.Now;
                            DataAccess.bSjfybjyytz.Update(model);
                            // modelRz was loaded separately before the flag change and is what the
                            // log receives.
                            DataAccess.bRzsjfybjyytz.WrieteRz(modelRz, Czy, "edit", "预约状态手动改变");

                            strCode = StatusCode._200;
                            strMsg = "状态改变成功";
                        }
                    }
                    else
                    {
                        strMsg = "没有找到对应的预约数据";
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
        /// 获取预约初始化数据
        /// </summary>
        public string yytzInit()
        {
            // If a notice exists for dyb/dybid, its fields and active item lines are returned.
            // Otherwise a proposal is built, with a suggested date for visit-record sources. The
            // result object goes into _json for the envelope.
            try
            {
                string dyb = requst["dyb"];
                string dybid = requst["dybid"];
                string daid = requst["daid"]; //ycq,vip档案id
                string ycfid = requst["ycfid"]; //ycfid
                string yyfl = requst["yyfl"];
               

                // This filter ignores zt and the state flags, and the first returned notice is
                // used.
                List<Data2.AppointmentNotice> list = DataAccess.bSjfybjyytz.GetModelFilter(Czy.yhid, " and dyb='" + SqlText(dyb) + "' and dybid='" + SqlText(dybid) + "'");
                JObject obj = new JObject();
                JArray arr = new JArray();

                DataTable dt = new DataTable();
                if (list.Count > 0)
                {
                    obj = JObject.Parse(JsonHelper.SerializeObject(list[0]));
                    
                    // Active lines are joined to active yzdm rows on both yzid and dwid. sjid is
                    // returned as key, which is the value yytzSaveCallBack later matches with
                    // item.key.
                    dt = JDBGeneral.DbHelper.Query("select yyqd.sjid as [key],yyqd.bzsm,yzdm.* from "+ JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_yytz_yyqd yyqd inner join " + JDBGeneral.DbHelper.DataModelDatabase + ".dbo.dm_xtgl_yzdm yzdm on yyqd.yzid = yzdm.yzid and yyqd.dwid = yzdm.dwid where yyqd.zt = 0 and yzdm.zt = 0 and yyqd.yyid = '" + list[0].yyid + "'").Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        arr = JArray.Parse(JsonHelper.SerializeObject(dt));
                    }
                }
                else
                {
                    
                    // These defaults are returned unchanged for sources other than visit records,
                    // including the default DateTime as yyrq.
                    int day = 0;
                    string jgts = "";
                    string nl = string.Empty;
                    int nld = 0;
                    string yl = string.Empty;
                    DateTime yyrq= new DateTime();
                    if (dyb == "sj_fybj_jzjl") //初始孕周
                    {                       
                        // When no case file is found under daid, ycfid is tried next.
                        Data2.MaternityBasicRecord ycfmodel = DataAccess.CaseFileRepository.GetModel(Czy.yhid, daid);
                        if(ycfmodel== null)
                        {
                            ycfmodel = DataAccess.CaseFileRepository.GetModel(Czy.yhid, ycfid);
                        }
                        Data2.VisitRecord jzmodel= DataAccess.bSjfybjjzjl.GetModel(Czy.yhid, dybid);
                        if (ycfmodel != null)
                        {
                            // When ckdj is set, the proposal is ckdj_fmrq plus 42 days, and the
                            // value sent is 42.
                            if (ycfmodel.ckdj == true)
                            {
                                yyrq = ycfmodel.ckdj_fmrq.AddDays(42);
                                nl = "42";
                                nld = 42;
                            }
                            else
                            {
                                // nld is computed from mcyj at the visit date, or now if there is
                                // no visit. Under 29 gives 28 days, 29 to 36 gives 14, and 37 or
                                // more gives 7. For example, nld 30 proposes the visit date plus
                                // 14 days.
                                JString.GetYzNlYl("yz", ycfmodel.mcyj, jzmodel==null?DateTime.Now:jzmodel.jzrq, out nl, out nld, out yl);
                                if (nld < 29)
                                {
                                    day = 28;
                                    jgts = "间隔四周";
                                }
                                else if (nld < 37)
                                {
                                    day = 14;
                                    jgts = "间隔二周";
                                }
                                else
                                {
                                    day = 7;
                                    jgts = "间隔一周";
                                }
                                yyrq = jzmodel==null ? System.DateTime.Now.AddDays(day) : jzmodel.jzrq.AddDays(day);
                                // Recomputed for the proposed date, so nl and nld describe the
                                // appointment date, not the visit date.
                                JString.GetYzNlYl("yz", ycfmodel.mcyj, yyrq, out nl, out nld, out yl);                                
                            }                           
                        }

                        // Stays empty, with nld 0, when no case file was found.
                        obj.Add("yyrq_sd_value", nl);

                        // The procedure receives yyfl, the Czy's dwid, the computed nld and a
                        // fixed prefix. Its rows become the dataSource list.
                        dt = JDBGeneral.DbHelper.Query("exec " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.proc_pub_yysdqd '" + SqlText(yyfl) + "','" + Czy.dwid + "','" + nld.ToString() + "','孕'").Tables[0];
                        if (dt.Rows.Count > 0)
                        {
                            arr = JArray.Parse(JsonHelper.SerializeObject(dt));
                        }
                    }
                    dt.Dispose();

                    obj.Add("yyrq", yyrq);
                    obj.Add("yyrq_sj", "上午");
                    string[] array = { "0", "1", "2", "3", "4", "5", "6" };
                    // The array lookup returns the numeric weekday as text, e.g. a Friday gives
                    // "5".
                    string xq = array[Convert.ToInt32(yyrq.DayOfWeek.ToString("d"))].ToString();
                    obj.Add("yyrq_xqi", xq);
                    obj.Add("yyrq_jgts", jgts);
                    obj.Add("day", day);
                    obj.Add("wxts", "按时产前,合理安排检查流程");
                    
                    obj.Add("xxtx", true);
                    obj.Add("dyb", dyb);
                    obj.Add("dybid", dybid);
                }
                // Added in both branches, so an empty array is sent when no rows were found.
                obj.Add("dataSource", arr);
                obj.Add("jzid", dybid);
                // When ycfid is empty, daid is returned under the ycfid name.
                obj.Add("ycfid", string.IsNullOrEmpty(ycfid)?daid:ycfid);
                _json.Append(JsonHelper.SerializeObject(obj));
                strCode = JGeneral.StatusCode._200;
                strMsg = "数据初始化完成";
            }
            catch (Exception ex)
            {
                strMsg = ex.Message.ToString().ReplaceAll();
            }
            // The trailing comma trim leaves the single serialized object unchanged.
            string json = JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
            return json;
        }
    }
}
