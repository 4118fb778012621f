/*
 * Serves fetal monitoring requests for one logged-in operator: uploading a session, searching
 * sessions, reading one for display, loading or computing its score, and returning statistics. On
 * upload, the sample array is parsed right away. Building the header and detail rows,
 * bulk-inserting them and running the analysis all happen in a background task that is started but
 * not awaited. The analysis reads the detail rows back from the database, computes five non-stress
 * test measures, scores them and updates the header. Every public method writes the shared
 * strCode, strMsg and _json fields and ends with JString.CallBackCode. For that reason an instance
 * serves a single call.
 */
using Data2;
using DataAccess;
using JDBGeneral;
using JGeneral;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using static eroStandComm.DefaultValue;

namespace AppYcf
{
    /// <summary>
    /// Holds per-request state, so each call needs its own instance; strCode, strMsg and _json are
    /// shared by every public method.
    /// </summary>
    public class FetalMonitorHandler
    {
        /// <summary>
        /// Operator context: dwid scopes searches and statistics, yhid is passed to the BLL model
        /// loaders, and the whole object goes to exception logging.
        /// </summary>
        private loginCzy Czy;
        private HttpRequest request;
        private string strCode = string.Empty;
        private string strMsg = string.Empty;
        /// <summary>
        /// Response payload. Methods append JSON fragments, some with a trailing comma, which the
        /// return statement removes with TrimEnd.
        /// </summary>
        private StringBuilder _json = new StringBuilder();

        /// <summary>
        /// When _Czy is supplied it is cast to loginCzy, and the cast throws if it is another type.
        /// Otherwise the operator is loaded from the czyid and czy_ksid request fields.
        /// </summary>
        public FetalMonitorHandler(HttpRequest res, object _Czy)
        {
            this.request = res;
            // Starts as failure; only the success branches of each method switch it to 200, so an
            // early exception or empty input reports 400.
            strCode = StatusCode._400;
            strMsg = string.Empty;
            if (_Czy != null)
            {
                Czy = (loginCzy)_Czy;
            }
            else
            {
                Czy = bLoginCzy.LoadCzy(request["czyid"], request["czy_ksid"]);
            }
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(string value)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. a'b
            // becomes a''b. Null stays null, and C# concatenation turns it into empty text between
            // the quotes.
            return value == null ? null : value.Replace("'", "''");
        }

        #region 上传胎监数据

