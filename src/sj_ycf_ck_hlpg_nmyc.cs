/*
 * Serves a care form tied to a patient's admission record: it builds the initial form, saves it,
 * audits and releases entries in batches, soft-deletes them, searches them and reads one with its
 * linked assessments. Every public method reads its parameters from the stored request and scopes
 * queries with the operator resolved in the constructor. Results go into strCode, strMsg and
 * _json, which JString.CallBackCode folds into one response string. Writes are gathered as SQL
 * statements and run in one transaction, while log statements usually run afterwards on a
 * background task. Because those three fields are set once and then accumulate, a second call on
 * the same instance would see the first call's code, message and JSON.
 */
using DataAccess;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using JGeneral;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JDBGeneral;
using System.Data;
using System.Threading.Tasks;
using Data2;
namespace AppYcf
{
    public class sj_ycf_ck_hlpg_nmyc
    {
        /// <summary>
        /// The operator whose yhid, dwid, ksid, ryid and xm scope every lookup and fill the
        /// submitter, auditor and releaser fields.
        /// </summary>
        private loginCzy Czy;
        private HttpRequest requst;
        /// <summary>
        /// Starts as 400 in the constructor and is moved to 200 only on success paths, so any early
        /// exit or caught exception reports failure with strMsg.
        /// </summary>
        private string strCode = string.Empty;
        private string strMsg = string.Empty;
        /// <summary>
        /// Payload passed as "data" to CallBackCode. Each method appends to it at most once. The
        /// trailing comma that nmycSearch appends is removed by TrimEnd(',') at every return.
        /// </summary>
        private StringBuilder _json = new StringBuilder();
        /// <summary>
        /// Uses the operator object passed in when it is non-null, and otherwise loads one from the
        /// czyid and czy_ksid request parameters.
        /// </summary>
        public sj_ycf_ck_hlpg_nmyc(System.Web.HttpRequest res, object _Czy)
        {
            this.requst = res;
            strCode = JGeneral.StatusCode._400;
            strMsg = string.Empty;
            if (_Czy != null)
            {
                Czy = (loginCzy)_Czy;
            }
            else
            {
                Czy = DataAccess.bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }
        }

