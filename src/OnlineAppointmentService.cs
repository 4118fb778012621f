/*
 * Handles online appointment requests for three record kinds, WCBJ, YQDJ and CSZM, plus related
 * lookups, reading every input from the HttpRequest given to the constructor. OnlineAppointment
 * dispatches on the request's type value to private create, read and delete helpers, while
 * OnLineWcbjList and OnLineWcbjDelete are separate entry points. The helpers either return JSON or
 * throw. The entry points catch errors, set the shared strCode, strMsg and _json fields, and wrap
 * them with JString.CallBackCode. Writes are collected as SQL statements in an ArrayList and
 * handed together to DbHelper.ExecuteSqlTran, and deletes only set zt to 1 after queuing a log
 * statement.
 */
using JDBGeneral;
using JGeneral;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace AppYcf
{
    /// <summary>
    /// Holds per-request state: _json is only appended to, so a second entry call on the same
    /// instance would add to the data left by the first.
    /// </summary>
    public class OnlineAppointmentService
    {
        HttpRequest requst;
        /// <summary>
        /// Starts as the caller's object or one loaded from the czyid and czy_ksid parameters; the
        /// dispatcher's create and delete helpers replace it with a fresh one built from the
        /// record, and later use on this instance sees that replacement.
        /// </summary>
        Data2.loginCzy Czy;
        /// <summary>
        /// Set to StatusCode._400 in the constructor and changed to _200 only after a branch
        /// finishes without throwing, so unknown types, thrown errors and refusals all return the
        /// 400 code.
        /// </summary>
        string strCode = string.Empty;
        string strMsg = string.Empty;
        /// <summary>
        /// Collects the serialized payload; entry methods trim trailing commas from it before
        /// passing it as the data field.
        /// </summary>
        StringBuilder _json = new StringBuilder();

        public OnlineAppointmentService(HttpRequest res, object _Czy)
        {
            this.requst = res;
            strCode = StatusCode._400;
            strMsg = string.Empty;

            // When no object is passed, the request itself must carry czyid and czy_ksid for the
            // lookup.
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
        /// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. a'b
        /// becomes a''b; null stays null through the ?. operator, and string interpolation then
        /// renders it as an empty string.
        /// </summary>
        static string SqlText(string value)
        {
            return value?.Replace("'", "''");
        }

        /// <summary>
        /// Picks the branch from the type parameter; a type matching no case leaves the code at 400
        /// with an empty message and no data. Each branch sets the 200 code only after its helper
        /// returns, so when a helper throws the code stays 400 and the catch puts the exception
        /// message, passed through JString.ReplaceAll, into strMsg.
        /// </summary>
        public string OnlineAppointment()
        {
            try
            {
                string type = requst["type"];

                switch (type)
                {
                    case "WCBJ":
                        {
                            JObject jo = OnLineWcbjFileCreat();
                            strCode = StatusCode._200;
                            strMsg = "预约事务提交成功";
                            _json.Append(JsonConvert.SerializeObject(jo));
                        }
                        break;
                    case "WCBJREAD":
                        {
                            // The record's owner key comes from sw_hos_yh and is passed as the
                            // helper's yhid argument.
                            JObject jo = OnLineWcbjFileRead(requst["sw_hos_yh"], requst["swid"]);
                            strCode = StatusCode._200;
                            strMsg = "预约事务读取成功";
                            _json.Append(JsonConvert.SerializeObject(jo));
                        }
                        break;
                    case "WCBJDELETE":
                        {
                            OnlineWcbjFileDelete(requst["sw_hos_yh"], requst["swid"], requst["bzsm"]);
                            strCode = StatusCode._200;
                            strMsg = "数据删除成功";
                        }
                        break;
                    case "YQDJ":
                        {
                            JObject jo = OnLineYqdjFileCreat();
                            strCode = StatusCode._200;
                            strMsg = "预约事务提交成功";
                            _json.Append(JsonConvert.SerializeObject(jo));
                        }
                        break;
                    case "YQDJREAD":
                        {
                            JObject jo = OnLineYqdjFileRead(requst["sw_hos_yh"], requst["swid"]);
                            strCode = StatusCode._200;
                            strMsg = "预约事务读取成功";
                            _json.Append(JsonConvert.SerializeObject(jo));
                        }
                        break;
                    case "YQDJDELETE":
                        {
                            OnlineYqdjFileDelete(requst["sw_hos_yh"], requst["swid"], requst["bzsm"]);
                            strCode = StatusCode._200;
                            strMsg = "数据删除成功";
                        }
                        break;
                    case "CSZMXSELOAD":
                        {
                            JArray ja = xseList(requst["yhid"], requst["dwid"], requst["ycfid"]);
                            strCode = StatusCode._200;
                            strMsg = "新生儿信息读取成功";
                            _json.Append(JsonConvert.SerializeObject(ja));
                        }
                        break;
                    case "CSZMQFLOAD":
                        {
                            JArray ja = cszmQfList(requst["yhid"], requst["etid"]);
                            strCode = StatusCode._200;
                            strMsg = "签发记录读取成功";
                            _json.Append(JsonConvert.SerializeObject(ja));
                        }
                        break;
                    case "CSZMINIT":
                        {
                            // The type argument here is the request's own type value, which in
                            // this branch is always CSZMINIT; the last argument is null.
                            JObject jo = DataAccess.bSjcszmqf.ObjCszm(requst["yhid"], requst["dwid"], requst["zmid"], requst["etid"], requst["zmlx"], requst["type"], requst["tsqf"], requst["tsqf_type"], null);
                            strCode = StatusCode._200;
                            strMsg = "数据初始化成功";
                            _json.Append(JsonConvert.SerializeObject(jo));
                        }
                        break;
                    case "CSZMQF":
                        {
                            JObject jo = OnLineCszmFileCreat();
                            strCode = StatusCode._200;
                            strMsg = "申请提交成功";
                            _json.Append(JsonConvert.SerializeObject(jo));
                        }
                        break;
                    case "CSZMQFDELETE":
                        {
                            OnlineCszmFileDelete(requst["sw_hos_yh"], requst["swid"], requst["bzsm"]);
                            strCode = StatusCode._200;
                            strMsg = "数据删除成功";
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }

            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }

        #region 完成建档

        /// <summary>
        /// Saves a WCBJ record from the JSON in the data parameter: an empty swid means a new
        /// record with a generated id, otherwise the existing record is updated. Returns the table
        /// name and record id as dyb and dybid.
        /// </summary>
        JObject OnLineWcbjFileCreat()
        {
            try
            {
                ArrayList sqlList = new ArrayList();
                Data2.AppointmentRecord model = JsonConvert.DeserializeObject<Data2.AppointmentRecord>(requst["data"]);
                // Replaces the shared Czy with one built from the record's own dwid and yhid and
                // the fixed value "ifs", so the log statements carry these values rather than the
                // constructor's.
                Czy = new Data2.loginCzy();
                Czy.dwid = model.dwid;
                Czy.yhid = model.yhid;
                Czy.czyid = "ifs";
                Czy.xm = "ifs";

                bool isAdd = false;

                if (string.IsNullOrEmpty(model.swid))
                {
                    isAdd = true;
                    // The new id comes from JImportData.GetTableid keyed by the record's dwid.
                    model.swid = JImportData.GetTableid(model.dwid);
                }
                else
                {
                    // For an edit the log statement is queued before the update statement; for an
                    // add it is queued after the insert.
                    sqlList.Add(DataAccess.bRzsjfybjyyswwcbj.WrieteRzSql(model, Czy, "edit", "在线建档申请修改"));
                }

                //户口地址
                string dqid = DataAccess.AdminRegionLogic.GetDqid(model.hkdz_arrdqid);
                // Each address block maps the submitted arrdqid value to a dqid and looks up that
                // region for the record's yhid. On a match it overwrites the three stored address
                // fields with the region's values; with no match the submitted values are kept
                // unchanged.
                Data2.AdminRegion dqModel = DataAccess.AdminRegionLogic.GetModel(model.yhid, dqid);
                if (dqModel != null)
                {
                    model.hkdz_arrdqid = dqModel.arrdqid;
                    model.hkdz_dqid = dqModel.dqid;
                    model.hkdz_dqfhmc = dqModel.dqfhmc;
                }
                //家庭地址
                dqid = DataAccess.AdminRegionLogic.GetDqid(model.jtzz_arrdqid);
                dqModel = DataAccess.AdminRegionLogic.GetModel(model.yhid, dqid);
                if (dqModel != null)
                {
                    model.jtzz_arrdqid = dqModel.arrdqid;
                    model.jtzz_dqid = dqModel.dqid;
                    model.jtzz_dqfhmc = dqModel.dqfhmc;
                }
                //爱人户口地址
                dqid = DataAccess.AdminRegionLogic.GetDqid(model.ar_hkdz_arrdqid);
                dqModel = DataAccess.AdminRegionLogic.GetModel(model.yhid, dqid);
                if (dqModel != null)
                {
                    model.ar_hkdz_arrdqid = dqModel.arrdqid;
                    model.ar_hkdz_dqid = dqModel.dqid;
                    model.ar_hkdz_dqfhmc = dqModel.dqfhmc;
                }

                if (isAdd)
                {
                    sqlList.Add(DataAccess.bSjfybjyyswwcbj.AddSql(model));
                    sqlList.Add(DataAccess.bRzsjfybjyyswwcbj.WrieteRzSql(model, Czy, "add", "在线建档申请提交"));
                }
                else
                {
                    sqlList.Add(DataAccess.bSjfybjyyswwcbj.UpdateSql(model));
                }

                // The queued statements go to DbHelper.ExecuteSqlTran in one call; an exception
                // here propagates up to the dispatcher's catch.
                DbHelper.ExecuteSqlTran(sqlList);
                JObject jo = new JObject();
                jo.Add("dyb", "sj_fybj_yysw_wcbj");
                jo.Add("dybid", model.swid);
                return jo;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Loads the WCBJ record by owner key and swid and turns it into a JObject by serializing
        /// and reparsing it; a missing record throws, and the dispatcher reports that message with
        /// the 400 code.
        /// </summary>
        JObject OnLineWcbjFileRead(string yhid, string swid)
        {
            try
            {
                Data2.AppointmentRecord model = DataAccess.bSjfybjyyswwcbj.GetModel(yhid, swid);
                if (model != null)
                {
                    JObject jo = JObject.Parse(JsonConvert.SerializeObject(model));
                    return jo;
                }
                else
                {
                    throw new Exception("未找到相关数据");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Soft-deletes a WCBJ record: bzsm goes only into the log entry, and the record itself is
        /// kept with zt set to 1 and a new last_modified.
        /// </summary>
        void OnlineWcbjFileDelete(string yhid, string swid, string bzsm)
        {
            try
            {
                Data2.AppointmentRecord model = DataAccess.bSjfybjyyswwcbj.GetModel(yhid, swid);
                if (model != null)
                {
                    Czy = new Data2.loginCzy();
                    Czy.dwid = model.dwid;
                    Czy.yhid = model.yhid;
                    Czy.czyid = "ifs";
                    Czy.xm = "ifs";
                    ArrayList sqlList = new ArrayList();
                    // The log statement is built before zt and last_modified change, so it is
                    // built from the record as it was stored.
                    sqlList.Add(DataAccess.bRzsjfybjyyswwcbj.WrieteRzSql(model, Czy, "delete", bzsm));
                    model.zt = 1;
                    model.last_modified = DateTime.Now;
                    sqlList.Add(DataAccess.bSjfybjyyswwcbj.UpdateSql(model));
                    DbHelper.ExecuteSqlTran(sqlList);
                }
                else
                {
                    throw new Exception("未找到对应的数据");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region 孕情登记

        /// <summary>
        /// Applies the same steps as OnLineWcbjFileCreat to the YQDJ record type and its log
        /// writer, including the three address lookups, and returns the sj_fybj_yysw_yqdj table
        /// name with the id.
        /// </summary>
        JObject OnLineYqdjFileCreat()
        {
            try
            {
                ArrayList sqlList = new ArrayList();
                Data2.sj_fybj_yysw_yqdj model = JsonConvert.DeserializeObject<Data2.sj_fybj_yysw_yqdj>(requst["data"]);
                Czy = new Data2.loginCzy();
                Czy.dwid = model.dwid;
                Czy.yhid = model.yhid;
                Czy.czyid = "ifs";
                Czy.xm = "ifs";

                bool isAdd = false;

                if (string.IsNullOrEmpty(model.swid))
                {
                    isAdd = true;
                    model.swid = JImportData.GetTableid(model.dwid);
                }
                else
                {
                    sqlList.Add(DataAccess.bRzsjfybjyyswyqdj.WrieteRzSql(model, Czy, "edit", "在线登记孕情申请修改"));
                }

                //户口地址
                string dqid = DataAccess.AdminRegionLogic.GetDqid(model.hkdz_arrdqid);
                Data2.AdminRegion dqModel = DataAccess.AdminRegionLogic.GetModel(model.yhid, dqid);
                if (dqModel != null)
                {
                    model.hkdz_arrdqid = dqModel.arrdqid;
                    model.hkdz_dqid = dqModel.dqid;
                    model.hkdz_dqfhmc = dqModel.dqfhmc;
                }
                //家庭地址
                dqid = DataAccess.AdminRegionLogic.GetDqid(model.jtzz_arrdqid);
                dqModel = DataAccess.AdminRegionLogic.GetModel(model.yhid, dqid);
                if (dqModel != null)
                {
                    model.jtzz_arrdqid = dqModel.arrdqid;
                    model.jtzz_dqid = dqModel.dqid;
                    model.jtzz_dqfhmc = dqModel.dqfhmc;
                }
                //爱人户口地址
                dqid = DataAccess.AdminRegionLogic.GetDqid(model.ar_hkdz_arrdqid);
                dqModel = DataAccess.AdminRegionLogic.GetModel(model.yhid, dqid);
                if (dqModel != null)
                {
                    model.ar_hkdz_arrdqid = dqModel.arrdqid;
                    model.ar_hkdz_dqid = dqModel.dqid;
                    model.ar_hkdz_dqfhmc = dqModel.dqfhmc;
                }

                if (isAdd)
                {
                    sqlList.Add(DataAccess.bSjfybjyyswyqdj.AddSql(model));
                    sqlList.Add(DataAccess.bRzsjfybjyyswyqdj.WrieteRzSql(model, Czy, "add", "在线建档申请提交"));
                }
                else
                {
                    sqlList.Add(DataAccess.bSjfybjyyswyqdj.UpdateSql(model));
                }

                DbHelper.ExecuteSqlTran(sqlList);
                JObject jo = new JObject();
                jo.Add("dyb", "sj_fybj_yysw_yqdj");
                jo.Add("dybid", model.swid);
                return jo;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same lookup and conversion as OnLineWcbjFileRead, for YQDJ records.
        /// </summary>
        JObject OnLineYqdjFileRead(string yhid, string swid)
        {
            try
            {
                Data2.sj_fybj_yysw_yqdj model = DataAccess.bSjfybjyyswyqdj.GetModel(yhid, swid);
                if (model != null)
                {
                    JObject jo = JObject.Parse(JsonConvert.SerializeObject(model));
                    return jo;
                }
                else
                {
                    throw new Exception("未找到相关数据");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Same soft delete as OnlineWcbjFileDelete, for YQDJ records; the log is built before zt
        /// changes.
        /// </summary>
        void OnlineYqdjFileDelete(string yhid, string swid, string bzsm)
        {
            try
            {
                Data2.sj_fybj_yysw_yqdj model = DataAccess.bSjfybjyyswyqdj.GetModel(yhid, swid);
                if (model != null)
                {
                    Czy = new Data2.loginCzy();
                    Czy.dwid = model.dwid;
                    Czy.yhid = model.yhid;
                    Czy.czyid = "ifs";
                    Czy.xm = "ifs";
                    ArrayList sqlList = new ArrayList();
                    sqlList.Add(DataAccess.bRzsjfybjyyswyqdj.WrieteRzSql(model, Czy, "delete", bzsm));
                    model.zt = 1;
                    model.last_modified = DateTime.Now;
                    sqlList.Add(DataAccess.bSjfybjyyswyqdj.UpdateSql(model));
                    DbHelper.ExecuteSqlTran(sqlList);
                }
                else
                {
                    throw new Exception("未找到对应的数据");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion

        #region 出生证明

        /// <summary>
        /// 新生儿列表
        /// </summary>
        /// <returns></returns>
        public JArray xseList(string yhid, string dwid, string ycfid)
        {
            try
            {
                // Reads rows from the vw_ycf_ck_xsedj view in DbHelper.FreeServiceDatabase that
                // match ycfid and yhid, with the dwid argument matched against jsyyid, newest cssj
                // first; each value first passes through SqlText. An empty result throws, so the
                // caller reports it with the 400 code.
                JArray data = DbHelper.QueryArr($"select * from {DbHelper.FreeServiceDatabase}.dbo.vw_ycf_ck_xsedj where ycfid='{SqlText(ycfid)}' and yhid='{SqlText(yhid)}' and jsyyid='{SqlText(dwid)}' order by cssj desc");
                if (data.Count > 0)
                {
                    return data;
                }
                else
                {
                    throw new Exception("当前机构未找到对应的产科登记信息");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 出生证明签发列表
        /// </summary>
        /// <returns></returns>
        public JArray cszmQfList(string yhid, string etid)
        {
            try
            {
                // The filter fragment starts with " and " and ends with the ordering by qfrq
                // descending; an empty list throws instead of returning an empty array.
                List<Data2.sj_cszm_qf> csList = DataAccess.bSjcszmqf.GetModelFilter(yhid, $" and etid='{SqlText(etid)}' order by qfrq desc");
                if (csList.Count > 0)
                {
                    // Serializing and then reparsing turns the typed list into a JArray of
                    // objects.
                    JArray ja = JArray.Parse(JsonConvert.SerializeObject(csList));
                    return ja;
                }
                else
                {
                    throw new Exception("未找到对应的历史签发记录");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Saves a CSZM record from the data parameter with the same add-or-edit and logging order
        /// as the other create helpers, but without any address lookups.
        /// </summary>
        JObject OnLineCszmFileCreat()
        {
            try
            {
                ArrayList sqlList = new ArrayList();
                Data2.sj_fybj_yysw_cszm model = JsonConvert.DeserializeObject<Data2.sj_fybj_yysw_cszm>(requst["data"]);
                Czy = new Data2.loginCzy();
                Czy.dwid = model.dwid;
                Czy.yhid = model.yhid;
                Czy.czyid = "ifs";
                Czy.xm = "ifs";

                bool isAdd = false;

                if (string.IsNullOrEmpty(model.swid))
                {
                    isAdd = true;
                    model.swid = JImportData.GetTableid(model.dwid);
                }
                else
                {
                    sqlList.Add(DataAccess.bRzsjfybjyyswcszm.WrieteRzSql(model, Czy, "edit", "在线签发申请信息修改"));
                }

                if (isAdd)
                {
                    sqlList.Add(DataAccess.bSjfybjyyswcszm.AddSql(model));
                    sqlList.Add(DataAccess.bRzsjfybjyyswcszm.WrieteRzSql(model, Czy, "add", "在线签发申请提交"));
                }
                else
                {
                    sqlList.Add(DataAccess.bSjfybjyyswcszm.UpdateSql(model));
                }

                DbHelper.ExecuteSqlTran(sqlList);
                JObject jo = new JObject();
                jo.Add("dyb", "sj_fybj_yysw_cszm");
                jo.Add("dybid", model.swid);
                return jo;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Soft delete for CSZM records, in the same order as the other delete helpers.
        /// </summary>
        void OnlineCszmFileDelete(string yhid, string swid, string bzsm)
        {
            try
            {
                Data2.sj_fybj_yysw_cszm model = DataAccess.bSjfybjyyswcszm.GetModel(yhid, swid);
                if (model != null)
                {
                    Czy = new Data2.loginCzy();
                    Czy.dwid = model.dwid;
                    Czy.yhid = model.yhid;
                    Czy.czyid = "ifs";
                    Czy.xm = "ifs";
                    ArrayList sqlList = new ArrayList();
                    sqlList.Add(DataAccess.bRzsjfybjyyswcszm.WrieteRzSql(model, Czy, "delete", bzsm));
                    model.zt = 1;
                    model.last_modified = DateTime.Now;
                    sqlList.Add(DataAccess.bSjfybjyyswcszm.UpdateSql(model));
                    DbHelper.ExecuteSqlTran(sqlList);
                }
                else
                {
                    throw new Exception("未找到对应的数据");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion
        /// <summary>
        /// Lists WCBJ records for the current Czy, which on this path is the constructor's value
        /// because no helper replaces it. Every filter fragment begins with " and ", and the
        /// ordering is appended last.
        /// </summary>
        public string OnLineWcbjList()
        {
            try
            {
                StringBuilder sb = new StringBuilder();

                // The dwid is always matched against jdyyid, so results are limited to that one
                // value.
                sb.Append($" and jdyyid='{SqlText(Czy.dwid)}'");

                if (!string.IsNullOrEmpty(requst["xm"]))
                {
                    // xm is matched as a substring with like, so any % or _ inside it still acts
                    // as a wildcard.
                    sb.Append($" and lxr_xm like '%{SqlText(requst["xm"])}%'");
                }

                if (!string.IsNullOrEmpty(requst["qr"]))
                {
                    sb.Append($" and qr ='{SqlText(requst["qr"])}'");
                }

                // last_modified holds "start,end": "a,b" gives both bounds, "a" gives only a lower
                // bound, and ",b" gives only an upper bound. Split always returns at least one
                // element, so the first length check is always true here.
                if (!string.IsNullOrEmpty(requst["last_modified"]) )
                {
                    string kssj = requst["last_modified"].Split(',').Length > 0 ? requst["last_modified"].Split(',')[0] : "";
                    string jssj = requst["last_modified"].Split(',').Length > 1 ? requst["last_modified"].Split(',')[1] : "";

                    if (!string.IsNullOrEmpty(kssj))
                    {
                        // Converted by JString.GMTToLocal and formatted as yyyy-MM-dd, so the time
                        // of day is dropped from the lower bound.
                        sb.Append($" and last_modified>='{JString.GMTToLocal(kssj).ToString("yyyy-MM-dd")}'");
                    }

                    if (!string.IsNullOrEmpty(jssj))
                    {
                        // The upper bound is the day after jssj and is compared with <, so records
                        // from any time on the end day itself are included.
                        sb.Append($" and last_modified<'{JString.GMTToLocal(jssj).AddDays(1).ToString("yyyy-MM-dd")}'");
                    }
                }

                // Results come for Czy.yhid, newest last_modified first; an empty list still
                // returns 200 with an empty array.
                List<Data2.AppointmentRecord> list = DataAccess.bSjfybjyyswwcbj.GetModelFilter(Czy.yhid, sb.ToString() + " order by last_modified desc");
                _json.Append(JsonConvert.SerializeObject(list));

                strCode = StatusCode._200;
                strMsg = "数据读取成功";
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }

            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }

        /// <summary>
        /// Soft-deletes the WCBJ record named by swid for Czy.yhid, refusing when qr_dybid is set;
        /// a refusal or a missing record only sets strMsg, so the code stays 400.
        /// </summary>
        public string OnLineWcbjDelete()
        {
            try
            {
                Data2.AppointmentRecord _wcbj = DataAccess.bSjfybjyyswwcbj.GetModel(Czy.yhid, requst["swid"]);
                if (_wcbj != null)
                {
                    if (!string.IsNullOrEmpty(_wcbj.qr_dybid))
                    {
                        strMsg = "已建档不能直接删除,需要先删除档案信息";
                    }
                    else
                    {
                        ArrayList sqlList = new ArrayList();
                        sqlList.Add(DataAccess.bRzsjfybjyyswwcbj.WrieteRzSql(_wcbj, Czy, "delete", "数据删除"));
                        _wcbj.zt = 1;
                        // Unlike the dispatcher's delete helpers, bzsm is also stored on the
                        // record in bz.
                        _wcbj.bz = requst["bzsm"];
                        _wcbj.last_modified = DateTime.Now;
                        sqlList.Add(DataAccess.bSjfybjyyswwcbj.UpdateSql(_wcbj));
                        DbHelper.ExecuteSqlTran(sqlList);

                        // After the database write, a separate task posts the deletion details to
                        // the yyswAutoDelete endpoint under DbHelper._CENTERURL. The task is
                        // started but not awaited, so the response does not wait for it, and its
                        // failures do not reach this method's catch.
                        Task t = new Task(() =>
                        {
                            Dictionary<string, string> dic = new Dictionary<string, string>();
                            dic.Add("bzsm", _wcbj.bz);/*备注说明*/
                            dic.Add("sw_dyb", "sj_fybj_yysw_wcbj"); /*事务对应表*/
                            dic.Add("sw_dybid", _wcbj.swid);/*事务id*/
                            dic.Add("scczy", Czy.xm); /*操作员*/
                            // lxdh comes from Czy, which on this path is the constructor's object.
                            dic.Add("lxdh", Czy.lxdh);
                            HttpHelper.HttpPost(DbHelper._CENTERURL + "api/User/yyswAutoDelete", dic);
                        });
                        t.Start();

                        strCode = StatusCode._200;
                        strMsg = "数据删除成功";
                    }
                }
                else
                {
                    strMsg = "未找到相关信息";
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }

            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }
    }
}
