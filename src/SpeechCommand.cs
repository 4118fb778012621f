/*
 * Turns a spoken command text into a statistics summary and an audio link. CommandToStr picks a
 * date range and a department from keywords in the command. It then calls one of three private
 * helpers, each of which runs proc_speech_fn_total and maps the first result row's columns to
 * name/value pairs while building a spoken sentence. That sentence is posted to the audio endpoint
 * under DbHelper._AIURL, and the list plus the returned URL go back through CallBackCode. After
 * the response is built, a background task records the command and whether an audio URL was
 * obtained.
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

namespace AppYcf
{
    /// <summary>
    /// 语音助手
    /// </summary>
    public class SpeechCommand
    {
        /// <summary>
        /// Operator record supplying yhid, dwid and czyid for the procedure call, the audio request
        /// and the command log.
        /// </summary>
        loginCzy Czy;
        HttpRequest requst;
        string strCode = string.Empty;
        string strMsg = string.Empty;
        StringBuilder _json = new StringBuilder();
        /// <summary>
        /// The operator arrives as object and is cast to loginCzy, so a non-null object of another
        /// type throws InvalidCastException; null falls back to loading by the czyid and czy_ksid
        /// request fields.
        /// </summary>
        public SpeechCommand(HttpRequest res, object _Czy)
        {
            requst = res;
            strCode = StatusCode._400;
            strMsg = string.Empty;
            if (_Czy != null) Czy = (loginCzy)_Czy;
            else
                Czy = bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
        }

        private static string SqlSafe(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// 解析语音到指定类型
        /// </summary>
        public string CommandToStr()
        {
            // The command field must be present: the IndexOf calls below run outside any try, so a
            // null command throws.
            string _command = requst["command"];
            string _type = string.Empty; JObject json = new JObject();
            JArray jsonArray = new JArray(); string _audiourl = string.Empty;
            // Only a command containing "统计" or "汇报" is processed; any other command still returns
            // code 200 with an empty audioUrl and an empty list.
            if (_command.IndexOf("统计") > -1 || _command.IndexOf("汇报") > -1) _type = "total";
            if (!string.IsNullOrEmpty(_type))
            {
                string _rq1 = string.Empty;string _rq2 = string.Empty;
                // Each range is half-open, with _rq1 included and _rq2 excluded: "今天" gives today
                // to tomorrow and "昨天" gives yesterday to today. With none of the three keywords,
                // both dates stay empty strings and are passed to the procedure as they are.
                if (_command.IndexOf("今天") > -1){
                    _rq1 = DateTime.Now.ToString("yyyy-MM-dd");_rq2 = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
                }
                else if (_command.IndexOf("昨天") > -1) {
                    _rq1 = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");_rq2 = DateTime.Now.ToString("yyyy-MM-dd");
                }
                else if(_command.IndexOf("当前")>-1)
                {
                    // "当前" uses a fixed start date and runs through today.
                    _rq1 = "2020-01-01";_rq2 = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd");
                }
                string _ksid = string.Empty; string tip = string.Empty;
                // Department keywords are tested in this order, and the first match wins; with no
                // department keyword, no query runs and the list stays empty.
                if (_command.IndexOf("产科门诊") > -1)
                {
                    _ksid = "ckmz";
                    jsonArray = CommandCkmz("1014", _ksid, _rq1, _rq2, out tip);
                    // Audio is requested only when the helper returned entries; the tip sentence
                    // is sent as msg, with the operator id as both folderName and key, and the
                    // endpoint's response text becomes the audio URL.
                    if (jsonArray.Count > 0)
                    {
                        Dictionary<string, string> paras = new Dictionary<string, string>();
                        paras.Add("folderName", Czy.czyid);paras.Add("key", Czy.czyid);
                        paras.Add("msg", tip);
                        _audiourl = HttpHelper.HttpPost(DbHelper._AIURL + "api/Audio/SpeechToHttpAudio", paras);
                    }
                }
                else if (_command.IndexOf("产科住院") > -1)
                {
                    _ksid = "ckzy";
                    // The inpatient and delivery branches pass the same first code and differ only
                    // in the kslx value and in the helper that labels the columns.
                    jsonArray = CommandCkzy("1016", _ksid, _rq1, _rq2, out tip);
                    if (jsonArray.Count > 0)
                    {
                        Dictionary<string, string> paras = new Dictionary<string, string>();
                        paras.Add("folderName", Czy.czyid); paras.Add("key", Czy.czyid);
                        paras.Add("msg", tip);
                        _audiourl = HttpHelper.HttpPost(DbHelper._AIURL + "api/Audio/SpeechToHttpAudio", paras);
                    }
                }
                else if(_command.IndexOf("产科分娩") > -1)
                {
                    _ksid = "ckcf";
                    jsonArray = CommandCkcf("1016", _ksid, _rq1, _rq2, out tip);
                    if (jsonArray.Count > 0)
                    {
                        Dictionary<string, string> paras = new Dictionary<string, string>();
                        paras.Add("folderName", Czy.czyid); paras.Add("key", Czy.czyid);
                        paras.Add("msg", tip);
                        _audiourl = HttpHelper.HttpPost(DbHelper._AIURL + "api/Audio/SpeechToHttpAudio", paras);
                    }
                }
            }

            // The response data is an object with audioUrl (possibly empty) and list (an array of
            // {value, name} entries).
            json.Add("audioUrl", _audiourl);
            json.Add("list", jsonArray);
            _json.Append(JsonHelper.SerializeObject(json));
            strCode = StatusCode._200; strMsg = "数据获取成功";

            #region 写入日志数据
            // The log write runs on a started Task that is not awaited, so the response returns
            // without waiting for it, and any failure inside is swallowed. The lambda captures
            // _command and _audiourl as they are at this point.
            Task task = new Task(new Action(() =>
            {
                try
                {
                    sj_user_command cModel = new sj_user_command();
                    // The new log id comes from JImportData.GetTableid with the operator's unit
                    // id.
                    cModel.yhid = Czy.yhid; cModel.commandid = JImportData.GetTableid(Czy.dwid);
                    cModel.czyid = Czy.czyid; cModel.com_rq = DateTime.Now;
                    // suc is true exactly when an audio URL came back, so a command that matched
                    // no keyword is logged as unsuccessful.
                    cModel.command = _command;cModel.suc = string.IsNullOrEmpty(_audiourl) ? false : true;
                    cModel.dwid = Czy.dwid; cModel.zt = 0; cModel.last_modified = DateTime.Now;
                    bSjusercommand.Add(cModel);
                }
                catch (Exception) { }
            })); task.Start();
            #endregion

            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString());
        }

        /// <summary>
        /// 解析统计产科门诊数据
        /// </summary>
        private JArray CommandCkmz(string ksid,string kslx,string rq1,string rq2,out string _msg)
        {
            // _msg is built up as one spoken sentence across the column loop.
            _msg = string.Empty;
            JArray jsonArray = new JArray();
            // The procedure arguments are, in order, yhid, dwid, rq1, rq2, ksid and kslx; the
            // quoted values are wrapped in single quotes.
            string a = @"exec " + DbHelper.FreeServiceDatabase + ".dbo.proc_speech_fn_total '" + SqlSafe(Czy.yhid) + "','" + SqlSafe(Czy.dwid) + "','" 
                            + rq1+"','"+rq2+"','"+ksid+"','"+kslx+"'";
            DataTable dt = DbHelper.Query(a).Tables[0]; dt.Dispose();
            // With no rows, the method returns an empty array and an empty _msg, which makes the
            // caller skip the audio request.
            if (dt.Rows.Count > 0)
            {
                // Only the first row is read, and each column becomes one entry in column order;
                // for example, jz_zs = 12 yields {"value":"12","name":"就诊人次"} and appends
                // "就诊12人次，" to _msg.
                foreach (DataColumn col in dt.Columns)
                {
                    JObject json = new JObject();
                    string _value = dt.Rows[0][col.ColumnName].ToString();
                    json.Add("value", _value);
                    string _name = "";
                    // Columns not listed here still produce an entry, with an empty name, but add
                    // nothing to the spoken sentence.
                    switch (col.ColumnName)
                    {
                        case "jz_zs": _name = "就诊人次"; _msg += "就诊"+_value+"人次，"; break;
                        case "jz_fk_zs": _name = "常规就诊人次"; _msg += "常规就诊" + _value + "人次，"; break;
                        case "jz_yf_zs": _name = "产前检查人次"; _msg += "产前检查" + _value + "人次，"; break;
                        case "jz_rsqz_zs": _name = "妊娠确诊人次"; _msg += "妊娠确诊" + _value + "人次，"; break;
                        case "jz_sz_zs": _name = "首次产检人次"; _msg += "首次产检" + _value + "人次，"; break;
                        case "jz_fz_zs": _name = "复诊人次"; _msg += "产前复检" + _value + "人次，"; break;
                        case "jz_ch_zs": _name = "产后复诊人次"; _msg += "产后复诊" + _value + "人次，"; break;
                        case "jd_zs": _name = "围产保健建档人数"; _msg += "围产保健建档" + _value + "人，"; break;
                        case "gw_zs": _name = "高危建档人数"; _msg += "高危建档" + _value + "人，"; break;
                        case "gw_y_zs": _name = "黄色高危人数"; _msg += "黄色高危" + _value + "人，"; break;
                        case "gw_o_zs": _name = "橙色高危人数"; _msg += "橙色高危" + _value + "人，"; break;
                        case "gw_r_zs": _name = "红色高危人数"; _msg += "红色高危" + _value + "人，"; break;
                        case "gw_p_zs": _name = "紫色高危人数"; _msg += "紫色高危" + _value + "人，"; break;
                    }
                    json.Add("name", _name);
                    jsonArray.Add(json);
                }
            }
            return jsonArray ;
        }
        /// <summary>
        /// 解析统计产科住院数据
        /// </summary>
        private JArray CommandCkzy(string ksid, string kslx, string rq1, string rq2, out string _msg)
        {
            // Follows the same steps as CommandCkmz, with a different set of column labels for
            // inpatient counts.
            _msg = string.Empty;
            JArray jsonArray = new JArray();
            string a = @"exec " + DbHelper.FreeServiceDatabase + ".dbo.proc_speech_fn_total '" + SqlSafe(Czy.yhid) + "','" + SqlSafe(Czy.dwid) + "','"
                            + rq1 + "','" + rq2 + "','" + ksid + "','" + kslx + "'";
            DataTable dt = DbHelper.Query(a).Tables[0]; dt.Dispose();
            // An empty result gives an empty array and no sentence, so no audio is requested.
            if (dt.Rows.Count > 0)
            {
                foreach (DataColumn col in dt.Columns)
                {
                    JObject json = new JObject();
                    string _value = dt.Rows[0][col.ColumnName].ToString();
                    json.Add("value", _value);
                    string _name = "";
                    // Unlisted columns become entries with an empty name and stay out of the
                    // sentence; for example, ry_cy_zs = 3 appends "出院3人，".
                    switch (col.ColumnName)
                    {
                        case "ry_zs": _name = "入院病人数"; _msg += "入院 " + _value + "人，"; break;
                        case "ry_mz_zs": _name = "门诊入院病人数"; _msg += "门诊入院" + _value + "人，"; break;
                        case "ry_jz_zs": _name = "急诊入院病人数"; _msg += "急诊入院" + _value + "人，"; break;
                        case "ry_zl_zs": _name = "自理能力缺失人数"; _msg += "自理能力缺失" + _value + "人，"; break;
                        case "ry_dd_zs": _name = "跌倒高风险人数"; _msg += "跌倒高风险" + _value + "人，"; break;
                        case "ry_yc_zs": _name = "压疮高风险人数"; _msg += "压疮高风险" + _value + "人，"; break;
                        case "ry_fm_zs": _name = "产妇数"; _msg += "产妇" + _value + "人，"; break;
                        case "ry_xse_zs": _name = "新生儿个数"; _msg += "新生儿" + _value + "个，"; break;
                        case "ry_cy_zs": _name = "出院病人数"; _msg += "出院" + _value + "人，"; break;
                    }
                    json.Add("name", _name);
                    jsonArray.Add(json);
                }
            }
            return jsonArray;
        }
        /// <summary>
        /// 解析统计产科分娩数据
        /// </summary>
        private JArray CommandCkcf(string ksid, string kslx, string rq1, string rq2, out string _msg)
        {
            // Follows the same steps as CommandCkmz, with labels for delivery and newborn counts;
            // people are counted with "人" and infants with "个".
            _msg = string.Empty;
            JArray jsonArray = new JArray();
            string a = @"exec " + DbHelper.FreeServiceDatabase + ".dbo.proc_speech_fn_total '" + SqlSafe(Czy.yhid) + "','" + SqlSafe(Czy.dwid) + "','"
                            + rq1 + "','" + rq2 + "','" + ksid + "','" + kslx + "'";
            DataTable dt = DbHelper.Query(a).Tables[0]; dt.Dispose();
            // An empty result gives an empty array and no sentence.
            if (dt.Rows.Count > 0)
            {
                foreach (DataColumn col in dt.Columns)
                {
                    JObject json = new JObject();
                    string _value = dt.Rows[0][col.ColumnName].ToString();
                    json.Add("value", _value);
                    string _name = "";
                    // Unlisted columns become entries with an empty name and add nothing to _msg;
                    // for example, fm_pgc_zs = 5 appends "剖宫产5人，".
                    switch (col.ColumnName)
                    {
                        case "fm_cf_zs": _name = "产妇人数"; _msg += "产妇 " + _value + "人，"; break;
                        case "fm_xse_zs": _name = "新生儿个数"; _msg += "新生儿 " + _value + "个，"; break;
                        case "fm_pgc_zs": _name = "剖宫产人数"; _msg += "剖宫产" + _value + "人，"; break;
                        case "fm_zrfm_zs": _name = "自然分娩人数"; _msg += "自然分娩" + _value + "人，"; break;
                        case "fm_qt_zs": _name = "其他分娩方式人数"; _msg += "其他分娩方式" + _value + "人，"; break;
                        case "fm_chcx_zs": _name = "产后出血人数"; _msg += "产后出血" + _value + "人，"; break;
                        case "fm_wjqj_zs": _name = "危急抢救人数"; _msg += "危急抢救" + _value + "人，"; break;
                        case "fm_zgsw_zs": _name = "死亡产妇数"; _msg += "死亡产妇" + _value + "人，"; break;
                        case "fm_zce_zs": _name = "早产儿个数"; _msg += "早产儿" + _value + "个，"; break;
                        case "fm_zyc_zs": _name = "足月产个数"; _msg += "足月产" + _value + "个，"; break;
                        case "fm_qxe_zs": _name = "缺陷儿个数"; _msg += "缺陷儿" + _value + "个，"; break;
                        case "fm_stsc_zs": _name = "死胎死产个数"; _msg += "死胎死产" + _value + "个，"; break;
                        case "fm_xsesw_zs": _name = "新生儿死亡"; _msg += "新生儿死亡" + _value + "个，"; break;
                    }
                    json.Add("name", _name);
                    jsonArray.Add(json);
                }
            }
            return jsonArray;
        }
    }
}
