/*
 * Handles web requests for a surgical safety checklist and a surgical risk-assessment form, using
 * the HttpRequest and operator given at construction. Init methods read an admission record and
 * any saved form, then build a JSON payload, filling in defaults where nothing is saved. Save
 * methods copy request fields onto models. Delete methods set zt to 1 on the matching rows. The
 * checklist is a main record plus three stage records (mz, sq, sh) linked by hcid, and the
 * hcdState request value chooses which stages a save touches. Every method reports through
 * strCode, strMsg and _json, which JString.CallBackCode wraps into the returned string. Writes are
 * queued as SQL in an ArrayList and run in one DbHelper.ExecuteSqlTran call.
 */
using Data2;
using DataAccess;
using eroStandComm;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using JDBGeneral;
using JGeneral;

namespace AppYcf
{
    /// <summary>
    /// 功能：手术安全核查单
    /// 详细：功能相关操作实现
    /// </summary>
    public class SurgicalChecklistHandler
    {
        /// <summary>
        /// Operator context for every call. yhid is passed to every lookup, dwid is stamped on new
        /// rows and compared with the admission's unit, and ryid decides who may edit or delete a
        /// risk-assessment section.
        /// </summary>
        Data2.loginCzy Czy;
        /// <summary>
        /// Source of every input: ids such as ckid, hcid and pgid, the stage lists hcdState and
        /// pgbState, and every form field the write helpers read.
        /// </summary>
        private HttpRequest requst;
        /// <summary>
        /// Starts as the 400 code in the constructor and is set to the 200 code only after a
        /// successful read or transaction, so every early exit reports failure.
        /// </summary>
        string strCode = string.Empty;
        /// <summary>
        /// Holds the single message returned to the caller. In the save methods it is also the
        /// validation flag: an empty value after the checks means the data may be committed.
        /// </summary>
        string strMsg = string.Empty;
        /// <summary>
        /// Payload for the data slot of the response. Only the init methods append to it. It is
        /// never cleared, so a second call on the same instance would return the first call's
        /// payload as well.
        /// </summary>
        StringBuilder _json = new StringBuilder();

