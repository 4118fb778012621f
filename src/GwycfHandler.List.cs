/*
 * Serves the list and detail requests for gwycf records, and each public method returns its result
 * through JString.CallBackCode as a code, a message and a data payload. gwycfList checks browse
 * rights and reads paging from requst. It then builds its filter with gwycfListStrWhere and passes
 * the select list, the joined tables and the filter to QueryPage. gwycfMsgLoad loads one record by
 * gwycfid, adds its jbzl, jbqk and grxx rows, and calls gwycfMsg for the nested details. The
 * shared fields strCode, strMsg and _json carry each outcome from the try block to the return.
 */
using AppPhoto;
using DataAccess;
using JDBGeneral;
using JGeneral;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;

namespace AppYcf
{
    public partial class GwycfHandler
    {
        #region gwycfList
        /// <summary>
        /// gwycfList
        /// </summary>
        /// <returns></returns>
        public string gwycfList()
        {
            try
            {
                // All of the work runs only when AppCheckOperator grants browse on sj_ycf_gwycf.
                // Otherwise strCode and strMsg keep whatever the check wrote into them by ref, and
                // nothing is appended to _json.
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_ycf_gwycf", "browse", ref strCode, ref strMsg))
                {
                    string dm = ""; string from = ""; string order = "desc"; string sort = "gwycf.gwjdrq";
                    // page is parsed with Convert.ToInt32, so a value that is not a number throws,
                    // and the catch block turns it into the returned message.
                    if (!string.IsNullOrEmpty(requst["page"])) { _pageCurrent = Convert.ToInt32(requst["page"]); }
                    if (!string.IsNullOrEmpty(requst["pageSize"]))
                    {
                        _pageSize = Convert.ToInt32(requst["pageSize"]);
                        // A pageSize below 1, such as 0 or -5, falls back to 15.
                        if (_pageSize < 1) { _pageSize = 15; }
                        // sortOrder and sortName are read only when pageSize is also present in
                        // the request.
                        if (!string.IsNullOrEmpty(requst["sortOrder"])) { order = requst["sortOrder"]; sort = requst["sortName"]; }
                    }
                    // The row bounds are 1-based and inclusive: page 3 with size 15 gives rows 31
                    // to 45. When page is missing or not positive, pageStartRow and pageEndRow
                    // keep their earlier values.
                    if (_pageCurrent > 0) { pageStartRow = (_pageCurrent - 1) * _pageSize + 1; pageEndRow = _pageCurrent * _pageSize; }
                    string strWhere = gwycfListStrWhere();
                    // gwtopcolor falls back to 'green' through isnull when fun_ycf_gettopcolor
                    // gives null. yyts is the number of days from today to the date returned by
                    // fun_ycf_gwycf_lastsfxx, so it is negative once that date has passed.
                    dm = " jbzl.ycfid,jbzl.grid,gwycf.gwycfid,jbzl.xm," + DbHelper._PH + ".dbo.fun_pub_loadimg(jbzl.yhid,'sj_fybj_grxx',jbzl.grid) as img,gwycf.gwjb,"
                        + DbHelper.FreeServiceDatabase + ".dbo.fun_ycf_getdqyz(jbzl.mcyj) as dqyz,isnull(" + DbHelper.FreeServiceDatabase + ".dbo.fun_ycf_gettopcolor(jbzl.ycfid),'green') as gwtopcolor,jbzl.sbsc,jbzl.ckdj,jbzl.zzrc,jbzl.ja,jbzl.ycfsw,"
                        + "datediff(day,getdate(),(select * from " + DbHelper.FreeServiceDatabase + ".dbo.fun_ycf_gwycf_lastsfxx(gwycf.gwycfid,gwycf.yhid))) as yyts ";
                    // Because these are inner joins, a row is listed only when grxx, jbzl, gwycf
                    // and dwdm all match on their ids and share the same yhid.
                    from = DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_grxx grxx "
                        + "inner join " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_jbzl jbzl on grxx.grid=jbzl.grid and grxx.yhid=jbzl.yhid "
                        + "inner join " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_gwycf gwycf on jbzl.ycfid=gwycf.ycfid and jbzl.yhid=gwycf.yhid "
                        + "inner join " + DbHelper.DataModelDatabase + ".dbo.dm_xtgl_dwdm dwdm on gwycf.gldwid=dwdm.dwid and gwycf.yhid=dwdm.yhid ";
                    // Rows are always ordered by gwjdrq, newest first.
                    // Only the page's row range is returned, with the count of all rows as total.
                    DataSet myTable = QueryPage(dm, from, strWhere, "gwycf.gwjdrq desc");
                    myTable.Dispose();
                    // DataSetToDataGrid turns the page into JSON, and that JSON is appended to
                    // _json.
                    _json.Append(JString.DataSetToDataGrid(myTable));
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                }
            }
            catch (Exception sje)
            {
                // The exception text goes through ReplaceAll before it is returned, and strCode
                // keeps its earlier value.
                strMsg = JString.ReplaceAll(sje.Message.ToString());
            }
            // Trailing commas are trimmed from _json before it is wrapped under the "data" key.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        #endregion

        #region gwycfMsgLoad
        /// <summary>
        /// gwycfMsgLoad
        /// </summary>
        /// <returns></returns>
        public string gwycfMsgLoad()
        {
            try
            {
                //取档案信息
                Data2.HighRiskMaternity db = DataAccess.bSjycfgwycf.GetModel(currentOperator.yhid, requst["gwycfid"]);
                // The record is looked up by the operator's yhid and the gwycfid from the request.
                // A null result sets the not-found message and leaves _json empty.
                if (db != null)
                {
                    // The part objects start empty, so a part with no matching row still appears
                    // in the output as an empty object.
                    JObject BgJObject = new JObject();
                    JObject ycfObject = new JObject();
                    JObject ycfqkObject = new JObject();
                    JObject gwycfObject = new JObject();
                    JObject grxxObject = new JObject();

                    //基本资料
                    Data2.MaternityBasicRecord jbModel = CaseFileRepository.GetModel(currentOperator.yhid, db.ycfid);
                    // When jbModel is null, nothing is appended, and strCode and strMsg keep their
                    // earlier values.
                    if (jbModel != null)
                    {                                            
                        ycfObject = JObject.Parse(JsonHelper.SerializeObject(jbModel));
                        // Only the first zt=0 row for the ycfid is used, and the id goes through
                        // EscapeSql before it is placed in the filter text.
                        List<Data2.vw_ycf_jbqk> jbqkList = DataAccess.bVwycfjbqk.GetModelFilter(currentOperator.yhid, " and zt=0 and ycfid='" + EscapeSql(db.ycfid) + "'");
                        if (jbqkList.Count > 0)
                        {
                            ycfqkObject = JObject.Parse(JsonHelper.SerializeObject(jbqkList[0]));
                        }
                        //获取入院状态
                        List<Data2.PregnancyHistoryView> gztList = DataAccess.bVwycfmzgztgrxx.GetModelFilter(currentOperator.yhid, " and grid='" + EscapeSql(jbModel.grid) + "'");
                        // Only the first row found for the grid fills grxx.
                        if (gztList.Count > 0)
                        {
                            grxxObject = JObject.Parse(JsonHelper.SerializeObject(gztList[0]));
                        }
                        // gwycfMsg filters on the gwycfid column and also requires zt=0, gwja=0
                        // and gwzg=0. A record that fails any of these gives an empty gwycf part.
                        gwycfObject = gwycfMsg("gwycfid", db.gwycfid);

                        // The four parts go out under the keys jbzl, jbqk, gwycf and grxx, in this
                        // order.
                        BgJObject.Add("jbzl", ycfObject);
                        BgJObject.Add("jbqk", ycfqkObject);
                        BgJObject.Add("gwycf", gwycfObject);
                        BgJObject.Add("grxx", grxxObject);
                        _json.Append(JsonHelper.SerializeObject(BgJObject));
                        strCode = StatusCode._200;
                        strMsg = "数据读取成功";
                    }
                }
                else
                {
                    strMsg = "没有找到对应的高危档案信息";
                }
            }
            catch (Exception dj) { strMsg = dj.Message.ToString(); }
            // Unlike gwycfList, this method returns the exception message without passing it
            // through ReplaceAll.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        #endregion

        #region gwycfMsg
        /// <summary>
        /// idtype is written into the filter as the column name exactly as given, and only id goes
        /// through EscapeSql.
        /// </summary>
        public JObject gwycfMsg(string idtype, string id)
        {
            // Only rows with zt=0, gwja=0 and gwzg=0 are kept, with the newest gwjdrq first.
            List<Data2.HighRiskMaternity> gwycfList = DataAccess.bSjycfgwycf.GetModelFilter(currentOperator.yhid, " and zt=0 and " + idtype + "='" + EscapeSql(id) + "' and yhid='" + currentOperator.yhid + "' and gwja=0 and gwzg=0 order by gwjdrq desc");
            JObject jbJObject = new JObject();
            JArray gwysJArray = new JArray();
            JArray sfJArray = new JArray();
            JArray gwzzJArray = new JArray();
            // When no row matches, the method returns an empty JObject.
            if (gwycfList.Count > 0)
            {
                sj_photo_img photo_Img = new sj_photo_img(requst, currentOperator);

                // Every row writes into the same jbJObject, and JObject.Add throws on a key that
                // is already present. The result therefore holds together only when the filter
                // matches a single row.
                foreach (Data2.HighRiskMaternity item in gwycfList)
                {
                    // Most fields pass through DefulteValue, while gwja and gwzg are added as raw
                    // values.
                    jbJObject.Add("gwycfid", JString.DefulteValue(item.gwycfid));
                    jbJObject.Add("gwjdrq", JString.DefulteValue(item.gwjdrq));
                    jbJObject.Add("gwjdys", JString.DefulteValue(item.gwjdys));
                    jbJObject.Add("gwjdyy", JString.DefulteValue(item.gwjdyy));
                    jbJObject.Add("gwjdyz", JString.DefulteValue(item.gwjdyz));
                    jbJObject.Add("gwjb", JString.DefulteValue(item.gwjb));
                    jbJObject.Add("gwqz", JString.DefulteValue(item.gwqz));
                    jbJObject.Add("topcolor", JString.DefulteValue(item.topcolor));
                    jbJObject.Add("bh", JString.DefulteValue(item.bh));
                    jbJObject.Add("glyd", JString.DefulteValue(item.glyd));
                    jbJObject.Add("yzdw", JString.DefulteValue(item.yzdw));
                    jbJObject.Add("gwja", item.gwja);
                    jbJObject.Add("gwjarq", JString.DefulteValue(item.gwjarq));
                    jbJObject.Add("gwjays", JString.DefulteValue(item.gwjays));
                    jbJObject.Add("gwjayy", JString.DefulteValue(item.gwjayy));
                    jbJObject.Add("gwjasm", JString.DefulteValue(item.gwjasm));
                    jbJObject.Add("gwzg", item.gwzg);
                    jbJObject.Add("gwzgrq", JString.DefulteValue(item.gwzgrq));
                    jbJObject.Add("gwzgys", JString.DefulteValue(item.gwzgys));
                    jbJObject.Add("gwzgyy", JString.DefulteValue(item.gwzgyy));
                    jbJObject.Add("gwzgdw", JString.DefulteValue(item.gwzgdw));

                    //取复审信息
                    DataTable sfTable = DbHelper.Query("select top 1 sjid,CONVERT(varchar,sfrq,23) as sfrq,yz,sffs,zs,sfsm,sfyy,sfys,CONVERT(varchar,yyrq,23) as yyrq,DATEDIFF(DAY,GETDATE(),yyrq) as jgts from " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_gwycf_sfb where zt=0 and yhid='" + currentOperator.yhid + "' and gwycfid='" + EscapeSql(item.gwycfid) + "' order by sfrq desc").Tables[0];
                    sfTable.Dispose();
                    //取最新一条数据
                    if (sfTable.Rows.Count > 0)
                    {
                        // Only the newest follow-up row by sfrq is used. Its sfrq and yyrq are
                        // formatted with CONVERT style 23, and jgts is the number of days from
                        // today to yyrq.
                        jbJObject.Add("sfrq", JString.DefulteValue(sfTable.Rows[0]["sfrq"]));
                        jbJObject.Add("yz", JString.DefulteValue(sfTable.Rows[0]["yz"]));
                        jbJObject.Add("sffs", JString.DefulteValue(sfTable.Rows[0]["sffs"]));
                        jbJObject.Add("zs", JString.DefulteValue(sfTable.Rows[0]["zs"]));
                        // sfsm and sfyy are cleaned with ReplaceAll rather than DefulteValue.
                        jbJObject.Add("sfsm", JString.ReplaceAll(sfTable.Rows[0]["sfsm"].ToString()));
                        jbJObject.Add("sfyy", JString.ReplaceAll(sfTable.Rows[0]["sfyy"].ToString()));
                        jbJObject.Add("sfys", JString.DefulteValue(sfTable.Rows[0]["sfys"]));
                        jbJObject.Add("yyrq", JString.DefulteValue(sfTable.Rows[0]["yyrq"]));
                        jbJObject.Add("jgts", JString.DefulteValue(sfTable.Rows[0]["jgts"]));
                        //附件
                        JArray fileList = photo_Img.sfdjImageList("sj_ycf_gwycf_sfb", sfTable.Rows[0]["sjid"].ToString(), "");
                        // The attachments are those that sfdjImageList finds in sj_ycf_gwycf_sfb
                        // for this row's sjid.
                        jbJObject.Add("fileList", fileList);
                    }

                    //取高危因素
                    DataTable gwysTable = DbHelper.Query("select gwys.*,gwdm.hc,gwdm.zx,gwdm.yshc from " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_gwycf_gwys gwys inner join " + DbHelper.DataModelDatabase + ".dbo.dm_xtgl_ycf_gwys gwdm on gwys.ysid=gwdm.dm and gwys.yhid=gwdm.yhid where gwys.zt=0 and gwdm.zt=0 and gwdm.zx=0 and gwys.gwycfid='" + EscapeSql(item.gwycfid) + "' and gwys.yhid='" + currentOperator.yhid + "' order by gwys.zg,gwys.gwlb asc").Tables[0];
                    // childTable starts as an empty table, so the Dispose call after the loop has
                    // an object even when no factor needs children.
                    DataTable childTable = new DataTable();
                    if (gwysTable.Rows.Count > 0)
                    {
                        // The top-level query keeps only factors with zx=0. Each factor row
                        // becomes its own JObject so that children can be attached to it.
                        JArray bodyJArray = JArray.Parse(JsonHelper.SerializeObject(gwysTable));
                        foreach (JObject job in bodyJArray)
                        {
                            string id1 = job["ysid"].ToString();
                            bool hide = Convert.ToBoolean(job["hc"]);

                            // When hc is true, the child rows with zx=1 and dm_f equal to this
                            // ysid are fetched for the same gwycfid.
                            if (hide)
                            {
                                childTable = DbHelper.Query("select gwys.*,gwdm.hc,gwdm.zx,gwdm.gd,gwdm.yshc from " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_gwycf_gwys gwys inner join " + DbHelper.DataModelDatabase + ".dbo.dm_xtgl_ycf_gwys gwdm on gwys.ysid=gwdm.dm and gwys.yhid=gwdm.yhid where gwys.zt=0 and gwdm.zt=0 and gwdm.zx=1 and gwdm.dm_f='" + EscapeSql(id1) + "' and gwys.gwycfid='" + EscapeSql(item.gwycfid) + "' and gwys.yhid='" + currentOperator.yhid + "' order by gwys.zg,gwys.gwlb asc").Tables[0];
                                // The children key is added only when at least one child row
                                // exists.
                                if (childTable.Rows.Count > 0)
                                {
                                    JArray childJArray = JArray.Parse(JsonHelper.SerializeObject(childTable));
                                    job.Add("children", childJArray);
                                }
                            }
                            gwysJArray.Add(job);
                        }
                    }
                    // gwys is always present, as an empty array when there are no factors.
                    jbJObject.Add("gwys", gwysJArray);
                    gwysTable.Dispose();
                    childTable.Dispose();

                    //取复审信息
                    List<Data2.FollowUpVisit> sfList = DataAccess.bSjycfgwycfsfb.GetModelFilter(currentOperator.yhid, " and zt=0 and yhid='" + currentOperator.yhid + "' and gwycfid='" + EscapeSql(item.gwycfid) + "' order by sfrq desc");
                    // Every active follow-up is listed, newest first, and each one gets its own
                    // fileList from its sjid.
                    if (sfList.Count > 0)
                    {
                        sfJArray = JArray.Parse(JsonHelper.SerializeObject(sfList));
                        foreach (JObject job in sfJArray)
                        {
                            JArray fileList = photo_Img.sfdjImageList("sj_ycf_gwycf_sfb", job["sjid"].ToString(), "");
                            job.Add("fileList", fileList);
                        }
                    }
                    // gwsf is always present, as an empty array when there are no follow-ups.
                    jbJObject.Add("gwsf", sfJArray);

                    //取高危转诊单
                    List<Data2.ReferralRecord2> gwzzList = DataAccess.bSjycfgwycfgwzz.GetModelFilter(currentOperator.yhid, " and zt=0 and yhid='" + currentOperator.yhid + "' and gwycfid='" + EscapeSql(item.gwycfid) + "' order by zcrq desc");
                    // The referral rows are ordered by zcrq, newest first, and gwzz is always
                    // added, even when empty.
                    if (gwzzList.Count > 0)
                    {
                        gwzzJArray = JArray.Parse(JsonHelper.SerializeObject(gwzzList));
                    }
                    jbJObject.Add("gwzz", gwzzJArray);
                }
            }
            return jbJObject;
        }
        #endregion

        #region gwycfListStrWhere
        /// <summary>
        /// gwycfListStrWhere
        /// </summary>
        /// <returns></returns>
        private string gwycfListStrWhere()
        {
            // Every clause begins with " and ", so all the chosen conditions must hold together.
            StringBuilder SbWhere = new StringBuilder();
            // The base conditions keep only rows whose four tables all have zt=0, whose gwycf is
            // not marked gwja or gwzg, and whose jbzl belongs to the operator's yhid.
            SbWhere.Append(" and grxx.zt=0 and jbzl.zt=0 and gwycf.zt=0 and gwycf.gwja=0 and gwycf.gwzg=0 and dwdm.zt=0 and jbzl.yhid='" + currentOperator.yhid + "'");

            //加载本机构
            SbWhere.Append(" and gwycf.gldwid='" + currentOperator.dwid + "'");
            // searchValue matches as a substring of any one of kh, xm or sfz_hm.
            if (!string.IsNullOrEmpty(requst["searchValue"]))
            {
                SbWhere.Append(" and (jbzl.kh like '%" + EscapeSql(requst["searchValue"]) + "%' or jbzl.xm like '%" + EscapeSql(requst["searchValue"]) + "%' or jbzl.sfz_hm like '%" + EscapeSql(requst["searchValue"]) + "%')");
            }
            if (!string.IsNullOrEmpty(requst["jzkh"]))
            {
                SbWhere.Append(" and jbzl.kh like '%" + EscapeSql(requst["jzkh"]) + "%'");
            }
            if (!string.IsNullOrEmpty(requst["xm"]))
            {
                SbWhere.Append(" and jbzl.xm like '%" + EscapeSql(requst["xm"]) + "%'");
            }
            if (!string.IsNullOrEmpty(requst["sfz_hm"]))
            {
                SbWhere.Append(" and jbzl.sfz_hm like '%" + EscapeSql(requst["sfz_hm"]) + "%'");
            }


            //入院状态
            if (!string.IsNullOrEmpty(requst["gwycfComStatus"]))
            {
                // The flags are found by substring, so a value containing both "RY" and "SBSC"
                // adds both clauses, and a row must then satisfy both.
                if (requst["gwycfComStatus"].IndexOf("RY") > -1)
                {
                    SbWhere.Append(" and jbzl.ry='1'");
                }
                if (requst["gwycfComStatus"].IndexOf("CKDJ") > -1)
                {
                    SbWhere.Append(" and jbzl.ckdj='1'");
                }
                if (requst["gwycfComStatus"].IndexOf("SBSC") > -1)
                {
                    SbWhere.Append(" and jbzl.sbsc='1'");
                }
            }

            //高危颜色状态
            if (!string.IsNullOrEmpty(requst["gwycfColorStatus"]))
            {
                // Each colour found is added to one IN list on the topcolor column, so any of them may match.
                string colors = "";
                // The check is a substring test: "red,purple" builds ",'red','purple'", and
                // Substring(1) removes the leading comma to give in ('red','purple').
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
                // When no known colour is found, no colour clause is added.
                if (colors.Length > 0)
                {
                    SbWhere.Append(" and gwycf.topcolor in (" + colors.Substring(1) + ")");
                }
            }

            //处理地区编码
            string d = EscapeSql(JString.ShorDqid(requst["dqid"]));
            //取出地区类型
            string dqlx = requst["dqlx"];
            // d is the shortened dqid after EscapeSql, and it is matched as a prefix with like
            // 'd%'. "or" accepts a match on any of the three areas, "and" requires all three, and
            // a missing or unknown dqlx adds nothing.
            switch (dqlx)
            {
                //户口地址
                case "hkdz": SbWhere.Append(" and jbzl.hkdz_dqid like '" + d + "%'"); break;
                //家庭住址
                case "jtzz": SbWhere.Append(" and jbzl.jtzz_dqid like '" + d + "%'"); break;
                //高危建档
                case "gwjddz": SbWhere.Append(" and dwdm.dqid like '" + d + "%'"); break;
                case "or": SbWhere.Append(" and (dwdm.dqid like '" + d + "%' or jbzl.jtzz_dqid like '" + d + "%' or jbzl.hkdz_dqid like '" + d + "%')"); break;
                case "and": SbWhere.Append(" and (dwdm.dqid like '" + d + "%' and jbzl.jtzz_dqid like '" + d + "%' and jbzl.hkdz_dqid like '" + d + "%')"); break;
            }

            //加载建档日期
            if (!string.IsNullOrEmpty(requst["jdrq"]))
            {
                // jdrq takes the form "start,end", and either part may be empty. A value with only
                // an end after the comma bounds only the upper side.
                string jdrq_s = requst["jdrq"].Split(',').Length > 0 ? requst["jdrq"].Split(',')[0] : "";
                string jdrq_e = requst["jdrq"].Split(',').Length > 1 ? requst["jdrq"].Split(',')[1] : "";
                if (!string.IsNullOrEmpty(jdrq_s))
                {
                    SbWhere.Append(" and jbzl.jdrq>='" + JString.GMTToLocal(jdrq_s).ToString("yyyy-MM-dd") + "'");
                }
                if (!string.IsNullOrEmpty(jdrq_e))
                {
                    // The end date is moved forward one day and compared with <, so records from
                    // the whole end day are included.
                    SbWhere.Append(" and jbzl.jdrq<'" + JString.GMTToLocal(jdrq_e).AddDays(1).ToString("yyyy-MM-dd") + "'");
                }
            }

            //加载高危建档日期
            if (!string.IsNullOrEmpty(requst["gwjdrq"]))
            {
                //取出开始时间
                string jdrq_s = requst["gwjdrq"].Split(',').Length > 0 ? requst["gwjdrq"].Split(',')[0] : "";
                //取出截至时间
                string jdrq_e = requst["gwjdrq"].Split(',').Length > 1 ? requst["gwjdrq"].Split(',')[1] : "";
                // This uses the same start,end handling as jdrq, but is applied to gwycf.gwjdrq.
                if (!string.IsNullOrEmpty(jdrq_s))
                {
                    SbWhere.Append(" and gwycf.gwjdrq>='" + JString.GMTToLocal(jdrq_s).ToString("yyyy-MM-dd") + "'");
                }
                if (!string.IsNullOrEmpty(jdrq_e))
                {
                    SbWhere.Append(" and gwycf.gwjdrq<'" + JString.GMTToLocal(jdrq_e).AddDays(1).ToString("yyyy-MM-dd") + "'");
                }
            }

            //加载预产期日期
            if (!string.IsNullOrEmpty(requst["ycq"]))
            {
                // This uses the same start,end handling, with the end day included, but is applied
                // to jbzl.ycq.
                string jzrq_s = requst["ycq"].Split(',').Length > 0 ? requst["ycq"].Split(',')[0] : "";
                string jzrq_e = requst["ycq"].Split(',').Length > 1 ? requst["ycq"].Split(',')[1] : "";
                if (!string.IsNullOrEmpty(jzrq_s))
                {
                    SbWhere.Append(" and jbzl.ycq>='" + JString.GMTToLocal(jzrq_s).ToString("yyyy-MM-dd") + "'");
                }
                if (!string.IsNullOrEmpty(jzrq_e))
                {
                    SbWhere.Append(" and jbzl.ycq<'" + JString.GMTToLocal(jzrq_e).AddDays(1).ToString("yyyy-MM-dd") + "'");
                }
            }

            //加载孕周范围
            //区间
            if (!string.IsNullOrEmpty(requst["jdyz1"]))
            {
                // Both jdyz1 and jdyz2 bound the single column jbzl.jdyz2, as a lower and an upper
                // limit.
                SbWhere.Append(" and jbzl.jdyz2>='" + EscapeSql(requst["jdyz1"]) + "'");
            }
            if (!string.IsNullOrEmpty(requst["jdyz2"]))
            {
                SbWhere.Append(" and jbzl.jdyz2<='" + EscapeSql(requst["jdyz2"]) + "'");
            }
            //孕次
            if (!string.IsNullOrEmpty(requst["yc1"]))
            {
                // yc1 and yc2 are inclusive lower and upper bounds on jbzl.yc.
                SbWhere.Append(" and jbzl.yc>='" + EscapeSql(requst["yc1"]) + "'");
            }
            if (!string.IsNullOrEmpty(requst["yc2"]))
            {
                SbWhere.Append(" and jbzl.yc<='" + EscapeSql(requst["yc2"]) + "'");
            }

            //计算产次
            if (!string.IsNullOrEmpty(requst["cc1"]))
            {
                // cc1 and cc2 are inclusive lower and upper bounds on jbzl.cc.
                SbWhere.Append(" and jbzl.cc>='" + EscapeSql(requst["cc1"]) + "'");
            }
            if (!string.IsNullOrEmpty(requst["cc2"]))
            {
                SbWhere.Append(" and jbzl.cc<='" + EscapeSql(requst["cc2"]) + "'");
            }

            //高危因素加载
            if (!string.IsNullOrEmpty(requst["ysid"]))
            {
                // The subquery is tied to the outer row by gwycfid=gwycf.gwycfid. It keeps a
                // record only when that record has an active gwys row with the given ysid, and
                // distinct leaves it at most one value.
                SbWhere.Append(" and gwycf.gwycfid=(select distinct gwycfid from " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_gwycf_gwys where zt=0 and ysid ='" + EscapeSql(requst["ysid"]) + "' and gwycfid=gwycf.gwycfid and yhid='" + currentOperator.yhid + "')");
            }
            // The result is appended to the fixed conditions that gwycfList passes to QueryPage.
            return SbWhere.ToString();
        }
        #endregion
    }
}
