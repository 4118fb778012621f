/*
 * Handles a nursing-plan workflow driven by HTTP request fields. Each handler instance is built
 * with the operator, and each public method loads admission, diagnosis and plan records and
 * returns a code, message and data envelope from JString.CallBackCode. hljhInit builds the JSON
 * for the plan form, either from a stored plan or from the latest diagnosis. hljhSaveCallBack
 * creates or edits a plan, links a new plan back to its diagnosis and copies the nursing level
 * onto the admission record. hlxgSaveCallBack writes only hlpj, and hljhDeleteCallBack sets zt to
 * 1 and unlinks the diagnosis. Outcome state lives in instance fields, so it carries over between
 * calls on the same instance.
 */
using Data2;
using System;
using System.Collections;
using System.Threading.Tasks;
using System.Web;
using System.Text;
using Newtonsoft.Json.Linq;
using JGeneral;
using JDBGeneral;
using DataAccess;

namespace AppYcf
{
    /// <summary>
    /// Each public method reads its inputs from requst and reports through strCode, strMsg and
    /// _json, all of which the constructor prepares.
    /// </summary>
    public class NursingPlanHandler
    {
        //公共中必需的
        Data2.loginCzy Czy;
        /// <summary>
        /// Every input is read through the HttpRequest indexer, which looks in the query string,
        /// form, cookies and server variables, so a missing field comes back as null.
        /// </summary>
        HttpRequest requst;
        /// <summary>
        /// Starts at StatusCode._400 and becomes _200 only after a successful write or read, so any
        /// early exit reports failure.
        /// </summary>
        string strCode = string.Empty;
        /// <summary>
        /// The save method reads an empty strMsg as "no check has failed yet", so a message left
        /// over from an earlier call on this instance blocks its writes.
        /// </summary>
        string strMsg = string.Empty;
        /// <summary>
        /// Only hljhInit appends to this buffer; the other methods return whatever it holds, which
        /// is empty unless hljhInit ran earlier on the same instance.
        /// </summary>
        StringBuilder _json = new StringBuilder();

