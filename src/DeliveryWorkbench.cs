/*
 * Turns HTTP requests into JSON replies for a delivery-ward workbench, all built from SQL text run
 * through DbHelper. The constructor fixes the request and the operator, whose unit, department and
 * person ids then scope every query. cfzxDataLoad calls one stored procedure and shapes its result
 * sets by the request's "type", while cfGztList filters a view with cfGztStrWhere plus a
 * type-specific clause. Both public methods append to the shared _json buffer and report the
 * shared strCode and strMsg through JString.CallBackCode.
 */
using System;
using System.Text;
using System.Data;
using JGeneral;
using JDBGeneral;
using Data2;
using System.Web;


namespace AppYcf
{
    public class DeliveryWorkbench
    {
        /// <summary>
        /// Operator whose ids (dwid, ksid, ryid, yhid) are concatenated into every query.
        /// </summary>
        loginCzy Czy;
        System.Web.HttpRequest requst;
        /// <summary>
        /// Starts at StatusCode._400 and becomes _200 only after a method finishes its work, so any
        /// early exit reports failure.
        /// </summary>
        string strCode = string.Empty;
        string strMsg = string.Empty;
        /// <summary>
        /// Each branch appends one JSON value plus a trailing comma; the comma is trimmed when the
        /// reply is built. The buffer is never cleared, so its content lasts for the life of the
        /// instance.
        /// </summary>
        StringBuilder _json = new StringBuilder();
        /// <summary>
        /// _ym1 and _ym2 are the first and last row numbers of the requested page, derived in
        /// cfGztList.
        /// </summary>
        int _pageCurrent = 1, _pageSize = 1500, _ym1 = 1, _ym2 = 1500;


        /// <summary>
        /// The operator object passed in must be a loginCzy for the cast to succeed; when it is
        /// null, the operator is loaded from the request's czyid and czy_ksid values.
        /// </summary>
        public DeliveryWorkbench(HttpRequest res, object _Czy)
        {
            requst = res;
            strCode = StatusCode._400;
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
        /// Doubles each single quote so the value can sit inside a single-quoted SQL literal, e.g.
        /// a'b becomes a''b; null gives an empty string.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? string.Empty : value.Replace("'", "''");
        }

