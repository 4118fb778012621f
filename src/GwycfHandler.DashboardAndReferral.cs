/*
 * Serves a dashboard and the high-risk referral workflow, as methods of a partial class that share
 * the fields requst, currentOperator, _json, strCode and strMsg. Each method reads its inputs from
 * requst and the operator from currentOperator, then builds its output in _json, strCode and
 * strMsg, which JString.CallBackCode wraps into the response. gwzxDataLoad makes a single call to
 * proc_ycf_gwzx, and its type parameter picks which JSON shape the result tables become.
 * gwycfZzSaveCallBack creates outgoing referrals or accepts incoming ones for a batch of records,
 * and UpdateReferralStatus deletes, terminates or rejects one referral and retires the notices
 * tied to it. Both write methods gather their business SQL into one list committed as a
 * transaction, then run a second list of log SQL on a background task.
 */
using Data2;
using DataAccess;
using JDBGeneral;
using JGeneral;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Resources;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace AppYcf
{
    public partial class GwycfHandler
    {
        #region 首页统计
        /// <summary>
        /// 首页统计
        /// </summary>
        /// <returns></returns>
        public string gwzxDataLoad()
        {
            try
            {
                // type is sent to the stored procedure and also drives the switch below, so both
                // sides must agree on its values. The unit and person ids come from the signed-in
                // operator, never from the request.
                string type = requst["type"];
                string dwid = currentOperator.dwid;
                // A date that is missing or empty stays an empty string and reaches the procedure
                // as ''.
                string rq1 = string.Empty;
                string rq2 = string.Empty;
                if (!string.IsNullOrEmpty(requst["rq1"]))
                {
                    rq1 = requst["rq1"];
                }
                if (!string.IsNullOrEmpty(requst["rq2"]))
                {
                    // Convert.ToDateTime throws on text it cannot parse, and the outer catch turns
                    // that into strMsg. The procedure receives the day after the chosen end date,
                    // formatted without a time part, so a month's last day is sent as the next
                    // month's first day.
                    DateTime dt = Convert.ToDateTime(requst["rq2"]);
                    dt = dt.AddDays(1);
                    rq2 = dt.ToString("yyyy-MM-dd");
                }
                DataSet ds;
                // Every argument is wrapped in single quotes after EscapeSqlText doubles any quote
                // inside it, so a value a'b arrives as 'a''b'. A null value concatenates as an
                // empty string, which makes a missing type reach the procedure as ''.
                ds = DbHelper.Query("exec " + DbHelper.FreeServiceDatabase + ".dbo.proc_ycf_gwzx '" + EscapeSqlText(type) + "','" + EscapeSqlText(dwid) + "','" + EscapeSqlText(rq1) + "','" + EscapeSqlText(rq2) + "','" + EscapeSqlText(currentOperator.ryid) + "'");
                ds.Dispose();
                // sbJson collects the pieces of one fragment. Each case closes the fragment with a
                // trailing comma and appends it to _json, and the TrimEnd at the return removes
                // that comma.
                StringBuilder sbJson = new StringBuilder();
                switch (type)
                {
                    // The datatotal case expects one row holding twenty columns: for each of the
                    // four stages jd, sf, fm and jc42, a total (zs) and four colour counts. A
                    // missing column throws, and the catch reports it.
                    case "datatotal":
                        /*各级高危人数计算
                         * 建档、随访、分娩、产后42天的高危总人数及黄色、橙色、红色、紫色专案人数
                         */
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            sbJson.Append(JString.ModelToJson("gwycf_jd_zs", ds.Tables[0].Rows[0]["gwycf_jd_zs"].ToString()));
                            sbJson.Append(JString.ModelToJson("gwycf_jd_yellow", ds.Tables[0].Rows[0]["gwycf_jd_yellow"].ToString()));
                            sbJson.Append(JString.ModelToJson("gwycf_jd_orange", ds.Tables[0].Rows[0]["gwycf_jd_orange"].ToString()));
                            sbJson.Append(JString.ModelToJson("gwycf_jd_red", ds.Tables[0].Rows[0]["gwycf_jd_red"].ToString()));
                            sbJson.Append(JString.ModelToJson("gwycf_jd_purple", ds.Tables[0].Rows[0]["gwycf_jd_purple"].ToString()));

                            sbJson.Append(JString.ModelToJson("gwycf_sf_zs", ds.Tables[0].Rows[0]["gwycf_sf_zs"].ToString()));
                            sbJson.Append(JString.ModelToJson("gwycf_sf_yellow", ds.Tables[0].Rows[0]["gwycf_sf_yellow"].ToString()));
                            sbJson.Append(JString.ModelToJson("gwycf_sf_orange", ds.Tables[0].Rows[0]["gwycf_sf_orange"].ToString()));
                            sbJson.Append(JString.ModelToJson("gwycf_sf_red", ds.Tables[0].Rows[0]["gwycf_sf_red"].ToString()));
                            sbJson.Append(JString.ModelToJson("gwycf_sf_purple", ds.Tables[0].Rows[0]["gwycf_sf_purple"].ToString()));

                            sbJson.Append(JString.ModelToJson("gwycf_fm_zs", ds.Tables[0].Rows[0]["gwycf_fm_zs"].ToString()));
                            sbJson.Append(JString.ModelToJson("gwycf_fm_yellow", ds.Tables[0].Rows[0]["gwycf_fm_yellow"].ToString()));
                            sbJson.Append(JString.ModelToJson("gwycf_fm_orange", ds.Tables[0].Rows[0]["gwycf_fm_orange"].ToString()));
                            sbJson.Append(JString.ModelToJson("gwycf_fm_red", ds.Tables[0].Rows[0]["gwycf_fm_red"].ToString()));
                            sbJson.Append(JString.ModelToJson("gwycf_fm_purple", ds.Tables[0].Rows[0]["gwycf_fm_purple"].ToString()));

                            sbJson.Append(JString.ModelToJson("gwycf_jc42_zs", ds.Tables[0].Rows[0]["gwycf_jc42_zs"].ToString()));
                            sbJson.Append(JString.ModelToJson("gwycf_jc42_yellow", ds.Tables[0].Rows[0]["gwycf_jc42_yellow"].ToString()));
                            sbJson.Append(JString.ModelToJson("gwycf_jc42_orange", ds.Tables[0].Rows[0]["gwycf_jc42_orange"].ToString()));
                            sbJson.Append(JString.ModelToJson("gwycf_jc42_red", ds.Tables[0].Rows[0]["gwycf_jc42_red"].ToString()));
                            sbJson.Append(JString.ModelToJson("gwycf_jc42_purple", ds.Tables[0].Rows[0]["gwycf_jc42_purple"].ToString()));
                        }
                        else
                        {
                            // With no row, the same twenty keys are sent as "0", so the client
                            // always receives the full set of fields.
                            sbJson.Append(JString.ModelToJson("gwycf_jd_zs", "0"));
                            sbJson.Append(JString.ModelToJson("gwycf_jd_yellow", "0"));
                            sbJson.Append(JString.ModelToJson("gwycf_jd_orange", "0"));
                            sbJson.Append(JString.ModelToJson("gwycf_jd_red", "0"));
                            sbJson.Append(JString.ModelToJson("gwycf_jd_purple", "0"));

                            sbJson.Append(JString.ModelToJson("gwycf_sf_zs", "0"));
                            sbJson.Append(JString.ModelToJson("gwycf_sf_yellow", "0"));
                            sbJson.Append(JString.ModelToJson("gwycf_sf_orange", "0"));
                            sbJson.Append(JString.ModelToJson("gwycf_sf_red", "0"));
                            sbJson.Append(JString.ModelToJson("gwycf_sf_purple", "0"));

                            sbJson.Append(JString.ModelToJson("gwycf_fm_zs", "0"));
                            sbJson.Append(JString.ModelToJson("gwycf_fm_yellow", "0"));
                            sbJson.Append(JString.ModelToJson("gwycf_fm_orange", "0"));
                            sbJson.Append(JString.ModelToJson("gwycf_fm_red", "0"));
                            sbJson.Append(JString.ModelToJson("gwycf_fm_purple", "0"));

                            sbJson.Append(JString.ModelToJson("gwycf_jc42_zs", "0"));
                            sbJson.Append(JString.ModelToJson("gwycf_jc42_yellow", "0"));
                            sbJson.Append(JString.ModelToJson("gwycf_jc42_orange", "0"));
                            sbJson.Append(JString.ModelToJson("gwycf_jc42_red", "0"));
                            sbJson.Append(JString.ModelToJson("gwycf_jc42_purple", "0"));
                        }
                        // TrimEnd(',') drops any comma left after the last pair before the object
                        // is closed.
                        _json.Append("{" + sbJson.ToString().TrimEnd(',') + "},");
                        break;
                    case "linechart":
                        //高危检点情况
                        int jdsTotal = 0;
                        int gwjd = 0;
                        int yellow = 0;
                        int orange = 0;
                        int red = 0;
                        int purple = 0;
                        int gwyg = 0;

                        //非高危高危占比
                        StringBuilder sbpie = new StringBuilder();
                        //高危类型
                        StringBuilder sbgwfl = new StringBuilder();
                        //高危管理
                        StringBuilder sbgwgl = new StringBuilder();

                        // Each row is one month (yf) and yields eight line points, all labelled
                        // with yf followed by 月. A row with yf 3, for example, gives eight points
                        // whose month is "3月". The values are inserted without quotes, so they
                        // must be numeric text for the output to parse as JSON.
                        foreach (DataRow dr in ds.Tables[0].Rows)
                        {
                            sbJson.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", dr["yf"]?.ToString() + "月", "高危确诊人数", dr["gwjdzs"]);
                            sbJson.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", dr["yf"]?.ToString() + "月", "高危转归人数", dr["gwzgs"]);
                            sbJson.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", dr["yf"]?.ToString() + "月", "高危随访人次", dr["gwsfcs"]);
                            sbJson.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", dr["yf"]?.ToString() + "月", "高危转诊人次", dr["gwzzcs"]);
                            sbJson.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", dr["yf"]?.ToString() + "月", "黄色专案数", dr["gwjdzs_yellow"]);
                            sbJson.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", dr["yf"]?.ToString() + "月", "橙色专案数", dr["gwjdzs_orange"]);
                            sbJson.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", dr["yf"]?.ToString() + "月", "红色专案数", dr["gwjdzs_red"]);
                            sbJson.AppendFormat("{{\"month\":\"{0}\",\"name\":\"{1}\",\"value\":{2}}},", dr["yf"]?.ToString() + "月", "紫色专案数", dr["gwjdzs_purple"]);
                            // Running totals across all months feed the three pie charts.
                            // Convert.ToInt32 throws on a DBNull cell, which fails the whole call.
                            jdsTotal += Convert.ToInt32(dr["jds"]);
                            gwjd += Convert.ToInt32(dr["gwjdzs"]);
                            yellow += Convert.ToInt32(dr["gwjdzs_yellow"]);
                            orange += Convert.ToInt32(dr["gwjdzs_orange"]);
                            red += Convert.ToInt32(dr["gwjdzs_red"]);
                            purple += Convert.ToInt32(dr["gwjdzs_purple"]);
                            gwyg += Convert.ToInt32(dr["gwsfrs"]);
                        }

                        //准备饼图数据
                        sbpie.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "非高危建档数", jdsTotal);
                        sbpie.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "高危建档数", gwjd);
                        // pietwo splits the summed confirmed cases by colour, using the yellow,
                        // orange, red and purple totals added up in the loop.
                        sbgwfl.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "黄色专案", yellow);
                        sbgwfl.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "橙色专案", orange);
                        sbgwfl.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "红色专案", red);
                        sbgwfl.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "紫色专案", purple);
                        // piethree sets cases under follow-up (the sum of gwsfrs) against the rest
                        // of the confirmed total. With 10 confirmed and 4 followed, the second
                        // slice is 6. Nothing clamps the difference, so it goes negative when gwyg
                        // exceeds gwjd.
                        sbgwgl.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "已管高危专案", gwyg);
                        sbgwgl.AppendFormat("{{\"item\":\"{0}\",\"count\":{1}}},", "待管高危专案", gwjd - gwyg);
                        // Produces
                        // {"linedata":[...],"pieone":[...],"pietwo":[...],"piethree":[...]}, with
                        // each array's last comma trimmed. Empty tables give empty arrays and zero
                        // counts.
                        _json.AppendFormat("{{\"linedata\":{0},\"pieone\":{1},\"pietwo\":{2},\"piethree\":{3}}},", "[" + sbJson.ToString().TrimEnd(',') + "]", "[" + sbpie.ToString().TrimEnd(',') + "]", "[" + sbgwfl.ToString().TrimEnd(',') + "]", "[" + sbgwgl.ToString().TrimEnd(',') + "]");
                        break;
                    case "tzxxdata":
                        //提醒信息
                        StringBuilder sbtzxx = new StringBuilder();
                        //最新消息
                        StringBuilder sbxx = new StringBuilder();
                        // This case needs two tables, tips first and messages second. A result
                        // with only one table throws on Tables[1].
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            // An empty table is written as [] directly rather than being passed to
                            // the serializer.
                            sbtzxx.Append(JsonHelper.SerializeObject(ds.Tables[0]));
                        }
                        else
                        {
                            sbtzxx.Append("[]");
                        }

                        if (ds.Tables[1].Rows.Count > 0)
                        {
                            sbxx.Append(JsonHelper.SerializeObject(ds.Tables[1]));
                        }
                        else
                        {
                            sbxx.Append("[]");
                        }
                        _json.AppendFormat("{{\"tipsdata\":{0},\"msgdata\":{1}}},", sbtzxx.ToString().TrimEnd(','), sbxx.ToString().TrimEnd(','));
                        break;
                    default:
                        // Any other type, including a missing one, returns the first table in
                        // data-grid form.
                        _json.Append(JString.DataTableToDataGrid(ds.Tables[0]));
                        break;
                }
                // Success is recorded only after the switch completes. On an exception, strCode
                // keeps the value it had before, and strMsg carries the exception text.
                strCode = StatusCode._200;
                strMsg = "数据获取成功";
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            // The trim removes the comma the chosen case left after its fragment.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        private static string EscapeSqlText(string value)
        {
            // Doubles each single quote so the value stays inside its quoted SQL literal; a null
            // value is returned as null.
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion

        #region 高危转诊
        /// <summary>
        /// 数据保存
        /// </summary>
        /// <returns></returns>
        public string gwycfZzSaveCallBack()
        {
            try
            {
                // strCode and strMsg are passed by ref, so the check can set them. When it returns
                // false, nothing else runs and the response carries whatever the check left.
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_ycf_gwycf_zz", "permit", ref strCode, ref strMsg))
                {
                    // List collects business SQL that is committed as one transaction. ListRz
                    // collects log SQL that runs afterwards. sum and error count the items that
                    // succeed and fail.
                    ArrayList List = new ArrayList();
                    ArrayList ListRz = new ArrayList();
                    int sum = 0;
                    int error = 0;
                    // zc creates an outgoing referral and zr accepts an incoming one. Any other
                    // value sends each found, open record to the default branch, so it counts as
                    // neither a success nor a failure.
                    string type = requst["type"]; //转出 转入 接诊
                                                  //数据处理
                    if (!string.IsNullOrEmpty(requst["list"]))
                    {
                        // Each item names a high-risk record by gwycfid and, for zr, the referral
                        // by sjid. Fields such as zcrq, zrdwid, zzyy and jzrq are read from the
                        // request itself, so every item in the batch receives the same values.
                        List<gwzzJson> json = JsonHelper.DeserializeJsonToList<gwzzJson>(requst["list"]);
                        foreach (gwzzJson item in json)
                        {
                            //捕捉操作错误信息
                            StringBuilder sbError = new StringBuilder();
                            HighRiskMaternity gwModel = bSjycfgwycf.GetModel(currentOperator.yhid, item.gwycfid);
                            if (gwModel != null)
                            {
                                // jbModel is used only to put the person's name into messages and
                                // notices.
                                MaternityBasicRecord jbModel = CaseFileRepository.GetModel(currentOperator.yhid, gwModel.ycfid);
                                // A record that is closed or has an outcome is refused before any
                                // type-specific check. gwja is tested first, so a record that is
                                // both reports as closed.
                                if (gwModel.gwja)
                                {
                                    error++;
                                    sbError.Append(jbModel.xm + "的高危已结案");
                                }
                                else if (gwModel.gwzg)
                                {
                                    error++;
                                    sbError.Append(jbModel.xm + "的高危已转归");
                                }
                                else
                                {
                                    switch (type)
                                    {
                                        case "zc":
                                            //转出
                                            if (gwModel.gldwid != currentOperator.dwid)
                                            {
                                                error++;
                                                sbError.Append(jbModel.xm + "非高危管理单位不能转出");
                                            }
                                            else
                                            {
                                                //有转入没有接诊的数据
                                                List<ReferralRecord2> listCheck = bSjycfgwycfgwzz.GetModelFilter(currentOperator.yhid, " and gwycfid='" + gwModel.gwycfid + "' and zzsuc=0 and zz=0 and zt=0 and jz=0");
                                                if (listCheck.Count > 0)
                                                {
                                                    error++;
                                                    sbError.Append(jbModel.xm + "有转出待接诊记录,不能重复转诊");
                                                }
                                                else
                                                {
                                                    ReferralRecord2 model = new ReferralRecord2();
                                                    //---------------------------系统内容------------------------
                                                    model.yhid = currentOperator.yhid;
                                                    // A new id is generated from the operator's unit.
                                                    model.sjid = JImportData.GetTableid(currentOperator.dwid);
                                                    //---------------------------系统内容------------------------

                                                    model.gwycfid = gwModel.gwycfid;
                                                    model.ycfid = gwModel.ycfid;
                                                    model.zctbrq = DateTime.Now;
                                                    // zcrq is converted from the request with
                                                    // GMTToLocal. When it is absent or empty, the
                                                    // current time is used.
                                                    model.zcrq = requst["zcrq"] != null && !string.IsNullOrEmpty(requst["zcrq"]) ? JString.GMTToLocal(requst["zcrq"]) : DateTime.Now;
                                                    //转出机构
                                                    model.zcdwid = currentOperator.dwid;
                                                    model.zcdwmc = currentOperator.dwmc;

                                                    // A missing request key leaves the field at its
                                                    // value on the new model.
                                                    model.zcksid = requst["zcksid"] == null ? model.zcksid : Convert.ToString(requst["zcksid"]);
                                                    //转出科室
                                                    Department bmksModelZc = bDmxtgldwdmbmks.GetModel(currentOperator.yhid, model.zcksid, currentOperator.dwid);
                                                    if (bmksModelZc != null)
                                                    {
                                                        model.zcksmc = bmksModelZc.mc;
                                                    }
                                                    else
                                                    {
                                                        model.zcksmc = currentOperator.ksmc;
                                                    }
                                                    model.zcysid = requst["zcysid"] == null ? model.zcysid : Convert.ToString(requst["zcysid"]);
                                                    // When the requested doctor is not found, including
                                                    // when none is sent, both the id and the name become
                                                    // the operator's. UpdateReferralStatus later
                                                    // compares zcysid with the operator to decide who
                                                    // may terminate or delete the referral.
                                                    StaffCode ryModel = StaffCodeLogic.GetModel(currentOperator.yhid, model.zcysid);
                                                    if (ryModel != null)
                                                    {
                                                        model.zcys = ryModel.xm;
                                                    }
                                                    else
                                                    {
                                                        model.zcysid = currentOperator.ryid;
                                                        model.zcys = currentOperator.xm;
                                                    }
                                                    model.zcys_lxdh = requst["zcys_lxdh"] == null ? model.zcys_lxdh : Convert.ToString(requst["zcys_lxdh"]);


                                                    // Any non-empty kszz makes this a referral between
                                                    // departments of the sending unit. The receiving
                                                    // unit is the operator's own unit, and the receiving
                                                    // department name stays unset if its lookup fails.
                                                    if (!string.IsNullOrEmpty(requst["kszz"]))
                                                    {
                                                        //科室转诊
                                                        model.kszz = true;
                                                        //转入机构
                                                        model.zrdwid = currentOperator.dwid;
                                                        model.zrdwmc = currentOperator.dwmc;
                                                        model.zrksid = requst["zrksid"] == null ? model.zrksid : Convert.ToString(requst["zrksid"]);
                                                        Department bmksModelZr = bDmxtgldwdmbmks.GetModel(currentOperator.yhid, model.zrksid, currentOperator.dwid);
                                                        if (bmksModelZr != null)
                                                        {
                                                            model.zrksmc = bmksModelZr.mc;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        //非科室转诊
                                                        //转入机构
                                                        model.kszz = false;
                                                        // For a referral to another unit, the receiving unit
                                                        // comes from zrdwid, and its name stays unset when
                                                        // that id is unknown.
                                                        model.zrdwid = requst["zrdwid"] == null ? model.zrdwid : Convert.ToString(requst["zrdwid"]);
                                                        UnitCode dwModelZr = OrgUnitLogic.GetModel(currentOperator.yhid, model.zrdwid);
                                                        if (dwModelZr != null)
                                                        {
                                                            model.zrdwmc = dwModelZr.mc;
                                                        }
                                                    }

                                                    //管理医生
                                                    string gwysStr = string.Empty;
                                                    // The gwys values of the record's active risk
                                                    // factors (zt 0, zg 0) are joined with ';'. Two
                                                    // factors with x and y give "x;y", and none gives an
                                                    // empty string.
                                                    List<RiskFactor> gwyslist = bSjycfgwycfgwys.GetModelFilter(currentOperator.yhid, " and gwycfid='" + gwModel.gwycfid + "' and zt=0 and zg=0");
                                                    foreach (RiskFactor item2 in gwyslist)
                                                    {
                                                        gwysStr += item2.gwys + ";";
                                                    }
                                                    model.gwys = gwysStr.TrimEnd(';');
                                                    model.zzyy = requst["zzyy"] == null ? model.zzyy : Convert.ToString(requst["zzyy"]);

                                                    //--------------------------------基础参数------------------------




                                                    model.jz = false;
                                                    model.zz = false;
                                                    model.zzsuc = false;
                                                    model.dwid = currentOperator.dwid;
                                                    model.zt = 0;
                                                    model.last_modified = DateTime.Now;
                                                    //--------------------------------基础参数------------------------

                                                    //************************数据合法性检查start************************************
                                                    if (model.kszz && model.zcksid == model.zrksid)
                                                    {
                                                        sbError.Append("相同科室不允许进行转诊");
                                                    }
                                                    else if (!model.kszz && string.IsNullOrEmpty(model.zrdwid))
                                                    {
                                                        sbError.Append("转入机构不能为空");
                                                    }
                                                    else if (!model.kszz && model.zrdwid == model.zcdwid)
                                                    {
                                                        sbError.Append("非机构内转诊,不能在相同机构内转诊");
                                                    }
                                                    else if (string.IsNullOrEmpty(model.zzyy))
                                                    {
                                                        sbError.Append("转诊原因不能为空");
                                                    }
                                                    //************************数据合法性检查end**************************************

                                                    if (string.IsNullOrEmpty(sbError.ToString()))
                                                    {
                                                        // The insert and its log row are queued. Nothing is
                                                        // written until the batch commit after the loop.
                                                        List.Add(bSjycfgwycfgwzz.AddSql(model));
                                                        ListRz.Add(bRzsjycfgwycfgwzz.WrieteRzSql(model, currentOperator, "add", "高危转出"));
                                                        sum++;

                                                        #region 发送提醒信息给转入机构的科长 09001科长
                                                        {
                                                            // Staff holding code 09001 in the receiving unit
                                                            // receive a "msg" notice. If there are none, no
                                                            // notice is sent and the referral is still saved.
                                                            const string ryidZcrc = "09001";
                                                            List<StaffCode> listZcrc = StaffCodeLogic.ryidListLoad(ryidZcrc, model.yhid, model.zrdwid);
                                                            if (listZcrc.Count > 0)
                                                            {

                                                                // tzxxSave receives List and ListRz, the same lists
                                                                // that are committed and logged after the loop.
                                                                bSjfybjtzxx.tzxxSave(currentOperator, "msg", "sj_ycf_gwycf_gwzz", model.sjid, gwModel.gwjb + "高危转入申请", model.zcdwmc + "于" + model.zcrq.ToString() + "提交高危转诊申请,请及时处理", listZcrc, List, ListRz);
                                                            }

                                                        }
                                                        #endregion
                                                    }
                                                    else
                                                    {
                                                        error++;
                                                    }
                                                }
                                            }
                                            break;
                                        case "zr":
                                            //转入
                                            ReferralRecord2 gwzzModel = bSjycfgwycfgwzz.GetModel(currentOperator.yhid, item.sjid);
                                            if (gwzzModel != null)
                                            {
                                                // For a referral between departments, the operator's
                                                // department must be the receiving department. Every
                                                // kind of referral must name the operator's unit as
                                                // zrdwid, which a department referral does because
                                                // it is set to the sending unit. The state flags are
                                                // checked after that.
                                                if (gwzzModel.kszz && currentOperator.ksid != gwzzModel.zrksid)
                                                {
                                                    error++;
                                                    sbError.Append(jbModel.xm + "非接诊科室不能接收");
                                                }
                                                else if (gwzzModel.zrdwid != currentOperator.dwid)
                                                {
                                                    error++;
                                                    sbError.Append(jbModel.xm + "高危转诊非接诊单位不能接收");
                                                }
                                                else if (gwzzModel.zz)
                                                {
                                                    error++;
                                                    sbError.Append(jbModel.xm + "高危转诊已关闭");
                                                }
                                                else if (gwzzModel.zzsuc)
                                                {
                                                    error++;
                                                    sbError.Append(jbModel.xm + "高危转诊已转诊成功");
                                                }
                                                else if (gwzzModel.jz)
                                                {
                                                    error++;
                                                    sbError.Append(jbModel.xm + "高危专案已接诊");
                                                }
                                                else
                                                {
                                                    // Both log rows are queued before either model is
                                                    // changed.
                                                    ListRz.Add(bRzsjycfgwycfgwzz.WrieteRzSql(gwzzModel, currentOperator, "add", "高危转诊接诊"));
                                                    ListRz.Add(bRzsjycfgwycf.WrieteRzSql(gwModel, currentOperator, "eidt", "高危专案接诊管理单位变更"));
                                                    //接诊机构更改
                                                    gwModel.gldwid = currentOperator.dwid;
                                                    gwModel.gldwmc = currentOperator.dwmc;
                                                    gwModel.last_modified = DateTime.Now;
                                                    List.Add(bSjycfgwycf.UpdateSql(gwModel));
                                                    // The operator's own staff record supplies the
                                                    // receiving doctor's phone number.
                                                    StaffCode ryModel = StaffCodeLogic.GetModel(currentOperator.yhid, currentOperator.ryid);

                                                    gwzzModel.jz = true;
                                                    gwzzModel.jztbrq = DateTime.Now;
                                                    gwzzModel.jzrq = requst["jzrq"] != null && !string.IsNullOrEmpty(requst["jzrq"]) ? JString.GMTToLocal(requst["jzrq"]) : DateTime.Now;
                                                    gwzzModel.jz_zd = requst["jz_zd"] == null ? gwzzModel.jz_zd : Convert.ToString(requst["jz_zd"]);
                                                    gwzzModel.jz_cl = requst["jz_cl"] == null ? gwzzModel.jz_cl : Convert.ToString(requst["jz_cl"]);
                                                    gwzzModel.jzys = currentOperator.xm;
                                                    gwzzModel.jzysid = currentOperator.ryid;
                                                    gwzzModel.jzys_lxdh = ryModel.lxdh;
                                                    // Accepting sets both jz and zzsuc. The referral
                                                    // then leaves the pending set, and
                                                    // UpdateReferralStatus refuses any further change to
                                                    // it.
                                                    gwzzModel.zzsuc = true;
                                                    gwzzModel.last_modified = DateTime.Now;
                                                    if (string.IsNullOrEmpty(sbError.ToString()))
                                                    {
                                                        List.Add(bSjycfgwycfgwzz.UpdateSql(gwzzModel));
                                                        sum++;

                                                        #region 接诊反馈发送给转出医生
                                                        {
                                                            // The sending doctor gets a "tips" notice only when
                                                            // a staff record exists for zcysid.
                                                            List<StaffCode> listResult = new System.Collections.Generic.List<StaffCode>();
                                                            //转出医生
                                                            ryModel = StaffCodeLogic.GetModel(currentOperator.yhid, gwzzModel.zcysid);
                                                            if (ryModel != null)
                                                            {
                                                                listResult.Add(ryModel);
                                                                bSjfybjtzxx.tzxxSave(currentOperator, "tips", "sj_ycf_gwycf_gwzz", gwzzModel.sjid, gwModel.gwjb + "高危接诊反馈提醒", jbModel.xm + "在" + gwzzModel.zcrq.ToString() + "发出的高危转诊申请已于" + gwzzModel.jzrq.ToString() + "由" + gwzzModel.jzys + "接诊", listResult, List, ListRz);

                                                            }
                                                        }
                                                        #endregion

                                                    }
                                                    else
                                                    {
                                                        error++;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                error++;
                                                sbError.Append(jbModel.xm + "没有找到对应的高危转诊记录");
                                            }
                                            break;
                                        default:
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                // When the high-risk record is missing, the message shows the raw
                                // gwycfid because no name can be looked up.
                                error++;
                                sbError.Append(item.gwycfid + "未找到对应的高危专案");
                            }
                            if (!string.IsNullOrEmpty(sbError.ToString()))
                            {
                                strMsg += sbError.ToString();
                            }
                        }

                        // The commit runs only when at least one item produced SQL. The summary
                        // then replaces every per-item message: three items with one refused yield
                        // 成功2条,失败1条, and the refusal text is lost. When nothing succeeded, strMsg
                        // holds only the joined refusal texts.
                        if (List.Count > 0)
                        {
                            //数据提交检查
                            DbHelper.ExecuteSqlTran(List);
                            strCode = StatusCode._200;
                            strMsg = "数据处理完成,成功" + sum.ToString() + "条,失败" + error.ToString() + "条";
                        }

                        // The log batch runs on an unawaited Task, and its failures go to
                        // bRzexcption rather than the response. A throwing commit jumps to the
                        // outer catch, so this step never starts for a batch that failed to
                        // commit.
                        if (ListRz.Count > 0)
                        {
                            #region 记录日志一律为追加操作
                            Task task = new Task(() =>
                            {
                                try
                                {
                                    DbHelper.ExecuteSqlTran(ListRz);
                                }
                                catch (Exception ex)
                                {
                                    bRzexcption.WriteExcption("gwycfSaveTask[日志记录]", ex, currentOperator);
                                }
                            });
                            task.Start();
                            #endregion
                        }
                    }
                    else
                    {
                        // Reached when the list parameter is missing or empty.
                        strMsg = "没有需要处理的数据";
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            // This method appends nothing to _json, so data carries whatever _json already holds.
            string result = JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
            return result;
        }
        #endregion

        #region 对当前转诊申请进行处理 删除 转诊关闭 拒绝
        /// <summary>
        /// 对当前转诊申请进行处理
        /// </summary>
        /// <returns></returns>
        public string UpdateReferralStatus()
        {
            try
            {
                // czfs is the action name that the permission check is performed against: delete
                // for a delete, edit for a close or a rejection.
                var type = requst["type"]; //delete zz jj
                var czfs = type == "delete" ? "delete" : "edit";//操作方式
                // sqlList holds the statements committed together, and ListRz holds the log
                // statements written afterwards.
                ArrayList sqlList = new ArrayList();
                ArrayList ListRz = new ArrayList();
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_ycf_gwycf_zz", czfs, ref strCode, ref strMsg))
                {
                    // The referral is located by sjid from the request. When it is not found, the
                    // method only sets a message.
                    ReferralRecord2 gwzzModel = bSjycfgwycfgwzz.GetModel(currentOperator.yhid, requst["sjid"]);
                    if (gwzzModel != null)
                    {
                        // gwycfModel supplies only gwjb for the rejection notice, and jbModel
                        // supplies the person's name.
                        HighRiskMaternity gwycfModel = bSjycfgwycf.GetModel(currentOperator.yhid, gwzzModel.gwycfid);
                        MaternityBasicRecord jbModel = CaseFileRepository.GetModel(currentOperator.yhid, gwzzModel.ycfid);
                        // A referral that is closed, succeeded or received can no longer change.
                        // After that, only the sending unit's sending doctor may act on it, except
                        // a rejection, which the receiving side checks below.
                        if (gwzzModel.zz)
                        {
                            strMsg = "转诊申请已终止,不能操作";
                        }
                        else if (gwzzModel.zzsuc)
                        {
                            strMsg = "转诊申请已处理,不能操作";
                        }
                        else if (gwzzModel.jz)
                        {
                            strMsg = "转诊申请已被拒绝,不能操作";
                        }
                        else if (type != "jj" && gwzzModel.zcdwid != currentOperator.dwid)
                        {
                            strMsg = "非本单位发出的转诊申请不能操作";
                        }
                        else if (type != "jj" && gwzzModel.zcysid != currentOperator.ryid)
                        {
                            strMsg = "非本人发出的转诊申请不能操作";
                        }
                        else
                        {
                            // The log row is queued before the switch. If a rejection is then
                            // refused, the commit is skipped and the log batch is never run.
                            ListRz.Add(bRzsjycfgwycfgwzz.WrieteRzSql(gwzzModel, currentOperator, type, "高危转诊申请状态变更"));
                            switch (type)
                            {
                                case "delete":
                                    // Deletion is a soft delete that sets zt to 1. Because the
                                    // pending-referral query requires zt 0, a deleted referral no
                                    // longer blocks a new one for the record.
                                    gwzzModel.zt = 1;
                                    gwzzModel.last_modified = DateTime.Now;
                                    break;
                                case "zz":
                                    //终止
                                    gwzzModel.zz = true;
                                    gwzzModel.zzsj = DateTime.Now;
                                    gwzzModel.zzsm = requst["zzsm"];
                                    gwzzModel.zzys = currentOperator.xm;
                                    gwzzModel.zzysid = currentOperator.ryid;
                                    break;
                                case "jj":
                                    //拒绝
                                    if (gwzzModel.kszz && gwzzModel.zrksid != currentOperator.ksid)
                                    {
                                        strMsg = "非转入科室不能操作";
                                    }
                                    else if (!gwzzModel.kszz && gwzzModel.zrdwid != currentOperator.dwid)
                                    {
                                        strMsg = "非转入机构不能操作";
                                    }
                                    else
                                    {
                                        gwzzModel.zz = true;
                                        gwzzModel.zzsj = DateTime.Now;
                                        gwzzModel.zzsm = requst["zzsm"];
                                        gwzzModel.zzys = currentOperator.xm;
                                        gwzzModel.zzysid = currentOperator.ryid;
                                        //发送提醒信息--转诊人员
                                        List<StaffCode> listResult = new System.Collections.Generic.List<StaffCode>();
                                        // The sending doctor is notified only when a staff record
                                        // exists for zcysid.
                                        StaffCode ryModel = StaffCodeLogic.GetModel(currentOperator.yhid, gwzzModel.zcysid);
                                        if (ryModel != null)
                                        {
                                            listResult.Add(ryModel);
                                            bSjfybjtzxx.tzxxSave(currentOperator, "tips", "sj_ycf_gwycf_gwzz", gwzzModel.sjid, gwycfModel.gwjb + "高危拒绝反馈提醒", jbModel.xm + "在" + gwzzModel.zcrq.ToString() + "发出的高危转诊申请已于" + gwzzModel.jzrq.ToString() + "由" + gwzzModel.jzys + "拒绝接受", listResult, sqlList, ListRz);

                                        }
                                    }

                                    break;
                                // Any other type changes no field, yet still goes on to the notice
                                // removal and referral update below.
                                default:
                                    break;
                            }
                            // The commit depends on strMsg still being empty. Every refusal above
                            // sets it, so any text already there, including text the permission
                            // check may have left, stops the commit.
                            if (string.IsNullOrEmpty(strMsg))
                            {
                                //查询当前转诊申请是否有对应的提醒信息，如果有 删除
                                List<Notice> listTzxx = bSjfybjtzxx.GetModelFilter(currentOperator.yhid, " and yhid='" + gwzzModel.yhid + "' and dyb='sj_ycf_gwycf_gwzz' and dybid='" + gwzzModel.sjid + "'");
                                if (listTzxx.Count > 0)
                                {
                                    foreach (var item in listTzxx)
                                    {
                                        ListRz.Add(bRzsjfybjtzxx.WrieteRzSql(item, currentOperator, "delete", "高危转诊申请删除"));
                                        item.zt = 1;
                                        item.last_modified = DateTime.Now;
                                        sqlList.Add(bSjfybjtzxx.UpdateSql(item));
                                        List<NoticeRead> listTzxxYd = bSjfybjtzxxyd.GetModelFilter(currentOperator.yhid, " and yhid='" + item.yhid + "' and tzid='" + item.tzid + "' and yd=0");
                                        foreach (NoticeRead itemYd in listTzxxYd)
                                        {
                                            ListRz.Add(bRzsjfybjtzxxyd.WrieteRzSql(itemYd, currentOperator, "delete", "高危转诊申请删除"));
                                            itemYd.zt = 1;
                                            itemYd.last_modified = DateTime.Now;
                                            sqlList.Add(bSjfybjtzxxyd.UpdateSql(itemYd));
                                        }

                                    }
                                }

                                //当前业务表数据状态更改
                                sqlList.Add(bSjycfgwycfgwzz.UpdateSql(gwzzModel));
                                DbHelper.ExecuteSqlTran(sqlList);
                                strCode = StatusCode._200;
                                strMsg = "数据提交成功";

                                #region 记录日志一律为追加操作
                                // Log rows are written on an unawaited background task, as in the
                                // save method, and failures are recorded through bRzexcption.
                                Task task = new Task(() =>
                                {
                                    try
                                    {
                                        DbHelper.ExecuteSqlTran(ListRz);
                                    }
                                    catch (Exception ex)
                                    {
                                        bRzexcption.WriteExcption("gwycfSaveTask[日志记录]", ex, currentOperator);
                                    }
                                });
                                task.Start();
                                #endregion
                            }

                        }
                    }
                    else
                    {
                        // Covers an sjid that is missing or matches no referral.
                        strMsg = "没有找到对应的转诊记录";
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            // As in the save method, nothing is appended to _json, so the result mainly reports
            // strCode and strMsg.
            string result = JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
            return result;
        }
        #endregion
    }
}
