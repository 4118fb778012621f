/*
 * Serves the perinatal-care workbench. Each public method that returns a string reads its
 * parameters from the HttpRequest captured in the constructor, usually passes a permission check
 * through bLoginCzy.AppCheckOperator, then queries views or stored procedures or builds model
 * objects, and returns JString.CallBackCode(strCode, strMsg, "data", payload). State is shared
 * through instance fields: strCode starts at 400 and becomes 200 only on success, strMsg doubles
 * as the validation-failure flag, and _json accumulates the payload and is never cleared, so an
 * instance should serve one call. Save methods queue SQL statements in an ArrayList and run them
 * in one DbHelper.ExecuteSqlTran call only while strMsg is still empty, then run the queued audit
 * statements on a separately started Task. fmdjSaveCallBack chooses between the two fmdjSave
 * overloads, and zdSaveCallBack creates transfer records that zdStatusCallBack later accepts or
 * rejects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Web;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using JGeneral;
using DataAccess;
using JDBGeneral;
using eroStandComm;
using Data2;

namespace AppYcf
{
    /// <summary>
    /// 围产保健工作台
    /// </summary>
    public class PerinatalCareHandler
    {
        #region 初始化
        /// <summary>
        /// The operator for this request, either handed in by the caller or loaded from the czyid
        /// and czy_ksid parameters. Its yhid scopes every repository call, and its dwid, dqid, ryid
        /// and xm fill filters, ownership checks and audit fields.
        /// </summary>
        private loginCzy Czy;
        /// <summary>
        /// Every input comes from this request's indexer, which returns null for an absent key. The
        /// methods test with IsNullOrEmpty or == null, and several fields treat an empty value
        /// differently from a missing one.
        /// </summary>
        private HttpRequest requst;
        /// <summary>
        /// Response status: 400 from the constructor onward, overwritten through ref by
        /// AppCheckOperator when permission is refused, and set to 200 only on a path that
        /// completed.
        /// </summary>
        private string strCode = string.Empty;
        /// <summary>
        /// Empty means no problem has been found so far. The save methods test it before running
        /// their transaction, so a caught exception, a refused permission or a failed check all
        /// leave the database untouched.
        /// </summary>
        private string strMsg  = string.Empty;
        /// <summary>
        /// Payload returned under "data". Pieces appended with a trailing comma are cleaned by the
        /// TrimEnd(',') in every return statement. Nothing resets it, so calling two methods on one
        /// instance returns both payloads run together.
        /// </summary>
        private StringBuilder _json     = new StringBuilder();
        /// <summary>
        /// Paging state used by SearchRecords: _ym1 and _ym2 are the first and last row numbers of
        /// the requested page, defaulting to rows 1 through 1500 when no page is given.
        /// </summary>
        private int    _pageCurrent     = 1;
        private int    _pageSize        = 1500;
        private int    _ym1             = 1;
        private int    _ym2             = 1500;
        /// <summary>
        /// Shortened region id of the operator's unit jurisdiction. SearchRecords and wcbjSfSearch
        /// use it as the default prefix in region LIKE filters, and SearchRecords also uses it for
        /// the dg archive filter.
        /// </summary>
        private string _dwxq="";
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="res"></param>
        /// <param name="_Czy"></param>
        public PerinatalCareHandler(HttpRequest res, object _Czy)
        {
            requst       = res;
            // Starting at 400 means any method that throws or stops early reports failure without
            // having to set the code itself.
            strCode      = StatusCode._400;
            strMsg       = string.Empty;
            // A non-null _Czy must be a loginCzy, or the cast throws. A null one makes the
            // operator be loaded from the request instead.
            if (_Czy != null)
            {
                Czy = (loginCzy)_Czy;
            }
            else
            {
                // Both ids come straight from the request; a null result here makes the lookups
                // below throw out of the constructor.
                Czy = bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }
            // Region prefix: the unit's dqid_xq when the unit is found by yhid and dwid, otherwise
            // the operator's own dqid, both shortened by JString.ShorDqid. The constructor has no
            // try, so a failure in these lookups propagates to whoever creates the handler.
            UnitCode m = OrgUnitLogic.GetModel(Czy.yhid, Czy.dwid);
            if(m!=null){
                _dwxq = JString.ShorDqid(m.dqid_xq);
            }else{
                _dwxq = JString.ShorDqid(Czy.dqid);
            }
        }
        #endregion
        
        #region SearchRecords 围产保健接收的孕产妇查找
        /// <summary>
        /// SearchRecords 围产保健接收的孕产妇查找
        /// </summary>
        /// <returns></returns>
        public string SearchRecords()
        {
            // Lists maternal records from vw_ycf_mzgzt_zg. They are filtered by ID, name, date
            // range, wcbjStatus tokens and region, or by the unit's unassigned archive when
            // datatype is dg. Any exception, including a non-numeric page or pageSize, is caught
            // and its cleaned message is returned with strCode unchanged.
            try
            {
                // Requires the browse right on sj_ycf_wcbjgzt. On refusal AppCheckOperator fills
                // strCode and strMsg, and the method returns an empty payload.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_wcbjgzt", "browse", ref strCode, ref strMsg))
                {
                    #region 分页参数定义
                    string sql     = string.Empty;
                    string _Ntable = string.Empty;

                    // Sort defaults. sortOrder and sortName replace them only when pageSize is
                    // also sent.
                    string _order  = "desc"; //默认排序方式
                    string _sort   = "jdrq";  //默认排序列
                    //是否排序
                    if (!string.IsNullOrEmpty(requst["page"]))
                    {
                        // Convert.ToInt32 throws on non-numeric text, which sends control to the
                        // catch block.
                        _pageCurrent = Convert.ToInt32(requst["page"]);
                    }
                    if (!string.IsNullOrEmpty(requst["pageSize"]))
                    {
                        _pageSize = Convert.ToInt32(requst["pageSize"]);
                        // A page size of zero or less falls back to 1500.
                        if (_pageSize < 1) { _pageSize = 1500; }
                        // A sortOrder without a sortName sets _sort to null.
                        if (!string.IsNullOrEmpty(requst["sortOrder"]))
                        {
                            _order = requst["sortOrder"];
                            _sort = requst["sortName"];
                        }
                    }
                    // Row bounds for the page: page 3 with pageSize 20 gives _ym1 = 41 and _ym2 =
                    // 60. A page of zero or less keeps the values already held.
                    if (_pageCurrent > 0)
                    {
                        _ym1 = (_pageCurrent - 1) * _pageSize + 1;
                        _ym2 = (_pageCurrent) * _pageSize;
                    }
                    #endregion

                    // dg switches on the unassigned-archive filter below and turns off the
                    // wcbjStatus filters.
                    string _datatype = requst["datatype"];
                    // Conditions are appended as " and …" fragments after "where 1=1". An ID card
                    // number takes precedence over ycfbh, and either one replaces every name,
                    // date, status and region condition. User-typed values go through SqlText so
                    // single quotes are doubled.
                    StringBuilder _sqlWhere = new StringBuilder();
                    DataTable table ;
                    //查询条件判断
                    if (!string.IsNullOrEmpty(requst["sfz_hm"]))
                    {
                        //根据身份证号码查询
                        _sqlWhere.Append(" and sfz_hm ='"+SqlText(requst["sfz_hm"])+"'");
                    }
                    else if (!string.IsNullOrEmpty(requst["ycfbh"]))
                    {
                        //根据孕产妇编码查询
                        _sqlWhere.Append(" and ycfbh ='"+SqlText(requst["ycfbh"])+"'");
                    }
                    else
                    {
                        #region 默认查询条件

                        // The name is matched anywhere in xm.
                        if (!string.IsNullOrEmpty(requst["xm"]))
                        {
                            //按姓名查询
                            _sqlWhere.Append(" and xm like '%" + SqlText(requst["xm"]) + "%'");
                        }
                        // rq carries "start,end", and either half may be blank: ",X" sets only the
                        // end bound, and a value without a comma sets only the start. Each half is
                        // converted from GMT to local time and cut to its date.
                        if (!string.IsNullOrEmpty(requst["rq"]))
                        {
                            string rq1 = requst["rq"].Split(',').Length > 0 ? requst["rq"].Split(',')[0] : ""; //查询开始日期
                            string rq2 = requst["rq"].Split(',').Length > 1 ? requst["rq"].Split(',')[1] : ""; //查询结束日期
                            if (!string.IsNullOrEmpty(rq1))
                            {
                                _sqlWhere.Append(" and jdrq>='" + JString.GMTToLocal(rq1).ToString("yyyy-MM-dd") + "'");
                            }
                            if (!string.IsNullOrEmpty(rq2))
                            {
                                // The end bound moves one day forward with a strict <, so an end
                                // date D gives jdrq < D+1 and the whole of D is included.
                                _sqlWhere.Append(" and jdrq<'" + JString.GMTToLocal(rq2).AddDays(1).ToString("yyyy-MM-dd") + "'");
                            }
                        }
                        // wcbjStatus is a string of tokens tested by substring, so several can be
                        // combined, for example "GS,GWYCF". Each match adds one more AND
                        // condition, so JA and ZG together require ja to be both '1' and '0' and
                        // match nothing.
                        if (!string.IsNullOrEmpty(requst["wcbjStatus"]) && _datatype != "dg")
                        {
                            string wcbjStatus = requst["wcbjStatus"];
                            if (wcbjStatus.IndexOf("JA") > -1)
                            {
                                //查询已结案的
                                _sqlWhere.Append(" and ja='1'");
                            }
                            if (wcbjStatus.IndexOf("ZG") > -1)
                            {
                                //查询在管的
                                _sqlWhere.Append(" and ja='0'");
                            }
                            // JD and GS both compare against the operator's own unit id.
                            if (wcbjStatus.IndexOf("JD") > -1)
                            {
                                //查询接收的
                                _sqlWhere.Append(" and jdyyid='" + Czy.dwid + "'");
                            }
                            if (wcbjStatus.IndexOf("GS") > -1)
                            {
                                //查询本单位管理的
                                _sqlWhere.Append(" and gsdwid='" + Czy.dwid + "'");
                            }
                            // CKDJ and GWYCF test flag columns for '1'.
                            if (wcbjStatus.IndexOf("CKDJ") > -1)
                            {
                                //查询已分娩登记的
                                _sqlWhere.Append(" and ckdj='1'");
                            }
                            if (wcbjStatus.IndexOf("GWYCF") > -1)
                            {
                                //查询高危孕产妇
                                _sqlWhere.Append(" and gwycf='1'");
                            }
                            // LC uses the database server clock: ycq lies at least 7 days in the
                            // past, and ckdj and rydj are both 0.
                            if (wcbjStatus.IndexOf("LC") > -1)
                            {
                                //查询预产期已过7天仍未入院分娩的
                                _sqlWhere.Append(" and ckdj=0 and ycq<=dateadd(day,-7,getdate()) and rydj=0");
                            }
                            // HK and LD use the first six characters of the operator's dqid. A
                            // dqid shorter than six characters makes Substring throw, and the
                            // catch block reports it.
                            if (wcbjStatus.IndexOf("HK") > -1)
                            {
                                //按户口地址取数据
                                _sqlWhere.Append(" and hkdz_dqid like '"+Czy.dqid.Substring(0,6)+"%'");
                            }
                            if (wcbjStatus.IndexOf("LD") > -1)
                            {
                                //按现地址取数据
                                _sqlWhere.Append(" and jtzz_dqid like '" + Czy.dqid.Substring(0, 6) + "%'");
                            }
                            
                        }
                        
                        //按不同姓名或户口地址或现住地址或管理单位地址查询
                        string _type = Convert.ToString(requst["dqlx"]) == null ? "or" : requst["dqlx"].ToString();
                        // A missing dqlx means "or", and a missing dqid means the unit prefix
                        // _dwxq. Convert.ToString on a null string yields null, which these tests
                        // rely on. The chosen id is shortened and quote-escaped before it goes
                        // into the LIKE patterns.
                        string SqlDqid = SqlText(JString.ShorDqid(Convert.ToString(requst["dqid"]) == null ? _dwxq : requst["dqid"].ToString()));
                        #region
                        // hkdz, jtzz and gxdz match one column by prefix. "or" accepts a match in
                        // any of the three region columns, "and" requires all three, and any other
                        // value, including an empty one, adds no region condition.
                        switch (_type)
                        {
                            case "hkdz": 
                                 _sqlWhere.Append(" and  hkdz_dqid like '" + SqlDqid + "%'");
                                 break;
                            case "jtzz":
                                 _sqlWhere.Append(" and  jtzz_dqid like '" + SqlDqid + "%'");
                                 break;
                            case "gxdz":
                                 _sqlWhere.Append(" and  gsd_dqid like '" + SqlDqid + "%'");
                                 break;
                            case "or":
                                 _sqlWhere.Append(" and (jtzz_dqid like '" + SqlDqid + "%' or hkdz_dqid like '" + SqlDqid + "%' or gsd_dqid like '" + SqlDqid + "%')");
                                 break;
                            case "and":
                                 _sqlWhere.Append(" and (jtzz_dqid like '" + SqlDqid + "%' and hkdz_dqid like '" + SqlDqid+ "%' and gsd_dqid like '" + SqlDqid + "%')");
                                 break;
                            default:
                                 break;
                        }
                        #endregion
                        #endregion
                    }

                    // The dg filter is added after the conditions above and limits rows to records
                    // without a gsdwid inside the unit prefix. The local setting 203003 chooses
                    // whether that prefix is tested on jtzz_dqid, on hkdz_dqid, or on either.
                    if (_datatype == "dg") {
                        //底管档案查询
                        string xqlx = LocalSettingsLogic.getDqz(Czy.yhid,Czy.dwid, "203003");
                        #region
                        if (xqlx == "jtzz")
                        {
                            //按现住址查询
                            #region
                            _sqlWhere.Append(" and jtzz_dqid like '" + _dwxq + "%' and gsdwid is null ");
                            #endregion
                        }
                        else if (xqlx == "hkdz")
                        {
                            //按户口地址查询
                            #region
                            _sqlWhere.Append(" and hkdz_dqid like '" + _dwxq + "%' and gsdwid is null ");
                            #endregion
                        }
                        else {
                            //默认不区分大小类型
                            _sqlWhere.Append(" and (hkdz_dqid like '" + _dwxq + "%' or jtzz_dqid like '" + _dwxq + "%') and gsdwid is null ");
                        }
                        #endregion
                    }
                    
                    //查询字段
                    sql = " *," +
                          "(select top 1 jzid from "+JDBGeneral.DbHelper.FreeServiceDatabase+".dbo.sj_fybj_jzjl where zt=0 and daid=zg.ycfid and dwid='"+Czy.dwid+"' and jzrq>dateadd(day,-1,getdate()) order by jzrq desc) as jzid," +
                          "(select top 1 sjid from " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_cqjc where zt = 0 and ycfid=zg.ycfid and jcrq>dateadd(day,-1,getdate()) order by jcrq desc) as cjid ";
                    // The view is aliased zg so the two correlated subqueries can refer to
                    // zg.ycfid. jzid is the newest sj_fybj_jzjl row for this unit dated after one
                    // day ago, and cjid is the newest sj_ycf_cqjc row in the same window; each is
                    // null when none exists. All matching rows come back, newest jdrq first.
                    _Ntable = JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_mzgzt_zg zg";
                    //生成查询数据表
                    table = JDBGeneral.DbHelper.Query("select " + sql + " from " + _Ntable + " where 1=1 " + _sqlWhere.ToString() + " order by jdrq desc").Tables[0];
                    // DataTable.Dispose does not clear the rows, so the table can still be
                    // converted to grid JSON below.
                    table.Dispose();
                    //生成json
                    _json.Append(JString.DataTableToDataGrid(table));
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                }
            }
            catch (Exception e)
            {
                // The exception text passes through JString.ReplaceAll before it becomes the
                // response message, and strCode keeps whatever value it had.
                strMsg = JString.ReplaceAll(e.Message.ToString());
            }
            // TrimEnd(',') removes any separator left after the last appended piece.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        #endregion
        
        #region wcbjSfSearch 围产保健接收和发出的身份查询
        /// <summary>
        /// wcbjSfSearch 围产保健接收和发出的身份查询
        /// </summary>
        /// <returns></returns>
        public string wcbjSfSearch()
        {
            // Builds its filters the same way as SearchRecords but queries vw_ckmz_yysf, with the
            // date range on yyrq and the newest yyrq first. Here wcbjStatus applies whatever
            // datatype is, there is no ZG token, and the region conditions come before the status
            // ones. The result is a JSON array from QueryArr rather than grid JSON.
            try
            {
              // Uses the same browse right on sj_ycf_wcbjgzt as SearchRecords.
              if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_wcbjgzt", "browse", ref strCode, ref strMsg))
              { 
                StringBuilder _sqlWhere = new StringBuilder();
                JArray job;
                //查询条件判断
                if (!string.IsNullOrEmpty(requst["sfz_hm"]))
                {
                    //根据身份证号码查询
                    _sqlWhere.Append(" and sfz_hm ='"+SqlText(requst["sfz_hm"])+"'");
                }
                else if (!string.IsNullOrEmpty(requst["ycfbh"]))
                {
                    //根据孕产妇编码查询
                    _sqlWhere.Append(" and ycfbh ='"+SqlText(requst["ycfbh"])+"'");
                }
                else
                {
                    #region 默认查询条件

                    if (!string.IsNullOrEmpty(requst["xm"]))
                    {
                        //按姓名查询
                        _sqlWhere.Append(" and xm like '%" + SqlText(requst["xm"]) + "%'");
                    }
                    if (!string.IsNullOrEmpty(requst["rq"]))
                    {
                        string rq1 = requst["rq"].Split(',').Length > 0 ? requst["rq"].Split(',')[0] : ""; //查询开始日期
                        string rq2 = requst["rq"].Split(',').Length > 1 ? requst["rq"].Split(',')[1] : ""; //查询结束日期
                        if (!string.IsNullOrEmpty(rq1))
                        {
                            // The start bound is inclusive. The end bound below moves one day
                            // forward and uses <, so the end date itself is included.
                            _sqlWhere.Append(" and yyrq>='" + JString.GMTToLocal(rq1).ToString("yyyy-MM-dd") + "'");
                        }
                        if (!string.IsNullOrEmpty(rq2))
                        {
                            _sqlWhere.Append(" and yyrq<'" + JString.GMTToLocal(rq2).AddDays(1).ToString("yyyy-MM-dd") + "'");
                        }
                    }
                
                    //按不同姓名或户口地址或现住地址或管理单位地址查询
                    string _type = Convert.ToString(requst["dqlx"]) == null ? "or" : requst["dqlx"].ToString();
                    // Same defaults as SearchRecords: a missing dqlx means "or", and a missing
                    // dqid means _dwxq.
                    string SqlDqid = SqlText(JString.ShorDqid(Convert.ToString(requst["dqid"]) == null ? _dwxq : requst["dqid"].ToString()));
                    #region
                    switch (_type)
                    {
                            case "hkdz": 
                                _sqlWhere.Append(" and  hkdz_dqid like '" + SqlDqid + "%'");
                                break;
                            case "jtzz":
                                _sqlWhere.Append(" and  jtzz_dqid like '" + SqlDqid + "%'");
                                break;
                            case "gxdz":
                                _sqlWhere.Append(" and  gsd_dqid like '" + SqlDqid + "%'");
                                break;
                            case "or":
                                _sqlWhere.Append(" and (jtzz_dqid like '" + SqlDqid + "%' or hkdz_dqid like '" + SqlDqid + "%' or gsd_dqid like '" + SqlDqid + "%')");
                                break;
                            case "and":
                                _sqlWhere.Append(" and (jtzz_dqid like '" + SqlDqid + "%' and hkdz_dqid like '" + SqlDqid+ "%' and gsd_dqid like '" + SqlDqid + "%')");
                                break;
                            default:
                                break;
                    }
                    #region
                        // Status conditions are ANDed like the region ones, so placing them after
                        // the region switch does not change which rows match.
                        if (!string.IsNullOrEmpty(requst["wcbjStatus"]))
                        {
                            string wcbjStatus = requst["wcbjStatus"];
                            if (wcbjStatus.IndexOf("JA") > -1)
                            {
                                //查询已结案的
                                _sqlWhere.Append(" and ja='1'");
                            }
                            if (wcbjStatus.IndexOf("JD") > -1)
                            {
                                //查询接收的
                                _sqlWhere.Append(" and jdyyid='" + Czy.dwid + "'");
                            }
                            if (wcbjStatus.IndexOf("GS") > -1)
                            {
                                //查询本单位管理的
                                _sqlWhere.Append(" and gsdwid='" + Czy.dwid + "'");
                            }
                            if (wcbjStatus.IndexOf("CKDJ") > -1)
                            {
                                //查询已分娩登记的
                                _sqlWhere.Append(" and ckdj='1'");
                            }
                            if (wcbjStatus.IndexOf("GWYCF") > -1)
                            {
                                //查询高危孕产妇
                                _sqlWhere.Append(" and gwycf='1'");
                            }
                            if (wcbjStatus.IndexOf("LC") > -1)
                            {
                                //查询预产期已过7天仍未入院分娩的
                                _sqlWhere.Append(" and ckdj=0 and ycq<=dateadd(day,-7,getdate()) and rydj=0");
                            }
                            if (wcbjStatus.IndexOf("HK") > -1)
                            {
                                //按户口地址取数据
                                _sqlWhere.Append(" and hkdz_dqid like '"+Czy.dqid.Substring(0,6)+"%'");
                            }
                            if (wcbjStatus.IndexOf("LD") > -1)
                            {
                                //按现地址取数据
                                _sqlWhere.Append(" and jtzz_dqid like '" + Czy.dqid.Substring(0, 6) + "%'");
                            }
                            
                        }
                        #endregion
                    #endregion
                    #endregion
                }

                // QueryArr returns a JArray, which Json.NET serializes on the next line, so the
                // data payload is an array of row objects.
                job = JDBGeneral.DbHelper.QueryArr("select * from " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.vw_ckmz_yysf where 1=1 " + _sqlWhere.ToString() + " order by yyrq desc");

                _json.Append(Newtonsoft.Json.JsonConvert.SerializeObject(job));

                strCode = StatusCode._200;
                strMsg = "数据获取成功";
              }
            }
            catch(Exception e)
            {
                strMsg = JString.ReplaceAll(e.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        #endregion
        
        #region LoadMessageByIdCard 根据身份证号码返回建档信息
        /// <summary>
        /// Prepares a pre-filled form for a new maternal record from an ID card number. strMsg is
        /// "1" when a source was found and "0" otherwise, and strCode is 200 in both cases. An
        /// earlier maternal record is the preferred source; failing that, the personal record and
        /// the newest linked partner record are used. No permission check is made.
        /// </summary>
        public string LoadMessageByIdCard()
        {
            try
            {
                JObject job = new JObject();
                string _sfz = requst["sfz_hm"];
                string _jzkh = requst["jzkh"];
                string _ycfid = requst["ycfid"];
                // Without sfz_hm the payload is an empty object and strMsg is "0".
                if (!string.IsNullOrEmpty(_sfz))
                {
                    JObject job4 = new JObject();
                    JObject job2 = new JObject();
                    string wr = string.Empty;
                    //获取已存档案
                    if (!string.IsNullOrEmpty(_ycfid))
                    {
                        // A ycfid, when sent, narrows the search to that one record as well as the
                        // ID card.
                        wr =wr+" and ycfid='"+SqlText(_ycfid)+"'";
                    }
                    if (!string.IsNullOrEmpty(_sfz))
                    {
                        wr =wr+" and sfz_hm='"+SqlText(_sfz)+"'";
                    }


                    // Newest record first, so yclist1[0] is the latest one by jdrq.
                    List<MaternityBasicRecord> yclist1 = CaseFileRepository.GetModelFilter(Czy.yhid, wr+" order by jdrq desc");

                    // The personal-record lookup runs every time but is used only when no maternal
                    // record was found.
                    List<PatientInfo> yclist2 = PersonRecordRepository.GetModelFilter(Czy.yhid, " and sfz_hm='"+SqlText(_sfz)+"'");
                    #region 合并数据
                    if (yclist1.Count > 0)
                    {
                        // The latest record becomes a template. Its ycfid and ycfbh are cleared so
                        // the client saves it as a new record, and yc goes up by one (1 becomes
                        // 2). mcyj and ycq are reset to the null-date default, and the
                        // registration date, unit and doctor become now and the current operator.
                        MaternityBasicRecord model = yclist1[0];
                        BasicConditionRecord model2 = bSjycfjbqk.GetModel(Czy.yhid, model.ycfid);
                        model.ycfid = string.Empty;
                        model.yc += 1;
                        model.ycfbh = string.Empty;
                        model.jdyz = string.Empty;
                        model.mcyj = DefaultValue.DefaultValueForNullDate;
                        model.ycq = DefaultValue.DefaultValueForNullDate;
                        model.jdrq = DateTime.Now;
                        model.jdyyid = Czy.dwid;
                        model.jdysid = Czy.ryid;
                        // kh comes from the jzkh parameter and may be null.
                        model.kh = _jzkh;

                        string _nhoury = string.Empty;
                        int _nl = 0;
                        string _yl = string.Empty;
                        // Age today from csrq. Convert.ToByte narrows the integer output and
                        // throws on a value below 0 or above 255.
                        JString.GetYzNlYl("nl", model.csrq, DateTime.Now, out _nhoury, out _nl, out _yl);
                        model.nl =Convert.ToByte(_nl);

                        // Sources are combined with JObject.Merge, where a later source replaces
                        // same-named non-null values. The template goes first, then the
                        // base-condition data with the partner age ar_nl, then the personal
                        // record, which therefore wins on any shared key.
                        job2 = JObject.Parse(JsonHelper.SerializeObject(model));
                        if (model2 != null)
                        {
                            JString.GetYzNlYl("nl", model2.ar_csrq, DateTime.Now, out _nhoury, out _nl, out _yl);
                            // Partner age is recomputed from ar_csrq in the same way and stored as
                            // a short.
                            model2.ar_nl = (short)Convert.ToByte(_nl);
                            job4 = JObject.Parse(JsonHelper.SerializeObject(model2));
                        }
                        // job4 stays an empty object when there is no base-condition record, so
                        // this merge then adds nothing.
                        job2.Merge(job4);

                        job.Merge(job2);

                        // The personal record is found through the template's grid, not through
                        // sfz_hm.
                        PatientInfo model3 = PersonRecordRepository.GetModel(Czy.yhid,model.grid);
                        if (model3 != null)
                        {
                            JObject job10 = JObject.Parse(JsonHelper.SerializeObject(model3));
                            job.Merge(job10);
                        }
                        strMsg = "1";
                    }
                    else if (yclist2.Count > 0)
                    {
                        // No earlier maternal record, so the form starts from the first personal
                        // record found by sfz_hm.
                        PatientInfo model = yclist2[0];
                        // Partner data comes from the newest partner record whose fn_gx is the
                        // literal shown and whose fn_grid is this person's grid.
                        List<PartnerPersonalInfo> yclist3 = bSjfybjgrxxar.GetModelFilter(Czy.yhid, " and fn_gx='妻子' and fn_grid='"+model.grid+"' order by last_modified desc");

                        job2 = JObject.Parse(JsonHelper.SerializeObject(model));
                        // yc and cc come from the personal reproductive history. If either still
                        // holds DefaultValueForByte, 1 and 0 are sent instead.
                        job2.Add("yc",model.ycs_yc!=DefaultValue.DefaultValueForByte?model.ycs_yc:(int)1);
                        job2.Add("cc",model.ycs_cc!=DefaultValue.DefaultValueForByte?model.ycs_cc:(int)0);
                        job2.Add("kh", _jzkh);
                        // The registration date is sent as a GMT string here, while on the
                        // template path jdrq is a DateTime inside the serialized model.
                        job2.Add("jdrq",JString.ToGMTString(DateTime.Now));
                        job2.Add("jdyyid", Czy.dwid);
                        job2.Add("jdysid", Czy.ryid);
                        
                        string _nhoury = string.Empty;
                        int _nl = 0;
                        string _yl = string.Empty;
                        JString.GetYzNlYl("nl", model.csrq, DateTime.Now, out _nhoury, out _nl, out _yl);
                        // Here nl receives the text output _nhoury of GetYzNlYl, not the integer
                        // _nl used on the template path.
                        job2.Add("nl", _nhoury);
                        if (yclist3.Count > 0)
                        {
                            PartnerPersonalInfo model2 = yclist3[0];

                             // Partner fields are copied onto a new BasicConditionRecord so they
                             // serialize under the same ar_ names the template path produces.
                             BasicConditionRecord model3 = new BasicConditionRecord();
                            model3.ar_xm = model2.xm;
                            model3.ar_sfzlx = model2.sfz_lx;
                            model3.ar_sfzh = model2.sfz_hm;
                            model3.ar_csrq = model2.csrq;
                            model3.ar_mz = model2.mz;
                            model3.ar_whcd = model2.whcd;
                            model3.ar_gj = model2.gj;
                            model3.ar_hk_arrdqid = model2.hkdz_arrdqid;
                            model3.ar_hk_dqid = model2.hkdz_dqid;
                            model3.ar_hk_dqfhmc = model2.hkdz_dqfhmc;
                            model3.ar_hk_mx = model2.hkdz_mx;
                            // A partner without a household region takes the operator's region
                            // instead, with an empty detail line. If that region lookup returns
                            // null, reading it throws and the catch block reports the message.
                            if(string.IsNullOrEmpty(model3.ar_hk_arrdqid)){
                                AdminRegion xzmodel = AdminRegionLogic.GetModel(Czy.yhid, Czy.dqid);
                                model3.ar_hk_arrdqid = xzmodel.arrdqid;
                                model3.ar_hk_dqid = xzmodel.dqid;
                                model3.ar_hk_dqfhmc = xzmodel.dqfhmc;
                                model3.ar_hk_mx = string.Empty;
                            }
                            job4 = JObject.Parse(JsonHelper.SerializeObject(model3));
                            JString.GetYzNlYl("ar_nl", model3.ar_csrq, DateTime.Now, out _nhoury, out _nl, out _yl);
                            job2.Merge(job4);
                            job4.Add("nl", _nl);
                        }
                        job.Merge(job2);
                        
                        strMsg = "1";
                    }
                    
                    else {
                       strMsg = "0";
                    }
                    
                    #endregion
                }
                else
                {
                    strMsg = "0";
                }
                // The code is 200 whether or not a source record was found, so callers tell the
                // cases apart by strMsg.
                strCode = StatusCode._200;
                _json.Append(JsonHelper.SerializeObject(job));
            }
            catch (Exception e)
            {
                strMsg = JString.ReplaceAll(e.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        #endregion

        #region zdSaveCallBack 档案管理转档数据提交
        /// <summary>
        /// zdSaveCallBack 档案管理转档数据提交
        /// </summary>
        /// <returns></returns>
        public string zdSaveCallBack()
        {
            // Submits a record transfer. Type gl takes an unassigned record into the operator's
            // unit at once. zr, gszr, chzr and gwzr transfer a record in, applied immediately only
            // when the receiving unit is the operator's own. zc either releases a record to no
            // unit or names another unit. Changes and the new transfer record are queued first,
            // and the state checks that follow can still cancel everything by setting strMsg.
            try
            {
                
                // list holds the statements for the single transaction at the end. ListRz mostly
                // holds audit statements, which run afterwards on a background task.
                ArrayList list = new ArrayList();//写入ListSQL
                ArrayList ListRz = new ArrayList();
                // dyb names the target table and dybid the target row. They are read before the
                // permission check but used only after it.
                string _dyb = requst["dyb"];
                string _dybid = requst["dybid"];
                string _type = requst["type"];
                // Needs the permit right on sj_ycf_zdjl. Without it no transfer record is built
                // and nothing runs.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_zdjl", "permit", ref strCode, ref strMsg))    
                {
                   //转档内容
                    sj_fybj_zdjl model = new sj_fybj_zdjl();
                    model.yhid = Czy.yhid;
                    // The new transfer record id is generated from the operator's unit id.
                    model.sjid = JImportData.GetTableid(Czy.dwid);
                    model.dyb = _dyb;
                    model.dybid = _dybid;
                    model.type = _type;
                   
                    model.czsj = DateTime.Now;
                    model.czjgid = Czy.dwid;
                    model.czjgmc = Czy.dwmc;
                    model.czr = Czy.xm;
                    model.czrid = Czy.ryid;
                    model.type = _type;
                    model.dwid = Czy.dwid;
                    model.zt = 0;
                    model.last_modified = DateTime.Now;
                    //判断是否是纳入管理业务
                    if (model.type == "gl")
                    {
                        //游离档案申请纳入管理业务
                        model.czsm = "游离档案纳入管理";
                        model.js_dwid = Czy.dwid;
                        model.js_dwmc = Czy.dwmc;
                        model.js_qr = true;
                        model.js_qrr = Czy.xm;
                        model.js_qrrid = Czy.ryid;
                        model.js_qrsj = DateTime.Now;
                        model.js_success = true;
                        model.js_sm = "游离档案纳入管理";
                        model.bzsm = "游离档案纳入管理";
                        //查询转入机构对应的住址地址和准住机构地址
                        AdminRegion xzdqmodel = AdminRegionLogic.GetModel(Czy.yhid, Czy.dqid);
                        if (xzdqmodel == null)
                        {
                            UnitCode dwmodel = OrgUnitLogic.GetModel(Czy.yhid, Czy.dwid);
                            if (dwmodel != null)
                            {
                                xzdqmodel = AdminRegionLogic.GetModel(Czy.yhid, dwmodel.dqid);
                            }
                        }
                        // Only the two dyb values shown are handled for gl; any other table is
                        // left unchanged.
                        if (_dyb == "sj_ycf_jbzl")
                        {
                            //孕妇基本信息
                            MaternityBasicRecord ycfmodel = CaseFileRepository.GetModel(Czy.yhid, _dybid);
                            if (ycfmodel != null)
                            {
                                // The log statement is generated before the fields change.
                                ListRz.Add(bRzsjycfjbzl.WrieteRzSql(ycfmodel, Czy, "edit", "档案管理变更"));
                                ycfmodel.gsdwid = model.czjgid;
                                ycfmodel.gsdwmc = model.czjgmc;
                                if (xzdqmodel != null)
                                {
                                    ycfmodel.gsd_arrdqid = xzdqmodel.arrdqid;
                                    ycfmodel.gsd_dqfhmc = xzdqmodel.dqfhmc;
                                    ycfmodel.gsd_dqid = xzdqmodel.dqid;
                                }
                                list.Add(CaseFileRepository.UpdateSql(ycfmodel));
                            }
                        }
                        else if (_dyb == "sj_myzd_jbzl")
                        {
                            //孕妇基本信息
                            CustomFieldRecord ycfmodel = bSjmyzdjbzl.GetModel(Czy.yhid, _dybid);
                            if (ycfmodel != null)
                            {
                                ListRz.Add(bRzsjmyzdjbzl.WrieteRzSql(ycfmodel, Czy, "edit", "档案管理变更"));
                                // For the sj_myzd_jbzl table the managing unit is held in gldwid
                                // and gldw, and no region is stored.
                                ycfmodel.gldwid = model.czjgid;
                                ycfmodel.gldw = model.czjgmc;
                                list.Add(bSjmyzdjbzl.UpdateSql(ycfmodel));
                            }
                        }
                    }
                    else if (model.type == "zr" || model.type == "gszr" || model.type=="chzr" || model.type=="gwzr")
                    {
                        //非本单位档案转档
                        model.czsm = requst["czsm"] == null ? model.czsm : Convert.ToString(requst["czsm"]);
                        model.js_dwid = requst["dwid"] == null ? model.js_dwid : Convert.ToString(requst["dwid"]);
                        UnitCode mmlist = OrgUnitLogic.GetModel(Czy.yhid,model.js_dwid);
                        if(mmlist!=null){
                            model.js_dwmc = mmlist.mc;
                        }
                        // Only a transfer into the operator's own unit is applied to the target
                        // row now. For another receiving unit only the transfer record is stored
                        // below, and the change happens when that unit accepts it in
                        // zdStatusCallBack.
                        if (model.js_dwid == Czy.dwid)
                        {
                            //直接转入数据
                            AdminRegion xzdqmodel = AdminRegionLogic.GetModel(Czy.yhid, Czy.dqid);
                            if (_dyb == "sj_ycf_jbzl")
                            {
                                //孕妇基本信息
                                MaternityBasicRecord ycfmodel = CaseFileRepository.GetModel(Czy.yhid, _dybid);
                                if (ycfmodel != null)
                                {
                                    ListRz.Add(bRzsjycfjbzl.WrieteRzSql(ycfmodel, Czy, "edit", "档案管理变更"));
                                    // zr and gszr move gsdwid and the gsd_ region, and chzr moves
                                    // the postpartum unit and region in the chxydz_ fields. gwzr
                                    // leaves this table's fields as they were, though the update
                                    // statement is still queued.
                                    if(model.type=="zr" || model.type == "gszr")
                                    {
                                        ycfmodel.gsdwid = model.czjgid;
                                        ycfmodel.gsdwmc = model.czjgmc;
                                        ycfmodel.gsd_arrdqid = xzdqmodel.arrdqid;
                                        ycfmodel.gsd_dqfhmc = xzdqmodel.dqfhmc;
                                        ycfmodel.gsd_dqid = xzdqmodel.dqid;
                                    }
                                    else if (model.type == "chzr")
                                    {                                     
                                        //出院后处理
                                        ycfmodel.chxydz_fsyyid = model.czjgid;
                                        ycfmodel.chxydz_fsyymc = model.czjgmc;
                                        ycfmodel.chxydz_arrdqid = xzdqmodel.arrdqid;
                                        ycfmodel.chxydz_dqfhmc = xzdqmodel.dqfhmc;
                                        ycfmodel.chxydz_dqid = xzdqmodel.dqid;
                                    }
                                    list.Add(CaseFileRepository.UpdateSql(ycfmodel));
                                }
                            }
                            else if (_dyb == "sj_ycf_gwycf")
                            {
                                //孕妇高危档案
                                HighRiskMaternity ycfmodel = bSjycfgwycf.GetModel(Czy.yhid, _dybid);
                                if (ycfmodel != null)
                                {
                                    ListRz.Add(bRzsjycfgwycf.WrieteRzSql(ycfmodel, Czy, "edit", "高危管理档案变更"));
                                    ycfmodel.gldwid = model.czjgid;
                                    ycfmodel.gldwmc = model.czjgmc;
                                    list.Add(bSjycfgwycf.UpdateSql(ycfmodel));
                                }
                            }
                            else if (_dyb == "sj_myzd_jbzl")
                            {
                                //孕妇基本信息
                                CustomFieldRecord ycfmodel = bSjmyzdjbzl.GetModel(Czy.yhid, _dybid);
                                if (ycfmodel != null)
                                {
                                    ListRz.Add(bRzsjmyzdjbzl.WrieteRzSql(ycfmodel, Czy, "edit", "档案管理变更"));
                                    // For sj_myzd_jbzl only zr and gszr change the managing unit.
                                    if (model.type == "zr" || model.type == "gszr")
                                    {
                                        ycfmodel.gldwid = model.czjgid;
                                        ycfmodel.gldw = model.czjgmc;
                                    }
                                    list.Add(bSjmyzdjbzl.UpdateSql(ycfmodel));
                                }
                            }
                        }
                    }
                    else if (model.type == "zc")
                    {
                        //档案转出
                        if (string.IsNullOrEmpty(requst["dwid"]))
                        {
                            //直接转出至游离
                            if (_dyb == "sj_ycf_jbzl")
                            {
                                //孕妇基本信息
                                MaternityBasicRecord ycfmodel = CaseFileRepository.GetModel(Czy.yhid, _dybid);
                                // zc without a dwid releases the record: the managing unit and its
                                // region fields are blanked.
                                if (ycfmodel != null)
                                {
                                    // On this path the log statement is added to list, so it runs
                                    // inside the main transaction instead of the background log
                                    // task.
                                    list.Add(bRzsjycfjbzl.WrieteRzSql(ycfmodel, Czy, "edit", "档案管理变更"));
                                    ycfmodel.gsdwid = string.Empty;
                                    ycfmodel.gsdwmc = string.Empty;
                                    ycfmodel.gsd_arrdqid = string.Empty;
                                    ycfmodel.gsd_dqfhmc = string.Empty;
                                    ycfmodel.gsd_dqid = string.Empty;
                                    list.Add(CaseFileRepository.UpdateSql(ycfmodel));
                                }
                            }
                            else if (_dyb == "sj_myzd_jbzl")
                            {
                                //孕妇基本信息
                                CustomFieldRecord ycfmodel = bSjmyzdjbzl.GetModel(Czy.yhid, _dybid);
                                if (ycfmodel != null)
                                {
                                    list.Add(bRzsjmyzdjbzl.WrieteRzSql(ycfmodel, Czy, "edit", "档案管理变更"));
                                    // For sj_myzd_jbzl a release clears gldwid and gldw.
                                    ycfmodel.gldwid = string.Empty;
                                    ycfmodel.gldw =string.Empty;
                                    list.Add(bSjmyzdjbzl.UpdateSql(ycfmodel));
                                }
                            }
                        }
                        else
                        {
                            //转出内容
                            model.czsm = requst["czsm"] == null ? model.czsm : Convert.ToString(requst["czsm"]);
                            model.js_dwid = requst["dwid"] == null ? model.js_dwid : Convert.ToString(requst["dwid"]);
                            UnitCode mmlist = OrgUnitLogic.GetModel(Czy.yhid, model.js_dwid);
                            if (mmlist != null)
                            {
                                model.js_dwmc = mmlist.mc;
                            }
                        }
                    }
                    
                    // A transfer record is stored only when the receiving unit differs from the
                    // operator's unit. So gl, whose receiver is always the operator's unit, never
                    // adds one, and neither does a transfer into the operator's own unit.
                    if (model.js_dwid != Czy.dwid)
                    {
                        //新增转入记录
                        list.Add(bSjfybjzdjl.AddSql(model));
                        ListRz.Add(bRzsjfybjzdjl.WrieteRzSql(model, Czy, "add", "新增转档信息"));
                    }
                    //发送通知
                    if (model.type != "gl" && !string.IsNullOrEmpty(model.js_dwid))
                    {
                        // Notice category: gszr, chzr and gwzr each map to their own code, and
                        // every other type gets an empty one.
                        string ywid = model.type == "gszr" ? "09004" : model.type=="chzr"?"09003" : model.type == "gwzr" ? "09002" : "";
                        //获取接收机构对应的业务提醒人员
                        List<StaffCode> ryidlist = StaffCodeLogic.ryidListLoad(ywid, Czy.yhid, model.js_dwid);
                        if (ryidlist.Count > 0)
                        {
                            //发送通知信息
                            bSjfybjtzxx.tzxxSave(Czy, "msg", "sj_fybj_zdjl", model.sjid, "档案管理通知", model.czsm, ryidlist, list,ListRz);
                        }
                    }

                    #region 数据状态验证
                    // State checks run after every statement has been queued, and any message
                    // stops the transaction at the end. The tests are separate ifs, so a later
                    // message replaces an earlier one: a closed record with type gl and a gsdwid
                    // reports only the in-management message.
                    if (_dyb == "sj_ycf_jbzl")
                    {
                        //围产保健数据
                        MaternityBasicRecord ycfmodel = CaseFileRepository.GetModel(Czy.yhid, _dybid);
                        if (ycfmodel != null)
                        {
                            if(ycfmodel.ja){
                                strMsg = "已结案围产档案不能操作";
                            }
                            if (_type == "gl")
                            {
                                if(!string.IsNullOrEmpty(ycfmodel.gsdwid)){
                                    strMsg = "在管档案不能直接纳入管理,需要向管理机构发出专案申请";
                                }
                            }
                            else if(_type=="gszc"){
                                // gszc requires the record to be managed by the operator's unit;
                                // chzc requires the same of the postpartum unit below.
                                if (ycfmodel.gsdwid != Czy.dwid)
                                {
                                    strMsg = "非本单位管理档案不能转出";
                                }
                            }
                            else if (_type == "chzc")
                            {
                                if (ycfmodel.chxydz_fsyyid != Czy.dwid)
                                {
                                    strMsg = "非本单位管理档案不能转出";
                                }
                            }
                            else if (_type == "gszr")
                            {
                                if (string.IsNullOrEmpty(ycfmodel.gsdwid) && ycfmodel.gsdwid != Czy.dwid && !string.IsNullOrEmpty(ycfmodel.gsdwid))
                                {
                                    strMsg = "游离档案请直接纳入管理,不需要转入";
                                }
                                else if (ycfmodel.gsdwid == Czy.dwid)
                                {
                                    strMsg = "本单位管理档案不需要重复转入";
                                }
                            }
                            else if (_type == "chzr")
                            {
                                if (string.IsNullOrEmpty(ycfmodel.chxydz_fsyyid) && ycfmodel.chxydz_fsyyid != Czy.dwid && !string.IsNullOrEmpty(ycfmodel.chxydz_fsyyid))
                                {
                                    strMsg = "游离档案请直接纳入管理,不需要转入";
                                }
                                else if (ycfmodel.chxydz_fsyyid == Czy.dwid)
                                {
                                    strMsg = "本单位管理档案不需要重复转入";
                                }
                            }
                        }
                        else
                        {
                            // dyb sj_ycf_jbzl with no matching row is rejected. Other dyb values
                            // without a row pass these checks.
                            strMsg = "没有找到对应的围产档案";
                        }
                    }
                    else if (_dyb == "sj_ycf_gwycf")
                    {
                        HighRiskMaternity ycfmodel = bSjycfgwycf.GetModel(Czy.yhid, _dybid);
                        if (ycfmodel != null)
                        {
                            // Closed high-risk cases are refused first. Then, for any type other
                            // than gwzc, a case already managed here is refused, and gwzc itself
                            // requires the case to be managed here.
                            if(ycfmodel.gwja){
                                strMsg = "已结案高危专案不能操作";
                            }
                            else if(ycfmodel.gldwid==Czy.dwid && _type != "gwzc"){
                                strMsg = "本单位管理档案不需要重复转入";
                            }
                            else if(_type == "gwzc"){
                                if(ycfmodel.gldwid != Czy.dwid){
                                    strMsg = "非本单位管理档案不能转出";
                                }
                            }else if(_type == "gwzr"){
                                if(string.IsNullOrEmpty(ycfmodel.gldwid) && ycfmodel.gldwid != Czy.dwid && !string.IsNullOrEmpty(ycfmodel.gldwid)){
                                    strMsg="游离档案请直接纳入管理,不需要转入";
                                }
                                else if (ycfmodel.gldwid == Czy.dwid)
                                {
                                    strMsg = "本单位管理档案不需要重复转入";
                                }
                            }
                        }
                    }
                    else if (_dyb == "sj_myzd_gwycf")
                    {
                        // sj_myzd_gwycf is read through the sj_myzd_jbzl repository. The
                        // statement-building branches above have no case for this dyb, so no
                        // target-row update is queued for it.
                        CustomFieldRecord ycfmodel =bSjmyzdjbzl.GetModel(Czy.yhid, _dybid);
                        if (ycfmodel != null)
                        {
                            if (ycfmodel.ja)
                            {
                                strMsg = "已结案档案案不能操作";
                            }
                            else if (ycfmodel.gldwid == Czy.dwid && _type != "gwzc")
                            {
                                strMsg = "本单位管理档案不需要重复转入";
                            }
                            else if (_type == "gwzc")
                            {
                                if (ycfmodel.gldwid != Czy.dwid)
                                {
                                    strMsg = "非本单位管理档案不能转出";
                                }
                            }
                            else if (_type == "gwzr")
                            {
                                if (string.IsNullOrEmpty(ycfmodel.gldwid) && ycfmodel.gldwid != Czy.dwid && !string.IsNullOrEmpty(ycfmodel.gldwid))
                                {
                                    strMsg = "游离档案请直接纳入管理,不需要转入";
                                }
                                else if (ycfmodel.gldwid == Czy.dwid)
                                {
                                    strMsg = "本单位管理档案不需要重复转入";
                                }
                            }
                        }
                    }
                    #endregion

                    // Nothing is written unless every check passed. The statements in list run as
                    // one transaction, and a failure there is caught below with strCode unchanged.
                    if(string.IsNullOrEmpty(strMsg)){
                        DbHelper.ExecuteSqlTran(list);
                        strCode = StatusCode._200;
                        strMsg = "数据提交成功";
                        //记日志
                        if (ListRz.Count > 0)
                        {
                            // The audit statements run on a separately started Task after the main
                            // transaction. An error there is logged through bRzexcption and never
                            // reaches the caller, who has already been told of success.
                            Task taskYlshqr = new Task(() =>
                            {
                                try
                                {
                                    DbHelper.ExecuteSqlTran(ListRz);
                                }
                                catch (Exception ex)
                                {
                                    bRzexcption.WriteExcption("zdSaveCallBack", ex, Czy);
                                }
                            });
                            taskYlshqr.Start();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Also catches failures from the transaction itself; strMsg then carries the
                // database error text.
                strMsg = JString.ReplaceAll(e.Message.ToString());
            }
            string data = JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
            return data;
        }
        #endregion
        
        #region zdStatusCallBack 档案管理转档数据状态维护
        /// <summary>
        /// zdStatusCallBack 档案管理转档数据状态维护
        /// </summary>
        /// <returns></returns>
        public string zdStatusCallBack()
        {
            // Lets the receiving unit answer transfer record sjid. czfs js accepts it and applies
            // the transfer to the target row, while jj rejects it with bzsm as the reason. The
            // initiator gets a notice, and the statements run only when the operator's unit is the
            // record's receiving unit.
            try
            {
                string _bzsm = requst["bzsm"];
                string _sjid = requst["sjid"];
                string _czfs = requst["czfs"];
                ArrayList list = new ArrayList();//写入ListSQL
                ArrayList ListRz = new ArrayList();//日志记录
                #region 数据状态验证
                // Same permit right as zdSaveCallBack. A missing transfer record produces no
                // success response and an empty message.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_zdjl", "permit", ref strCode, ref strMsg))
                {
                    sj_fybj_zdjl model = bSjfybjzdjl.GetModel(Czy.yhid,_sjid);
                    if (model != null)
                    {
                        // The transfer record's log statement is built before its fields change.
                        ListRz.Add(bRzsjfybjzdjl.WrieteRzSql(model, Czy, "edit", "状态变更"));
                        // A czfs other than js or jj changes nothing on the record, but the notice
                        // and the final step below still run.
                        if (_czfs == "js")
                        {
                            #region 接受状态
                            model.js_qr = true;
                            model.js_qrr = Czy.xm;
                            model.js_qrrid = Czy.ryid;
                            model.js_qrsj = DateTime.Now;
                            model.js_sm = "受理成功";
                            model.js_success = true;
                            // The accepted transfer record is queued first, followed by the target
                            // row update.
                            list.Add(bSjfybjzdjl.UpdateSql(model));
                            switch (model.dyb)
                            {
                                case "sj_ycf_jbzl":
                                    //孕妇基本信息
                                    MaternityBasicRecord ycfmodel = CaseFileRepository.GetModel(Czy.yhid, model.dybid);
                                    ListRz.Add(bRzsjycfjbzl.WrieteRzSql(ycfmodel, Czy, "edit", "档案管理变更"));
                                    // On acceptance the target row moves to the initiating unit
                                    // czjgid and takes that unit's region. For types other than
                                    // zr, gszr and chzr this table's fields stay as they were, but
                                    // the update is still queued.
                                    AdminRegion xzdqmodel = AdminRegionLogic.GetModel(Czy.yhid, OrgUnitLogic.GetModel(Czy.yhid, model.czjgid).dqid);
                                    if (model.type == "zr" || model.type == "gszr")
                                    {
                                        ycfmodel.gsdwid = model.czjgid;
                                        ycfmodel.gsdwmc = model.czjgmc;
                                        ycfmodel.gsd_arrdqid = xzdqmodel.arrdqid;
                                        ycfmodel.gsd_dqfhmc = xzdqmodel.dqfhmc;
                                        ycfmodel.gsd_dqid = xzdqmodel.dqid;
                                    }
                                    else if (model.type == "chzr")
                                    {
                                        //出院后处理
                                        ycfmodel.chxydz_fsyyid = model.czjgid;
                                        ycfmodel.chxydz_fsyymc = model.czjgmc;
                                        ycfmodel.chxydz_arrdqid = xzdqmodel.arrdqid;
                                        ycfmodel.chxydz_dqfhmc = xzdqmodel.dqfhmc;
                                        ycfmodel.chxydz_dqid = xzdqmodel.dqid;
                                    }
                                    list.Add(CaseFileRepository.UpdateSql(ycfmodel));
                                    break;
                                case "sj_ycf_gwycf":
                                    //孕妇高危档案
                                    HighRiskMaternity ycfmodel4 = bSjycfgwycf.GetModel(Czy.yhid, model.dybid);
                                    if (ycfmodel4 != null)
                                    {
                                        ListRz.Add(bRzsjycfgwycf.WrieteRzSql(ycfmodel4, Czy, "edit", "高危管理档案变更"));
                                        // High-risk cases move to the initiating unit whatever the
                                        // type.
                                        ycfmodel4.gldwid = model.czjgid;
                                        ycfmodel4.gldwmc = model.czjgmc;
                                        list.Add(bSjycfgwycf.UpdateSql(ycfmodel4));
                                    }
                                    break;
                                default:
                                    break;
                            }

                            #endregion
                        }
                        else if (_czfs == "jj")
                        {
                            #region 拒绝接受状态
                            // A rejection is also marked as confirmed, so js_qr = 1 with
                            // js_success = 0 identifies it, which is what the JJ filter in
                            // dfpSearch looks for.
                            model.js_qr = true;
                            model.js_qrr = Czy.xm;
                            model.js_qrrid = Czy.ryid;
                            model.js_qrsj = DateTime.Now;
                            model.js_sm = _bzsm;
                            model.js_success = false;
                            list.Add(bSjfybjzdjl.UpdateSql(model));
                            #endregion
                        }
                        //查询发起通知的人员是否存在
                        List<StaffCode> ryidlist= StaffCodeLogic.GetModelFilter(Czy.yhid, " and ryid='" + model.czrid + "'");
                        if (ryidlist.Count > 0)
                        {
                            // For a czfs other than js or jj this reflects the js_success value
                            // already stored.
                            string zgmc = model.js_success ? "接收" : "拒绝";
                            //发送通知信息
                            bSjfybjtzxx.tzxxSave(Czy, "msg", "sj_fybj_zdjl", model.sjid, "档案管理通知", "您于" + model.czsj.ToString() + "发出的提醒已经由" + model.js_qrr + zgmc, ryidlist, list,ListRz);
                        }

                        #region 数据判断
                        // Only the receiving unit may answer. For any other unit nothing is
                        // executed, even though the statements were already built.
                        if (model.js_dwid != Czy.dwid)
                        {
                            strMsg = "非接收单位不能操作";
                        }
                        else {
                            DbHelper.ExecuteSqlTran(list);
                            strCode = StatusCode._200;
                            strMsg = "数据提交成功";
                            //记日志
                           if (ListRz.Count > 0)
                           {
                               Task taskYlshqr = new Task(() =>
                               {
                                   try
                                   {
                                       DbHelper.ExecuteSqlTran(ListRz);
                                   }
                                   catch (Exception ex)
                                   {
                                       bRzexcption.WriteExcption("zdStatusCallBack", ex, Czy);
                                   }

                               });
                               taskYlshqr.Start();
                           }
                        }
                        #endregion

                    }
                }
                #endregion
            }
            catch (Exception e)
            {
                strMsg = JString.ReplaceAll(e.Message.ToString());
            }
             string data = JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
             return data;
        }
        #endregion

        #region fmdjInit 分娩登记初始化
        /// <summary>
        /// 分娩登记初始化
        /// </summary>
        /// <returns></returns>
        public string fmdjInit()
        {
            // Builds the initial delivery-registration form for admission ckid. With a maternal
            // record for ycfid, the form uses that record's dates and address. Without one, a
            // non-PC client with an admission record gets a form built from the admission and the
            // personal record. The form holds an existing or default DeliveryRecord, admission
            // details, the second labor stage at top level, all five stages in ccjllist, and
            // membrane-rupture data; no permission check is made.
            try
            {
                //接收参数变量
                string _ycfid = requst["ycfid"];
                string _ckid = requst["ckid"];
                JObject job = new JObject();
                JArray arr = new JArray();
                // APPTYPE PC disables the admission-only path below.
                string _apptype = requst["APPTYPE"];
                UnitCode dwmodel = OrgUnitLogic.GetModel(Czy.yhid,Czy.dwid);
                AdminRegion xzmodel=AdminRegionLogic.GetModel(Czy.yhid, dwmodel.dqid);
                // dwlx picks csddfl below: 5 and 4 select the first two labels, and any other
                // value selects the third.
                byte dwlx = Czy.xzjb;
                if(dwmodel != null) { dwlx = dwmodel.xzjb; }
                MaternityBasicRecord gwmodel = CaseFileRepository.GetModel(Czy.yhid, requst["ycfid"]);
                AdmissionRecord rymodel = AdmissionRecordLogic.GetModel(Czy.yhid,_ckid);

                if (gwmodel != null)
                {
                    #region 分娩数据处理
                    BasicConditionRecord jbxxgw = bSjycfjbqk.GetModel(Czy.yhid, _ycfid);
                    DeliveryRecord model = bSjycfckfmdj.GetModel(Czy.yhid, _ckid);
                    //年龄和孕周数
                    string _hourstr = string.Empty;
                    int _Nl = 0;
                    string _yl = string.Empty;
                    
                    // No delivery record yet, so defaults are filled in and the form opens ready
                    // to confirm. fmsj is four hours before now, and tpmcsj is two hours after
                    // fmsj.
                    if (model == null)
                    {
                            model = new DeliveryRecord();
                            model.ckid = _ckid;
                            model.csddfl = dwlx == 5 ? "街道(乡镇)卫生院" : dwlx == 4 ? "区县级医院" : "省(地、市)级医院";
                            model.ysqk_q = "清";
                            model.ysqk_h = "清";
                            model.fmsj = DateTime.Now.AddHours(-4);
                            model.fmfs = "阴道自然分娩(会阴未切)";
                            model.wjqk = "无";
                            model.hyqk = "完整";
                            model.hylscd = "无裂伤";
                            model.tfw = "LOA";
                            // Fetus-count text from ckjc_ts: 1, 2 and 3 map to their own labels,
                            // anything above 3 to the above-three label, and zero or a missing
                            // base-condition record to the single-fetus label.
                            model.ts = jbxxgw == null ? "单胎" : jbxxgw.ckjc_ts == 1 ? "单胎" : jbxxgw.ckjc_ts == 2 ? "双胎" : jbxxgw.ckjc_ts == 3 ? "三胎" : jbxxgw.ckjc_ts > 3 ? "三胎以上" : "单胎";
                            model.gjls = "无";
                            model.gjls_bw = 0;
                            model.zg = "平安";
                            model.wjqk_zz = "无";
                            model.tpmcsj = model.fmsj.AddHours(2);
                            model.tpmcfs = "自然娩出";
                            model.tpmcqk = "完全娩出";
                            model.hysz = "无";
                            model.hyxz = "无";
                            model.tpmc_sl = 1;
                            // jsyyid is the record's registering unit when dqfl holds the literal
                            // shown, otherwise the operator's unit.
                            model.jsyyid = gwmodel.dqfl=="是"?gwmodel.jdyyid:Czy.dwid;
                    }
                    else {
                        // An existing record whose gjls_bw still holds the byte sentinel is shown
                        // as 0.
                        model.gjls_bw = model.gjls_bw == DefaultValue.DefaultValueForByte ? Convert.ToByte(0) : model.gjls_bw; 
                    }
                    // Gestational age from mcyj to fmsj. The text output becomes fmyz and is
                    // reused in the default admission diagnosis.
                    JString.GetYzNlYl("yz", gwmodel.mcyj, model.fmsj, out _hourstr, out _Nl, out _yl);
                    model.fmyz = _hourstr;
                    
                    job = JObject.Parse(JsonHelper.SerializeObject(model));
                    // Admission fields come from the admission record. Without one, a default
                    // arrival mode and diagnosis text are supplied.
                    if (rymodel != null)
                    {
                        job.Add("ryfs", rymodel.ryfs);
                        job.Add("ryrq", rymodel.ryrq);
                        job.Add("cy_rq", rymodel.cy_rq);
                        job.Add("ry_zyh", rymodel.ry_zyh);
                        job.Add("ry_zd", rymodel.ry_zd);
                        job.Add("cy_zd", rymodel.cy_zd);
                    }
                    else
                    {
                        job.Add("ryfs", "步行");
                        job.Add("ry_zd", "孕" + _hourstr + "周待产入院");
                    }
                    #endregion

                    arr =new JArray(); 
                    #region 产程数据
                    LaborProgressEntity mod1 = null;
                    LaborProgressEntity mod2 = null;
                    LaborProgressEntity mod3 = null;
                    LaborProgressEntity mod4 = null;
                    LaborProgressEntity mod5 = null;
                    // Loads the stages for this admission, earliest kssj first. The first row for
                    // each stage name fills mod1 to mod4. mod5 takes a row only if it carries the
                    // fourth-stage name, mod4 is already set, and it is the final row. Rows for
                    // stages one, two, three, four, four therefore give mod4 the first
                    // fourth-stage row and mod5 the last, while rows for stages one to four leave
                    // mod5 empty.
                    List<LaborProgressEntity> models = bSjycfckccjl.GetModelFilter(Czy.yhid, " and ckid='" + SqlText(_ckid)+"' order by kssj asc");
                    if (models.Count > 0)
                    {
                        // i counts rows from 1, so i == models.Count holds only on the last row.
                        int i = 1;
                        foreach (LaborProgressEntity model_x in models)
                        {
                            if (model_x.ccmc == "第一产程" && mod1 == null)
                            {
                                mod1 = new LaborProgressEntity();
                                mod1 = model_x;
                            }
                            else if (model_x.ccmc == "第二产程" && mod2 == null)
                            {
                                mod2 = new LaborProgressEntity();
                                mod2 = model_x;
                            }
                            else if (model_x.ccmc == "第三产程" && mod3 == null)
                            {
                                mod3 = new LaborProgressEntity();
                                mod3 = model_x;
                            }
                            else if (model_x.ccmc == "第四产程" && mod4 == null)
                            {
                                mod4 = new LaborProgressEntity();
                                mod4 = model_x;
                            }
                            else if (model_x.ccmc == "第四产程" && mod5 == null && i == models.Count)
                            {
                                mod5 = new LaborProgressEntity();
                                mod5 = model_x;
                            }
                            i++;
                        }
                    }
                    // Missing stages get placeholders with ccid temp1 to temp5 and each stage's
                    // starting-event text. On save, a ccid that finds no stored row creates a new
                    // row.
                    if (mod1 == null)
                    {
                        mod1 = new LaborProgressEntity();
                        mod1.ccid = "temp1";
                        mod1.ccmc = "第一产程";
                        mod1.ksbz="开始规律宫缩";
                    }
                    if (mod2 == null)
                    {
                        mod2 = new LaborProgressEntity();
                        mod2.ccid = "temp2";
                        mod2.ccmc = "第二产程";
                        mod2.ksbz = "宫口全开";
                    }
                    if (mod3 == null)
                    {
                        mod3 = new LaborProgressEntity();
                        mod3.ccid = "temp3";
                        mod3.ccmc = "第三产程";
                        mod3.ksbz = "胎儿娩出";
                    }
                    if (mod4 == null)
                    {
                        mod4 = new LaborProgressEntity();
                        mod4.ccid = "temp4";
                        mod4.ccmc = "第四产程";
                        mod4.ksbz = "胎盘娩出";
                    }
                    if (mod5 == null)
                    {
                        mod5 = new LaborProgressEntity();
                        mod5.ccid = "temp5";
                        mod5.ccmc = "离开产房";
                        mod5.ksbz = "产后2小时观察结束";
                    }
                    JObject json1 = JObject.Parse(JsonHelper.SerializeObject(mod1));
                    JObject json2 = JObject.Parse(JsonHelper.SerializeObject(mod2));
                    //去除空值
                    if (mod2.xy1 == DefaultValue.DefaultValueForDecimal)
                    {
                        json2.Remove("xy1");
                    }
                    if (mod2.xy2 == DefaultValue.DefaultValueForDecimal)
                    {
                        json2.Remove("xy2");
                    }
                    if (mod2.tw == DefaultValue.DefaultValueForDecimal)
                    {
                        json2.Remove("tw");
                    }
                    if (mod2.mb == DefaultValue.DefaultValueForInt)
                    {
                        json2.Remove("mb");
                    }
                    if (mod2.hx == DefaultValue.DefaultValueForInt)
                    {
                        json2.Remove("hx");
                    }
                    JObject json3 = JObject.Parse(JsonHelper.SerializeObject(mod3));
                    JObject json4 = JObject.Parse(JsonHelper.SerializeObject(mod4));
                    JObject json5 = JObject.Parse(JsonHelper.SerializeObject(mod5));
                    arr.Add(json1);
                    arr.Add(json2);
                    arr.Add(json3);
                    arr.Add(json4);
                    arr.Add(json5);
                    // The second stage's fields are merged into the top-level object so the form
                    // can bind them directly. Same-named keys are replaced by the stage's non-null
                    // values.
                    job.Merge(json2);

                    // The earliest stage row whose tm holds the ruptured value supplies how and
                    // when the membranes ruptured. Otherwise the natural method and an empty time
                    // are sent.
                    List<LaborProgressEntity> models2 = bSjycfckccjl.GetModelFilter(Czy.yhid, " and ckid='" + SqlText(_ckid) + "' and tm='已破' order by kssj asc");
                    if (models2.Count > 0)
                    {
                        job["tm_pmfs"] =models2[0].tm_pmfs;
                        job["tm_pmsj"] = models2[0].tm_pmsj;
                    }
                    else { 
                        job["tm_pmfs"] = "自然";
                        job["tm_pmsj"] = "";
                    }
                    #endregion
                    
                    job.Add("ccjllist", arr);
                    job.Add("mcyj", gwmodel.mcyj);
                    // The postpartum address defaults to the record's current address.
                    job.Add("chxydz_arrdqid", gwmodel.jtzz_arrdqid);
                    job.Add("chxydz_mx", gwmodel.jtzz_mx);
                    if(rymodel !=null){
                        // ycfid prefers the admission's daid unless it is empty or the 未建档 marker;
                        // otherwise it uses the request value.
                        job.Add("ycfid", !string.IsNullOrEmpty(rymodel.daid) && rymodel.daid!="未建档"?rymodel.daid:_ycfid);
                    }else{
                        job.Add("ycfid",_ycfid); 
                    }
                    // ckid is set after all merges, so the request value always wins over any ckid
                    // carried in by a stage or delivery record.
                    job["ckid"] = _ckid;

                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                    _json.Append(JsonHelper.SerializeObject(job));
                }
                else if (_apptype != "PC" && rymodel != null)
                {
                    #region 分娩数据处理
                    // Admission-only path with no maternal record. Defaults come from the
                    // admission and the operator: jsyyid is the operator's unit, the fetus count
                    // is single, mcyj comes from the admission, and the address comes from the
                    // personal record.
                    DeliveryRecord model = bSjycfckfmdj.GetModel(Czy.yhid, _ckid);
                    PatientInfo fbk = new PatientInfo();
                    //年龄和孕周数
                    string _hourstr = string.Empty;
                    int _Nl = 0;
                    string _yl = string.Empty;
                    
                    if (model == null)
                    {
                            model = new DeliveryRecord();
                            model.ysqk_q = "清";
                            model.ysqk_h = "清";
                            model.fmsj = DateTime.Now.AddHours(-4);
                            model.fmfs = "阴道自然分娩(会阴未切)";
                            model.wjqk = "无";
                            model.hyqk = "完整";
                            model.hylscd = "无裂伤";
                            model.tfw ="LOA";
                            model.ts = "单胎";
                            model.gjls = "无";
                            model.zg = "平安";
                            model.wjqk_zz = "无";
                            model.tpmcsj = model.fmsj.AddHours(2);
                            model.tpmcfs = "自然娩出";
                            model.tpmcqk = "完全娩出";
                            model.hysz = "无";
                            model.hyxz = "无";
                            model.tpmc_sl = 1;
                            model.jsyyid = Czy.dwid;
                            model.csddfl = dwlx == 5 ? "街道(乡镇)卫生院" : dwlx == 4 ? "区县级医院" : "省(地、市)级医院";
                        
                    }
                    JString.GetYzNlYl("yz", rymodel.mcyj, model.fmsj, out _hourstr, out _Nl, out _yl);
                    model.fmyz = _hourstr;
                   
                    job = JObject.Parse(JsonHelper.SerializeObject(model));
                    if (rymodel != null)
                    {
                        // fbk is replaced by the personal record for the admission's grid and is
                        // read for the address further down.
                        fbk = PersonRecordRepository.GetModel(Czy.yhid, rymodel.grid);
                        job.Add("ryfs", rymodel.ryfs);
                        job.Add("ryrq", rymodel.ryrq);
                        job.Add("cy_rq", rymodel.cy_rq);
                        job.Add("ry_zyh", rymodel.ry_zyh);
                        job.Add("ry_zd", rymodel.ry_zd);
                        job.Add("cy_zd", rymodel.cy_zd);
                    }
                    else
                    {
                        job.Add("ryfs", "步行");
                        job.Add("ry_zd", "孕" + _hourstr + "周待产入院");
                    }

                    #endregion
                    
                    arr = new JArray(); 
                    #region 产程数据
                    LaborProgressEntity mod1 = null;
                    LaborProgressEntity mod2 = null;
                    LaborProgressEntity mod3 = null;
                    LaborProgressEntity mod4 = null;
                    LaborProgressEntity mod5 = null;
                    List<LaborProgressEntity> models = bSjycfckccjl.GetModelFilter(Czy.yhid, " and ckid='" + SqlText(_ckid) + "' order by kssj asc");
                    if (models.Count > 0)
                    {
                        int i = 1;
                        foreach (LaborProgressEntity model_x in models)
                        {
                            if (model_x.ccmc== "第一产程" && mod1 == null)
                            {
                                mod1 = new LaborProgressEntity();
                                mod1 = model_x;
                            }
                            else if (model_x.ccmc == "第二产程" && mod2 == null)
                            {
                                mod2 = new LaborProgressEntity();
                                mod2 = model_x;
                            }
                            else if (model_x.ccmc == "第三产程" && mod3 == null)
                            {
                                mod3 = new LaborProgressEntity();
                                mod3 = model_x;
                            }
                            else if (model_x.ccmc == "第四产程" && mod4 == null)
                            {
                                mod4 = new LaborProgressEntity();
                                mod4 = model_x;
                            }
                            else if (model_x.ccmc == "第四产程" && mod5 == null && i==models.Count)
                            {
                                mod5 = new LaborProgressEntity();
                                mod5 = model_x;
                            }
                            i++;
                        }
                    }
                    // Placeholders on this path also set cxl to zero.
                    if (mod1 == null)
                    {
                        mod1 = new LaborProgressEntity();
                        mod1.ccid = "temp1";
                        mod1.ccmc = "第一产程";
                        mod1.cxl =decimal.Zero;
                        mod1.ksbz = "开始规律宫缩";
                    }
                    if (mod2 == null)
                    {
                        mod2 = new LaborProgressEntity();
                        mod2.ccid = "temp2";
                        mod2.ccmc = "第二产程";
                        mod2.cxl = decimal.Zero;
                        mod2.ksbz = "宫口全开";
                    }
                    if (mod3 == null)
                    {
                        mod3 = new LaborProgressEntity();
                        mod3.ccid = "temp3";
                        mod3.ccmc = "第三产程";
                        mod3.cxl = decimal.Zero;
                        mod3.ksbz = "胎儿娩出";
                    }
                    if (mod4 == null)
                    {
                        mod4 = new LaborProgressEntity();
                        mod4.ccid = "temp4";
                        mod4.ccmc = "第四产程";
                        mod4.cxl = decimal.Zero;
                        mod4.ksbz = "胎盘娩出";
                    }
                    if (mod5 == null)
                    {
                        mod5 = new LaborProgressEntity();
                        mod5.ccid = "temp5";
                        mod5.ccmc = "离开产房";
                        mod5.cxl = decimal.Zero;
                        mod5.ksbz = "产后2小时观察结束";
                    }
                    // Unlike the first path, sentinel values in the second stage are kept in its
                    // JSON.
                    JObject json1 = JObject.Parse(JsonHelper.SerializeObject(mod1));
                    JObject json2 = JObject.Parse(JsonHelper.SerializeObject(mod2));
                    JObject json3 = JObject.Parse(JsonHelper.SerializeObject(mod3));
                    JObject json4 = JObject.Parse(JsonHelper.SerializeObject(mod4));
                    JObject json5 = JObject.Parse(JsonHelper.SerializeObject(mod5));
                    arr.Add(json1);
                    arr.Add(json2);
                    arr.Add(json3);
                    arr.Add(json4);
                    arr.Add(json5);
                    job.Merge(json2);
                    
                    List<LaborProgressEntity> models2 = bSjycfckccjl.GetModelFilter(Czy.yhid, " and ckid='" + SqlText(_ckid) + "' and tm='已破' order by kssj asc");
                    if (models2.Count > 0)
                    {
                        job["tm_pmfs"] = models2[0].tm_pmfs;
                        job["tm_pmsj"] = models2[0].tm_pmsj;
                    }
                    else
                    {
                        job["tm_pmfs"] = "自然";
                    }

                    #endregion
                    
                    job.Add("ccjllist", arr);
                    job.Add("mcyj", rymodel.mcyj);
                    // Postpartum address: the personal record's current address, or the unit's
                    // dqid when that is empty.
                    job.Add("chxydz_arrdqid", string.IsNullOrEmpty(fbk.jtzz_arrdqid) ? dwmodel.dqid : fbk.jtzz_arrdqid);
                    job.Add("chxydz_mx", fbk.jtzz_mx);
                    job.Add("ycfid", !string.IsNullOrEmpty(rymodel.daid) && rymodel.daid != "未建档" ? rymodel.daid : _ycfid);
                    job["ckid"] = _ckid;

                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                    _json.Append(JsonHelper.SerializeObject(job));
                }
                else
                {
                    // Neither a maternal record nor, for a non-PC client, an admission record was
                    // found, so no data is returned and the code stays 400.
                    strMsg = "没有找到对应的围产保健信息";
                }
            }
            catch (Exception e)
            {
                strMsg = JString.ReplaceAll(e.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        #endregion
        
        #region fmdjSaveCallBack 分娩登记提交
        /// <summary>
        /// 分娩登记提交
        /// </summary>
        /// <returns></returns>
        public string fmdjSaveCallBack()
        {
            // Entry point for saving a delivery registration. It checks the add or edit right on
            // sj_ycf_wcbj_fmdj, then saves through the fmdjSave overload that suits the data on
            // hand. The outcome comes back through the strCode, strMsg and _json that overload
            // sets.
            try
            {
                // A missing or empty ckid means a new registration, and JString.boolToCzfs turns
                // that flag into the operation name for the permission check.
                bool NewTag = string.IsNullOrEmpty(requst["ckid"]) ? true : false;//新增标志
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_wcbj_fmdj", JString.boolToCzfs(NewTag), ref strCode, ref strMsg))
                {
                    string _ckid = requst["ckid"];
                    string _ycfid = requst["ycfid"];
                    #region 围产保健档案维护
                    //是否建立保健档案
                    MaternityBasicRecord ycfjbzl = CaseFileRepository.GetModel(Czy.yhid, _ycfid);
                    AdmissionRecord rydjmodel = AdmissionRecordLogic.GetModel(Czy.yhid, _ckid);
                    // A maternal record for ycfid takes the full path keyed by ckid. Failing that,
                    // an admission record takes the admission-only path, which receives null for
                    // the record.
                    if (ycfjbzl != null)
                    {
                        fmdjSave(ycfjbzl, _ckid);
                    }
                    else if (rydjmodel != null)
                    {
                        fmdjSave(ycfjbzl, rydjmodel);
                    }
                    else
                    {
                        strMsg = "还没有对应的围产保健档案信息";
                    }
                    #endregion
                }
                else
                {
                    // A refused permission replaces AppCheckOperator's message with this not-found
                    // text.
                    strMsg = "没有找到对应的围产保健信息";
                }
            }
            catch (Exception e)
            {
                strMsg = JString.ReplaceAll(e.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        #endregion
        #region fmdjSave 分娩登记
        /// <summary>
        /// 分娩登记
        /// </summary>
        public void fmdjSave(MaternityBasicRecord _jbzl, string _ckid)
        {
            // Full delivery save for a known maternal record. In order, it queues: a hospital-stay
            // record when the admission has none, the admission insert or update, each labor stage
            // from the list parameter, the delivery record with placental fields, and the maternal
            // record update with delivery and postpartum fields. A new delivery also adds surgery
            // history, reproductive-history counts and a postpartum appointment, and checks then
            // decide whether the whole list runs.
            ArrayList list = new ArrayList();//写入ListSQL
            ArrayList ListRz = new ArrayList();
            // mkid defaults to 203 in this overload.
            string _mkid = string.IsNullOrEmpty(requst["mkid"]) ? "203" : requst["mkid"];
            #region 准备数据
            //孕检数据
            BasicConditionRecord qdxxgw = bSjycfjbqk.GetModel(Czy.yhid, _jbzl.ycfid);
            //保健档案
            Data2.MaternalBasicInfo kabj = bSjfybjkxx.GetModel(Czy.yhid, _jbzl.kxxid, Czy.dwid);
            //保健住院
            ReferralRecord zyjl = null;
            //分娩登记
            AdmissionRecord _rydj = AdmissionRecordLogic.GetModel(Czy.yhid, _ckid);
            if (_rydj != null)
            {
                // An existing admission may already have a stay record: the newest one whose dyb
                // is sj_ycf_ck_rydj and whose dybid is this ckid.
                List<ReferralRecord> _zzjllist = bSjfybjzzjl.GetModelFilter(Czy.yhid, " and dyb='sj_ycf_ck_rydj' and dybid='" + SqlText(_ckid) + "' order by last_modified desc");
                if (_zzjllist.Count > 0)
                {
                    zyjl = new ReferralRecord();
                    zyjl = _zzjllist[0];
                }
            }
            //增加围产保健档案入院记录
            if (zyjl == null)
            {
                // No stay record, so one is created with placeholder dashes for department, bed
                // and doctors and marked as received. Both its insert and its log statement go
                // into list.
                zyjl = new ReferralRecord();
                zyjl.yhid = Czy.yhid;
                zyjl.sjid = JImportData.GetTableid(Czy.dwid);
                zyjl.mkid = _mkid;
                // Card number: the card record's kh, else the maternal record's kh, else the
                // not-issued text.
                zyjl.jzkh = kabj == null ? string.IsNullOrEmpty(_jbzl.kh) ? "未发卡" : _jbzl.kh : kabj.kh;
                zyjl.patientid = kabj == null ? string.Empty : kabj.patientid;
                zyjl.grid = _jbzl.grid;
                zyjl.daid = _jbzl.ycfid;
                zyjl.lxdh = _jbzl.lxdh;
                zyjl.hyqk = _jbzl.hyzk;
                zyjl.sq_ksmc = "-";
                zyjl.sq_ksid = "-";
                zyjl.sq_ys = "-";
                zyjl.sq_ysid = "-";
                zyjl.sq_rq = DateTime.Now;
                zyjl.sq_yszd = "-";
                zyjl.sq_wjqk = "一般";
                zyjl.sq_brly = "门诊";
                zyjl.yjje = 0.0M;
                zyjl.js = true;
                zyjl.dyb = "sj_ycf_jbzl";
                zyjl.dybid = _jbzl.ycfid;
                // A missing ry_zyh gives "-", while an empty one is stored as empty.
                zyjl.zyh = requst["ry_zyh"] == null ? "-" : Convert.ToString(requst["ry_zyh"]);
                zyjl.js_ksmc = "-";
                zyjl.js_ksid = "-";
                zyjl.js_bcid = "-";
                zyjl.js_bfh = "-";
                zyjl.js_bch = "-";
                zyjl.js_rq = DateTime.Now;
                zyjl.js_jsys = "-";
                zyjl.js_jsysid = "-";
                zyjl.zffs = "-";
                zyjl.lxr_xm = qdxxgw == null ? string.Empty : qdxxgw.lxr;
                zyjl.lxr_gx = qdxxgw == null ? string.Empty : qdxxgw.lxr_gx;
                zyjl.lxr_lxdh = qdxxgw == null ? string.Empty : qdxxgw.lxr_lxdh;
                zyjl.zz = false;
                zyjl.zz_cy = true;
                zyjl.dwid = Czy.dwid;
                zyjl.zt = 0;
                zyjl.last_modified = DateTime.Now;
                list.Add(bSjfybjzzjl.AddSql(zyjl));
                list.Add(bRzsjfybjzzjl.WrieteRzSql(zyjl, Czy, "add", "分娩登记提交"));
            }
            //分娩登记
            bool Tag = false;
            // AdmissionController reads the same request and operator. Its rydjSave builds a new
            // admission from the stay record, and its rydjWriteModel refreshes an existing one.
            AdmissionController model1 = new AdmissionController(requst,Czy);
            if (_rydj == null)
            {
                Tag = true;
                _rydj = new AdmissionRecord();
                _rydj = model1.rydjSave(zyjl, _ckid);
                _rydj.dwid = Czy.dwid;
            }
            else {
                model1.rydjWriteModel(_rydj, zyjl,_jbzl);
                ListRz.Add(bRzsjycfckrydj.WrieteRzSql(_rydj, Czy, "edit", "分娩登记数据更新"));
            }
            _rydj.fmdj = true;
            // fmrq follows the fmsj parameter when sent and otherwise keeps its value.
            _rydj.fmrq = requst["fmsj"] != null && !string.IsNullOrEmpty(requst["fmsj"]) ? JString.GMTToLocal(requst["fmsj"]) : _rydj.fmrq;
            // A new admission copies the stay record's placeholder department and bed fields, is
            // marked discharged, and is inserted. An existing admission is updated instead.
            if (Tag)
            {
                _rydj.brly = zyjl.sq_brly;
                _rydj.ryksid = zyjl.js_ksid;
                _rydj.ryksmc = zyjl.js_ksmc;
                _rydj.ry_bcid = zyjl.js_bcid;
                _rydj.ry_bfh = zyjl.js_bfh;
                _rydj.ry_bch = zyjl.js_bch;
                _rydj.zt = 0;
                _rydj.ry_yc_gw = false;
                _rydj.cy = true;
                _rydj.hlpg = false;
                _rydj.process = "已出院";
                list.Add(AdmissionRecordLogic.AddSql(_rydj));
                ListRz.Add(bRzsjycfckrydj.WrieteRzSql(_rydj, Czy, "add", "新增分娩登记信息"));
            }
            else
            {
                list.Add(AdmissionRecordLogic.UpdateSql(_rydj));
            }
            //分娩产程记录
            if (!string.IsNullOrEmpty(requst["list"]))
            {
                // list is a JSON array of stage items. A ccid with no stored row, including the
                // temp ids from fmdjInit, creates a row with a new id. A 离开产房 item is stored under
                // the fourth-stage name, which is how fmdjInit later recognises it as the fifth
                // entry.
                List<ccjlJson> list1 = JsonHelper.DeserializeJsonToList<ccjlJson>(requst["list"]);
                foreach (ccjlJson m in list1)
                {
                    bool tag=false;
                    LaborProgressEntity model = bSjycfckccjl.GetModel(Czy.yhid, m.ccid);
                    if (model == null)
                    {
                        model = new LaborProgressEntity();
                        tag = true;
                        model.ccmc = m.ccmc == "离开产房" ? "第四产程" : m.ccmc;
                        model.yhid = Czy.yhid;
                        model.ccid = JImportData.GetTableid(Czy.dwid);
                        model.ckid = _rydj.ckid;
                        model.grid = _rydj.grid;
                        model.dwid = Czy.dwid;
                        model.zt = 0;
                    }
                    else {
                        ListRz.Add(bRzsjycfckccjl.WrieteRzSql(model, Czy, "update", m.ccmc+"数据更新"));
                    }
                    // The first stage is always marked ruptured. xy1 and xy2 are single request
                    // values, so the same pressures are written to both the first and second
                    // stages.
                    if(m.ccmc=="第一产程"){
                        model.tm = "已破";
                        model.tm_pmsj = requst["tm_pmsj"] != null && !string.IsNullOrEmpty(requst["tm_pmsj"]) ? JString.GMTToLocal(Convert.ToString(requst["tm_pmsj"])) : model.tm_pmsj;
                        model.tm_pmfs = requst["tm_pmfs"] == null ? model.tm_pmfs : Convert.ToString(requst["tm_pmfs"]);
                        model.xy1 = requst["xy1"] != null && !string.IsNullOrEmpty(requst["xy1"]) ? Convert.ToDecimal(requst["xy1"]) : model.xy1;
                        model.xy2 = requst["xy2"] != null && !string.IsNullOrEmpty(requst["xy2"]) ? Convert.ToDecimal(requst["xy2"]) : model.xy2;
                    }
                    else if(m.ccmc=="第二产程"){
                        model.bfz = requst["bfz"] == null ? model.bfz : Convert.ToString(requst["bfz"]);
                        model.hbz = requst["hbz"] == null ? model.hbz : Convert.ToString(requst["hbz"]);
                        model.xy1 = requst["xy1"] != null && !string.IsNullOrEmpty(requst["xy1"]) ? Convert.ToDecimal(requst["xy1"]) : model.xy1;
                        model.xy2 = requst["xy2"] != null && !string.IsNullOrEmpty(requst["xy2"]) ? Convert.ToDecimal(requst["xy2"]) : model.xy2;
                        model.mb = requst["mb"] != null && !string.IsNullOrEmpty(requst["mb"]) ? Convert.ToInt32(requst["mb"]) : model.mb;
                        model.hx = requst["hx"] != null && !string.IsNullOrEmpty(requst["hx"]) ? Convert.ToInt32(requst["hx"]) : model.hx;
                        model.spo = requst["spo"] != null && !string.IsNullOrEmpty(requst["spo"]) ? Convert.ToDecimal(requst["spo"]) : model.spo;
                        model.tw = requst["tw"] != null && !string.IsNullOrEmpty(requst["tw"]) ? Convert.ToDecimal(requst["tw"]) : model.tw;
                        model.tm_jcfs = requst["tm_jcfs"] == null ? model.tm_jcfs : Convert.ToString(requst["tm_jcfs"]);
                        // ccs becomes true only when ccs_ld has a value.
                        if (requst["ccs_ld"] != null && !string.IsNullOrEmpty(requst["ccs_ld"]))
                        {
                            model.ccs = true;
                        }
                        else
                        {
                            model.ccs = false;
                        }
                        model.ccs_ld = requst["ccs_ld"] != null && !string.IsNullOrEmpty(requst["ccs_ld"]) ? Convert.ToDecimal(requst["ccs_ld"]) : model.ccs_ld;
                        model.ccs_ds = requst["ccs_ds"] != null && !string.IsNullOrEmpty(requst["ccs_ds"]) ? Convert.ToDecimal(requst["ccs_ds"]) : model.ccs_ds;
                    }
                    // cxl comes from the item, and a non-numeric cxl throws. kssj falls back to
                    // the stored time, or to now when the stored time is still the null-date
                    // default, so a new stage sent without a start time starts now.
                    model.cxl = string.IsNullOrEmpty(m.cxl) ? model.cxl : Convert.ToDecimal(m.cxl);
                    model.jlsj = DateTime.Now;
                    model.kssj = string.IsNullOrEmpty(m.kssj) ?(model.kssj == DefaultValue.DefaultValueForNullDate ? model.jlsj : model.kssj): JString.GMTToLocal(m.kssj);
                    model.jlrid = Czy.ryid;
                    // ksbz is always replaced by the item's text, even when that text is empty.
                    model.ksbz = m.ksbz;
                    model.jlr = Czy.xm;
                    model.last_modified = DateTime.Now;
                    if (tag)
                    {
                        ListRz.Add(bRzsjycfckccjl.WrieteRzSql(model, Czy, "add", m.ccmc+"数据提交"));
                        list.Add(bSjycfckccjl.AddSql(model));
                    }
                    else {
                        list.Add(bSjycfckccjl.UpdateSql(model));
                    }
               }
            }
            //分娩登记
            DeliveryRegistrationService fmmodel = new DeliveryRegistrationService(requst, Czy);
            bool NewTag2 = false;
            // DeliveryRegistrationService builds or loads the delivery record for this admission
            // and reports through NewTag2 whether it is new.
            DeliveryRecord model2 = fmmodel.fmdjSave(_rydj,out NewTag2);
            model2.tpmc = true;
            // Text fields change whenever the key is present, even with an empty value. Number and
            // date fields need a non-empty value.
            model2.tpmcsj = requst["tpmcsj"] != null && !string.IsNullOrEmpty(requst["tpmcsj"]) ? JString.GMTToLocal(requst["tpmcsj"]) : model2.tpmcsj;
            model2.tpmcqk = requst["tpmcqk"] == null ? model2.tpmcqk : Convert.ToString(requst["tpmcqk"]);
            model2.tpmcfs = requst["tpmcfs"] == null ? model2.tpmcfs : Convert.ToString(requst["tpmcfs"]);
            model2.tpmc_sl = requst["tpmc_sl"] != null && !string.IsNullOrEmpty(requst["tpmc_sl"]) ? Convert.ToByte(requst["tpmc_sl"]) : model2.tpmc_sl;
            model2.tpmc_qs = requst["tpmc_qs"] == null ? model2.tpmc_qs : Convert.ToString(requst["tpmc_qs"]);
            model2.tpmc_cc = requst["tpmc_cc"] == null ? model2.tpmc_cc : Convert.ToString(requst["tpmc_cc"]);
            model2.tpmc_tp_z = requst["tpmc_tp_z"] != null && !string.IsNullOrEmpty(requst["tpmc_tp_z"]) ? Convert.ToDecimal(requst["tpmc_tp_z"]) : model2.tpmc_tp_z;
            model2.tpmcycqk = requst["tpmcycqk"] == null ? model2.tpmcycqk : Convert.ToString(requst["tpmcycqk"]);
            model2.hyqkfh = requst["hyqkfh"] == null ? model2.hyqkfh : Convert.ToString(requst["hyqkfh"]);
            model2.hyxz = requst["hyxz"] == null ? model2.hyxz : Convert.ToString(requst["hyxz"]);
            model2.hysz = requst["hysz"] == null ? model2.hysz : Convert.ToString(requst["hysz"]);
            // The record's log is captured before ckdj and the postpartum fields change. ckdj_fmrq
            // is the date the appointment below is based on.
            ListRz.Add(bRzsjycfjbzl.WrieteRzSql(_jbzl, Czy, "edit", "分娩数据提交"));
            _jbzl.ckdj = true;
            _jbzl.ckdj_fmrq = model2.fmsj;

            // The postpartum region comes from chxydz_arrdqid or the record's current address.
            // When the region is found, the detail line is taken from chxydz_mx even if that is
            // null.
            string _dq = requst["chxydz_arrdqid"] == null ? _jbzl.jtzz_arrdqid : Convert.ToString(requst["chxydz_arrdqid"]);
            string _dqid = AdminRegionLogic.GetDqid(_dq);
            AdminRegion xzmodel = AdminRegionLogic.GetModel(Czy.yhid, _dqid);
            if (xzmodel != null)
            {
                _jbzl.chxydz_arrdqid = xzmodel.arrdqid;
                _jbzl.chxydz_dqid = xzmodel.dqid;
                _jbzl.chxydz_dqfhmc = xzmodel.dqfhmc;
                _jbzl.chxydz_mx = requst["chxydz_mx"];
            }
            //获取所属管理机构
            List< dm_xtgl_xzdq_pqyy> listcxhgl = bDmxtglxzdqpqyy.GetModelFilter(Czy.yhid, " and pqyylb='1' and xzdqid='" + _jbzl.chxydz_dqid + "' and zt=0");
            if (listcxhgl.Count > 0)
            {
                UnitCode dmodel = OrgUnitLogic.GetModel(Czy.yhid, listcxhgl[0].dwid);
                if (dmodel != null)
                {
                    _jbzl.chxydz_fsyyid = dmodel.dwid;
                    _jbzl.chxydz_fsyymc = dmodel.mc;
                }
            }
            list.Add(CaseFileRepository.UpdateSql(_jbzl));

            // Only a newly created delivery adds history, counts and the appointment, so saving
            // again does not count the delivery twice.
            if (NewTag2)
            {
                //增加手术记录
                if (model2.fmfs.IndexOf("剖宫产") > -1)
                {
                    // Any fmfs containing the cesarean text records a surgery in the history
                    // table.
                    MedicalHistoryRecord model3 = new MedicalHistoryRecord();
                    model3.yhid   = Czy.yhid;
                    model3.dyb    = "sj_fybj_grxx_ar";
                    model3.dybid  = _rydj.grid;
                    model3.sjid   = JImportData.GetTableid(Czy.dwid);
                    model3.dl     = "S";
                    model3.lbmc   = "sss";
                    // bsdm takes one of three fixed codes depending on fmfs, and the uterine-body
                    // variant gets a different display name in bsmc.
                    model3.bsdm   = model2.fmfs == "子宫下段横切口剖宫产" ? "04150332876" : model2.fmfs == "子宫体剖宫产" ? "04150332874" : "04150332880";
                    model3.bsmc   = model2.fmfs == "子宫体剖宫产" ? "古典式剖宫产术" : model2.fmfs;
                    // The summary joins time, gestational age, hospital, method and fetus count
                    // into one sentence.
                    model3.sm     = "于" + model2.fmsj.ToString() + "(" + model2.fmyz+")在" + model2.jsyy + model2.fmfs + "分娩," + model2.ts;
                    model3.zy     = false;
                    model3.zt     = 0;
                    model3.dwid   = Czy.dwid;
                    model3.last_modified = DateTime.Now;
                    model3.djsj = DateTime.Now;
                    model3.djys = Czy.xm;
                    model3.djyy = Czy.dwmc;
                    list.Add(bSjfybjbsjl.AddSql(model3));
                    ListRz.Add(bRzsjfybjbsjl.WrieteRzSql(model3, Czy, "add", "分娩登记记录手术史"));
                }
                //更新孕产史
                PatientInfo grid = PersonRecordRepository.GetModel(Czy.yhid, _rydj.grid);
                if (grid != null)
                {
                    ListRz.Add(bRzsjfybjgrxx.WrieteRzSql(grid, Czy, "edit", "分娩登记孕产史数据更新"));
                    grid.ycs_cc++;
                    grid.ycs_mcfmfs = model2.fmfs;
                    grid.ycs_mcfmsj = model2.fmsj;
                    if (model2.fmfs.IndexOf("剖宫产") > -1)
                    {
                        grid.ycs_pgc++;
                        grid.ycs_ssc++;
                    }
                    else
                    {
                        grid.ycs_ydzc++;
                    }
                    if (model2.fmyz2 < 37) {
                        grid.ycs_zc++;
                    }
                    list.Add(PersonRecordRepository.UpdateSql(grid));
                }
                // Insert for a new delivery record, update otherwise.
                list.Add(bSjycfckfmdj.AddSql(model2));
                ListRz.Add(bRzsjycfckfmdj.WrieteRzSql(model2, Czy, "add", "分娩登记数据提交"));
            }
            else
            {
                list.Add(bSjycfckfmdj.UpdateSql(model2));
                // This reads the stored row before the queued update has run, so the log keeps the
                // values that were there before.
                DeliveryRecord model4 = bSjycfckfmdj.GetModel(Czy.yhid, model2.ckid);
                if (model4 != null)
                {
                    ListRz.Add(bRzsjycfckfmdj.WrieteRzSql(model4, Czy, "edit", "分娩登记数据更新"));
                }
            }

            if (NewTag2)
            {
                // Postpartum check appointment 42 days after ckdj_fmrq, in the morning.
                AppointmentNotice model3 = new AppointmentNotice();
                model3.yhid = Czy.yhid;
                model3.yyid = JImportData.GetTableid(Czy.dwid);
                model3.dyb = "sj_ycf_jbzl";
                model3.dybid = _jbzl.ycfid;
                model3.yyfl = "产后42天检查";
                model3.daid = _jbzl.ycfid;
                model3.yd = false;
                model3.gb = false;
                model3.send = false;
                model3.gq = false;
                model3.dwid = Czy.dwid;
                model3.zt = 0;
                model3.yyrq =_jbzl.ckdj_fmrq.AddDays(42);
                model3.yyrq_sj = "上午";
                try
                {
                    // DayOfWeek formatted with "d" gives its number, 0 for Sunday up to 6 for
                    // Saturday, so a Monday gives 1. The empty catch leaves the field at its
                    // default on failure.
                    model3.yyrq_xqi = Convert.ToByte(model3.yyrq.DayOfWeek.ToString("d"));
                }
                catch (Exception)
                {
                }
                model3.yyrq_sd = "产后";
                model3.yyrq_sd_value = "42";
                model3.yyrq_sd_unit = "天";
                model3.yyrq_jgts = 42;
                model3.wxts = "";
                model3.xxtx = true;
                // The message text holds the name, the appointment date formatted by year, month
                // and day, and the unit name.
                model3.yylr = _jbzl.xm + "您好!为了您和宝宝健康，请您于" + model3.yyrq.ToString("yyyy年MM月dd日") +"到"+Czy.dwmc+"产科门诊进行产后42天检查。";
                model3.last_modified = DateTime.Now;
                list.Add(bSjfybjyytz.AddSql(model3));
                ListRz.Add(bRzsjfybjyytz.WrieteRzSql(model3, Czy, "add", "出院登记生成产后42天预约"));
            }
            #endregion

            #region 数据验证
            // Checks run in order, and the first failure sets strMsg. They run after every
            // statement was queued, and any message prevents all of those statements from
            // executing.
            if (model2.fmsj == DefaultValue.DefaultValueForNullDate)
            {
                strMsg = "分娩时间不能为空";
            }
            else if (string.IsNullOrEmpty(model2.fmyz))
            {
                strMsg = "分娩孕周不能为空";
            }
            else if (string.IsNullOrEmpty(model2.fmfs))
            {
                strMsg = "分娩方式不能为空";
            }
            else if (string.IsNullOrEmpty(model2.ysqk_q))
            {
                strMsg = "前羊水情况不能为空";
            }
            else if (string.IsNullOrEmpty(model2.ts))
            {
                strMsg = "分娩胎数不能为空";
            }
            else if (DateTime.Compare(model2.fmsj, DateTime.Now) > 0)
            {
                // The delivery time may not be later than the current time.
                strMsg = "分娩时间不能大于当前时间";
            }
            else if (string.IsNullOrEmpty(model2.jsys))
            {
                strMsg = "接生医生不能为空";
            }
            else if (model2.fmyz2 < 28)
            {
                strMsg = "分娩孕周不能小于28周";
            }
            else if (model2.fmyz2 > 44)
            {
                strMsg = "分娩孕周不能大于44周";
            }
            else if (model2.tpmcsj == DefaultValue.DefaultValueForNullDate)
            {
                strMsg = "胎盘娩出时间不能为空";
            }
            else if (DateTime.Compare(model2.fmsj,model2.tpmcsj)>-1)
            {
                strMsg = "分娩时间不能大于胎盘娩出时间";
            }
            else if (model2.dwid != Czy.dwid)
            {
                strMsg = "非本单位数据不能操作";
            }
           
            // Extra checks apply to methods containing the natural-delivery text. Because this is
            // a separate if, a message here replaces one from the chain above.
            if (model2.fmfs.IndexOf("自然分娩") > -1)
            {
                if (string.IsNullOrEmpty(model2.hyqk))
                {
                    strMsg = "会阴情况不能为空";
                }else if(string.IsNullOrEmpty(model2.gjls)){
                    strMsg = "宫颈裂伤情况不能为空";
                }else if (string.IsNullOrEmpty(model2.hylscd)){
                    strMsg = "会阴伤口不能为空";
                }
            }
            
            #endregion 

            if (string.IsNullOrEmpty(strMsg))
            {
                DbHelper.ExecuteSqlTran(list);
                strCode = StatusCode._200;
                strMsg = "数据提交成功";
                // Success returns an object with the delivery record's ckid. The trailing comma is
                // trimmed at return.
                _json.AppendFormat("{{\"ckid\":\"{0}\"}},", model2.ckid);
                if (ListRz.Count > 0)
                {
                    Task taskYlshqr = new Task(() =>
                    {
                        try
                        {
                            DbHelper.ExecuteSqlTran(ListRz);
                        }
                        catch (Exception ex)
                        {
                            bRzexcption.WriteExcption("fmdjSave", ex, Czy);
                        }
                    });
                    taskYlshqr.Start();
                }
                //高危列表数据更新
                if(_jbzl.ckdj && NewTag2){
                    // After a successful new delivery, the high-risk list is updated in the
                    // background from the ID card number and the admission's ckid. Errors are
                    // logged, not returned.
                    Task taskYlshqr = new Task(() =>
                    {
                        try
                        {
                            bSjhjyyjbzl.ycfidHx(_jbzl.sfz_hm, "ckid", _rydj.ckid, Czy);
                        }
                        catch (Exception ex)
                        {
                            bRzexcption.WriteExcption("fmdjSaveCallBack", ex, Czy);
                        }
                    });
                    taskYlshqr.Start();
                }
            }
        }
        #endregion 
        #region fmdjSave 分娩登记
        /// <summary>
        /// 分娩登记
        /// </summary>
        public void fmdjSave(MaternityBasicRecord _jbzl, AdmissionRecord _rydj)

        {
            // Delivery save for an admission without a maternal record. _jbzl may be null and is
            // read only for the appointment. Unlike the other overload it creates no stay record
            // and updates the admission only when the delivery is new. It also leaves any maternal
            // record untouched, requires the perineum fields for every method, and starts no
            // background high-risk update.
            ArrayList list = new ArrayList();//写入ListSQL
            ArrayList ListRz = new ArrayList();
            // mkid defaults to 204 here.
            string _mkid = string.IsNullOrEmpty(requst["mkid"]) ? "204" : requst["mkid"];
            #region 准备数据

            if (!string.IsNullOrEmpty(requst["list"]))
            {
                List<ccjlJson> list1 = JsonHelper.DeserializeJsonToList<ccjlJson>(requst["list"]);
                foreach (ccjlJson m in list1)
                {
                    bool tag = false;
                    LaborProgressEntity model = bSjycfckccjl.GetModel(Czy.yhid, m.ccid);
                    if (model==null)
                    {
                        model = new LaborProgressEntity();
                        tag = true;
                        model.ccmc = m.ccmc == "离开产房" ? "第四产程" : m.ccmc;
                        model.yhid = Czy.yhid;
                        model.ccid = JImportData.GetTableid(Czy.dwid);
                        model.ckid = _rydj.ckid;
                        model.grid = _rydj.grid;
                        model.dwid = Czy.dwid;
                        model.zt = 0;
                    }
                    else
                    {
                        ListRz.Add(bRzsjycfckccjl.WrieteRzSql(model, Czy, "update", m.ccmc + "数据更新"));
                    }
                    // Here the first stage takes only xy1 and the second only xy2, unlike the
                    // other overload.
                    if (m.ccmc == "第一产程")
                    {
                        model.tm = "已破";
                        model.tm_pmsj = requst["tm_pmsj"] != null && !string.IsNullOrEmpty(requst["tm_pmsj"]) ? JString.GMTToLocal(Convert.ToString(requst["tm_pmsj"])) : model.tm_pmsj;
                        model.tm_pmfs = requst["tm_pmfs"] == null ? model.tm_pmfs : Convert.ToString(requst["tm_pmfs"]);
                        model.xy1 = requst["xy1"] != null && !string.IsNullOrEmpty(requst["xy1"]) ? Convert.ToDecimal(requst["xy1"]) : model.xy1;
                    }
                    else if (m.ccmc == "第二产程")
                    {
                        model.bfz = requst["bfz"] == null ? model.bfz : Convert.ToString(requst["bfz"]);
                        model.hbz = requst["hbz"] == null ? model.hbz : Convert.ToString(requst["hbz"]);
                        model.xy2 = requst["xy2"] != null && !string.IsNullOrEmpty(requst["xy2"]) ? Convert.ToDecimal(requst["xy2"]) : model.xy2;
                        model.mb = requst["mb"] != null && !string.IsNullOrEmpty(requst["mb"]) ? Convert.ToInt32(requst["mb"]) : model.mb;
                        model.hx = requst["hx"] != null && !string.IsNullOrEmpty(requst["hx"]) ? Convert.ToInt32(requst["hx"]) : model.hx;
                        model.spo = requst["spo"] != null && !string.IsNullOrEmpty(requst["spo"]) ? Convert.ToDecimal(requst["spo"]) : model.spo;
                        model.tw = requst["tw"] != null && !string.IsNullOrEmpty(requst["tw"]) ? Convert.ToDecimal(requst["tw"]) : model.tw;
                        model.tm_jcfs = requst["tm_jcfs"] == null ? model.tm_jcfs : Convert.ToString(requst["tm_jcfs"]);
                        if (requst["ccs_ld"] != null && !string.IsNullOrEmpty(requst["ccs_ld"]))
                        {
                            model.ccs = true;
                        }
                        else
                        {
                            model.ccs = false;
                        }
                        model.ccs_ld = requst["ccs_ld"] != null && !string.IsNullOrEmpty(requst["ccs_ld"]) ? Convert.ToDecimal(requst["ccs_ld"]) : model.ccs_ld;
                        model.ccs_ds = requst["ccs_ds"] != null && !string.IsNullOrEmpty(requst["ccs_ds"]) ? Convert.ToDecimal(requst["ccs_ds"]) : model.ccs_ds;
                    }
                    model.cxl = string.IsNullOrEmpty(m.cxl) ? model.cxl : Convert.ToDecimal(m.cxl);
                    model.jlsj = DateTime.Now;
                    model.kssj = string.IsNullOrEmpty(m.kssj) ? (model.kssj == DefaultValue.DefaultValueForNullDate ? model.jlsj : model.kssj) : JString.GMTToLocal(m.kssj);
                    model.jlrid = Czy.ryid;
                    model.ksbz = m.ksbz;
                    model.jlr = Czy.xm;
                    model.last_modified = DateTime.Now;
                    if (tag)
                    {
                        ListRz.Add(bRzsjycfckccjl.WrieteRzSql(model, Czy, "add", m.ccmc + "数据提交"));
                        list.Add(bSjycfckccjl.AddSql(model));
                    }
                    else
                    {
                        list.Add(bSjycfckccjl.UpdateSql(model));
                    }
                }
            }
            //分娩登记
            DeliveryRegistrationService fmmodel = new DeliveryRegistrationService(requst, Czy);
            bool NewTag2 = false;
            // The same service builds or loads the delivery record and sets NewTag2.
            DeliveryRecord model2 = fmmodel.fmdjSave(_rydj,out NewTag2);
            model2.tpmc = true;
            model2.tpmcsj = requst["tpmcsj"] != null && !string.IsNullOrEmpty(requst["tpmcsj"]) ? JString.GMTToLocal(requst["tpmcsj"]) : model2.tpmcsj;
            model2.tpmcqk = requst["tpmcqk"] == null ? model2.tpmcqk : Convert.ToString(requst["tpmcqk"]);
            model2.tpmcfs = requst["tpmcfs"] == null ? model2.tpmcfs : Convert.ToString(requst["tpmcfs"]);
            model2.tpmc_sl = requst["tpmc_sl"] != null && !string.IsNullOrEmpty(requst["tpmc_sl"]) ? Convert.ToByte(requst["tpmc_sl"]) : model2.tpmc_sl;
            model2.tpmc_qs = requst["tpmc_qs"] == null ? model2.tpmc_qs : Convert.ToString(requst["tpmc_qs"]);
            model2.tpmc_cc = requst["tpmc_cc"] == null ? model2.tpmc_cc : Convert.ToString(requst["tpmc_cc"]);
            model2.tpmc_tp_z = requst["tpmc_tp_z"] != null && !string.IsNullOrEmpty(requst["tpmc_tp_z"]) ? Convert.ToDecimal(requst["tpmc_tp_z"]) : model2.tpmc_tp_z;
            model2.tpmcycqk = requst["tpmcycqk"] == null ? model2.tpmcycqk : Convert.ToString(requst["tpmcycqk"]);
            model2.hyqkfh = requst["hyqkfh"] == null ? model2.hyqkfh : Convert.ToString(requst["hyqkfh"]);
            model2.hyxz = requst["hyxz"] == null ? model2.hyxz : Convert.ToString(requst["hyxz"]);
            model2.hysz = requst["hysz"] == null ? model2.hysz : Convert.ToString(requst["hysz"]);
            if (NewTag2)
            {
                //增加手术记录
                if (model2.fmfs.IndexOf("剖宫产") > -1)
                {
                    MedicalHistoryRecord model3 = new MedicalHistoryRecord();
                    model3.yhid = Czy.yhid;
                    model3.dyb = "sj_fybj_grxx_ar";
                    model3.dybid = _rydj.grid;
                    model3.sjid = JImportData.GetTableid(Czy.dwid);
                    model3.dl = "S";
                    model3.lbmc = "sss";
                    model3.bsdm = model2.fmfs == "子宫下段横切口剖宫产" ? "04150332876" : model2.fmfs == "子宫体剖宫产" ? "04150332874" : "04150332880";
                    model3.bsmc = model2.fmfs == "子宫体剖宫产" ? "古典式剖宫产术" : model2.fmfs;
                    model3.sm = "于" + model2.fmsj.ToString() + "(" + model2.fmyz + ")在" + model2.jsyy + model2.fmfs + "分娩," + model2.ts;
                    model3.zy = false;
                    model3.zt = 0;
                    model3.dwid = Czy.dwid;
                    model3.last_modified = DateTime.Now;
                    model3.djsj = DateTime.Now;
                    model3.djys = Czy.xm;
                    model3.djyy = Czy.dwmc;
                    list.Add(bSjfybjbsjl.AddSql(model3));
                    ListRz.Add(bRzsjfybjbsjl.WrieteRzSql(model3, Czy, "add", "分娩登记记录手术史"));
                }
                //更新孕产史
                PatientInfo grid = PersonRecordRepository.GetModel(Czy.yhid, _rydj.grid);
                if (grid != null)
                {
                    ListRz.Add(bRzsjfybjgrxx.WrieteRzSql(grid, Czy, "edit", "分娩登记孕产史数据更新"));
                    grid.ycs_cc++;
                    grid.ycs_mcfmfs = model2.fmfs;
                    grid.ycs_mcfmsj = model2.fmsj;
                    if (model2.fmfs.IndexOf("剖宫产") > -1)
                    {
                        grid.ycs_pgc++;
                        grid.ycs_ssc++;
                    }
                    else
                    {
                        grid.ycs_ydzc++;
                    }
                    if (model2.fmyz2 < 37)
                    {
                        grid.ycs_zc++;
                    }
                    list.Add(PersonRecordRepository.UpdateSql(grid));
                }
                list.Add(bSjycfckfmdj.AddSql(model2));
                ListRz.Add(bRzsjycfckfmdj.WrieteRzSql(model2, Czy, "add", "分娩登记数据提交"));
                // A new delivery marks the admission as delivered, with fmrq equal to fmsj and
                // process set to the postpartum value. The log action recorded here is "add".
                _rydj.fmdj = true;
                _rydj.fmrq = model2.fmsj;
                _rydj.process = "产后";
                list.Add(AdmissionRecordLogic.UpdateSql(_rydj));
                ListRz.Add(bRzsjycfckrydj.WrieteRzSql(_rydj, Czy, "add", "分娩登记数据提交"));

            }
            else
            {
                list.Add(bSjycfckfmdj.UpdateSql(model2));
                DeliveryRecord model4 = bSjycfckfmdj.GetModel(Czy.yhid, model2.ckid);
                if (model4 != null)
                {
                    ListRz.Add(bRzsjycfckfmdj.WrieteRzSql(model4, Czy, "edit", "分娩登记数据更新"));
                }
            }

            // The appointment needs a maternal record. Its date uses ckdj_fmrq as loaded, because
            // this overload does not assign it.
            if (NewTag2 && _jbzl != null)
            {
                AppointmentNotice model3 = new AppointmentNotice();
                model3.yhid = Czy.yhid;
                model3.yyid = JImportData.GetTableid(Czy.dwid);
                model3.dyb = "sj_ycf_jbzl";
                model3.dybid = _jbzl.ycfid;
                model3.yyfl = "产后42天检查";
                model3.daid = _jbzl.ycfid;
                model3.yd = false;
                model3.gb = false;
                model3.send = false;
                model3.gq = false;
                model3.dwid = Czy.dwid;
                model3.zt = 0;
                model3.yyrq = _jbzl.ckdj_fmrq.AddDays(42);
                model3.yyrq_sj = "上午";
                try
                {
                    model3.yyrq_xqi = Convert.ToByte(model3.yyrq.DayOfWeek.ToString("d"));
                }
                catch (Exception)
                {
                }
                model3.yyrq_sd = "产后";
                model3.yyrq_sd_value = "42";
                model3.yyrq_sd_unit = "天";
                model3.yyrq_jgts = 42;
                model3.wxts = "";
                model3.xxtx = true;
                model3.yylr = _jbzl.xm + "您好!为了您和宝宝健康，请您于" + model3.yyrq.ToString("yyyy年MM月dd日") + "到" + Czy.dwmc + "产科门诊进行产后42天检查。";
                model3.last_modified = DateTime.Now;
                list.Add(bSjfybjyytz.AddSql(model3));
                ListRz.Add(bRzsjfybjyytz.WrieteRzSql(model3, Czy, "add", "出院登记生成产后42天预约"));
            }
            #endregion

            #region 数据验证
            // Same chain as the other overload, but with the perineum and cervical checks inside
            // it, so they apply to every delivery method.
            if (model2.fmsj == DefaultValue.DefaultValueForNullDate)
            {
                strMsg = "分娩时间不能为空";
            }
            else if (string.IsNullOrEmpty(model2.fmyz))
            {
                strMsg = "分娩孕周不能为空";
            }
            else if (string.IsNullOrEmpty(model2.fmfs))
            {
                strMsg = "分娩方式不能为空";
            }
            else if (string.IsNullOrEmpty(model2.ysqk_q))
            {
                strMsg = "前羊水情况不能为空";
            }
            else if (string.IsNullOrEmpty(model2.hyqk))
            {
                strMsg = "会阴情况不能为空";
            }
            else if (string.IsNullOrEmpty(model2.gjls))
            {
                strMsg = "宫颈裂伤情况不能为空";
            }
            else if (string.IsNullOrEmpty(model2.hylscd))
            {
                strMsg = "会阴伤口不能为空";
            }
            else if (string.IsNullOrEmpty(model2.ts))
            {
                strMsg = "分娩胎数不能为空";
            }
            else if (DateTime.Compare(model2.fmsj, DateTime.Now) > 0)
            {
                strMsg = "分娩时间不能大于当前时间";
            }
            else if (string.IsNullOrEmpty(model2.jsys))
            {
                strMsg = "接生医生不能为空";
            }
            else if (model2.fmyz2 < 28)
            {
                strMsg = "分娩孕周不能小于28周";
            }
            else if (model2.fmyz2 > 44)
            {
                strMsg = "分娩孕周不能大于44周";
            }
            else if (model2.tpmcsj == DefaultValue.DefaultValueForNullDate)
            {
                strMsg = "胎盘娩出时间不能为空";
            }
            else if (DateTime.Compare(model2.fmsj, model2.tpmcsj) > -1)
            {
                strMsg = "分娩时间不能大于胎盘娩出时间";
            }
            else if (model2.dwid != Czy.dwid)
            {
                strMsg = "非本单位数据不能操作";
            }

            #endregion 

            // On success the same ckid payload is returned, and the logs run in the background as
            // in the other overload.
            if (string.IsNullOrEmpty(strMsg))
            {
                DbHelper.ExecuteSqlTran(list);
                strCode = StatusCode._200;
                strMsg = "数据提交成功";
                _json.AppendFormat("{{\"ckid\":\"{0}\"}},", model2.ckid);
                if (ListRz.Count > 0)
                {
                    Task taskYlshqr = new Task(() =>
                    {
                        try
                        {
                            DbHelper.ExecuteSqlTran(ListRz);
                        }
                        catch (Exception ex)
                        {
                            bRzexcption.WriteExcption("fmdjSave", ex, Czy);
                        }
                    });
                    taskYlshqr.Start();
                }
                
            }
        }
        #endregion

        #region wcbjzxDataLoad 围产保健中心数据初始化
        /// <summary>
        /// wcbjzxDataLoad 围产保健中心数据初始化
        /// </summary>
        /// <returns></returns>
        public string wcbjzxDataLoad()
        {
            // Loads dashboard data from a stored procedure. type selects which result the
            // procedure returns and the shape of the payload. Operators with czyjb 99 use
            // proc_ycf_mzzx, keyed by their unit id and named by the unit. All others use
            // proc_ycf_wcbjzx, keyed by the short region id for their level and named by
            // dqfhmc_xq. No permission check is made.
            try
            {
                //接收参数变量
                string rqtype = requst["type"];
                //地区权限[ ycfwcbj|jdjg ]
                string _dqid = JGeneral.JString.GetRegionIdByLevel(Czy.czyjb, Czy.dqid);
                //接收参与机构
                string _czyid = Czy.dwid;
                //接收时间
                string rq1 = string.Empty;
                //接收时间2
                string rq2 = string.Empty;
                if (!string.IsNullOrEmpty(requst["rq1"]))
                {
                    rq1 = requst["rq1"];
                }
                if (!string.IsNullOrEmpty(requst["rq2"]))
                {
                    // rq2 is parsed by Convert.ToDateTime and sent one day later as yyyy-MM-dd, so
                    // an end date D becomes D+1. rq1 is passed through as typed. An unparsable rq2
                    // throws into the catch block.
                    DateTime model = Convert.ToDateTime(requst["rq2"]);
                    model =model.AddDays(1);
                    rq2 = model.ToString("yyyy-MM-dd");
                }

                //存储过程名称
                string procName = Czy.czyjb == 99 ? "proc_ycf_mzzx" : "proc_ycf_wcbjzx";
                string dqid = Czy.czyjb == 99 ? _czyid : JGeneral.JString.ShorDqid(_dqid);
                string dqmc = Czy.czyjb == 99 ? Czy.dwmc : Czy.dqfhmc_xq;
                // Arguments in order: type, key, rq1, rq2, ryid.
                DataSet ds = DbHelper.Query("exec " + DbHelper.FreeServiceDatabase + ".dbo." + procName + " '" + SqlText(rqtype) + "','" + dqid + "','" + SqlText(rq1) + "','" + rq2 + "','" + Czy.ryid + "'");
                // Disposing the DataSet does not clear its tables, which are read below.
                ds.Dispose();
               //解析数据
                StringBuilder json=new StringBuilder();
                switch (rqtype)
                {
                    // Overview totals: the eight counters of the first row, or "0" for each when
                    // the procedure returns no rows, plus the area or unit name.
                    case "datatatol":
                        //围产保健数据总览
                        if (ds.Tables[0].Rows.Count > 0)
                        {

                            json.Append(JGeneral.JString.ModelToJson("yy_zs", ds.Tables[0].Rows[0]["yy_zs"].ToString()));
                            json.Append(JGeneral.JString.ModelToJson("yy_zs_gw", ds.Tables[0].Rows[0]["yy_zs_gw"].ToString()));
                            json.Append(JGeneral.JString.ModelToJson("yy_gwsf", ds.Tables[0].Rows[0]["yy_gwsf"].ToString()));
                            json.Append(JGeneral.JString.ModelToJson("yy_cqjc", ds.Tables[0].Rows[0]["yy_cqjc"].ToString()));
                            json.Append(JGeneral.JString.ModelToJson("fm_zs", ds.Tables[0].Rows[0]["fm_zs"].ToString()));
                            json.Append(JGeneral.JString.ModelToJson("fm_zs_gw", ds.Tables[0].Rows[0]["fm_zs_gw"].ToString()));
                            json.Append(JGeneral.JString.ModelToJson("jc42_zs", ds.Tables[0].Rows[0]["jc42_zs"].ToString()));
                            json.Append(JGeneral.JString.ModelToJson("jc42_gw", ds.Tables[0].Rows[0]["jc42_gw"].ToString()));
                        }
                        else
                        {
                            json.Append(JGeneral.JString.ModelToJson("yy_zs", "0"));
                            json.Append(JGeneral.JString.ModelToJson("yy_zs_gw", "0"));
                            json.Append(JGeneral.JString.ModelToJson("yy_gwsf", "0"));
                            json.Append(JGeneral.JString.ModelToJson("yy_cqjc", "0"));
                            json.Append(JGeneral.JString.ModelToJson("fm_zs", "0"));
                            json.Append(JGeneral.JString.ModelToJson("fm_zs_gw", "0"));
                            json.Append(JGeneral.JString.ModelToJson("jc42_zs", "0"));
                            json.Append(JGeneral.JString.ModelToJson("jc42_gw", "0"));
                        }
                        json.Append(JGeneral.JString.ModelToJson("xqmc", dqmc));
                        // The fragments are wrapped in braces once their trailing comma is
                        // removed. The comma added after the braces is removed at return.
                        _json.Append("{" + json.ToString().TrimEnd(',') + "},");
                        break;
                    // Line chart: seven series per month row, each labelled with yf followed by
                    // the month character. Only the first series carries a stroke colour.
                    case "linechart":
                        //年内建档服务
                        int k1 = 0;
                        int k2 = 0;
                        int k3 = 0;
                        int k4 = 0;
                        StringBuilder str1 = new StringBuilder();
                        StringBuilder str2 = new StringBuilder();
                        StringBuilder str3 = new StringBuilder();
                        foreach (DataRow dr in ds.Tables[0].Rows)
                        {
                            json.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2},\"stroke\":\"{3}\"}},", dr["yf"].ToString() + "月", "建档人数", dr["jds"], "#ff223c");
                            json.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", dr["yf"].ToString() + "月", "产检人数", dr["cjs"]);
                            json.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", dr["yf"].ToString() + "月", "产检人次", dr["cjcs"]);
                            json.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", dr["yf"].ToString() + "月", "三病筛查数", dr["sbscs"]);
                            json.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", dr["yf"].ToString() + "月", "早孕建档数", dr["zyjds"]);
                            json.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", dr["yf"].ToString() + "月", "高危建档数", dr["gwjds"]);
                            json.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", dr["yf"].ToString() + "月", "孕妇流失数", dr["ycflss"]);
                            // Totals over all months feed three pies, each splitting jds into two
                            // parts. jds 10 with zyjds 6 gives 4 at 13 weeks or more and 6 under
                            // 13 weeks. A null count makes Convert.ToInt32 throw.
                            k1 += Convert.ToInt32(dr["jds"]);
                            k2 += Convert.ToInt32(dr["zyjds"]);
                            k3 += Convert.ToInt32(dr["sbscs"]);
                            k4 += Convert.ToInt32(dr["ycflss"]);
                        }
                        str1.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", ">=13周建档", k1 - k2);
                        str1.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "<13周建档", k2);
                        str2.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "三病未筛查", k1 - k3);
                        str2.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "三病已筛查", k3);
                        str3.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "孕妇流失", k4);
                        str3.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "孕妇在管", k1 - k4);
                        // The four arrays are wrapped in one object whose keys are the ones the
                        // chart client reads.
                        _json.AppendFormat("{{\"linedata\":{0},\"pieone\":{1},\"pietwo\":{2},\"piethree\":{3}}},", "[" + json.ToString().TrimEnd(',') + "]", "[" + str1.ToString().TrimEnd(',') + "]", "[" + str2.ToString().TrimEnd(',') + "]", "[" + str3.ToString().TrimEnd(',') + "]");
                        break;
                    // Expects at least two result sets, tips and messages. Each is serialized
                    // whole, or sent as an empty array when it has no rows.
                    case "tzxxdata":
                        StringBuilder str4 = new StringBuilder();
                        StringBuilder str5 = new StringBuilder();
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            str4.Append(JsonHelper.SerializeObject(ds.Tables[0]));
                        }
                        else
                        {
                            str4.Append("[]");
                        }
                        if (ds.Tables[1].Rows.Count > 0)
                        {
                            str5.Append(JsonHelper.SerializeObject(ds.Tables[1]));
                        }
                        else
                        {
                            str5.Append("[]");
                        }
                        _json.AppendFormat("{{\"tipsdata\":{0},\"msgdata\":{1}}},", str4.ToString().TrimEnd(','), str5.ToString().TrimEnd(','));
                        break;
                    // Any other type returns the first result set as grid JSON.
                    default:
                        _json.Append(JString.DataTableToDataGrid(ds.Tables[0]));
                        break;
                }
                //生成json
                strCode = StatusCode._200;
                strMsg = "数据获取成功";
            }
            catch (Exception e)
            {
                strMsg = JString.ReplaceAll(e.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        #endregion

        #region dfpSearch 档案分配台查询
        /// <summary>
        /// dfpSearch 档案分配台查询
        /// </summary>
        /// <returns></returns>
        public string dfpSearch()
        {
            // Archive-allocation search that needs the browse right on sj_ycf_wcbjdgl. type
            // chooses the view. gs, fs and gw apply name, ID-card and region conditions. zd lists
            // transfer records sent or received by the operator's unit, filtered by SWSTATUS.
            try
            {
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_wcbjdgl", "browse", ref strCode, ref strMsg))
                {
                    string _datatype    = requst["type"];
                    string _dqid        =JString.GetRegionIdByLevel(Czy.czyjb, Czy.dqid);
                    //查询类型
                    string _type        = requst["dqlx"];
                    StringBuilder _sqlWhere = new StringBuilder();
                    #region sql数据合拼
                    if (!string.IsNullOrEmpty(requst["xm"]))
                    {
                        //按姓名查询
                        _sqlWhere.Append(" and xm like '%" + SqlText(requst["xm"]) + "%'");
                    }
                    // Unlike the other searches, the ID card number is matched anywhere in sfz_hm,
                    // and it is combined with the name filter rather than replacing it.
                    if (!string.IsNullOrEmpty(requst["sfz_hm"]))
                    {
                        //按身份证号码查询
                        _sqlWhere.Append(" and sfz_hm like '%" + SqlText(requst["sfz_hm"]) + "%'");
                    }
                    // A dqid parameter replaces the level-based region and is quote-escaped.
                    if (!string.IsNullOrEmpty(requst["dqid"]))
                    {
                        _dqid = SqlText(requst["dqid"]);
                    }
                    // Without dqlx the switch on null goes to default, so no region condition is
                    // added. In SearchRecords, by contrast, a missing dqlx means "or".
                    switch (_type)
                    {
                        case "jtzz": 
                            _sqlWhere.Append(" and jtzz_dqid like '" + JString.ShorDqid(_dqid) + "%'");
                            break;
                        case "hkdz":
                            _sqlWhere.Append(" and hkdz_dqid like '" + JString.ShorDqid(_dqid) + "%'");
                            break;
                        case "gxdz":
                            _sqlWhere.Append(" and gsd_dqid like '" + JString.ShorDqid(_dqid) + "%'");
                            break;
                        case "and":
                            _sqlWhere.Append(" and jtzz_dqid like '" + JString.ShorDqid(_dqid) + "%' and hkdz_dqid like '" + JString.ShorDqid(_dqid) + "%' and gsd_dqid like '" + JString.ShorDqid(_dqid) + "%'");
                            break;
                        case "or":
                            _sqlWhere.Append(" and (jtzz_dqid like '" + JString.ShorDqid(_dqid) + "%' or hkdz_dqid like '" + JString.ShorDqid(_dqid) + "%' or gsd_dqid like '" + JString.ShorDqid(_dqid) + "%')");
                            break;
                        default:
                            break;
                    }
                    #endregion
                    DataTable table;
                    //生成json
                    string sqlstr = string.Empty;
                    switch (_datatype)
                    {
                        case "gs":
                            //围产保健管理状态数据
                            sqlstr = "select * from " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_wcbj_jd_dgl where 1=1 " + _sqlWhere.ToString() + " order by jdrq desc";
                            break;
                        case "fs":
                            //院内处理数据
                            sqlstr = "select * from " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_wcbj_ch_dgl where 1=1 " + _sqlWhere.ToString() + " order by ckdj_fmrq desc";
                            break;
                        case "gw":
                            //高危管理状态数据
                            sqlstr = "select * from " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_wcbj_gw_dgl where 1=1 " + _sqlWhere.ToString() + " order by gwjdrq desc";
                            break;
						case "zd":
                            //转档数据
                           string _wrzd = string.Empty + " and (js_dwid='" + Czy.dwid + "' or czjgid='" + Czy.dwid + "')";
                            // zd ignores the conditions built above. SWSTATUS tokens QR, JJ and JS
                            // each add AND conditions, so any two together match nothing, because
                            // js_qr and js_success cannot be 0 and 1 at once.
                            if (!string.IsNullOrEmpty(requst["SWSTATUS"]))
                            {
                                if (requst["SWSTATUS"].IndexOf("QR") > -1)
                                {
                                    //未确认
                                    _wrzd = _wrzd+" and js_qr=0";
                                }
                                if (requst["SWSTATUS"].IndexOf("JJ") > -1)
                                {
                                    //拒绝
                                    _wrzd = _wrzd +" and js_qr=1 and js_success=0";
                                }
                                if (requst["SWSTATUS"].IndexOf("JS") > -1)
                                {
                                    //接收
                                    _wrzd = _wrzd + " and js_qr=1 and js_success=1";
                                }
                            }
                            sqlstr = "select * from " + JDBGeneral.DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_wcbj_zd_dgl where 1=1 " + _wrzd + " order by czsj desc";
                            break;
                        // Any other type leaves sqlstr empty, and it is passed to Query as is. Any
                        // resulting exception is reported through strMsg.
                        default:
                            break;
                    }
                    table = JDBGeneral.DbHelper.Query(sqlstr).Tables[0];
                    // As in SearchRecords, Dispose leaves the rows readable for the grid
                    // conversion below.
                    table.Dispose();

                    strCode = StatusCode._200;
                    strMsg = "数据提交成功";
                    _json.Append(JString.DataTableToDataGrid(table));
                }
                
            }
            catch (Exception e)
            {
                strMsg = JString.ReplaceAll(e.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        #endregion

        #region SqlText 查询文本转义
        /// <summary>
        /// SqlText 查询文本中的单引号转义
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(string value)
        {
            // Doubles every single quote so the value stays inside a quoted SQL literal: a'b
            // becomes a''b. Null stays null, and % and _ keep their LIKE meaning.
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion
    }
}
