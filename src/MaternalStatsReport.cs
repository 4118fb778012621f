using JGeneral;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using System.Data;
using Data2;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
namespace AppYcf
{
    public class MaternalStatsReport
    {
        //Czy 为公共参数
        private loginCzy Czy;
        /// <summary>
        /// Source of every filter value. Each method reads its own keys from it (dqid, dwid, rq,
        /// tjlx and others), and fmdjDbfExport also hands it on to the DBF writer.
        /// </summary>
        private HttpRequest requst;
        /// <summary>
        /// Status code handed to JString.CallBackCode. The constructor sets StatusCode._400,
        /// AppCheckOperator may overwrite it through ref, and a method moves it to StatusCode._200
        /// only after its query and serialization have finished, so an early exit or exception
        /// reports the earlier value.
        /// </summary>
        private string strCode = string.Empty;
        /// <summary>
        /// Message returned with the result: a success text, a reason when no statistic type
        /// matched or no rows were found, or the exception text from a catch block.
        /// GetReportingSummary also uses it as a validation flag and runs its query only while it
        /// is still empty.
        /// </summary>
        private string strMsg = string.Empty;
        /// <summary>
        /// Accumulates the JSON payload. Methods only append to it and never clear it, so a second
        /// report call on the same instance appends after the first result. The TrimEnd(',') at
        /// each return drops the trailing comma that fmdjDbfExport writes after its object.
        /// </summary>
        private StringBuilder _json = new StringBuilder();

        //分页公共参数
        int _pageCurrent = 1;
        int _pageSize = 1500;
        int _ym1 = 1;
        int _ym2 = 1500;

        private string _dwxq = "";

        /// <summary>
        /// Resolves the operator once for all report methods. An operator object passed in by the
        /// caller is cast to loginCzy; otherwise one is loaded from the czyid and czy_ksid request
        /// keys. It then looks up the operator's unit and derives _dwxq from the unit's dqid_xq,
        /// falling back to the operator's own dqid when no unit model comes back.
        /// </summary>
        public MaternalStatsReport(HttpRequest res, Object _Czy)
        {
            requst = res;
            // Reset to 400 with an empty message, so that a report method that never reaches its
            // success branch (failed permission check, unknown type, exception) still returns a
            // non-success code.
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

            // The unit lookup is keyed by the operator's tenant yhid and unit dwid. Both branches
            // below pass the chosen region id through JString.ShorDqid before storing it.
            UnitCode dwdm = DataAccess.OrgUnitLogic.GetModel(Czy.yhid, Czy.dwid);
            if (dwdm != null)
            {
                _dwxq = JString.ShorDqid(dwdm.dqid_xq);
            }
            else
            {
                _dwxq = JString.ShorDqid(Czy.dqid);
            }
        }