        /// <summary>
        /// 上传胎监数据
        /// </summary>
        /// <returns></returns>
        public string tejhSave()
        {
            // Only parsing and queuing happen inside this try, so a malformed list is reported to
            // the caller with its exception message and code 400.
            try
            {
                //1接受胎监jarray数据,进行解析
                string list = request["list"];
                if (!string.IsNullOrEmpty(list))
                {
                    // Parsed before the task starts, so bad JSON fails the request itself rather
                    // than the background work.
                    JArray ArrTejh = JArray.Parse(list);
                    // Read into locals so the background task uses these captured values instead
                    // of reading the request later.
                    string _dwid = request["dwid"];
                    string _yhid = request["yhid"];
                    //2放入异步队列进行处理
                    Task tk = new Task(() =>
                     {
                         try
                         {

                             // Header for the whole upload, created from the first element whose
                             // state and tjid can be read; all detail rows share its tjid.
                             FetalMonitorEntity tejh = null;
                             // Previous reading of each series, used for trends.
                             // DefaultValueForInt means no earlier reading, so the first reading
                             // of a series gets no trend.
                             int pqFhr1 = DefaultValueForInt;
                             int pqFhr2 = DefaultValueForInt;
                             int pqToco = DefaultValueForInt;
                             int pqTongz = DefaultValueForInt;

                             // In-memory copy of the detail rows handed to the bulk insert. Any
                             // column not assigned for a row stays DBNull, which the later "is not
                             // null" filters depend on.
                             DataTable table = new DataTable();
                             table.Columns.Add(new DataColumn("yhid", typeof(string)));
                             table.Columns.Add(new DataColumn("sjid", typeof(string)));
                             table.Columns.Add(new DataColumn("tjid", typeof(string)));
                             table.Columns.Add(new DataColumn("jlsj", typeof(DateTime)));
                             table.Columns.Add(new DataColumn("fhr1", typeof(int)));
                             table.Columns.Add(new DataColumn("fhr1_state", typeof(string)));
                             table.Columns.Add(new DataColumn("fhr1_state_value", typeof(int)));
                             table.Columns.Add(new DataColumn("fhr1_state_most", typeof(int)));
                             table.Columns.Add(new DataColumn("fhr2", typeof(int)));
                             table.Columns.Add(new DataColumn("fhr2_state", typeof(string)));
                             table.Columns.Add(new DataColumn("fhr2_state_value", typeof(int)));
                             table.Columns.Add(new DataColumn("fhr2_state_most", typeof(int)));
                             table.Columns.Add(new DataColumn("toco", typeof(int)));
                             table.Columns.Add(new DataColumn("toco_state", typeof(string)));
                             table.Columns.Add(new DataColumn("toco_state_value", typeof(int)));
                             table.Columns.Add(new DataColumn("toco_state_most", typeof(int)));
                             table.Columns.Add(new DataColumn("afm", typeof(int)));
                             table.Columns.Add(new DataColumn("afm_state", typeof(string)));
                             table.Columns.Add(new DataColumn("afm_state_value", typeof(int)));
                             table.Columns.Add(new DataColumn("afm_state_most", typeof(int)));
                             table.Columns.Add(new DataColumn("hasAfm", typeof(bool)));
                             table.Columns.Add(new DataColumn("voiceValue", typeof(string)));
                             table.Columns.Add(new DataColumn("hasValue", typeof(bool)));
                             table.Columns.Add(new DataColumn("dwid", typeof(string)));
                             table.Columns.Add(new DataColumn("zt", typeof(byte)));
                             table.Columns.Add(new DataColumn("last_modified", typeof(DateTime)));
                             //记录开始时间和结束时间
                             foreach (JObject tejhItem in ArrTejh)
                             {
                                 // Errors inside one element are swallowed. The element is
                                 // skipped, because its row is only added at the very end of this
                                 // block.
                                 try
                                 {
                                     // Indexing a missing key returns null and ToString then
                                     // throws, so elements without state or tjid are skipped
                                     // entirely.
                                     string state = tejhItem["state"].ToString();
                                     string tjid = tejhItem["tjid"].ToString();
                                     // Runs only once. The session id comes from
                                     // JImportData.GetTableid for the dwid, not from the element's
                                     // tjid.
                                     if (tejh == null)
                                     {
                                         string dwid = _dwid.ToString();
                                         tejh = new FetalMonitorEntity();
                                         tejh.yhid = _yhid;
                                         tejh.tjid = JImportData.GetTableid(dwid);
                                         // ycfid and Status are copied only when the element
                                         // carries them; otherwise the entity keeps its own
                                         // defaults.
                                         tejh.ycfid = tejhItem["ycfid"] == null ? tejh.ycfid : Convert.ToString(tejhItem["ycfid"]);
                                         tejh.dwid = dwid;
                                         tejh.dataType = tejhItem["Status"] == null ? tejh.dataType : tejhItem["Status"].ToString();
                                         tejh.zt = 0;
                                         tejh.last_modified = System.DateTime.Now;
                                     }
                                     if (state == "begin"
                                     && tejh != null)
                                     {
                                         // Adds eight hours to the parsed time; a missing time
                                         // uses the server clock. If several elements are "begin",
                                         // the last one wins.
                                         tejh.kssj = tejhItem["time"] == null ? System.DateTime.Now : Convert.ToDateTime(tejhItem["time"]).AddHours(8);
                                     }
                                     else if (state == "end"
                                         && tejh != null)
                                     {
                                         // If no element has state "end", jssj keeps the entity's
                                         // value, and the duration check after saving uses that.
                                         tejh.jssj = tejhItem["time"] == null ? System.DateTime.Now : Convert.ToDateTime(tejhItem["time"]).AddHours(8);
                                     }

                                     if (tejh != null)
                                     {
                                         // Each flag is true only if the property exists and
                                         // converts to true; an absent flag counts as false.
                                         bool hasValue = tejhItem.Property("hasValue") != null && Convert.ToBoolean(tejhItem["hasValue"]);
                                         bool hasAfm = tejhItem.Property("hasAfm") != null && Convert.ToBoolean(tejhItem["hasAfm"]);
                                         //3.解析数据存储明细
                                         FetalMonitorRecord mxItem = new FetalMonitorRecord();
                                         mxItem.yhid = tejh.yhid;
                                         // Every detail row gets its own id from the same
                                         // generator as the header id.
                                         mxItem.sjid = JImportData.GetTableid(tejh.dwid);
                                         mxItem.tjid = tejh.tjid;

                                         try
                                         {
                                             // Uses "time" plus eight hours. If that conversion
                                             // throws, it falls back to "jlsj" with the same
                                             // shift, and then to the current time.
                                             mxItem.jlsj = tejhItem["time"] == null ? System.DateTime.Now : Convert.ToDateTime(tejhItem["time"]).AddHours(8);
                                         }
                                         catch (Exception)
                                         {
                                             mxItem.jlsj = tejhItem["jlsj"] == null ? System.DateTime.Now : Convert.ToDateTime(tejhItem["jlsj"]).AddHours(8);
                                         }

                                         // Readings are taken only when hasValue is set.
                                         // Otherwise, and whenever a conversion fails, the fields
                                         // keep the record's defaults and the columns stay DBNull.
                                         if (hasValue)
                                         {
                                             //记录数据
                                             try
                                             {
                                                 mxItem.fhr1 = tejhItem["fhr1"] == null ? mxItem.fhr1 : Convert.ToInt32(tejhItem["fhr1"]);
                                             }
                                             catch (Exception)
                                             {
                                             }
                                             try
                                             {
                                                 mxItem.fhr2 = tejhItem["fhr2"] == null ? mxItem.fhr2 : Convert.ToInt32(tejhItem["fhr2"]);
                                             }
                                             catch (Exception)
                                             {
                                             }
                                             //宫缩值
                                             try
                                             {
                                                 mxItem.toco = tejhItem["toco"] == null ? mxItem.toco : Convert.ToInt32(tejhItem["toco"]);
                                             }
                                             catch (Exception)
                                             {
                                             }
                                             //胎动值
                                             try
                                             {
                                                 mxItem.afm = tejhItem["afm"] == null ? mxItem.afm : Convert.ToInt32(tejhItem["afm"]);
                                             }
                                             catch (Exception)
                                             { }

                                             ///计算趋势
                                             if (mxItem.fhr1 != DefaultValueForInt)
                                             {
                                                 //计算趋势变化
                                                 if (pqFhr1 != DefaultValueForInt)
                                                 {
                                                     // Trend against the last reading of this series,
                                                     // e.g. previous 140 and current 145 gives 5 and "↑".
                                                     // A second 145 then gives 0 and "-". A gap does not
                                                     // reset the comparison, because pqFhr1 changes only
                                                     // when a reading is present.
                                                     int value = mxItem.fhr1 - pqFhr1;
                                                     mxItem.fhr1_state = value > 0 ? "↑" : (value == 0 ? "-" : "↓");
                                                     mxItem.fhr1_state_value = value;
                                                 }
                                                 pqFhr1 = mxItem.fhr1;
                                             }
                                             if (mxItem.fhr2 != DefaultValueForInt)
                                             {
                                                 //计算趋势变化
                                                 if (pqFhr2 != DefaultValueForInt)
                                                 {
                                                     // Same trend rule for the second heart rate channel,
                                                     // compared only with earlier fhr2 readings.
                                                     int value = mxItem.fhr2 - pqFhr2;
                                                     mxItem.fhr2_state = value > 0 ? "↑" : (value == 0 ? "-" : "↓");
                                                     mxItem.fhr2_state_value = value;
                                                 }
                                                 pqFhr2 = mxItem.fhr2;
                                             }
                                             if (mxItem.toco != DefaultValueForInt)
                                             {
                                                 //计算趋势变化
                                                 if (pqToco != DefaultValueForInt)
                                                 {
                                                     // Same trend rule for contraction values; a row
                                                     // without toco neither gets a trend nor moves the
                                                     // baseline.
                                                     int value = mxItem.toco - pqToco;
                                                     mxItem.toco_state = value > 0 ? "↑" : (value == 0 ? "-" : "↓");
                                                     mxItem.toco_state_value = value;
                                                 }
                                                 pqToco = mxItem.toco;
                                             }
                                             if (mxItem.afm != DefaultValueForInt)
                                             {
                                                 //计算趋势变化
                                                 if (pqTongz != DefaultValueForInt)
                                                 {
                                                     // Same trend rule for movement values, held in
                                                     // pqTongz.
                                                     int value = mxItem.afm - pqTongz;
                                                     mxItem.afm_state = value > 0 ? "↑" : (value == 0 ? "-" : "↓");
                                                     mxItem.afm_state_value = value;
                                                 }
                                                 pqTongz = mxItem.afm;
                                             }
                                         }

                                         //记录胎动
                                         mxItem.hasAfm = hasAfm;

                                         //记录语音提示
                                         string voiceValue = string.Empty;
                                         try
                                         {
                                             // Copied only when present; a failed conversion
                                             // leaves the record's default.
                                             mxItem.voiceValue = tejhItem["voiceValue"] == null ? mxItem.voiceValue : Convert.ToString(tejhItem["voiceValue"]);
                                             voiceValue = mxItem.voiceValue;
                                         }
                                         catch (Exception)
                                         {
                                         }

                                         mxItem.hasValue = hasValue;
                                         mxItem.dwid = tejh.dwid;
                                         mxItem.zt = 0;
                                         mxItem.last_modified = System.DateTime.Now;

                                         //4添加到内存表中
                                         DataRow rowItem = table.NewRow();
                                         rowItem["yhid"] = mxItem.yhid;
                                         rowItem["sjid"] = mxItem.sjid;
                                         rowItem["tjid"] = mxItem.tjid;
                                         rowItem["jlsj"] = mxItem.jlsj;
                                         if (hasValue)
                                         {
                                             if (mxItem.fhr1 != DefaultValueForInt)
                                             {
                                                 rowItem["fhr1"] = mxItem.fhr1;
                                             }
                                             if (!string.IsNullOrEmpty(mxItem.fhr1_state))
                                             {
                                                 rowItem["fhr1_state"] = mxItem.fhr1_state;
                                             }
                                             if (mxItem.fhr1_state_value != DefaultValueForInt)
                                             {
                                                 rowItem["fhr1_state_value"] = mxItem.fhr1_state_value;
                                             }
                                             if (mxItem.fhr1_state_most != DefaultValueForInt)
                                             {
                                                 rowItem["fhr1_state_most"] = mxItem.fhr1_state_most;
                                             }
                                             if (mxItem.fhr2 != DefaultValueForInt)
                                             {
                                                 rowItem["fhr2"] = mxItem.fhr2;
                                             }
                                             if (!string.IsNullOrEmpty(mxItem.fhr2_state))
                                             {
                                                 rowItem["fhr2_state"] = mxItem.fhr2_state;
                                             }
                                             if (mxItem.fhr2_state_value != DefaultValueForInt)
                                             {
                                                 rowItem["fhr2_state_value"] = mxItem.fhr2_state_value;
                                             }
                                             if (mxItem.fhr2_state_most != DefaultValueForInt)
                                             {
                                                 rowItem["fhr2_state_most"] = mxItem.fhr2_state_most;
                                             }
                                             if (mxItem.toco != DefaultValueForInt)
                                             {
                                                 rowItem["toco"] = mxItem.toco;
                                             }
                                             if (!string.IsNullOrEmpty(mxItem.toco_state))
                                             {
                                                 rowItem["toco_state"] = mxItem.toco_state;
                                             }
                                             if (mxItem.toco_state_value != DefaultValueForInt)
                                             {
                                                 rowItem["toco_state_value"] = mxItem.toco_state_value;
                                             }
                                             if (mxItem.toco_state_most != DefaultValueForInt)
                                             {
                                                 rowItem["toco_state_most"] = mxItem.toco_state_most;
                                             }
                                             if (mxItem.afm != DefaultValueForInt)
                                             {
                                                 rowItem["afm"] = mxItem.afm;
                                             }
                                             if (!string.IsNullOrEmpty(mxItem.afm_state))
                                             {
                                                 rowItem["afm_state"] = mxItem.afm_state;
                                             }
                                             if (mxItem.afm_state_value != DefaultValueForInt)
                                             {
                                                 rowItem["afm_state_value"] = mxItem.afm_state_value;
                                             }
                                             if (mxItem.afm_state_most != DefaultValueForInt)
                                             {
                                                 rowItem["afm_state_most"] = mxItem.afm_state_most;
                                             }

                                         }

                                         // The flags, voice text, unit, status and timestamp are
                                         // written for every row, with or without readings.
                                         rowItem["hasValue"] = hasValue;
                                         rowItem["hasAfm"] = hasAfm;
                                         rowItem["voiceValue"] = mxItem.voiceValue;
                                         rowItem["dwid"] = mxItem.dwid;
                                         rowItem["zt"] = mxItem.zt;
                                         rowItem["last_modified"] = mxItem.last_modified;
                                         table.Rows.Add(rowItem);
                                     }


                                 }
                                 catch (Exception)
                                 {
                                 }

                             }

                             //保存诊疗数据
                             FetalMonitorBll.Add(tejh);
                             //保存明细
                             DbHelper.SqlBulkCopyInsert(DbHelper.FreeServiceDatabase, "sj_ycf_tejh_mx", table);

                             //校验胎监监护时长,如果低于19分钟,数据可能异常
                             int min = (int)((tejh.jssj) - (tejh.kssj)).TotalMinutes;
                             // TotalMinutes is truncated by the int cast, so 19.9 minutes gives 19
                             // and skips analysis; at least 20 whole minutes are needed. If no
                             // element produced a header, tejh is null here and the code throws
                             // into the catch below.
                             if (min > 19)
                             {
                                 // Runs only after the bulk insert, because the analysis queries
                                 // read back the detail rows just written.
                                 tejhAnalysis(tejh);
                             }

                         }
                         catch (Exception eex)
                         {
                             // Failures of the background work surface only here, logged under
                             // "tejhSave" with the operator.
                             bRzexcption.WriteExcption("tejhSave", eex, Czy);
                         }
                     });
                    tk.Start();

                    // Success means the work was queued, not that it was stored; _json stays
                    // empty, so the data part is empty.
                    strCode = StatusCode._200;
                    strMsg = "数据进行提交队列";
                }
                else
                {
                    strMsg = "没有需要存储的数据";
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }

            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }

        #endregion

        #region 远程胎监区分页数据
        /// <summary>
        /// 远程胎监区分页数据
        /// </summary>
        /// <returns></returns>
        public string tejhSearch()
        {
            try
            {
                // Each filter starts with " and " so it can follow the "where 1=1" of the query
                // below.
                StringBuilder _strWhere = new StringBuilder();
                //1处理数据权限
                _strWhere.Append(" and dwid='" + SqlText(Czy.dwid) + "'");
                //2其他条件
                if (!string.IsNullOrEmpty(request["ycfid"]))
                {
                    // Exact match on ycfid.
                    _strWhere.Append(" and ycfid = '" + SqlText(request["ycfid"]) + "'");
                }
                if (!string.IsNullOrEmpty(request["kh"]))
                {
                    // kh, xm and sfz_hm use substring matching with % on both sides.
                    _strWhere.Append(" and kh like '%" + SqlText(request["kh"]) + "%'");
                }
                if (!string.IsNullOrEmpty(request["nst_lx"]))
                {
                    _strWhere.Append(" and nst_lx ='" + SqlText(request["nst_lx"]) + "'");
                }
                if (!string.IsNullOrEmpty(request["xm"]))
                {
                    _strWhere.Append(" and xm like '%" + SqlText(request["xm"]) + "%'");
                }
                if (!string.IsNullOrEmpty(request["sfz_hm"]))
                {
                    _strWhere.Append(" and sfz_hm like '%" + SqlText(request["sfz_hm"]) + "%'");
                }
                if (!string.IsNullOrEmpty(request["kssj"]))
                {
                    // kssj carries "start,end" separated by a comma, and either part may be empty.
                    // Each part goes through JString.GMTToLocal and keeps only its date.
                    string kssj = request["kssj"].Split(',').Length > 0 ? request["kssj"].Split(',')[0] : "";
                    string jssj = request["kssj"].Split(',').Length > 1 ? request["kssj"].Split(',')[1] : "";
                    if (!string.IsNullOrEmpty(kssj))
                    {
                        _strWhere.Append(" and kssj>='" + JString.GMTToLocal(kssj).ToString("yyyy-MM-dd") + "'");
                    }
                    // The end date is moved one day on and compared with <, so sessions at any
                    // time on the end day are included.
                    if (!string.IsNullOrEmpty(jssj))
                    {
                        //清楚时分秒
                        _strWhere.Append(" and kssj<'" + JString.GMTToLocal(jssj).AddDays(1).ToString("yyyy-MM-dd") + "'");
                    }
                }

                // Reads from the vw_ycf_tejh view, newest session first.
                string sql = "select * from " + DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_tejh where 1=1  " + _strWhere.ToString() + " order by kssj desc";

                DataTable dt = DbHelper.Query(sql).Tables[0];
                dt.Dispose();
                // The whole result goes out as a data-grid JSON string; the method does no paging.
                _json.Append(JString.DataTableToDataGrid(dt));

                strCode = StatusCode._200;
                strMsg = "数据获取成功";

            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }

            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }
        #endregion

        #region 读取单份胎监数据
        /// <summary>
        /// 读取单份胎监数据
        /// </summary>
        /// <returns></returns>
        public string tejhRead()
        {
            try
            {
                JObject Tejh = new JObject();
                //产时延伸数据
                JArray Mx_Tejh = new JArray();

                // With keyType "ycfid", the session id is looked up from the mother and start
                // time; otherwise the request's tjid is used directly.
                string keyType = request["keyType"];
                string _dwid = request["dwid"];
                string _tjid = request["tjid"];

                if (keyType == "ycfid")
                {
                    //如果是ycfid进行查询，需要按时间判断。
                    string kssj = request["kssj"];
                    // Looks only among live (zt=0), already analysed (nst=1) sessions of the given
                    // unit starting at or after kssj. GetSingle takes the first cell of the
                    // result.
                    var _tjid_obj = DbHelper.GetSingle("select tjid from " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_tejh where zt=0 and ycfid='" + SqlText(request["ycfid"]) + "' and kssj>='" + SqlText(kssj) + "' and nst=1 and dwid='" + SqlText(_dwid) + "'");
                    // If no session matches, _tjid keeps the request's tjid.
                    if (_tjid_obj != null)
                    {
                        _tjid = _tjid_obj.ToString();
                    }

                }

                //表头监护数据
                FetalMonitorEntity item = FetalMonitorBll.GetModel(Czy.yhid, _tjid);
                // A missing session returns the "no data" message with code 400.
                if (item != null)
                {
                    // Starts from the serialized entity and then adds display fields onto it.
                    Tejh = JObject.Parse(JsonHelper.SerializeObject(item));

                    //母亲信息
                    var ycfItem = CaseFileRepository.GetModel(Czy.yhid, item.ycfid);
                    string yz = string.Empty;
                    int nl;
                    string csrq;

                    // JString.GetYzNlYl in "yz" mode uses the mother's mcyj and the session start
                    // to produce yz, returned as tjyz. A null ycfItem throws into the catch.
                    JString.GetYzNlYl("yz", ycfItem.mcyj, item.kssj, out yz, out nl, out csrq);

                    Tejh.Add("tjyz", yz);//孕周
                    Tejh.Add("kh", ycfItem.kh);//卡号
                    Tejh.Add("nl", ycfItem.nl);//年龄
                    Tejh.Add("xm", ycfItem.xm);//姓名

                    //监护时长
                    int tjsc = (int)((item.jssj) - (item.kssj)).TotalMinutes;
                    // Session length in whole minutes, truncated the same way as the 20-minute
                    // check.
                    Tejh.Add("tjsc", tjsc);//检测时长

                    //增加胎监数据
                    //评分
                    //1 jxl
                    int pf_nst_jxl = 0;
                    // Baseline score: below 100 gives 0, 100–119 or above 160 gives 1, 120–160
                    // gives 2; e.g. 150 gives 2 and 165 gives 1. These thresholds match the ones
                    // in tejhAnalysis and must be changed together.
                    if (item.nst_jxl < 100)
                    {
                        pf_nst_jxl = 0;
                    }
                    else if ((item.nst_jxl >= 100 && item.nst_jxl < 120) || (item.nst_jxl > 160))
                    {
                        pf_nst_jxl = 1;

                    }
                    else if (item.nst_jxl >= 120 && item.nst_jxl <= 160)
                    {
                        pf_nst_jxl = 2;
                    }

                    //2 zf
                    int pf_nst_zf = 0;
                    // Amplitude score: below 5 gives 0, 5–9 or above 30 gives 1, 10–30 gives 2;
                    // e.g. 12 gives 2.
                    if (item.nst_zf < 5)
                    {
                        pf_nst_zf = 0;
                    }
                    else if ((item.nst_zf >= 5 && item.nst_zf < 10) || (item.nst_zf > 30))
                    {
                        pf_nst_zf = 1;

                    }
                    else if (item.nst_zf >= 10 && item.nst_zf <= 30)
                    {
                        pf_nst_zf = 2;
                    }

                    //3 td_up
                    int pf_td_up = 0;
                    // Average acceleration duration score: below 10 gives 0, 10–15 gives 1, above
                    // 15 gives 2.
                    if (item.nst_td_up < 10)
                    {
                        pf_td_up = 0;
                    }
                    else if (item.nst_td_up >= 10 && item.nst_td_up <= 15)
                    {
                        pf_td_up = 1;

                    }
                    else if (item.nst_td_up > 15)
                    {
                        pf_td_up = 2;
                    }
                    //4 td_bpm
                    int pf_td_bpm = 0;
                    // Average acceleration height score: same bands as the duration score, e.g. 10
                    // gives 1.
                    if (item.nst_td_bpm < 10)
                    {
                        pf_td_bpm = 0;
                    }
                    else if (item.nst_td_bpm >= 10 && item.nst_td_bpm <= 15)
                    {
                        pf_td_bpm = 1;

                    }
                    else if (item.nst_td_bpm > 15)
                    {
                        pf_td_bpm = 2;
                    }

                    //5 td_cs
                    int pf_td_cs = 0;
                    // Movement count score: 0 gives 0, 1–3 gives 1, more than 3 gives 2.
                    if (item.nst_td_cs < 1)
                    {
                        pf_td_cs = 0;
                    }
                    else if (item.nst_td_cs >= 1 && item.nst_td_cs <= 3)
                    {
                        pf_td_cs = 1;

                    }
                    else if (item.nst_td_cs > 3)
                    {
                        pf_td_cs = 2;
                    }

                    // Per-item scores are recomputed from the stored measures on each read rather
                    // than taken from nst_pf. The response keys use pf_nst_td_*, while the
                    // variables use pf_td_*.
                    Tejh.Add("pf_nst_jxl", pf_nst_jxl);//pf_nst_jxl
                    Tejh.Add("pf_nst_zf", pf_nst_zf);//pf_nst_zf
                    Tejh.Add("pf_nst_td_up", pf_td_up);//pf_td_up
                    Tejh.Add("pf_nst_td_bpm", pf_td_bpm);//pf_td_bpm
                    Tejh.Add("pf_nst_td_cs", pf_td_cs);//pf_td_cs


                    //明细数据
                    List<FetalMonitorRecord> listMx = FetalMonitorRecordBll.GetModelFilter(Czy.yhid, " and tjid='" + SqlText(item.tjid) + "' and (fhr1 is not null or toco is not null) and afm is not null and hasValue=1 order by jlsj asc");
                    // The detail rows are already filtered to hasValue=1, fhr1 or toco present and
                    // afm present, and are sorted by time.
                    if (listMx.Count > 0)
                    {
                        foreach (var item_mx in listMx)
                        {
                            // A row is output only if contraction or movement is present. Each
                            // present series becomes its own point with the same time, so a row
                            // with fhr1, toco and afm yields three points for a long-format chart.
                            if (item_mx.toco != DefaultValueForInt || item_mx.afm != DefaultValueForInt)
                            {
                                // Millisecond precision keeps samples taken within the same second
                                // distinct.
                                string _time = item_mx.jlsj.ToString("yyyy-MM-dd HH:mm:ss.fff");

                                if (item_mx.fhr1 != DefaultValueForInt)
                                {
                                    JObject MxItem1 = new JObject();
                                    MxItem1.Add("time", _time);
                                    MxItem1.Add("type", "胎心FHR1");
                                    MxItem1.Add("value", item_mx.fhr1);
                                    Mx_Tejh.Add(MxItem1);

                                }
                                if (item_mx.fhr2 != DefaultValueForInt)
                                {
                                    JObject MxItem2 = new JObject();
                                    MxItem2.Add("time", _time);
                                    MxItem2.Add("type", "胎心FHR2");
                                    MxItem2.Add("value", item_mx.fhr2);
                                    Mx_Tejh.Add(MxItem2);
                                }

                                if (item_mx.toco != DefaultValueForInt)
                                {
                                    JObject MxItem3 = new JObject();
                                    MxItem3.Add("time", _time);
                                    MxItem3.Add("type", "宫缩幅度");
                                    MxItem3.Add("value", item_mx.toco);
                                    Mx_Tejh.Add(MxItem3);
                                }

                                if (item_mx.afm != DefaultValueForInt)
                                {
                                    JObject MxItem4 = new JObject();
                                    MxItem4.Add("time", _time);
                                    MxItem4.Add("type", "胎动幅度");
                                    MxItem4.Add("value", item_mx.afm);
                                    // Only movement points carry hasAfm, which the client can use
                                    // to mark movements.
                                    MxItem4.Add("hasAfm", item_mx.hasAfm);
                                    Mx_Tejh.Add(MxItem4);
                                }
                            }
                        }
                    }
                    // The list is added even when empty, so the client always receives the key.
                    Tejh.Add("list", Mx_Tejh);

                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                    _json.Append(JsonHelper.SerializeObject(Tejh));
                }
                else
                {
                    strMsg = "没有对应的胎儿监护数据";
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }
        #endregion

        #region 胎监数据统计
        /// <summary>
        /// 胎监数据统计
        /// </summary>
        /// <param name="tejh"></param>
        private void tejhAnalysis(FetalMonitorEntity tejh)
        {
            //计算基线心率
            int jxl = 0;
            // All measures start at 0, and that is what gets stored when a query returns nothing.
            int zf = 0;
            int td_cs = 0;
            int td_up = 0;
            int td_bpm = 0;
            // Baseline: mean fhr1 over readings within 110–160 inclusive, e.g. 130, 140, 150 give
            // 140.
            string sql = "select SUM(fhr1)/COUNT(sjid) as nst_jxl from " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_tejh_mx where tjid='" + SqlText(tejh.tjid) + "' and fhr1 is not null and fhr1<=160 and fhr1>=110;";//基线区间
            // Amplitude: highest fhr1 in the same band minus that mean, e.g. 150 − 140 = 10.
            sql += "select MAX(fhr1)-(SUM(fhr1) / COUNT(sjid)) as nst_zf from " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_tejh_mx where tjid ='" + SqlText(tejh.tjid) + "' and fhr1 is not null and fhr1<= 160 and fhr1>= 110;"; //只算基线区间内的
            // Movement count: rows with both hasValue and hasAfm set. The three statements run as
            // one batch, so Tables[0..2] follow their order here.
            sql += "select COUNT(sjid) as nst_td from " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_tejh_mx where tjid ='" + SqlText(tejh.tjid) + "' and hasValue=1 and hasAfm=1";
            DataSet mx_ds = DbHelper.Query(sql);
            mx_ds.Dispose();
            // When no reading falls in the band, the aggregate comes back as DBNull and the
            // measure stays 0.
            if (mx_ds.Tables[0].Rows.Count > 0 && mx_ds.Tables[0].Rows[0]["nst_jxl"] != DBNull.Value)
            {
                jxl = Convert.ToInt32(mx_ds.Tables[0].Rows[0]["nst_jxl"]);
            }
            if (mx_ds.Tables[1].Rows.Count > 0 && mx_ds.Tables[1].Rows[0]["nst_zf"] != DBNull.Value)
            {
                zf = Convert.ToInt32(mx_ds.Tables[1].Rows[0]["nst_zf"]);
            }
            if (mx_ds.Tables[2].Rows.Count > 0)
            {
                td_cs = Convert.ToInt32(mx_ds.Tables[2].Rows[0]["nst_td"]);
            }

            // Time order matters: episodes below are found by walking rows in sequence.
            List<FetalMonitorRecord> listitems_tejh = FetalMonitorRecordBll.GetModelFilter(tejh.yhid, " and tjid='" + SqlText(tejh.tjid) + "' and hasValue=1 order by jlsj asc");

            //计算上升幅度，下降幅度
            JArray td_up_arr = new JArray();
            JObject td_up_obj = null;
            FetalMonitorRecord tar_item = null;



            // An acceleration episode opens at the first hasAfm row while none is open and records
            // its fhr1 and fhr2. It closes at the next row whose fhr1 trend is "↓"; an episode
            // still open at the end is dropped.
            foreach (var item in listitems_tejh)
            {
                //找到为true的结束点，值不为空的开始点

                if (item.hasAfm)
                {
                    if (td_up_obj == null)
                    {
                        td_up_obj = new JObject();
                        td_up_obj.Add("startTime", item.jlsj);
                        td_up_obj.Add("start_fhr1", item.fhr1);
                        td_up_obj.Add("start_fhr2", item.fhr2);
                    }
                }
                if (item.fhr1_state == "↓" && td_up_obj != null)
                {
                    // The end time is the row before the falling one, i.e. the last non-falling
                    // sample. Example: a movement at t0 with fhr1 130, "↑" 138 at t1, "↓" 135 at
                    // t2 gives the span t0 to t1 and a rise of 5. If the opening row is itself
                    // "↓", endTime is the previous row and the span is negative.
                    td_up_obj.Add("endTime", tar_item == null ? item.jlsj : tar_item.jlsj);
                    td_up_obj.Add("end_fhr1", item.fhr1);
                    td_up_obj.Add("end_fhr2", item.fhr2);
                    td_up_arr.Add(td_up_obj);
                    td_up_obj = null;
                }

                tar_item = item;
            }
            int time = 0;
            int val1 = 0;
            int val2 = 0;
            foreach (JObject oitem in td_up_arr)
            {
                // The span is in seconds, and the rise is end minus start fhr1. Only positive
                // spans and rises are added, but every episode counts in the divisor below.
                int _time = (int)(Convert.ToDateTime(oitem["endTime"]) - Convert.ToDateTime(oitem["startTime"])).TotalSeconds;
                int _val1 = Convert.ToInt32(oitem["end_fhr1"]) - Convert.ToInt32(oitem["start_fhr1"]);
                int _val2 = Convert.ToInt32(oitem["end_fhr2"]) - Convert.ToInt32(oitem["start_fhr2"]);
                if (_time > 0)
                {
                    time += _time;
                }
                if (_val1 > 0)
                {
                    val1 += _val1;
                }
                if (_val2 > 0)
                {
                    val2 += _val2;
                }

            }

            if (td_up_arr.Count > 0)
            {
                // Averages over all episodes, integer division. For example, spans of 20 s and 10
                // s with rises of 12 and 8 give td_up 15 and td_bpm 10.
                td_up = time / td_up_arr.Count;
                td_bpm = val1 / td_up_arr.Count;
            }

            // Marks the session as analysed; tejhLoadResult checks this flag to avoid running the
            // analysis again.
            tejh.nst = true;
            tejh.nst_jxl = jxl;
            tejh.nst_zf = zf;
            tejh.nst_td_cs = td_cs;
            tejh.nst_td_up = td_up;
            tejh.nst_td_bpm = td_bpm;

            //评分

            int nls_pf = 0;
            // Same five bands as in tejhRead, added together. Each band gives 0–2, so the total is
            // 0–10; e.g. 140, 12, 15, 10 and 2 give 2+2+1+1+1 = 7.
            if (tejh.nst_jxl < 100)
            {
                nls_pf += 0;
            }
            else if (tejh.nst_jxl >= 100 && tejh.nst_jxl < 120 || (tejh.nst_jxl > 160))
            {
                nls_pf += 1;

            }
            else if (tejh.nst_jxl >= 120 && tejh.nst_jxl <= 160)
            {
                nls_pf += 2;
            }

            if (tejh.nst_zf < 5)
            {
                nls_pf += 0;
            }
            else if (tejh.nst_zf >= 5 && tejh.nst_zf < 10 || (tejh.nst_zf > 30))
            {
                nls_pf += 1;

            }
            else if (tejh.nst_zf >= 10 && tejh.nst_zf <= 30)
            {
                nls_pf += 2;
            }

            if (tejh.nst_td_up < 10)
            {
                nls_pf += 0;
            }
            else if (tejh.nst_td_up >=10 && tejh.nst_td_up <= 15)
            {
                nls_pf += 1;

            }
            else if (tejh.nst_td_up > 15)
            {
                nls_pf += 2;
            }
            if (tejh.nst_td_bpm < 10)
            {
                nls_pf += 0;
            }
            else if (tejh.nst_td_bpm <= 15 && tejh.nst_td_bpm >= 10  )
            {
                nls_pf += 1;

            }
            else if (tejh.nst_td_bpm > 15)
            {
                nls_pf += 2;
            }

            if (tejh.nst_td_cs < 1)
            {
                nls_pf += 0;
            }
            else if (tejh.nst_td_cs <= 3 && tejh.nst_td_cs >= 1)
            {
                nls_pf += 1;

            }
            else if (tejh.nst_td_cs > 3)
            {
                nls_pf += 2;
            }

            tejh.nst_pf = nls_pf;
            // Below 5, 5–7 and 8–10 cover the whole 0–10 range, so one of the three labels is
            // always set.
            if (tejh.nst_pf < 5)
            {
                tejh.nst_lx = "无反应型";
            }
            else if (tejh.nst_pf >= 5 && tejh.nst_pf < 8)
            {
                tejh.nst_lx = "可疑型";
            }
            else if (tejh.nst_pf >= 8 && tejh.nst_pf < 11)
            {
                tejh.nst_lx = "反应型";
            }
            tejh.cst = true;
            tejh.nst_jxl = jxl;
            tejh.nst_zf = zf;
            // Stores the measures, score, label and flags on the header row.
            FetalMonitorBll.Update(tejh);//存储更新
        }
        #endregion

        /// <summary>
        /// This method has no try block, so database or parse exceptions propagate to its caller
        /// instead of returning a message.
        /// </summary>
        public string tejhLoadResult()
        {
            //读取计算结果，确定是否已经计算过了，如果没有计算过了，行计算之后，再返回。
            //加载监护结果,同时计算.如果不?20分钟异常
            FetalMonitorEntity item = FetalMonitorBll.GetModel(Czy.yhid, request["tjid"]);

            if (item != null)
            {
                // Uses the same truncated-minutes rule as the upload, so fewer than 20 whole
                // minutes is rejected.
                int min = (int)((item.jssj) - (item.kssj)).TotalMinutes;
                if (min > 19)
                {
                    // Computes on demand only for sessions not yet analysed. tejhAnalysis sets nst
                    // and updates the row, so later calls skip it, and the returned item already
                    // has the new scores.
                    if (item.nst == false)
                    {
                        tejhAnalysis(item);
                    }

                    _json.Append(JsonHelper.SerializeObject(item));
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                }
                else
                {
                    strMsg = "胎监时长不足20分钟";
                }
            }
            else
            {
                strMsg = "没有对应的胎儿监护数据";
            }

            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }

        #region 胎监统计分析
        /// <summary>
        /// 胎监统计分析
        /// </summary>
        /// <returns></returns>
        public string GetStatistics()
        {
            try
            {
                // type selects the report inside the stored procedure, which is outside this code.
                string _type = request["type"];
                // Without rq the range runs from now to one day later.
                DateTime kssj = DateTime.Now;
                DateTime jssj = DateTime.Now.AddDays(1);
                if (!string.IsNullOrEmpty(request["rq"]))
                {
                    // rq carries "start,end", with each part converted through JString.GMTToLocal.
                    string[] rqData = request["rq"].Split(',');
                    string _kssj = rqData.Length > 0 ? rqData[0] : "";
                    string _jssj = rqData.Length > 1 ? rqData[1] : "";

                    if (!string.IsNullOrEmpty(_kssj))
                    {
                        kssj = JString.GMTToLocal(_kssj);
                    }
                    if (!string.IsNullOrEmpty(_jssj))
                    {
                        jssj = JString.GMTToLocal(_jssj);
                    }
                }

                // The procedure receives type, unit, start and end plus one day. The dates use
                // DateTime.ToString with the current culture, and with the default end the upper
                // bound is two days ahead.
                var ds = DbHelper.Query("exec " + DbHelper.FreeServiceDatabase + ".dbo.proc_ycf_tejh_tjfx '" + SqlText(_type) + "','" + SqlText(Czy.dwid) + "','" + kssj.ToString() + "','" + jssj.AddDays(1).ToString() + "'");
                DataTable dt = ds.Tables[0];
                dt.Dispose();
                _json.Append(JString.DataTableToDataGrid(dt));

                strCode = StatusCode._200;
                strMsg = "数据获取成功";
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }
        #endregion

        public string tejhzxDataLoad()
        {

            try
            {
                // type both chooses the procedure's result shape and chooses the JSON layout in
                // the switch below.
                string _type = request["type"];
                string _belongdml = JString.GetRegionIdByLevel(Czy.czyjb, Czy.dqid);
                string _dwid = Czy.dwid;

                string rq1 = string.Empty;
                string rq2 = string.Empty;

                // rq1 is passed as given; rq2 is parsed, moved one day later and formatted as
                // yyyy-MM-dd, and an unparseable value throws into the catch.
                if (!string.IsNullOrEmpty(request["rq1"]))
                {
                    rq1 = request["rq1"];
                }
                if (!string.IsNullOrEmpty(request["rq2"]))
                {
                    DateTime rq = Convert.ToDateTime(request["rq2"]);
                    rq = rq.AddDays(1);
                    rq2 = rq.ToString("yyyy-MM-dd");
                }

                // The procedure also receives the operator's ryid.
                var ds = DbHelper.Query("exec " + DbHelper.FreeServiceDatabase + ".dbo.proc_ycf_tejhzx '" + SqlText(_type) + "','" + SqlText(Czy.dwid) + "','" + SqlText(rq1) + "','" + rq2 + "','" + SqlText(Czy.ryid) + "'");
                ds.Dispose();

                StringBuilder _strJson = new StringBuilder();
                // "linechart" and "tzxxdata" build custom JSON objects; any other type returns the
                // first table as a grid.
                switch (_type)
                {
                    case "linechart":
                        //处理第一个图和几个对比
                        int app_rs_tol = 0;
                        int mz_rs_tol = 0;
                        int zy_rs_tol = 0;
                        int wfy_rs_tol = 0;
                        int ky_rs_tol = 0;
                        int yfy_rs_tol = 0;
                        int ywq_rs_tol = 0;
                        int yzq_rs_tol = 0;

                        StringBuilder _piedata1 = new StringBuilder();
                        StringBuilder _piedata2 = new StringBuilder();
                        StringBuilder _piedata3 = new StringBuilder();
                        foreach (DataRow item in ds.Tables[0].Rows)
                        {
                            // Each month row adds six line points, labelled with yf plus "月"; only
                            // the first series carries a stroke colour. The values are inserted
                            // unquoted, so they must be numeric.
                            _strJson.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2},\"stroke\":\"{3}\"}},", item["yf"]?.ToString() + "月", "远程胎监", item["app_rc"], "#ff223c");
                            _strJson.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", item["yf"]?.ToString() + "月", "门诊胎监", item["mz_rc"]);
                            _strJson.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", item["yf"]?.ToString() + "月", "住院胎监", item["zy_rc"]);
                            _strJson.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", item["yf"]?.ToString() + "月", "无反应型", item["wfy_rc"]);
                            _strJson.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", item["yf"]?.ToString() + "月", "可疑型", item["ky_rc"]);
                            _strJson.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", item["yf"]?.ToString() + "月", "有反应型", item["yfy_rc"]);
                            // Person counts are summed across all months for the pie totals; a
                            // DBNull value makes Convert.ToInt32 throw into the catch.
                            app_rs_tol += Convert.ToInt32(item["app_rs"]);
                            mz_rs_tol += Convert.ToInt32(item["mz_rs"]);
                            zy_rs_tol += Convert.ToInt32(item["zy_rs"]);
                            wfy_rs_tol += Convert.ToInt32(item["wfy_rs"]);
                            ky_rs_tol += Convert.ToInt32(item["ky_rs"]);
                            yfy_rs_tol += Convert.ToInt32(item["yfy_rs"]);
                            ywq_rs_tol += Convert.ToInt32(item["ywq_rs"]);
                            yzq_rs_tol += Convert.ToInt32(item["yzq_rs"]);
                        }
                        // Three pies: source of monitoring, test result type, and pregnancy stage.
                        _piedata1.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "远程胎监", app_rs_tol);
                        _piedata1.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "门诊胎监", mz_rs_tol);
                        _piedata1.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "住院胎监", zy_rs_tol);


                        _piedata2.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "无反应型", wfy_rs_tol);
                        _piedata2.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "可疑型号", ky_rs_tol);
                        _piedata2.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "有反应型", yfy_rs_tol);

