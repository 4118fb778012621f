/*
 * Builds filtered lists of rows from the vw_yqgl_jbzl view and returns them as a callback string.
 * Each public method collects " and ..." fragments onto "where 1=1" and runs the query through
 * DbHelper.Query. yqglSearch takes its fragments from request fields, while yqglWaitSearch takes
 * them from the operator record. The first result table is turned into grid text by
 * JString.DataTableToDataGrid, appended to _json and wrapped by JString.CallBackCode. The status
 * starts as 400 in the constructor and becomes 200 only after the query and conversion finish; an
 * exception keeps 400 and carries its filtered message.
 */
using Data2;
using DataAccess;
using JDBGeneral;
using JGeneral;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Text;
using System.Web;

namespace AppYcf
{
    /// <summary>
    /// 孕期管理业务处理
    /// </summary>
    public class PregnancyRecordSearch
    {
        /// <summary>
        /// Operator record; yqglWaitSearch reads its czyjb, dqid and dwid to scope the region.
        /// </summary>
        loginCzy Czy;
        HttpRequest requst;
        string strCode = string.Empty;
        string strMsg = string.Empty;
        StringBuilder _json = new StringBuilder();
        /// <summary>
        /// When no operator is passed in, it is loaded from the czyid and czy_ksid request fields.
        /// </summary>
        public PregnancyRecordSearch(HttpRequest res, loginCzy _Czy)
        {
            requst = res;
            strCode = StatusCode._400;
            strMsg = string.Empty;
            if (_Czy != null) Czy = _Czy;
            else Czy = bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
        }

        /// <summary>
        /// Converts the value to text and doubles every single quote so it can sit inside a quoted
        /// SQL literal, e.g. O'Neil becomes O''Neil; a null object converts to an empty string.
        /// </summary>
        private static string SqlSafe(object value)
        {
            return Convert.ToString(value).Replace("'", "''");
        }

