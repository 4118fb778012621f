/*
 * Builds the JSON payload for one section of an outpatient record, chosen by the request's "type"
 * value and keyed by its "ycfid". mzblLoad loads the base record from CaseFileRepository and stops
 * with an error message if it is missing. Otherwise it runs proc_ycf_mzbl for every type except
 * "mzbl_gwza" and reshapes the resulting rows per type with extra lookups, photo lists, order and
 * report objects. The text goes into the shared _json builder, the status into strCode and strMsg,
 * and JString.CallBackCode wraps all three into the returned string. SqlValue quotes every value
 * that is spliced into the SQL text.
 */
using AppInterFace;
using AppOpenIFS;
using AppPhoto;
using Data2;
using DataAccess;
using eroStandComm;
using JDBGeneral;
using JGeneral;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Data;
using System.Text;
using System.Web;

namespace AppYcf
{
    public partial class MaternalBasicInfo : BzInterFace
    {
        /// <summary>
        /// Returns the wrapped response string; any exception is caught and its message becomes
        /// strMsg, so callers always get a string rather than an exception.
        /// </summary>
        public string mzblLoad()
        {
            try
            {
                // jobj and jobj1 (which holds "dataSource": []) serve only as ready-made empty
                // placeholders for "tgcl" and "wybg" when a visit row has no matching detail
                // record.
                JObject jobj = new JObject();
                JObject jobj1 = new JObject();
                // jarr stays empty and is reused as the placeholder value for "yyqdList", "yxjc"
                // and "hyjc".
                JArray jarr = new JArray();
                jobj1.Add("dataSource", jarr);
                JObject jobj2 = new JObject();
                DataTable dt = new DataTable();
                JArray jarr1 = new JArray();

                // Both values may be null when absent, and SqlValue then passes null through,
                // which concatenates as empty text inside the quotes.
                string type= requst["type"];
                string ycfid  = requst["ycfid"];

                if (currentOperator == null)
                {
                    currentOperator = new loginCzy();
                    currentOperator.ksmc = "围产保健科";
                    currentOperator.yhid = requst["yhid"];
                    currentOperator.dwid = requst["dwid"];
                }

                // Everything else depends on this base record; when it is null only the "not
                // found" message is set, and strCode keeps whatever value it already had.
                var jbzl = CaseFileRepository.GetModel(currentOperator.yhid, ycfid);
                if (jbzl != null)
                {
                    var grxx = PersonRecordRepository.GetModel(currentOperator.yhid, jbzl.grid);

                    // jbqk may be null; the "mzbl_cqjc", "mzbl_jzjl" and "mzbl_sjgy" branches
                    // check for that before reading BMI, weight or nt fields.
                    var jbqk = bSjycfjbqk.GetModel(currentOperator.yhid,ycfid);
                    // These helpers are built once up front and reused inside the per-row loops of
                    // the "mzbl_jzjl", "mzbl_chfs" and "mzbl_sfdj" branches.
                    OrderRecordController yzController = new OrderRecordController(requst, currentOperator);
                    ExternalReportHandler wybg = new ExternalReportHandler(requst, currentOperator);
                    PrescriptionPrinter cfd = new PrescriptionPrinter(requst, currentOperator);
                    AppPhoto.sj_photo_img _sj_photo_img = new AppPhoto.sj_photo_img(requst, currentOperator);
                    // "mzbl_gwza" takes its data from GwycfHandler instead, so jarr1 stays empty
                    // for it; unknown types still run the procedure even though the default case
                    // appends nothing.
                    if (type != "mzbl_gwza" )
                    {
                        // The procedure takes yhid, ycfid and the section type, and only its first
                        // result table is used; the DataTable is turned into a JArray of row
                        // objects through a serialize-then-parse round trip.
                        dt = DbHelper.Query("exec " + DbHelper.FreeServiceDatabase + ".dbo.proc_ycf_mzbl '" + SqlValue(currentOperator.yhid) + "','" + SqlValue(ycfid) + "','" + SqlValue(type) + "'").Tables[0];
                        jarr1 = JArray.Parse(JsonHelper.SerializeObject(dt));                        
                    }
                    switch (type)
                    {
                        // Returns the first procedure row as "dasy" plus a "gwys" list; without
                        // rows both parts are empty ({} and []).
                        case "mzbl_dasy":
                            JArray jarr3 = new JArray();
                            if (jarr1.Count > 0)
                            {
                                jobj2 = JObject.Parse(JsonHelper.SerializeObject(jarr1[0]));
                                // Convert.ToBoolean on the row's gwycf column decides whether the
                                // extra gwys lookup runs at all.
                                bool gwycf =Convert.ToBoolean(jobj2["gwycf"]);
                                if (gwycf==true)
                                {
                                    // Takes the newest matching gwycfid by gwjdrq among rows with
                                    // zt, gwja and gwzg all 0; a null result skips the list.
                                    object gwycfid = DbHelper.GetSingle("select gwycfid from " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_gwycf where zt=0 and gwja=0 and gwzg=0 and ycfid='" + SqlValue(ycfid) + "' order by gwjdrq desc");
                                    if (gwycfid != null)
                                    {
                                        // At most four distinct fxyz2 values, sorted ascending,
                                        // produce one gwys entry each.
                                        DataTable dt2= DbHelper.Query("select top 4 a.fxyz2 from (select distinct fxyz2 from " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_gwycf_gwys where zt=0 and zg=0 and gwycfid='" + SqlValue(gwycfid) + "') a order by a.fxyz2 asc").Tables[0];
                                        dt2.Dispose();
                                        foreach (DataRow item in dt2.Rows)
                                        {
                                            JObject jobj5 = new JObject();
                                  
                                            // Collects every gwys text sharing this fxyz2 and
                                            // gwycfid; for example the rows "A" and "B" give
                                            // "A;B;" and then "A;B" after TrimEnd below.
                                            var gwycfgwyss = bSjycfgwycfgwys.GetModelFilter(currentOperator.yhid," and fxyz2='"+SqlValue(item["fxyz2"])+"' and gwycfid='"+SqlValue(gwycfid)+"'");
                                            string gwyss = string.Empty;
                                            foreach (var gwyss2 in gwycfgwyss)
                                            {
                                                gwyss = gwyss + gwyss2.gwys + ";";
                                            }
                                            var fxyzvalue = item["fxyz2"].ToString();
                                            jobj5.Add("key", fxyzvalue);
                                            jobj5.Add("fxyz", fxyzvalue);
                                            // key and fxyz both carry the fxyz2 value.
                                            jobj5.Add("gwys", gwyss.TrimEnd(';'));
                                            jarr3.Add(jobj5);
                                        }
                                        
                                    }
                                }
                            }
                            // The trailing comma written by this format is removed by the
                            // TrimEnd(',') in the final return.
                            _json.AppendFormat("{{\"dasy\":{0},\"gwys\":{1}}},", JsonHelper.SerializeObject(jobj2), JsonHelper.SerializeObject(jarr3));
                            break;
                        // Returns only the first procedure row, or an empty object when there are
                        // none.
                        case "mzbl_jbqk":                          
                            if (jarr1.Count > 0)
                            {
                                jobj2 = JObject.Parse(JsonHelper.SerializeObject(jarr1[0]));
                            }
                            _json.Append(JsonHelper.SerializeObject(jobj2));
                            break;
                        // Combines the procedure rows as "cqjcList" with three chart series:
                        // ggdata, fwdata and tzdata.
                        case "mzbl_cqjc":
                            #region
                            jobj2.Add("xm", jbzl.xm);
                            jobj2.Add("ycfbh",jbzl.ycfbh);
                            jobj2.Add("bmi", jbqk != null ? jbqk.tgjc_bmi.ToString() : "");
                            jobj2.Add("cqjcList", jarr1);
                            // qzzkgxpj picks the weight chart band from jbqk.tgjc_bmi and stays
                            // "1" when jbqk is null.
                            string qzzkgxpj = "1";
                            if (jbqk != null)
                            {                                
                                // The bands are BMI below 18.5 → "1", 18.5 up to below 25 → "2",
                                // 25 up to below 30 → "3", 30 or above → "4"; for example 22.3
                                // gives "2" and 27 gives "3".
                                if (jbqk.tgjc_bmi < Convert.ToDecimal(18.5))
                                {
                                    qzzkgxpj = "1";
                                }
                                else if (jbqk.tgjc_bmi < Convert.ToDecimal(25) && jbqk.tgjc_bmi >= Convert.ToDecimal(18.5))
                                {
                                    qzzkgxpj = "2";
                                }
                                else if (jbqk.tgjc_bmi < Convert.ToDecimal(30) && jbqk.tgjc_bmi < Convert.ToDecimal(30))
                                {
                                    qzzkgxpj = "3";
                                }
                                else if (jbqk.tgjc_bmi >= Convert.ToDecimal(30))
                                {
                                    qzzkgxpj = "4";
                                }
                            }
                            // The three proc_cqjc_chart calls are sent as one batch, so the
                            // DataSet holds their result tables in the order ggbz, fwbz, tzbz;
                            // only the tzbz call gets the BMI band, the other two always pass '1'.
                            StringBuilder sb = new StringBuilder();
                            sb.Append("exec " + DbHelper.FreeServiceDatabase + ".dbo.proc_cqjc_chart '"+ SqlValue(currentOperator.yhid) + "','" + SqlValue(jbzl.ycfid) + "','ggbz','1';");
                            sb.Append("exec " + DbHelper.FreeServiceDatabase + ".dbo.proc_cqjc_chart '" + SqlValue(currentOperator.yhid) + "','" + SqlValue(jbzl.ycfid) + "','fwbz','1';");
                            sb.Append("exec " + DbHelper.FreeServiceDatabase + ".dbo.proc_cqjc_chart '" + SqlValue(currentOperator.yhid) + "','" + SqlValue(jbzl.ycfid) + "','tzbz','" + qzzkgxpj + "'");
                            DataSet ds = DbHelper.Query(sb.ToString());
                            ds.Dispose();
                            #region
                             // The table index decides the output key, so reordering the batched
                             // statements above would swap the series; any table beyond the third
                             // is ignored by the switch.
                             for (int pr = 0; pr < ds.Tables.Count; ++pr)
                             {
                                 JArray jarrcq = new JArray();
                                StringBuilder sb1 = new StringBuilder();
                                 foreach (DataRow row in ds.Tables[pr].Rows)
                                {
                                    // Each gestational-week row becomes three or four chart points
                                    // sharing the yz label plus the week suffix, with "city"
                                    // naming the series; the value is written unquoted as a JSON
                                    // number, so the text must parse in JArray.Parse below.
                                    sb1.AppendFormat("{{\"yz\":\"{0}\",\"city\":\"{1}\",\"temperature\":{2}}},", row["yz"] + "周", "最大值", row["maxvalue"]);
                                    sb1.AppendFormat("{{\"yz\":\"{0}\",\"city\":\"{1}\",\"temperature\":{2}}},", row["yz"] + "周", "最小值", row["minvalue"]);
                                    sb1.AppendFormat("{{\"yz\":\"{0}\",\"city\":\"{1}\",\"temperature\":{2}}},", row["yz"] + "周", "平均值", row["avtvalue"]);                                                                
                                    // The measured point is added only when jcvalue is not DBNull;
                                    // for example a week with max 5, min 3, avg 4 and no
                                    // measurement gives three points.
                                    if (!(row["jcvalue"] is DBNull))
                                    {
                                        sb1.AppendFormat("{{\"yz\":\"{0}\",\"city\":\"{1}\",\"temperature\":{2}}},", row["yz"] + "周", "测量值", row["jcvalue"]);
                                    }
                                }
                                // The trailing comma is trimmed before wrapping the text in
                                // brackets so that JArray.Parse receives a valid array.
                                switch (pr)
                                {
                                    case 0:
                                        jobj2.Add("ggdata", JArray.Parse("[" + sb1.ToString().TrimEnd(',') + "]"));                                                                            
                                        break;
                                    case 1:
                                        jobj2.Add("fwdata", JArray.Parse("[" + sb1.ToString().TrimEnd(',') + "]"));
                                        break;
                                    case 2:
                                        jobj2.Add("tzdata", JArray.Parse("[" + sb1.ToString().TrimEnd(',') + "]"));
                                        break;
                                }
                            }
                            #endregion
                            _json.Append(JsonHelper.SerializeObject(jobj2));
                            #endregion
                            break;
                        // Builds this section from GwycfHandler.gwycfMsg keyed by ycfid, then adds
                        // the name and record number.
                        case "mzbl_gwza":
                            #region

                            GwycfHandler gwycf1 = new GwycfHandler(requst, currentOperator);
                            jobj2 = gwycf1.gwycfMsg("ycfid", jbzl.ycfid);
                            jobj2.Add("xm", jbzl.xm);
                            jobj2.Add("ycfbh", jbzl.ycfbh);
                            _json.Append(JsonHelper.SerializeObject(jobj2));
                            #endregion
                            break;
                        // Enriches each visit row in place according to its dyb source table, then
                        // writes out the whole jarr1 array.
                        case "mzbl_jzjl":
                            #region
                            // jarr1 elements come from a parsed DataTable, so each is a JObject;
                            // the loop changes them in place and the serialization after the loop
                            // sees every change.
                            foreach (JObject item in jarr1)
                            {
                                JObject jobj3 = new JObject();
                                string jzid = item["jzid"].ToString();
                                string dyb = item["dyb"].ToString();
                                string dybid = item["dybid"].ToString();

                                // Only "sj_ycf_cqjc" and "sj_ycf_chfs_cffs" rows get detail data;
                                // every other dyb gets empty placeholders in the final else.
                                if (dyb == "sj_ycf_cqjc")
                                {
                                    var cqjc = PrenatalCheckRepository.GetModel(currentOperator.yhid, dybid);
                                    if (cqjc != null)
                                    {
                                        var jzjl = bSjfybjjzjl.GetModel(currentOperator.yhid, jzid);
                                        jobj3 = JObject.Parse(JsonHelper.SerializeObject(cqjc));

                                        JObject jobj4 = new JObject();
                                        JArray jarr4 = new JArray();
                                        // Picks the newest appointment (by yyrq) linked to this
                                        // visit and to the check's ycfid.
                                        var yytz = bSjfybjyytz.GetModelFilter(currentOperator.yhid, " and dyb='sj_fybj_jzjl' and dybid='" + SqlValue(jzid) + "' and daid='" + SqlValue(cqjc.ycfid) + "' order by yyrq desc");
                                        if (yytz.Count > 0)
                                        {
                                            jobj4 = JObject.Parse(JsonHelper.SerializeObject(yytz[0]));
                                            // The copied appointment fields are overwritten with
                                            // the row's own dyb and dybid, so that after the
                                            // merges these keys still point at the check rather
                                            // than at the visit record.
                                            jobj4["dyb"] = dyb;
                                            jobj4["dybid"] = dybid;
                                            DataTable dtyy = DbHelper.Query("select * from " + DbHelper.FreeServiceDatabase + ".dbo.vw_fybj_yytz_yyqd where yyid='" + SqlValue(yytz[0].yyid) + "'").Tables[0];
                                            dtyy.Dispose();
                                            if (dtyy.Rows.Count > 0)
                                            {                                               
                                                jarr4 = JArray.Parse(JsonHelper.SerializeObject(dtyy));
                                            }
                                        }
                                        // yyqdList is always present, as an empty array when there
                                        // is no appointment or no rows in the view.
                                        jobj4.Add("yyqdList", jarr4);
                                        jobj3.Merge(jobj4);

                                        JObject jobj11 = new JObject();
                                        var stqk1 = bSjycfstqk.GetModel(currentOperator.yhid, cqjc.ycfid);
                                        if (stqk1 != null)
                                        {
                                            jobj11 = JObject.Parse(JsonHelper.SerializeObject(stqk1));
                                        }
                                        jobj3.Merge(jobj11);

                                        JObject jobj5 = new JObject();
                                        // The body measurement is first looked up by the check's
                                        // tgjc_clid; the fallback takes the newest measurement
                                        // from the same zdyyid on the same calendar day as jcrq,
                                        // compared as yyyy-MM-dd text.
                                        var tgcl21 = bSjycftgcl.GetModel(currentOperator.yhid, cqjc.tgjc_clid);
                                        if (tgcl21 == null)
                                        {
                                            var tgcls = bSjycftgcl.GetModelFilter(currentOperator.yhid, " and clyyid='"+SqlValue(cqjc.zdyyid)+"' and convert(varchar,clrq,23)='" + cqjc.jcrq.ToString("yyyy-MM-dd") + "' order by clrq desc");
                                            if (tgcls.Count > 0)
                                            {
                                                tgcl21 = tgcls[0];
                                            }
                                        }

                                        string zrzb = string.Empty; int yz = 0; string yzyl = string.Empty;
                                        DateTime zdzb =( jbzl == null ? DateTime.Now: jbzl.mcyj);
                                        // Works out the gestational week yz from jbzl.mcyj up to
                                        // the measurement date, or up to now when no measurement
                                        // was found; yz then drives tgjc_zzmb below.
                                        JString.GetYzNlYl("yz", zdzb, tgcl21 != null ? tgcl21.clrq : DateTime.Now, out zrzb, out yz, out yzyl);
                                        if (tgcl21 != null)
                                        {
                                            jobj5 = JObject.Parse(JsonHelper.SerializeObject(tgcl21));
                                            if (jbqk != null)
                                            {
                                                // Decimals equal to
                                                // DefaultValue.DefaultValueForDecimal are treated as
                                                // unset and sent as empty strings, otherwise as
                                                // their string form.
                                                jobj5.Add("tgjc_yqtz", jbqk.tgjc_yqtz == DefaultValue.DefaultValueForDecimal ? "" : Convert.ToString(jbqk.tgjc_yqtz));
                                                jobj5.Add("ysww", jbqk.ysww == DefaultValue.DefaultValueForDecimal ? "" : Convert.ToString(jbqk.ysww));
                                                jobj5.Add("jbqk_tgjc_bmi", jbqk.tgjc_bmi == DefaultValue.DefaultValueForDecimal ? "" : Convert.ToString(jbqk.tgjc_bmi));
                                                jobj5.Add("jbqk_tgjc_mbtz", jbqk.tgjc_mbtz == DefaultValue.DefaultValueForDecimal ? "" : Convert.ToString(jbqk.tgjc_mbtz));
                                            }
                                            
                                            // mbtzpj is set to the over-target label only when the
                                            // measured weight is strictly above the target weight.
                                            jobj5.Add("mbtzpj", tgcl21.tgjc_tz > tgcl21.tgjc_mbtz ? "超标" : "");
                                            if (jbzl != null)
                                            {                                      
                                                string ztzx = string.Empty;
                                                // tgjc_zzmb by week: below 13 → "2", 13 to 40 → "5",
                                                // 41 or later → empty string; for example yz 20
                                                // gives "5".
                                                if (yz < 13)
                                                {
                                                    ztzx = "2";
                                                }
                                                else if (yz < 29)
                                                {
                                                    ztzx = "5";
                                                }
                                                else if (yz < 41)
                                                {
                                                    ztzx = "5";
                                                }
                                                jobj5.Add("tgjc_zzmb", ztzx);
                                            }
                                        }

                                       

                                        // "tgcl" is added to the row itself, not to jobj3, and is
                                        // an empty object when no measurement exists.
                                        item.Add("tgcl", jobj5);

                                        // Order, prescription and external-report data need the
                                        // visit record; without it the row keeps only the check
                                        // data.
                                        if (jzjl != null)
                                        {
                                            JObject jobj6 = OrderRecordController.yzBgdObj(currentOperator, grxx, jzjl, "jzid", jzid,jzjl.jzkh);
                                            item.Merge(jobj6);

                                            // bgdCount counts the order rows with zt=0 for this
                                            // visit and falls back to "0" if the scalar comes back
                                            // null.
                                            object zgyzdCount = DbHelper.GetSingle("select count(*) from " + DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_yzjl where zt=0 and jzid='" + SqlValue(jzid) + "'");
                                            item.Add("bgdCount",zgyzdCount==null? "0" : zgyzdCount.ToString());
                                            JArray jarr2 = cfd.cfdArray(jzjl);
                                            item.Add("cfd", jarr2);
                                            item.Add("cfdCount", jarr2.Count);
                                            JObject jobj7 = wybg.BuildExternalReportObject(grxx, jzjl, jzid, jzjl.jzkh);
                                            item.Add("wybg", jobj7);
                                        }
                                    }
                                    else
                                    {
                                        // No check record was found, so only the placeholders are
                                        // added and the row keeps its procedure columns.
                                        jobj3.Add("yyqdList", jarr);
                                        jobj3.Add("yxjc", jarr);
                                        jobj3.Add("hyjc", jarr);
                                        jobj3.Add("wybg", jobj1);
                                        jobj3.Add("tgcl", jobj);
                                    }
                                }
                                else if (dyb == "sj_ycf_chfs_cffs")
                                {
                                    // Postpartum visit rows get order and report data like check
                                    // rows, but no prescriptions (cfd) and no measurement; if the
                                    // record is missing nothing is added.
                                    var chfscffs = bSjycfchfscffs.GetModel(currentOperator.yhid, dybid);
                                    if (chfscffs != null)
                                    {
                                        var jzjl = bSjfybjjzjl.GetModel(currentOperator.yhid, jzid);
                                        jobj3 = JObject.Parse(JsonHelper.SerializeObject(chfscffs));                                                                       

                                        if (jzjl != null)
                                        {
                                            JObject jobj6 = OrderRecordController.yzBgdObj(currentOperator, grxx, jzjl, "jzid", jzid,jzjl.jzkh);
                                            item.Merge(jobj6);
                                            object zgyzdCount = DbHelper.GetSingle("select count(*) from " + DbHelper.FreeServiceDatabase + ".dbo.sj_fybj_yzjl where zt=0 and jzid='" + SqlValue(jzid) + "'");
                                            item.Add("bgdCount", zgyzdCount == null ? "0" : zgyzdCount.ToString());
                                            JObject jobj7 = wybg.BuildExternalReportObject(grxx, jzjl, jzid, jzjl.jzkh);
                                            item.Add("wybg", jobj7);
                                        }

                                        // tgcl here is always the empty placeholder object.
                                        jobj3.Add("tgcl", jobj);
                                        jobj3.Add("yyqdList", jarr);
                                        jobj3.Add("yxjc", jarr);
                                        jobj3.Add("hyjc", jarr);
                                    }
                                }
                                else
                                {
                                    // Placeholders keep the row shape the same for any other dyb
                                    // value.
                                    jobj3.Add("yyqdList", jarr);
                                    jobj3.Add("yxjc", jarr);
                                    jobj3.Add("hyjc", jarr);
                                    jobj3.Add("wybg", jobj1);
                                    jobj3.Add("tgcl", jobj);
                                }
                                // Merge copies jobj3 into the row, and properties jobj3 shares
                                // with the row replace the row's own values.
                                item.Merge(jobj3);
                            }
                            _json.Append(JsonHelper.SerializeObject(jarr1));
                            #endregion
                            break;
                        // For each postpartum visit, attaches the newborns' visit rows (matched on
                        // mq_fsid and the request's ycfid) and the visit's photo list.
                        case "mzbl_chfs":
                            #region
                            foreach (JObject item1 in jarr1)
                            {
                                string fsid = item1["fsid"].ToString();
                                // The join adds xm and xb from the newborn register; only rows
                                // with zt=0 on both tables count.
                                dt = DbHelper.Query("select xsedj.xm,xsedj.xb,chfs.* from " + DbHelper.FreeServiceDatabase + ".dbo.sj_et_xse_chfs chfs inner join " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_ck_xsedj xsedj on chfs.etid=xsedj.etid where xsedj.zt=0 and chfs.zt=0  and chfs.mq_fsid='" + SqlValue(fsid) + "' and chfs.mq_daid='" + SqlValue(ycfid) + "'").Tables[0];
                                JArray jarr2 = new JArray();
                                if (dt.Rows.Count > 0)
                                {
                                    jarr2 = JArray.Parse(JsonHelper.SerializeObject(dt));
                                }
                                item1.Add("xsefs", jarr2);

                                // Photos are fetched for table "sj_ycf_chfs" with this fsid; the
                                // empty third argument is passed unchanged.
                                JArray jarrTrans = _sj_photo_img.sfdjImageList("sj_ycf_chfs", fsid, "");
                                item1.Add("fileList", jarrTrans);
                            }
                            jobj2.Add("cffs", jarr1);
                            jobj2.Add("xm", jbzl.xm);
                            jobj2.Add("ycfbh", jbzl.ycfbh);
                            _json.Append(JsonHelper.SerializeObject(jobj2));
                            #endregion
                            break;
                        // Gathers the nt result and other screening results, then builds
                        // order-report and external-report objects from the ids those records
                        // point to.
                        case "mzbl_sjgy":
                            #region
                            var cscz = bSjycfcscz.GetModelFilter(currentOperator.yhid, " and ycfid='" + SqlValue(jbzl.ycfid) + "' order by cysj desc");
                            JObject sjgy = new JObject();
                            JObject nt = new JObject();
                            JArray csczArr = new JArray();
                            ArrayList arrHyjc = new ArrayList();
                            ArrayList arrNtjc = new ArrayList();
                            ArrayList arrYxjc = new ArrayList();

                            // nt is filled only when jbqk exists and names a source table in
                            // ckjc_nt_dyb; otherwise it goes out as an empty object.
                            if (jbqk != null && !string.IsNullOrEmpty(jbqk.ckjc_nt_dyb))
                            {
                                nt.Add("ycfid", jbqk.ycfid);                              
                                nt.Add("ckjc_nt_sj",jbqk.ckjc_nt_sj);
                                nt.Add("ckjc_nt_yz",jbqk.ckjc_nt_yz);
                                nt.Add("ckjc_nt_nt",jbqk.ckjc_nt_nt);
                                nt.Add("ckjc_nt_crl",jbqk.ckjc_nt_crl);
                                nt.Add("ckjc_nt_sdj", jbqk.ckjc_nt_sdj);
                                // An nt result taken from an external report also supplies the
                                // image via bgurl; one taken from a yxjc record adds only its id.
                                if (jbqk.ckjc_nt_dyb == "sj_fybj_jzjl_wybg")
                                {
                                    arrNtjc.Add(jbqk.ckjc_nt_dybid);
                                    var sjfybjjzjlwybg = bSjfybjjzjlwybg.GetModel(currentOperator.yhid, jbqk.ckjc_nt_dybid);
                                    if(sjfybjjzjlwybg!=null)
                                    {
                                        nt.Add("imgBase64", sjfybjjzjlwybg.bgurl);
                                    }
                                }
                                else if (jbqk.ckjc_nt_dyb == "sj_fybj_yzjl_yxjc")
                                {
                                    arrYxjc.Add(jbqk.ckjc_nt_dybid);
                                }
                            }
                            sjgy.Add("nt", nt);

                            // Each screening row is routed by dyb into the same two id lists, and
                            // duplicate ids are not removed.
                            if (cscz.Count > 0)
                            {
                                csczArr = JArray.Parse(JsonHelper.SerializeObject(cscz));

                                foreach (var cscz1 in cscz)
                                {
                                    if (cscz1.dyb == "sj_fybj_jzjl_wybg")
                                    {
                                        arrNtjc.Add(cscz1.dybid);
                                    }
                                    else if (cscz1.dyb == "sj_fybj_yzjl_yxjc")
                                    {
                                        arrYxjc.Add(cscz1.dybid);
                                    }
                                }
                            }                            
                            sjgy.Add("cscz", csczArr);

                            // Builds a comma-joined yzid list, skipping ids whose record no longer
                            // exists; for example yzid 7 and 9 give "7,9" after TrimEnd.
                            string yzids = string.Empty;
                            foreach (string yxjcid in arrYxjc)
                            {
                                var yxjc = bSjfybjyzjlyxjc.GetModel(currentOperator.yhid, yxjcid);
                                if (yxjc != null)
                                {
                                    yzids = yzids + yxjc.yzid + ",";
                                }
                            }  
                            foreach (string hyyzjcid in arrHyjc)
                            {
                                var hyjc = bSjfybjyzjlhyjc.GetModel(currentOperator.yhid, hyyzjcid);
                                if (hyjc != null)
                                {
                                    yzids = yzids + hyjc.yzid + ",";
                                }
                            }
                            // yzBgdObj is called with no visit record and keyed by "yzid", so the
                            // order-report data come from the collected id list; the result is
                            // merged into the top-level object.
                            JObject yzBgd = OrderRecordController.yzBgdObj(currentOperator, grxx, null, "yzid", yzids.TrimEnd(','),jbzl.kh);
                            jobj2.Merge(yzBgd);

                            // jzids collects the visit ids of the referenced external reports in
                            // the same comma-joined form.
                            string jzids = string.Empty;
                            foreach (string wybgid in arrNtjc)
                            {
                                var wybg1 = bSjfybjjzjlwybg.GetModel(currentOperator.yhid, wybgid);
                                if (wybg1 != null)
                                {
                                    jzids = jzids + wybg1.jzid + ",";
                                }
                            }

                            // The external-report object goes under "wybgd" with no visit record,
                            // keyed only by the collected visit ids and the card number jbzl.kh.
                            JObject wybgd = wybg.BuildExternalReportObject(grxx, null, jzids.TrimEnd(','),jbzl.kh);
                            jobj2.Add("wybgd", wybgd);

                            jobj2.Add("xm", jbzl.xm);
                            jobj2.Add("ycfbh", jbzl.ycfbh);
                            jobj2.Add("sjgy", sjgy);                            
                            _json.Append(JsonHelper.SerializeObject(jobj2));
                            #endregion
                            break;
                        // Attaches to each follow-up row its photo list for table "sj_ycf_sfb",
                        // looked up by sjid.
                        case "mzbl_sfdj":
                            #region
                            foreach (JObject sfdj in jarr1)
                            {
                                string sjid = sfdj["sjid"].ToString();
                                JArray jarrTrans = _sj_photo_img.sfdjImageList("sj_ycf_sfb", sjid, "");
                                sfdj.Add("fileList", jarrTrans);
                            }
                            jobj2.Add("sfdj", jarr1);
                            jobj2.Add("xm", jbzl.xm);
                            jobj2.Add("ycfbh", jbzl.ycfbh);
                            _json.Append(JsonHelper.SerializeObject(jobj2));
                            #endregion
                            break;
                        // Replaces the code lists in each rehabilitation plan row with their names
                        // and attaches the plan's treatment records as "list".
                        case "mzbl_kfzl":
                            #region
                            foreach (JObject kfzl in jarr1)
                            {
                                // The lookups in this branch are scoped by jbzl.yhid rather than
                                // the operator's yhid.
                                var kfzljls = bSjycfchkfzlzljl.GetModelFilter(jbzl.yhid, " and ycfid='" + SqlValue(jbzl.ycfid) + "' and jhid='" + SqlValue(kfzl["jhid"]) + "'");

                                string lblist = string.Empty; string xmlist = string.Empty;
                                string kfzllb = kfzl["kfzllb"].ToString();
                                string kfzlxm = kfzl["kfzlxm"].ToString();
                                // kfzllb and kfzlxm are comma-separated code lists; "3,5," is
                                // trimmed to "3,5" and looked up code by code, and codes without a
                                // match are skipped.
                                foreach (string kfzllb1 in kfzllb.TrimEnd(',').Split(','))
                                {
                                    var lb = bDmxtglylfwxm.GetModel(jbzl.yhid, kfzllb1);
                                    if (lb != null)
                                    {
                                        lblist = lblist + lb.mc.ToString() + "；";
                                    }
                                }

                                foreach (string kfzlxm1 in kfzlxm.TrimEnd(',').Split(','))
                                {
                                    var xm = bDmxtglylfwxm.GetModel(jbzl.yhid, kfzlxm1);
                                    if (xm != null)
                                    {
                                        xmlist = xmlist + xm.mc.ToString() + "；";
                                    }
                                }

                                // Names are joined with the full-width semicolon, and the trailing
                                // one is trimmed, so "name3；name5；" becomes "name3；name5".
                                kfzl["kfzllb"] = lblist.TrimEnd('；');
                                kfzl["kfzlxm"] = xmlist.TrimEnd('；');
                                kfzl.Add("list", JArray.Parse(JsonConvert.SerializeObject(kfzljls))); 
                            }
                            jobj2.Add("kfjh", jarr1);
                            jobj2.Add("xm", jbzl.xm);
                            jobj2.Add("ycfbh", jbzl.ycfbh);                          

                            _json.Append(JsonHelper.SerializeObject(jobj2));
                            #endregion
                            break;
                        // The same procedure rows are sent twice, under "kfjh" and "list".
                        case "mzbl_tsqk":
                            #region
                            jobj2.Add("kfjh", jarr1);
                            jobj2.Add("xm", jbzl.xm);
                             jobj2.Add("ycfbh", jbzl.ycfbh);
                            jobj2.Add("list", jarr1);
                            _json.Append(JsonHelper.SerializeObject(jobj2));
                            #endregion
                            break;
                        // Unknown types write nothing, but the code below still reports success
                        // with empty data.
                        default:                           
                            break;
                    }

                    dt.Dispose();
                    // Reached only after the switch, so every known type, and any unknown one,
                    // ends with status 200.
                    strCode = StatusCode._200;
                    strMsg = "数据获取成功";
                }
                else
                {
                    // strCode is not set here, so the status is whatever value strCode already
                    // held.
                    strMsg = "没有找到门诊病历";
                }
            }
            catch (Exception ex)
            {
                // The exception message is passed through JString.ReplaceAll before it is returned
                // as the message.
                strMsg = ex.Message.ToString();
                strMsg = JString.ReplaceAll(strMsg);
            }

            // TrimEnd(',') removes the trailing comma that the "mzbl_dasy" branch writes; the
            // "data" key names the payload in the wrapper.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a single-quoted SQL literal, for
        /// example a'b becomes a''b; null stays null.
        /// </summary>
        private static string SqlValue(object value)
        {
            return value == null ? null : value.ToString().Replace("'", "''");
        }
    }
}