                        _piedata3.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "孕晚期胎监", ywq_rs_tol);
                        _piedata3.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "孕中期胎监", yzq_rs_tol);

                        // Each array has its trailing comma trimmed here; the comma after the
                        // outer object is removed by the TrimEnd in the return.
                        _json.AppendFormat("{{\"linedata\":{0},\"pieone\":{1},\"pietwo\":{2},\"piethree\":{3}}},", "[" + _strJson.ToString().TrimEnd(',') + "]", "[" + _piedata1.ToString().TrimEnd(',') + "]", "[" + _piedata2.ToString().TrimEnd(',') + "]", "[" + _piedata3.ToString().TrimEnd(',') + "]");
                        break;
                    // Two result tables become tipsdata and msgdata; an empty table becomes "[]"
                    // so both keys always hold arrays.
                    case "tzxxdata":
                        StringBuilder _tzxx = new StringBuilder();
                        StringBuilder _tzxxdata = new StringBuilder();

                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            _tzxx.Append(JsonHelper.SerializeObject(ds.Tables[0]));
                        }
                        else
                        {
                            _tzxx.Append("[]");
                        }

                        if (ds.Tables[1].Rows.Count > 0)
                        {
                            _tzxxdata.Append(JsonHelper.SerializeObject(ds.Tables[1]));
                        }
                        else
                        {
                            _tzxxdata.Append("[]");
                        }
                        _json.AppendFormat("{{\"tipsdata\":{0},\"msgdata\":{1}}},", _tzxx.ToString().TrimEnd(','), _tzxxdata.ToString().TrimEnd(','));
                        break;
                    default:
                        _json.Append(JString.DataTableToDataGrid(ds.Tables[0]));
                        break;

                }
                // Reached only if the procedure and JSON building both succeeded, including for
                // unknown types handled by the default branch.
                strCode = StatusCode._200;
                strMsg = "数据获取成功";
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }
    }
}