        /// <summary>
        /// 早孕管理统计
        /// </summary>
        /// <returns></returns>
        public string GetMaternalManagementReport()
        {
            // Counts distinct ycfid values from vw_ycf_tjfx_zyjd (tjfl=ZYJD) or vw_ycf_tjfx_zyfm
            // (tjfl=ZYFM). Filter text is gathered in sbTJFL, the name column and GROUP BY/ORDER
            // BY come from tjlx, and the final SELECT is built in sbZYJD. Only if sbZYJD is
            // non-empty is the database queried.
            try
            {
                // Every report body sits inside this permission check on sj_ycf_wcbj_tjfx with the
                // total action. When it returns false nothing is queried, and the response carries
                // whatever code and message the check wrote through the ref arguments.
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_ycf_wcbj_tjfx", "total", ref strCode, ref strMsg))
                {
                    // A missing or empty dqid falls back to the operator's dqid_xq, so the region
                    // prefix filter below is skipped only when both are empty.
                    string dqid = (string.IsNullOrEmpty(requst["dqid"]) ? Czy.dqid_xq : requst["dqid"]);
                    string dwid = requst["dwid"];
                    string fmrq = requst["rq"];
                    // Maps the requested comparison for the yz threshold to a SQL operator: empty
                    // gives <, ≤ gives <=, the full-width ＝ gives =, and any other text, including
                    // an ASCII operator, also gives <. Only these three fixed operators can reach
                    // the SQL.
                    string yzljgx = (string.IsNullOrEmpty(requst["yzljgx"]) ? "<" : (requst["yzljgx"] == "≤" ? "<=" : (requst["yzljgx"] == "＝" ? "=" : "<")));
                    // yz is spliced unquoted into the CASE expression, so SqlNumber keeps it only
                    // if it parses as a number and otherwise uses 13. For example yz=abc yields
                    // the condition yz<13.
                    string yz = SqlNumber(requst["yz"], "13");
                    // Comparison for the check-up count cjcs: empty gives =, ≥ gives >=, the
                    // full-width ＞ gives >, and anything else falls back to =. With the default
                    // cjcs of 5, an empty request therefore counts cjcs=5.
                    string csljgx = (string.IsNullOrEmpty(requst["csljgx"]) ? "=" : (requst["csljgx"] == "≥" ? ">=" : (requst["csljgx"] == "＞" ? ">" : "=")));
                    string cjcs = SqlNumber(requst["cjcs"], "5");
                    string tjlx = requst["tjlx"];
                    string tjfl = requst["tjfl"];
                    string zyglStatus = requst["zyglStatus"];
                    string strTJ = String.Empty;
                    string strZ = String.Empty;
                    string strP = String.Empty;
                    StringBuilder sbZYJD = new StringBuilder();
                    StringBuilder sbTJFL = new StringBuilder();
                    // Without a zyglStatus value the counts are limited to rows with jd=1. Sending
                    // any non-empty zyglStatus removes that restriction rather than adding another
                    // one.
                    if (string.IsNullOrEmpty(zyglStatus))
                    {
                        sbTJFL.Append(" and jd=1");
                    }
                    if (!string.IsNullOrEmpty(fmrq))
                    {
                        // rq holds a start and an end joined by a comma. Split always returns at
                        // least one piece, so rq1 is the text before the first comma. rq2 is empty
                        // when there is no comma, and then only the lower bound is applied.
                        string rq1 = (requst["rq"].Split(',').Length > 0) ? requst["rq"].Split(',')[0] : "";
                        string rq2 = (requst["rq"].Split(',').Length > 1) ? requst["rq"].Split(',')[1] : "";
                        if (!string.IsNullOrEmpty(rq1))
                            sbTJFL.Append(" and rq>='" + JString.GMTToLocal(rq1).ToString("yyyy-MM-dd") + "'");
                        // The end bound is exclusive and moved forward one day. An end day D
                        // produces rq<'D+1' as a yyyy-MM-dd date, so every record timed on day D
                        // is still included, while the start bound stays inclusive.
                        if (!string.IsNullOrEmpty(rq2))
                            sbTJFL.Append(" and rq<'" + JString.GMTToLocal(rq2).AddDays(1).ToString("yyyy-MM-dd") + "'");
                    }
                    if (!string.IsNullOrEmpty(dqid))
                    {
                        // Region restriction is a prefix match: the value returned by
                        // JString.ShorDqid, with quotes doubled by SqlText, followed by %. Every
                        // record whose dqid starts with that text qualifies.
                        sbTJFL.Append(" and dqid like '" + SqlText(JString.ShorDqid(dqid)) + "%'");
                    }
                    if (!string.IsNullOrEmpty(dwid))
                    {
                        // An explicit unit narrows the rows to one dwid on top of the region
                        // prefix; both filters apply together.
                        sbTJFL.Append(" and dwid='" + SqlText(dwid) + "'");
                    }
                    // tjlx chooses the grouping level. Cases 2 to 6 group on the first 2, 4, 6, 9
                    // or 12 characters of dqid and add a dqmc column from fun_pub_getdqmc; 99
                    // groups by unit. Any other value leaves strTJ, strZ and strP empty, which
                    // yields a single ungrouped total row without a dqmc column.
                    switch (tjlx)
                    {
                        case "2":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dqid,2)+'0000') as dqmc,";
                            strZ = " group by left(dqid,2)";
                            strP = " order by left(dqid,2) asc";
                            // The len(dqid) condition drops rows whose region code is shorter than
                            // the grouping prefix, so every group key is a full-length prefix
                            // rather than a shorter code forming a group of its own.
                            sbTJFL.Append(" and len(dqid)>1");
                            break;
                        case "3":
                            // The name lookup pads short prefixes with zeros to six characters.
                            // For a dqid starting 1234, tjlx=2 groups it under 12 and names the
                            // row from fun_pub_getdqmc('120000'), while tjlx=3 groups it under
                            // 1234 and looks up '123400'.
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dqid,4)+'00') as dqmc,";
                            strZ = " group by left(dqid,4)";
                            strP = " order by left(dqid,4) asc";
                            sbTJFL.Append(" and len(dqid)>3");
                            break;
                        case "4":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dqid,6)) as dqmc,";
                            strZ = " group by left(dqid,6)";
                            strP = " order by left(dqid,6) asc";
                            sbTJFL.Append(" and len(dqid)>5");
                            break;
                        case "5":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dqid,9)) as dqmc,";
                            strZ = " group by left(dqid,9)";
                            strP = " order by left(dqid,9) asc";
                            sbTJFL.Append(" and len(dqid)>8");
                            break;
                        case "6":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dqid,12)) as dqmc,";
                            strZ = " group by left(dqid,12)";
                            strP = " order by left(dqid,12) asc";
                            sbTJFL.Append(" and len(dqid)>11");
                            break;
                        // Grouping by unit takes the name from fun_pub_getdwmc but keeps the alias
                        // dqmc, so the client reads the same field whatever the level. Rows
                        // without a dwid are excluded.
                        case "99":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdwmc(dwid) as dqmc,";
                            strZ = " group by dwid";
                            strP = " order by dwid asc";
                            sbTJFL.Append(" and dwid is not null ");
                            break;
                        default:
                            break;
                    }
                    // tjfl picks the view and its column set. Only ZYJD and ZYFM build a query;
                    // any other value, including an empty one, leaves sbZYJD empty and leads to
                    // the no-type message below.
                    switch (tjfl)
                    {
                        case "ZYJD":
                            // jdzs counts every distinct ycfid that passes the filters, and zyjdzs
                            // only those whose yz satisfies the chosen comparison, such as yz<13
                            // with the defaults. The filters, GROUP BY and ORDER BY fragments each
                            // begin with a space, so they can be appended in this order without
                            // separators.
                            sbZYJD.Append("select " + strTJ + "COUNT(distinct ycfid) as jdzs,count(distinct case when yz" + (yzljgx == "≤" ? "<=" : yzljgx) + yz + " then ycfid end ) as zyjdzs  from " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_tjfx_zyjd where 1=1 " + sbTJFL.ToString() + strZ + strP + "");
                            break;
                        case "ZYFM":
                            // Same pattern on the delivery view. fmzs counts all distinct ycfid
                            // values, zyfmzs those meeting the yz comparison, and cjhgs those
                            // whose cjcs meets the count comparison. Because every column uses
                            // COUNT(distinct ycfid), a mother with several matching rows is
                            // counted once per column.
                            sbZYJD.Append("select " + strTJ + "COUNT(distinct ycfid) as fmzs,count(distinct case when yz" + (yzljgx == "≤" ? "<=" : yzljgx) + yz + " then ycfid end ) as zyfmzs,count(distinct case when cjcs" + csljgx + "" + cjcs + " then ycfid end ) as cjhgs  from  " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_tjfx_zyfm where 1=1 " + sbTJFL.ToString() + strZ + strP + "");
                            break;
                    }

                    // A non-empty builder means one of the tjfl cases matched. Only then is the
                    // database queried and the status raised to 200.
                    if (!string.IsNullOrEmpty(sbZYJD.ToString()))
                    {
                        // Only the first result table is used. DataTableToDataGrid turns its rows
                        // into the grid JSON appended to _json.
                        DataTable dt = JDBGeneral.DbHelper.Query(sbZYJD.ToString()).Tables[0];
                        dt.Dispose();
                        strCode = StatusCode._200;
                        strMsg = "数据获取成功";
                        _json.Append(JString.DataTableToDataGrid(dt));
                    }
                    else
                    {
                        // strCode is not touched here, so an unknown tjfl reports the 400 set in
                        // the constructor, or whatever AppCheckOperator wrote, together with this
                        // message.
                        strMsg = "没有对应的统计类型";
                    }

                }
            }
            catch (Exception e)
            {
                // Any failure ends up here, from date conversion in GMTToLocal to a SQL error. The
                // exception text passes through the ReplaceAll extension before it becomes the
                // message, and strCode keeps its pre-success value.
                strMsg = e.Message.ToString().ReplaceAll();
            }
            // Every report finishes through JString.CallBackCode with the payload under the data
            // key. TrimEnd(',') removes trailing commas from the accumulated JSON.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 产儿情况统计
        /// </summary>
        /// <returns></returns>
        public string GetBirthSituationReport()
        {
            // Counts distinct children (etid) from vw_ycf_tjfx_csqk, split by xb and by the cc
            // value. The hj_ columns count children matching the operator's home-region prefixes
            // and the fhj_ columns those outside them, with hjlxStatus deciding which prefixes
            // apply. Date, region, unit and tjlx handling matches GetMaternalManagementReport.
            try
            {
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_ycf_wcbj_tjfx", "total", ref strCode, ref strMsg))
                {
                    string dqid = (string.IsNullOrEmpty(requst["dqid"]) ? Czy.dqid_xq : requst["dqid"]);
                    string dwid = requst["dwid"];
                    string fmrq = requst["rq"];
                    string tjlx = requst["tjlx"];
                    string hjlxStatus = requst["hjlxStatus"];
                    string strTJ = String.Empty;
                    string strZ = String.Empty;
                    string strP = String.Empty;
                    StringBuilder sbWHERE = new StringBuilder();
                    StringBuilder sbHJLX = new StringBuilder();
                    StringBuilder sbTJFL = new StringBuilder();
                    // hjlxStatus is searched as a plain string for several markers, so one value
                    // may carry more than one of them. With no hjlxStatus at all, neither the jd
                    // restriction nor any home-region split is added.
                    if (!string.IsNullOrEmpty(hjlxStatus))
                    {
                        // Unlike GetMaternalManagementReport, jd=1 is added here only when
                        // hjlxStatus is present and lacks the WJD marker. A value containing WJD
                        // keeps all rows.
                        if (hjlxStatus.IndexOf("WJD") < 0)
                        {
                            sbTJFL.Append(" and jd=1");
                        }
                        // Each marker adds an equality condition to sbWHERE and the matching
                        // inequality to sbHJLX, both comparing leading characters of hkdz_dqid
                        // with the operator's dqid. These are not WHERE filters: they are pasted
                        // into every CASE expression of the hj_ and fhj_ columns respectively. The
                        // Substring calls need the operator's dqid to be at least 2, 4 or 6
                        // characters long.
                        if (hjlxStatus.IndexOf("bsheng") > -1)
                        {
                            sbWHERE.Append(" and left(hkdz_dqid,2)='" + Czy.dqid.Substring(0, 2) + "'");
                            sbHJLX.Append(" and left(hkdz_dqid,2)<>'" + Czy.dqid.Substring(0, 2) + "'");
                        }
                        // Markers combine with AND. With bsheng and bshi and an operator dqid
                        // starting 1234, hj_ columns count children whose hkdz_dqid starts with 12
                        // and with 1234. fhj_ columns count those differing from both, so a child
                        // starting 12 but not 1234 falls into neither group.
                        if (hjlxStatus.IndexOf("bshi") > -1)
                        {
                            sbWHERE.Append(" and left(hkdz_dqid,4)='" + Czy.dqid.Substring(0, 4) + "'");
                            sbHJLX.Append(" and left(hkdz_dqid,4)<>'" + Czy.dqid.Substring(0, 4) + "'");
                        }
                        if (hjlxStatus.IndexOf("bxian") > -1)
                        {
                            sbWHERE.Append(" and left(hkdz_dqid,6)='" + Czy.dqid.Substring(0, 6) + "'");
                            sbHJLX.Append(" and left(hkdz_dqid,6)<>'" + Czy.dqid.Substring(0, 6) + "'");
                        }
                    }
                    // Date, region and unit conditions go to sbTJFL, which forms the WHERE clause
                    // for both column groups alike.
                    if (!string.IsNullOrEmpty(fmrq))
                    {
                        string rq1 = (requst["rq"].Split(',').Length > 0) ? requst["rq"].Split(',')[0] : "";
                        string rq2 = (requst["rq"].Split(',').Length > 1) ? requst["rq"].Split(',')[1] : "";
                        if (!string.IsNullOrEmpty(rq1))
                            sbTJFL.Append(" and rq>='" + JString.GMTToLocal(rq1).ToString("yyyy-MM-dd") + "'");
                        if (!string.IsNullOrEmpty(rq2))
                            sbTJFL.Append(" and rq<'" + JString.GMTToLocal(rq2).AddDays(1).ToString("yyyy-MM-dd") + "'");
                    }
                    if (!string.IsNullOrEmpty(dqid))
                    {
                        sbTJFL.Append(" and dqid like '" + SqlText(JString.ShorDqid(dqid)) + "%'");
                    }
                    if (!string.IsNullOrEmpty(dwid))
                    {
                        sbTJFL.Append(" and dwid='" + SqlText(dwid) + "'");
                    }
                    // Same grouping levels as GetMaternalManagementReport; the chosen level's len
                    // filter also goes into sbTJFL.
                    switch (tjlx)
                    {
                        case "2":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dqid,2)+'0000') as dqmc,";
                            strZ = " group by left(dqid,2)";
                            strP = " order by left(dqid,2) asc";
                            sbTJFL.Append(" and len(dqid)>1");
                            break;
                        case "3":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dqid,4)+'00') as dqmc,";
                            strZ = " group by left(dqid,4)";
                            strP = " order by left(dqid,4) asc";
                            sbTJFL.Append(" and len(dqid)>3");
                            break;
                        case "4":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dqid,6)) as dqmc,";
                            strZ = " group by left(dqid,6)";
                            strP = " order by left(dqid,6) asc";
                            sbTJFL.Append(" and len(dqid)>5");
                            break;
                        case "5":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dqid,9)) as dqmc,";
                            strZ = " group by left(dqid,9)";
                            strP = " order by left(dqid,9) asc";
                            sbTJFL.Append(" and len(dqid)>8");
                            break;
                        case "6":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dqid,12)) as dqmc,";
                            strZ = " group by left(dqid,12)";
                            strP = " order by left(dqid,12) asc";
                            sbTJFL.Append(" and len(dqid)>11");
                            break;
                        case "99":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdwmc(dwid) as dqmc,";
                            strZ = " group by dwid";
                            strP = " order by dwid asc";
                            sbTJFL.Append(" and dwid is not null ");
                            break;
                        default:
                            break;
                    }
                    // Each CASE starts with 1=1, so an empty sbWHERE or sbHJLX still yields valid
                    // SQL; with no markers the hj_ and fhj_ columns count the same children. The
                    // _1, _2 and _3 suffixes split on cc = 0, cc = 1 and cc > 1, each in a 男 and a
                    // 女 variant. Children whose xb is neither appear only in hj_zs and fhj_zs.
                    string sql = "select " + strTJ + " COUNT(distinct case when 1=1 " + sbWHERE + " then etid end) as hj_zs ,COUNT(distinct case when 1=1 " + sbWHERE + " and xb = '男' then etid end) as hj_zs_nan ,COUNT(distinct case when 1=1 " + sbWHERE + " and xb = '女' then etid end) as hj_zs_nv ,COUNT(distinct case when 1=1 " + sbWHERE + " and xb = '男' and cc = 0 then etid end) as hj_zs_1_nan ,COUNT(distinct case when 1=1 " + sbWHERE + " and xb = '女' and cc = 0 then etid end) as hj_zs_1_nv ,COUNT(distinct case when 1=1 " + sbWHERE + " and xb = '男' and cc = 1 then etid end) as hj_zs_2_nan ,COUNT(distinct case when 1=1 " + sbWHERE + " and xb = '女' and cc = 1 then etid end) as hj_zs_2_nv ,COUNT(distinct case when 1=1 " + sbWHERE + " and xb = '男' and cc > 1 then etid end) as hj_zs_3_nan ,COUNT(distinct case when 1=1 " + sbWHERE + " and xb = '女' and cc > 1 then etid end) as hj_zs_3_nv ,COUNT(distinct case when 1=1 " + sbHJLX + " then etid end) as fhj_zs ,COUNT(distinct case when 1=1 " + sbHJLX + " and xb = '男' then etid end) as fhj_zs_nan ,COUNT(distinct case when 1=1 " + sbHJLX + " and xb = '女' then etid end) as fhj_zs_nv ,COUNT(distinct case when 1=1 " + sbHJLX + " and xb = '男' and cc = 0 then etid end) as fhj_zs_1_nan ,COUNT(distinct case when 1=1 " + sbHJLX + " and xb = '女' and cc = 0 then etid end) as fhj_zs_1_nv ,COUNT(distinct case when 1=1 " + sbHJLX + " and xb = '男' and cc = 1 then etid end) as fhj_zs_2_nan ,COUNT(distinct case when 1=1 " + sbHJLX + " and xb = '女' and cc = 1 then etid end) as fhj_zs_2_nv ,COUNT(distinct case when 1=1 " + sbHJLX + " and xb = '男' and cc > 1 then etid end) as fhj_zs_3_nan ,COUNT(distinct case when 1=1 " + sbHJLX + " and xb = '女' and cc > 1 then etid end) as fhj_zs_3_nv from " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_tjfx_csqk where 1=1 " + sbTJFL.ToString() + strZ + strP + "";
                    // There is no type switch here, so the query always runs once the permission
                    // check passes.
                    DataTable dt = JDBGeneral.DbHelper.Query(sql).Tables[0];
                    dt.Dispose();
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                    _json.Append(JString.DataTableToDataGrid(dt));
                }
            }
            catch (Exception e)
            {
                strMsg = e.Message.ToString().ReplaceAll();
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 三病筛查统计
        /// </summary>
        /// <returns></returns>
        public string GetScreeningReport()
        {
            // Counts women (distinct ycfid) in vw_ycf_tjfx_sbsc. For three test groups it gives
            // totals, screened counts and confirmed positive counts, each also limited to yz below
            // 13 and below 29. Filters and grouping follow the shared pattern.
            try
            {
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_ycf_wcbj_tjfx", "total", ref strCode, ref strMsg))
                {
                    string dqid = (string.IsNullOrEmpty(requst["dqid"]) ? Czy.dqid_xq : requst["dqid"]);
                    string dwid = requst["dwid"];
                    string fmrq = requst["rq"];
                    string tjlx = requst["tjlx"];
                    string sbsc_hiv = requst["sbsc_hiv"];
                    string sbsc_tp = requst["sbsc_tp"];
                    string sbsc_yg = requst["sbsc_yg"];
                    string strTJ = String.Empty;
                    string strZ = String.Empty;
                    string strP = String.Empty;
                    StringBuilder sbTJ = new StringBuilder();
                    StringBuilder sbZ = new StringBuilder();
                    StringBuilder sbWHERE = new StringBuilder();
                    // Every filter goes straight into sbWHERE, which is appended after where 1=1.
                    // The usual inclusive start and next-day exclusive end apply to rq.
                    if (!string.IsNullOrEmpty(fmrq))
                    {
                        string rq1 = (requst["rq"].Split(',').Length > 0) ? requst["rq"].Split(',')[0] : "";
                        string rq2 = (requst["rq"].Split(',').Length > 1) ? requst["rq"].Split(',')[1] : "";
                        if (!string.IsNullOrEmpty(rq1))
                            sbWHERE.Append(" and rq>='" + JString.GMTToLocal(rq1).ToString("yyyy-MM-dd") + "'");
                        if (!string.IsNullOrEmpty(rq2))
                            sbWHERE.Append(" and rq<'" + JString.GMTToLocal(rq2).AddDays(1).ToString("yyyy-MM-dd") + "'");
                    }
                    if (!string.IsNullOrEmpty(dqid))
                    {
                        sbWHERE.Append(" and dqid like '" + SqlText(JString.ShorDqid(dqid)) + "%'");
                    }
                    if (!string.IsNullOrEmpty(dwid))
                    {
                        sbWHERE.Append(" and dwid='" + SqlText(dwid) + "'");
                    }
                    switch (tjlx)
                    {
                        case "2":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dqid,2)+'0000') as dqmc,";
                            strZ = " group by left(dqid,2)";
                            strP = " order by left(dqid,2) asc";
                            sbWHERE.Append(" and len(dqid)>1");
                            break;
                        case "3":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dqid,4)+'00') as dqmc,";
                            strZ = " group by left(dqid,4)";
                            strP = " order by left(dqid,4) asc";
                            sbWHERE.Append(" and len(dqid)>3");
                            break;
                        case "4":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dqid,6)) as dqmc,";
                            strZ = " group by left(dqid,6)";
                            strP = " order by left(dqid,6) asc";
                            sbWHERE.Append(" and len(dqid)>5");
                            break;
                        case "5":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dqid,9)) as dqmc,";
                            strZ = " group by left(dqid,9)";
                            strP = " order by left(dqid,9) asc";
                            sbWHERE.Append(" and len(dqid)>8");
                            break;
                        case "6":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dqid,12)) as dqmc,";
                            strZ = " group by left(dqid,12)";
                            strP = " order by left(dqid,12) asc";
                            sbWHERE.Append(" and len(dqid)>11");
                            break;
                        case "99":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdwmc(dwid) as dqmc,";
                            strZ = " group by dwid";
                            strP = " order by dwid asc";
                            sbWHERE.Append(" and dwid is not null ");
                            break;
                        default:
                            break;
                    }
                    // A positive count needs both the result text 阳性 and the matching confirmation
                    // flag equal to 1; a screened count only needs a non-null result. Thresholds
                    // are strict, so a record with yz exactly 13 falls into the _29 columns but
                    // not into the _13 ones.
                    string sql = "select " + strTJ + " COUNT(distinct ycfid) as sbsc_zs ,COUNT(distinct case when yz < 13 then ycfid end) as sbsc_zs_13 ,COUNT(distinct case when yz < 29 then ycfid end) as sbsc_zs_29 ,COUNT(distinct case when sbsc_hiv_jg = '阳性' and sbsc_hiv_yxqz = 1 then ycfid end) as sbsc_hiv_yx_zs ,COUNT(distinct case when sbsc_tp_jg = '阳性' and sbsc_tp_yxqz = 1 then ycfid end) as sbsc_tp_yx_zs ,COUNT(distinct case when sbsc_hbsab = '阳性' and sbsc_yg_yxqz = 1 then ycfid end) as sbsc_yg_yx_zs ,COUNT(distinct case when sbsc_hiv_jg is not null then ycfid end) as sbsc_hiv_zs ,COUNT(distinct case when sbsc_hiv_jg is not null and yz < 13 then ycfid end) as sbsc_hiv_zs_13 ,COUNT(distinct case when sbsc_hiv_jg = '阳性' and sbsc_hiv_yxqz = 1 and yz < 13 then ycfid end) as sbsc_hiv_yx_zs_13 ,COUNT(distinct case when sbsc_hiv_jg is not null and yz < 29 then ycfid end) as sbsc_hiv_zs_29 ,COUNT(distinct case when sbsc_hiv_jg = '阳性' and sbsc_hiv_yxqz = 1 and yz < 29 then ycfid end) as sbsc_hiv_yx_zs_29 ,COUNT(distinct case when sbsc_tp_jg is not null then ycfid end) as sbsc_tp_zs ,COUNT(distinct case when sbsc_tp_jg is not null and yz < 13 then ycfid end) as sbsc_tp_zs_13 ,COUNT(distinct case when sbsc_tp_jg = '阳性' and sbsc_tp_yxqz = 1 and yz < 13 then ycfid end) as sbsc_tp_yx_zs_13 ,COUNT(distinct case when sbsc_tp_jg is not null and yz < 29 then ycfid end) as sbsc_tp_zs_29 ,COUNT(distinct case when sbsc_tp_jg = '阳性' and sbsc_tp_yxqz = 1 and yz < 29 then ycfid end) as sbsc_tp_yx_zs_29 ,COUNT(distinct case when sbsc_hbeab is not null then ycfid end) as sbsc_yg_zs ,COUNT(distinct case when sbsc_hbeab is not null and yz < 13 then ycfid end) as sbsc_yg_zs_13 ,COUNT(distinct case when sbsc_hbeab = '阳性' and sbsc_yg_yxqz = 1 and yz < 13 then ycfid end) as sbsc_yg_yx_zs_13 ,COUNT(distinct case when sbsc_hbeab is not null and yz < 29 then ycfid end) as sbsc_yg_zs_29 ,COUNT(distinct case when sbsc_hbeab = '阳性' and sbsc_yg_yxqz = 1 and yz < 29 then ycfid end) as sbsc_yg_yx_zs_29 from " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_tjfx_sbsc where 1=1 " + sbWHERE + strZ + strP + "";
                    DataTable dt = JDBGeneral.DbHelper.Query(sql).Tables[0];
                    dt.Dispose();
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                    _json.Append(JString.DataTableToDataGrid(dt));
                }
            }
            catch (Exception e)
            {
                strMsg = e.Message.ToString().ReplaceAll();
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 分娩登记统计
        /// </summary>
        /// <returns></returns>
        public string GetDeliveryRegistrationReport()
        {
            // Counts deliveries (distinct ckid) and newborns (distinct etid) from one of two views
            // chosen by type. gzqk reads vw_ycf_tjfx_ckqk for outcome, delivery-method and newborn
            // counts; pgc reads vw_ycf_tjfx_ckpgc for counts keyed on the text of sszz. Filters
            // and grouping follow the shared pattern, with an extra dqfl filter.
            try
            {
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_ycf_wcbj_tjfx", "total", ref strCode, ref strMsg))
                {
                    string dqid = (string.IsNullOrEmpty(requst["dqid"]) ? Czy.dqid_xq : requst["dqid"]);
                    string dwid = requst["dwid"];
                    string fmrq = requst["rq"];
                    string tjlx = requst["tjlx"];
                    string type = requst["type"];
                    string strTJ = String.Empty;
                    string strZ = String.Empty;
                    string strP = String.Empty;
                    StringBuilder sbTJ = new StringBuilder();
                    StringBuilder sbZ = new StringBuilder();
                    StringBuilder sbWHERE = new StringBuilder();
                    if (!string.IsNullOrEmpty(fmrq))
                    {
                        string rq1 = (requst["rq"].Split(',').Length > 0) ? requst["rq"].Split(',')[0] : "";
                        string rq2 = (requst["rq"].Split(',').Length > 1) ? requst["rq"].Split(',')[1] : "";
                        if (!string.IsNullOrEmpty(rq1))
                            sbWHERE.Append(" and rq>='" + JString.GMTToLocal(rq1).ToString("yyyy-MM-dd") + "'");
                        if (!string.IsNullOrEmpty(rq2))
                            sbWHERE.Append(" and rq<'" + JString.GMTToLocal(rq2).AddDays(1).ToString("yyyy-MM-dd") + "'");
                    }
                    if (!string.IsNullOrEmpty(dqid))
                    {
                        sbWHERE.Append(" and dqid like '" + SqlText(JString.ShorDqid(dqid)) + "%'");
                    }
                    if (!string.IsNullOrEmpty(dwid))
                    {
                        sbWHERE.Append(" and dwid='" + SqlText(dwid) + "'");
                    }
                    // dqfl selects a fixed combination of the dqfl column and of whether jdyyid
                    // equals jsyyid. Values 0 and 1 test dqfl alone ('是' or '否'), and 2 to 5 also
                    // require equal or unequal unit ids. Other values add nothing.
                    if (!string.IsNullOrEmpty(requst["dqfl"]))
                    {
                        switch (requst["dqfl"])
                        {
                            case "0":
                                sbWHERE.Append(" and dqfl='是'");
                                break;
                            case "1":
                                sbWHERE.Append(" and dqfl='否'");
                                break;
                            case "2":
                                sbWHERE.Append(" and jdyyid=jsyyid and dqfl='是'");
                                break;
                            case "3":
                                sbWHERE.Append(" and jdyyid<>jsyyid and dqfl='是'");
                                break;
                            case "4":
                                sbWHERE.Append(" and jdyyid=jsyyid and dqfl='否'");
                                break;
                            case "5":
                                sbWHERE.Append(" and jdyyid<>jsyyid and dqfl='否'");
                                break;

                        }
                    }
                    switch (tjlx)
                    {
                        case "2":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dqid,2)+'0000') as dqmc,";
                            strZ = " group by left(dqid,2)";
                            strP = " order by left(dqid,2) asc";
                            sbWHERE.Append(" and len(dqid)>1");
                            break;
                        case "3":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dqid,4)+'00') as dqmc,";
                            strZ = " group by left(dqid,4)";
                            strP = " order by left(dqid,4) asc";
                            sbWHERE.Append(" and len(dqid)>3");
                            break;
                        case "4":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dqid,6)) as dqmc,";
                            strZ = " group by left(dqid,6)";
                            strP = " order by left(dqid,6) asc";
                            sbWHERE.Append(" and len(dqid)>5");
                            break;
                        case "5":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dqid,9)) as dqmc,";
                            strZ = " group by left(dqid,9)";
                            strP = " order by left(dqid,9) asc";
                            sbWHERE.Append(" and len(dqid)>8");
                            break;
                        case "6":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dqid,12)) as dqmc,";
                            strZ = " group by left(dqid,12)";
                            strP = " order by left(dqid,12) asc";
                            sbWHERE.Append(" and len(dqid)>11");
                            break;
                        case "99":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdwmc(dwid) as dqmc,";
                            strZ = " group by dwid";
                            strP = " order by dwid asc";
                            sbWHERE.Append(" and dwid is not null ");
                            break;
                        default:
                            break;
                    }
                    string sql = string.Empty;
                    // Mother-level columns count ckid and child-level columns count etid, so a
                    // twin delivery adds 1 to cf_zs but 2 to cf_hc_zs when both children are 存活.
                    // cf_zs_0 to cf_zs_3 split deliveries by whether jdyyid equals dwid and by
                    // dqfl. xse_dtz_zs counts tz below 2500, and xse_zc_zs counts csyz2 from 28 up
                    // to, but not including, 37.
                    if (type == "gzqk")
                    {
                        sql = "select " + strTJ + " COUNT(distinct ckid) as cf_zs ,COUNT(distinct case when jdyyid=dwid and dqfl='是' then ckid end) as cf_zs_0 ,COUNT(distinct case when jdyyid<>dwid and dqfl='是' then ckid end) as cf_zs_1 ,COUNT(distinct case when jdyyid=dwid and dqfl='否' then ckid end) as cf_zs_2 ,COUNT(distinct case when jdyyid<>dwid and dqfl='否' then ckid end) as cf_zs_3 ,COUNT(distinct case when csjj = '存活' then etid end) as cf_hc_zs ,COUNT(distinct case when csjj = '存活' and xb='男' then etid end) as cf_hc_nan_zs ,COUNT(distinct case when csjj = '存活' and xb='女' then etid end) as cf_hc_nv_zs ,COUNT(distinct case when csjj = '存活' and xb<>'男' and xb<>'女' then etid end) as cf_hc_xbbm_zs ,COUNT(distinct case when fmfs like '阴道自然分娩%' then ckid end) as cf_sc_zs ,COUNT(distinct case when fmfs like '%剖宫产%' then ckid end) as cf_pgc_zs ,COUNT(distinct case when fmfs like '%胎头吸引%' then ckid end) as cf_tx_zs ,COUNT(distinct case when fmfs like '%产钳助产%' then ckid end) as cf_cq_zs ,COUNT(distinct case when fmfs like '%臀位助产%' then ckid end) as cf_zc_zs ,COUNT(distinct case when wjqk_qj = '有' then ckid end) as cf_wjqj_zs ,COUNT(distinct case when chcx = 1 then ckid end) as cf_chcx_zs ,COUNT(distinct case when tz < 2500 then etid end) as xse_dtz_zs ,COUNT(distinct case when ts <> '单胎' then ckid end) as cf_dt_zs ,COUNT(distinct case when csjj = '死胎' then etid end) as xse_st_zs ,COUNT(distinct case when csjj = '死产' then etid end) as xse_sc_zs ,COUNT(distinct case when xsesw = 1 then etid end) as xse_sw_zs ,COUNT(distinct case when csqx = 1 then etid end) as xse_csqx_zs ,COUNT(distinct case when xsezx = 1 then etid end) as xse_zx_zs ,COUNT(distinct case when csyz2 >= 28 and csyz2 < 37 then etid end) as xse_zc_zs ,COUNT(distinct case when zz_yy like '%肺炎%' then etid end) as xse_fy_zs ,COUNT(distinct case when pku = 1 then etid end) as xse_sc_pku ,COUNT(distinct case when ch = 1 then etid end) as xse_sc_ch ,COUNT(distinct case when g6pd = 1 then etid end) as xse_sc_g6pd ,COUNT(distinct case when tlsc = 1 then etid end) as xse_sc_tlsc from  " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_tjfx_ckqk where 1=1 " + sbWHERE + strZ + strP + "";
                    }
                    else if (type == "pgc")
                    {
                        // Most columns in this set require the sszz text and csjj = '存活'. LIKE
                        // with % on both sides matches the text anywhere in sszz, so one delivery
                        // can count under several columns. cf_ydssc_zs takes deliveries whose fmfs
                        // matches neither 阴道自然分娩 nor 剖宫产.
                        sql = "select " + strTJ + " COUNT(distinct ckid) as cf_zs ,COUNT(distinct case when csjj = '存活' then etid end) as cf_hc_zs ,COUNT(distinct case when csjj = '存活' and xb = '男' then etid end) as cf_hc_nan_zs ,COUNT(distinct case when csjj = '存活' and xb = '女' then etid end) as cf_hc_nv_zs ,COUNT(distinct case when csjj = '存活' and xb = '性别不明' then etid end) as cf_hc_xbbm_zs ,COUNT(distinct case when fmfs like '阴道自然分娩%' then ckid end) as cf_sc_zs ,COUNT(distinct case when fmfs like '%剖宫产%' then ckid end) as cf_pgc_zs ,COUNT(distinct case when fmfs not like '%阴道自然分娩%' and fmfs not like '%剖宫产%' then ckid end) as cf_ydssc_zs ,COUNT(distinct case when sszz like '%产程异常%' and csjj = '存活' then ckid end) as cf_zz_ccyc_zs ,COUNT(distinct case when sszz like '%骨盆异常%' and csjj = '存活' then ckid end) as cf_zz_gpyc_zs ,COUNT(distinct case when sszz like '%头盆不称%' and csjj = '存活' then ckid end) as cf_zz_tpbc_zs ,COUNT(distinct case when sszz like '%软产道异常%' and csjj = '存活' then ckid end) as cf_zz_rcdyc_zs ,COUNT(distinct case when sszz like '%头位异常%' then ckid end) as cf_zz_twyc_zs ,COUNT(distinct case when sszz like '%臀位%' and csjj = '存活' then ckid end) as cf_zz_tw_zs ,COUNT(distinct case when sszz like '%横位%' and csjj = '存活' then ckid end) as cf_zz_hw_zs ,COUNT(distinct case when sszz like '%巨大儿%' and csjj = '存活' then ckid end) as cf_zz_jde_zs ,COUNT(distinct case when sszz like '%胎儿窘迫%' and csjj = '存活' then ckid end) as cf_zz_tejp_zs ,COUNT(distinct case when sszz like '%多胎妊娠%' and csjj = '存活' then ckid end) as cf_zz_dtrs_zs ,COUNT(distinct case when sszz like '%胎儿宫内生长受限%' and csjj = '存活' then ckid end) as cf_zz_teglszsx_zs ,COUNT(distinct case when sszz like '%脐带因素%' and csjj = '存活' then ckid end) as cf_zz_qdys_zs ,COUNT(distinct case when sszz like '%妊娠期高血压%' and csjj = '存活' then ckid end) as cf_zz_rsqgxy_zs ,COUNT(distinct case when sszz like '%前置胎盘%' and csjj = '存活' then ckid end) as cf_zz_qztp_zs ,COUNT(distinct case when sszz like '%胎盘早剥%' and csjj = '存活' then ckid end) as cf_zz_tpzb_zs ,COUNT(distinct case when sszz like '%羊水因素%' and csjj = '存活' then ckid end) as cf_zz_ysys_zs ,COUNT(distinct case when sszz like '%妊娠期糖尿病%' and csjj = '存活' then ckid end) as cf_zz_rsqtnb_zs ,COUNT(distinct case when sszz like '%肝内胆汁淤积综合征%' and csjj = '存活' then ckid end) as cf_zz_gndzyjzhz_zs ,COUNT(distinct case when sszz like '%子宫破裂%' and csjj = '存活' then ckid end) as cf_zz_zgpl_zs ,COUNT(distinct case when sszz like '%疤痕子宫%' and csjj = '存活' then ckid end) as cf_zz_bhzg_zs ,COUNT(distinct case when sszz like '%引产失败%' and csjj = '存活' then ckid end) as cf_zz_ycsb_zs ,COUNT(distinct case when sszz like '%高龄产妇%' and csjj = '存活' then ckid end) as cf_zz_glcf_zs ,COUNT(distinct case when sszz like '%子宫畸形%' and csjj = '存活' then ckid end) as cf_zz_zgjx_zs ,COUNT(distinct case when sszz like '%社会因素%' and csjj = '存活' then ckid end) as cf_zz_shys_zs from  " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_tjfx_ckpgc where 1=1 " + sbWHERE + strZ + strP + "";
                    }
                    DataTable dt = JDBGeneral.DbHelper.Query(sql).Tables[0];
                    dt.Dispose();
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                    _json.Append(JString.DataTableToDataGrid(dt));
                }
            }
            catch (Exception e)
            {
                strMsg = e.Message.ToString().ReplaceAll();
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }


        /// <summary>
        /// 高危管理及高危孕产妇统计
        /// </summary>
        /// <returns></returns>
        public string GetHighRiskReport()
        {
            // Serves three variants chosen by type. gwga lists individual records from
            // vw_ycf_gwycf_gab and adds newborn marks, gwgl_1 aggregates figures from
            // vw_gwycf_tjfx_gltj_1, and gwgl_2 aggregates coded factors from vw_gwycf_tjfx_gwys.
            // The date range acts as a WHERE filter for gwga but only sets the window inside CASE
            // expressions for the aggregates.
            try
            {
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_ycf_wcbj_tjfx", "total", ref strCode, ref strMsg))
                {
                    //地区
                    string dqid = (string.IsNullOrEmpty(requst["dqid"]) ? JString.GetRegionIdByLevel(Czy.czyjb, Czy.dqid) : requst["dqid"]);
                    //单位
                    string dwid = requst["dwid"];
                    //日期
                    string fmrq = requst["rq"];
                    //高危原因
                    string gwys = requst["gwys"];
                    //高危等级
                    string gwtopcolor = requst["gwtopcolor"];
                    //统计类型
                    string tjlx = requst["tjlx"];
                    //分类
                    string type = requst["type"];
                    //地区类型：hkdz常驻、jtzz居住、gldz单位
                    string dqlx = requst["dqlx"];
                    //统计和分析
                    string strTJ = string.Empty;
                    string strZ = string.Empty;
                    string strP = string.Empty;
                    StringBuilder sbQUERY = new StringBuilder();
                    StringBuilder sbWHERE = new StringBuilder();
                    StringBuilder sbGABGJ = new StringBuilder();

                    // Default window when no rq is given: from one month before now up to tomorrow
                    // as an exclusive bound, so today is included. Only the CASE windows of the
                    // aggregate types use these strings.
                    DateTime now = DateTime.Now;
                    string rq1 = now.AddMonths(-1).ToString("yyyy-MM-dd");
                    string rq2 = now.AddDays(1).ToString("yyyy-MM-dd");
                    if (!string.IsNullOrEmpty(fmrq))
                    {
                        string fmrq1 = (requst["rq"].Split(',').Length > 0) ? requst["rq"].Split(',')[0] : "";
                        string fmrq2 = (requst["rq"].Split(',').Length > 1) ? requst["rq"].Split(',')[1] : "";
                        // For gwga the requested range becomes a WHERE filter on rq. rq1 and rq2
                        // keep their defaults, but the gwga query does not read them.
                        if (type == "gwga")
                        {
                            if (!string.IsNullOrEmpty(fmrq1))
                            {
                                sbQUERY.Append(" and rq>='" + JString.GMTToLocal(fmrq1).ToString("yyyy-MM-dd") + "'");
                            }
                            if (!string.IsNullOrEmpty(fmrq2))
                            {
                                sbQUERY.Append(" and rq<'" + JString.GMTToLocal(fmrq2).AddDays(1).ToString("yyyy-MM-dd") + "'");
                            }
                        }
                        else
                        {
                            // For the aggregate types the requested range replaces the default
                            // window instead of filtering rows, so totals such as gw_zs or yf_zs
                            // cover every matching record regardless of date. Only pieces that are
                            // present replace a default: a range without an end keeps tomorrow as
                            // the upper bound.
                            if (!string.IsNullOrEmpty(fmrq1))
                                rq1 = JString.GMTToLocal(fmrq1).ToString("yyyy-MM-dd");
                            if (!string.IsNullOrEmpty(fmrq2))
                                rq2 = JString.GMTToLocal(fmrq2).AddDays(1).ToString("yyyy-MM-dd");
                        }
                    }
                    if (!string.IsNullOrEmpty(dwid))
                    {
                        sbQUERY.Append(" and dwid='" + SqlText(dwid) + "'");
                    }
                    // gwys matches as a substring anywhere in the gwys column, while gwtopcolor
                    // must match exactly.
                    if (!string.IsNullOrEmpty(gwys))
                    {
                        sbQUERY.Append(" and gwys like '%" + SqlText(gwys) + "%'");
                    }
                    if (!string.IsNullOrEmpty(gwtopcolor))
                    {
                        sbQUERY.Append(" and gwtopcolor ='" + SqlText(gwtopcolor) + "'");
                    }
                    // The tjlx grouping is the same as in the other reports. gwga later replaces
                    // strP and appends neither strZ nor strTJ, so for gwga only the chosen level's
                    // len(dqid) filter takes effect.
                    switch (tjlx)
                    {
                        case "2":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dqid,2)+'0000') as dqmc,";
                            strZ = " group by left(dqid,2)";
                            strP = " order by left(dqid,2) asc";
                            sbQUERY.Append(" and len(dqid)>1");
                            break;
                        case "3":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dqid,4)+'00') as dqmc,";
                            strZ = " group by left(dqid,4)";
                            strP = " order by left(dqid,4) asc";
                            sbQUERY.Append(" and len(dqid)>3");
                            break;
                        case "4":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dqid,6)) as dqmc,";
                            strZ = " group by left(dqid,6)";
                            strP = " order by left(dqid,6) asc";
                            sbQUERY.Append(" and len(dqid)>5");
                            break;
                        case "5":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dqid,9)) as dqmc,";
                            strZ = " group by left(dqid,9)";
                            strP = " order by left(dqid,9) asc";
                            sbQUERY.Append(" and len(dqid)>8");
                            break;
                        case "6":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dqid,12)) as dqmc,";
                            strZ = " group by left(dqid,12)";
                            strP = " order by left(dqid,12) asc";
                            sbQUERY.Append(" and len(dqid)>11");
                            break;
                        case "99":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdwmc(dwid) as dqmc,";
                            strZ = " group by dwid";
                            strP = " order by dwid asc";
                            sbQUERY.Append(" and dwid is not null ");
                            break;
                        default:
                            break;
                    }
                    // dqlx decides which region column the dqid prefix applies to: hkdz, jtzz and
                    // gldz each test one column, or accepts a match in any of the three, and and
                    // requires all three. With no dqlx or any other value, dqid is computed but no
                    // region filter is added.
                    switch (dqlx)
                    {
                        case "hkdz":
                            sbQUERY.Append(" and hkdz_dqid like '" + SqlText(JString.ShorDqid(dqid)) + "%'");
                            break;
                        case "jtzz":
                            sbQUERY.Append(" and jtzz_dqid like '" + SqlText(JString.ShorDqid(dqid)) + "%'");
                            break;
                        case "gldz":
                            sbQUERY.Append(" and dqid like '" + SqlText(JString.ShorDqid(dqid)) + "%'");
                            break;
                        case "or":
                            sbQUERY.Append(" and (hkdz_dqid like '" + SqlText(JString.ShorDqid(dqid)) + "%' or jtzz_dqid like '" + SqlText(JString.ShorDqid(dqid)) + "%' or dqid like '" + SqlText(JString.ShorDqid(dqid)) + "%' )");
                            break;
                        case "and":
                            sbQUERY.Append(" and hkdz_dqid like '" + SqlText(JString.ShorDqid(dqid)) + "%' and jtzz_dqid like '" + SqlText(JString.ShorDqid(dqid)) + "%' and dqid like '" + SqlText(JString.ShorDqid(dqid)) + "%' ");
                            break;
                    }
                    string sql = string.Empty;
                    // gwga returns raw view rows, newest rq first, with the ordering below
                    // replacing the level ordering.
                    if (type == "gwga")
                    {
                        strP = " order by rq desc ";

                        sql = "select * from " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_gwycf_gab where 1=1 " + sbQUERY.ToString() + strP + "";
                    }
                    else if (type == "gwgl_1")
                    {
                        
                        // Counts run over gwycfid, ycfid or etid depending on whether a figure
                        // concerns the record, the mother or the child. Home-region columns
                        // compare the first 2, 4 or 6 characters of hkdz_dqid with the operator's
                        // dqid, which therefore needs at least six characters. Columns involving
                        // zgsj, gwjdrq or fmsj use rq1 inclusive and rq2 exclusive.
                        sql = "select " + strTJ + " COUNT(distinct gwycfid) as gw_zs ,COUNT(distinct case when ja = 1 then gwycfid end) as gw_ja_zs ,COUNT(distinct case when dwid is not null then gwycfid end) as gw_gl_zs ,COUNT(distinct case when LEFT(hkdz_dqid, 2) <> '" + Czy.dqid.Substring(0, 2) + "' then gwycfid end) as gw_wsheng_zs ,COUNT(distinct case when LEFT(hkdz_dqid, 2) = '" + Czy.dqid.Substring(0, 2) + "' then gwycfid end) as gw_bsheng_zs ,COUNT(distinct case when LEFT(hkdz_dqid, 4) = '" + Czy.dqid.Substring(0, 4) + "' then gwycfid end) as gw_bshi_zs ,COUNT(distinct case when LEFT(hkdz_dqid, 6) = '" + Czy.dqid.Substring(0, 6) + "' then gwycfid end) as gw_bxian_zs ,COUNT(distinct case when dwid is not null and gwtopcolor = 'yellow' then gwycfid end) as gw_gl_xiang_zs ,COUNT(distinct case when dwid is not null and gwtopcolor = 'orange' then gwycfid end) as gw_gl_xian_zs ,COUNT(distinct case when dwid is not null and(gwtopcolor = 'red' or gwtopcolor = 'purple') then gwycfid end) as gw_gl_shi_zs ,COUNT(distinct case when zg = 1 and zgsj >= '" + rq1 + "' and zgsj < '" + rq2 + "' and zgsm = '解除' then gwycfid end) as gw_hdys_zg_jc_zs ,COUNT(distinct case when zg = 1 and zgsj >= '" + rq1 + "' and zgsj < '" + rq2 + "' and zgsm = '好转' then gwycfid end) as gw_hdys_zg_hz_zs ,COUNT(distinct case when zg = 0 then gwycfid end) as gw_hdys_zg_cz_zs ,COUNT(distinct case when zg = 1 and zgsj >= '" + rq1 + "' and zgsj < '" + rq2 + "' and zgsm = '加重' then gwycfid end) as gw_hdys_zg_jz_zs ,COUNT(distinct case when gwjdrq >= '" + rq1 + "' and gwjdrq < '" + rq2 + "' then gwycfid end) as gw_jd_zs ,COUNT(distinct case when fmsj >= '" + rq1 + "' and fmsj < '" + rq2 + "' and(csddfl = '省(地、市)级医院' or csddfl = '区县级医院' or csddfl = '街道(乡镇)卫生院' or csddfl = '村接生室') then gwycfid end) as gw_fm_zy_zs ,COUNT(distinct case when fmsj >= '" + rq1 + "' and fmsj < '" + rq2 + "' and(csddfl = '家中' or csddfl = '途中' or csddfl = '不详') then gwycfid end) as gw_fm_wzy_zs ,COUNT(distinct case when fmsj >= '" + rq1 + "' and fmsj < '" + rq2 + "' and csddfl = '省(地、市)级医院' then gwycfid end) as gw_fm_zy_3_zs ,COUNT(distinct case when fmsj >= '" + rq1 + "' and fmsj < '" + rq2 + "' and csddfl = '区县级医院' then gwycfid end) as gw_fm_zy_4_zs ,COUNT(distinct case when fmsj >= '" + rq1 + "' and fmsj < '" + rq2 + "' and(csddfl = '街道(乡镇)卫生院' or csddfl = '村接生室') then gwycfid end) as gw_fm_zy_5_zs ,COUNT(distinct case when fmsj >= '" + rq1 + "' and fmsj < '" + rq2 + "' and(csddfl like '%民营%') then gwycfid end) as gw_fm_zy_my_zs ,COUNT(distinct case when fmsj >= '" + rq1 + "' and fmsj < '" + rq2 + "' and(fmfs like '阴道自然分娩%') then gwycfid end) as gw_fmfs_sc_zs ,COUNT(distinct case when fmsj >= '" + rq1 + "' and fmsj < '" + rq2 + "' and(fmfs like '%剖宫产%') then gwycfid end) as gw_fmfs_pgc_zs ,COUNT(distinct case when fmsj >= '" + rq1 + "' and fmsj < '" + rq2 + "' and(fmfs not like '阴道自然分娩%' and fmfs not like '%剖宫产%') then gwycfid end) as gw_fmfs_ydssc_zs ,COUNT(distinct case when fmsj >= '" + rq1 + "' and fmsj < '" + rq2 + "' and fmzg = '死亡' then ycfid end) as gw_fm_sw_zs ,COUNT(distinct case when fmsj >= '" + rq1 + "' and fmsj < '" + rq2 + "' and csjj = '存活' then etid end) as gw_fm_hc_zs ,COUNT(distinct case when fmsj >= '" + rq1 + "' and fmsj < '" + rq2 + "' and csjj <> '存活' then etid end) as gw_fm_stsc_zs ,COUNT(distinct case when fmsj >= '" + rq1 + "' and fmsj < '" + rq2 + "' and xsesw = 1 then etid end) as gw_fm_xsesw_zs ,COUNT(distinct case when fmsj >= '" + rq1 + "' and fmsj < '" + rq2 + "' and csqx = 1 then etid end) as gw_fm_csqx_zs ,COUNT(distinct case when fmsj >= '" + rq1 + "' and fmsj < '" + rq2 + "' and wjqk_qj = '有' then ycfid end) as gw_fm_wjqj_zs ,COUNT(distinct case when fmsj >= '" + rq1 + "' and fmsj < '" + rq2 + "' and zz = '有' then ycfid end) as gw_fm_zz_zs ,COUNT(distinct case when fmsj >= '" + rq1 + "' and fmsj < '" + rq2 + "' and zz_sw = '是' then ycfid end) as gw_fm_zzsw_zs from " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.vw_gwycf_tjfx_gltj_1 where 1=1 " + sbQUERY.ToString() + strZ + strP + "";
                    }
                    else if (type == "gwgl_2")
                    {
                        // yf_gw_fm_zs counts expected delivery dates from the range's last day
                        // (the day before rq2) up to one month later. The upper bound is written
                        // with DateTime.ToString() in the server culture.
                        sql = "select " + strTJ + " COUNT(distinct case when ckdj = 0 and ja=0 then ycfid end) as yf_zs ,COUNT(distinct case when ckdj = 0 and ja=0 and jdrq >= '" + rq1 + "' and jdrq < '" + rq2 + "' then ycfid end) as yf_xz_zs ,COUNT(distinct case when ckdj = 0 and ja=0 and gwja = 0 and gwycfid is not null then ycfid end) as yf_gw_zs ,COUNT(distinct case when ckdj = 0 and ja=0 and gwja = 0 and gwycfid is not null and jdrq >= '" + rq1 + "' and jdrq < '" + rq2 + "' then ycfid end) as yf_gw_xz_zs ,COUNT(distinct case when ckdj = 0 and ja=0 and gwja = 0 and gwycfid is not null and jdrq >= '" + rq1 + "' and jdrq < '" + rq2 + "' and(gwtopcolor = 'red' or gwtopcolor = 'purple') then ycfid end) as yf_tsgw_xz_zs ,COUNT(distinct case when ckdj = 0 and ja=0 and gwja = 0 and gwycfid is not null and ycq >= '" + Convert.ToDateTime(rq2).AddDays(-1).ToString("yyyy-MM-dd") + "' and ycq < '" + Convert.ToDateTime(rq2).AddDays(-1).AddMonths(1).ToString() + "' then ycfid end) as yf_gw_fm_zs ,COUNT(distinct case when gdys = 1 then gwycfid end) as gd_ol_zs ,count(distinct case when gd = 1 then gwycfid end) as gd_zs ,COUNT(distinct case when dm_f = '100' then gwycfid end) as gd_nlys_zs ,COUNT(distinct case when dm = '10103' then gwycfid end) as gd_bmiys_zs ,COUNT(distinct case when(dm = '10105' or dm = '10106') then gwycfid end) as gd_jxys_zs ,COUNT(distinct case when(dm = '200') then gwycfid end) as gd_lcys_zs ,COUNT(distinct case when(dm = '201' or dm = '202') then gwycfid end) as gd_zcys_zs ,COUNT(distinct case when(dm = '212' or dm = '50202') then gwycfid end) as gd_bhzgys_zs ,COUNT(distinct case when((dm = '212' or dm = '50202') and dm_f = '50205') then gwycfid end) as gd_bhzgys_2_zs ,COUNT(distinct case when((dm = '212' or dm = '50202') and dm_f = '50205') and zgsm = '解除' then gwycfid end) as gd_bhzgys_jc_zs ,COUNT(distinct case when(dm = '216') then gwycfid end) as gd_fzszys_zs ,count(distinct case when gd = 0 then gwycfid end) as hd_zs ,COUNT(distinct case when(dm = '6020101' or dm = '6020102'or dm = '6020201'or dm = '6020102'or dm = '602030101'or dm = '602030106') then gwycfid end) as hd_tnbys_zs ,COUNT(distinct case when(dm = '6020204'or dm = '6020302'or dm = '602030200'or dm = '6020303') then gwycfid end) as hd_jzxys_zs ,COUNT(distinct case when(dm = '50104'or dm = '60403') and fxyz2 < 20 then gwycfid end) as hd_zqgxyys_zs ,COUNT(distinct case when(dm = '50104'or dm = '60403') and fxyz2 >= 20 then gwycfid end) as hd_hqgxyys_zs ,COUNT(distinct case when(dm = '50208') then gwycfid end) as hd_qqzxys_zs ,COUNT(distinct case when(dm = '50207') then gwycfid end) as hd_zxys_zs ,COUNT(distinct case when(dm = '50106' or dm = '50204' or dm = '50303' or dm = '50304') then gwycfid end) as hd_qztpys_zs ,COUNT(distinct case when(dm = '50303') then gwycfid end) as hd_xxxqztpys_zs ,COUNT(distinct case when(dm = '50304') then gwycfid end) as hd_tpzbys_zs ,COUNT(distinct case when(dm = '6050101' or dm = '6050201' or dm = '6050301' or dm = '6050303') then gwycfid end) as hd_pxys_zs ,COUNT(distinct case when(dm = '6050102' or dm = '6050202' or dm = '6050302') then gwycfid end) as hd_xxbys_zs ,COUNT(distinct case when(dm = '6050203' or dm = '6050204' or dm = '605020401' or dm = '605020402' or dm = '605020403' or dm = '605020404' or dm = '605020405' or dm = '6050303' or dm = '6050304' or dm = '6050306' or dm = '6050307') then gwycfid end) as hd_qtxyxtys_zs ,COUNT(distinct case when(dm = '60001' or dm = '6000101' or dm = '6000202' or dm = '6000306' or dm = '6000311' or dm = '602030201') then gwycfid end) as hd_xzbys_zs ,COUNT(distinct case when(dm = '50111' or dm = '602030203' or dm = '6030201' or dm = '603020201' or dm = '6030302' or dm = '705') then gwycfid end) as hd_hdxgbys_zs ,COUNT(distinct case when(dm = '6020203' or dm = '602030101' or dm = '60401' or dm = '60402' or dm = '60403' or dm = '605020405' or dm = '60701' or dm = '60702' or dm = '60703') then gwycfid end) as hd_szjbys_zs ,COUNT(distinct case when(dm = '60701' or dm = '60702' or dm = '60703') then gwycfid end) as hd_hblcys_zs ,0 as hd_qtmyxtys_zs ,COUNT(distinct case when(dm = '80201') then gwycfid end) as hd_zzys_zs ,COUNT(distinct case when(dm = '6060101' or dm = '6060204' or dm = '6060302') then gwycfid end) as hd_dxys_zs ,COUNT(distinct case when(dm = '50107') then gwycfid end) as hd_twycys_zs ,COUNT(distinct case when(dm = '50102' or dm = '50201') then gwycfid end) as hd_dtrsys_zs ,COUNT(distinct case when(dm = '704') then gwycfid end) as hd_hivys_zs ,COUNT(distinct case when(dm = '701') then gwycfid end) as hd_tpys_zs ,COUNT(distinct case when(dm = '50107') then gwycfid end) as hd_ygys_zs ,COUNT(distinct case when(dm = '705' or dm = '707' or dm = '708' or dm = '709') then gwycfid end) as hd_qtcrbys_zs from " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.vw_gwycf_tjfx_gwys where 1=1 " + sbQUERY.ToString() + strZ + strP + "";
                    }
                    // One query call serves all three types; the branch below only decides how the
                    // table becomes JSON.
                    DataTable dt = JDBGeneral.DbHelper.Query(sql).Tables[0];
                    dt.Dispose();
                    if (type == "gwga")
                    {
                        // For gwga the table is round-tripped through JSON so that fields can be
                        // added to each row. Each row must carry ckid, cjcs, cjcs_13 and fscs.
                        // Convert.ToInt32 throws on non-numeric text, which sends the whole
                        // request to the catch block.
                        JArray data = JArray.Parse(JGeneral.JsonHelper.SerializeObject(dt));
                        int num = 1;
                        foreach (JObject item in data)
                        {
                            // xh is a running number starting at 1, following the newest-first
                            // order of the query.
                            item.Add("xh", num);
                            string ycfid = item["ycfid"].ToString();
                            string ckid = item["ckid"].ToString();
                            int cjcs = Convert.ToInt32(item["cjcs"]);
                            int cjcs_13 = Convert.ToInt32(item["cjcs_13"]);
                            int fscs = Convert.ToInt32(item["fscs"]);
                            string xtgl = "";
                            string csjj_hc = "";
                            string csjj_st = "";
                            string csjj_sc = "";
                            string csjj_xsesw = "";
                            string csjj_qj = "";
                            // xtgl gets a check mark only when all three conditions hold, for
                            // example cjcs=5, cjcs_13=1 and fscs=1. cjcs=4 with the others
                            // positive gives an empty string.
                            if (cjcs >= 5 && cjcs_13 > 0 && fscs > 0)
                            {
                                xtgl = "√";
                            }
                            item["xtgl"] = xtgl;
                            //出生
                            List<NewbornRecord> xsedj = DataAccess.bSjycfckxsedj.GetModelFilter(Czy.yhid, " and ckid='" + ckid + "'");
                            // One lookup per row by ckid. Each newborn adds a mark to at most one
                            // field, chosen by the order of the else-if chain: csjj values 存活, 死胎
                            // and 死产 first, then the xsesw flag, then csqx. A 存活 newborn with csqx
                            // set therefore marks only csjj_hc.
                            foreach (NewbornRecord model in xsedj)
                            {
                                if (model.csjj == "存活")
                                {
                                    csjj_hc += "√/";
                                }
                                else if (model.csjj == "死胎")
                                {
                                    csjj_st += "√/";
                                }
                                else if (model.csjj == "死产")
                                {
                                    csjj_sc += "√/";
                                }
                                else if (model.xsesw)
                                {
                                    csjj_xsesw += "√/";
                                }
                                else if (model.csqx)
                                {
                                    csjj_qj += "√/";
                                }
                            }
                            // Marks are joined with slashes while collecting, so twins both 存活
                            // give '√/√', and trimming removes the last separator. A row without
                            // newborn records gets empty strings in all five fields.
                            item["csjj_hc"] = csjj_hc.TrimEnd('/');
                            item["csjj_st"] = csjj_st.TrimEnd('/');
                            item["csjj_sc"] = csjj_sc.TrimEnd('/');
                            item["csjj_xsesw"] = csjj_xsesw.TrimEnd('/');
                            item["csjj_csqx"] = csjj_qj.TrimEnd('/');


                            num += 1;
                        }
                        // The enriched rows are wrapped as total plus rows, the same shape as grid
                        // JSON. total is the number of rows returned, not a separate database
                        // count.
                        JObject jObject = new JObject();
                        jObject.Add("total", data.Count);
                        jObject.Add("rows", data);
                        _json.Append(JsonHelper.SerializeObject(jObject));
                    }
                    else
                    {
                        // Aggregate types go through DataTableToDataGrid directly.
                        _json.Append(JString.DataTableToDataGrid(dt));
                    }
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                }
            }
            catch (Exception e)
            {
                strMsg = e.Message.ToString().ReplaceAll();
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 分娩登记DBF导出
        /// </summary>
        /// <returns></returns>
        public string fmdjDbfExport()
        {
            // Writes the operator's own unit's delivery records to a DBF file. Rows from
            // vw_ycf_fmdj_dbf are converted to JSON, their CF_GWYS code and per-newborn fields are
            // filled in, signer details from the request are added, and
            // JGeneral.DBFHelper.FmjlDBFCreat writes the file. The payload is only the returned
            // path under url.
            try
            {
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_ycf_wcbj_tjfx", "total", ref strCode, ref strMsg))
                {
                    string JG_DWFZR = requst["JG_DWFZR"];
                    string JG_TBR = requst["JG_TBR"];
                    string JG_LXDH = requst["JG_LXDH"];
                    string fmrq = requst["fmrq"];
                    StringBuilder sbWHERE = new StringBuilder();
                    // The unit always comes from the operator's dwid, not from the request, and is
                    // compared with jsyyid. The date range uses the fmrq key and filters fmsj.
                    sbWHERE.Append(" and jsyyid='" + Czy.dwid + "'");

                    if (!string.IsNullOrEmpty(fmrq))
                    {
                        string rq1 = (requst["fmrq"].Split(',').Length > 0) ? requst["fmrq"].Split(',')[0] : "";
                        string rq2 = (requst["fmrq"].Split(',').Length > 1) ? requst["fmrq"].Split(',')[1] : "";
                        if (!string.IsNullOrEmpty(rq1))
                            sbWHERE.Append(" and fmsj>='" + JString.GMTToLocal(rq1).ToString("yyyy-MM-dd") + "'");
                        if (!string.IsNullOrEmpty(rq2))
                            sbWHERE.Append(" and fmsj<'" + JString.GMTToLocal(rq2).AddDays(1).ToString("yyyy-MM-dd") + "'");
                    }
                    // Rows are ordered by fmsj ascending, which fixes their order in the export
                    // file.
                    DataTable dt1 = JDBGeneral.DbHelper.Query("select * from " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_fmdj_dbf where 1=1 " + sbWHERE.ToString() + " order by fmsj asc").Tables[0];
                    JArray data = new JArray();
                    DataTable dt2 = new DataTable();
                    if (dt1.Rows.Count > 0)
                    {
                        data = JArray.Parse(JGeneral.JsonHelper.SerializeObject(dt1));
                        foreach (JObject item in data)
                        {

                            // CF_GWYS values other than 1 are mapped from colour names to codes:
                            // yellow 2, orange 3, red 4, purple 5. Any other value, including an
                            // empty one, also becomes 2, and a value of 1 is kept unchanged.
                            if (item["CF_GWYS"].ToString() != "1")
                            {
                                switch (item["CF_GWYS"].ToString())
                                {
                                    case "yellow":
                                        item["CF_GWYS"] = "2";
                                        break;
                                    case "orange":
                                        item["CF_GWYS"] = "3";
                                        break;
                                    case "red":
                                        item["CF_GWYS"] = "4";
                                        break;
                                    case "purple":
                                        item["CF_GWYS"] = "5";
                                        break;
                                    default:
                                        item["CF_GWYS"] = "2";
                                        break;
                                }
                            }
                            // For each delivery, its newborn rows with zt=0 are fetched and
                            // recoded in SQL. xb 男 becomes 1, 女 becomes 2 and anything else 9;
                            // csjj containing 死胎, 死产 or 死亡 becomes 2, else 1. aspf_zf is clamped
                            // to 1..10 with null as 5, so -3 gives 1 and 12 gives 10.
                            dt2 = JDBGeneral.DbHelper.Query("select case when xb='男' then '1' when xb='女' then '2' else '9' end as xb,case when csjj like '%死胎%' or csjj like '%死产%' or csjj like '%死亡%' then '2' else '1' end as csjj ,case when aspf_zf is null then 5 when aspf_zf<0 then 1 when aspf_zf>10 then 10 else aspf_zf end as aspf_cs from " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_ck_xsedj  where zt=0 and ckid='" + item["ckid"] + "'").Tables[0];
                            // Exactly four slots are written for every delivery, so each row
                            // carries the same FM_XB1..4, FM_RSJJ1..4 and FM_PF1..4 fields. Slots
                            // without a newborn get empty strings, and newborns beyond the fourth
                            // are not exported. The newborn query has no ORDER BY, so slot order
                            // is whatever order the database returns.
                            for (int i = 0; i < 4; i++)
                            {
                                if (dt2.Rows.Count > i)
                                {
                                    item.Add("FM_XB" + (i + 1), dt2.Rows[i]["xb"].ToString());
                                    item.Add("FM_RSJJ" + (i + 1), dt2.Rows[i]["csjj"].ToString());
                                    item.Add("FM_PF" + (i + 1), dt2.Rows[i]["aspf_cs"].ToString());
                                }
                                else
                                {
                                    item.Add("FM_XB" + (i + 1), "");
                                    item.Add("FM_RSJJ" + (i + 1), "");
                                    item.Add("FM_PF" + (i + 1), "");
                                }
                            }
                            // Signer fields are copied unchanged from the request and may be null.
                            // JG_BCRQ is the server's current date.
                            item.Add("JG_DWFZR", JG_DWFZR);
                            item.Add("JG_TBR", JG_TBR);
                            item.Add("JG_LXDH", JG_LXDH);
                            item.Add("JG_BCRQ", DateTime.Now.ToString("yyyy-MM-dd"));
                        }
                        // The DBF helper receives the unit id, a name built from N052_ and the
                        // unit name, the prepared rows and the request.
                        string filePath = JGeneral.DBFHelper.FmjlDBFCreat(Czy.dwid, "N052_" + Czy.dwmc, data, requst);
                        // The object is written with a trailing comma, which the TrimEnd(',') at
                        // the return strips.
                        _json.AppendFormat("{{\"url\":\"{0}\"}},", filePath);
                        strCode = StatusCode._200;
                        strMsg = "数据获取成功";
                    }
                    else
                    {
                        // With no rows no file is produced, and strCode keeps its non-success
                        // value.
                        strMsg = "没有找到分娩数据";
                    }

                }
            }
            catch (Exception e)
            {
                strMsg = e.Message.ToString().ReplaceAll();
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 围产保健工作情况统计
        /// </summary>
        /// <returns></returns>
        public string GetCompletionStatusReport()
        {
            // Delegates the statistic to the stored procedure proc_ycf_wcbjgzqk and returns its
            // first table as grid JSON; this method only prepares the parameters.
            try
            {
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_ycf_wcbj_tjfx", "total", ref strCode, ref strMsg))
                {
                    // A request dqid passes through JString.ShorDqid, while the fallback
                    // Czy.dqid_xq is used as it is.
                    string dqid = (string.IsNullOrEmpty(requst["dqid"]) ? Czy.dqid_xq : JString.ShorDqid(requst["dqid"]));
                    string dwid = requst["dwid"];
                    string rq = requst["rq"];
                    string tjlx = requst["tjlx"];

                    // Without rq both bounds are today's date. With rq the start is used as is and
                    // the end is moved forward one day, as in the other reports; both pieces are
                    // converted without an emptiness check.
                    string date1 = DateTime.Now.ToString("yyyy-MM-dd");
                    string date2 = DateTime.Now.ToString("yyyy-MM-dd");
                    if (!string.IsNullOrEmpty(rq))
                    {
                        string fmrq1 = (requst["rq"].Split(',').Length > 0) ? requst["rq"].Split(',')[0] : "";
                        string fmrq2 = (requst["rq"].Split(',').Length > 1) ? requst["rq"].Split(',')[1] : "";

                        date1 = JString.GMTToLocal(fmrq1).ToString("yyyy-MM-dd");
                        date2 = JString.GMTToLocal(fmrq2).AddDays(1).ToString("yyyy-MM-dd");

                    }
                    // Parameters are passed by position as quoted strings: yhid, region, unit,
                    // start, end and tjlx. Request-derived text goes through SqlText, and dates
                    // are already formatted yyyy-MM-dd.
                    DataTable dt2 = JDBGeneral.DbHelper.Query("exec " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.proc_ycf_wcbjgzqk '" + Czy.yhid + "','" + SqlText(dqid) + "','" + SqlText(dwid) + "','" + date1 + "','" + date2 + "','" + SqlText(tjlx) + "'").Tables[0];
                    dt2.Dispose();
                    _json.Append(JString.DataTableToDataGrid(dt2));

                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                }
            }
            catch (Exception e)
            {
                strMsg = e.Message.ToString().ReplaceAll();
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 出生医学证明签发情况
        /// </summary>
        /// <returns></returns>
        public string GetCertificateIssueReport()
        {
            // Counts admissions, live births by sex and certificates issued by type. It joins the
            // unit, admission, delivery and newborn tables and left-joins certificate issues.
            // Delivery filters go into the WHERE clause, while certificate filters go into the
            // LEFT JOIN condition, so restricting certificates never removes births from the
            // counts.
            try
            {
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_ycf_wcbj_tjfx", "total", ref strCode, ref strMsg))
                {
                    string dqid = (string.IsNullOrEmpty(requst["dqid"]) ? Czy.dqid_xq : JString.ShorDqid(requst["dqid"]));
                    string dwid = requst["dwid"];
                    string qfrq = requst["qfrq"];
                    string fmrq = requst["fmsj"];
                    string zmlx = requst["zmlx"];
                    string tjlx = requst["tjlx"];
                    // The delivery range defaults to today for both bounds when fmsj is absent.
                    // The issue range defaults to empty strings, and then adds no condition.
                    string fmdate = DateTime.Now.ToString("yyyy-MM-dd");
                    string fmdate2 = DateTime.Now.ToString("yyyy-MM-dd");
                    string qfdate = string.Empty;
                    string qfdate2 = string.Empty;
                    if (!string.IsNullOrEmpty(fmrq))
                    {
                        string fmrq1 = (requst["fmsj"].Split(',').Length > 0) ? requst["fmsj"].Split(',')[0] : "";
                        string fmrq2 = (requst["fmsj"].Split(',').Length > 1) ? requst["fmsj"].Split(',')[1] : "";
                        fmdate = JString.GMTToLocal(fmrq1).ToString("yyyy-MM-dd");
                        fmdate2 = JString.GMTToLocal(fmrq2).AddDays(1).ToString("yyyy-MM-dd");
                    }
                    if (!string.IsNullOrEmpty(qfrq))
                    {
                        string qfrq1 = (requst["qfrq"].Split(',').Length > 0) ? requst["qfrq"].Split(',')[0] : "";
                        string qfrq2 = (requst["qfrq"].Split(',').Length > 1) ? requst["qfrq"].Split(',')[1] : "";
                        qfdate = JString.GMTToLocal(qfrq1).ToString("yyyy-MM-dd");
                        qfdate2 = JString.GMTToLocal(qfrq2).AddDays(1).ToString("yyyy-MM-dd");
                    }
                    StringBuilder sbWHERE = new StringBuilder();
                    StringBuilder sbWHERE2 = new StringBuilder();
                    // zmlx and qfrq conditions collect in sbWHERE2, which is spliced right after
                    // the LEFT JOIN's ON condition further down.
                    if (!string.IsNullOrEmpty(zmlx))
                    {
                        sbWHERE2.Append(" and qf.zmlx='" + SqlText(zmlx) + "'");
                    }
                    if (!string.IsNullOrEmpty(qfdate))
                    {
                        sbWHERE2.Append(" and qf.qfrq>='" + qfdate + "'");
                    }
                    if (!string.IsNullOrEmpty(qfdate2))
                    {
                        sbWHERE2.Append(" and qf.qfrq<'" + qfdate2 + "'");
                    }
                    if (!string.IsNullOrEmpty(dwid))
                    {
                        sbWHERE.Append(" and fmdj.jsyyid='" + SqlText(dwid) + "'");
                    }
                    if (!string.IsNullOrEmpty(dqid))
                    {
                        sbWHERE.Append(" and dwdm.dqid like '" + SqlText(JString.ShorDqid(dqid)) + "%'");
                    }
                    if (!string.IsNullOrEmpty(fmdate))
                    {
                        sbWHERE.Append(" and fmdj.fmsj>='" + fmdate + "'");
                    }
                    if (!string.IsNullOrEmpty(fmdate2))
                    {
                        sbWHERE.Append(" and fmdj.fmsj<'" + fmdate2 + "'");
                    }

                    // Default grouping is by unit. tjlx 3 to 6 regroup by a prefix of dwdm.dqid,
                    // while 2 and 99 have no case here and keep the per-unit grouping.
                    string strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdwmc(dwdm.dwid) as dqmc,";
                    string strZ = " group by dwdm.dwid";
                    string strP = " order by dwdm.dwid asc";

                    switch (tjlx)
                    {

                        case "3":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dwdm.dqid,4)+'00') as dqmc,";
                            strZ = " group by left(dwdm.dqid,4)";
                            strP = " order by left(dwdm.dqid,4) asc";
                            break;
                        case "4":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dwdm.dqid,6)) as dqmc,";
                            strZ = " group by left(dwdm.dqid,6)";
                            strP = " order by left(dwdm.dqid,6) asc";
                            break;
                        case "5":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dwdm.dqid,9)) as dqmc,";
                            strZ = " group by left(dwdm.dqid,9)";
                            strP = " order by left(dwdm.dqid,9) asc";
                            break;
                        case "6":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dwdm.dqid,12)) as dqmc,";
                            strZ = " group by left(dwdm.dqid,12)";
                            strP = " order by left(dwdm.dqid,12) asc";
                            break;
                    }
                    //统计和分析
                    string sql = string.Empty;
                    // cfs counts admissions (rydj.ckid), hcs and its sex splits count live
                    // newborns (xsedj.etid), and qfs counts distinct newborns with a joined
                    // certificate. Each qf.zmlx column counts one certificate type by its exact
                    // text, and newborns whose xb is neither 男 nor 女 land in bx_hcs.
                    sql += " select " + strTJ + " COUNT(distinct rydj.ckid) as cfs, COUNT(distinct case when xsedj.csjj = '存活' then xsedj.etid end) as hcs, COUNT(distinct case when xsedj.csjj = '存活' and xsedj.xb = '男' then xsedj.etid end) as nan_hcs, COUNT(distinct case when xsedj.csjj = '存活' and xsedj.xb = '女' then xsedj.etid end) as nv_hcs, COUNT(distinct case when xsedj.csjj = '存活' and xsedj.xb <> '男' and xsedj.xb <> '女' then xsedj.etid end) as bx_hcs, COUNT(distinct qf.etid) as qfs, COUNT(distinct case when qf.zmlx = '医疗保健机构内出生的首次签发' then qf.etid end) as jgn_qf, COUNT(distinct case when qf.zmlx = '医疗保健机构内出生的换发' then qf.etid end) as jgn_hf, COUNT(distinct case when qf.zmlx = '医疗保健机构内出生的补发' then qf.etid end) as jgn_bf, COUNT(distinct case when qf.zmlx = '医疗保健机构外出生的首次签发' then qf.etid end) as jgw_qf, COUNT(distinct case when qf.zmlx = '医疗保健机构外出生的换发' then qf.etid end) as jgw_hf, COUNT(distinct case when qf.zmlx = '医疗保健机构外出生的补发' then qf.etid end) as jgw_bf, COUNT(distinct case when qf.zmlx = '家庭接生员接生的首次签发' then qf.etid end) as jt_qf, COUNT(distinct case when qf.zmlx = '家庭接生员接生的换发' then qf.etid end) as jt_hf, COUNT(distinct case when qf.zmlx = '家庭接生员接生的补发' then qf.etid end) as jt_bf from ";
                    sql += JDBGeneral.DbHelper.DataModelDatabase + ".dbo.dm_xtgl_dwdm dwdm inner join ";
                    sql += JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_ck_rydj rydj on dwdm.dwid = rydj.dwid inner join ";
                    sql += JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_ck_fmdj fmdj on rydj.ckid = fmdj.ckid inner join ";
                    sql += JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_ck_xsedj xsedj on fmdj.ckid = xsedj.ckid left join ";
                    // The left join keeps newborns without a matching certificate. Their qf
                    // columns are null, so they add to hcs but not to qfs or any certificate
                    // column.
                    sql += JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.sj_cszm_qf qf on qf.etid = xsedj.etid and qf.zt = 0 ";
                    sql += sbWHERE2.ToString();
                    // Every joined table is limited to zt = 0 and the unit table to the operator's
                    // yhid. The delivery filters follow after this clause.
                    sql += " where rydj.zt = 0 and fmdj.zt = 0 and xsedj.zt = 0 and dwdm.zt = 0 and dwdm.yhid='" + Czy.yhid + "' ";
                    sql += sbWHERE.ToString();
                    sql += strZ;
                    sql += strP;
                    DataTable dt = JDBGeneral.DbHelper.Query(sql).Tables[0];
                    dt.Dispose();
                    _json.Append(JString.DataTableToDataGrid(dt));

                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                }
            }
            catch (Exception e)
            {
                strMsg = e.Message.ToString().ReplaceAll();
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 住院分娩量统计
        /// </summary>
        /// <returns></returns>
        public string GetHospitalDeliveryRatioReport()
        {
            // Counts mothers (distinct tp.ycfid) in vw_ycf_zyfml joined to the unit table.
            // Sub-counts cover jd = 1, jd = 1 with jdyz2 meeting a threshold, and jd = 1 with cjcs
            // meeting a threshold. Both thresholds and their comparison operators come from the
            // request, with defaults.
            try
            {
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_ycf_wcbj_tjfx", "total", ref strCode, ref strMsg))
                {
                    string dqid = (string.IsNullOrEmpty(requst["dqid"]) ? Czy.dqid_xq : JString.ShorDqid(requst["dqid"]));
                    string dwid = requst["dwid"];
                    string fmrq = requst["rq"];
                    // Default thresholds are cjcs > 4 and jdyz2 < 13. Both numbers go through
                    // SqlNumber because they are spliced into the SQL unquoted.
                    string cjcs = SqlNumber(requst["cjcs"], "4");
                    string cjcs_lj = (string.IsNullOrEmpty(requst["cjcs_lj"]) ? ">" : requst["cjcs_lj"]);
                    string zyyz = SqlNumber(requst["zyyz"], "13");
                    string zyyz_lj = (string.IsNullOrEmpty(requst["zyyz_lj"]) ? "＜" : requst["zyyz_lj"]);
                    string tjlx = requst["tjlx"];
                    string date1 = DateTime.Now.ToString("yyyy-MM-dd");
                    string date2 = DateTime.Now.ToString("yyyy-MM-dd");
                    if (!string.IsNullOrEmpty(fmrq))
                    {
                        string rq1 = (requst["rq"].Split(',').Length > 0) ? requst["rq"].Split(',')[0] : "";
                        string rq2 = (requst["rq"].Split(',').Length > 1) ? requst["rq"].Split(',')[1] : "";
                        date1 = JString.GMTToLocal(rq1).ToString("yyyy-MM-dd");
                        date2 = JString.GMTToLocal(rq2).AddDays(1).ToString("yyyy-MM-dd");
                    }
                    // Operator text is mapped symbol by symbol: ＞ to >, ≥ to >=, ＝ to =, ＜ to <, ≤
                    // to <=. Anything else, including an ASCII <, becomes >, so only these five
                    // operators reach the SQL. For example zyyz_lj=≤ with zyyz=12 produces
                    // tp.jdyz2<=12.
                    cjcs_lj = (cjcs_lj == "＞" ? ">" : (cjcs_lj == "≥" ? ">=" : (cjcs_lj == "＝" ? "=" : (cjcs_lj == "＜" ? "<" : (cjcs_lj == "≤" ? "<=" : ">")))));
                    zyyz_lj = (zyyz_lj == "＞" ? ">" : (zyyz_lj == "≥" ? ">=" : (zyyz_lj == "＝" ? "=" : (zyyz_lj == "＜" ? "<" : (zyyz_lj == "≤" ? "<=" : ">")))));
                    StringBuilder sbWHERE = new StringBuilder();
                    // date1 and date2 always hold a value here, so both fmsj bounds are always
                    // applied; without rq both are today.
                    if (!string.IsNullOrEmpty(date1))
                    {
                        sbWHERE.Append(" and tp.fmsj>='" + date1 + "'");
                    }
                    if (!string.IsNullOrEmpty(date2))
                    {
                        sbWHERE.Append(" and tp.fmsj<'" + date2 + "'");
                    }
                    if (!string.IsNullOrEmpty(dwid))
                    {
                        sbWHERE.Append(" and tp.jsyyid='" + SqlText(dwid) + "'");
                    }
                    if (!string.IsNullOrEmpty(dqid))
                    {
                        sbWHERE.Append(" and dwdm.dqid like '" + SqlText(JString.ShorDqid(dqid)) + "%'");
                    }
                    // Same per-unit default and tjlx 3 to 6 regional grouping as
                    // GetCertificateIssueReport, applied to dwdm.dqid.
                    string strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdwmc(dwdm.dwid) as dqmc,";
                    string strZ = " group by dwdm.dwid";
                    string strP = " order by dwdm.dwid asc";

                    switch (tjlx)
                    {

                        case "3":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dwdm.dqid,4)+'00') as dqmc,";
                            strZ = " group by left(dwdm.dqid,4)";
                            strP = " order by left(dwdm.dqid,4) asc";
                            break;
                        case "4":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dwdm.dqid,6)) as dqmc,";
                            strZ = " group by left(dwdm.dqid,6)";
                            strP = " order by left(dwdm.dqid,6) asc";
                            break;
                        case "5":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dwdm.dqid,9)) as dqmc,";
                            strZ = " group by left(dwdm.dqid,9)";
                            strP = " order by left(dwdm.dqid,9) asc";
                            break;
                        case "6":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dwdm.dqid,12)) as dqmc,";
                            strZ = " group by left(dwdm.dqid,12)";
                            strP = " order by left(dwdm.dqid,12) asc";
                            break;
                    }
                    //统计和分析
                    string sql = string.Empty;
                    sql += " select " + strTJ + " COUNT(distinct tp.ycfid) as cfs, COUNT(distinct case when tp.jd = 1 then tp.ycfid end) as jd_cfs, COUNT(distinct case when tp.jd = 1 and tp.jdyz2" + zyyz_lj + "" + zyyz + " then tp.ycfid end) as jd_zycfs, COUNT(distinct case when tp.jd = 1 and tp.cjcs" + cjcs_lj + "" + cjcs + " then tp.ycfid end) as cj_hgs from ";
                    sql += JDBGeneral.DbHelper.DataModelDatabase + ".dbo.dm_xtgl_dwdm dwdm inner join ";
                    // The join matches both dwid and yhid, and only units with zt = 0 under the
                    // operator's yhid take part. The unit filter compares tp.jsyyid, while the
                    // region filter uses the unit table's dqid.
                    sql += JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_zyfml tp on dwdm.dwid = tp.dwid and dwdm.yhid=tp.yhid  where dwdm.zt = 0 and dwdm.yhid='" + Czy.yhid + "' ";
                    sql += sbWHERE.ToString();
                    sql += strZ;
                    sql += strP;
                    DataTable dt = JDBGeneral.DbHelper.Query(sql).Tables[0];
                    dt.Dispose();
                    _json.Append(JString.DataTableToDataGrid(dt));

                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                }
            }
            catch (Exception e)
            {
                strMsg = e.Message.ToString().ReplaceAll();
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }


        /// <summary>
        /// 健康服务统计
        /// </summary>
        /// <returns></returns>
        public string GetHealthServiceReport()
        {
            // With bblx=tjfx, counts visits and orders from vw_ycf_tjfx_jkfw by yz2 window and
            // free flag. With any other bblx, it hands the filters to the stored procedure
            // proc_ycf_jkfwtj. The WHERE conditions built below are used only by the ad hoc query.
            try
            {
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_ycf_wcbj_tjfx", "total", ref strCode, ref strMsg))
                {
                    string dqid = (string.IsNullOrEmpty(requst["dqid"]) ? Czy.dqid_xq : JString.ShorDqid(requst["dqid"]));
                    string dwid = requst["dwid"];
                    string fmrq = requst["rq"];
                    string bblx = requst["bblx"];
                    string ckdj = requst["ckdj"];
                    string gwycf = requst["gwycf"];
                    string free = requst["free"];
                    string tjlx = requst["tjlx"];
                    // Both bounds default to today, so without rq the rq filter still applies.
                    string date1 = DateTime.Now.ToString("yyyy-MM-dd");
                    string date2 = DateTime.Now.ToString("yyyy-MM-dd");
                    if (!string.IsNullOrEmpty(fmrq))
                    {
                        string rq1 = (requst["rq"].Split(',').Length > 0) ? requst["rq"].Split(',')[0] : "";
                        string rq2 = (requst["rq"].Split(',').Length > 1) ? requst["rq"].Split(',')[1] : "";
                        date1 = JString.GMTToLocal(rq1).ToString("yyyy-MM-dd");
                        date2 = JString.GMTToLocal(rq2).AddDays(1).ToString("yyyy-MM-dd");
                    }
                    StringBuilder sbWHERE = new StringBuilder();
                    if (!string.IsNullOrEmpty(date1))
                    {
                        sbWHERE.Append(" and rq>='" + date1 + "'");
                    }
                    if (!string.IsNullOrEmpty(date2))
                    {
                        sbWHERE.Append(" and rq<'" + date2 + "'");
                    }
                    if (!string.IsNullOrEmpty(dwid))
                    {
                        sbWHERE.Append(" and dwid='" + SqlText(dwid) + "'");
                    }
                    if (!string.IsNullOrEmpty(dqid))
                    {
                        sbWHERE.Append(" and dqid like '" + SqlText(JString.ShorDqid(dqid)) + "%'");
                    }
                    // gwycf, ckdj and free are compared as quoted text. Filtering on free here
                    // restricts every column, so with free=1 the plain and _free_ columns count
                    // the same rows.
                    if (!string.IsNullOrEmpty(gwycf))
                    {
                        sbWHERE.Append(" and gwycf='" + SqlText(gwycf) + "'");
                    }
                    if (!string.IsNullOrEmpty(ckdj))
                    {
                        sbWHERE.Append(" and ckdj='" + SqlText(ckdj) + "'");
                    }
                    if (!string.IsNullOrEmpty(free))
                    {
                        sbWHERE.Append(" and free='" + SqlText(free) + "'");
                    }
                    string sql = string.Empty;


                    //bblx: tjfx统计分析
                    if (bblx == "tjfx")
                    {
                        // Grouping is per unit by default, with tjlx 3 to 6 regrouping by region
                        // prefix. These variables exist only in this branch.
                        string strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdwmc(dwid) as dqmc,";
                        string strZ = " group by dwid";
                        string strP = " order by dwid asc";

                        switch (tjlx)
                        {

                            case "3":
                                strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dqid,4)+'00') as dqmc,";
                                strZ = " group by left(dqid,4)";
                                strP = " order by left(dqid,4) asc";
                                break;
                            case "4":
                                strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dqid,6)) as dqmc,";
                                strZ = " group by left(dqid,6)";
                                strP = " order by left(dqid,6) asc";
                                break;
                            case "5":
                                strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dqid,9)) as dqmc,";
                                strZ = " group by left(dqid,9)";
                                strP = " order by left(dqid,9) asc";
                                break;
                            case "6":
                                strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dqid,12)) as dqmc,";
                                strZ = " group by left(dqid,12)";
                                strP = " order by left(dqid,12) asc";
                                break;
                        }

                        // Rows with datatype 产前检查 are counted by yz2 window: below 14, above 15
                        // and below 21, above 20 and below 25, above 27 and below 37, above 36 and
                        // below 41, each with a free = 1 variant. Order columns match yzmc text
                        // and count only records with ckdj = 0 or rq at least one day before
                        // ckdj_fmrq. The _ch_ and 产后访视 columns take ckdj = 1 with rq on or after
                        // that day.
                        sql += " select " + strTJ + " COUNT(distinct case when datatype = '产前检查' and yz2 < 14 then sjid end) as cqjc_14, COUNT(distinct case when datatype = '产前检查' and yz2 < 14 and free = 1 then sjid end) as cqjc_free_14, COUNT(distinct case when datatype = '产前检查' and yz2 < 21 and yz2 > 15 then sjid end) as cqjc_20, COUNT(distinct case when datatype = '产前检查' and yz2 < 21 and yz2 > 15 and free = 1 then sjid end) as cqjc_free_20, COUNT(distinct case when datatype = '产前检查' and yz2 < 25 and yz2 > 20 then sjid end) as cqjc_24, COUNT(distinct case when datatype = '产前检查' and yz2 < 25 and yz2 > 20 and free = 1 then sjid end) as cqjc_free_24, COUNT(distinct case when datatype = '产前检查' and yz2 < 37 and yz2 > 27 then sjid end) as cqjc_36, COUNT(distinct case when datatype = '产前检查' and yz2 < 37 and yz2 > 27 and free = 1 then sjid end) as cqjc_free_36, COUNT(distinct case when datatype = '产前检查' and yz2 < 41 and yz2 > 36 then sjid end) as cqjc_40, COUNT(distinct case when datatype = '产前检查' and yz2 < 41 and yz2 > 36 and free = 1 then sjid end) as cqjc_free_40, COUNT(distinct case when datatype = '医嘱信息' and yzmc like '%血常规%' and(ckdj = 0 or DATEDIFF(day, rq, ckdj_fmrq) > 0) and(yz2 < 14 or(yz2 < 21 and yz2 > 15) or(yz2 < 41 and yz2 > 36) or(yz2 < 25 and yz2 > 20) or(yz2 < 37 and yz2 > 27) or(yz2 < 41 and yz2 > 36)) then sjid end) as xcg_cs, COUNT(distinct case when datatype = '医嘱信息' and yzmc like '%血常规%' and(ckdj = 0 or DATEDIFF(day, rq, ckdj_fmrq) > 0) and((yz2 < 14 and free = 1) or(yz2 < 21 and yz2 > 15 and free = 1) or(yz2 < 41 and yz2 > 36 and free = 1) or(yz2 < 25 and yz2 > 20 and free = 1) or(yz2 < 37 and yz2 > 27 and free = 1) or(yz2 < 41 and yz2 > 36 and free = 1)) then sjid end) as xcg_free_cs, COUNT(distinct case when datatype = '医嘱信息' and yzmc like '%尿常规%' and(ckdj = 0 or DATEDIFF(day, rq, ckdj_fmrq) > 0) and(yz2 < 14 or(yz2 < 21 and yz2 > 15) or(yz2 < 41 and yz2 > 36) or(yz2 < 25 and yz2 > 20) or(yz2 < 37 and yz2 > 27) or(yz2 < 41 and yz2 > 36)) then sjid end) as ncg_cs, COUNT(distinct case when datatype = '医嘱信息' and yzmc like '%尿常规%' and(ckdj = 0 or DATEDIFF(day, rq, ckdj_fmrq) > 0) and((yz2 < 14 and free = 1) or(yz2 < 21 and yz2 > 15 and free = 1) or(yz2 < 41 and yz2 > 36 and free = 1) or(yz2 < 25 and yz2 > 20 and free = 1) or(yz2 < 37 and yz2 > 27 and free = 1) or(yz2 < 41 and yz2 > 36 and free = 1)) then sjid end) as ncg_free_cs, COUNT(distinct case when datatype = '医嘱信息' and yzmc like '%乙肝两对半%' and(ckdj = 0 or DATEDIFF(day, rq, ckdj_fmrq) > 0) and(yz2 < 14 or(yz2 < 21 and yz2 > 15) or(yz2 < 41 and yz2 > 36) or(yz2 < 25 and yz2 > 20) or(yz2 < 37 and yz2 > 27) or(yz2 < 41 and yz2 > 36)) then sjid end) as ygldb_cs, COUNT(distinct case when datatype = '医嘱信息' and yzmc like '%乙肝两对半%' and(ckdj = 0 or DATEDIFF(day, rq, ckdj_fmrq) > 0) and((yz2 < 14 and free = 1) or(yz2 < 21 and yz2 > 15 and free = 1) or(yz2 < 41 and yz2 > 36 and free = 1) or(yz2 < 25 and yz2 > 20 and free = 1) or(yz2 < 37 and yz2 > 27 and free = 1) or(yz2 < 41 and yz2 > 36 and free = 1)) then sjid end) as ygldb_free_cs, COUNT(distinct case when datatype = '医嘱信息' and yzmc like '%肝功能%' and(ckdj = 0 or DATEDIFF(day, rq, ckdj_fmrq) > 0) and(yz2 < 14 or(yz2 < 21 and yz2 > 15) or(yz2 < 41 and yz2 > 36) or(yz2 < 25 and yz2 > 20) or(yz2 < 37 and yz2 > 27) or(yz2 < 41 and yz2 > 36)) then sjid end) as gg_cs, COUNT(distinct case when datatype = '医嘱信息' and yzmc like '%肝功能%' and(ckdj = 0 or DATEDIFF(day, rq, ckdj_fmrq) > 0) and((yz2 < 14 and free = 1) or(yz2 < 21 and yz2 > 15 and free = 1) or(yz2 < 41 and yz2 > 36 and free = 1) or(yz2 < 25 and yz2 > 20 and free = 1) or(yz2 < 37 and yz2 > 27 and free = 1) or(yz2 < 41 and yz2 > 36 and free = 1)) then sjid end) as gg_free_cs, COUNT(distinct case when datatype = '医嘱信息' and yzmc like '%肾功能%' and(ckdj = 0 or DATEDIFF(day, rq, ckdj_fmrq) > 0) and(yz2 < 14 or(yz2 < 21 and yz2 > 15) or(yz2 < 41 and yz2 > 36) or(yz2 < 25 and yz2 > 20) or(yz2 < 37 and yz2 > 27) or(yz2 < 41 and yz2 > 36)) then sjid end) as sg_cs, COUNT(distinct case when datatype = '医嘱信息' and yzmc like '%肾功能%' and(ckdj = 0 or DATEDIFF(day, rq, ckdj_fmrq) > 0) and((yz2 < 14 and free = 1) or(yz2 < 21 and yz2 > 15 and free = 1) or(yz2 < 41 and yz2 > 36 and free = 1) or(yz2 < 25 and yz2 > 20 and free = 1) or(yz2 < 37 and yz2 > 27 and free = 1) or(yz2 < 41 and yz2 > 36 and free = 1)) then sjid end) as sg_free_cs, COUNT(distinct case when datatype = '医嘱信息' and yzmc like '%血型%' and(ckdj = 0 or DATEDIFF(day, rq, ckdj_fmrq) > 0) and(yz2 < 14 or(yz2 < 21 and yz2 > 15) or(yz2 < 41 and yz2 > 36) or(yz2 < 25 and yz2 > 20) or(yz2 < 37 and yz2 > 27) or(yz2 < 41 and yz2 > 36)) then sjid end) as xx_cs, COUNT(distinct case when datatype = '医嘱信息' and yzmc like '%血型%' and(ckdj = 0 or DATEDIFF(day, rq, ckdj_fmrq) > 0) and((yz2 < 14 and free = 1) or(yz2 < 21 and yz2 > 15 and free = 1) or(yz2 < 41 and yz2 > 36 and free = 1) or(yz2 < 25 and yz2 > 20 and free = 1) or(yz2 < 37 and yz2 > 27 and free = 1) or(yz2 < 41 and yz2 > 36 and free = 1)) then sjid end) as xx_free_cs, COUNT(distinct case when datatype = '医嘱信息' and yzmc like '%B超%'  and(ckdj = 0 or DATEDIFF(day, rq, ckdj_fmrq) > 0) and(yz2 < 14 or(yz2 < 21 and yz2 > 15) or(yz2 < 41 and yz2 > 36) or(yz2 < 25 and yz2 > 20) or(yz2 < 37 and yz2 > 27) or(yz2 < 41 and yz2 > 36)) then sjid end) as bc_cs, COUNT(distinct case when datatype = '医嘱信息' and yzmc like '%B超%'  and(ckdj = 0 or DATEDIFF(day, rq, ckdj_fmrq) > 0) and((yz2 < 14 and free = 1) or(yz2 < 21 and yz2 > 15 and free = 1) or(yz2 < 41 and yz2 > 36 and free = 1) or(yz2 < 25 and yz2 > 20 and free = 1) or(yz2 < 37 and yz2 > 27 and free = 1) or(yz2 < 41 and yz2 > 36 and free = 1)) then sjid end) as bc_free_cs, COUNT(distinct case when datatype = '医嘱信息' and yzmc like '%B超%'  and(ckdj = 1 and DATEDIFF(day, rq, ckdj_fmrq) <= 0) then sjid end) as bc_ch_cs, COUNT(distinct case when datatype = '医嘱信息' and yzmc like '%B超%'  and(ckdj = 1 and DATEDIFF(day, rq, ckdj_fmrq) <= 0) and free = 1 then sjid end) as bc_ch_free_cs, COUNT(distinct case when datatype = '产后访视' and(ckdj = 1 and DATEDIFF(day, rq, ckdj_fmrq) <= 0) then ycfid end) as chfs_cs, COUNT(distinct case when datatype = '产后访视' and jc42 = 1 then ycfid end) as jc42_cs from " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_tjfx_jkfw where 1=1 " + sbWHERE.ToString() + strZ + strP + "";
                    }
                    else
                    {
                        // The procedure receives, by position, yhid, the region from
                        // JString.ShorDqid, the unit, the two date bounds, gwycf and ckdj.
                        sql += "exec " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.proc_ycf_jkfwtj '" + Czy.yhid + "','" + SqlText(JString.ShorDqid(dqid)) + "','" + SqlText(dwid) + "','" + date1 + "','" + date2 + "','" + SqlText(gwycf) + "','" + SqlText(ckdj) + "'";


                    }

                    DataTable dt = JDBGeneral.DbHelper.Query(sql).Tables[0];
                    dt.Dispose();
                    _json.Append(JString.DataTableToDataGrid(dt));
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                }
            }
            catch (Exception e)
            {
                strMsg = e.Message.ToString().ReplaceAll();
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 住院分娩统计
        /// </summary>
        /// <returns></returns>
        public string GetHighRiskGaStatistics()
        {
            // Builds the same four counts over vw_ycf_zyfml as GetHospitalDeliveryRatioReport. It
            // uses the same defaults (cjcs > 4, jdyz2 < 13), operator mapping, date bounds and
            // per-unit or regional grouping.
            try
            {
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_ycf_wcbj_tjfx", "total", ref strCode, ref strMsg))
                {
                    string dqid = (string.IsNullOrEmpty(requst["dqid"]) ? Czy.dqid_xq : JString.ShorDqid(requst["dqid"]));
                    string dwid = requst["dwid"];
                    string fmrq = requst["rq"];
                    string cjcs = SqlNumber(requst["cjcs"], "4");
                    string cjcs_lj = (string.IsNullOrEmpty(requst["cjcs_lj"]) ? ">" : requst["cjcs_lj"]);
                    string zyyz = SqlNumber(requst["zyyz"], "13");
                    string zyyz_lj = (string.IsNullOrEmpty(requst["zyyz_lj"]) ? "＜" : requst["zyyz_lj"]);
                    string tjlx = requst["tjlx"];
                    string date1 = DateTime.Now.ToString("yyyy-MM-dd");
                    string date2 = DateTime.Now.ToString("yyyy-MM-dd");
                    if (!string.IsNullOrEmpty(fmrq))
                    {
                        string rq1 = (requst["rq"].Split(',').Length > 0) ? requst["rq"].Split(',')[0] : "";
                        string rq2 = (requst["rq"].Split(',').Length > 1) ? requst["rq"].Split(',')[1] : "";
                        date1 = JString.GMTToLocal(rq1).ToString("yyyy-MM-dd");
                        date2 = JString.GMTToLocal(rq2).AddDays(1).ToString("yyyy-MM-dd");
                    }
                    cjcs_lj = (cjcs_lj == "＞" ? ">" : (cjcs_lj == "≥" ? ">=" : (cjcs_lj == "＝" ? "=" : (cjcs_lj == "＜" ? "<" : (cjcs_lj == "≤" ? "<=" : ">")))));
                    zyyz_lj = (zyyz_lj == "＞" ? ">" : (zyyz_lj == "≥" ? ">=" : (zyyz_lj == "＝" ? "=" : (zyyz_lj == "＜" ? "<" : (zyyz_lj == "≤" ? "<=" : ">")))));
                    StringBuilder sbWHERE = new StringBuilder();
                    if (!string.IsNullOrEmpty(date1))
                    {
                        sbWHERE.Append(" and tp.fmsj>='" + date1 + "'");
                    }
                    if (!string.IsNullOrEmpty(date2))
                    {
                        sbWHERE.Append(" and tp.fmsj<'" + date2 + "'");
                    }
                    if (!string.IsNullOrEmpty(dwid))
                    {
                        sbWHERE.Append(" and tp.jsyyid='" + SqlText(dwid) + "'");
                    }
                    if (!string.IsNullOrEmpty(dqid))
                    {
                        sbWHERE.Append(" and dwdm.dqid like '" + SqlText(JString.ShorDqid(dqid)) + "%'");
                    }
                    string strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdwmc(dwdm.dwid) as dqmc,";
                    string strZ = " group by dwdm.dwid";
                    string strP = " order by dwdm.dwid asc";

                    switch (tjlx)
                    {

                        case "3":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dwdm.dqid,4)+'00') as dqmc,";
                            strZ = " group by left(dwdm.dqid,4)";
                            strP = " order by left(dwdm.dqid,4) asc";
                            break;
                        case "4":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dwdm.dqid,6)) as dqmc,";
                            strZ = " group by left(dwdm.dqid,6)";
                            strP = " order by left(dwdm.dqid,6) asc";
                            break;
                        case "5":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dwdm.dqid,9)) as dqmc,";
                            strZ = " group by left(dwdm.dqid,9)";
                            strP = " order by left(dwdm.dqid,9) asc";
                            break;
                        case "6":
                            strTJ = JDBGeneral.DbHelper.DataModelDatabase + ".dbo.fun_pub_getdqmc(left(dwdm.dqid,12)) as dqmc,";
                            strZ = " group by left(dwdm.dqid,12)";
                            strP = " order by left(dwdm.dqid,12) asc";
                            break;
                    }
                    string sql = string.Empty;
                    // Operator and number are concatenated directly, giving for example tp.cjcs>4
                    // with the defaults. Both were reduced above to a fixed operator and numeric
                    // text.
                    sql += " select " + strTJ + " COUNT(distinct tp.ycfid) as cfs, COUNT(distinct case when tp.jd = 1 then tp.ycfid end) as jd_cfs, COUNT(distinct case when tp.jd = 1 and tp.jdyz2" + zyyz_lj + zyyz + " then tp.ycfid end) as jd_zycfs, COUNT(distinct case when tp.jd = 1 and tp.cjcs" + cjcs_lj + cjcs + " then tp.ycfid end) as cj_hgs from ";
                    sql += JDBGeneral.DbHelper.DataModelDatabase + ".dbo.dm_xtgl_dwdm dwdm inner join ";
                    sql += JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_zyfml tp on dwdm.dwid = tp.dwid and dwdm.yhid=tp.yhid  where dwdm.zt = 0 and dwdm.yhid='" + Czy.yhid + "' ";
                    sql += sbWHERE.ToString();
                    sql += strZ;
                    sql += strP;
                    DataTable dt = JDBGeneral.DbHelper.Query(sql).Tables[0];
                    dt.Dispose();
                    _json.Append(JString.DataTableToDataGrid(dt));

                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                }
            }
            catch (Exception e)
            {
                strMsg = e.Message.ToString().ReplaceAll();
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 高危孕产妇随访分析统计
        /// </summary>
        /// <returns></returns>
        public string GetFollowUpTrackingReport()
        {
            // Lists follow-up rows from vw_ycf_gwycf_rsfx under many optional filters, then
            // enriches each row in C#. It adds a management summary, a chronological follow-up
            // text from bSjycfgwycfsfb records, and newborn outcome marks from bSjycfckxsedj. The
            // result goes out through JarrayToDataGrid.
            try
            {
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_ycf_wcbj_tjfx", "total", ref strCode, ref strMsg))
                {
                    // Without a request dqid, the default comes from JString.GetRegionIdByLevel
                    // for the operator's level and dqid; a request value passes through
                    // JString.ShorDqid.
                    string dqid = (string.IsNullOrEmpty(requst["dqid"]) ? JString.GetRegionIdByLevel(Czy.czyjb, Czy.dqid) : JString.ShorDqid(requst["dqid"]));
                    //省市县级
                    if (dqid.Length == 4)
                    {
                        // Two- and four-character ids are padded with zeros to six, so the
                        // Substring calls in the hjfl switch can take six characters: 1234 becomes
                        // 123400 and 12 becomes 120000. Ids of other lengths are kept, so hjfl
                        // values that read six characters need a dqid at least that long.
                        dqid += "00";
                    }
                    else if (dqid.Length == 2)
                    {
                        dqid += "0000";
                    }
                    string dwid = requst["dwid"];
                    string jdrq = requst["jdrq"];
                    string gwjdrq = requst["gwjdrq"];
                    string fmsj = requst["fmsj"];
                    string ckdj = requst["ckdj"];
                    string gwycf = requst["gwycf"];
                    string gwys = requst["gwys"];
                    string dqlx = requst["dqlx"];
                    string dwlx = requst["dwlx"];
                    string hjfl = requst["hjfl"];
                    string sql = string.Empty;
                    string date1 = string.Empty;
                    string date2 = string.Empty;
                    string date3 = string.Empty;
                    string date4 = string.Empty;
                    string fmdate1 = string.Empty;
                    string fmdate2 = string.Empty;
                    // Three independent ranges can be sent, jdrq, gwjdrq and fmsj, each as
                    // start,end. Each gives an inclusive lower and a next-day exclusive upper
                    // bound on its own column, and ranges not sent add nothing.
                    if (!string.IsNullOrEmpty(jdrq))
                    {
                        string rq1 = (requst["jdrq"].Split(',').Length > 0) ? requst["jdrq"].Split(',')[0] : "";
                        string rq2 = (requst["jdrq"].Split(',').Length > 1) ? requst["jdrq"].Split(',')[1] : "";
                        date1 = JString.GMTToLocal(rq1).ToString("yyyy-MM-dd");
                        date2 = JString.GMTToLocal(rq2).AddDays(1).ToString("yyyy-MM-dd");
                    }
                    if (!string.IsNullOrEmpty(gwjdrq))
                    {
                        string rq1 = (requst["gwjdrq"].Split(',').Length > 0) ? requst["gwjdrq"].Split(',')[0] : "";
                        string rq2 = (requst["gwjdrq"].Split(',').Length > 1) ? requst["gwjdrq"].Split(',')[1] : "";
                        date3 = JString.GMTToLocal(rq1).ToString("yyyy-MM-dd");
                        date4 = JString.GMTToLocal(rq2).AddDays(1).ToString("yyyy-MM-dd");
                    }
                    if (!string.IsNullOrEmpty(fmsj))
                    {

                        string rq1 = (requst["fmsj"].Split(',').Length > 0) ? requst["fmsj"].Split(',')[0] : "";
                        string rq2 = (requst["fmsj"].Split(',').Length > 1) ? requst["fmsj"].Split(',')[1] : "";
                        fmdate1 = JString.GMTToLocal(rq1).ToString("yyyy-MM-dd");
                        fmdate2 = JString.GMTToLocal(rq2).AddDays(1).ToString("yyyy-MM-dd");
                    }
                    StringBuilder sbWHERE = new StringBuilder();
                    if (!string.IsNullOrEmpty(fmdate1))
                    {
                        sbWHERE.Append(" and fmsj>='" + fmdate1 + "'");
                    }
                    if (!string.IsNullOrEmpty(fmdate2))
                    {
                        sbWHERE.Append(" and fmsj<'" + fmdate2 + "'");
                    }
                    if (!string.IsNullOrEmpty(date1))
                    {
                        sbWHERE.Append(" and jdrq>='" + date1 + "'");
                    }
                    if (!string.IsNullOrEmpty(date2))
                    {
                        sbWHERE.Append(" and jdrq<'" + date2 + "'");
                    }
                    // The gwjdrq lower bound is added here and its upper bound further down; both
                    // land in the same WHERE clause, so their position does not matter.
                    if (!string.IsNullOrEmpty(date3))
                    {
                        sbWHERE.Append(" and gwjdrq>='" + date3 + "'");
                    }
                    if (!string.IsNullOrEmpty(ckdj))
                    {
                        sbWHERE.Append(" and ckdj='" + SqlText(ckdj) + "'");
                    }
                    if (!string.IsNullOrEmpty(gwycf))
                    {
                        sbWHERE.Append(" and gwycf='" + SqlText(gwycf) + "'");
                    }
                    if (!string.IsNullOrEmpty(gwys))
                    {
                        sbWHERE.Append(" and gwys like '%" + SqlText(gwys) + "%'");
                    }
                    if (!string.IsNullOrEmpty(date4))
                    {
                        sbWHERE.Append(" and gwjdrq<'" + date4 + "'");
                    }
                    // dwlx names the column compared with dwid and is spliced in as an identifier,
                    // so it is used only when IsSqlName accepts it. Otherwise the unit filter is
                    // skipped entirely, even when dwid is present.
                    if (!string.IsNullOrEmpty(dwid) && IsSqlName(dwlx))
                    {
                        sbWHERE.Append(" and " + dwlx + "='" + SqlText(dwid) + "'");
                    }
                    // Same region-column choice as GetHighRiskReport, but here the third column is
                    // gsd_dqid with the key gsdz. An unknown dqlx adds no region filter.
                    switch (dqlx)
                    {
                        case "hkdz":
                            sbWHERE.Append(" and hkdz_dqid like '" + SqlText(JString.ShorDqid(dqid)) + "%'");
                            break;
                        case "jtzz":
                            sbWHERE.Append(" and jtzz_dqid like '" + SqlText(JString.ShorDqid(dqid)) + "%'");
                            break;
                        case "gsdz":
                            sbWHERE.Append(" and gsd_dqid like '" + SqlText(JString.ShorDqid(dqid)) + "%'");
                            break;
                        case "or":
                            sbWHERE.Append(" and (hkdz_dqid like '" + SqlText(JString.ShorDqid(dqid)) + "%' or jtzz_dqid like '" + SqlText(JString.ShorDqid(dqid)) + "%' or gsd_dqid like '" + SqlText(JString.ShorDqid(dqid)) + "%')");
                            break;
                        case "and":
                            sbWHERE.Append(" and hkdz_dqid like '" + SqlText(JString.ShorDqid(dqid)) + "%' and jtzz_dqid like '" + SqlText(JString.ShorDqid(dqid)) + "%' and gsd_dqid like '" + SqlText(JString.ShorDqid(dqid)) + "%'");
                            break;
                    }
                    // hjfl picks a fixed combination of equal or unequal comparisons between the
                    // leading 2, 4 or 6 characters of hkdz_dqid and of the padded dqid. Any other
                    // value adds nothing.
                    switch (hjfl)
                    {
                        case "xiann":
                            sbWHERE.Append(" and left(hkdz_dqid,6)='" + SqlText(dqid.Substring(0, 6)) + "'");
                            break;
                        case "xianw":
                            sbWHERE.Append(" and left(hkdz_dqid,6)<>'" + SqlText(dqid.Substring(0, 6)) + "'");
                            break;
                        case "shin":
                            sbWHERE.Append(" and left(hkdz_dqid,4)='" + SqlText(dqid.Substring(0, 4)) + "'");
                            break;
                        case "shiw":
                            sbWHERE.Append(" and left(hkdz_dqid,4)<>'" + SqlText(dqid.Substring(0, 4)) + "'");
                            break;
                        case "shinxianw":
                            // Combined cases narrow within an outer area. With dqid 123456,
                            // shinxianw keeps records whose hkdz_dqid starts with 1234 but not
                            // with 123456.
                            sbWHERE.Append(" and left(hkdz_dqid,6)<>'" + SqlText(dqid.Substring(0, 6)) + "' and left(hkdz_dqid,4)='" + SqlText(dqid.Substring(0, 4)) + "'");
                            break;
                        case "shengnxianw":
                            sbWHERE.Append(" and left(hkdz_dqid,6)<>'" + SqlText(dqid.Substring(0, 6)) + "' and left(hkdz_dqid,2)='" + SqlText(dqid.Substring(0, 2)) + "'");
                            break;
                        case "shengnshiw":
                            sbWHERE.Append(" and left(hkdz_dqid,4)<>'" + SqlText(dqid.Substring(0, 4)) + "' and left(hkdz_dqid,2)='" + SqlText(dqid.Substring(0, 2)) + "'");
                            break;
                        case "shengw":
                            sbWHERE.Append(" and left(hkdz_dqid,2)<>'" + SqlText(dqid.Substring(0, 2)) + "'");
                            break;
                    }

                    // ROW_NUMBER orders by ycfid ascending, matching the final ORDER BY, so xh
                    // runs 1, 2, 3 in output order.
                    sql = "select ROW_NUMBER()over(order by ycfid asc) as xh,* from " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_gwycf_rsfx where 1=1 " + sbWHERE.ToString() + " order by ycfid asc";
                    DataTable dt = JDBGeneral.DbHelper.Query(sql).Tables[0];
                    dt.Dispose();
                    JArray data = new JArray();
                    if (dt.Rows.Count > 0)
                    {
                        data = JArray.Parse(JGeneral.JsonHelper.SerializeObject(dt));
                        foreach (JObject item in data)
                        {
                            // Each row must carry ckid, ckdj, tzid and gwycfid. ckdj is read as a
                            // boolean and decides how follow-up visits are labelled.
                            string ckid = item["ckid"].ToString();
                            bool ck = Convert.ToBoolean(item["ckdj"]);
                            string tzid = item["tzid"].ToString();
                            string gldwid = item["gldwid"] == null ? "" : item["gldwid"].ToString();
                            string gwycfid = item["gwycfid"].ToString();
                            string glzt = string.Empty;
                            string strsqqk = "";
                            string strzkqk = "";
                            string strglpg = "";
                            string csjj_hc = string.Empty;
                            string csjj_stsc = string.Empty;
                            string csjj_xsesw = string.Empty;
                            string csjj_qxe = string.Empty;
                            // glzt concatenates one label per condition that holds: a gldwid
                            // first, then the gl_shi_qr, gl_xian_qr, gl_xiang_qr and gl_cun_qr
                            // flags in that order. Each label keeps its trailing semicolon, and a
                            // row with none of them gets an empty string.
                            if (!string.IsNullOrEmpty(gldwid))
                            {
                                glzt += "机构管理;";
                            }
                            if (Convert.ToBoolean(item["gl_shi_qr"]))
                            {
                                glzt += "市管;";
                            }
                            if (Convert.ToBoolean(item["gl_xian_qr"]))
                            {
                                glzt += "县管;";
                            }
                            if (Convert.ToBoolean(item["gl_xiang_qr"]))
                            {
                                glzt += "乡管;";
                            }
                            if (Convert.ToBoolean(item["gl_cun_qr"]))
                            {
                                glzt += "村管;";
                            }
                            item.Add("glzt", glzt);
                            // Follow-up visits for the row's gwycfid come back ordered by sfrq, so
                            // the text built below is chronological.
                            List<FollowUpVisit> sfmodel = DataAccess.bSjycfgwycfsfb.GetModelFilter(Czy.yhid, " and gwycfid='" + gwycfid + "' order by sfrq asc");
                            foreach (FollowUpVisit model in sfmodel)
                            {
                                // For a delivered record, a visit dated before ckdj_fmrq uses the
                                // 孕 … 周 form and any other visit the 产后 … 天 form, both with
                                // model.yz as the number. A visit at exactly ckdj_fmrq counts as
                                // 产后, because Compare must be positive for the first form. When
                                // the row has no ckdj_fmrq property, its visits add no text.
                                if (ck)
                                {
                                    if (item["ckdj_fmrq"] != null)
                                    {
                                        DateTime fmrq = Convert.ToDateTime(item["ckdj_fmrq"]);
                                        if (DateTime.Compare(fmrq, model.sfrq) > 0)
                                        {
                                            // Each entry is the visit date in yy年MM月dd日 form, the
                                            // count, then sfyy and sffs, closed by a semicolon.
                                            // Only the last semicolon is trimmed when the text is
                                            // stored.
                                            strsqqk += model.sfrq.ToString("yy年MM月dd日") + "孕" + model.yz + "周" + model.sfyy + model.sffs + ";";
                                        }
                                        else
                                        {
                                            strsqqk += model.sfrq.ToString("yy年MM月dd日") + "产后" + model.yz + "天" + model.sfyy + model.sffs + ";";
                                        }
                                    }
                                }
                                else
                                {
                                    strsqqk += model.sfrq.ToString("yy年MM月dd日") + "孕" + model.yz + "周" + model.sfyy + model.sffs + ";";
                                }
                            }
                            item.Add("gwsf", strsqqk.TrimEnd(';'));
                            item.Add("zkqk", strzkqk);
                            item.Add("gwglpg", strglpg);
                            // Newborn outcomes for the row's delivery. csqx marks csjj_qxe
                            // independently of the outcome, while csjj puts each newborn into
                            // exactly one of three groups.
                            List<NewbornRecord> xsmodel = DataAccess.bSjycfckxsedj.GetModelFilter(Czy.yhid, " and ckid='" + ckid + "'");
                            foreach (NewbornRecord model in xsmodel)
                            {
                                string csjj = model.csjj;
                                if (model.csqx)
                                {
                                    csjj_qxe += "√;";
                                }
                                // 死胎, 死产 and 死胎死产 go to csjj_stsc and 新生儿死亡 to csjj_xsesw. Every
                                // other value, including empty or null, counts as live in csjj_hc.
                                if (csjj == "死胎" || csjj == "死产" || csjj == "死胎死产")
                                {
                                    csjj_stsc += "√;";
                                }
                                else if (csjj == "新生儿死亡")
                                {
                                    csjj_xsesw += "√";
                                }
                                else
                                {
                                    csjj_hc += "√;";
                                }
                            }
                            item.Add("csjj_hc", csjj_hc.TrimEnd(';'));
                            item.Add("csjj_stsc", csjj_stsc.TrimEnd(';'));
                            item.Add("csjj_xsesw", csjj_xsesw.TrimEnd(';'));
                            item.Add("csjj_qxe", csjj_qxe.TrimEnd(';'));
                        }
                    }
                    // An empty query result leaves data as an empty array, which is still
                    // serialized and reported with status 200.
                    _json.Append(JString.JarrayToDataGrid(data));
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                }
            }
            catch (Exception e)
            {
                strMsg = e.Message.ToString().ReplaceAll();
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }



        /// <summary>
        /// 住院分娩统计情况
        /// </summary>
        /// <returns></returns>
        public string GetHospitalDeliveryStatus()
        {
            // Runs the stored procedure proc_ycf_tjfx_zyfmqk with yhid, region, unit, date bounds,
            // a year and tjlx, and returns its first table. The date range key here is fmrq.
            try
            {
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_ycf_wcbj_tjfx", "total", ref strCode, ref strMsg))
                {
                    string dqid = (string.IsNullOrEmpty(requst["dqid"]) ? Czy.dqid_xq : JString.ShorDqid(requst["dqid"]));
                    string dwid = requst["dwid"];
                    string fmrq = requst["fmrq"];
                    string tjlx = requst["tjlx"];

                    // Default bounds are one month ago and today. A requested range replaces both,
                    // with its end moved forward one day as elsewhere.
                    string date1 = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd");
                    string date2 = DateTime.Now.ToString("yyyy-MM-dd");
                    int year = DateTime.Now.Year;
                    if (!string.IsNullOrEmpty(fmrq))
                    {
                        string rq1 = (fmrq.Split(',').Length > 0) ? fmrq.Split(',')[0] : "";
                        string rq2 = (fmrq.Split(',').Length > 1) ? fmrq.Split(',')[1] : "";
                        date1 = JString.GMTToLocal(rq1).ToString("yyyy-MM-dd");
                        date2 = JString.GMTToLocal(rq2).AddDays(1).ToString("yyyy-MM-dd");
                        // year is the calendar year of the start date, so for a range crossing a
                        // year boundary it takes the earlier year.
                        year = Convert.ToDateTime(date1).Year;
                    }
                    DataTable dt = JDBGeneral.DbHelper.Query("exec " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.proc_ycf_tjfx_zyfmqk '" + Czy.yhid + "','" + SqlText(dqid) + "','" + SqlText(dwid) + "','" + date1 + "','" + date2 + "','" + year.ToString() + "','" + SqlText(tjlx) + "'").Tables[0];
                    dt.Dispose();
                    _json.Append(JString.DataTableToDataGrid(dt));
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                }
            }
            catch (Exception e)
            {
                strMsg = e.Message.ToString().ReplaceAll();
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));

        }


        /// <summary>
        /// 月报表统计
        /// </summary>
        /// <returns></returns>
        public string GetMonthlyKeyCareReport()
        {
            // Two-stage statistic. proc_ycf_tjfx_zdzxybb produces region rows that must include
            // dqid and four count columns. proc_ycf_tjfx_zdzxybb_extend is then called once per
            // row, and its values replace ysfy_by, ysfy_nc, lasc_by and lasc_nc in that row before
            // serialization.
            try
            {
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_ycf_wcbj_tjfx", "total", ref strCode, ref strMsg))
                {
                    string dqid = (string.IsNullOrEmpty(requst["dqid"]) ? Czy.dqid_xq : JString.ShorDqid(requst["dqid"]));
                    string dwid = requst["dwid"];
                    string rq = requst["rq"];
                    string tjlx = requst["tjlx"];
                    string date1 = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd");
                    string date2 = DateTime.Now.ToString("yyyy-MM-dd");
                    int year = DateTime.Now.Year;
                    if (!string.IsNullOrEmpty(rq))
                    {
                        string rq1 = (rq.Split(',').Length > 0) ? rq.Split(',')[0] : "";
                        string rq2 = (rq.Split(',').Length > 1) ? rq.Split(',')[1] : "";
                        date1 = JString.GMTToLocal(rq1).ToString("yyyy-MM-dd");
                        date2 = JString.GMTToLocal(rq2).AddDays(1).ToString("yyyy-MM-dd");
                        year = Convert.ToDateTime(date1).Year;
                    }
                    // Besides the usual parameters, the main procedure gets the year of the start
                    // date and the first two characters of the operator's dqid.
                    DataTable dt = JDBGeneral.DbHelper.Query("exec " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.proc_ycf_tjfx_zdzxybb '" + Czy.yhid + "','" + SqlText(dqid) + "','" + SqlText(dwid) + "','" + date1 + "','" + date2 + "','" + year.ToString() + "','"+Czy.dqid.Substring(0,2) + "','" + SqlText(tjlx) + "'").Tables[0];
                    dt.Dispose();
                    DataSet ds = new DataSet();
                    // One extra database call per result row. Rows are edited in place, so the
                    // DataTable passed to DataTableToDataGrid already holds the replaced values.
                    foreach (DataRow dr in dt.Rows)
                    {
                        string dqdm = dr["dqid"].ToString();
                        ds = JDBGeneral.DbHelper.Query("exec " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.proc_ycf_tjfx_zdzxybb_extend '" + Czy.yhid + "','" + SqlText(dqdm) + "','" + date1 + "','" + date2 + "','" + year.ToString() + "','" + SqlText(tjlx) + "'");
                        // The main result's own values are the starting point and stay in place
                        // when the extension returns no tables.
                        int ysfy_by = Convert.ToInt32(dr["ysfy_by"]);
                        int ysfy_nc = Convert.ToInt32(dr["ysfy_nc"]);
                        int lasc_by = Convert.ToInt32(dr["lasc_by"]);
                        int lasc_nc = Convert.ToInt32(dr["lasc_nc"]);
                        // When the extension returns tables, there must be at least two, each with
                        // a first row: table 0 supplies the ysfy pair and table 1 the lasc pair.
                        // DBNull becomes 0.
                        if(ds.Tables.Count>0)
                        {
                            ysfy_by = ds.Tables[0].Rows[0]["ysfy_by"] is DBNull ? 0 : Convert.ToInt32(ds.Tables[0].Rows[0]["ysfy_by"]);
                            ysfy_nc = ds.Tables[0].Rows[0]["ysfy_nc"] is DBNull ? 0 : Convert.ToInt32(ds.Tables[0].Rows[0]["ysfy_nc"]);
                            lasc_by = ds.Tables[1].Rows[0]["lasc_by"] is DBNull ? 0 : Convert.ToInt32(ds.Tables[1].Rows[0]["lasc_by"]);
                            lasc_nc = ds.Tables[1].Rows[0]["lasc_nc"] is DBNull ? 0 : Convert.ToInt32(ds.Tables[1].Rows[0]["lasc_nc"]);
                        }
                        dr["ysfy_by"] = ysfy_by;
                        dr["ysfy_nc"] = ysfy_nc;
                        dr["lasc_by"] = lasc_by;
                        dr["lasc_nc"] = lasc_nc;
                    }
                    // ds holds the last extension result, or the empty DataSet when there were no
                    // rows; earlier results were replaced inside the loop.
                    ds.Dispose();
                    _json.Append(JString.DataTableToDataGrid(dt));
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                }
            }
            catch (Exception e)
            {
                strMsg = e.Message.ToString().ReplaceAll();
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));

        }

        /// <summary>
        /// 新生儿测新筛查统计表
        /// </summary>
        /// <returns></returns>
        public string GetNewbornScreeningReport()
        {
            // Passes the date range from the csrq key, the region, the unit and tjlx to
            // proc_ycf_tjfx_xsecsqk and returns its first table as grid JSON. Bounds default to
            // one month ago and today.
            try
            {
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_ycf_wcbj_tjfx", "total", ref strCode, ref strMsg))
                {
                    string dqid = (string.IsNullOrEmpty(requst["dqid"]) ? Czy.dqid_xq : JString.ShorDqid(requst["dqid"]));
                    string dwid = requst["dwid"];
                    string rq = requst["csrq"];
                    string tjlx = requst["tjlx"];
                    string date1 = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd");
                    string date2 = DateTime.Now.ToString("yyyy-MM-dd");
                    int year = DateTime.Now.Year;
                    if (!string.IsNullOrEmpty(rq))
                    {
                        string rq1 = (rq.Split(',').Length > 0) ? rq.Split(',')[0] : "";
                        string rq2 = (rq.Split(',').Length > 1) ? rq.Split(',')[1] : "";
                        date1 = JString.GMTToLocal(rq1).ToString("yyyy-MM-dd");
                        date2 = JString.GMTToLocal(rq2).AddDays(1).ToString("yyyy-MM-dd");
                        year = Convert.ToDateTime(date1).Year;
                    }
                    DataTable dt = JDBGeneral.DbHelper.Query("exec " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.proc_ycf_tjfx_xsecsqk '" + Czy.yhid + "','" + SqlText(dqid) + "','" + SqlText(dwid) + "','" + date1 + "','" + date2 + "','" + SqlText(tjlx) + "'").Tables[0];
                    dt.Dispose();
                    _json.Append(JString.DataTableToDataGrid(dt));
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                }

            }
            catch (Exception e)
            {
                strMsg = e.Message.ToString().ReplaceAll();
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));

        }

        /// <summary>
        /// 助产机构住院分娩情况
        /// </summary>
        /// <returns></returns>
        public string GetInstitutionDeliveryStatus()
        {
            // Same parameter handling as GetNewbornScreeningReport, including the csrq range key,
            // but the procedure called is proc_ycf_tjfx_zcjgzyfmqk.
            try
            {
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_ycf_wcbj_tjfx", "total", ref strCode, ref strMsg))
                {
                    string dqid = (string.IsNullOrEmpty(requst["dqid"]) ? Czy.dqid_xq : JString.ShorDqid(requst["dqid"]));
                    string dwid = requst["dwid"];
                    string rq = requst["csrq"];
                    string tjlx = requst["tjlx"];
                    string date1 = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd");
                    string date2 = DateTime.Now.ToString("yyyy-MM-dd");
                    int year = DateTime.Now.Year;
                    if (!string.IsNullOrEmpty(rq))
                    {
                        string rq1 = (rq.Split(',').Length > 0) ? rq.Split(',')[0] : "";
                        string rq2 = (rq.Split(',').Length > 1) ? rq.Split(',')[1] : "";
                        date1 = JString.GMTToLocal(rq1).ToString("yyyy-MM-dd");
                        date2 = JString.GMTToLocal(rq2).AddDays(1).ToString("yyyy-MM-dd");
                        year = Convert.ToDateTime(date1).Year;
                    }
                    DataTable dt = JDBGeneral.DbHelper.Query("exec " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.proc_ycf_tjfx_zcjgzyfmqk '" + Czy.yhid + "','" + SqlText(dqid) + "','" + SqlText(dwid) + "','" + date1 + "','" + date2 + "','" + SqlText(tjlx) + "'").Tables[0];
                    dt.Dispose();
                    _json.Append(JString.DataTableToDataGrid(dt));
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                }

            }
            catch (Exception e)
            {
                strMsg = e.Message.ToString().ReplaceAll();
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));

        }

        /// <summary>
        /// 全市孕产妇管理
        /// </summary>
        /// <returns></returns>
        public string GetReportingSummary()
        {
            // Calls proc_ycf_tjfx_sbmycbgzb, takes the first row of each of its three result
            // tables and merges them into one object, returned as a one-row grid. First, tjlx is
            // checked against the selected region or unit, and a mismatch stops the call with a
            // message.
            try
            {
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_ycf_wcbj_tjfx", "total", ref strCode, ref strMsg))
                {
                    // Both the request dqid and the fallback dqid_xq pass through JString.ShorDqid
                    // here, so the length checks below see the same form the procedure receives.
                    string dqid = (string.IsNullOrEmpty(requst["dqid"]) ? JString.ShorDqid(Czy.dqid_xq) : JString.ShorDqid(requst["dqid"]));
                    string dwid = requst["dwid"];
                    string rq = requst["rq"];
                    string tjlx = requst["tjlx"];

                    string date1 = DateTime.Now.AddMonths(-1).ToString("yyyy-MM-dd");
                    string date2 = DateTime.Now.ToString("yyyy-MM-dd");
                    int year = DateTime.Now.Year;
                    if (!string.IsNullOrEmpty(rq))
                    {
                        string rq1 = (rq.Split(',').Length > 0) ? rq.Split(',')[0] : "";
                        string rq2 = (rq.Split(',').Length > 1) ? rq.Split(',')[1] : "";
                        date1 = JString.GMTToLocal(rq1).ToString("yyyy-MM-dd");
                        date2 = JString.GMTToLocal(rq2).AddDays(1).ToString("yyyy-MM-dd");
                        year = Convert.ToDateTime(date1).Year;
                    }
                    // Each grouping level needs a region id at least as long as its prefix: 2, 4,
                    // 6, 9 or 12 characters for tjlx 2 to 6, while tjlx 99 needs a dwid. For
                    // example, tjlx=4 with a four-character dqid sets that level's message and
                    // skips the query.
                    switch (tjlx)
                    {
                        case "2":
                            if (dqid.Length < 2)
                            {
                                strMsg = "按省统计需要选择指定的省";
                            }
                            break;
                        case "3":
                            if (dqid.Length < 4)
                            {
                                strMsg = "按市统计需要选择指定的市";
                            }
                            break;
                        case "4":
                            if (dqid.Length < 6)
                            {
                                strMsg = "按县统计需要选择指定的县";
                            }
                            break;
                        case "5":
                            if (dqid.Length < 9)
                            {
                                strMsg = "按乡统计需要选择指定的乡";
                            }
                            break;
                        case "6":
                            if (dqid.Length < 12)
                            {
                                strMsg = "按村统计需要选择指定的村";
                            }
                            break;
                        case "99":
                            if (string.IsNullOrEmpty(dwid))
                            {
                                strMsg = "按单位统计需要选择单位才能统计";
                            }
                            break;
                    }
                    // strMsg doubles as the validation result. The procedure runs only while it is
                    // empty, whether a message was set here, by AppCheckOperator or by an earlier
                    // call on this instance. On a validation failure strCode stays below 200.
                    if (string.IsNullOrEmpty(strMsg))
                    {
                        DataSet ds = JDBGeneral.DbHelper.Query("exec " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.proc_ycf_tjfx_sbmycbgzb '" + Czy.yhid + "','" + SqlText(dqid) + "','" + SqlText(dwid) + "','" + date1 + "','" + date2 + "','" + SqlText(tjlx) + "'");
                        ds.Dispose();
                        // The procedure must return at least three tables. Each is serialized with
                        // Json.NET and parsed back into a JArray.
                        JArray data1 = JArray.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(ds.Tables[0]));
                        JArray data2 = JArray.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(ds.Tables[1]));
                        JArray data3 = JArray.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(ds.Tables[2]));
                        JObject res = new JObject();
                        // Only the first row of each table is used. If the first table is empty,
                        // res stays the empty JObject created above, and the other rows are merged
                        // into it.
                        foreach (JObject item in data1)
                        {
                            res = item;
                            break;
                        }
                        foreach (JObject item in data2)
                        {

                            // Merge copies the properties of the next table's first row into res;
                            // where a property name already exists, the later table's value
                            // replaces it.
                            res.Merge(item);
                            break;
                        }
                        foreach (JObject item in data3)
                        {
                            res.Merge(item);
                            break;
                        }
                        // The merged object is wrapped as total 1 with a rows array, matching the
                        // grid shape of the other reports.
                        JArray data = new JArray();
                        data.Add(res);
                        JObject dataJObject = new JObject();
                        dataJObject.Add("total",data.Count);
                        dataJObject.Add("rows", data);
                        strCode = StatusCode._200;
                        strMsg = "数据获取成功";
                        _json.Append(dataJObject.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                strMsg = e.Message.ToString().ReplaceAll();
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));

        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlText(string value)
        {
            // Doubles every single quote so the value stays inside its surrounding quoted SQL
            // literal; a'b becomes a''b. Null passes through as null, which string concatenation
            // then treats as empty.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 仅接受数字，否则使用默认值
        /// </summary>
        private static string SqlNumber(string value, string fallback)
        {
            decimal number;
            // Returns the original text, not a reformatted number, when it parses as a decimal
            // under the invariant culture with NumberStyles.Float. That style allows surrounding
            // whitespace, a leading sign, a decimal point and an exponent, so -1.5 and 1e2 pass
            // unchanged. Null, empty, 1,5 or abc return the fallback.
            return decimal.TryParse(value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out number) ? value : fallback;
        }

        /// <summary>
        /// 判断是否为合法的列名
        /// </summary>
        private static bool IsSqlName(string value)
        {
            // Accepts only ASCII identifiers: a letter or underscore followed by letters, digits
            // or underscores. jsyyid or dw_id pass, while 1dwid, dw-id, text with a space, null or
            // empty fail.
            return !string.IsNullOrEmpty(value) && System.Text.RegularExpressions.Regex.IsMatch(value, "^[A-Za-z_][A-Za-z0-9_]*$");
        }
    }
}