        /// <summary>
        /// Uses the operator object passed in when there is one; otherwise it loads one from the
        /// czyid and czy_ksid request fields.
        /// </summary>
        public NursingPlanHandler(HttpRequest res, object _Czy)
        {
            requst = res;

            strCode = StatusCode._400;
            strMsg = string.Empty;
            if (_Czy != null)
            {
                Czy = (loginCzy)_Czy;
            }
            else { Czy = bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]); }
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal in the filter
        /// strings below, e.g. O'Neil becomes O''Neil; null passes through unchanged.
        /// </summary>
        static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// The plan is chosen in this order: by the jhid field, else the plan the diagnosis points
        /// to through hljh_dybid. Without either, a new skeleton is filled from the diagnosis and
        /// admission record.
        /// </summary>
        public string hljhInit()
        {
            try
            {
                JObject model = new JObject();
                // A missing admission record ends the call with code 400 and the "no admission
                // record" message.
                AdmissionRecord ry_model = AdmissionRecordLogic.GetModel(Czy.yhid, requst["ckid"]);
                if (ry_model != null)
                {
                    PatientInfo gr_model = PersonRecordRepository.GetModel(Czy.yhid, ry_model.grid);
                    DoctorDiagnosis zd_model = bSjycfckyszd.GetModel(Czy.yhid, ry_model.zdid);
                    // When ry_model.cy is true, no JSON is built and the code stays 400.
                    if (ry_model.cy) strMsg = "该病人已办理出院";
                    else
                    {
                        var js_model = bSjycfckhljh.GetModel(Czy.yhid, requst["jhid"]);

                        // The fallback lookup needs a diagnosis, because the plan id comes from
                        // that diagnosis record.
                        if (js_model==null && zd_model != null)
                        {
                            js_model = bSjycfckhljh.GetModel(Czy.yhid, zd_model.hljh_dybid);
                        }
                        if (js_model!=null)
                        {
                            // Round-tripping through JSON turns the stored plan into a JObject so
                            // that extra keys can be added beside its own fields.
                            model = JObject.Parse(JsonHelper.SerializeObject(js_model));
                            if (zd_model != null)
                            {
                                model.Add("zs", zd_model.zs);
                                model.Add("bs", zd_model.bs);
                                model.Add("bqzd", zd_model.bqzd);
                            }
                        }
                        else
                        {
                            // Only the skeleton path searches for a diagnosis when the admission's
                            // zdid found none.
                            if (zd_model == null)
                            {
                                // Picks the newest diagnosis for this patient grid and ckid by
                                // sorting on zdrq descending and taking the first row.
                                var zds = bSjycfckyszd.GetModelFilter(Czy.yhid, " and grid='" + SqlText(ry_model.grid) + "' and ckid='" + SqlText(ry_model.ckid) + "' order by zdrq desc");
                                if (zds.Count > 0)
                                {
                                    zd_model = zds[0];//最近一次诊断
                                }

                            }
                            
                            // A new plan defaults its plan date to the current server time.
                            model.Add("jhrq", DateTime.Now);

                            if (zd_model != null)
                            {
                                model.Add("zs", zd_model.zs);
                                model.Add("bs", zd_model.bs);
                                model.Add("bqzd", zd_model.bqzd);
                                model.Add("bqdj", zd_model.bqdj);
                            }
                            // Assigns through the indexer so the zdid key is always present, with
                            // null when no diagnosis exists.
                            model["zdid"] = zd_model != null ? zd_model.zdid : null;
                            model.Add("ckid", ry_model.ckid);
                            model.Add("jhrid", Czy.ryid);
                            model.Add("zrhsid", ry_model.zrhsid);
                            
                        }
                        model.Add("xm", gr_model.xm);
                        // Indexer assignment overwrites any same-named value from the serialized
                        // plan, so the admission record's risk grades always win. An empty grade
                        // shows as 未评估, and an empty hljb shows as 三级护理.
                        model["bi_pgdj"] = string.IsNullOrEmpty(ry_model.zl_fxpg_dj) ? "未评估" : ry_model.zl_fxpg_dj;
                        model["yc_pgdj"] = string.IsNullOrEmpty(ry_model.yc_fxpg_dj) ? "未评估" : ry_model.yc_fxpg_dj;
                        model["dd_pgdj"] = string.IsNullOrEmpty(ry_model.dd_fxpg_dj) ? "未评估" : ry_model.dd_fxpg_dj;
                        model["dg_pgdj"] = string.IsNullOrEmpty(ry_model.dg_fxpg_dj) ? "未评估" : ry_model.dg_fxpg_dj;
                        model["tt_pgdj"] = string.IsNullOrEmpty(ry_model.tt_fxpg_dj) ? "未评估" : ry_model.tt_fxpg_dj;
                        model["vte_pgdj"] =string.IsNullOrEmpty(ry_model.vte_fxpg_dj) ? "未评估" : ry_model.vte_fxpg_dj;
                        model["hljb"] = string.IsNullOrEmpty(ry_model.hljb) ? "三级护理" : ry_model.hljb;

                        // The whole object becomes the data payload of the response.
                        _json.Append(JsonHelper.SerializeObject(model));
                        strCode = StatusCode._200;
                        strMsg = "数据读取成功";
                    }
                }
                else
                {
                     strMsg = "没有找到病人的入院记录";
                }

            }
            catch (Exception ex)
            {
                // Any exception ends the call with its message and the 400 code that was set
                // earlier.
                strMsg = JGeneral.JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        /// <summary>
        /// 护理计划保存
        /// 计划人能参与提交最佳
        /// </summary>
        /// <returns></returns>
        public string hljhSaveCallBack()
        {
            try
            {
                // An empty jhid means a new plan; otherwise the stored plan with that id is
                // edited.
                var jhid = requst["jhid"];
                var ckid = requst["ckid"];
                var zdid = requst["zdid"];
                

                bool addtag = string.IsNullOrEmpty(jhid);
                // The operation kind checked is derived from addtag. When the check fails, nothing
                // else runs and the response carries the code and message the check left.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_hljh",JGeneral.JString.boolToCzfs(addtag), ref strCode, ref strMsg))
                {
                    ArrayList ListExecSql = new ArrayList();
                    ArrayList ListRz = new ArrayList();
                    var ry_model = AdmissionRecordLogic.GetModel(Czy.yhid, ckid);
                    if (ry_model != null)
                    {
                        var model = new NursingPlan();
                        DoctorDiagnosis zd_model = null;
                        if (ry_model.cy)
                        {
                            strMsg = "病人已出院";
                        }
                        else
                        {
                            // With no zdid supplied, the newest diagnosis for this ckid, dwid and
                            // grid is used, found by sorting on zdrq descending.
                            if (string.IsNullOrEmpty(zdid))
                            {
                                var zd_models = bSjycfckyszd.GetModelFilter(Czy.yhid, " and ckid='" + SqlText(ry_model.ckid) + "' and dwid='" + SqlText(ry_model.dwid) + "' and grid='" + SqlText(ry_model.grid) + "' order by zdrq desc");
                                if (zd_models.Count > 0)
                                {
                                    zd_model = zd_models[0];//该病人最近一次诊断
                                }
                            }
                            else
                            {
                                zd_model = bSjycfckyszd.GetModel(Czy.yhid, zdid);
                            }

                            // A plan can only be saved against an existing diagnosis.
                            if (zd_model == null)
                            {
                                strMsg = "护理计划需要待医生诊断完成后才能制定";
                            }
                            else
                            {
                                if (addtag)
                                {
                                    // A new plan takes a generated jhid for the operator's dwid,
                                    // starts with ty false and zt 0, and records the operator as
                                    // planner.
                                    model = new NursingPlan();
                                    model.yhid = Czy.yhid;
                                    model.jhid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                                    model.ckid = ry_model.ckid;
                                    model.grid = ry_model.grid;
                                    model.zdid = zd_model.zdid;
                                    model.ty = false;
                                    model.zt = 0;
                                    model.dwid = Czy.dwid;
                                    model.jhr = Czy.xm;
                                    model.jhrid = Czy.ryid;
                                }
                                else
                                {
                                    // On edit, the log statement for the stored plan is queued
                                    // before hljhWriteModel changes that model.
                                    model = bSjycfckhljh.GetModel(Czy.yhid, jhid);
                                    ListRz.Add(bRzsjycfckhljh.WrieteRzSql(model, Czy, "edit", "护理计划修改提交"));
                                }

                                // Request fields are laid over the model before any check runs, so
                                // the checks below see the submitted values.
                                hljhWriteModel(model);

                                // Only new plans touch the diagnosis: it is logged, then flagged
                                // with hljh true and pointed at the new jhid through hljh_dybid.
                                if (addtag)
                                {
                                    ListRz.Add(bRzsjycfckyszd.WrieteRzSql(zd_model, Czy, "edit", "护理计划提交"));
                                    zd_model.hljh = true;
                                    zd_model.hljh_dybid = model.jhid;
                                    zd_model.last_modified = DateTime.Now;
                                    ListExecSql.Add(bSjycfckyszd.UpdateSql(zd_model));
                                }

                                // For example, a plan hljb of 一级护理 against an admission hljb of
                                // 二级护理 queues an admission update that copies 一级护理 across. An
                                // empty plan hljb also triggers the update and writes the empty
                                // value.
                                if (model.hljb != ry_model.hljb||string.IsNullOrEmpty(model.hljb))//计划中的hljb为空或者与登记表不相等都认为发生变化
                                {
                                    ListRz.Add(bRzsjycfckrydj.WrieteRzSql(ry_model, Czy, "edit", "护理级别发生变化"));
                                    ry_model.hljb = model.hljb;
                                    ry_model.last_modified = DateTime.Now;
                                    ListExecSql.Add(AdmissionRecordLogic.UpdateSql(ry_model));
                                }

                                // The first failing check sets the message and the rest are
                                // skipped. Statements already queued for the diagnosis and
                                // admission only run when every check passes, so a failed check
                                // writes nothing.
                                if (string.IsNullOrEmpty(model.jhr))
                                {
                                    strMsg = "计划人不能为空";
                                }
                                else if (string.IsNullOrEmpty(model.zrhs))
                                {
                                    strMsg = "责任护士不能为空";
                                }
                                else if (string.IsNullOrEmpty(model.zkhs))
                                {
                                    strMsg = "质控不能为空";
                                }
                                else if (string.IsNullOrEmpty(model.hlwt))
                                {
                                    strMsg = "护理诊断不能为空";
                                }
                                else if (string.IsNullOrEmpty(model.hlmb))
                                {
                                    strMsg = "护理目标不能为空";
                                }
                                else if (string.IsNullOrEmpty(model.hlcs))
                                {
                                    strMsg = "护理措施不能为空";
                                }
                                else if (model.jhrid != Czy.ryid)
                                {
                                    strMsg = "非本人提交计划不能变更";
                                }
                                else if (model.dwid != Czy.dwid)
                                {
                                    strMsg = "非本单位数据不能变更";
                                }

                                // An empty strMsg means every check passed.
                                if (string.IsNullOrEmpty(strMsg))
                                {
                                    if (addtag)
                                    {
                                        ListExecSql.Add(bSjycfckhljh.AddSql(model));
                                        ListRz.Add(bRzsjycfckhljh.WrieteRzSql(model, Czy, "edit", "护理计划新增提交"));
                                    }
                                    else
                                    {
                                        ListExecSql.Add(bSjycfckhljh.UpdateSql(model));
                                    }
                                    // Staff returned by bcysList for the patient's ry_bcid are
                                    // notified. For example, room 3, bed 12 gives the text prefix
                                    // "3-12病人护理计划于…", and edits get the 【护理计划变更】 suffix.
                                    var user_models = bDmxtgldwbcxxyhry.bcysList(Czy, ry_model.ry_bcid);
                                    if (user_models.Count > 0)
                                    {
                                        var tzxx = ry_model.ry_bfh + "-" + ry_model.ry_bch + "病人护理计划于" + model.jhrq + "由" + model.jhr + "提交," + model.hlwt;
                                        if (!addtag)
                                        {
                                            tzxx += "【护理计划变更】";
                                        }
                                        // Both lists are passed in, so the notification can add
                                        // its statements to the same transaction and log batches.
                                        bSjfybjtzxx.tzxxSave(Czy, "tips", "sj_ycf_ck_yszd", zd_model.zdid, ry_model.ry_bfh + "-" + ry_model.ry_bch + "病人护理计划变更", tzxx, user_models, ListExecSql, ListRz);
                                    }

                                    if (ListExecSql.Count > 0)
                                    {
                                        // All plan, diagnosis, admission and notification
                                        // statements commit in one transaction. Code 200 is set
                                        // only after it returns without throwing.
                                        DbHelper.ExecuteSqlTran(ListExecSql);

                                        strCode = StatusCode._200;
                                        strMsg = "护理计划提交成功";
                                    }

                                    if (ListRz.Count > 0)
                                    {
                                        // Log statements run on a separate task after the main
                                        // commit. The response does not wait for them, and their
                                        // failures go to bRzexcption instead of the caller.
                                        Task t = new Task(() =>
                                        {
                                            try { DbHelper.ExecuteSqlTran(ListRz); }
                                            catch (Exception ex)
                                            {
                                                bRzexcption.WriteExcption("hljhSaveCallBack", ex, Czy);
                                            }
                                        });
                                        t.Start();
                                    }

                                }
                            }
                        }
                    }
                    else { strMsg = "没有找到对应的入院信息"; }
                }


            }
            catch (Exception ex)
            {
                strMsg = JGeneral.JString.ReplaceAll(ex.Message.ToString());
            }
            // The data part is normally empty here, because only hljhInit fills _json.
            string str = JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
            return str;
        }

        void hljhWriteModel(NursingPlan model)
        {
            // The date fields keep their old value when the field is missing or empty. Otherwise
            // the value is converted by JString.GMTToLocal.
            model.jhrq = requst["jhrq"] != null && !string.IsNullOrEmpty(requst["jhrq"]) ? JString.GMTToLocal(requst["jhrq"]) : model.jhrq;

            model.jhrq_zz = requst["jhrq_zz"] != null && !string.IsNullOrEmpty(requst["jhrq_zz"]) ? JString.GMTToLocal(requst["jhrq_zz"]) : model.jhrq_zz;
            // For the text fields only a missing field keeps the old value. An empty string is
            // stored, so hlwt="" clears the field and later fails the 护理诊断不能为空 check.
            model.hlwt = (requst["hlwt"]) == null ? model.hlwt : Convert.ToString(requst["hlwt"]);
            model.hlmb = (requst["hlmb"]) == null ? model.hlmb : Convert.ToString(requst["hlmb"]);
            model.hlcs = (requst["hlcs"]) == null ? model.hlcs : Convert.ToString(requst["hlcs"]);
            model.hlpj = (requst["hlpj"]) == null ? model.hlpj : Convert.ToString(requst["hlpj"]);
            model.hljb = (requst["hljb"]) == null ? model.hljb : Convert.ToString(requst["hljb"]);
            model.bi_pgdj = (requst["bi_pgdj"]) == null ? model.bi_pgdj : Convert.ToString(requst["bi_pgdj"]);
            model.dd_pgdj = (requst["dd_pgdj"]) == null ? model.dd_pgdj : Convert.ToString(requst["dd_pgdj"]);
            model.yc_pgdj = (requst["yc_pgdj"]) == null ? model.yc_pgdj : Convert.ToString(requst["yc_pgdj"]);
            model.tt_pgdj = (requst["tt_pgdj"]) == null ? model.tt_pgdj : Convert.ToString(requst["tt_pgdj"]);
            model.vte_pgdj = (requst["vte_pgdj"]) == null ? model.vte_pgdj : Convert.ToString(requst["vte_pgdj"]);
            model.dg_pgdj = (requst["dg_pgdj"]) == null ? model.dg_pgdj : Convert.ToString(requst["dg_pgdj"]);
            model.bqdj = (requst["bqdj"]) == null ? model.bqdj : Convert.ToString(requst["bqdj"]);
            
            // Each staff id is resolved through StaffCodeLogic to fill the matching name. If no
            // staff record is found, the old name stays, even though the id may have changed.
            model.zrhsid = (requst["zrhsid"]) == null ? model.zrhsid : Convert.ToString(requst["zrhsid"]);
            var zrhs_model = StaffCodeLogic.GetModel(Czy.yhid, model.zrhsid);
            if (zrhs_model != null)
            {
                model.zrhs = zrhs_model.xm;
            }
            model.zkhsid =  (requst["zkhsid"]) == null ? model.zkhsid : Convert.ToString(requst["zkhsid"]);
            // The same local variable is reused for the zkhsid lookup, and its result fills zkhs.
            zrhs_model = StaffCodeLogic.GetModel(Czy.yhid, model.zkhsid);
            if (zrhs_model != null)
            {
                model.zkhs = zrhs_model.xm;
            }
            
            // Stamped on every call, including edits that change no field.
            model.last_modified = DateTime.Now;
        }

        /// <summary>
        /// 护理评价保存
        /// 专科护士组长才能监测提交
        /// </summary>
        /// <returns></returns>
        public string hlxgSaveCallBack()
        {
            // Requires the "permit" operation. Unlike the save method, it does not look up the
            // admission record or check cy.
            try
            {
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_hljh", "permit", ref strCode, ref strMsg))
                {
                    ArrayList ListExecSql = new ArrayList();
                    var model = bSjycfckhljh.GetModel(Czy.yhid, requst["jhid"]);
                    if (model != null)
                    {
                        // Here the log statement and the update share one list, so they commit or
                        // fail together in a single transaction.
                        ListExecSql.Add(bRzsjycfckhljh.WrieteRzSql(model, Czy, "edit", "护理评价提交"));
                        // hlpj is replaced outright with the request value, including null when
                        // the field is absent.
                        model.hlpj = requst["hlpj"];
                        model.last_modified = DateTime.Now;
                        ListExecSql.Add(bSjycfckhljh.UpdateSql(model));

                        DbHelper.ExecuteSqlTran(ListExecSql);

                        strCode = StatusCode._200;
                        strMsg = "数据提交成功";
                    }
                    else { strMsg = "没有找到对应的护理计划"; }
                }


            }
            catch (Exception ex)
            {
                strMsg = JGeneral.JString.ReplaceAll(ex.Message.ToString());
            }
            string str = JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
            return str;
        }

        /// <summary>
        /// 计划人才能删除
        /// </summary>
        /// <returns></returns>
        public string hljhDeleteCallBack()
        {
            try
            {
                // addtag is computed the same way as in the save method.
                var jhid = requst["jhid"];
                var ckid = requst["ckid"];
                var zdid = requst["zdid"];
                bool addtag = string.IsNullOrEmpty(jhid);
                // Requires the "delete" operation before any record is loaded.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_hljh", "delete", ref strCode, ref strMsg))
                {
                    ArrayList ListExecSql = new ArrayList();
                    ArrayList ListRz = new ArrayList();
                    var ry_model = AdmissionRecordLogic.GetModel(Czy.yhid, ckid);
                    // The diagnosis to unlink comes from the request's zdid, not from the plan's
                    // own zdid.
                    var zd_model = bSjycfckyszd.GetModel(Czy.yhid, zdid);
                    if (ry_model != null)
                    {
                        if (ry_model.cy)
                        {
                            strMsg = "已出院病人数据不能删除";
                        }
                        else
                        {
                            // A plan can only be deleted while the patient's admission exists and
                            // ry_model.cy is false.
                            var model = bSjycfckhljh.GetModel(Czy.yhid, jhid);
                            if (model != null)
                            {
                                // Only the operator whose ryid matches the plan's jhrid may delete
                                // it.
                                if (model.jhrid != Czy.ryid)
                                {
                                    strMsg = "非制定人不能删除";
                                }
                                else
                                {
                                    ListRz.Add(bRzsjycfckhljh.WrieteRzSql(model, Czy, "edit", "护理计划删除"));
                                    // The plan row is kept, and deletion only sets zt to 1.
                                    model.zt = 1;
                                    model.last_modified = DateTime.Now;
                                    ListExecSql.Add(bSjycfckhljh.UpdateSql(model));

                                    // Clears hljh and empties hljh_dybid, so hljhInit no longer
                                    // falls back to this plan through the diagnosis.
                                    if (zd_model != null)
                                    {
                                        ListRz.Add(bRzsjycfckyszd.WrieteRzSql(zd_model, Czy, "edit", "护理计划删除"));
                                        zd_model.hljh =false;
                                        zd_model.hljh_dybid = string.Empty;
                                        zd_model.last_modified = DateTime.Now;
                                        ListExecSql.Add(bSjycfckyszd.UpdateSql(zd_model));
                                    }

                                    if (ListExecSql.Count > 0)
                                    {
                                        // The plan update and the diagnosis update commit
                                        // together. Code 200 is set only after the commit returns.
                                        DbHelper.ExecuteSqlTran(ListExecSql);

                                        strCode = StatusCode._200;
                                        strMsg = "护理计划删除成功";
                                    }

                                    if (ListRz.Count > 0)
                                    {
                                        // As in the save method, log statements run afterwards on
                                        // their own task, and their failures are recorded, not
                                        // returned.
                                        Task t = new Task(() =>
                                        {
                                            try { DbHelper.ExecuteSqlTran(ListRz); }
                                            catch (Exception ex)
                                            {
                                                bRzexcption.WriteExcption("hljlDeleteCallBack", ex, Czy);
                                            }
                                        });
                                        t.Start();
                                    }

                                }
                            }
                            else { strMsg = "没有找到对应的护理计划"; }
                        }    
                    }
                    else { strMsg = "没有找到对应的入院信息"; }
                }


            }
            catch (Exception ex)
            {
                // The message of any exception, including one from the transaction, becomes the
                // response message with code 400.
                strMsg = JGeneral.JString.ReplaceAll(ex.Message.ToString());
            }
            string str = JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
            return str;
        }

    }
}