        /// <summary>
        /// 获取孕期管理数据
        /// </summary>
        public string yqglSearch()
        {
            try
            {
                StringBuilder _strWheref = new StringBuilder();
                // Name is matched anywhere in the column through a %...% pattern.
                if (!string.IsNullOrEmpty(requst["xm"])) _strWheref.Append(" and xm like '%" + SqlSafe(requst["xm"]) + "%'");

                #region 管理状态
                // yqglStatus may hold several codes at once, and each is tested by substring, so
                // "GWYQ,GLZZ" appends both the gwyq and gl_zz conditions.
                if (!string.IsNullOrEmpty(requst["yqglStatus"]))
                {
                    if (requst["yqglStatus"].IndexOf("GWYQ") > -1)
                        _strWheref.Append(" and gwyq='1'");
                    if (requst["yqglStatus"].IndexOf("GLZZ") > -1)
                        _strWheref.Append(" and gl_zz='1'");
                    if (requst["yqglStatus"].IndexOf("GLJS") > -1)
                        _strWheref.Append(" and glzt='1'");
                    // WJD contains JD, so WJD is removed before looking for JD: "WJD" alone adds
                    // only jd='0', while "JD,WJD" appends both jd conditions.
                    if (requst["yqglStatus"].Replace("WJD", "").IndexOf("JD") > -1)
                        _strWheref.Append(" and jd='1'");
                    if (requst["yqglStatus"].IndexOf("WJD") > -1)
                        _strWheref.Append(" and jd='0'");
                }
                #endregion

                #region 地区
                string dqid = SqlSafe(JString.ShorDqid(requst["dqid"]));
                string dqlx = requst["dqlx"];
                // dqlx picks which address column or columns get the prefix match on the shortened
                // region id; a missing or unknown dqlx adds no region condition.
                switch (dqlx)
                {
                    case "hkdz":
                        _strWheref.Append(" and hkdz_dqid like '" + dqid + "%'");
                        break;
                    case "jtzz":
                        _strWheref.Append(" and jtzz_dqid like '" + dqid + "%'");
                        break;
                    case "or":
                        _strWheref.Append(" and (jtzz_dqid like '" + dqid + "%' or hkdz_dqid like '" + dqid + "%')");
                        break;
                    case "and":
                        _strWheref.Append(" and (jtzz_dqid like '" + dqid + "%' and hkdz_dqid like '" + dqid + "%')");
                        break;
                }
                #endregion

                #region 建档/管理医院
                // An empty or missing gldwid skips the hospital block entirely, whatever dwlx
                // says.
                string gldwid = SqlSafe(requst["gldwid"]);
                if (!string.IsNullOrEmpty(gldwid))
                {
                    string dwlx = requst["dwlx"];
                    switch (dwlx)
                    {
                        case "djjg":
                            _strWheref.Append(" and djjgid ='" + gldwid + "'");
                            break;
                        case "yxjg":
                            _strWheref.Append(" and yxjdyyid ='" + gldwid + "'");
                            break;
                        case "jdjg":
                            _strWheref.Append(" and jdyyid ='" + gldwid + "'");
                            break;
                        // The hkjg and jtjg cases share glzt_dwid and are told apart only by the
                        // added gllx value.
                        case "hkjg":
                            _strWheref.Append(" and glzt_dwid ='" + gldwid + "' and gllx='hkdz'");
                            break;
                        case "jtjg":
                            _strWheref.Append(" and glzt_dwid ='" + gldwid + "' and gllx='jtzz'");
                            break;
                    }
                }
                #endregion

                #region 登记日期条件
                if (!string.IsNullOrEmpty(requst["djrq"]))
                {
                    // djrq is "start,end" and either side may be empty: "a," sets only a lower
                    // bound and ",b" only an upper bound.
                    string djrq_t1 = requst["djrq"].Split(',').Length > 0 ? requst["djrq"].Split(',')[0] : "";
                    string djrq_t2 = requst["djrq"].Split(',').Length > 1 ? requst["djrq"].Split(',')[1] : "";
                    if (!string.IsNullOrEmpty(djrq_t1)) _strWheref.Append(" and djrq>='" + JGeneral.JString.GMTToLocal(djrq_t1).ToString("yyyy-MM-dd") + "'");
                    // The end date gets one day added and a strict < comparison, so rows from
                    // anywhere on the end day are still included.
                    if (!string.IsNullOrEmpty(djrq_t2)) _strWheref.Append(" and djrq<'" + JGeneral.JString.GMTToLocal(djrq_t2).AddDays(1).ToString("yyyy-MM-dd") + "'");
                }
                #endregion

                // "where 1=1" lets every collected fragment begin with " and " whether or not any
                // came before it; newest registrations come first.
                string strQuery = "select * from " + DbHelper.FreeServiceDatabase + ".dbo.vw_yqgl_jbzl " + " where 1=1 " + _strWheref.ToString() + " order by djrq desc";
                DataTable dt = DbHelper.Query(strQuery).Tables[0];
                dt.Dispose();
                _json.Append(JGeneral.JString.DataTableToDataGrid(dt));
                strCode = StatusCode._200; strMsg = "数据获取成功";
            }
            catch (Exception msg)
            {
                strMsg = JGeneral.JString.ReplaceAll(msg.Message.ToString());
            }
            // A trailing comma left by the grid text is trimmed before wrapping.
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 获取待处理高危数据
        /// </summary>
        public string yqglWaitSearch()
        {
            try
            {
                StringBuilder _strWheref = new StringBuilder();
                if (!string.IsNullOrEmpty(requst["xm"])) _strWheref.Append(" and xm like '%" + SqlSafe(requst["xm"]) + "%'");

                #region 管理状态
                // The fixed conditions limit rows to those registered in the last six months whose
                // gl_zz and jd are both 0.
                _strWheref.Append(" and djrq>='" + DateTime.Now.AddMonths(-6).ToString("yyyy-MM-dd") + "' and gl_zz=0 and jd=0");
                #endregion

                #region 地区
                // The region prefix comes from the operator's level and region id, not from the
                // request.
                string dqid = SqlSafe(JString.ShorDqid(JString.GetRegionIdByLevel(Czy.czyjb, Czy.dqid)));
                // A row matches when either address falls under that region or its yxjdyyid is the
                // operator's own unit.
                _strWheref.Append(" and (jtzz_dqid like '" + dqid + "%' or hkdz_dqid like '" + dqid + "%' or yxjdyyid ='" + SqlSafe(Czy.dwid) + "')");
                #endregion

                string strQuery = "select * from " + DbHelper.FreeServiceDatabase + ".dbo.vw_yqgl_jbzl " + " where 1=1 " + _strWheref.ToString() + " order by djrq desc";
                DataTable dt = DbHelper.Query(strQuery).Tables[0];
                dt.Dispose();
                _json.Append(JGeneral.JString.DataTableToDataGrid(dt));
                strCode = StatusCode._200; strMsg = "数据获取成功";
            }
            catch (Exception msg)
            {
                strMsg = JGeneral.JString.ReplaceAll(msg.Message.ToString());
            }
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
    }
}