        /// <summary>
        /// Prepares per-request state. A non-null _Czy must be a loginCzy, because the cast throws
        /// otherwise.
        /// </summary>
        public SurgicalChecklistHandler(HttpRequest res, object _Czy)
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
                // With no operator object passed in, the operator is rebuilt from the czyid and
                // czy_ksid request values.
                Czy = bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }
        }

        /// <summary>
        /// Doubles each single quote so that a request value can sit inside a quoted SQL literal.
        /// For example, a'b becomes a''b. A null input returns null, which the concatenation then
        /// adds as an empty string.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 功能：加载手术核查单初始化
        /// </summary>
        public string sshcdInit()
        {
            try
            {
                JObject objjson = new JObject();
                // hcid may be empty for a new checklist. In that case the main lookup returns
                // nothing and the stage queries below find no rows, so every stage gets defaults.
                string hcid = requst["hcid"];
                string ckid = requst["ckid"];

                // Nothing is returned unless the admission record exists. Without it, strMsg
                // explains why and strCode stays at the failure code.
                AdmissionRecord model_ck = AdmissionRecordLogic.GetModel(Czy.yhid, ckid);
                JObject hsxxModel = new JObject();
                JObject sqxxModel = new JObject();
                JObject mzxxModel = new JObject();
                JObject objKey = new JObject();
                if (model_ck != null)
                {
                    PatientInfo model_grxx = PersonRecordRepository.GetModel(Czy.yhid, model_ck.grid);
                    objjson.Add("xm", model_grxx.xm);
                    objjson.Add("xb", model_grxx.xb);
                    string oResult = string.Empty; int oYears = 0; string oDays = string.Empty;
                    // Works out the age text from the birth date and the current time. Only
                    // oResult goes into the payload, and the year and day outputs are not used.
                    JString.GetYzNlYl("nl", model_grxx.csrq, DateTime.Now, out oResult, out oYears, out oDays);
                    objjson.Add("nl", oResult);
                    objjson.Add("ksmc", model_ck.ryksmc);
                    objjson.Add("ry_bch", model_ck.ry_bch);
                    objjson.Add("ry_zyh", model_ck.ry_zyh);

                    sj_ycf_ck_sshcd model_ss = bSjycfcksshcd.GetModel(Czy.yhid, hcid);
                    // A saved main record supplies its date, methods, staff ids and process.
                    // Otherwise process is empty and the surgery date defaults to now, so the form
                    // opens with today's date.
                    if (model_ss != null)
                    {
                        // objKey collects the ids that sshcdSaveCallBack later reads from the
                        // request under the same names (hcid, mzid, sqid, shid, ckid, process), so
                        // edits go to the existing rows.
                        objKey.Add("hcid", model_ss.hcid);
                        objKey.Add("process", model_ss.process);
                        objjson.Add("ssrq", model_ss.ssrq);
                        objjson.Add("mzfs", model_ss.mzfs);
                        objjson.Add("ssfs", model_ss.ssfs);
                        objjson.Add("ss_ys_id", model_ss.ss_ys_id);
                        objjson.Add("mz_ys_id", model_ss.mz_ys_id);
                        objjson.Add("xh_hs_id", model_ss.xh_hs_id);
                        objjson.Add("process", model_ss.process);
                    }
                    else
                    {
                        objjson.Add("process", "");
                        objKey.Add("process", "");
                        objjson.Add("ssrq", System.DateTime.Now);
                    }
                    string hcdState = "";

                    // Rows are filtered by unit and hcid and sorted newest first. Only element 0
                    // is used, so if duplicates exist, the latest-modified stage row wins.
                    List<sj_ycf_ck_sshcd_mz> ListModelMz = bSjycfcksshcdmz.GetModelFilter(Czy.yhid, " and dwid='" + Czy.dwid + "' and hcid='" + SqlEscape(hcid) + "' order by last_modified desc");
                    if (ListModelMz.Count > 0)
                    {
                        // Each stage found adds its code and a trailing comma. For example, with
                        // mz and sq saved and sh absent, hcdState becomes "mz,sq,". That trailing
                        // comma is not trimmed here.
                        hcdState += "mz,";
                        objKey.Add("mzid", ListModelMz[0].mzid);
                        mzxxModel = JObject.Parse(JsonHelper.SerializeObject(ListModelMz[0]));
                    }
                    else
                    {
                        //术前准备的“有”或者“无”为默认状态，由医生确认（加*号）
                        sj_ycf_ck_sshcd_mz model = new sj_ycf_ck_sshcd_mz();
                        model.mz_brxx_qr = "是";
                        model.mz_ssfs_qr = "是";
                        model.mz_ssbw_qr = "是";
                        model.mz_sszq_qr = "是";
                        model.mz_mzzq_qr = "是";
                        model.mz_mzfs_qr = "是";
                        model.mz_mzsb_qr = "是";
                        model.mz_jmtd_qr = "是";
                        model.mz_gms_qr = "是";
                        model.mz_kjps_qr = "是";
                        model.mz_yqsb_qr = "是";
                        model.mz_pfwz_qr = "是";
                        model.mz_sypf_qr = "是";
                        model.mz_knqd_qr = "是";
                        model.mz_knqd_sb_zb = "是";
                        model.mz_wxfx_qr = "是";
                        model.mz_wxfx_sb_zb = "是";
                        model.mz_sqbx_qr = "是";
                        model.mz_sxty_qr = "有";
                        model.mz_yxzl_qr = "无";
                        model.mz_jt_qr = "无";
                        model.mz_tnzr_qr = "无";
                        model.mz_ssys_qr = true;
                        model.mz_mzys_qr = true;
                        model.mz_xhhs_qr = true;
                        // The default stage model is run through the same serializer as a saved
                        // row, so the client receives the same field set either way.
                        mzxxModel = JObject.Parse(JsonHelper.SerializeObject(model));
                    }
                    List<sj_ycf_ck_sshcd_sq> ListModelSq = bSjycfcksshcdsq.GetModelFilter(Czy.yhid, " and dwid='" + Czy.dwid + "' and hcid='" + SqlEscape(hcid) + "' order by last_modified desc");
                    if (ListModelSq.Count > 0)
                    {
                        hcdState += "sq,";
                        objKey.Add("sqid", ListModelSq[0].sqid);
                        sqxxModel = JObject.Parse(JsonHelper.SerializeObject(ListModelSq[0]));
                    }
                    else
                    {
                        sj_ycf_ck_sshcd_sq model = new sj_ycf_ck_sshcd_sq();
                        model.sq_brxx_qr = "是";
                        model.sq_ssfs_qr = "是";
                        model.sq_ssbw_qr = "是";
                        model.sq_yxzl_qr = "是";
                        // The free-text risk fields are seeded with comma-separated topic labels
                        // instead of answers.
                        model.sq_fxyj_sscs = "预计手术时间,预计失血量,手术关注点";
                        model.sq_fxyj_mzcs = "麻醉关注点";
                        model.sq_fxyj_hscs = "物品灭菌合格,仪器设备,术中特殊用物,术前术中特殊用药情况";
                        model.sq_ssys_qr = true;
                        model.sq_mzys_qr = true;
                        model.sq_xhhs_qr = true;
                        sqxxModel = JObject.Parse(JsonHelper.SerializeObject(model));
                    }
                    List<sj_ycf_ck_sshcd_sh> ListModelSh = bSjycfcksshcdsh.GetModelFilter(Czy.yhid, " and dwid='" + Czy.dwid + "' and hcid='" + SqlEscape(hcid) + "' order by last_modified desc");
                    if (ListModelSh.Count > 0)
                    {
                        hcdState += "sh,";
                        objKey.Add("shid", ListModelSh[0].shid);
                        hsxxModel = JObject.Parse(JsonHelper.SerializeObject(ListModelSh[0]));
                    }
                    else
                    {
                        sj_ycf_ck_sshcd_sh model = new sj_ycf_ck_sshcd_sh();
                        model.sh_brxx_qr = "是";
                        model.sh_ssfs_qr = "是";
                        model.sh_sxyy_qr = "是";
                        model.sh_ssyw_qr = "是";
                        model.sh_ssbb_qr = "有";
                        model.sh_pfwz_qr = "是";
                        // Post-operative defaults choose the recovery room as destination and no
                        // lines in place, while the three signer flags default to true.
                        model.sh_hzqx = "恢复室";
                        model.sh_glqk = "无管路";
                        model.sh_ssys_qr = true;
                        model.sh_mzys_qr = true;
                        model.sh_xhhs_qr = true;
                        hsxxModel = JObject.Parse(JsonHelper.SerializeObject(model));
                    }
                    // When no stage has been saved yet, all three stage codes are offered, so a
                    // brand-new checklist shows every section.
                    if (string.IsNullOrEmpty(hcdState))
                    {
                        hcdState = "mz,sq,sh";
                    }
                    objjson.Add("hcdState", hcdState);
                    objKey.Add("ckid", ckid);
                    objjson.Add("mzhcd", mzxxModel);
                    objjson.Add("sqhcd", sqxxModel);
                    objjson.Add("shhcd", hsxxModel);
                    objjson.Add("objKey", objKey);
                    strCode = JGeneral.StatusCode._200;
                    strMsg = "数据获取成功";
                    _json.Append(JsonHelper.SerializeObject(objjson));
                }
                else
                {
                    strMsg = "没有找到病人的入院信息";
                }
            }
            catch (Exception e3)
            {
                // Any exception turns into the returned message through ReplaceAll, and strCode
                // keeps the failure code.
                strMsg = JString.ReplaceAll(e3.Message.ToString());
            }
            // The trailing-comma trim acts on the serialized JSON, which is a full object here, so
            // normally nothing is removed.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        #region 保存手术核查单信息
        /// <summary>
        /// 功能：保存手术核查单信息
        /// </summary>
        public string sshcdSaveCallBack()
        {
            try
            {
                // No hcid means a new checklist. This flag is turned into the add or edit
                // operation name for the permission check.
                bool ssAddCzfs = string.IsNullOrEmpty(requst["hcid"]) ? true : false;
                // When the permission check fails, it sets strCode and strMsg through the ref
                // parameters, and the method skips straight to building the response.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_sshcd", JString.boolToCzfs(ssAddCzfs), ref strCode, ref strMsg))
                {

                    // ListSql holds the data statements that must succeed together. ListRz holds
                    // the audit statements, which run afterwards and separately.
                    ArrayList ListSql = new ArrayList();
                    ArrayList ListRz = new ArrayList();
                    //手术核查单
                    AdmissionRecord model_ck = AdmissionRecordLogic.GetModel(Czy.yhid, requst["ckid"]);
                    if (model_ck != null)
                    {
                        // A discharged admission (cy) or an admission from another unit blocks the
                        // save, and the first failing condition sets the message.
                        if (model_ck.cy)
                        {
                            strMsg = "病人已出院不能操作";
                        }
                        else if (model_ck.dwid != Czy.dwid)
                        {
                            strMsg = "非本单位数据不能操作";
                        }
                        else
                        {
                            // A non-empty process value controls, near the end, whether the main
                            // record is written at all.
                            string process = requst["process"];
                            sj_ycf_ck_sshcd model_ss = bSjycfcksshcd.GetModel(Czy.yhid, requst["hcid"]);
                            bool olszzt = false;
                            // A missing main record is created with a new id from GetTableid for
                            // the operator's unit and zt 0. For an existing one, the edit log
                            // entry is built now, before anything on the model changes.
                            if (model_ss == null)
                            {
                                olszzt = true;
                                model_ss = new sj_ycf_ck_sshcd();
                                model_ss.yhid = Czy.yhid;
                                model_ss.ckid = model_ck.ckid;
                                model_ss.hcid = JImportData.GetTableid(Czy.dwid);
                                model_ss.zt = 0;
                                model_ss.dwid = Czy.dwid;
                            }
                            else
                            {
                                ListRz.Add(bRzsjycfcksshcd.WrieteRzSql(model_ss, Czy, "edit", "手术核查单数据更新"));
                            }
                            if (olszzt == true)
                            {
                                // Only a newly created main record takes its date, methods and
                                // staff from the request. An existing main record keeps its stored
                                // values, and below only its process field is changed.
                                sshcdWriteModel(model_ss);
                            }

                            //处理麻醉前核查单、手术前核查单、手术后核查单
                            string hcdState = string.IsNullOrEmpty(requst["hcdState"]) ? "" : requst["hcdState"];
                            if (hcdState.IndexOf("mz") > -1)
                            {
                                // The stage blocks run in the order mz, sq, sh, and each
                                // overwrites process. With "mz,sq,sh" the final value is 手术后.
                                model_ss.process = "麻醉前";
                                bool olszzt_mz = false;
                                // The stage row is looked up by the mzid the client sent back. If
                                // none is found, a new row is created and linked to the main
                                // record through model_ss.hcid.
                                sj_ycf_ck_sshcd_mz model_mz = bSjycfcksshcdmz.GetModel(Czy.yhid, requst["mzid"]);
                                if (model_mz == null)
                                {
                                    olszzt_mz = true;
                                    model_mz = new sj_ycf_ck_sshcd_mz();
                                    model_mz.yhid = Czy.yhid;
                                    model_mz.mzid = JImportData.GetTableid(Czy.dwid);
                                    model_mz.hcid = model_ss.hcid;
                                    model_mz.zt = 0;
                                    model_mz.dwid = Czy.dwid;
                                }
                                else
                                {
                                    // The edit log is built before sshcdMzWriteModel overwrites
                                    // the fields.
                                    ListRz.Add(bRzsjycfcksshcdmz.WrieteRzSql(model_mz, Czy, "edit", "手术核查单数据更新"));
                                }
                                sshcdMzWriteModel(model_mz);
                                if (olszzt_mz == true)
                                {
                                    ListSql.Add(bSjycfcksshcdmz.AddSql(model_mz));
                                    // For a new stage row, the insert and its add log are queued
                                    // after the fields are filled, so both carry the submitted
                                    // values.
                                    ListRz.Add(bRzsjycfcksshcdmz.WrieteRzSql(model_mz, Czy, "add", "手术核查单麻醉前核对数据提交"));
                                }
                                else
                                {
                                    ListSql.Add(bSjycfcksshcdmz.UpdateSql(model_mz));
                                }
                            }

                            if (hcdState.IndexOf("sq") > -1)
                            {
                                model_ss.process = "手术前";
                                bool olszzt_sq = false;
                                // Same create-or-update pattern as the mz stage, keyed by sqid.
                                sj_ycf_ck_sshcd_sq model_sq = bSjycfcksshcdsq.GetModel(Czy.yhid, requst["sqid"]);
                                if (model_sq == null)
                                {
                                    olszzt_sq = true;
                                    model_sq = new sj_ycf_ck_sshcd_sq();
                                    model_sq.yhid = Czy.yhid;
                                    model_sq.sqid = JImportData.GetTableid(Czy.dwid);
                                    model_sq.hcid = model_ss.hcid;
                                    model_sq.zt = 0;
                                    model_sq.dwid = Czy.dwid;
                                }
                                else
                                {
                                    ListRz.Add(bRzsjycfcksshcdsq.WrieteRzSql(model_sq, Czy, "edit", "手术核查单数据更新"));
                                }
                                sshcdSqWriteModel(model_sq);
                                if (olszzt_sq == true)
                                {
                                    ListSql.Add(bSjycfcksshcdsq.AddSql(model_sq));
                                    ListRz.Add(bRzsjycfcksshcdsq.WrieteRzSql(model_sq, Czy, "add", "手术核查单手术前核对数据提交"));
                                }
                                else
                                {
                                    ListSql.Add(bSjycfcksshcdsq.UpdateSql(model_sq));
                                }
                            }

                            if (hcdState.IndexOf("sh") > -1)
                            {
                                model_ss.process = "手术后";
                                bool olszzt_sh = false;
                                // Same create-or-update pattern again, keyed by shid.
                                sj_ycf_ck_sshcd_sh model_sh = bSjycfcksshcdsh.GetModel(Czy.yhid, requst["shid"]);
                                if (model_sh == null)
                                {
                                    olszzt_sh = true;
                                    model_sh = new sj_ycf_ck_sshcd_sh();
                                    model_sh.yhid = Czy.yhid;
                                    model_sh.shid = JImportData.GetTableid(Czy.dwid);
                                    model_sh.hcid = model_ss.hcid;
                                    model_sh.zt = 0;
                                    model_sh.dwid = Czy.dwid;
                                }
                                else
                                {
                                    ListRz.Add(bRzsjycfcksshcdsh.WrieteRzSql(model_sh, Czy, "edit", "手术核查单数据更新"));
                                }
                                sshcdShWriteModel(model_sh);
                                if (olszzt_sh == true)
                                {
                                    ListSql.Add(bSjycfcksshcdsh.AddSql(model_sh));
                                    ListRz.Add(bRzsjycfcksshcdsh.WrieteRzSql(model_sh, Czy, "add", "手术核查单手术后核对数据提交"));
                                }
                                else
                                {
                                    ListSql.Add(bSjycfcksshcdsh.UpdateSql(model_sh));
                                }
                            }

                            // These checks run after the stage blocks but look only at the main
                            // record. Names such as ss_ys_xm come from staff lookups, so a staff
                            // id with no staff record leaves a new record's name empty and fails
                            // here. Only the first failing check sets the message.
                            if (string.IsNullOrEmpty(model_ss.ssfs))
                            {
                                strMsg = "手术方式不能为空";
                            }
                            else if (string.IsNullOrEmpty(model_ss.mzfs))
                            {
                                strMsg = "麻醉方式不能为空";
                            }
                            else if (string.IsNullOrEmpty(model_ss.ss_ys_xm))
                            {
                                strMsg = "手术医师不能为空";
                            }
                            else if (string.IsNullOrEmpty(model_ss.mz_ys_xm))
                            {
                                strMsg = "麻醉医师不能为空";
                            }
                            else if (string.IsNullOrEmpty(model_ss.xh_hs_xm))
                            {
                                strMsg = "巡回护士不能为空";
                            }
                            else if (DateTime.Compare(model_ss.ssrq, DateTime.Now) > 0)
                            {
                                strMsg = "手术时间不能大于当前时间";
                            }

                            if (string.IsNullOrEmpty(strMsg))
                            {
                                // The main record is written only when the request's process value
                                // is empty: it is inserted with an add log if new, or updated
                                // otherwise. With a non-empty process, no main-record statement is
                                // queued, so neither a new main record nor the process set above
                                // is saved.
                                if (olszzt == true && string.IsNullOrEmpty(process))
                                {
                                    ListSql.Add(bSjycfcksshcd.AddSql(model_ss));
                                    ListRz.Add(bRzsjycfcksshcd.WrieteRzSql(model_ss, Czy, "add", "手术核查单数据提交"));
                                }
                                else if (olszzt == false && string.IsNullOrEmpty(process))
                                {
                                    ListSql.Add(bSjycfcksshcd.UpdateSql(model_ss));
                                }
                                // All queued inserts and updates run in one transaction. If it
                                // throws, the catch below reports the message and the 200 code is
                                // never set.
                                DbHelper.ExecuteSqlTran(ListSql);
                                strCode = JGeneral.StatusCode._200;
                                strMsg = "数据提交成功";
                                //写入日志
                                Task task = new Task(() =>
                                {
                                    try
                                    {
                                        DbHelper.ExecuteSqlTran(ListRz);
                                    }
                                    catch (Exception e)
                                    {
                                        bRzexcption.WriteExcption("sshcdSaveCallBack", e, Czy);
                                    }
                                });
                                task.Start();
                            }

                        }
                    }
                    else
                    {
                        strMsg = "没有找到病人的入院信息";
                    }
                }
            }
            catch (Exception e3)
            {
                strMsg = JString.ReplaceAll(e3.Message.ToString());
            }
            string json = JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
            return json;
        }

        /// <summary>
        /// 描述：对手术核查单主表赋值（可用于修改/新增，具体设计根据情况而定）
        /// </summary>
        private void sshcdWriteModel(sj_ycf_ck_sshcd model)
        {
            // The surgery date changes only for a non-empty value, which is converted through
            // GMTToLocal. Other string fields change whenever the key is present, even when empty.
            model.ssrq = (requst["ssrq"] != null && !string.IsNullOrEmpty(requst["ssrq"]))
                ? JString.GMTToLocal(requst["ssrq"]) : model.ssrq;
            model.mzfs = requst["mzfs"] == null ? model.mzfs : Convert.ToString(requst["mzfs"]);
            model.ssfs = requst["ssfs"] == null ? model.ssfs : Convert.ToString(requst["ssfs"]);
            //手术医师
            StaffCode ryModel = new StaffCode();
            // Each staff id is taken from the request when present and then resolved to a name. If
            // the lookup returns null, the previously stored name stays.
            model.ss_ys_id = requst["ss_ys_id"] == null ? model.ss_ys_id : Convert.ToString(requst["ss_ys_id"]);
            ryModel = StaffCodeLogic.GetModel(Czy.yhid, model.ss_ys_id);
            if (ryModel != null)
            {
                model.ss_ys_xm = ryModel.xm;
            }
            //麻醉医师
            model.mz_ys_id = requst["mz_ys_id"] == null ? model.mz_ys_id : Convert.ToString(requst["mz_ys_id"]);
            ryModel = StaffCodeLogic.GetModel(Czy.yhid, model.ss_ys_id);
            ryModel = StaffCodeLogic.GetModel(Czy.yhid, model.mz_ys_id);
            if (ryModel != null)
            {
                model.mz_ys_xm = ryModel.xm;
            }
            //巡回护士
            model.xh_hs_id = requst["xh_hs_id"] == null ? model.xh_hs_id : Convert.ToString(requst["xh_hs_id"]);
            ryModel = StaffCodeLogic.GetModel(Czy.yhid, model.xh_hs_id);
            if (ryModel != null)
            {
                model.xh_hs_xm = ryModel.xm;
            }
            // last_modified is what sshcdInit sorts by, so saving makes this row the one shown
            // first.
            model.last_modified = System.DateTime.Now;
        }

        /// <summary>
        /// 描述：对手术核查单——麻醉前核对形式赋值（可用于修改/新增，具体设计根据情况而定）
        /// </summary>
        private void sshcdMzWriteModel(sj_ycf_ck_sshcd_mz model)
        {
            // String fields follow one rule: a missing key keeps the current value, and a present
            // key, even an empty one, replaces it.
            model.mz_brxx_qr = requst["mz_brxx_qr"] == null ? model.mz_brxx_qr : Convert.ToString(requst["mz_brxx_qr"]);
            model.mz_ssfs_qr = requst["mz_ssfs_qr"] == null ? model.mz_ssfs_qr : Convert.ToString(requst["mz_ssfs_qr"]);
            model.mz_ssbw_qr = requst["mz_ssbw_qr"] == null ? model.mz_ssbw_qr : Convert.ToString(requst["mz_ssbw_qr"]);
            model.mz_sszq_qr = requst["mz_sszq_qr"] == null ? model.mz_sszq_qr : Convert.ToString(requst["mz_sszq_qr"]);
            model.mz_mzzq_qr = requst["mz_mzzq_qr"] == null ? model.mz_mzzq_qr : Convert.ToString(requst["mz_mzzq_qr"]);
            model.mz_mzfs_qr = requst["mz_mzfs_qr"] == null ? model.mz_mzfs_qr : Convert.ToString(requst["mz_mzfs_qr"]);
            model.mz_mzsb_qr = requst["mz_mzsb_qr"] == null ? model.mz_mzsb_qr : Convert.ToString(requst["mz_mzsb_qr"]);
            model.mz_jmtd_qr = requst["mz_jmtd_qr"] == null ? model.mz_jmtd_qr : Convert.ToString(requst["mz_jmtd_qr"]);
            model.mz_gms_qr = requst["mz_gms_qr"] == null ? model.mz_gms_qr : Convert.ToString(requst["mz_gms_qr"]);
            model.mz_kjps_qr = requst["mz_kjps_qr"] == null ? model.mz_kjps_qr : Convert.ToString(requst["mz_kjps_qr"]);
            model.mz_yqsb_qr = requst["mz_yqsb_qr"] == null ? model.mz_yqsb_qr : Convert.ToString(requst["mz_yqsb_qr"]);
            model.mz_pfwz_qr = requst["mz_pfwz_qr"] == null ? model.mz_pfwz_qr : Convert.ToString(requst["mz_pfwz_qr"]);
            model.mz_sypf_qr = requst["mz_sypf_qr"] == null ? model.mz_sypf_qr : Convert.ToString(requst["mz_sypf_qr"]);
            model.mz_knqd_qr = requst["mz_knqd_qr"] == null ? model.mz_knqd_qr : Convert.ToString(requst["mz_knqd_qr"]);
            model.mz_knqd_sb_zb = requst["mz_knqd_sb_zb"] == null ? model.mz_knqd_sb_zb : Convert.ToString(requst["mz_knqd_sb_zb"]);
            model.mz_wxfx_qr = requst["mz_wxfx_qr"] == null ? model.mz_wxfx_qr : Convert.ToString(requst["mz_wxfx_qr"]);
            model.mz_wxfx_sb_zb = requst["mz_wxfx_sb_zb"] == null ? model.mz_wxfx_sb_zb : Convert.ToString(requst["mz_wxfx_sb_zb"]);
            model.mz_sqbx_qr = requst["mz_sqbx_qr"] == null ? model.mz_sqbx_qr : Convert.ToString(requst["mz_sqbx_qr"]);
            model.mz_sxty_qr = requst["mz_sxty_qr"] == null ? model.mz_sxty_qr : Convert.ToString(requst["mz_sxty_qr"]);
            model.mz_yxzl_qr = requst["mz_yxzl_qr"] == null ? model.mz_yxzl_qr : Convert.ToString(requst["mz_yxzl_qr"]);
            model.mz_jt_qr = requst["mz_jt_qr"] == null ? model.mz_jt_qr : Convert.ToString(requst["mz_jt_qr"]);
            model.mz_tnzr_qr = requst["mz_tnzr_qr"] == null ? model.mz_tnzr_qr : Convert.ToString(requst["mz_tnzr_qr"]);
            model.mz_qt = requst["mz_qt"] == null ? model.mz_qt : Convert.ToString(requst["mz_qt"]);
            // Boolean fields change only for a non-empty value. Convert.ToBoolean accepts "true"
            // or "false" in any letter case. Other text throws a FormatException, which
            // sshcdSaveCallBack's catch turns into the returned message.
            model.mz_ssys_qr = ((requst["mz_ssys_qr"] != null) && !(string.IsNullOrEmpty(requst["mz_ssys_qr"]))) ? Convert.ToBoolean(requst["mz_ssys_qr"]) : model.mz_ssys_qr;
            model.mz_mzys_qr = ((requst["mz_mzys_qr"] != null) && !(string.IsNullOrEmpty(requst["mz_mzys_qr"]))) ? Convert.ToBoolean(requst["mz_mzys_qr"]) : model.mz_mzys_qr;
            model.mz_xhhs_qr = ((requst["mz_xhhs_qr"] != null) && !(string.IsNullOrEmpty(requst["mz_xhhs_qr"]))) ? Convert.ToBoolean(requst["mz_xhhs_qr"]) : model.mz_xhhs_qr;
            model.last_modified = System.DateTime.Now;
        }

        /// <summary>
        /// 描述：对手术核查单——手术前核对形式赋值（可用于修改/新增，具体设计根据情况而定）
        /// </summary>
        private void sshcdSqWriteModel(sj_ycf_ck_sshcd_sq model)
        {
            model.sq_brxx_qr = requst["sq_brxx_qr"] == null ? model.sq_brxx_qr : Convert.ToString(requst["sq_brxx_qr"]);
            model.sq_ssfs_qr = requst["sq_ssfs_qr"] == null ? model.sq_ssfs_qr : Convert.ToString(requst["sq_ssfs_qr"]);
            model.sq_ssbw_qr = requst["sq_ssbw_qr"] == null ? model.sq_ssbw_qr : Convert.ToString(requst["sq_ssbw_qr"]);
            model.sq_yxzl_qr = requst["sq_yxzl_qr"] == null ? model.sq_yxzl_qr : Convert.ToString(requst["sq_yxzl_qr"]);
            model.sq_qt = requst["sq_qt"] == null ? model.sq_qt : Convert.ToString(requst["sq_qt"]);
            // Unlike the other text fields here, an empty sq_fxyj_sscs value is ignored, so the
            // stored or default text stays.
            model.sq_fxyj_sscs = ((requst["sq_fxyj_sscs"] != null) && !(string.IsNullOrEmpty(requst["sq_fxyj_sscs"]))) ? requst["sq_fxyj_sscs"] : model.sq_fxyj_sscs;
            model.sq_fxyj_mzcs = requst["sq_fxyj_mzcs"] == null ? model.sq_fxyj_mzcs : Convert.ToString(requst["sq_fxyj_mzcs"]);
            model.sq_fxyj_hscs = requst["sq_fxyj_hscs"] == null ? model.sq_fxyj_hscs : Convert.ToString(requst["sq_fxyj_hscs"]);
            // Same boolean rule as the mz stage: a non-empty value is parsed, otherwise the
            // current flag stays.
            model.sq_ssys_qr = ((requst["sq_ssys_qr"] != null) && !(string.IsNullOrEmpty(requst["sq_ssys_qr"]))) ? Convert.ToBoolean(requst["sq_ssys_qr"]) : model.sq_ssys_qr;
            model.sq_mzys_qr = ((requst["sq_mzys_qr"] != null) && !(string.IsNullOrEmpty(requst["sq_mzys_qr"]))) ? Convert.ToBoolean(requst["sq_mzys_qr"]) : model.sq_mzys_qr;
            model.sq_xhhs_qr = ((requst["sq_xhhs_qr"] != null) && !(string.IsNullOrEmpty(requst["sq_xhhs_qr"]))) ? Convert.ToBoolean(requst["sq_xhhs_qr"]) : model.sq_xhhs_qr;
            model.last_modified = System.DateTime.Now;
        }

        /// <summary>
        /// 描述：对手术核查单——手术后核对形式赋值（可用于修改/新增，具体设计根据情况而定）
        /// </summary>
        private void sshcdShWriteModel(sj_ycf_ck_sshcd_sh model)
        {
            // Same string rule: an absent key keeps the value, and a present key, even an empty
            // one, overwrites it.
            model.sh_brxx_qr = requst["sh_brxx_qr"] == null ? model.sh_brxx_qr : Convert.ToString(requst["sh_brxx_qr"]);
            model.sh_ssfs_qr = requst["sh_ssfs_qr"] == null ? model.sh_ssfs_qr : Convert.ToString(requst["sh_ssfs_qr"]);
            model.sh_sxyy_qr = requst["sh_sxyy_qr"] == null ? model.sh_sxyy_qr : Convert.ToString(requst["sh_sxyy_qr"]);
            model.sh_ssyw_qr = requst["sh_ssyw_qr"] == null ? model.sh_ssyw_qr : Convert.ToString(requst["sh_ssyw_qr"]);
            model.sh_ssbb_qr = requst["sh_ssbb_qr"] == null ? model.sh_ssbb_qr : Convert.ToString(requst["sh_ssbb_qr"]);
            model.sh_pfwz_qr = requst["sh_pfwz_qr"] == null ? model.sh_pfwz_qr : Convert.ToString(requst["sh_pfwz_qr"]);
            model.sh_glqk = requst["sh_glqk"] == null ? model.sh_glqk : Convert.ToString(requst["sh_glqk"]);
            model.sh_hzqx = requst["sh_hzqx"] == null ? model.sh_hzqx : Convert.ToString(requst["sh_hzqx"]);
            // Signer flags are parsed only when non-empty, and a value that cannot be parsed
            // aborts the whole save through the caller's catch.
            model.sh_ssys_qr = ((requst["sh_ssys_qr"] != null) && !(string.IsNullOrEmpty(requst["sh_ssys_qr"]))) ? Convert.ToBoolean(requst["sh_ssys_qr"]) : model.sh_ssys_qr;
            model.sh_mzys_qr = ((requst["sh_mzys_qr"] != null) && !(string.IsNullOrEmpty(requst["sh_mzys_qr"]))) ? Convert.ToBoolean(requst["sh_mzys_qr"]) : model.sh_mzys_qr;
            model.sh_xhhs_qr = ((requst["sh_xhhs_qr"] != null) && !(string.IsNullOrEmpty(requst["sh_xhhs_qr"]))) ? Convert.ToBoolean(requst["sh_xhhs_qr"]) : model.sh_xhhs_qr;
            model.last_modified = System.DateTime.Now;
        }
        #endregion

        #region 删除手术核查单信息
        /// <summary>
        /// 功能：删除手术核查单信息
        /// </summary>
        public string sshcdDeleteCallBack()
        {
            try
            {
                // The delete operation is checked against the same checklist table name that the
                // save uses.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_sshcd", "delete", ref strCode, ref strMsg))
                {

                    ArrayList ListSql = new ArrayList();
                    ArrayList ListRz = new ArrayList();
                    // The checklist is found by the hcid in the request, but its admission is
                    // found by the ckid stored on the record, not by any request value.
                    sj_ycf_ck_sshcd model = bSjycfcksshcd.GetModel(Czy.yhid, requst["hcid"]);
                    if (model != null)
                    {
                        AdmissionRecord model_ck = AdmissionRecordLogic.GetModel(Czy.yhid, model.ckid);
                        if (model_ck != null)
                        {
                            if (model_ck.cy)
                            {
                                strMsg = "病人已出院不能操作";
                            }
                            else if (model_ck.dwid != Czy.dwid)
                            {
                                strMsg = "非本单位数据不能操作";
                            }
                            else
                            {
                                // The delete log is built before zt is set to 1. Rows are kept
                                // with zt 1 and not removed.
                                ListRz.Add(bRzsjycfcksshcd.WrieteRzSql(model, Czy, "delete", "手术核查单数据删除"));
                                model.zt = 1;
                                model.last_modified = System.DateTime.Now;
                                ListSql.Add(bSjycfcksshcd.UpdateSql(model));

                                // All stage rows for this hcid are collected with no unit filter
                                // and no order. The hcid here comes from the stored record, not
                                // from the request.
                                List<sj_ycf_ck_sshcd_mz> ListModelMz = bSjycfcksshcdmz.GetModelFilter(Czy.yhid, " and hcid='" + model.hcid + "'");
                                List<sj_ycf_ck_sshcd_sq> ListModelSq = bSjycfcksshcdsq.GetModelFilter(Czy.yhid, " and hcid='" + model.hcid + "'");
                                List<sj_ycf_ck_sshcd_sh> ListModelSh = bSjycfcksshcdsh.GetModelFilter(Czy.yhid, " and hcid='" + model.hcid + "'");
                                //写入日志
                                JString.ArrayListConcat(ListRz, bRzsjycfcksshcdmz.WrieteRzTotalSql(ListModelMz, Czy, "delete", "手术核查单数据删除"));
                                JString.ArrayListConcat(ListRz, bRzsjycfcksshcdsq.WrieteRzTotalSql(ListModelSq, Czy, "delete", "手术核查单数据删除"));
                                JString.ArrayListConcat(ListRz, bRzsjycfcksshcdsh.WrieteRzTotalSql(ListModelSh, Czy, "delete", "手术核查单数据删除"));
                                // Each stage row of every type gets zt 1 and a fresh
                                // last_modified, and its update joins the same transaction as the
                                // main record.
                                foreach (var modelMz in ListModelMz)
                                {
                                    modelMz.zt = 1;
                                    modelMz.last_modified = System.DateTime.Now;
                                    ListSql.Add(bSjycfcksshcdmz.UpdateSql(modelMz));
                                }

                                foreach (var modelSq in ListModelSq)
                                {
                                    modelSq.zt = 1;
                                    modelSq.last_modified = System.DateTime.Now;
                                    ListSql.Add(bSjycfcksshcdsq.UpdateSql(modelSq));
                                }
                                foreach (var modelSh in ListModelSh)
                                {
                                    modelSh.zt = 1;
                                    modelSh.last_modified = System.DateTime.Now;
                                    ListSql.Add(bSjycfcksshcdsh.UpdateSql(modelSh));
                                }
                                // The main record and all stage rows are updated in a single
                                // transaction. The logs follow on a background task, in the same
                                // way as in sshcdSaveCallBack.
                                DbHelper.ExecuteSqlTran(ListSql);
                                strCode = JGeneral.StatusCode._200;
                                strMsg = "数据提交成功";
                                //写入日志
                                Task task = new Task(() =>
                                {
                                    try
                                    {
                                        DbHelper.ExecuteSqlTran(ListRz);
                                    }
                                    catch (Exception e)
                                    {
                                        bRzexcption.WriteExcption("sshcdDeleteCallBack", e, Czy);
                                    }
                                });
                                task.Start();
                            }
                        }
                        else
                        {
                            strMsg = "没有找到病人的入院信息";
                        }
                    }
                    else
                    {
                        strMsg = "没有找到核查单信息";
                    }
                }
            }
            catch (Exception e3)
            {
                strMsg = JString.ReplaceAll(e3.Message.ToString());
            }
            string json = JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
            return json;
        }
        #endregion

        #region 手术风险评估部分

        /// <summary>
        /// 功能：加载手术风险评估单初始化
        /// </summary>
        public string ssfxInit()
        {
            try
            {
                JObject objjson = new JObject();
                // Same admission-first flow as sshcdInit. Here a missing patient record gives a
                // null name instead of an exception.
                string ckid = requst["ckid"];
                string pgid = requst["pgid"];
                AdmissionRecord model_ck = AdmissionRecordLogic.GetModel(Czy.yhid, ckid);
                if (model_ck != null)
                {
                    PatientInfo model_grxx = PersonRecordRepository.GetModel(Czy.yhid, model_ck.grid);
                    objjson.Add("ksmc", model_ck.ryksmc);
                    objjson.Add("xm", model_grxx == null ? null : model_grxx.xm);
                    objjson.Add("ry_bch", model_ck.ry_bch);
                    objjson.Add("ry_zyh", model_ck.ry_zyh);

                    JObject mzpgModel = new JObject();
                    JObject sspgModel = new JObject();
                    JObject hspgModel = new JObject();
                    JObject yspgModel = new JObject();
                    JObject objKey = new JObject();
                    sj_ycf_ck_ssfxpgb model_pg = bSjycfckssfxpgb.GetModel(Czy.yhid, pgid);
                    string pgbState = string.Empty;
                    // A saved assessment is split into four sections: anaesthesia (mz), surgery
                    // (ss), nurse (hs) and attending doctor (ys). Each section carries its signer
                    // id, name and signing date.
                    if (model_pg != null)
                    {
                        objKey.Add("pgid", model_pg.pgid);
                        objjson.Add("ssmc", model_pg.ssmc);
                        mzpgModel.Add("mzfj", model_pg.mzfj);
                        mzpgModel.Add("mzpf", model_pg.mzpf);
                        mzpgModel.Add("mzys", model_pg.mzys);
                        mzpgModel.Add("mzysid", model_pg.mzysid);
                        mzpgModel.Add("mzysqmrq", model_pg.mzysqmrq);
                        // Every section code is appended when a record exists, and every code is
                        // supplied by the fallback when none does. In both cases the trimmed
                        // pgbState comes out as "mz,ss,hs,ys".
                        pgbState += "mz,";
                        sspgModel.Add("ssqkqjcd", model_pg.ssqkqjcd);
                        sspgModel.Add("ssqkqjcdpf", model_pg.ssqkqjcdpf);
                        sspgModel.Add("ssyjcxsj", model_pg.ssyjcxsj);
                        sspgModel.Add("ssyjcxsjpf", model_pg.ssyjcxsjpf);
                        sspgModel.Add("sslb", model_pg.sslb);
                        sspgModel.Add("sqnnisfj", model_pg.sqnnisfj);
                        sspgModel.Add("ssys", model_pg.ssys);
                        sspgModel.Add("ssysid", model_pg.ssysid);
                        sspgModel.Add("ssysqmrq", model_pg.ssysqmrq);
                        pgbState += "ss,";
                        hspgModel.Add("jzss", model_pg.jzss);
                        hspgModel.Add("sssjsj", model_pg.sssjsj);
                        hspgModel.Add("sssjsjpf", model_pg.sssjsjpf);
                        hspgModel.Add("shnnisfj", model_pg.shnnisfj);
                        hspgModel.Add("xhhs", model_pg.xhhs);
                        hspgModel.Add("xhhsid", model_pg.xhhsid);
                        hspgModel.Add("xhhsqmrq", model_pg.xhhsqmrq);
                        pgbState += "hs,";
                        yspgModel.Add("qkyhqk", model_pg.qkyhqk);
                        yspgModel.Add("qkyhqk_qt", model_pg.qkyhqk_qt);
                        yspgModel.Add("jzys", model_pg.jzys);
                        yspgModel.Add("jzysid", model_pg.jzysid);
                        yspgModel.Add("jzysqmrq", model_pg.jzysqmrq);
                        pgbState += "ys,";
                    }
                    else
                    {
                        // The defaults are the lowest grade for each scale (P1, I, T1), scores of
                        // 0, and signing dates set to now. They have no signer ids, so the save's
                        // ownership checks let any operator fill each section.
                        mzpgModel.Add("mzfj", "P1");
                        mzpgModel.Add("mzpf", 0);
                        mzpgModel.Add("mzysqmrq", System.DateTime.Now);
                        sspgModel.Add("ssqkqjcd", "I");
                        sspgModel.Add("ssqkqjcdpf", 0);
                        sspgModel.Add("ssyjcxsj", "T1");
                        sspgModel.Add("ssyjcxsjpf", 0);
                        sspgModel.Add("sslb", "浅层组织手术");
                        sspgModel.Add("sqnnisfj", 0);
                        sspgModel.Add("ssysqmrq", System.DateTime.Now);
                        hspgModel.Add("jzss", false);
                        hspgModel.Add("sssjsj", "手术在3小时内完成");
                        hspgModel.Add("sssjsjpf", 0);
                        hspgModel.Add("shnnisfj", 0);
                        hspgModel.Add("xhhsqmrq", System.DateTime.Now);
                        yspgModel.Add("qkyhqk", "甲级愈合");
                        yspgModel.Add("jzysqmrq", System.DateTime.Now);
                    }
                    if (string.IsNullOrEmpty(pgbState))
                    {
                        pgbState = "mz,ss,hs,ys";
                    }
                    objKey.Add("ckid", model_ck.ckid);
                    objjson.Add("objKey", objKey);
                    objjson.Add("mzpg", mzpgModel);
                    objjson.Add("sspg", sspgModel);
                    objjson.Add("hspg", hspgModel);
                    objjson.Add("yspg", yspgModel);
                    // Unlike hcdState in sshcdInit, the trailing comma is trimmed here.
                    objjson.Add("pgbState", pgbState.TrimEnd(','));
                    strCode = JGeneral.StatusCode._200;
                    strMsg = "数据初始化成功";
                    _json.Append(JsonHelper.SerializeObject(objjson));
                }
                else
                {
                    strMsg = "没有对应的入院登记信息";
                }
            }
            catch (Exception e3)
            {
                strMsg = JString.ReplaceAll(e3.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 功能：保存手术风险评估信息
        /// </summary>
        public string ssfxSaveCallBack()
        {
            try
            {
                // An empty pgid selects the add operation for the permission check, and a
                // non-empty one selects edit.
                bool ssAddCzfs = string.IsNullOrEmpty(requst["pgid"]) ? true : false;
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_ssfxpg", JString.boolToCzfs(ssAddCzfs), ref strCode, ref strMsg))
                {
                    // Here the audit entries go into the same list as the data, so they commit or
                    // fail together with the assessment.
                    ArrayList ListSql = new ArrayList();
                    AdmissionRecord model_ck = AdmissionRecordLogic.GetModel(Czy.yhid, requst["ckid"]);
                    if (model_ck != null)
                    {
                        if (model_ck.cy)
                        {
                            strMsg = "病人已出院不能操作";
                        }
                        else if (model_ck.dwid != Czy.dwid)
                        {
                            strMsg = "非本单位数据不能操作";
                        }
                        else
                        {
                            sj_ycf_ck_ssfxpgb model_pg = bSjycfckssfxpgb.GetModel(Czy.yhid, requst["pgid"]);
                            bool olszzt = false;
                            if (model_pg == null)
                            {
                                olszzt = true;
                                model_pg = new sj_ycf_ck_ssfxpgb();
                                model_pg.yhid = Czy.yhid;
                                model_pg.ckid = model_ck.ckid;
                                model_pg.pgid = JImportData.GetTableid(Czy.dwid);
                                model_pg.zt = 0;
                                model_pg.dwid = Czy.dwid;
                            }
                            else
                            {
                                // For an existing assessment, the edit log is queued first, before
                                // any field changes.
                                ListSql.Add(bRzsjycfckssfxpgb.WrieteRzSql(model_pg, Czy, "edit", "手术风险评估表数据更新"));
                            }
                            model_pg.last_modified = System.DateTime.Now;
                            model_pg.ssmc = requst["ssmc"] == null ? model_pg.ssmc : Convert.ToString(requst["ssmc"]);

                            // Each section code in pgbState enables that section's block below,
                            // and the substring match works in the same way as hcdState.
                            string pgbState = string.IsNullOrEmpty(requst["pgbState"]) ? "" : requst["pgbState"];
                            StaffCode ryModel = new StaffCode();

                            if (pgbState.IndexOf("mz") > -1)
                            {
                                // A section can be edited while it has no signer, or by the
                                // operator who signed it. For any other operator, the section's
                                // request values are skipped without a message.
                                if (string.IsNullOrEmpty(model_pg.mzysid) || model_pg.mzysid == Czy.ryid)
                                {
                                    model_pg.mzfj = requst["mzfj"] == null ? model_pg.mzfj : Convert.ToString(requst["mzfj"]); ;
                                    // Scores go through Convert.ToByte, so text that is not a
                                    // number or a value outside 0 to 255 throws, and the catch
                                    // reports it.
                                    model_pg.mzpf = (requst["mzpf"] != null && !string.IsNullOrEmpty(requst["mzpf"])) ? Convert.ToByte(requst["mzpf"]) : model_pg.mzpf;
                                    model_pg.mzysid = requst["mzysid"] == null ? model_pg.mzysid : Convert.ToString(requst["mzysid"]);
                                    ryModel = StaffCodeLogic.GetModel(Czy.yhid, model_pg.mzysid);
                                    if (ryModel != null)
                                    {
                                        model_pg.mzys = ryModel.xm;
                                    }
                                    model_pg.mzysqmrq = (requst["mzysqmrq"] != null && !string.IsNullOrEmpty(requst["mzysqmrq"]))
                                        ? JString.GMTToLocal(requst["mzysqmrq"]) : model_pg.mzysqmrq;
                                }
                            }
                            if (pgbState.IndexOf("ss") > -1)
                            {
                                if (string.IsNullOrEmpty(model_pg.ssysid) || model_pg.ssysid == Czy.ryid)
                                {
                                    model_pg.ssqkqjcd = requst["ssqkqjcd"] == null ? model_pg.ssqkqjcd : Convert.ToString(requst["ssqkqjcd"]);
                                    model_pg.ssqkqjcdpf = (requst["ssqkqjcdpf"] != null && !string.IsNullOrEmpty(requst["ssqkqjcdpf"])) ? Convert.ToByte(requst["ssqkqjcdpf"]) : model_pg.ssqkqjcdpf;
                                    model_pg.ssyjcxsj = requst["ssyjcxsj"] == null ? model_pg.ssyjcxsj : Convert.ToString(requst["ssyjcxsj"]);
                                    model_pg.ssyjcxsjpf = (requst["ssyjcxsjpf"] != null && !string.IsNullOrEmpty(requst["ssyjcxsjpf"])) ? Convert.ToByte(requst["ssyjcxsjpf"]) : model_pg.ssyjcxsjpf;
                                    model_pg.sslb = requst["sslb"] == null ? model_pg.sslb : Convert.ToString(requst["sslb"]);
                                    model_pg.sqnnisfj = (requst["sqnnisfj"] != null && !string.IsNullOrEmpty(requst["sqnnisfj"])) ? Convert.ToByte(requst["sqnnisfj"]) : model_pg.sqnnisfj;
                                    // The ssys text from the request is replaced by the staff name
                                    // whenever the ssysid lookup finds a record.
                                    model_pg.ssys = requst["ssys"] == null ? model_pg.ssys : Convert.ToString(requst["ssys"]);
                                    model_pg.ssysid = requst["ssysid"] == null ? model_pg.ssysid : Convert.ToString(requst["ssysid"]);
                                    ryModel = StaffCodeLogic.GetModel(Czy.yhid, model_pg.ssysid);
                                    if (ryModel != null)
                                    {
                                        model_pg.ssys = ryModel.xm;
                                    }
                                    model_pg.ssysqmrq = (requst["ssysqmrq"] != null && !string.IsNullOrEmpty(requst["ssysqmrq"]))
                                        ? JString.GMTToLocal(requst["ssysqmrq"]) : model_pg.ssysqmrq;

                                }
                            }
                            if (pgbState.IndexOf("hs") > -1)
                            {
                                if (string.IsNullOrEmpty(model_pg.xhhsid) || model_pg.xhhsid == Czy.ryid)
                                {
                                    // The emergency flag is parsed only when non-empty, and the
                                    // other fields follow the same keep-if-absent rules as above.
                                    model_pg.jzss = (requst["jzss"] != null && !string.IsNullOrEmpty(requst["jzss"])) ? Convert.ToBoolean(requst["jzss"]) : model_pg.jzss;
                                    model_pg.sssjsj = requst["sssjsj"] == null ? model_pg.sssjsj : Convert.ToString(requst["sssjsj"]);
                                    model_pg.sssjsjpf = (requst["sssjsjpf"] != null && !string.IsNullOrEmpty(requst["sssjsjpf"])) ? Convert.ToByte(requst["sssjsjpf"]) : model_pg.sssjsjpf;
                                    model_pg.shnnisfj = (requst["shnnisfj"] != null && !string.IsNullOrEmpty(requst["shnnisfj"])) ? Convert.ToByte(requst["shnnisfj"]) : model_pg.shnnisfj;
                                    model_pg.xhhs = requst["xhhs"] == null ? model_pg.xhhs : Convert.ToString(requst["xhhs"]);
                                    model_pg.xhhsid = requst["xhhsid"] == null ? model_pg.xhhsid : Convert.ToString(requst["xhhsid"]);
                                    ryModel = StaffCodeLogic.GetModel(Czy.yhid, model_pg.xhhsid);
                                    if (ryModel != null)
                                    {
                                        model_pg.xhhs = ryModel.xm;
                                    }
                                    model_pg.xhhsqmrq = (requst["xhhsqmrq"] != null && !string.IsNullOrEmpty(requst["xhhsqmrq"]))
                                        ? JString.GMTToLocal(requst["xhhsqmrq"]) : model_pg.xhhsqmrq;

                                }
                            }
                            if (pgbState.IndexOf("ys") > -1)
                            {
                                // The ys section is guarded by jzysid, the attending doctor's
                                // signer id.
                                if (string.IsNullOrEmpty(model_pg.jzysid) || model_pg.jzysid == Czy.ryid)
                                {
                                    model_pg.qkyhqk = requst["qkyhqk"] == null ? model_pg.qkyhqk : Convert.ToString(requst["qkyhqk"]);
                                    model_pg.qkyhqk_qt = requst["qkyhqk_qt"] == null ? model_pg.qkyhqk_qt : Convert.ToString(requst["qkyhqk_qt"]);
                                    model_pg.jzys = requst["jzys"] == null ? model_pg.jzys : Convert.ToString(requst["jzys"]);
                                    model_pg.jzysid = requst["jzysid"] == null ? model_pg.jzysid : Convert.ToString(requst["jzysid"]);
                                    ryModel = StaffCodeLogic.GetModel(Czy.yhid, model_pg.jzysid);
                                    if (ryModel != null)
                                    {
                                        model_pg.jzys = ryModel.xm;
                                    }
                                    model_pg.jzysqmrq = (requst["jzysqmrq"] != null && !string.IsNullOrEmpty(requst["jzysqmrq"]))
                                        ? JString.GMTToLocal(requst["jzysqmrq"]) : model_pg.jzysqmrq;
                                }
                            }

                            // The pre-operative index is recomputed as the sum of three scores,
                            // mzpf + ssqkqjcdpf + ssyjcxsjpf, whenever none of them holds the
                            // default byte marker. For example, 1 + 0 + 1 gives 2. It replaces any
                            // sqnnisfj value sent in the request.
                            if (model_pg.mzpf != DefaultValue.DefaultValueForByte && model_pg.ssqkqjcdpf != DefaultValue.DefaultValueForByte
                                && model_pg.ssyjcxsjpf != DefaultValue.DefaultValueForByte)
                            {
                                int iNumberSsSum = Convert.ToInt32(model_pg.mzpf)
                                + Convert.ToInt32(model_pg.ssqkqjcdpf)
                                + Convert.ToInt32(model_pg.ssyjcxsjpf);
                                model_pg.sqnnisfj = Convert.ToByte(iNumberSsSum);
                            }
                            // The post-operative index uses sssjsjpf in place of the
                            // estimated-duration score. For example, 1 + 1 + 1 gives 3. A sum
                            // above 255 would make Convert.ToByte throw.
                            if (model_pg.mzpf != DefaultValue.DefaultValueForByte && model_pg.ssqkqjcdpf != DefaultValue.DefaultValueForByte
                                && model_pg.sssjsjpf != DefaultValue.DefaultValueForByte)
                            {
                                int iNumberSsSum = Convert.ToInt32(model_pg.mzpf)
                                + Convert.ToInt32(model_pg.ssqkqjcdpf)
                                + Convert.ToInt32(model_pg.sssjsjpf);
                                model_pg.shnnisfj = Convert.ToByte(iNumberSsSum);

                            }

                            // Each check assigns strMsg directly, so a later failure replaces an
                            // earlier one. A missing surgery name together with a missing grade
                            // reports only the grade message.
                            if (string.IsNullOrEmpty(model_pg.ssmc))
                            {
                                strMsg = "手术名称不能为空";
                            }
                            // Only the anaesthesia section is validated here: grade, signer id and
                            // a signing time that is not in the future. The other sections are
                            // saved without checks.
                            if (pgbState.IndexOf("mz") > -1)
                            {
                                if (string.IsNullOrEmpty(model_pg.mzfj))
                                {
                                    strMsg = "麻醉分级不能为空";
                                }
                                else if (string.IsNullOrEmpty(model_pg.mzysid))
                                {
                                    strMsg = "麻醉医师不能为空";
                                }
                                else if (DateTime.Compare(model_pg.mzysqmrq, System.DateTime.Now) > 0)
                                {
                                    strMsg = "签字时间不能大于当前时间";
                                }
                            }

                            if (string.IsNullOrEmpty(strMsg))
                            {
                                // A new assessment gets its insert and add log, and an existing
                                // one gets its update. Everything runs in one transaction with the
                                // edit log queued earlier.
                                if (olszzt == true)
                                {
                                    ListSql.Add(bSjycfckssfxpgb.AddSql(model_pg));
                                    ListSql.Add(bRzsjycfckssfxpgb.WrieteRzSql(model_pg, Czy, "add", "手术风险评估表数据提交"));
                                }
                                else
                                {
                                    ListSql.Add(bSjycfckssfxpgb.UpdateSql(model_pg));
                                }
                                DbHelper.ExecuteSqlTran(ListSql);
                                strCode = JGeneral.StatusCode._200;
                                strMsg = "数据提交成功";
                            }
                        }
                    }
                    else
                    {
                        strMsg = "没有找到病人的入院信息";
                    }
                }
            }
            catch (Exception e3)
            {
                strMsg = JString.ReplaceAll(e3.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 功能：删除手术风险评估信息
        /// </summary>
        public string ssfxDeleteCallBack()
        {
            try
            {
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_ssfxpg", "delete", ref strCode, ref strMsg))
                {
                    ArrayList ListSql = new ArrayList();
                    // The assessment is looked up by pgid, but its admission is looked up by the
                    // ckid in the request, not by the one stored on the assessment.
                    sj_ycf_ck_ssfxpgb model_pg = bSjycfckssfxpgb.GetModel(Czy.yhid, requst["pgid"]);
                    if (model_pg != null)
                    {
                        AdmissionRecord model_ck = AdmissionRecordLogic.GetModel(Czy.yhid, requst["ckid"]);
                        if (model_ck != null)
                        {
                            if (model_ck.cy)
                            {
                                strMsg = "病人已出院不能操作";
                            }
                            else if (model_ck.dwid != Czy.dwid)
                            {
                                strMsg = "非本单位数据不能操作";
                            }
                            else if (model_pg.mzysid != Czy.ryid && model_pg.ssysid != Czy.ryid && model_pg.xhhsid != Czy.ryid)
                            {
                                strMsg = "非责任人不能删除";
                            }
                            else
                            {
                                // The delete log is built before zt changes and commits in the
                                // same transaction as the update that sets zt to 1.
                                ListSql.Add(bRzsjycfckssfxpgb.WrieteRzSql(model_pg, Czy, "delete", "手术风险评估表数据删除"));
                                model_pg.zt = 1;
                                model_pg.last_modified = System.DateTime.Now;
                                ListSql.Add(bSjycfckssfxpgb.UpdateSql(model_pg));

                                DbHelper.ExecuteSqlTran(ListSql);
                                strCode = JGeneral.StatusCode._200;
                                strMsg = "数据删除成功";
                            }
                        }
                        else
                        {
                            strMsg = "没有找到病人的入院信息";
                        }
                    }
                    else
                    {
                        strMsg = "没有找到手术风险评估数据";
                    }
                }
            }
            catch (Exception e3)
            {
                strMsg = JString.ReplaceAll(e3.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        #endregion
    }
}
