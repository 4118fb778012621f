/*
 * Serves HTTP requests about recorded free services and their ledgers. It takes every parameter
 * from the request and scopes every query by an operator (Czy), which is either passed in or
 * loaded from the request. One group of methods checks which service items a person has already
 * received, deletes a record, or freezes matching records by updating them. The other methods
 * build table payloads of header columns and data rows, or per-institution money totals, from the
 * vw_fybj_gmsfwtz view, all narrowed by the WHERE fragment that GmsfwFilter returns. Each public
 * method sets strCode and strMsg, appends its payload to the shared _json buffer, and returns the
 * result of CallBackCode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Collections;
using System.Data;
using JGeneral;
using JDBGeneral;
using Data2;
using DataAccess;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AppYcf
{
    public class FreeServiceHandler
    {
        /// <summary>
        /// Operator context: its yhid, dwid, dqid, czyjb and name fields are read by every query
        /// and permission check below; it is set once in the constructor and never replaced.
        /// </summary>
        loginCzy Czy;
        /// <summary>
        /// Source of every parameter; the indexer returns null for an absent key, which is why each
        /// optional value is tested with string.IsNullOrEmpty before use.
        /// </summary>
        HttpRequest requst;
        /// <summary>
        /// Starts as StatusCode._400 and is set to _200 only on a success path, so an exception or
        /// an early exit leaves the failure code in the response unless AppCheckOperator has
        /// changed it through its ref parameters.
        /// </summary>
        string strCode = string.Empty;
        string strMsg = string.Empty;
        /// <summary>
        /// Payload buffer shared by all public methods; it is only appended to and never cleared,
        /// so a second call on the same instance returns both payloads joined together.
        /// </summary>
        private StringBuilder _json = new StringBuilder();
        /// <summary>
        /// Level threshold: the freeze and monthly-report methods reject an operator whose czyjb is
        /// greater than this, and several methods pass it to GetRegionIdForLevel to derive the
        /// region id used for the service items. The 4 is overwritten in the constructor.
        /// </summary>
        int _csjb = 4;

        public FreeServiceHandler(HttpRequest res, object _Czy)
        {
            // Kept before the operator is loaded, because the fallback branch below reads czyid
            // and czy_ksid through it.
            requst = res;
            // Pessimistic default: every method must explicitly switch to _200 on success.
            strCode = StatusCode._400;
            strMsg = string.Empty;
            // A supplied operator object must be a loginCzy; any other type makes the cast throw
            // an InvalidCastException. Nothing in the constructor is caught, unlike in the public
            // methods.
            if(_Czy!=null) {
                Czy = (loginCzy)_Czy;
            } else {
                // No operator was handed in, so it is rebuilt from the czyid and czy_ksid request
                // parameters.
                Czy = bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }
            // Reads setting 109047 for the operator's yhid and dwid; a value that is not an
            // integer makes Convert.ToInt32 throw here, before any method can run.
            _csjb = Convert.ToInt32(LocalSettingsLogic.getDqz(Czy.yhid, Czy.dwid, "109047"));
        }

        /// <summary>
        /// 卫生服务记录，读取免费服务项目
        /// </summary>
        /// <returns></returns>
        public string jzjlFreeService()
        {
            // Returns the service items offered for record daid, each annotated with ymf (already
            // received), fwjgid, sjid, tips and a disabled flag. When value, dwid or dw is
            // missing, or the institution is not found, the method still reports success, with the
            // array "[]".
            try
            {
                JArray arr = new JArray();
                // Each request value is quoted with EscapeSql because all of them are concatenated
                // into SQL text below; EscapeSql passes a missing value through as null.
                string daid = EscapeSql(requst["daid"]);
                string value = requst["value"];
                string dyb = EscapeSql(requst["dyb"]);
                string dybid = EscapeSql(requst["dybid"]);
                string dw = EscapeSql(requst["dw"]);
                string dwid = EscapeSql(requst["dwid"]);
                string fwdm = EscapeSql(requst["fwdm"]);
                // An absent mkid falls back to "204"; the ledger and report methods apply the same
                // default.
                string mkid = string.IsNullOrEmpty(requst["mkid"]) ? "204" : EscapeSql(requst["mkid"]);

                if (!string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(dwid) && !string.IsNullOrEmpty(dw))
                {
                    // Only the text before the first '+' is used; for example "abc+def" becomes
                    // "abc". The raw request value is split first and escaped afterwards.
                    value = EscapeSql(requst["value"].Split('+')[0]);

                    // 获取本机构所属所有县区，防止请求编号伪造
                    UnitCode xq = OrgUnitLogic.GetModel(Czy.yhid, dwid);
                    // A dwid that does not resolve to an institution skips the lookup entirely and
                    // returns an empty array with the success code.
                    if (xq != null)
                    {
                        // Reads the same setting with the same arguments as the constructor did
                        // for _csjb, so the two values normally agree.
                        int csjb = Convert.ToInt32(LocalSettingsLogic.getDqz(Czy.yhid, Czy.dwid, "109047"));
                        // The region id is derived from the institution's own dqid (xq.dqid)
                        // rather than the operator's dqid, which is what the other methods use.
                        string countydqid = ServiceItemLogic.GetRegionIdForLevel(csjb, xq.dqid);
                        // The procedure arguments are positional: value, dw, dwid, yhid,
                        // countydqid, mkid, fwdm. Each returned row must carry dqid, nf and dm,
                        // because the loop below reads them without checks.
                        arr = DbHelper.QueryArr("exec " + DbHelper.DataModelDatabase + ".dbo.proc_xtgl_gmsfw '" + value + "','" + dw + "','" + dwid + "','" + Czy.yhid + "','" + countydqid + "','" + mkid + "','"+ fwdm + "'");

                        // Rows are annotated in place, so arr already holds the final result when
                        // it is serialized after the loop.
                        foreach (JObject item in arr)
                        {
                            // Matches earlier records of this person for the same item by dqid, nf
                            // and dm. The branches below add either the dyb and dybid pair or
                            // another daid and fwdm condition.
                            string where = " and dqid='" + item["dqid"].ToString() + "' and nf='" + item["nf"].ToString() + "' and dm='" + item["dm"].ToString() + "' and daid='"+daid+"'";
                            
                            // With no fwdm in the request, a supplied dyb and dybid pair narrows
                            // the match to records carrying that pair; if either is missing, only
                            // the daid condition applies.
                            if (string.IsNullOrEmpty(fwdm))
                            {
                                if (!string.IsNullOrEmpty(dyb) && !string.IsNullOrEmpty(dybid))
                                {
                                    where = where + " and dyb='" + dyb + "' and dybid='" + dybid + "'";
                                }
                                else
                                {
                                    where = where + " and daid='" + daid + "'";
                                }
                            }
                            else
                            {
                                where = where + " and daid='" + daid + "' and fwdm='" + fwdm + "'";
                            }

                            // Sorted by fwrq descending, so element [0] is the most recent record
                            // and supplies every value used below.
                            List<FreeServiceRecord> gmsfwlist = FreeServiceRecordLogic.GetModelFilter(Czy.yhid, where+" order by fwrq desc");
                            // A non-empty list means the item has already been received; an empty
                            // list marks it as still free.
                            if (gmsfwlist.Count > 0)
                            {
                                item.Add("ymf", true);
                                item.Add("fwjgid", gmsfwlist[0].fwjgid);
                                item.Add("ytj", gmsfwlist[0].tj);
                                item.Add("sjid", gmsfwlist[0].sjid);

                                // The tips text takes the date of the latest record as yyyy-MM-dd,
                                // its institution name fwjgmc, and its fwr.
                                string tips = "该免费服务已经于" + gmsfwlist[0].fwrq.ToString("yyyy-MM-dd") + "在"+gmsfwlist[0].fwjgmc+"享受，服务人" + gmsfwlist[0].fwr;
                                item.Add("tips", tips);

                                string ifwdwid_old = gmsfwlist[0].fwjgid;
                                string dybid_old = gmsfwlist[0].dybid;
  
                                // The item is locked unless both the institution and the dybid
                                // match the latest record. For example, request dwid A against
                                // record fwjgid B gives true; A against A with dybid X against Y
                                // gives true; A against A with X against X gives false.
                                if (dwid != ifwdwid_old || (dwid == ifwdwid_old && dybid != dybid_old)) // 享受机构为不同机构，则为禁用，同机构，享受医生为不同医生，则也为不可用
                                {
                                    item.Add("disabled", true);
                                }
                                else
                                {
                                    item.Add("disabled", false);
                                }
                            }
                            else
                            {
                                // Items with no earlier record are never disabled, and they get an
                                // empty fwjgid.
                                item.Add("ymf", false);
                                item.Add("disabled", false);
                                item.Add("fwjgid", "");
                                // The item has no record yet, so it gets a placeholder sjid built
                                // from its dm; dm "01" becomes "temp_01".
                                item.Add("sjid", "temp_" + item["dm"].ToString());
                                item.Add("tips", "可免费享受该服务");
                            }
                        }
                    }
                }

                // Reached on every path that does not throw, including the empty-array cases
                // above.
                strCode = StatusCode._200;
                strMsg = "数据读取成功";
                _json.Append(JsonConvert.SerializeObject(arr));
            }
            catch (Exception ex)
            {
                // Any exception from the lookups or conversions ends here: strMsg carries the
                // message after ReplaceAll, and strCode stays _400.
                strMsg = ex.Message.ToString().ReplaceAll();
            }

            // Trailing commas are stripped from the buffered JSON before it is wrapped under the
            // "data" key with the code and message.
            return strCode.CallBackCode(strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 删除免费服务
        /// </summary>
        public string GmsfwDelete()
        {
            // Deletes the record identified by the sjid request value, passing the operator along.
            // No payload is appended, so "data" is empty unless this instance has already buffered
            // output.
            try
            {
                // The raw sjid string is passed on without EscapeSql.
                FreeServiceRecordLogic.GmsfwDelete(requst["sjid"],Czy);
                strCode = StatusCode._200;
                strMsg = "已享受服务删除完成";
            }
            catch (Exception ex)
            {
                // A failed delete leaves the _400 code and puts the exception message in strMsg.
                strMsg = ex.Message.ToString().ReplaceAll();
            }

            return strCode.CallBackCode(strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 孕产妇健康管理购买式服务台账
        /// </summary>
        public string GetServiceLedger()
        {
            // Builds a ledger table for display: a header tree of fixed columns followed by one
            // group per service-item group with leaf columns, and one row per person per service
            // day, in which each leaf cell shows a check mark or a count.
            try
            {
                // The "browse" right is required. On denial, AppCheckOperator fills strCode and
                // strMsg through its ref parameters and nothing is appended to _json.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_fybj_gmsfw", "browse", ref strCode, ref strMsg))
                {
                    // The same filter fragment is used for the distinct-key query and for every
                    // per-row query, so each row's details come from the same filtered set.
                    string where = GmsfwFilter();

                    // Each result row is one distinct (daid, service day) pair. Style 23 renders
                    // fwrq as yyyy-MM-dd text, and that exact text is compared again in the
                    // per-row query.
                    JArray arrDa = DbHelper.QueryArr("select distinct daid,convert(varchar,fwrq,23) as fwrq from " + DbHelper.FreeServiceDatabase + ".dbo.vw_fybj_gmsfwtz where 1=1 " + where + " order by fwrq desc");
                    JArray arryResult = new JArray();
                    JArray arryHeader = new JArray();
                    // A flat list of every leaf service item, in the same order as the header
                    // columns; it drives the cell loop for each data row.
                    JArray arraryHeaderList = new JArray();
                    
                    /** 表头列表生成 **/
                    //单元格列表
                    JObject header_item = new JObject();
                    // Fixed columns come first; the first three are pinned with "fixed":"left".
                    // Each dataIndex must match a key that the row-building loop adds.
                    header_item.Add("title", "序号");
                    header_item.Add("dataIndex", "xh");
                    header_item.Add("key", "xh");
                    header_item.Add("width", 40);
                    header_item.Add("ellipsis", true);
                    header_item.Add("fixed", "left");
                    header_item.Add("align", "center");
                    arryHeader.Add(header_item);

                    header_item = new JObject();
                    header_item.Add("title", "姓名");
                    header_item.Add("dataIndex", "xm");
                    header_item.Add("key", "xm");
                    header_item.Add("width", 80);
                    header_item.Add("ellipsis", true);
                    header_item.Add("fixed", "left");
                    header_item.Add("align", "center");
                    arryHeader.Add(header_item);

                    header_item = new JObject();
                    header_item.Add("title", "联系电话");
                    header_item.Add("dataIndex", "lxdh");
                    header_item.Add("key", "lxdh");
                    header_item.Add("width", 120);
                    header_item.Add("ellipsis", true);
                    header_item.Add("fixed", "left");
                    header_item.Add("align", "center");
                    arryHeader.Add(header_item);

                    header_item = new JObject();
                    header_item.Add("title", "证件号码");
                    header_item.Add("dataIndex", "sfz_hm");
                    header_item.Add("key", "sfz_hm");
                    header_item.Add("width", 140);
                    header_item.Add("ellipsis", true);
                    header_item.Add("align", "center");
                    arryHeader.Add(header_item);

                    header_item = new JObject();
                    header_item.Add("title", "户口地址");
                    header_item.Add("dataIndex", "hkdz_dqfhmc");
                    header_item.Add("key", "hkdz_dqfhmc");
                    header_item.Add("width", 200);
                    header_item.Add("ellipsis", true);
                    header_item.Add("align", "center");
                    arryHeader.Add(header_item);

                    header_item = new JObject();
                    header_item.Add("title", "现住地址");
                    header_item.Add("dataIndex", "jtzz_dqfhmc");
                    header_item.Add("key", "jtzz_dqfhmc");
                    header_item.Add("width", 200);
                    header_item.Add("ellipsis", true);
                    header_item.Add("align", "center");
                    arryHeader.Add(header_item);

                    header_item = new JObject();
                    header_item.Add("title", "服务时间");
                    header_item.Add("dataIndex", "fwrq");
                    header_item.Add("key", "fwrq");
                    header_item.Add("width", 90);
                    header_item.Add("ellipsis", true);
                    header_item.Add("align", "center");
                    arryHeader.Add(header_item);

                    header_item = new JObject();
                    header_item.Add("title", "服务时段");
                    header_item.Add("dataIndex", "fwsd");
                    header_item.Add("key", "fwsd");
                    header_item.Add("width", 90);
                    header_item.Add("ellipsis", true);
                    header_item.Add("align", "center");
                    arryHeader.Add(header_item);

                    header_item = new JObject();
                    header_item.Add("title", "服务机构");
                    header_item.Add("dataIndex", "fwjgmc");
                    header_item.Add("key", "fwjgmc");
                    header_item.Add("width", 200);
                    header_item.Add("ellipsis", true);
                    header_item.Add("align", "center");
                    arryHeader.Add(header_item);

                    header_item = new JObject();
                    header_item.Add("title", "服务人");
                    header_item.Add("dataIndex", "fwr");
                    header_item.Add("key", "fwr");
                    header_item.Add("width", 60);
                    header_item.Add("ellipsis", true);
                    header_item.Add("align", "center");
                    arryHeader.Add(header_item);

                    //生成分组对象
                    string countydqid = ServiceItemLogic.GetRegionIdForLevel(_csjb, Czy.dqid); // 县区id
                    // nf defaults to the current year; a value that is not an integer makes
                    // Convert.ToInt32 throw, which is caught below and fails the whole request.
                    int nf = string.IsNullOrEmpty(requst["nf"]) ? DateTime.Now.Year : Convert.ToInt32(requst["nf"]);
                    string mkid = string.IsNullOrEmpty(requst["mkid"]) ? "204" : EscapeSql(requst["mkid"]);

                    // Top-level groups are the items whose dm_f is "-1"; every other item names
                    // its group through dm_f holding that group's dm.
                    List<ServiceItem> listfz = ServiceItemLogic.GetModelFilter(Czy.yhid, " and dqid='" + countydqid + "' and nf='"+nf+"' and dm_f='-1' and mkid='"+ mkid + "'");

                    foreach (ServiceItem fz in listfz)
                    {
                        // Loads the group's children, sorted by dm, which fixes the left-to-right
                        // order of the leaf columns.
                        List<ServiceItem> listModel = ServiceItemLogic.GetModelFilter(Czy.yhid, " and dqid='"+countydqid+"' and nf='" + nf + "' and dm_f='" + fz.dm + "' and mkid='"+ mkid + "' order by dm asc");

                        // A group header has no dataIndex; the table shows it as a spanning title
                        // over its children.
                        header_item = new JObject();
                        header_item.Add("title", fz.mc);
                        header_item.Add("align", "center");

                        JArray arr = new JArray();
                        foreach (ServiceItem model in listModel)
                        {
                            JObject item = new JObject();
                            item.Add("title", model.mc);
                            // The leaf column key is the item's fwdm, and the data rows store
                            // their cells under the same key.
                            item.Add("dataIndex", model.fwdm);
                            item.Add("key", model.fwdm);
                            item.Add("width", 80);
                            item.Add("align", "center");
                            arr.Add(item);
                            // Round-trips the model through JSON so that its fwdm and cs fields
                            // can be read later as JObject properties.
                            arraryHeaderList.Add(JObject.Parse(JsonConvert.SerializeObject(model)));
                        }
                        header_item.Add("children", arr);
                        arryHeader.Add(header_item);
                    }
                    /** 表头列表生成完 **/

                    DataTable arrFwdx = new DataTable();
                    int index = 1;
                    // For each person and day, the query below fetches all of that person's
                    // filtered view rows for that date.
                    foreach (JObject item in arrDa) // 查询表格数据
                    {
                        JObject row = new JObject();
                        row.Add("daid", item["daid"].ToString());
                        row.Add("xh", index);
                        // One query per result row; the daid and fwrq values come from the first
                        // query's results rather than from the request.
                        arrFwdx = DbHelper.Query("select * from " + DbHelper.FreeServiceDatabase + ".dbo.vw_fybj_gmsfwtz where 1=1 " + where + " and daid='" + item["daid"].ToString() + "' and convert(varchar,fwrq,23)='" + item["fwrq"].ToString() + "' order by fwrq desc").Tables[0];
                        // With no matching rows, the row keeps only daid and xh, and every cell
                        // below becomes "" because Select finds nothing.
                        if (arrFwdx.Rows.Count > 0)
                        {
                            row.Add("xm", arrFwdx.Rows[0]["xm"].ToString());
                            row.Add("sfz_hm", arrFwdx.Rows[0]["sfz_hm"].ToString());
                            row.Add("lxdh", arrFwdx.Rows[0]["lxdh"].ToString());
                            row.Add("jtzz_dqfhmc", arrFwdx.Rows[0]["jtzz_dqfhmc"].ToString());
                            row.Add("hkdz_dqfhmc", arrFwdx.Rows[0]["hkdz_dqfhmc"].ToString());
                            row.Add("fwrq", Convert.ToDateTime(arrFwdx.Rows[0]["fwrq"]).ToString("yyyy-MM-dd"));
                            row.Add("fwsd", arrFwdx.Rows[0]["fwsd"].ToString());
                            row.Add("fwjgmc", arrFwdx.Rows[0]["fwjgmc"].ToString());
                            row.Add("fwr", arrFwdx.Rows[0]["fwr"].ToString());
                            // tj is converted without a DBNull check, unlike tjr, tjjgmc and tjrq
                            // below; a null tj makes Convert.ToBoolean throw and fails the
                            // request.
                            row.Add("tj", Convert.ToBoolean(arrFwdx.Rows[0]["tj"]));
                            row.Add("tjr", arrFwdx.Rows[0]["tjr"] is DBNull ? "" : arrFwdx.Rows[0]["tjr"].ToString());
                            row.Add("tjjgmc", arrFwdx.Rows[0]["tjjgmc"] is DBNull ? "" : arrFwdx.Rows[0]["tjjgmc"].ToString());
                            // A missing tjrq becomes ""; otherwise it is formatted as yyyy-MM-dd.
                            row.Add("tjrq", arrFwdx.Rows[0]["tjrq"] is DBNull ? "" : Convert.ToDateTime(arrFwdx.Rows[0]["tjrq"]).ToString("yyyy-MM-dd"));
                        }

                        // One cell per leaf item, keyed by fwdm to line up with the header
                        // columns.
                        foreach (JObject o in arraryHeaderList)
                        {
                            // When cs is greater than 1, the cell shows the fw_cs of the first
                            // matching row instead of a check mark. For example, cs 3 with fw_cs
                            // "2" shows "2", and cs 1 shows "√".
                            int cs = Convert.ToInt32(o["cs"].ToString());
                            // DataTable.Select filters the rows already loaded for this person and
                            // day by exact fwdm equality.
                            DataRow[] arrRow = arrFwdx.Select("fwdm='" + o["fwdm"].ToString() + "'");
                            string signValue = string.Empty;
                            if (cs > 1)
                            {
                                signValue = arrRow.Length > 0 ? arrRow[0]["fw_cs"].ToString() : "";
                            }
                            else
                            {
                                signValue = arrRow.Length > 0 ? "√" : "";
                            }
                            // JObject.Add throws an ArgumentException when the key already exists,
                            // so an fwdm that repeats across groups or equals a fixed key such as
                            // "xm" fails the whole request.
                            row.Add(o["fwdm"].ToString(), signValue);
                        }
                        arryResult.Add(row);
                        // xh numbers the rows 1, 2, 3 in the order of the distinct query, which is
                        // newest service day first.
                        index = index + 1;
                    }

                    arrFwdx.Dispose();
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                    // The payload has the shape {header: column tree, result: rows}.
                    JObject backObj = new JObject();
                    backObj.Add("header", arryHeader);
                    backObj.Add("result", arryResult);
                    _json.Append(JsonConvert.SerializeObject(backObj));
                }
            }
            catch (Exception ex)
            {
                // Any exception keeps the _400 code and returns the exception text.
                strMsg = ex.Message.ToString().ReplaceAll();
            }

            return strCode.CallBackCode(strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 台账查询条件
        /// </summary>
        /// <returns></returns>
        private string GmsfwFilter()
        {
            // Builds an AND-prefixed WHERE fragment, each clause starting with " and ". Callers
            // append it after "where 1=1" or after another condition.
            StringBuilder swhere = new StringBuilder();

            // 审核范围按登录人员所属下级辖区
            string dqid = "";
            // The base scope is the operator's region id at the operator's own level, shortened by
            // ShorDqid and used as a LIKE prefix, so results stay within the operator's area.
            dqid = JString.GetRegionIdByLevel(Czy.czyjb, Czy.dqid);
            swhere.Append(" and dqid like '" + dqid.ShorDqid() + "%'");
            if (!string.IsNullOrEmpty(requst["dqid"]))
            {
                // This clause is ANDed with the scope above, so a request dqid can only narrow the
                // results: a prefix outside the operator's area returns no rows.
                swhere.Append(" and dqid like '" + EscapeSql(requst["dqid"]).ShorDqid() + "%'"); // 用于报表筛选
            }

            if (!string.IsNullOrEmpty(requst["dwid"]))
            {
                // The dwid parameter filters by the serving institution, fwjgid.
                swhere.Append(" and fwjgid ='" + EscapeSql(requst["dwid"]) + "'");
            }
            if (!string.IsNullOrEmpty(requst["tj"]))
            {
                // tj is compared as text, so the request must send the value in the form the
                // column accepts.
                swhere.Append(" and tj ='" + EscapeSql(requst["tj"]) + "'");
            }
            if (!string.IsNullOrEmpty(requst["hklb"]))
            {
                // Each case compares the leading 2, 4 or 6 characters of hkdz_dqid with the
                // same-length prefix of the operator's dqid. An unknown hklb adds nothing, and a
                // Czy.dqid shorter than 6 characters makes Substring throw.
                switch (requst["hklb"])
                {
                    case "xiann":
                        swhere.Append(" and left(hkdz_dqid,6)='" + Czy.dqid.Substring(0, 6) + "'");
                        break;
                    case "xianw":
                        swhere.Append(" and left(hkdz_dqid,6)<>'" + Czy.dqid.Substring(0, 6) + "'");
                        break;
                    case "shin":
                        swhere.Append(" and left(hkdz_dqid,4)='" + Czy.dqid.Substring(0, 4) + "'");
                        break;
                    case "shiw":
                        swhere.Append(" and left(hkdz_dqid,4)<>'" + Czy.dqid.Substring(0, 4) + "'");
                        break;
                    case "shinxianw":
                        swhere.Append(" and left(hkdz_dqid,4)='" + Czy.dqid.Substring(0, 4) + "' and left(hkdz_dqid,6)<>'" + Czy.dqid.Substring(0, 6) + "'"); // 市内县外
                        break;
                    case "shengnxianw":
                        swhere.Append(" and left(hkdz_dqid,2)='" + Czy.dqid.Substring(0, 2) + "' and left(hkdz_dqid,6)<>'" + Czy.dqid.Substring(0, 6) + "'"); // 省内县外
                        break;
                    case "shengnshiw":
                        swhere.Append(" and left(hkdz_dqid,2)='" + Czy.dqid.Substring(0, 2) + "' and left(hkdz_dqid,4)<>'" + Czy.dqid.Substring(0, 4) + "'"); // 省内市外
                        break;
                    case "shengw":
                        swhere.Append(" and left(hkdz_dqid,2)<>'" + Czy.dqid.Substring(0, 2) + "'"); // 省外
                        break;
                }
            }
            // 姓名过滤
            if (!string.IsNullOrEmpty(requst["xm"]))
            {
                // A contains-match on xm. EscapeSql doubles quotes only, so % and _ typed by the
                // user still act as LIKE wildcards.
                swhere.Append(" and xm like '%" + EscapeSql(requst["xm"]) + "%'");
            }
            // 日期过滤
            if (!string.IsNullOrEmpty(requst["rq"]))
            {
                // rq is "begin,end", and either part may be empty: "a,b" sets both bounds, ",b"
                // only the end, and "a" only the begin. Split always yields at least one element,
                // so bdate is the text before the first comma.
                string bdate = requst["rq"].Split(',').Length > 0 ? requst["rq"].Split(',')[0] : "";
                string edate = requst["rq"].Split(',').Length > 1 ? requst["rq"].Split(',')[1] : "";
                if (!string.IsNullOrEmpty(bdate))// 时间过滤
                {
                    // The begin date is converted from GMT to local time and cut to the date, so
                    // the bound is inclusive from midnight.
                    swhere.Append(" and fwrq>='" + JString.GMTToLocal(bdate).ToString("yyyy-MM-dd") + "'");

                }
                if (!string.IsNullOrEmpty(edate))// 时间过滤
                {
                    // The end bound is exclusive on the following day, so the whole end day is
                    // included; an end of day D gives fwrq < D+1.
                    swhere.Append(" and fwrq<'" + JString.GMTToLocal(edate).AddDays(1).ToString("yyyy-MM-dd") + "'"); // 前截后不截
                }
            }
            // An empty string is returned when no optional filter applies apart from the scope
            // clause.
            return swhere.ToString();
        }

        /// <summary>
        /// 转义拼接到SQL字符串中的值
        /// </summary>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so that a value stays inside its quoted SQL literal; "a'b"
            // becomes "a''b". A null input returns null.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 统计汇总
        /// </summary>
        public string FreezeServiceRecords()
        {
            // Freezes every filtered record that is not yet frozen: it sets tj and the stamp
            // fields, saves all updates together, and then writes the change logs.
            try
            {
                // Requires the "permit" right; denial details come back through the ref
                // parameters.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_fybj_gmsfw", "permit", ref strCode, ref strMsg))
                {
                    // A larger czyjb is rejected. With _csjb 4, an operator at level 5 gets the
                    // level message, while levels 4 and below proceed.
                    if (Czy.czyjb > _csjb)
                    {
                        strMsg = "操作级别不够";
                    }
                    else
                    {
                        string where = GmsfwFilter();
                        // All view columns are selected because each row's sjid is needed to
                        // reload its record.
                        JArray arrDa = DbHelper.QueryArr("select * from " + DbHelper.FreeServiceDatabase + ".dbo.vw_fybj_gmsfwtz where 1=1 " + where + " order by fwrq desc");
                        ArrayList sqllist = new ArrayList();
                        ArrayList ListRz = new ArrayList();
                        foreach (JObject item in arrDa)
                        {
                            // Each record is reloaded by sjid so that the update is built from the
                            // stored model rather than from view values; records that no longer
                            // exist are skipped.
                            FreeServiceRecord model = FreeServiceRecordLogic.GetModel(Czy.yhid, item["sjid"].ToString());
                            if (model != null)
                            {
                                // Records already frozen produce neither a log entry nor an
                                // update, so running the method again changes nothing for them.
                                if (!model.tj)
                                {
                                    // The log SQL is built before the model's fields are changed
                                    // below.
                                    ListRz.Add(FreeServiceLogLogic.WrieteRzSql(model, Czy, "edit", "数据冻结"));
                                    model.tj = true;
                                    model.tjjgid = Czy.dwid;
                                    model.tjjgmc = Czy.dwmc;
                                    model.tjr = Czy.xm;
                                    model.tjrid = Czy.ryid;
                                    // The stamp takes the operator's institution, name, ryid and
                                    // the current server time.
                                    model.tjrq = DateTime.Now;
                                    sqllist.Add(FreeServiceRecordLogic.UpdateSql(model));
                                }
                            }
                        }
                        // When no record needed freezing, this method sets neither strCode nor
                        // strMsg, so the response carries whatever AppCheckOperator left there.
                        if (sqllist.Count > 0)
                        {
                            // All update statements are sent together in one ExecuteSqlTran call;
                            // if it throws, the catch below reports the error and the log task is
                            // never started.
                            DbHelper.ExecuteSqlTran(sqllist);
                            strCode = StatusCode._200;
                            strMsg = "数据处理完成";
                            // 开启线程，写入日志
                            Task tp = new Task(() => {
                                try {
                                    DbHelper.ExecuteSqlTran(ListRz);
                                } catch(Exception ex) {
                                    bRzexcption.WriteExcption("GmsfwTjSave", ex, Czy);
                                }
                            });
                            tp.Start();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = ex.Message.ToString().ReplaceAll();
            }
            // The freeze returns no payload; "data" holds only what this instance had already
            // buffered.
            string aa = strCode.CallBackCode(strMsg, "data", _json.ToString().TrimEnd(','));
            return aa;
        }

        /// <summary>
        /// 孕产妇健康管理购买式服务月报表
        /// </summary>
        public string GetServiceMonthlyReport()
        {
            // Builds a monthly money report for each serving institution. Each service definition
            // row gives a person count times its standard amount, plus an optional capped-quantity
            // line, and the report totals both per institution.
            try
            {
                // Requires the "total" right; the level check that follows mirrors the one in
                // FreezeServiceRecords.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_fybj_gmsfw", "total", ref strCode, ref strMsg))
                {
                    if (Czy.czyjb > _csjb)
                    {
                        strMsg = "操作级别不够";
                    }
                    else
                    {
                        string where = GmsfwFilter();
                        string countydqid = ServiceItemLogic.GetRegionIdForLevel(_csjb, Czy.dqid);
                        int nf = string.IsNullOrEmpty(requst["nf"]) ? DateTime.Now.Year : Convert.ToInt32(requst["nf"]);
                        // The region name for the title falls back to the operator's own region
                        // when the derived region id is unknown; if both lookups return null,
                        // reading dqmc throws and the request fails.
                        AdminRegion xzdq = AdminRegionLogic.GetModel(Czy.yhid, countydqid);
                        if (xzdq == null)
                        {
                            xzdq = AdminRegionLogic.GetModel(Czy.yhid, Czy.dqid);
                        }
                        string dqmc = xzdq.dqmc;
                        string mkid = string.IsNullOrEmpty(requst["mkid"]) ? "204" : EscapeSql(requst["mkid"]);
                        // The month in the title is the month of the rq end date when one is
                        // given, and otherwise the current month; it does not affect the data.
                        string month = DateTime.Now.Month.ToString();

                        if (!string.IsNullOrEmpty(requst["rq"]))
                        {
                            string edate = requst["rq"].Split(',').Length > 1 ? requst["rq"].Split(',')[1] : "";
                            if (!string.IsNullOrEmpty(edate))
                            {
                                month = JString.GMTToLocal(edate).Month.ToString();
                            }
                        }

                        // One output entry per institution present in the filtered rows; each
                        // entry is later given title, zje and list.
                        JArray arrJg = DbHelper.QueryArr("select distinct fwjgid,fwjgmc from " + DbHelper.FreeServiceDatabase + ".dbo.vw_fybj_gmsfwtz where 1=1 " + where + " order by fwjgid,fwjgmc asc");
                        // The service definitions come from a procedure and must expose fwmc,
                        // fwdm, jcd_keywords, bzje and jcd, which the inner loop reads without
                        // checks.
                        JArray arrSert = DbHelper.QueryArr("exec " + DbHelper.DataModelDatabase + ".dbo.proc_xtgl_gmsfwybb '" + Czy.yhid + "','" + countydqid + "','" + mkid + "','" + nf + "'");

                        DataTable arrFwdx = new DataTable();
                        foreach (JObject item in arrJg)
                        {
                            JArray arrResult = new JArray();
                            // Every institution entry gets the same title text.
                            item.Add("title", nf.ToString() + "年" + month + "月" + dqmc + "孕产妇健康管理购买式服务月报表");
                            // Each institution's filtered rows are loaded once and shared by both
                            // counting helpers for every service definition.
                            arrFwdx = DbHelper.Query("select * from " + DbHelper.FreeServiceDatabase + ".dbo.vw_fybj_gmsfwtz where 1=1 "+ where + " and fwjgid='" + item["fwjgid"].ToString() + "' order by fwrq desc").Tables[0];
                            int cnt = 0;
                            int cnt_jcd = 0;
                            // hjje is declared inside the institution loop, so each institution's
                            // total starts from zero.
                            decimal hjje = 0;
                            foreach (JObject model in arrSert) // 查询表格数据
                            {
                                string fwmc = model["fwmc"].ToString();
                                string fwdm = model["fwdm"].ToString();
                                string jcd_keywords = model["jcd_keywords"].ToString();
                                decimal bzje = Convert.ToDecimal(model["bzje"]);
                                bool jcd = Convert.ToBoolean(model["jcd"]);
                                JObject row = new JObject();
                                row.Add("fwmc", fwmc);

                                // cnt is the number of distinct persons (daid) whose row fwdm
                                // occurs within this definition's fwdm text.
                                cnt = gmsfwCount(arrFwdx, fwdm);
                                row.Add("fwrs", cnt);
                                row.Add("fwbzje",bzje);
                                // The service amount is the person count times the standard
                                // amount; 3 persons at 50 gives 150.
                                row.Add("fwzje", cnt * bzje);
                                // bzje_jcd starts at 1, so a definition with jcd false reports
                                // jcdsl 0, jcdje 1 and jcdhjje 0. When jcd is true, the helper
                                // overwrites the value, with 0 if no row matches.
                                decimal bzje_jcd = 1;
                                cnt_jcd = 0;
                                if (jcd)
                                {
                                    cnt_jcd = gmsfwJcdCount(arrFwdx, fwdm, jcd_keywords, out bzje_jcd);
                                }
                                
                                row.Add("jcdsl", cnt_jcd);
                                row.Add("jcdje", bzje_jcd);
                                row.Add("jcdhjje", cnt_jcd * bzje_jcd);
                                // The row total adds both parts; cnt 3 at 50 plus cnt_jcd 4 at 10
                                // gives 150 + 40 = 190.
                                row.Add("zje", cnt * bzje+ cnt_jcd * bzje_jcd);
                                arrResult.Add(row);
                                // The same sum accumulates into the institution total that is
                                // written after the loop.
                                hjje = hjje + cnt * bzje + cnt_jcd * bzje_jcd;
                            }
                            item.Add("zje", hjje);
                            item.Add("list", arrResult);
                        }

                        arrFwdx.Dispose();
                        strCode = StatusCode._200;
                        strMsg = "数据生成成功";
                        // The array of institutions, now enriched with title, zje and list, is the
                        // payload.
                        _json.Append(JsonConvert.SerializeObject(arrJg));
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = ex.Message.ToString().ReplaceAll();
            }

            return strCode.CallBackCode(strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 产后服务项目实际享受计算
        /// </summary>
        /// <param name="arrFwdx"></param>
        /// <param name="bzfwdm"></param>
        /// <returns></returns>
        private int gmsfwCount(DataTable arrFwdx, string bzfwdm)
        {
            // Counts the distinct daid values among rows whose fwdm occurs as a substring of
            // bzfwdm. For rows (1,"a"), (1,"a"), (2,"b") with bzfwdm "a,b", the result is 2.
            int cnt = 0;
            Dictionary<string, string> dir = new Dictionary<string, string>();
            try
            {
                foreach (DataRow item in arrFwdx.Rows)
                {
                    string daid = item["daid"].ToString();
                    string fwdm = item["fwdm"].ToString();
                    // IndexOf is a containment test, so one definition code can cover several row
                    // codes listed inside it.
                    if(bzfwdm.IndexOf(fwdm) >-1)
                    {
                        // Both branches add a daid only the first time it is seen, so duplicate
                        // rows for one person count once.
                        if (dir.Count == 0)
                        {
                            dir.Add(daid, item["xm"].ToString());
                        }
                        else
                        {
                            if (!dir.ContainsKey(daid)) //可能存在相同daid同时提交的情况，存在修改重复登记的可能
                            {
                                dir.Add(daid, item["xm"].ToString());
                            }
                        }
                    }
                }

                // cnt is assigned only after the full scan, so an exception inside the loop makes
                // the method return 0.
                cnt = dir.Count;
            }
            catch (Exception e)
            {
                
            }
            return cnt;
        }

        /// <summary>
        /// 叶酸及钙剂享受统计
        /// </summary>
        /// <param name="arrFwdx"></param>
        /// <param name="bzfwdm"></param>
        /// <param name="jcd_keywords"></param>
        /// <returns></returns>
        private int gmsfwJcdCount(DataTable arrFwdx, string bzfwdm, string jcd_keywords, out Decimal _bzje)
        {
            // Sums, per distinct person, the fw_cs of that person's first matching row capped at
            // the row's cs; rows match when fzjc is true and fwdm equals jcd_keywords exactly.
            _bzje = 0;
            int cnt = 0;
            Dictionary<string, int> dir = new Dictionary<string, int>();
            try
            {
                foreach (DataRow item in arrFwdx.Rows)
                {
                    string daid = item["daid"].ToString();
                    string fwdm = item["fwdm"].ToString();
                    // Rows whose fzjc is false are skipped even when their fwdm matches.
                    if (Convert.ToBoolean(item["fzjc"]) && fwdm == jcd_keywords)
                    {
                        int yxztsl = Convert.ToInt32(item["cs"]);

                        // _bzje takes the bzje of the last matching row scanned, including rows of
                        // persons already counted.
                        _bzje = Convert.ToDecimal(item["bzje"]);
                        // The quantity is capped at cs: fw_cs 5 with cs 3 counts 3, and fw_cs 2
                        // with cs 3 counts 2.
                        int csz = Convert.ToInt32(item["fw_cs"]) > yxztsl ? yxztsl : Convert.ToInt32(item["fw_cs"]);
                        if (dir.Count == 0)
                        {
                            dir.Add(daid, csz);
                        }
                        else
                        {
                            // Only a person's first matching row in table order is kept; the view
                            // rows were loaded newest fwrq first.
                            if (!dir.ContainsKey(daid))
                            {
                                dir.Add(daid, csz);
                            }
                        }
                    }
                }

                // Two persons with capped quantities 3 and 2 give a total of 5.
                foreach (int item in dir.Values)
                {
                    cnt = cnt + item;
                }
            }
            catch (Exception e)
            {
                
            }
            // On an exception, cnt stays 0, while _bzje keeps any value it was given before the
            // failure.
            return cnt;
        }

        /// <summary>
        /// 县级孕产妇健康管理购买式服务台账
        /// </summary>
        public string SearchServiceLedger()
        {
            // Builds a county-style ledger with a title, a fixed header list around one group of
            // service columns from a procedure, and one row per person per service day with a
            // check mark under each service found.
            try
            {
                if (bLoginCzy.AppCheckOperator(Czy, "sj_fybj_gmsfw", "total", ref strCode, ref strMsg))
                {
                    string where = GmsfwFilter();
                    DataTable arrFwdx = new DataTable();
                    // Each data row is one distinct (daid, service day) pair, newest first; the
                    // date text is matched again in the per-row query.
                    JArray arrDa = DbHelper.QueryArr("select distinct daid,convert(varchar,fwrq,23) as fwrq from " + DbHelper.FreeServiceDatabase + ".dbo.vw_fybj_gmsfwtz where 1=1 " + where+" order by fwrq desc");
                    JArray arrzymc = new JArray();
                    JArray arrheader = new JArray();
                    JArray arrJc = new JArray();

                    // The region id is derived from the operator's dqid at level _csjb and feeds
                    // both the title lookup and the column procedure.
                    string jcdqid = ServiceItemLogic.GetRegionIdForLevel(_csjb, Czy.dqid);

                    int nf = string.IsNullOrEmpty(requst["nf"]) ? DateTime.Now.Year : Convert.ToInt32(requst["nf"]);
                    AdminRegion xzdq = AdminRegionLogic.GetModel(Czy.yhid, jcdqid);
                    if (xzdq == null)
                    {
                        xzdq = AdminRegionLogic.GetModel(Czy.yhid, Czy.dqid);
                    }
                    string dqmc = xzdq.dqmc;
                    string mkid = string.IsNullOrEmpty(requst["mkid"]) ? "204" : EscapeSql(requst["mkid"]);
                    string month = DateTime.Now.Month.ToString();
                    if (!string.IsNullOrEmpty(requst["rq"]))
                    {
                        string edate = requst["rq"].Split(',').Length > 1 ? requst["rq"].Split(',')[1] : "";
                        if (!string.IsNullOrEmpty(edate))
                        {
                            month = JString.GMTToLocal(edate).Month.ToString();
                        }
                    }
                    // The title combines nf, the month derived below from rq or from today, and
                    // the region name.
                    string title = nf.ToString() + "年" + month + "月份" + dqmc + "“县级”孕产妇健康管理购买式服务台账";
                    // Each procedure row must provide fwmc, keyIndex and fwdm: keyIndex becomes
                    // the column key and fwdm drives the cell match.
                    arrJc = DbHelper.QueryArr("exec " + DbHelper.DataModelDatabase + ".dbo.proc_xtgl_gmsfwtzfl '" + Czy.yhid + "','" + jcdqid + "','" + mkid + "','" + nf + "'");

                    /** 表头列表生成 **/
                    //单元格列表
                    JObject obj_header = new JObject();
                    obj_header.Add("title", "序号");
                    obj_header.Add("dataIndex", "xh");
                    obj_header.Add("key", "xh");
                    obj_header.Add("width", 40);
                    obj_header.Add("ellipsis", true);
                    obj_header.Add("fixed", "left");
                    obj_header.Add("align", "center");
                    arrheader.Add(obj_header);

                    obj_header = new JObject();
                    obj_header.Add("title", "姓名");
                    obj_header.Add("dataIndex", "xm");
                    obj_header.Add("key", "xm");
                    obj_header.Add("width", 80);
                    obj_header.Add("ellipsis", true);
                    obj_header.Add("fixed", "left");
                    obj_header.Add("align", "center");
                    arrheader.Add(obj_header);

                    obj_header = new JObject();
                    obj_header.Add("title", "年龄");
                    obj_header.Add("dataIndex", "nl");
                    obj_header.Add("key", "nl");
                    obj_header.Add("width", 60);
                    obj_header.Add("ellipsis", true);
                    obj_header.Add("align", "center");
                    arrheader.Add(obj_header);

                    obj_header = new JObject();
                    obj_header.Add("title", "地址(户籍地及嫁入地)");
                    obj_header.Add("dataIndex", "dqfhmc");
                    obj_header.Add("key", "dqfhmc");
                    obj_header.Add("width", 200);
                    obj_header.Add("ellipsis", true);
                    obj_header.Add("align", "center");
                    arrheader.Add(obj_header);

                    obj_header = new JObject();
                    obj_header.Add("title", "末次月经");
                    obj_header.Add("dataIndex", "mcyj");
                    obj_header.Add("key", "mcyj");
                    obj_header.Add("width", 120);
                    obj_header.Add("ellipsis", true);
                    obj_header.Add("align", "center");
                    arrheader.Add(obj_header);

                    obj_header = new JObject();
                    obj_header.Add("title", "服务时间");
                    obj_header.Add("dataIndex", "fwrq");
                    obj_header.Add("key", "fwrq");
                    obj_header.Add("width", 90);
                    obj_header.Add("ellipsis", true);
                    obj_header.Add("align", "center");
                    arrheader.Add(obj_header);

                    obj_header = new JObject();
                    obj_header.Add("title", "服务时段");
                    obj_header.Add("dataIndex", "fwsd");
                    obj_header.Add("key", "fwsd");
                    obj_header.Add("width", 90);
                    obj_header.Add("ellipsis", true);
                    obj_header.Add("align", "center");
                    arrheader.Add(obj_header);

                    obj_header = new JObject();
                    // This group header has no dataIndex; its children are built from the
                    // procedure rows.
                    obj_header.Add("title", "免费项目（在相应项目内打“√”）");
                    obj_header.Add("ellipsis", true);
                    obj_header.Add("align", "center");
                    
                    JArray childrenCol = new JArray();
                    foreach (JObject col in arrJc)
                    {
                        JObject colItem = new JObject();
                        colItem.Add("title", col["fwmc"].ToString());
                        // Cells are stored under keyIndex rather than fwdm, so the keyIndex values
                        // must be unique across the procedure rows.
                        colItem.Add("dataIndex", col["keyIndex"].ToString());
                        colItem.Add("key", col["keyIndex"].ToString());
                        colItem.Add("width", 100);
                        colItem.Add("ellipsis", true);
                        colItem.Add("align", "center");
                        childrenCol.Add(colItem);
                    }

                    obj_header.Add("children", childrenCol);
                    arrheader.Add(obj_header);

                    obj_header = new JObject();
                    // No data row is ever given a "sign" value, so this column renders empty.
                    obj_header.Add("title", "孕妇签字确认");
                    obj_header.Add("dataIndex", "sign");
                    obj_header.Add("key", "sign");
                    obj_header.Add("width", 80);
                    obj_header.Add("ellipsis", true);
                    obj_header.Add("align", "center");
                    arrheader.Add(obj_header);

                    obj_header = new JObject();
                    obj_header.Add("title", "联系电话");
                    obj_header.Add("dataIndex", "lxdh");
                    obj_header.Add("key", "lxdh");
                    obj_header.Add("width", 120);
                    obj_header.Add("ellipsis", true);
                    obj_header.Add("align", "center");
                    arrheader.Add(obj_header);

                    obj_header = new JObject();
                    obj_header.Add("title", "服务机构");
                    obj_header.Add("dataIndex", "fwjgmc");
                    obj_header.Add("key", "fwjgmc");
                    obj_header.Add("width", 200);
                    obj_header.Add("ellipsis", true);
                    obj_header.Add("align", "center");
                    arrheader.Add(obj_header);

                    obj_header = new JObject();
                    obj_header.Add("title", "医生签名");
                    obj_header.Add("dataIndex", "fwr");
                    obj_header.Add("key", "fwr");
                    obj_header.Add("width", 80);
                    obj_header.Add("ellipsis", true);
                    obj_header.Add("align", "center");
                    arrheader.Add(obj_header);

                    /*----数据行-----*/
                    arrFwdx = new DataTable();
                    int index = 1;
                    // The rows follow the order of the distinct query and are numbered from 1.
                    foreach (JObject model in arrDa) // 查询表格数据
                    {
                        JObject row = new JObject();
                        row.Add("daid", model["daid"].ToString());
                        row.Add("xh", index);
                        // Fetches all filtered view rows for this person on this date.
                        arrFwdx = DbHelper.Query("select * from " + DbHelper.FreeServiceDatabase + ".dbo.vw_fybj_gmsfwtz where 1=1 " + where + " and daid='" + model["daid"].ToString() + "' and convert(varchar,fwrq,23)='" + model["fwrq"].ToString() + "' order by fwrq desc").Tables[0];
                        if (arrFwdx.Rows.Count > 0)
                        {
                            row.Add("xm", arrFwdx.Rows[0]["xm"].ToString());
                            row.Add("nl", arrFwdx.Rows[0]["nl"].ToString());
                            // mcyj is converted without a DBNull check, so a null value throws and
                            // fails the whole request.
                            row.Add("mcyj", Convert.ToDateTime(arrFwdx.Rows[0]["mcyj"]).ToString("yyyy-MM-dd"));
                            row.Add("lxdh", arrFwdx.Rows[0]["lxdh"].ToString());
                            // Household and current addresses are merged into one cell with fixed
                            // labels.
                            row.Add("dqfhmc", "户籍："+ arrFwdx.Rows[0]["hkdz_dqfhmc"].ToString() + ";住址：" + arrFwdx.Rows[0]["jtzz_dqfhmc"].ToString());
                            row.Add("fwrq", Convert.ToDateTime(arrFwdx.Rows[0]["fwrq"]).ToString("yyyy-MM-dd"));
                            row.Add("fwsd", arrFwdx.Rows[0]["fwsd"].ToString());
                            row.Add("fwjgmc", arrFwdx.Rows[0]["fwjgmc"].ToString());
                            row.Add("fwr", arrFwdx.Rows[0]["fwr"].ToString());
                            row.Add("tj", Convert.ToBoolean(arrFwdx.Rows[0]["tj"]));
                            row.Add("tjr", arrFwdx.Rows[0]["tjr"] is DBNull ? "" : arrFwdx.Rows[0]["tjr"].ToString());
                            row.Add("tjjgmc", arrFwdx.Rows[0]["tjjgmc"] is DBNull ? "" : arrFwdx.Rows[0]["tjjgmc"].ToString());
                            row.Add("tjrq", arrFwdx.Rows[0]["tjrq"] is DBNull ? "" : Convert.ToDateTime(arrFwdx.Rows[0]["tjrq"]).ToString("yyyy-MM-dd"));
                        }

                        foreach (JObject col in arrJc)
                        {
                            string fwdm = col["fwdm"].ToString();
                            // The column's fwdm is placed as a literal and wrapped against each
                            // row's fwdm with % wildcards, a containment test in the opposite
                            // direction from the exact match in GetServiceLedger.
                            DataRow[] dr = arrFwdx.Select("'"+fwdm+ "' like '%'+fwdm+'%'" );
                            string fwValue = dr.Length > 0 ? "√": "";
                            // Only a check mark or "" is stored; unlike GetServiceLedger, no
                            // counts are shown here.
                            row.Add(col["keyIndex"].ToString(), fwValue);
                        }
                        arrzymc.Add(row);

                        index = index + 1;
                    }

                    arrFwdx.Dispose();
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                    // Unlike GetServiceLedger, the header list here is keyed "headers" and a title
                    // is added.
                    JObject backObj = new JObject();
                    backObj.Add("title", title);
                    backObj.Add("headers", arrheader);
                    backObj.Add("result", arrzymc);
                    _json.Append(JsonConvert.SerializeObject(backObj));
                }
            }
            catch (Exception ex)
            {
                strMsg = ex.Message.ToString().ReplaceAll();
            }

            return strCode.CallBackCode(strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 42天服务登记表
        /// </summary>
        /// <returns></returns>
        public string GetPostpartum42DayReport()
        {
            // Builds a register for the single service code fnbj_jc42_dj. The data come from one
            // query that already returns rows in display form, and the method adds a title and a
            // fixed header list.
            try
            {
                // Requires the "total" right and, unlike the monthly report, applies no level
                // check.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_fybj_gmsfw", "total", ref strCode, ref strMsg))
                {
                    string where = GmsfwFilter();

                    JArray headerList = new JArray();
                    // The filter is appended after the fixed fwdm condition, which works because
                    // every GmsfwFilter clause starts with " and". ROW_NUMBER numbers the rows
                    // newest first, and cgjc and zxzd are constant check marks on every row.
                    JArray arrzymc = DbHelper.QueryArr("select ROW_NUMBER()over(order by fwrq desc) as xh,xm,nl,'户籍:'+hkdz_dqfhmc+';住址:'+jtzz_dqfhmc as dqfhmc,convert(varchar,fmrq,23) as fmrq,fwsd,'√' as cgjc,'√' as zxzd,lxdh,fwjgmc,fwr from " + DbHelper.FreeServiceDatabase + ".dbo.vw_fybj_gmsfwtz where fwdm='fnbj_jc42_dj' " + where + " order by fwrq desc");

                    // Region and month are derived exactly as in SearchServiceLedger and are used
                    // only to build the title.
                    string jcdqid = ServiceItemLogic.GetRegionIdForLevel(_csjb, Czy.dqid);
                    int nf = string.IsNullOrEmpty(requst["nf"]) ? DateTime.Now.Year : Convert.ToInt32(requst["nf"]);
                    AdminRegion xzdq = AdminRegionLogic.GetModel(Czy.yhid, jcdqid);
                    if (xzdq == null)
                    {
                        xzdq = AdminRegionLogic.GetModel(Czy.yhid, Czy.dqid);
                    }
                    string dqmc = xzdq.dqmc;
                    string month = DateTime.Now.Month.ToString();
                    if (!string.IsNullOrEmpty(requst["rq"]))
                    {
                        string edate = requst["rq"].Split(',').Length > 1 ? requst["rq"].Split(',')[1] : "";
                        if (!string.IsNullOrEmpty(edate))
                        {
                            month = JString.GMTToLocal(edate).Month.ToString();
                        }
                    }
                    string title = nf.ToString() + "年" + month + "月份" + dqmc + "产后42天产妇检查登记台账";

                    // Each dataIndex below must match a column alias in the query above for the
                    // table to show values.
                    JObject obj_header = new JObject();
                    obj_header.Add("title", "序号");
                    obj_header.Add("dataIndex", "xh");
                    obj_header.Add("key", "xh");
                    obj_header.Add("width", 40);
                    obj_header.Add("ellipsis", true);
                    obj_header.Add("fixed", "left");
                    obj_header.Add("align", "center");
                    headerList.Add(obj_header);

                    obj_header = new JObject();
                    obj_header.Add("title", "姓名");
                    obj_header.Add("dataIndex", "xm");
                    obj_header.Add("key", "xm");
                    obj_header.Add("width", 80);
                    obj_header.Add("ellipsis", true);
                    obj_header.Add("fixed", "left");
                    obj_header.Add("align", "center");
                    headerList.Add(obj_header);

                    obj_header = new JObject();
                    obj_header.Add("title", "年龄");
                    obj_header.Add("dataIndex", "nl");
                    obj_header.Add("key", "nl");
                    obj_header.Add("width", 60);
                    obj_header.Add("ellipsis", true);
                    obj_header.Add("align", "center");
                    headerList.Add(obj_header);

                    obj_header = new JObject();
                    obj_header.Add("title", "地址(户籍地及嫁入地)");
                    obj_header.Add("dataIndex", "dqfhmc");
                    obj_header.Add("key", "dqfhmc");
                    obj_header.Add("width", 200);
                    obj_header.Add("ellipsis", true);
                    obj_header.Add("align", "center");
                    headerList.Add(obj_header);

                    obj_header = new JObject();
                    obj_header.Add("title", "分娩时间");
                    obj_header.Add("dataIndex", "fmrq");
                    obj_header.Add("key", "fmrq");
                    obj_header.Add("width", 120);
                    obj_header.Add("ellipsis", true);
                    obj_header.Add("align", "center");
                    headerList.Add(obj_header);

                    obj_header = new JObject();
                    obj_header.Add("title", "服务时间");
                    obj_header.Add("dataIndex", "fwrq");
                    obj_header.Add("key", "fwrq");
                    obj_header.Add("width", 90);
                    obj_header.Add("ellipsis", true);
                    obj_header.Add("align", "center");
                    headerList.Add(obj_header);

                    obj_header = new JObject();
                    obj_header.Add("title", "服务时段");
                    obj_header.Add("dataIndex", "fwsd");
                    obj_header.Add("key", "fwsd");
                    obj_header.Add("width", 90);
                    obj_header.Add("ellipsis", true);
                    obj_header.Add("align", "center");
                    headerList.Add(obj_header);

                    obj_header = new JObject();
                    obj_header.Add("title", "常规检查：妇科检查、乳房检查、血压测量、一般体格检查。");
                    obj_header.Add("dataIndex", "cgjc");
                    obj_header.Add("key", "cgjc");
                    obj_header.Add("width", 150);
                    obj_header.Add("ellipsis", true);
                    obj_header.Add("align", "center");
                    headerList.Add(obj_header);

                    obj_header = new JObject();
                    obj_header.Add("title", "咨询指导：避孕、卫生、饮食营养、喂养、心理健康。");
                    obj_header.Add("dataIndex", "zxzd");
                    obj_header.Add("key", "zxzd");
                    obj_header.Add("width", 150);
                    obj_header.Add("ellipsis", true);
                    obj_header.Add("align", "center");
                    headerList.Add(obj_header);

                    obj_header = new JObject();
                    obj_header.Add("title", "孕妇签字确认");
                    obj_header.Add("dataIndex", "sign");
                    obj_header.Add("key", "sign");
                    obj_header.Add("width", 80);
                    obj_header.Add("ellipsis", true);
                    obj_header.Add("align", "center");
                    headerList.Add(obj_header);

                    obj_header = new JObject();
                    obj_header.Add("title", "联系电话");
                    obj_header.Add("dataIndex", "lxdh");
                    obj_header.Add("key", "lxdh");
                    obj_header.Add("width", 120);
                    obj_header.Add("ellipsis", true);
                    obj_header.Add("align", "center");
                    headerList.Add(obj_header);

                    obj_header = new JObject();
                    obj_header.Add("title", "服务机构");
                    obj_header.Add("dataIndex", "fwjgmc");
                    obj_header.Add("key", "fwjgmc");
                    obj_header.Add("width", 200);
                    obj_header.Add("ellipsis", true);
                    obj_header.Add("align", "center");
                    headerList.Add(obj_header);

                    obj_header = new JObject();
                    obj_header.Add("title", "医生签名");
                    obj_header.Add("dataIndex", "fwr");
                    obj_header.Add("key", "fwr");
                    obj_header.Add("width", 80);
                    obj_header.Add("ellipsis", true);
                    obj_header.Add("align", "center");
                    headerList.Add(obj_header);

                    // The query result goes to the payload unchanged; no per-row processing is
                    // done here.
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                    JObject backObj = new JObject();
                    backObj.Add("title", title);
                    backObj.Add("headers", headerList);
                    backObj.Add("result", arrzymc);
                    _json.Append(JsonConvert.SerializeObject(backObj));
                }
            }
            catch (Exception ex)
            {
                // Any exception keeps the _400 code and returns its message.
                strMsg = ex.Message.ToString().ReplaceAll();
            }

            return strCode.CallBackCode(strMsg, "data", _json.ToString().TrimEnd(','));
        }
    }
}