        /// <summary>
        /// Runs proc_ycf_cfzx with the type, the operator's unit and department, the date range and
        /// the operator's person id, then formats the result by type: totals, chart series, tip
        /// lists, or a whole grid.
        /// </summary>
        public string cfzxDataLoad()
        {
            try
            {
                string type = requst["type"];
                string dwid = Czy.dwid;
                string rq1 = string.Empty;
                string rq2 = string.Empty;
                // A missing start date is passed to the procedure as an empty string.
                if (!string.IsNullOrEmpty(requst["rq1"]))
                {
                    rq1 = requst["rq1"];
                }
                // The end date is moved to the following day and formatted yyyy-MM-dd; text that
                // is not a date throws, and the catch turns it into the error message.
                if (!string.IsNullOrEmpty(requst["rq2"]))
                {
                    DateTime rtime = Convert.ToDateTime(requst["rq2"]);
                    rtime = rtime.AddDays(1);
                    rq2 = rtime.ToString("yyyy-MM-dd");
                }
                // Only type and rq1 go through SqlText; the other arguments are inserted as they
                // are.
                DataSet ds = DbHelper.Query("exec " + DbHelper.FreeServiceDatabase + ".dbo.proc_ycf_cfzx" + " '" + SqlText(type) + "','" + dwid + "','" + Czy.ksid + "','" + SqlText(rq1) + "','" + rq2 + "','"+Czy.ryid+"'");
                ds.Dispose();
                StringBuilder StrTmp = new StringBuilder();
                switch (type)
                {
                    //统计同比数据
                    case "datatatol":
                        // Reads only the first row; with no rows the same six keys are sent as "0"
                        // so the client always gets a complete object.
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            StrTmp.Append(JString.ModelToJson("lc_zs", ds.Tables[0].Rows[0]["lc_zs"].ToString(), ""));
                            StrTmp.Append(JString.ModelToJson("lc_zs_gw", ds.Tables[0].Rows[0]["lc_zs_gw"].ToString(), ""));
                            StrTmp.Append(JString.ModelToJson("dc_zs", ds.Tables[0].Rows[0]["dc_zs"].ToString(), ""));
                            StrTmp.Append(JString.ModelToJson("dc_zs_gw", ds.Tables[0].Rows[0]["dc_zs_gw"].ToString(), ""));
                            StrTmp.Append(JString.ModelToJson("fs_zs", ds.Tables[0].Rows[0]["fs_zs"].ToString(), ""));
                            StrTmp.Append(JString.ModelToJson("fs_zs_gw", ds.Tables[0].Rows[0]["fs_zs_gw"].ToString(), ""));
                        }
                        else
                        {
                            StrTmp.Append(JString.ModelToJson("lc_zs", "0", ""));
                            StrTmp.Append(JString.ModelToJson("lc_zs_gw", "0", ""));
                            StrTmp.Append(JString.ModelToJson("dc_zs", "0", ""));
                            StrTmp.Append(JString.ModelToJson("dc_zs_gw", "0", ""));
                            StrTmp.Append(JString.ModelToJson("fs_zs", "0", ""));
                            StrTmp.Append(JString.ModelToJson("fs_zs_gw", "0", ""));
                        }
                        // The trailing comma left by the last ModelToJson call is trimmed before
                        // the braces close the object.
                        _json.Append("{" + StrTmp.ToString().TrimEnd(',') + "},");
                        break;
                    //统计图表数据
                    case "linechart":
                        // Running totals over all months, used for the two pie arrays.
                        int js_zs = 0, zrfm_zs = 0, pgc_zs = 0, zc_zs = 0, chfs_zs = 0, xse_zs = 0,ts_1_zs=0,ts_2_zs=0,ts_3_zs=0;
                        StringBuilder Str_zfqs = new StringBuilder();
                        StringBuilder Str_dcqk = new StringBuilder();
                        foreach (DataRow dr in ds.Tables[0].Rows)
                        {
                            // Each monthly row adds nine points sharing the same month label, e.g.
                            // month 3 gives "3月"; only the first series carries a stroke color.
                            StrTmp.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2},\"stroke\":\"{3}\"}},", new object[] { dr["yf"] + "月", "分娩产妇数", dr["js_rs"], "#ff223c" });
                            StrTmp.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", new object[] { dr["yf"] + "月", "单胎产妇数", dr["ts_1_rs"] });
                            StrTmp.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", new object[] { dr["yf"] + "月", "双胎产妇数", dr["ts_2_rs"] });
                            StrTmp.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", new object[] { dr["yf"] + "月", "多胎产妇数", dr["ts_3_rs"] });
                            StrTmp.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", new object[] { dr["yf"] + "月", "自然分娩数", dr["zrfm_rs"] });
                            StrTmp.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", new object[] { dr["yf"] + "月", "剖宫产数", dr["pgc_rs"] });
                            StrTmp.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", new object[] { dr["yf"] + "月", "其他助产数", dr["zc_rs"] });
                            StrTmp.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", new object[] { dr["yf"] + "月", "产科访视次数", dr["chfs_rc"] });
                            StrTmp.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", new object[] { dr["yf"] + "月", "新生儿数", dr["xse_rs"] });
                            // Convert.ToInt32 throws on a DBNull column, which ends the whole call
                            // through the catch.
                            js_zs += Convert.ToInt32(dr["js_rs"]);
                            zrfm_zs += Convert.ToInt32(dr["zrfm_rs"]);
                            pgc_zs += Convert.ToInt32(dr["pgc_rs"]);
                            zc_zs += Convert.ToInt32(dr["zc_rs"]);
                            chfs_zs += Convert.ToInt32(dr["chfs_rc"]);
                            chfs_zs += Convert.ToInt32(dr["chfs_rc"]);
                            xse_zs += Convert.ToInt32(dr["xse_rs"]);
                            ts_1_zs += Convert.ToInt32(dr["ts_1_rs"]);
                            ts_2_zs += Convert.ToInt32(dr["ts_2_rs"]);
                            ts_3_zs += Convert.ToInt32(dr["ts_3_rs"]);
                        }
                        Str_zfqs.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", new object[] { "自然分娩数", zrfm_zs });
                        Str_zfqs.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", new object[] { "剖宫产数", pgc_zs });
                        Str_zfqs.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", new object[] { "其他助产数", zc_zs });
                        
