/*
 * Builds the search and detail responses for gwzz rows and for high-risk cases read through the
 * vw_gwycf_gwzg view. Each public handler first checks browse permission for the operator. Next,
 * it turns the request's page fields into a row range, builds a WHERE fragment from request
 * fields, and runs QueryPage or DbHelper.Query. Finally, it wraps the JSON in CallBackCode. The
 * WHERE builders return text that starts with " and ", so each condition can be appended to a base
 * filter. The handlers share the request, the operator, the paging fields and the _json buffer.
 * Request values are put into quoted SQL literals after SqlEscape.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using Data2;
using JDBGeneral;
using JGeneral;
using AppYcf;
using DataAccess;
namespace AppYcf
{
    public partial class GwycfHandler
    {
        /// <summary>
        /// Doubles each single quote so a value stays inside one quoted SQL literal. For example,
        /// O'Neil becomes O''Neil. A null input returns null, and string concatenation then adds
        /// nothing, so a missing field becomes an empty literal such as ''.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns every view row with the requested sjid under the operator's yhid, as a
        /// serialized DataTable. If sjid is not sent, the query compares with '' instead.
        /// </summary>
        public string ReadTransferDetail()
        {
            try
            {
                // If the check fails, it sets strCode and strMsg itself, and the response carries
                // no data.
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_ycf_gwycf_gwzz", "browse", ref strCode, ref strMsg)) //用户是否有权限读取本子系统
                {
                    DataTable dtS = DbHelper.Query("select * from " + DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_gwycf_gwzz where sjid='" + SqlEscape(requst["sjid"]) + "' and yhid='" + currentOperator.yhid + "'").Tables[0];
                    // DataTable.Dispose does not clear the rows, so the serialization on the next
                    // line still sees the query result.
                    dtS.Dispose();
                    _json.Append(JsonHelper.SerializeObject(dtS));
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                }
            }
            catch (Exception ex)
            {
                // On any failure, such as a database error, only strMsg changes. strCode keeps the
                // value it had before, which may have been set by the permission check.
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            // The trailing comma is trimmed before the buffer becomes the "data" field of the
            // response.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// Returns one page of gwzz rows joined to their case and basic record, newest zcrq first.
        /// The total row count comes with the page for the data grid.
        /// </summary>
        public string gwzzSearch()
        {
            try
            {
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_ycf_gwycf_gwzz", "browse", ref strCode, ref strMsg)) //用户是否有权限读取本子系统
                {
                    string strcolumns = string.Empty;
                    string strtable = string.Empty;
                    string sortName = "desc";
                    string sortOrder = "gwzz.zcrq";
                    // A non-numeric page or pageSize makes Convert.ToInt32 throw. The catch below
                    // then reports the exception message.
                    if (!string.IsNullOrEmpty(requst["page"]))
                    {
                        this._pageCurrent = Convert.ToInt32(requst["page"]);//当前页
                    }
                    if (!string.IsNullOrEmpty(requst["pageSize"]))
                    {
                        this._pageSize = Convert.ToInt32(requst["pageSize"]);//每页显示记录数
                        // Any page size below 1, including 0 and negatives, becomes 15.
                        if (_pageSize < 1)
                        {
                            _pageSize = 15;
                        }

                        if (!string.IsNullOrEmpty(requst["sortOrder"]))
                        {
                            sortName = requst["sortOrder"];
                            sortOrder = requst["sortName"];
                        }
                    }
                    // Converts the page number into an inclusive row range. For example, page 2
                    // with size 20 gives rows 21 to 40. A page of 0 or less leaves the range
                    // fields as they were.
                    if (_pageCurrent > 0)
                    {
                        pageStartRow = (_pageCurrent - 1) * _pageSize + 1;
                        pageEndRow = _pageCurrent * _pageSize;
                    }
                    string _sqlStrWhere = BuildTransferFilter();
                    // The ycc column is built from the two counts. For example, yc=2 and cc=1
                    // gives G2P1. The address columns wrap each part in ISNULL, so a null region
                    // name or null detail does not turn the whole address into null. Both
                    // functions are passed gwzz.zcrq, so their values depend on each referral row.
                    strcolumns = " gwzz.sjid,gwzz.ycfid,gwzz.gwycfid,jbzl.xm, jbzl.ycfbh," + DbHelper.FreeServiceDatabase + ".dbo.fun_ycf_getsznl(jbzl.csrq, gwzz.zcrq) AS nl, 'G' + CONVERT(varchar, jbzl.yc) + 'P' + CONVERT(varchar, jbzl.cc) AS ycc, " + DbHelper.FreeServiceDatabase + ".dbo.fun_ycf_getyz(jbzl.mcyj, gwzz.zcrq) AS dqyz, CONVERT(varchar, jbzl.ycq, 23) AS ycq, jbzl.lxdh, jbqk.lxr, jbqk.lxr_lxdh, ISNULL(jbzl.jtzz_dqfhmc, '')+ ISNULL(jbzl.jtzz_mx, '') AS jtzz_dqfhmc, ISNULL(jbzl.hkdz_dqfhmc, '') +ISNULL(jbzl.hkdz_mx, '') AS hkdz_dqfhmc, gwzz.zzyy, gwzz.gwys, CONVERT(varchar,gwzz.zcrq, 23) AS zcrq, gwzz.zcdwmc, gwzz.zcksmc, gwzz.zcys, gwzz.zcys_lxdh, gwycf.topcolor, CONVERT(varchar, gwzz.jzrq, 23) AS jzrq, gwzz.zrksmc, gwzz.zrdwmc, gwzz.jz_zd, gwzz.jz_cl, gwzz.jzys, gwzz.jzys_lxdh ";
                    // jbqk.zt=0 sits in the ON clause of the right outer join. As a result, a
                    // basic record with no active jbqk row is still listed, and its lxr and
                    // lxr_lxdh come back null.
                    strtable =  DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_jbqk AS jbqk RIGHT OUTER JOIN " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_jbzl AS jbzl ON jbqk.ycfid = jbzl.ycfid AND jbqk.zt = 0 INNER JOIN " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_gwycf AS gwycf ON jbzl.ycfid = gwycf.ycfid AND jbzl.yhid = gwycf.yhid INNER JOIN " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_gwycf_gwzz AS gwzz ON gwycf.gwycfid = gwzz.gwycfid AND gwycf.yhid = gwzz.yhid ";
                    // The row order is fixed here, whatever sort fields the request sends.
                    DataSet dtS = QueryPage(strcolumns, strtable, _sqlStrWhere, "gwzz.zcrq desc");
                    dtS.Dispose();
                    _json.Append(JString.DataSetToDataGrid(dtS));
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
        /// Builds the WHERE fragment for gwzzSearch. It starts with active gwzz, jbzl and gwycf
        /// rows of the operator's yhid, and only cases with gwja and gwzg both 0. Each optional
        /// request field adds one more AND condition.
        /// </summary>
        public string BuildTransferFilter()
        {
            System.Text.StringBuilder _sbWhere = new System.Text.StringBuilder();
            //加读取权限条件
            _sbWhere.Append(" and gwzz.zt=0 and jbzl.zt=0 and gwycf.zt=0 and gwycf.gwja=0 and gwycf.gwzg=0 and jbzl.yhid='" + this.currentOperator.yhid + "'");
            if (!string.IsNullOrEmpty(requst["xm"]))
            {
                _sbWhere.Append(" and jbzl.xm like '%" + SqlEscape(requst["xm"]) + "%'");
            }
            if (!string.IsNullOrEmpty(requst["sfz_hm"]))
            {
                _sbWhere.Append(" and jbzl.sfz_hm like '%" + SqlEscape(requst["sfz_hm"]) + "%'");
            }
            // Codes are found by substring, so one value such as "DJS,JZ" carries several codes.
            // Each code found appends its own AND condition.
            if (!string.IsNullOrEmpty(requst["gwzzStatus"]))
            {
                if (requst["gwzzStatus"].IndexOf("DJS") > -1)
                {
                    _sbWhere.Append(" and gwzz.jz=0 and gwzz.zz=0 and gwzz.zzsuc=0");
                }
                if (requst["gwzzStatus"].IndexOf("JZ") > -1)
                {
                    _sbWhere.Append(" and gwzz.jz=1 ");
                }
                if (requst["gwzzStatus"].IndexOf("ZZ") > -1)
                {
                    _sbWhere.Append(" and gwzz.zz=1 and gwzz.jz=0 ");
                }

            }
            // Each colour found is added to one IN list, so a row matches if it has any of them.
            // For example, "red,purple" gives in ('red','purple'). Substring(1) drops the leading
            // comma. A value that contains no known colour adds no filter.
            if (!string.IsNullOrEmpty(requst["gwycfColorStatus"]))
            {
                string colors = "";
                if (requst["gwycfColorStatus"].IndexOf("yellow") > -1)
                {
                    colors += ",'yellow'";
                }
                if (requst["gwycfColorStatus"].IndexOf("orange") > -1)
                {
                    colors += ",'orange'";
                }
                if (requst["gwycfColorStatus"].IndexOf("red") > -1)
                {
                    colors += ",'red'";
                }
                if (requst["gwycfColorStatus"].IndexOf("purple") > -1)
                {
                    colors += ",'purple'";
                }
                if (colors.Length > 0)
                {
                    _sbWhere.Append(" and gwycf.topcolor in (" + colors.Substring(1) + ")");
                }
            }
            // The dqid from the request is shortened by ShorDqid before escaping, and it is then
            // used as a LIKE prefix. All region codes under it match.
            string dq_id = SqlEscape(JString.ShorDqid(requst["dqid"]));
            // Each region filter here compares a jbzl address column. A missing or unknown dqlx
            // adds no region filter. "or" needs the prefix in any of the three columns, and "and"
            // needs it in all three.
            switch (requst["dqlx"])
            {
                case "hkdz":  //户口所在地
                    _sbWhere.Append(" and jbzl.hkdz_dqid like '" + dq_id + "%'");
                    break;
                case "jtzz":   //家庭住址
                    _sbWhere.Append(" and jbzl.jtzz_dqid like '" + dq_id + "%'");
                    break;
                case "gsdz":  //工作单位
                    _sbWhere.Append(" and jbzl.gsd_dqid like '" + dq_id + "%'");
                    break;
                case "or":  //或
                    _sbWhere.Append(" and (jbzl.gsd_dqid like '" + dq_id + "%' or jbzl.jtzz_dqid like '" + dq_id + "%' or jbzl.hkdz_dqid like '" + dq_id + "%')");
                    break;
                case "and":  //and
                    _sbWhere.Append(" and (jbzl.gsd_dqid like '" + dq_id + "%' and jbzl.jtzz_dqid like '" + dq_id + "%' and jbzl.hkdz_dqid like '" + dq_id + "%')");
                    break;

            }
            // Date ranges arrive as "start,end". A value with no comma sets only the start, and
            // ",end" sets only the end. Each date goes through GMTToLocal, and only its day is
            // kept.
            if (!string.IsNullOrEmpty(requst["zcrq"]))
            {
                string start = requst["zcrq"].Split(',').Length > 0 ? requst["zcrq"].Split(',')[0] : "";
                string end = requst["zcrq"].Split(',').Length > 1 ? requst["zcrq"].Split(',')[1] : "";
                if (!string.IsNullOrEmpty(start))
                {
                    _sbWhere.Append(" and gwzz.zcrq>='" + JString.GMTToLocal(start).ToString("yyyy-MM-dd") + "'");
                }
                if (!string.IsNullOrEmpty(end))
                {
                    // The end day moves to the next day and is compared with <, so rows at any
                    // time on the end day still match. For example, an end of day D becomes < D+1.
                    _sbWhere.Append(" and gwzz.zcrq<'" + JString.GMTToLocal(end).AddDays(1).ToString("yyyy-MM-dd") + "'");
                }
            }
            if (!string.IsNullOrEmpty(requst["jzrq"]))
            {
                string start = requst["jzrq"].Split(',').Length > 0 ? requst["jzrq"].Split(',')[0] : "";
                string end = requst["jzrq"].Split(',').Length > 1 ? requst["jzrq"].Split(',')[1] : "";
                if (!string.IsNullOrEmpty(start))
                {
                    _sbWhere.Append(" and gwzz.jzrq>='" + JString.GMTToLocal(start).ToString("yyyy-MM-dd") + "'");
                }
                if (!string.IsNullOrEmpty(end))
                {
                    _sbWhere.Append(" and gwzz.jzrq<'" + JString.GMTToLocal(end).AddDays(1).ToString("yyyy-MM-dd") + "'");
                }
            }
            if (!string.IsNullOrEmpty(requst["zzsj"]))
            {
                string start = requst["zzsj"].Split(',').Length > 0 ? requst["zzsj"].Split(',')[0] : "";
                string end = requst["zzsj"].Split(',').Length > 1 ? requst["zzsj"].Split(',')[1] : "";
                if (!string.IsNullOrEmpty(start))
                {
                    _sbWhere.Append(" and gwzz.zzsj>='" + JString.GMTToLocal(start).ToString("yyyy-MM-dd") + "'");
                }
                if (!string.IsNullOrEmpty(end))
                {
                    _sbWhere.Append(" and gwzz.zzsj<'" + JString.GMTToLocal(end).AddDays(1).ToString("yyyy-MM-dd") + "'");
                }
            }
            // The two unit fields are exact matches, unlike the name and ID fields, which use
            // LIKE.
            if (!string.IsNullOrEmpty(requst["zcdwid"]))
            {
                _sbWhere.Append(" and gwzz.zcdwid='" + SqlEscape(requst["zcdwid"]) + "'");
            }
            if (!string.IsNullOrEmpty(requst["zrdwid"]))
            {
                _sbWhere.Append(" and gwzz.zrdwid='" + SqlEscape(requst["zrdwid"]) + "'");
            }
            // Keeps a case only if it has an active gwys row for the requested ysid under the
            // operator's yhid. The subquery is tied to the outer gwycfid, and distinct turns that
            // case's repeated rows into one value for the equality.
            if (!string.IsNullOrEmpty(requst["ysid"]))
            {
                _sbWhere.Append(" and gwycf.gwycfid=(select distinct gwycfid from " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_gwycf_gwys where zt=0 and ysid ='" + SqlEscape(requst["ysid"]) + "' and gwycfid=gwycf.gwycfid and yhid='" + currentOperator.yhid + "')");
            }

            return _sbWhere.ToString();
        }
        /// <summary>
        /// Returns one page of rows from the vw_gwycf_gwzg view, newest gwjdrq first. Which rows
        /// the operator may see depends on czyjb.
        /// </summary>
        public string gwycfSearch()
        {
            try
            {
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_ycf_gwycf", "browse", ref strCode, ref strMsg)) //用户是否有权限读取本子系统
                {
                    string strcolumns = string.Empty;
                    string strtable = string.Empty;
                    string sortName = "desc";
                    string sortOrder = "gwjdrq";
                    if (!string.IsNullOrEmpty(requst["page"]))
                    {
                        this._pageCurrent = Convert.ToInt32(requst["page"]);//当前页
                    }
                    if (!string.IsNullOrEmpty(requst["pageSize"]))
                    {
                        this._pageSize = Convert.ToInt32(requst["pageSize"]);//每页显示记录数
                        if (_pageSize < 1)
                        {
                            _pageSize = 15;
                        }

                        if (!string.IsNullOrEmpty(requst["sortOrder"]))
                        {
                            sortName = requst["sortOrder"];
                            sortOrder = requst["sortName"];
                        }
                    }
                    if (_pageCurrent > 0)
                    {
                        pageStartRow = (_pageCurrent - 1) * _pageSize + 1;
                        pageEndRow = _pageCurrent * _pageSize;
                    }
                    // The request filters come first. The visibility condition is appended after
                    // them, so both must hold.
                    System.Text.StringBuilder _sbWhere = new System.Text.StringBuilder();
                    _sbWhere.Append(gwtzStrWhere());
                    // An operator with czyjb 99 sees only cases managed by their own unit.
                    if (currentOperator.czyjb == 99)
                    {
                        _sbWhere.Append(" and gldwid='" + currentOperator.dwid + "'");

                    }
                    else
                    {
                        // In the other branches, an operator sees every case of their own unit.
                        // They also see cases whose gsd_dqid starts with a region prefix, but only
                        // in one set of colours. The prefix comes from their dqid, cut to the
                        // level given by czyjb.
                        switch (currentOperator.czyjb)
                        {
                            // Level 3 sees red and purple cases in its region.
                            case 3:      //乡镇用户达到红和紫色
                                _sbWhere.Append(" and ((gldwid='" + currentOperator.dwid + "') or (gsd_dqid like '" + JString.ShorDqid(JString.GetRegionIdByLevel(currentOperator.czyjb, currentOperator.dqid)) + "%'  and ((gwtopcolor='red') or (gwtopcolor='purple'))))");
                                break;
                            // Level 4 sees orange cases in its region.
                            case 4:    //县区用户橙色
                                _sbWhere.Append(" and ((gldwid='" + currentOperator.dwid + "') or (gsd_dqid like '" + JString.ShorDqid(JString.GetRegionIdByLevel(currentOperator.czyjb, currentOperator.dqid)) + "%'  and (gwtopcolor='orange')))");
                                break;
                            // Any other level sees yellow cases in its region.
                            default:
                                _sbWhere.Append(" and ((gldwid='" + currentOperator.dwid + "') or (gsd_dqid like '" + JString.ShorDqid(JString.GetRegionIdByLevel(currentOperator.czyjb, currentOperator.dqid)) + "%'  and (gwtopcolor='yellow')))");
                                break;
                        }
                    } 
                    // All columns of the view are returned. The view is aliased gwycf, and the
                    // WHERE text refers to that alias.
                    strcolumns = " *";
                    strtable = DbHelper.FreeServiceDatabase + ".dbo.vw_gwycf_gwzg gwycf";
                    DataSet dtS = QueryPage(strcolumns, strtable, _sbWhere.ToString(), "gwjdrq desc");
                    dtS.Dispose();
                    _json.Append(JString.DataSetToDataGrid(dtS));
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
        /// Builds the WHERE fragment for gwycfSearch on the single view. Column names are left
        /// unqualified, and only yhid carries the gwycf alias. There is no base filter on gwja or
        /// gwzg here. Instead, the gwycfStatus field can require either flag.
        /// </summary>
        private string gwtzStrWhere()
        {
            System.Text.StringBuilder _sbWhere = new System.Text.StringBuilder();
            //加读取权限条件
            _sbWhere.Append(" and gwycf.yhid='" + this.currentOperator.yhid + "'");
            if (!string.IsNullOrEmpty(requst["xm"]))
            {
                _sbWhere.Append(" and xm like '%" + SqlEscape(requst["xm"]) + "%'");
            }
            //单位
            if (!string.IsNullOrEmpty(requst["gldwid"]))
            {
                _sbWhere.Append(" and gldwid ='" + SqlEscape(requst["gldwid"]) + "'");
            }
            if (!string.IsNullOrEmpty(requst["sfz_hm"]))
            {
                _sbWhere.Append(" and sfz_hm like '%" + SqlEscape(requst["sfz_hm"]) + "%'");
            }
            // Each digit 0 to 3 found in the value selects one fixed gwjb label, and all selected
            // labels go into one IN list. For example, "0,2" gives the first and third labels.
            // Digits outside 0 to 3 add nothing.
            if (!string.IsNullOrEmpty(requst["gwtzStatus"]))
            {
                string levels = "";
                if (requst["gwtzStatus"].IndexOf("0") > -1)
                {
                    levels += ",'低风险'";
                }
                if (requst["gwtzStatus"].IndexOf("1") > -1)
                {
                    levels += ",'较高风险'";
                }
                if (requst["gwtzStatus"].IndexOf("2") > -1)
                {
                    levels += ",'高风险'";
                }
                if (requst["gwtzStatus"].IndexOf("3") > -1)
                {
                    levels += ",'传染性疾病'";
                }
                if (levels.Length > 0)
                {
                    _sbWhere.Append(" and gwjb in (" + levels.Substring(1) + ")");
                }
            }
            // This works like the colour filter in BuildTransferFilter, but it compares the view's
            // gwtopcolor column.
            if (!string.IsNullOrEmpty(requst["gwycfColorStatus"]))
            {
                string colors = "";
                if (requst["gwycfColorStatus"].IndexOf("yellow") > -1)
                {
                    colors += ",'yellow'";
                }
                if (requst["gwycfColorStatus"].IndexOf("orange") > -1)
                {
                    colors += ",'orange'";
                }
                if (requst["gwycfColorStatus"].IndexOf("red") > -1)
                {
                    colors += ",'red'";
                }
                if (requst["gwycfColorStatus"].IndexOf("purple") > -1)
                {
                    colors += ",'purple'";
                }
                if (colors.Length > 0)
                {
                    _sbWhere.Append(" and gwtopcolor in (" + colors.Substring(1) + ")");
                }
            }
            // Each code found requires its flag to be '1', and the conditions are joined with AND.
            // For example, "GWJA,GWZG" keeps only cases with both flags set.
            if (!string.IsNullOrEmpty(requst["gwycfStatus"]))
            {
                if (requst["gwycfStatus"].IndexOf("GWJA") > -1)
                {
                    _sbWhere.Append(" and gwja='1'");
                }
                if (requst["gwycfStatus"].IndexOf("GWZG") > -1)
                {
                    _sbWhere.Append(" and gwzg='1'");
                }
                if (requst["gwycfStatus"].IndexOf("GWQZ") > -1)
                {
                    _sbWhere.Append(" and gwqz='1'");
                }
            }
            string dq_id = SqlEscape(JString.ShorDqid(requst["dqid"]));
            // The region columns are the same three as in BuildTransferFilter, with the same "or"
            // and "and" rules, but the column names have no table alias.
            switch (requst["dqlx"])
            {
                case "hkdz":
                    _sbWhere.Append(" and hkdz_dqid like '" + dq_id + "%'");
                    break;
                case "jtzz":
                    _sbWhere.Append(" and jtzz_dqid like '" + dq_id + "%'");
                    break;
                case "gsdz":
                    _sbWhere.Append(" and gsd_dqid like '" + dq_id + "%'");
                    break;
                case "or":  //或
                    _sbWhere.Append(" and (gsd_dqid like '" + dq_id + "%' or jtzz_dqid like '" + dq_id + "%' or hkdz_dqid like '" + dq_id + "%')");
                    break;
                case "and":  //and
                    _sbWhere.Append(" and (gsd_dqid like '" + dq_id + "%' and jtzz_dqid like '" + dq_id + "%' and hkdz_dqid like '" + dq_id + "%')");
                    break;
            }

            if (!string.IsNullOrEmpty(requst["ycq"]))
            {
                string start = requst["ycq"].Split(',').Length > 0 ? requst["ycq"].Split(',')[0] : "";
                string end = requst["ycq"].Split(',').Length > 1 ? requst["ycq"].Split(',')[1] : "";
                if (!string.IsNullOrEmpty(start))
                {
                    _sbWhere.Append(" and ycq>='" + JString.GMTToLocal(start).ToString("yyyy-MM-dd") + "'");
                }
                if (!string.IsNullOrEmpty(end))
                {
                    _sbWhere.Append(" and ycq<'" + JString.GMTToLocal(end).AddDays(1).ToString("yyyy-MM-dd") + "'");
                }
            }
            // The count bounds are inclusive and are sent as quoted literals. Either bound may be
            // given alone.
            if (!string.IsNullOrEmpty(requst["yc1"]))
            {
                _sbWhere.Append(" and yc>='" + SqlEscape(requst["yc1"]) + "'");
            }
            if (!string.IsNullOrEmpty(requst["yc2"]))
            {
                _sbWhere.Append(" and yc<='" + SqlEscape(requst["yc2"]) + "'");
            }
            if (!string.IsNullOrEmpty(requst["cc1"]))
            {
                _sbWhere.Append(" and cc>='" + SqlEscape(requst["cc1"]) + "'");
            }
            if (!string.IsNullOrEmpty(requst["cc2"]))
            {
                _sbWhere.Append(" and cc<='" + SqlEscape(requst["cc2"]) + "'");
            }

            if (!string.IsNullOrEmpty(requst["fmrq"]))
            {
                string start = requst["fmrq"].Split(',').Length > 0 ? requst["fmrq"].Split(',')[0] : "";
                string end = requst["fmrq"].Split(',').Length > 1 ? requst["fmrq"].Split(',')[1] : "";
                if (!string.IsNullOrEmpty(start))
                {
                    _sbWhere.Append(" and fmrq>='" + JString.GMTToLocal(start).ToString("yyyy-MM-dd") + "'");
                }
                if (!string.IsNullOrEmpty(end))
                {
                    _sbWhere.Append(" and fmrq<'" + JString.GMTToLocal(end).AddDays(1).ToString("yyyy-MM-dd") + "'");
                }
            }
            // Both gwjdrq and rq limit the same gwjdrq column. If both are sent, all their bounds
            // apply together.
            if (!string.IsNullOrEmpty(requst["gwjdrq"]))
            {
                string start = requst["gwjdrq"].Split(',').Length > 0 ? requst["gwjdrq"].Split(',')[0] : "";
                string end = requst["gwjdrq"].Split(',').Length > 1 ? requst["gwjdrq"].Split(',')[1] : "";
                if (!string.IsNullOrEmpty(start))
                {
                    _sbWhere.Append(" and gwjdrq>='" + JString.GMTToLocal(start).ToString("yyyy-MM-dd") + "'");
                }
                if (!string.IsNullOrEmpty(end))
                {
                    _sbWhere.Append(" and gwjdrq<'" + JString.GMTToLocal(end).AddDays(1).ToString("yyyy-MM-dd") + "'");
                }
            }
            if (!string.IsNullOrEmpty(requst["rq"]))
            {
                string start = requst["rq"].Split(',').Length > 0 ? requst["rq"].Split(',')[0] : "";
                string end = requst["rq"].Split(',').Length > 1 ? requst["rq"].Split(',')[1] : "";
                if (!string.IsNullOrEmpty(start))
                {
                    _sbWhere.Append(" and gwjdrq>='" + JString.GMTToLocal(start).ToString("yyyy-MM-dd") + "'");
                }
                if (!string.IsNullOrEmpty(end))
                {
                    _sbWhere.Append(" and gwjdrq<'" + JString.GMTToLocal(end).AddDays(1).ToString("yyyy-MM-dd") + "'");
                }
            }
            // These two ranges check the view's last_yyrq and last_sfrq columns. They use the same
            // comma split and next-day end bound as the other dates.
            if (!string.IsNullOrEmpty(requst["yyrq"]))
            {
                string start = requst["yyrq"].Split(',').Length > 0 ? requst["yyrq"].Split(',')[0] : "";
                string end = requst["yyrq"].Split(',').Length > 1 ? requst["yyrq"].Split(',')[1] : "";
                if (!string.IsNullOrEmpty(start))
                {
                    _sbWhere.Append(" and last_yyrq>='" + JString.GMTToLocal(start).ToString("yyyy-MM-dd") + "'");
                }
                if (!string.IsNullOrEmpty(end))
                {
                    _sbWhere.Append(" and last_yyrq<'" + JString.GMTToLocal(end).AddDays(1).ToString("yyyy-MM-dd") + "'");
                }
            }
            if (!string.IsNullOrEmpty(requst["sfrq"]))
            {
                string start = requst["sfrq"].Split(',').Length > 0 ? requst["sfrq"].Split(',')[0] : "";
                string end = requst["sfrq"].Split(',').Length > 1 ? requst["sfrq"].Split(',')[1] : "";
                if (!string.IsNullOrEmpty(start))
                {
                    _sbWhere.Append(" and last_sfrq>='" + JString.GMTToLocal(start).ToString("yyyy-MM-dd") + "'");
                }
                if (!string.IsNullOrEmpty(end))
                {
                    _sbWhere.Append(" and last_sfrq<'" + JString.GMTToLocal(end).AddDays(1).ToString("yyyy-MM-dd") + "'");
                }
            }
            // This is the same correlated ysid subquery as in BuildTransferFilter. It works here
            // because the view is aliased gwycf.
            if (!string.IsNullOrEmpty(requst["ysid"]))
            {
                _sbWhere.Append(" and gwycfid=(select distinct gwycfid from " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_gwycf_gwys where zt=0 and ysid ='" + SqlEscape(requst["ysid"]) + "' and gwycfid=gwycf.gwycfid and yhid='" + currentOperator.yhid + "')");
            }
            // This is a substring match against the view's gwys text. The ysid filter above checks
            // for a matching gwys row instead.
            if (!string.IsNullOrEmpty(requst["gwys"]))
            {
                _sbWhere.Append(" and gwys like '%" + SqlEscape(requst["gwys"]) + "%'");
            }
            // If no request field is set, only the yhid condition is returned.
            return _sbWhere.ToString();
        }

    }
}
