/*
 * Builds the JSON responses for a doctor's outpatient workstation from the stored HTTP request.
 * Each public method reads its inputs from that request and returns a status, message and data
 * envelope through JString.CallBackCode. The constructor sets the operator context Czy, whose yhid
 * scopes every repository call. yzInit prepares the defaults for a visit form, taken from an
 * existing visit (jzid) or from a maternity case (ycfid). jzjlList lists one person's visits, each
 * with counts of related records. Both methods append to the shared _json builder, which is never
 * cleared, so a second call on the same instance adds to the first result.
 */
using JDBGeneral;
using JGeneral;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace AppYcf
{
    /// <summary>
    /// 门诊工作台-医生
    /// </summary>
    public class PrenatalVisitService
    {
        /// <summary>
        /// Operator context. Its yhid is passed to every data-access call, and its dwid filters the
        /// common order templates.
        /// </summary>
        private Data2.loginCzy Czy;
        private System.Web.HttpRequest requst;
        /// <summary>
        /// Set to the 400 code in the constructor and changed to 200 only when a method finishes
        /// without an exception.
        /// </summary>
        private string strCode = string.Empty;
        private string strMsg = string.Empty;
        private StringBuilder _json = new StringBuilder();
        private int _pageCurrent = 1;
        private int _pageSize = 15;
        private int _ym1 = 1;
        private int _ym2 = 15;

        /// <summary>
        /// If no operator object is passed, it is loaded from the request's czyid and czy_ksid
        /// values.
        /// </summary>
        public PrenatalVisitService(System.Web.HttpRequest res, object _Czy)
        {
            requst = res;
            strCode = StatusCode._400;
            strMsg = string.Empty;
            if (_Czy != null)
            {
                Czy = (Data2.loginCzy)_Czy;
            }
            else
            {
                Czy = DataAccess.bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside the '...' literals of the filter
        /// strings built below. Null stays null.
        /// </summary>
        private static string SqlSafe(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Converts the object with ToString and then applies the string overload.
        /// </summary>
        private static string SqlSafe(object value)
        {
            return value == null ? null : SqlSafe(value.ToString());
        }

        //加载初始信息
        public string yzInit()
        {
            try
            {
                string jzid = requst["jzid"];
                string ycfid = requst["ycfid"];

                JObject objInfo = new JObject();
                JArray dt = new JArray();

                // These defaults are returned when neither jzid nor ycfid is given, or when the
                // lookup returns no record.
                objInfo.Add("jzrq", System.DateTime.Now);
                objInfo.Add("jzlb", "普通就诊");
                objInfo.Add("bssm", "无");
                objInfo.Add("dataSource", dt);
                // jzid takes precedence: ycfid is read only when jzid is empty.
                if (!string.IsNullOrEmpty(jzid))
                {
                    Data2.VisitRecord Model = DataAccess.bSjfybjjzjl.GetModel(Czy.yhid, jzid);

                    if (Model != null)
                    {
                        // Replaces the default object completely, so only the record's values are
                        // used from here on.
                        objInfo = new JObject();

                        objInfo.Add("jzrq", Model.jzrq);
                        objInfo.Add("jzlb", Model.jzlb);
                        objInfo.Add("zssm", Model.zssm);
                        objInfo.Add("bssm", Model.bssm);


                        // Looks up a leaf ICD code whose name equals the visit's cbzd. Only the
                        // first match is used, and when nothing matches, cbzd is left out of the
                        // result.
                        List<Data2.IcdCode> icdList = DataAccess.bDmxtglicd.GetModelFilter(Czy.yhid, "and mc='" + SqlSafe(Model.cbzd) + "' and leaf=1");

                        if (icdList.Count > 0)
                        {
                            JObject icdInfo = new JObject();

                            icdInfo.Add("value", icdList[0].dm);
                            icdInfo.Add("label", icdList[0].mc);

                            objInfo.Add("cbzd", icdInfo);
                        }

                        List<Data2.OrderView> yzList = DataAccess.bVwfybjyzjl.GetModelFilter(Czy.yhid, " and jzid='" + SqlSafe(Model.jzid) + "'");
                        if (yzList.Count > 0)
                        {
                            // The visit's orders replace the empty array. With no orders,
                            // dataSource stays an empty array.
                            dt = JArray.Parse(JsonHelper.SerializeObject(yzList));
                        }

                        objInfo.Add("dataSource", dt);
                    }
                }
                else if (!string.IsNullOrEmpty(ycfid))
                {
                    Data2.MaternityBasicRecord Model = DataAccess.CaseFileRepository.GetModel(Czy.yhid, ycfid);

                    if (Model != null)
                    {
                        objInfo = new JObject();


                        string nl = string.Empty;
                        int zs = 0;
                        string qnl = string.Empty;
                        // Derives nl (text) and zs (number) from Model.mcyj and the current time.
                        // nl goes into the zssm text, and zs goes into the template name below.
                        JString.GetYzNlYl("yz", Model.mcyj, System.DateTime.Now, out nl, out zs, out qnl);

                        objInfo.Add("jzrq", System.DateTime.Now);

                        // Any existing checkup with sz=1 for this case makes this a follow-up
                        // visit instead of a first checkup.
                        List<Data2.PrenatalCheckup> cqList = DataAccess.PrenatalCheckRepository.GetModelFilter(Czy.yhid, " and ycfid='" + SqlSafe(ycfid) + "' and sz=1");

                        objInfo.Add("zssm", "孕" + nl + "周正常妊娠医疗保健");

                        string lczd = "";
                        if (cqList.Count>0)
                        {
                            objInfo.Add("jzlb", "产前复检");
                            // For example, zs = 20 gives "孕20周产前检查". The query below then matches
                            // templates whose mbmc starts with that text, for the operator's unit
                            // only.
                            lczd = "孕" + zs.ToString() + "周产前检查";
                        }
                        else
                        {
                            objInfo.Add("jzlb", "首次产检");
                            lczd = "首次产检";
                        }

                        DataTable dtYz = DbHelper.Query("select * from " + DbHelper.DataModelDatabase + ".dbo.vw_xtgl_cyyz where mbmc like '" + SqlSafe(lczd) + "%' and dwid='" + SqlSafe(Czy.dwid) + "'").Tables[0];
                        dtYz.Dispose();

                        if (dtYz.Rows.Count>0)
                        {
                            dt = JArray.Parse(JsonHelper.SerializeObject(dtYz));
                        }

                        objInfo.Add("dataSource", dt);

                        // The list is sorted newest first, so element 0 is the most recent visit
                        // for the same grid, and its bssm is carried forward.
                        List<Data2.VisitRecord> jzjlList = DataAccess.bSjfybjjzjl.GetModelFilter(Czy.yhid, " and grid='" + SqlSafe(Model.grid) + "' order by jzrq desc");

                        if (jzjlList.Count > 0)
                        {
                            objInfo.Add("bssm", jzjlList[0].bssm);
                        }
                        else
                        {
                            objInfo.Add("bssm", "无");
                        }

                        JObject icdInfo = new JObject();

                        // The ycfid path always sets this fixed ICD entry as cbzd.
                        icdInfo.Add("value", "0121030519439");
                        icdInfo.Add("label", "正常妊娠医疗保健");

                        objInfo.Add("cbzd", icdInfo);
                    }
                }

                strCode = StatusCode._200;
                strMsg = "数据读取成功";

                _json.Append(JsonHelper.SerializeObject(objInfo));
            }
            catch (Exception ex)
            {
                // strCode stays at the 400 code set in the constructor, and _json holds whatever
                // was appended before the failure.
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            // TrimEnd removes any trailing commas from the accumulated JSON before it is wrapped.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        //就诊记录列表
        public string jzjlList()
        {
            try
            {
                JArray dt = new JArray();
                // Only visits with zt=0 for the requested grid are kept, and three dyb sources are
                // excluded. Results are sorted newest first.
                List<Data2.VisitRecord> jzjlList = DataAccess.bSjfybjjzjl.GetModelFilter(Czy.yhid, " and zt=0 and dyb<>'sj_ycf_jbzl_nt' and dyb<>'sj_ycf_cscz_cz' and dyb<>'sj_ycf_cscz_cs' and grid='" + SqlSafe(requst["grid"]) + "' order by jzrq desc");

                if (jzjlList.Count > 0)
                {
                    JObject o = new JObject();
                    int i = 1;
                    foreach (Data2.VisitRecord Model in jzjlList)
                    {
                        // Each visit is serialized to a JObject, then extended with the flags and
                        // counts below.
                        o = JObject.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(Model));
                        // Only visits from this source get ch42, read from the record identified
                        // by dybid. If that record is missing, ch42 is left out.
                        if (Model.dyb == "sj_ycf_chfs_cffs")
                        {
                            o.Add("chfs", true);
                            Data2.PrenatalPrescriptionMode chfsModel = DataAccess.bSjycfchfscffs.GetModel(Czy.yhid, o["dybid"].ToString());
                            if(chfsModel!=null)
                            {
                                o.Add("ch42", chfsModel.ch42);
                            }
                        }
                        else
                        {
                            o.Add("chfs", false);
                        }

                        // xh is a 1-based row number in the sorted order.
                        o.Add("xh", i);

                        // kfzl is true when the case has an exam record with kfzl=1 whose zdrq
                        // falls in the 24 hours starting at jzrq. For example, jzrq 09:00 covers
                        // up to 09:00 the next day.
                        List<Data2.PrenatalExamRecord> kfzls = DataAccess.bSjycfchkfzl.GetModelFilter(Czy.yhid, " and ycfid='" + SqlSafe(Model.daid) + "' and kfzl=1 and zdrq>='" + Model.jzrq + "' and zdrq<'" + Model.jzrq.AddDays(1) + "'");
                        if (kfzls.Count > 0)
                        {
                            o.Add("kfzl", true);
                        }
                        else
                        {
                            o.Add("kfzl", false);
                        }

                        // yytz counts the appointment notices that share this visit's dyb and
                        // dybid.
                        List<Data2.AppointmentNotice> yytzs = DataAccess.bSjfybjyytz.GetModelFilter(Czy.yhid, " and dyb='" + SqlSafe(Model.dyb) + "' and dybid='" + SqlSafe(Model.dybid) + "'");
                        o.Add("yytz", yytzs.Count);

                        // tgcl counts the records for the same case (daid) and the same ghid.
                        List<Data2.PhysicalExamRecord> tgcls = DataAccess.bSjycftgcl.GetModelFilter(Czy.yhid, " and ycfid='" + SqlSafe(Model.daid) + "' and ghid='" + SqlSafe(Model.ghid) + "'");
                        o.Add("tgcl", tgcls.Count);

                        List<Data2.OrderRecord> yzjls = DataAccess.bSjfybjyzjl.GetModelFilter(Czy.yhid, " and jzid='" + SqlSafe(Model.jzid) + "'");
                        o.Add("yzjl", yzjls.Count);

                        List<Data2.PrescriptionRecord> cfjls = DataAccess.bSjfybjyzjlcfd.GetModelFilter(Czy.yhid, " and jzid='" + SqlSafe(Model.jzid) + "'");
                        o.Add("cfjl", cfjls.Count);

                        List<Data2.ExternalReport> wybgs = DataAccess.bSjfybjjzjlwybg.GetModelFilter(Czy.yhid, " and jzid='" + SqlSafe(Model.jzid) + "'");
                        o.Add("wybg", wybgs.Count);

                        // sjgy is counted per case, not per visit, so every visit of the same daid
                        // shows the same value.
                        List<Data2.PrenatalMeasurement> cszs = DataAccess.bSjycfcscz.GetModelFilter(Czy.yhid, " and ycfid='" + SqlSafe(Model.daid) + "'");
                        int sjgyzs = cszs.Count;

                        Data2.BasicConditionRecord jbqk = DataAccess.bSjycfjbqk.GetModel(Czy.yhid, Model.daid);
                        if (jbqk != null)
                        {
                            // Adds one more when the basic-condition record has a ckjc_nt_sj date
                            // other than the null-date default. For example, 2 measurements plus a
                            // set date give sjgy = 3.
                            if (jbqk.ckjc_nt_sj != eroStandComm.DefaultValue.DefaultValueForNullDate)
                            {
                                sjgyzs += 1;
                            }
                        }
                        o.Add("sjgy", sjgyzs);

                        i++;
                        dt.Add(o);
                    }
                }
                // When no visits match, an empty array is passed and the grid is built from it.
                _json.Append(JString.JarrayToDataGrid(dt));

                strCode = StatusCode._200;
                strMsg = "数据读取成功";
            }
            catch (Exception ex)
            {
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
    }
}