                        Str_dcqk.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", new object[] { "单胎", ts_1_zs });
                        Str_dcqk.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", new object[] { "双胎", ts_2_zs });
                        Str_dcqk.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", new object[] { "多胎", ts_3_zs });
                        // Wraps the three comma-trimmed lists as arrays inside one object: the
                        // line series, and two pies of delivery modes and of birth counts.
                        _json.AppendFormat("{{\"linedata\":{0},\"pieone\":{1},\"pietwo\":{2}}},", new object[] { "[" + StrTmp.ToString().TrimEnd(',') + "]", "[" + Str_zfqs.ToString().TrimEnd(',') + "]", "[" + Str_dcqk.ToString().TrimEnd(',') + "]" });
                        break;
                    //统计提示消息数据             
                    case "tzxxdata":
                        StringBuilder tipStrtmp = new StringBuilder();
                        StringBuilder vctmp = new StringBuilder();
                        // Expects two result tables; an empty table is sent as [] rather than the
                        // serializer's output.
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            tipStrtmp.Append(JsonHelper.SerializeObject(ds.Tables[0]));
                        }
                        else
                        {
                            tipStrtmp.Append("[]");
                        }
                        if (ds.Tables[1].Rows.Count > 0)
                        {
                            vctmp.Append(JsonHelper.SerializeObject(ds.Tables[1]));
                        }
                        else
                        {
                            vctmp.Append("[]");
                        }
                        _json.AppendFormat("{{\"tipsdata\":{0},\"msgdata\":{1}}},",tipStrtmp.ToString().TrimEnd(','),vctmp.ToString().TrimEnd(','));
                        break;
                    // Any other type, including a missing one, returns the procedure's first table
                    // as grid JSON.
                    default:
                        _json.Append(JString.DataTableToDataGrid(ds.Tables[0]));
                        break;
                }

                strCode = StatusCode._200;
                strMsg = "数据获取成功";
            }
            catch (Exception ex)
            {
                // On failure strCode stays _400 and the exception message, passed through
                // ReplaceAll, becomes the reply message.
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            // The final TrimEnd removes the comma left by the branch, so data holds a single JSON
            // value.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// Returns the workbench patient list from vw_ycf_cfgzt_hs, but only when AppCheckOperator
        /// grants browse on sj_ycf_ck_zygzt; if it refuses, the code and message it wrote through
        /// ref are returned with empty data.
        /// </summary>
        public string cfGztList()
        {
            try
            {
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_zygzt", "browse", ref strCode, ref strMsg))
                {
                    string field = string.Empty, table = string.Empty, orderby = "desc", sortby = "fmrq";
                    // A page value that is not a number makes Convert.ToInt32 throw, reported
                    // through the catch.
                    if (!string.IsNullOrEmpty(requst["page"]))
                    {
                        _pageCurrent = Convert.ToInt32(requst["page"]);
                    }
                    if (!string.IsNullOrEmpty(requst["pageSize"]))
                    {
                        _pageSize = Convert.ToInt32(requst["pageSize"]);
                        // A page size of zero or less falls back to 15.
                        if (_pageSize < 1)
                        {
                            _pageSize = 15;
                        }
                        // Sort order and name are read only when pageSize is also present.
                        if (!string.IsNullOrEmpty(requst["sortOrder"]))
                        {
                            orderby = requst["sortOrder"];
                            sortby = requst["sortName"];
                        }
                    }
                    // E.g. page 3 with pageSize 20 gives _ym1 = 41 and _ym2 = 60; a page of zero
                    // or less keeps the defaults 1 and 1500.
                    if (_pageCurrent > 0)
                    {
                        _ym1 = (_pageCurrent - 1) * _pageSize + 1;
                        _ym2 = _pageCurrent * _pageSize;
                    }
                    string whrestr = cfGztStrWhere();
                    string type = requst["type"];
                    // An unknown or missing type adds no clause, leaving only the common filters.
                    switch (type)
                    {
                        // Keeps patients with cy = 0 in the 产后 process who either have chfscs = 0
                        // more than six hours after fmrq, or have a last_yyrq no later than two
                        // hours from now.
                        case "fs":
                            whrestr += " and cy=0 and ((chfscs=0 and dateadd(HOUR,6,fmrq)<getdate()) or (last_yyrq is not null and DATEADD(HOUR,-2,last_yyrq)<=getdate())) and process='产后'";
                            break;
                        // Requires cy = 0, dzxyz above zero, zdsj not earlier than cc_kssj_1, and
                        // one of the four stage values of process.
                        case "yz":
                            whrestr += " and cy=0 and dzxyz>0 and zdsj>=cc_kssj_1 and (process='第一产程' or process='第二产程' or process='第三产程' or process='第四产程')";
                            break;
                        case "zg":
                            whrestr += " and cy=0 and (process='产后' or process='第二产程' or process='第三产程' or process='第四产程' or process='第一产程')";
                            break;
                        // Keeps rows whose ts differs from xsedjs.
                        case "xse":
                            whrestr += " and ts<>xsedjs";
                            break;
                        // Same four process values as "yz" but without the cy condition.
                        case "dc":
                            whrestr += " and (process='第一产程' or process='第二产程' or process='第三产程' or process='第四产程')";
                            break;
                    }

                    field = "*";
                    table = DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_cfgzt_hs ";

                    // The leading "where 1=1" lets every filter start with " and"; rows come back
                    // ordered by process, descending.
                    DataTable dt = DbHelper.Query("select " + field + " from " + table + " where 1=1 " + whrestr + " order by process desc").Tables[0];
                    dt.Dispose();
                    _json.Append(JString.DataTableToDataGrid(dt));
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// Builds the WHERE fragment shared by all list types, each part starting with " and ".
        /// </summary>
        private string cfGztStrWhere()
        {
            StringBuilder strwhere = new StringBuilder();
            // Always limits rows to the operator's yhid, department and unit, whatever the request
            // asks.
            strwhere.Append(" and yhid='" + Czy.yhid + "' and ryksid='" + Czy.ksid + "' and dwid='" + Czy.dwid + "'");
            // searchValue matches a substring of either jzkh or sfz_hm.
            if (!string.IsNullOrEmpty(requst["searchValue"]))
            {
                strwhere.Append(" and (jzkh like '%" + SqlText(requst["searchValue"]) + "%' or sfz_hm like '%" + SqlText(requst["searchValue"]) + "%')");
            }
            if (!string.IsNullOrEmpty(requst["jzkh"]))
            {
                strwhere.Append(" and jzkh like '%" + SqlText(requst["jzkh"]) + "%'");
            }
            if (!string.IsNullOrEmpty(requst["ry_zyh"]))
            {
                strwhere.Append(" and ry_zyh like '%" + SqlText(requst["ry_zyh"]) + "%'");
            }
            if (!string.IsNullOrEmpty(requst["ry_bfh"]))
            {
                strwhere.Append(" and ry_bfh like '%" + SqlText(requst["ry_bfh"]) + "%'");
            }
            if (!string.IsNullOrEmpty(requst["ry_bch"]))
            {
                strwhere.Append(" and ry_bch like '%" + SqlText(requst["ry_bch"]) + "%'");
            }
            if (!string.IsNullOrEmpty(requst["ry_zd"]))
            {
                strwhere.Append(" and ry_zd like '%" + SqlText(requst["ry_zd"]) + "%'");
            }

            // Code-like fields such as bqdj, hljb, process, ryfs and brly use exact equality,
            // unlike the substring text filters above.
            if (!string.IsNullOrEmpty(requst["bqdj"]))
            {
                strwhere.Append(" and bqdj='" + SqlText(requst["bqdj"]) + "'");
            }
            if (!string.IsNullOrEmpty(requst["hljb"]))
            {
                strwhere.Append(" and hljb='" + SqlText(requst["hljb"]) + "'");
            }
            if (!string.IsNullOrEmpty(requst["process"]))
            {
                strwhere.Append(" and process='" + SqlText(requst["process"]) + "'");
            }
            if (!string.IsNullOrEmpty(requst["xm"]))
            {
                strwhere.Append(" and xm like '%" + SqlText(requst["xm"]) + "%'");
            }
            if (!string.IsNullOrEmpty(requst["sfz_hm"]))
            {
                strwhere.Append(" and sfz_hm like '%" + SqlText(requst["sfz_hm"]) + "%'");
            }
            if (!string.IsNullOrEmpty(requst["ryfs"]))
            {
                strwhere.Append(" and ryfs='" + SqlText(requst["ryfs"]) + "'");
            }
            if (!string.IsNullOrEmpty(requst["brly"]))
            {
                strwhere.Append(" and brly ='" + SqlText(requst["brly"]) + "'");
            }
            // Any non-empty wdbr value keeps only patients where the operator is zrhsid or cwysid.
            if (!string.IsNullOrEmpty(requst["wdbr"]))
            {
                strwhere.Append(" and (zrhsid ='" + Czy.ryid + "' or cwysid='" + Czy.ryid + "')");
            }
            // The ryrq1 text is compared as given, so its format must be one the database can
            // compare with ryrq.
            if (!string.IsNullOrEmpty(requst["ryrq1"]))
            {
                strwhere.Append(" and ryrq>='" + SqlText(requst["ryrq1"]) + "'");
            }
            // Adding one day and comparing with < makes the end day inclusive, so rows from any
            // time on that day still match.
            if (!string.IsNullOrEmpty(requst["ryrq2"]))
            {
                strwhere.Append(" and ryrq<'" + Convert.ToDateTime(requst["ryrq2"]).AddDays(1) + "'");
            }
            return strwhere.ToString();
        }
    }
}