        /// <summary>
        /// SQL字符串值转义
        /// </summary>
        private static string SqlValue(string value)
        {
            // Doubles single quotes so a value can sit inside a quoted SQL literal, e.g. a'b
            // becomes a''b. A null input stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 难免压疮初始化
        /// </summary>
        /// <returns>json数据</returns>
        public string nmycInit()
        {
            try
            {
                // The record may be absent, which means a new form. The admission record comes
                // from ckid and is dereferenced in both branches, so a missing one raises an
                // exception whose message is returned with code 400.
                Data2.sj_ycf_ck_hlpg_nmyc model = bSjycfckhlpgnmyc.GetModel(Czy.yhid, requst["sjid"]);
                AdmissionRecord rydj = AdmissionRecordLogic.GetModel(Czy.yhid, requst["ckid"]);
                JObject json = new JObject();
                if (model == null)
                {
                    // Defaults for a new form: the current time, the current operator as
                    // submitter, and an empty sjid that nmycSaveCallBack later treats as new.
                    json.Add("sbsj", DateTime.Now);
                    json.Add("sbrid", Czy.ryid);
                    json.Add("ckid", rydj.ckid);
                    json.Add("sjid", "");
                    json.Add("xztj", string.Empty);
                    json.Add("bbtj", string.Empty);
                }
                else
                {
                    // Serializing the model and parsing it back yields a JObject holding every
                    // model property, to which the code lists are then added.
                    json = (JObject)JsonConvert.DeserializeObject(JsonHelper.SerializeObject(model));
                    // Turns the flags into a comma list of codes, e.g. only hm and pt set gives
                    // "QPTW_HM,QPTW_PT" after trimming, and no flags gives an empty string.
                    // nmycWriteModel parses this same format back into flags.
                    string bbtj = string.Empty;
                    bbtj += model.bbtj_qptw_hm ? "QPTW_HM," : "";
                    bbtj += model.bbtj_qptw_ggnsj ? "QPTW_GGNSJ," : "";
                    bbtj += model.bbtj_qptw_xlsj ? "QPTW_XLSJ," : "";
                    bbtj += model.bbtj_qptw_hxsj ? "QPTW_HXSJ," : "";
                    bbtj += model.bbtj_qptw_pt ? "QPTW_PT," : "";
                    bbtj += model.bbtj_qptw_gwjt ? "QPTW_GWJT," : "";
                    bbtj += model.bbtj_qptw_gpgz ? "QPTW_GPGZ," : "";
                    bbtj += model.bbtj_qptw_tzbw ? "QPTW_TZBW," : "";
                    json.Add("bbtj", bbtj.TrimEnd(','));

                    string xztj = string.Empty;
                    xztj += model.xztj_gl ? "GL," : "";
                    xztj += model.xztj_ddb ? "DDB," : "";
                    xztj += model.xztj_xs ? "XS," : "";
                    xztj += model.xztj_sz ? "SZ," : "";
                    xztj += model.xztj_dxbsj ? "DXBSJ," : "";
                    json.Add("xztj", xztj.TrimEnd(','));
                }
                // The admission record's risk score and grade are added whether or not the record
                // exists.
                json.Add("yc_fxpg_zf", rydj.yc_fxpg_zf);
                json.Add("yc_fxpg_dj", rydj.yc_fxpg_dj);
                _json.Append(JGeneral.JsonHelper.SerializeObject(json));
                strCode = JGeneral.StatusCode._200;
                strMsg = "数据读取成功";

            }
            catch (Exception e)
            {
                strMsg = JGeneral.JString.ReplaceAll(e.Message.ToString());
            }
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }


        /// <summary>
        /// 难免压疮保存
        /// </summary>
        /// <returns>json数据</returns>
        public string nmycSaveCallBack()
        {
            try
            {
                // An empty sjid counts as a new entry for the permission check only. After the
                // lookup, newModel is reset from whether the record was actually found.
                bool newModel = string.IsNullOrEmpty(requst["sjid"]);
                // When the check fails, it has already written strCode and strMsg through the ref
                // parameters, and nothing else runs.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_hlpg_nmyc", JString.boolToCzfs(newModel), ref strCode, ref strMsg))
                {
                    //批量执行语句
                    ArrayList ListSql = new ArrayList();
                    //rz执行语句
                    ArrayList ListRz = new ArrayList();
                    Data2.sj_ycf_ck_hlpg_nmyc model = bSjycfckhlpgnmyc.GetModel(Czy.yhid, requst["sjid"]);
                    AdmissionRecord rydj = AdmissionRecordLogic.GetModel(Czy.yhid, requst["ckid"]);
                    // Saving requires an admission record that exists and is not marked discharged
                    // (cy).
                    if (rydj == null)
                    {
                        strMsg = "没有找到病人的入院信息";
                    }
                    else if (rydj.cy)
                    {
                        strMsg = "病人已出院";
                    }
                    else
                    {
                        if (model == null)
                        {
                            newModel = true;
                            model = new Data2.sj_ycf_ck_hlpg_nmyc();
                            model.yhid = Czy.yhid;
                            // A new entry gets an id from GetTableid for the operator's unit. sh
                            // and jc start false, and zt 0 marks it live, which every query here
                            // filters on.
                            model.sjid = JImportData.GetTableid(Czy.dwid);
                            model.ckid = rydj.ckid;
                            model.sh = false;
                            model.jc = false;
                            model.dwid = Czy.dwid;
                            model.zt = (byte)0;
                        }
                        else
                        {
                            newModel = false;
                            // The edit log is built before nmycWriteModel overwrites the fields,
                            // so it captures the values as they were before the change.
                            ListRz.Add(bRzsjycfckhlpgnmyc.WrieteRzSql(model, Czy, "edit", "难免压疮数据提交"));
                        }
                        // Captured before nmycWriteModel because the request may replace sbrid.
                        // The ownership check below must compare the stored submitter, not the
                        // submitted one.
                        string sbrid = model.sbrid;
                        nmycWriteModel(model);
                        if (newModel)
                        {
                            // Only one live, unaudited entry per admission is allowed. Audited or
                            // soft-deleted entries do not block a new one.
                            List<Data2.sj_ycf_ck_hlpg_nmyc> ListMd = bSjycfckhlpgnmyc.GetModelFilter(Czy.yhid, " and sh=0 and zt=0 and ckid='" + SqlValue(rydj.ckid) + "'");
                            if (ListMd.Count > 0)
                            {
                                strMsg = "当前病人已提交难免压疮申请，不能重复提交";
                            }
                        }
                        else
                        {
                            // Edits need the original submitter, an unaudited entry and an
                            // unreleased entry. The first condition that fails sets the message.
                            if (sbrid != Czy.ryid)
                            {
                                strMsg = "非申报人不能修改";
                            }
                            else if (model.sh)
                            {
                                strMsg = "已审核不能给修改";
                            }
                            else if (model.jc)
                            {
                                strMsg = "已转归不能修改";
                            }
                        }
                        // An empty strMsg means every check passed. Otherwise nothing is written
                        // and the code stays 400.
                        if (string.IsNullOrEmpty(strMsg))
                        {
                            if (newModel)
                            {
                                ListSql.Add(bSjycfckhlpgnmyc.AddSql(model));//写入新数据

                                //写入提示
                                List<StaffCode> grsDw = StaffCodeLogic.GetModelFilter(Czy.yhid, " and ksid='" + SqlValue(Czy.ksid) + "' and zw='护士长'");
                                if (grsDw.Count > 0)
                                {
                                    string bt = "难免压疮申报";
                                    string nr = model.sbr + "于" + model.sbsj.ToString() + "提交难免压疮申报，申报病人信息：" + rydj.ry_bfh + "-" + rydj.ry_bch + ",请尽快审核";
                                    bSjfybjtzxx.tzxxSave(Czy, "tips", "sj_ycf_ck_hlpg_nmyc", model.sjid, bt, nr, grsDw, ListSql, ListRz);
                                }

                                // The add log is built after the model is filled, so it records
                                // the values being inserted.
                                ListRz.Add(bRzsjycfckhlpgnmyc.WrieteRzSql(model, Czy, "add", "难免压疮数据提交"));
                            }
                            else
                            {
                                ListSql.Add(bSjycfckhlpgnmyc.UpdateSql(model));//修改旧数据
                            }
                            // If the transaction throws, the catch keeps code 400 and the log task
                            // is never started.
                            DbHelper.ExecuteSqlTran(ListSql);
                            strCode = JGeneral.StatusCode._200;
                            strMsg = "数据提交成功";

                            //后台写入日志
                            var tasktq = new Task(() =>
                            {
                                try
                                {
                                    DbHelper.ExecuteSqlTran(ListRz);
                                }
                                catch (Exception e)
                                {
                                    bRzexcption.WriteExcption("nmycSaveCallBack", e, Czy);
                                }
                            });
                            tasktq.Start();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                strMsg = JGeneral.JString.ReplaceAll(e.Message.ToString());
            }
            string a = JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
            return a;
        }
        /// <summary>
        /// 难免压疮写入model
        /// </summary>
        /// <param name="model"></param>
        public void nmycWriteModel(Data2.sj_ycf_ck_hlpg_nmyc model)
        {
            // A missing or empty sbsj keeps the current value. Otherwise the value is converted
            // with GMTToLocal.
            model.sbsj = (requst["sbsj"] == null || string.IsNullOrEmpty(requst["sbsj"]) ? model.sbsj : JGeneral.JString.GMTToLocal(requst["sbsj"]));
            // Only a missing parameter keeps the old value. An empty string replaces the submitter
            // with an empty id.
            model.sbrid = (requst["sbrid"] == null ? model.sbrid : Convert.ToString(requst["sbrid"]));
            // The submitter's display name is refreshed from the staff table by sbrid. If no staff
            // row is found, sbr keeps its previous value.
            StaffCode dwryModel = DataAccess.StaffCodeLogic.GetModel(Czy.yhid, model.sbrid);
            if (dwryModel != null) model.sbr = dwryModel.xm;
            // When bbtj is absent the flags are untouched, and when it is present but empty all
            // are cleared. Matching is by substring, so bbtj_qptw is set whenever any QPTW code
            // appears, and any code containing another would also set that flag.
            if (requst["bbtj"] != null)
            {
                string bbtj = requst["bbtj"];
                model.bbtj_qptw = bbtj.IndexOf("QPTW") > -1;
                model.bbtj_qptw_hm = bbtj.IndexOf("QPTW_HM") > -1;
                model.bbtj_qptw_ggnsj = bbtj.IndexOf("QPTW_GGNSJ") > -1;
                model.bbtj_qptw_xlsj = bbtj.IndexOf("QPTW_XLSJ") > -1;
                model.bbtj_qptw_hxsj = bbtj.IndexOf("QPTW_HXSJ") > -1;
                model.bbtj_qptw_pt = bbtj.IndexOf("QPTW_PT") > -1;
                model.bbtj_qptw_gwjt = bbtj.IndexOf("QPTW_GWJT") > -1;
                model.bbtj_qptw_gpgz = bbtj.IndexOf("QPTW_GPGZ") > -1;
                model.bbtj_qptw_tzbw = bbtj.IndexOf("QPTW_TZBW") > -1;
            }
            // A missing bbtj_qptw_qt keeps the stored free text. Any present value, including an
            // empty one, replaces it.
            model.bbtj_qptw_qt = (requst["bbtj_qptw_qt"] == null ? model.bbtj_qptw_qt : Convert.ToString(requst["bbtj_qptw_qt"]));

            // Same substring parsing as bbtj, e.g. "GL,SZ" sets xztj_gl and xztj_sz and clears the
            // other three.
            if (requst["xztj"] != null)
            {
                string xztj = requst["xztj"];
                model.xztj_gl = xztj.IndexOf("GL") > -1;
                model.xztj_ddb = xztj.IndexOf("DDB") > -1;
                model.xztj_xs = xztj.IndexOf("XS") > -1;
                model.xztj_sz = xztj.IndexOf("SZ") > -1;
                model.xztj_dxbsj = xztj.IndexOf("DXBSJ") > -1;
            }
            model.xztj_qt = (requst["xztj_qt"] == null ? model.xztj_qt : Convert.ToString(requst["xztj_qt"]));
            // Stamped on every call, so even a save that changes nothing moves last_modified.
            model.last_modified = DateTime.Now;
        }

        /// <summary>
        /// 难免压疮审核
        /// </summary>
        /// <returns>json数据</returns>
        public string nmycShCallBack()
        {
            try
            {
                // The permission operation checked here is "audition". A false result leaves its
                // own code and message.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_hlpg_nmyc", "audition", ref strCode, ref strMsg))
                {
                    //批量执行语句
                    ArrayList ListSql = new ArrayList();
                    //rz执行语句
                    ArrayList ListRz = new ArrayList();
                    // sjid may list several ids separated by commas. A missing parameter makes
                    // Split throw, which is reported through the catch.
                    string[] ids = requst["sjid"].Split(',');

                    int successcount = 0, failcount = 0;
                    foreach (string id in ids)
                    {
                        // The same audit opinion is applied to every id in the batch.
                        string shyj = requst["shyj"];
                        Data2.sj_ycf_ck_hlpg_nmyc model = bSjycfckhlpgnmyc.GetModel(Czy.yhid, id);
                        // The admission record is fetched only when the entry exists, so a missing
                        // entry ends in the outer else and counts as a failure.
                        AdmissionRecord rydj = model == null ? null : AdmissionRecordLogic.GetModel(Czy.yhid, model.ckid);
                        if (rydj != null)
                        {
                            // Entries whose patient is marked discharged are counted as failures
                            // and left unchanged.
                            if (rydj.cy)
                            {
                                failcount++;
                            }
                            else if (model != null)
                            {
                                // Already audited entries count as failures, so repeating an audit
                                // changes nothing, e.g. ids "a,b,c" with b already audited gives
                                // success 2 and failure 1.
                                if (!model.sh)
                                {
                                    // The log snapshot is taken before the audit fields are set,
                                    // so it holds the unaudited state.
                                    ListRz.Add(bRzsjycfckhlpgnmyc.WrieteRzSql(model, Czy, "edit", "难免压疮审核"));
                                    model.sh = true;
                                    model.shr = Czy.xm;
                                    model.shrid = Czy.ryid;
                                    model.shsj = DateTime.Now;
                                    model.sh_yj = shyj;
                                    // Unless the opinion contains the fixed rejection phrase, the
                                    // admission record is flagged ry_yc_gw. A null shyj makes
                                    // IndexOf throw, and because nothing is executed until after
                                    // the loop, the whole batch is dropped.
                                    if (model.sh_yj.IndexOf("不符合难免压疮相关条件") <= -1)
                                    {
                                        //入院登记标记为高危难免压疮
                                        ListRz.Add(bRzsjycfckrydj.WrieteRzSql(rydj, Czy, "edit", "难免压疮审核"));
                                        rydj.ry_yc_gw = true;
                                        rydj.last_modified = DateTime.Now;
                                        ListSql.Add(AdmissionRecordLogic.UpdateSql(rydj));
                                    }

                                    ListSql.Add(bSjycfckhlpgnmyc.UpdateSql(model));//修改旧数据
                                    successcount++;
                                }
                                else
                                {
                                    failcount++;
                                }
                            }
                            else
                            {
                                failcount++;
                            }
                        }
                        else
                        {
                            failcount++;
                        }
                    }
                    // All collected updates for the batch commit together or not at all. When no
                    // entry qualified, only the failure count is reported and the code stays 400.
                    if (ListSql.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(ListSql);
                        strCode = JGeneral.StatusCode._200;
                        strMsg = "审核完成,成功:" + successcount + "条,失败:" + failcount + "条";
                    }
                    else
                    {
                        strMsg = "失败:" + failcount + "条,没有需要执行的有效数据";
                    }
                    // The background log task is started only when at least one log statement was
                    // collected.
                    if (ListRz.Count > 0)
                    {
                        //后台写入日志
                        var tasktq = new Task(() =>
                        {
                            try
                            {
                                DbHelper.ExecuteSqlTran(ListRz);
                            }
                            catch (Exception e)
                            {
                                bRzexcption.WriteExcption("nmycShCallBack", e, Czy);
                            }
                        });
                        tasktq.Start();
                    }
                }
            }
            catch (Exception e)
            {
                strMsg = JGeneral.JString.ReplaceAll(e.Message.ToString());
            }
            string a = JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
            return a;
        }
        /// <summary>
        /// 难免压疮解除
        /// </summary>
        /// <returns>json数据</returns>
        public string nmycJcCallBack()
        {
            try
            {
                // Releasing requires the "permit" operation.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_hlpg_nmyc", "permit", ref strCode, ref strMsg))
                {
                    StringBuilder sb = new StringBuilder();
                    //批量执行语句
                    ArrayList ListSql = new ArrayList();
                    //rz执行语句
                    ArrayList ListRz = new ArrayList();
                    string[] ids = requst["sjid"].Split(',');

                    int successcount = 0, failcount = 0;
                    foreach (string id in ids)
                    {
                        // The release reason and situation are read once and applied to every id.
                        string jc_yy = requst["jc_yy"];
                        string jc_qk = requst["jc_qk"];
                        Data2.sj_ycf_ck_hlpg_nmyc model = bSjycfckhlpgnmyc.GetModel(Czy.yhid, id);
                        AdmissionRecord rydj = model == null ? null : AdmissionRecordLogic.GetModel(Czy.yhid, model.ckid);
                        if (rydj != null)
                        {
                            // The person record supplies the patient name used in the failure
                            // messages below.
                            PatientInfo grxx = PersonRecordRepository.GetModel(Czy.yhid, rydj.grid);
                            if (model != null)
                            {
                                // Only audited entries can be released. The entry gets jc and
                                // release details, and the admission's ry_yc_gw is cleared in the
                                // same transaction.
                                if (model.sh)
                                {
                                    ListRz.Add(bRzsjycfckhlpgnmyc.WrieteRzSql(model, Czy, "edit", "难免压疮解除"));
                                    ListRz.Add(bRzsjycfckrydj.WrieteRzSql(rydj, Czy, "edit", "难免压疮解除"));
                                    model.jc = true;
                                    model.jc_ry = Czy.xm;
                                    model.jc_ryid = Czy.ryid;
                                    model.jc_sj = DateTime.Now;
                                    model.jc_yy = jc_yy;
                                    model.jc_qk = jc_qk;
                                    ListSql.Add(bSjycfckhlpgnmyc.UpdateSql(model));//修改旧数据
                                    //入院登记也标记为解除
                                    rydj.ry_yc_gw = false;
                                    rydj.last_modified = DateTime.Now;
                                    ListSql.Add(AdmissionRecordLogic.UpdateSql(rydj));
                                    successcount++;
                                }
                                else
                                {
                                    failcount++;
                                    // Failure reasons are appended back to back without a
                                    // separator and are shown only when nothing in the batch
                                    // succeeded.
                                    sb.Append(grxx.xm + "的高危压疮申报信息还未审核");
                                }
                            }
                            else
                            {
                                failcount++;
                                sb.Append("没有找到" + grxx.xm + "的高危压疮申报信息");
                            }
                        }
                        else
                        {
                            failcount++;
                            sb.Append("没有找到入院信息");
                        }
                    }
                    // With at least one success the message gives the counts. Otherwise it ends up
                    // as the collected reasons, and the code stays 400.
                    if (ListSql.Count > 0)
                    {
                        DbHelper.ExecuteSqlTran(ListSql);
                        strCode = JGeneral.StatusCode._200;
                        strMsg = "解除成功,成功:" + successcount + "条,失败:" + failcount + "条";
                    }
                    else
                    {
                        strMsg = "失败:" + failcount + "条";
                        strMsg = sb.ToString();
                    }

                    if (ListRz.Count > 0)
                    {
                        //后台写入日志
                        var tasktq = new Task(() =>
                        {
                            try
                            {
                                DbHelper.ExecuteSqlTran(ListRz);
                            }
                            catch (Exception e)
                            {
                                bRzexcption.WriteExcption("nmycJcCallBack", e, Czy);
                            }
                        });
                        tasktq.Start();
                    }
                }
            }
            catch (Exception e)
            {
                strMsg = JString.ReplaceAll(e.Message.ToString());
            }
            string a = JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
            return a;
        }
        /// <summary>
        /// 难免压疮删除
        /// </summary>
        /// <returns>json数据</returns>
        public string nmycDeleteCallBack()
        {
            try
            {
                // Deletion requires the "delete" operation.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_hlpg_nmyc", "delete", ref strCode, ref strMsg))
                {
                    //批量执行语句
                    ArrayList ListSql = new ArrayList();
                    Data2.sj_ycf_ck_hlpg_nmyc model = bSjycfckhlpgnmyc.GetModel(Czy.yhid, requst["sjid"]);
                    AdmissionRecord rydj = AdmissionRecordLogic.GetModel(Czy.yhid, requst["ckid"]);
                    // Checks run in this order: admission exists, not discharged, entry not
                    // audited, not released, and deleted by its own submitter.
                    if (rydj != null)
                    {
                        if (rydj.cy)
                        {
                            strMsg = "病人已登记出院";
                        }
                        else if (model != null)
                        {
                            if (model.sh)
                            {
                                strMsg = "已审核的申报信息不能删除";
                            }
                            else if (model.jc)
                            {
                                strMsg = "已解除的难免压疮不能删除";
                            }
                            else if (model.sbrid != Czy.ryid)
                            {
                                strMsg = "非本人申报数据不能删除";
                            }
                            else
                            {
                                // Unlike the other methods, the delete log goes into the main
                                // list, so it commits in the same transaction as the deletion.
                                ListSql.Add(bRzsjycfckhlpgnmyc.WrieteRzSql(model, Czy, "delete", "难免压疮申报删除"));
                                // A soft delete: zt 1 removes the entry from search, from the
                                // duplicate check on save, and from every zt=0 filter.
                                model.zt = (byte)1;
                                model.last_modified = DateTime.Now;
                                ListSql.Add(bSjycfckhlpgnmyc.UpdateSql(model));

                                DbHelper.ExecuteSqlTran(ListSql);
                                strCode = JGeneral.StatusCode._200;
                                strMsg = "数据删除成功";
                            }
                        }
                    }
                    else
                    {
                        strMsg = "没有找到病人的入院信息";
                    }
                }
            }
            catch (Exception e)
            {
                strMsg = JGeneral.JString.ReplaceAll(e.Message.ToString());
            }
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 难免压疮查询
        /// </summary>
        /// <returns>json数据</returns>
        public string nmycSearch()
        {
            try
            {
                // Results are always limited to the operator's unit and to admissions in the
                // operator's department. The optional filters below are ANDed onto that.
                StringBuilder filter = new System.Text.StringBuilder();
                filter.Append(" and nmyc.dwid='" + Czy.dwid + "' and rydj.ryksid='" + SqlValue(Czy.ksid) + "'");
                if (!string.IsNullOrEmpty(requst["ckid"])) filter.Append(" and rydj.ckid ='" + SqlValue(requst["ckid"]) + "'");
                // Fields that use like with surrounding % match any substring. The others need
                // exact equality.
                if (!string.IsNullOrEmpty(requst["jzkh"])) filter.Append(" and rydj.jzkh like '%" + SqlValue(requst["jzkh"]) + "%'");
                if (!string.IsNullOrEmpty(requst["bqdj"])) filter.Append(" and rydj.bqdj ='" + SqlValue(requst["bqdj"]) + "'");
                if (!string.IsNullOrEmpty(requst["hljb"])) filter.Append(" and rydj.hljb='" + SqlValue(requst["hljb"]) + "'");
                if (!string.IsNullOrEmpty(requst["yc_fxpg_dj"])) filter.Append(" and rydj.yc_fxpg_dj='" + SqlValue(requst["yc_fxpg_dj"]) + "'");

                if (!string.IsNullOrEmpty(requst["xm"])) filter.Append(" and grxx.xm like '%" + SqlValue(requst["xm"]) + "%'");
                if (!string.IsNullOrEmpty(requst["sfz_hm"])) filter.Append(" and grxx.sfz_hm like '%" + SqlValue(requst["sfz_hm"]) + "%'");
                if (!string.IsNullOrEmpty(requst["ry_zyh"])) filter.Append(" and rydj.ry_zyh like '%" + SqlValue(requst["ry_zyh"]) + "%'");
                if (!string.IsNullOrEmpty(requst["ry_bfh"])) filter.Append(" and rydj.ry_bfh like '%" + SqlValue(requst["ry_bfh"]) + "%'");
                if (!string.IsNullOrEmpty(requst["ry_bch"])) filter.Append(" and rydj.ry_bch like '%" + SqlValue(requst["ry_bch"]) + "%'");
                // nmycStatus may carry several codes, and each one found adds its own condition,
                // e.g. "YSH,JC" gives entries that are audited and released.
                if (!string.IsNullOrEmpty(requst["nmycStatus"]))
                {
                    if (requst["nmycStatus"].IndexOf("DSH") > -1) filter.Append(" and nmyc.sh=0 ");
                    if (requst["nmycStatus"].IndexOf("YSH") > -1) filter.Append(" and nmyc.sh=1");
                    if (requst["nmycStatus"].IndexOf("JC") > -1) filter.Append(" and nmyc.jc=1");
                }
                //sbsj
                if (!string.IsNullOrEmpty(requst["sbsj"]))
                {
                    // sbsj is "start,end", and either part may be empty. The end bound uses <
                    // end+1 day, so entries from anywhere on the end day are included.
                    string kssj = requst["sbsj"].Split(',').Length > 0 ? requst["sbsj"].Split(',')[0] : "";
                    string jssj = requst["sbsj"].Split(',').Length > 1 ? requst["sbsj"].Split(',')[1] : "";
                    if (!string.IsNullOrEmpty(kssj)) filter.Append(" and nmyc.sbsj>='" + JString.GMTToLocal(kssj).ToString("yyyy-MM-dd") + "'");
                    if (!string.IsNullOrEmpty(jssj)) filter.Append(" and nmyc.sbsj<'" + JString.GMTToLocal(jssj).AddDays(1).ToString("yyyy-MM-dd") + "'");
                }
                // Risk text and colour come from database functions and are computed only when
                // daid is not the fixed marker value, else empty. The image comes from a function
                // in the _PH database.
                string p = "select CASE WHEN rydj.daid <> '未建档' THEN " + DbHelper.FreeServiceDatabase + ".dbo.fun_ycf_getgwys(rydj.daid) ELSE '' END AS gwys, CASE WHEN rydj.daid <> '未建档' THEN " + DbHelper.FreeServiceDatabase + ".dbo.fun_ycf_gettopcolor(rydj.daid) ELSE '' END AS gwtopcolor," + DbHelper._PH + ".dbo.fun_pub_loadimg(grxx.yhid, 'sj_fybj_grxx', grxx.grid) AS img,grxx.xm,";
                p += "rydj.ry_zyh,rydj.ry_bfh,rydj.ry_bch,rydj.bqdj,rydj.hljb,rydj.yc_fxpg_zf,rydj.yc_fxpg_dj,nmyc.* ";
                p += " from " + DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_grxx grxx ";
                p += " inner join " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_ck_rydj rydj on grxx.grid=rydj.grid and grxx.yhid=rydj.yhid ";
                p += " inner join " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_ck_hlpg_nmyc nmyc on rydj.ckid=nmyc.ckid and rydj.yhid=nmyc.yhid ";
                // Only live rows of the person, admission and entry tables are returned, newest
                // submission first.
                p += " where rydj.zt=0 and nmyc.zt=0 and grxx.zt=0 " + filter.ToString() + " order by nmyc.sbsj desc";
                DataTable dt = DbHelper.Query(p).Tables[0];
                dt.Dispose();
                // The table is turned into a JArray through serialize and parse, so each row can
                // gain extra properties.
                JArray data = (JArray)JsonConvert.DeserializeObject(JsonHelper.SerializeObject(dt));
                foreach (JObject j in data)
                {
                    string bbtj = string.Empty;
                    string xztj = string.Empty;
                    // Builds display text by concatenating the numbered labels of the set flags,
                    // followed by the free text. Unlike the codes from nmycInit, this text is not
                    // parsed back by nmycWriteModel.
                    bbtj += Convert.ToBoolean(j["bbtj_qptw_hm"]) ? "①昏迷" : "";
                    bbtj += Convert.ToBoolean(j["bbtj_qptw_ggnsj"]) ? "②肝功能衰竭" : "";
                    bbtj += Convert.ToBoolean(j["bbtj_qptw_xlsj"]) ? "③心力衰竭" : "";
                    bbtj += Convert.ToBoolean(j["bbtj_qptw_hxsj"]) ? "④呼吸衰竭" : "";
                    bbtj += Convert.ToBoolean(j["bbtj_qptw_pt"]) ? "⑤偏瘫" : "";
                    bbtj += Convert.ToBoolean(j["bbtj_qptw_gwjt"]) ? "⑥高位截瘫" : "";
                    bbtj += Convert.ToBoolean(j["bbtj_qptw_gpgz"]) ? "⑦骨盆骨折" : "";
                    bbtj += Convert.ToBoolean(j["bbtj_qptw_tzbw"]) ? "⑧生命体征不稳定" : "";
                    bbtj += j["bbtj_qptw_qt"]?.ToString();

                    xztj += Convert.ToBoolean(j["xztj_gl"]) ? "①高龄（≥70岁）" : "";
                    xztj += Convert.ToBoolean(j["xztj_ddb"]) ? "②严重低蛋白症（清蛋白< 30g/ L）" : "";
                    xztj += Convert.ToBoolean(j["xztj_xs"]) ? "③极度消瘦、恶液质" : "";
                    xztj += Convert.ToBoolean(j["xztj_sz"]) ? "④全身高度水肿" : "";
                    xztj += Convert.ToBoolean(j["xztj_dxbsj"]) ? "⑤大小便失禁" : "";
                    xztj += j["xztj_qt"]?.ToString();

                    j.Add("bbtj", bbtj);
                    j.Add("xztj", xztj);
                }
                // The payload has the shape {"total":n,"rows":[...]} with a trailing comma that
                // the return trims. total is the number of rows returned, since no paging is
                // applied.
                this._json.AppendFormat("{{\"total\":{0},\"rows\":{1}}},", data.Count, JsonHelper.SerializeObject(data));
                strCode = JGeneral.StatusCode._200;
                strMsg = "数据获取成功";
            }
            catch (Exception e)
            {
                strMsg = JGeneral.JString.ReplaceAll(e.Message.ToString());
            }
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        /// <summary>
        /// 难免压疮读取
        /// </summary>
        /// <returns>json数据</returns>
        public string nmycRead()
        {
            try
            {
                JObject json = new JObject();
                JArray pglist = new JArray();
                JArray sflist = new JArray();
                // When no entry matches sjid, the else branch returns an empty sjid and empty
                // lists, and the summary fields keep the defaults set above.
                Data2.sj_ycf_ck_hlpg_nmyc model = bSjycfckhlpgnmyc.GetModel(Czy.yhid, requst["sjid"]);
                string bbtj = string.Empty;
                string xztj = string.Empty;
                string yc_hlcs = string.Empty;
                string yc_gyjh = string.Empty;
                string sfjy = string.Empty;
                string yc_mj = string.Empty;
                DateTime yc_pgrq = eroStandComm.DefaultValue.DefaultValueForNullDate;
                int yc_pgzf = 0;
                string yc_pgdj = string.Empty;
                string yc_type = string.Empty;
                if (model != null)
                {
                    json = (JObject)JsonConvert.DeserializeObject(JsonHelper.SerializeObject(model));
                    // The admission record is assumed to exist. A missing one throws, and the
                    // message is returned with code 400.
                    AdmissionRecord rydj = AdmissionRecordLogic.GetModel(Czy.yhid, model.ckid);
                    json.Add("zyh", rydj.ry_zyh);
                    json.Add("bfh", rydj.ry_bfh);
                    json.Add("bch", rydj.ry_bch);

                    // Same numbered display text as nmycSearch, followed by the stored free text.
                    bbtj += model.bbtj_qptw_hm ? "①昏迷" : "";
                    bbtj += model.bbtj_qptw_ggnsj ? "②肝功能衰竭" : "";
                    bbtj += model.bbtj_qptw_xlsj ? "③心力衰竭" : "";
                    bbtj += model.bbtj_qptw_hxsj ? "④呼吸衰竭" : "";
                    bbtj += model.bbtj_qptw_pt ? "⑤偏瘫" : "";
                    bbtj += model.bbtj_qptw_gwjt ? "⑥高位截瘫" : "";
                    bbtj += model.bbtj_qptw_gpgz ? "⑦骨盆骨折" : "";
                    bbtj += model.bbtj_qptw_tzbw ? "⑧生命体征不稳定" : "";
                    bbtj += model.bbtj_qptw_qt;

                    xztj += model.xztj_gl ? "①高龄（≥70岁）" : "";
                    xztj += model.xztj_ddb ? "②严重低蛋白症（清蛋白< 30g/ L）" : "";
                    xztj += model.xztj_xs ? "③极度消瘦、恶液质" : "";
                    xztj += model.xztj_sz ? "④全身高度水肿" : "";
                    xztj += model.xztj_dxbsj ? "⑤大小便失禁" : "";
                    xztj += model.xztj_qt;

                    #region 获取压力性损伤评估表各数据
                    // Loads the assessment rows linked to this entry through nmyc=1 and nmyc_sjid,
                    // newest pgrq first. The first list covers every type, the second only the
                    // assessment type and the third only the follow-up type.
                    List<Data2.sj_ycf_ck_pgb_yc> ypgList = bSjycfckpgbyc.GetModelFilter(Czy.yhid, " and ckid='" + model.ckid + "' and nmyc=1 and nmyc_sjid='" + model.sjid + "' order by pgrq desc");
                    List<Data2.sj_ycf_ck_pgb_yc> ypgxgList = bSjycfckpgbyc.GetModelFilter(Czy.yhid, " and ckid='" + model.ckid + "' and type='评估' and nmyc=1 and nmyc_sjid='" + model.sjid + "' order by pgrq desc");
                    List<Data2.sj_ycf_ck_pgb_yc> ysfList = bSjycfckpgbyc.GetModelFilter(Czy.yhid, " and ckid='" + model.ckid + "' and type='随访' and nmyc=1 and nmyc_sjid='" + model.sjid + "' order by pgrq desc");
                    //最新的压疮评估表
                    if (ypgList.Count > 0)
                    {
                        yc_mj = ypgList[0].yc_yc_mj;
                        yc_pgrq = ypgList[0].yc_pgrq;
                        yc_pgzf = ypgList[0].yc_pgzf;
                        yc_pgdj = ypgList[0].yc_pgdj;
                        yc_type = ypgList[0].yc_type;
                    }
                    // The assessment-type rows become pglist, and the newest one supplies hlcs and
                    // gyjh.
                    if (ypgxgList.Count > 0)
                    {
                        pglist = (JArray)JsonConvert.DeserializeObject(JsonHelper.SerializeObject(ypgxgList));
                        yc_hlcs = ypgxgList[0].yc_hlcs;
                        yc_gyjh = ypgxgList[0].yc_gyjh;
                    }

                    json.Add("pglist", pglist);
                    pglist = new JArray();
                    // The follow-up rows become sflist, and sfjy is taken from the newest
                    // follow-up's yc_gyjh.
                    if (ysfList.Count > 0)
                    {
                        sflist = (JArray)JsonConvert.DeserializeObject(JsonHelper.SerializeObject(ysfList));
                        sfjy = ysfList[0].yc_gyjh;
                    }
                    json.Add("sflist", sflist);

                    #endregion
                }
                else
                {
                    json.Add("sjid", "");
                    json.Add("sflist", sflist);
                    json.Add("pglist", pglist);
                }
                // The summary fields are always present. When no assessment is linked, pgsj is the
                // default null date and pgzf is 0.
                json.Add("pgzf", yc_pgzf);
                json.Add("pgdj", yc_pgdj);
                json.Add("hlcs", yc_hlcs);
                json.Add("gyjh", yc_gyjh);
                json.Add("yc_mj", yc_mj);
                json.Add("sfjy", sfjy);
                json.Add("pgsj", yc_pgrq);
                json.Add("bbtj", bbtj);
                json.Add("xztj", xztj);
                _json.Append(JGeneral.JsonHelper.SerializeObject(json));
                strCode = JGeneral.StatusCode._200;
                strMsg = "数据读取成功";
            }
            catch (Exception e)
            {
                strMsg = JGeneral.JString.ReplaceAll(e.Message.ToString());
            }
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
    }
}
