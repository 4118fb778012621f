/*
 * Answers queries for the high-risk maternal module with JSON wrapped by JString.CallBackCode.
 * SearchGwycf builds one WHERE fragment from request parameters and reuses it across four SELECTs
 * sent in a single batch, returning their four result tables under the keys dg, zg, gq and zz.
 * gwysListLoad lists active risk-factor rows for one record, and gwycfPrint runs a stored
 * procedure once per requested id, flattening single-row result sets with ArrToObj. Every method
 * appends to the shared _json buffer and sets the shared strCode and strMsg; each catch sets only
 * strMsg, so strCode keeps whatever value it held when the exception was thrown. SqlStr and
 * SqlName quote values and identifiers for the concatenated SQL.
 */
namespace AppYcf
{
    using DataAccess;
    using JDBGeneral;
    using JGeneral;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Data;
    using System.Text;
    using System.Web;

    /// <summary>
    /// 高危孕产妇管理
    /// </summary>
    public partial class GwycfHandler
    {
        /// <summary>
        /// 高危孕产妇通知查询
        /// </summary>
        public string SearchGwycf()
        {
            try
            {
                string dqid; string dwid; string jdrq; string gwjdrq; string fmsj; string ckdj; string gwycf; string gwys; string dqlx; string dwlx; string hjfl; string sfz_hm;
                // On refusal AppCheckOperator fills strCode and strMsg through the refs, nothing
                // is queried, and the method returns with _json left as it was.
                if (bLoginCzy.AppCheckOperator(currentOperator, "sj_ycf_gwycf", "browse", ref strCode, ref strMsg))
                {
                    // Without a dqid parameter the operator's dqid_xq is used unchanged; a
                    // supplied id is first shortened with ShorDqid.
                    dqid = SqlStr(string.IsNullOrEmpty(requst["dqid"]) ? currentOperator.dqid_xq : JString.ShorDqid(requst["dqid"]));
                    // Pads 4- or 2-character ids with zeros to 6 characters, e.g. "1234" becomes
                    // "123400", because the hjfl cases below take Substring(0, 6); only these two
                    // lengths are padded.
                    if (dqid.Length == 4) { dqid += "00"; } else if (dqid.Length == 2) { dqid += "0000"; }
                    // jdrq, gwjdrq, fmsj, dqlx, dwlx and hjfl skip SqlStr: the dates are re-parsed
                    // and re-formatted, dqlx and hjfl only select switch cases, and dwlx is
                    // bracketed by SqlName.
                    dwid = SqlStr(requst["dwid"]); jdrq = requst["jdrq"]; gwjdrq = requst["gwjdrq"]; fmsj = requst["fmsj"]; ckdj = SqlStr(requst["ckdj"]); gwycf = SqlStr(requst["gwycf"]); gwys = SqlStr(requst["gwys"]); dqlx = requst["dqlx"];
                    dwlx = requst["dwlx"]; hjfl = requst["hjfl"]; sfz_hm = SqlStr(requst["sfz_hm"]); string jdkssj = string.Empty; string jdjssj = string.Empty; string gwjdkssj = string.Empty; string gwjdjssj = string.Empty; string fmkssj = ""; string fmjssj = ""; StringBuilder dmtj = new StringBuilder();

                    // An ID-card number replaces every other filter in dmtj: the date, unit,
                    // region and household conditions are then skipped, though the gwycf condition
                    // built below still applies.
                    if (!string.IsNullOrEmpty(sfz_hm)) { dmtj.Append(" and sfz_hm='" + sfz_hm + "'"); }
                    else
                    {
                        // Each range arrives as "start,end". The start is converted to a local
                        // date; the end is converted and moved one day later so the query can use
                        // start <= x < end+1 and include the whole end day, e.g. an end on day D
                        // becomes D+1 compared with "<".
                        if (!string.IsNullOrEmpty(jdrq)) { string kssj = requst["jdrq"].Split(',').Length > 0 ? requst["jdrq"].Split(',')[0] : ""; string jssj = requst["jdrq"].Split(',').Length > 1 ? requst["jdrq"].Split(',')[1] : ""; DateTime rq = JString.GMTToLocal(kssj); jdkssj = rq.ToString("yyyy-MM-dd"); rq = JString.GMTToLocal(jssj); rq = rq.AddDays(1); jdjssj = rq.ToString("yyyy-MM-dd"); }
                        // Same parsing for the gwjdrq range.
                        if (!string.IsNullOrEmpty(gwjdrq)) { string kssj = requst["gwjdrq"].Split(',').Length > 0 ? requst["gwjdrq"].Split(',')[0] : ""; string jssj = requst["gwjdrq"].Split(',').Length > 1 ? requst["gwjdrq"].Split(',')[1] : ""; DateTime rq = JString.GMTToLocal(kssj); gwjdkssj = rq.ToString("yyyy-MM-dd"); rq = JString.GMTToLocal(jssj); rq = rq.AddDays(1); gwjdjssj = rq.ToString("yyyy-MM-dd"); }
                        // Same parsing for the fmsj range.
                        if (!string.IsNullOrEmpty(fmsj)) { string kssj = requst["fmsj"].Split(',').Length > 0 ? requst["fmsj"].Split(',')[0] : ""; string jssj = requst["fmsj"].Split(',').Length > 1 ? requst["fmsj"].Split(',')[1] : ""; DateTime rq = JString.GMTToLocal(kssj); fmkssj = rq.ToString("yyyy-MM-dd"); rq = JString.GMTToLocal(jssj); rq = rq.AddDays(1); fmjssj = rq.ToString("yyyy-MM-dd"); }
                        // All conditions are joined with "and", so the order of these appends does
                        // not change the result.
                        if (!string.IsNullOrEmpty(fmkssj)) { dmtj.Append(" and fmsj>='" + fmkssj + "'"); }
                        if (!string.IsNullOrEmpty(fmjssj)) { dmtj.Append(" and fmsj<'" + fmjssj + "'"); }
                        if (!string.IsNullOrEmpty(jdkssj)) { dmtj.Append(" and jdrq>='" + jdkssj + "'"); }
                        if (!string.IsNullOrEmpty(jdjssj)) { dmtj.Append(" and jdrq<'" + jdjssj + "'"); }
                        if (!string.IsNullOrEmpty(gwjdkssj)) { dmtj.Append(" and gwjdrq>='" + gwjdkssj + "'"); }
                        if (!string.IsNullOrEmpty(ckdj)) { dmtj.Append(" and ckdj='" + ckdj + "'"); }
                        // gwys is a substring match; SqlStr only doubles quotes, so % and _ in the
                        // value behave as LIKE wildcards.
                        if (!string.IsNullOrEmpty(gwys)) { dmtj.Append(" and gwys like '%" + gwys + "%'"); }
                        if (!string.IsNullOrEmpty(gwjdjssj)) { dmtj.Append(" and gwjdrq<'" + gwjdjssj + "'"); }
                        if (!string.IsNullOrEmpty(dwid))
                        {
                            // With dwlx "gldw" the unit matches if any of the four levels shi,
                            // xian, xiang or cun has its qr flag set to 1 with qr_dwid equal to
                            // dwid; any other dwlx is taken as a column name, bracketed by
                            // SqlName, and compared to dwid.
                            if (dwlx == "gldw") { dmtj.Append(" and ((gl_shi_qr=1 and gl_shi_qr_dwid='" + dwid + "') or (gl_xian_qr=1 and gl_xian_qr_dwid='" + dwid + "') or (gl_xiang_qr=1 and gl_xiang_qr_dwid='" + dwid + "') or (gl_cun_qr=1 and gl_cun_qr_dwid='" + dwid + "'))"); } else { dmtj.Append(" and " + SqlName(dwlx) + "='" + dwid + "'"); }
                        }
                        // dqlx chooses which address region column must start with the shortened
                        // dqid; "or" accepts any of the three, "and" requires all three, and any
                        // other value adds no region condition.
                        switch (dqlx)
                        {
                            case "hkdz": dmtj.Append(" and hkdz_dqid like '" + JString.ShorDqid(dqid) + "%'"); break;
                            case "jtzz": dmtj.Append(" and jtzz_dqid like '" + JString.ShorDqid(dqid) + "%'"); break;
                            case "gsdz": dmtj.Append(" and gsd_dqid like '" + JString.ShorDqid(dqid) + "%'"); break;
                            case "or": dmtj.Append(" and (hkdz_dqid like '" + JString.ShorDqid(dqid) + "%' or jtzz_dqid like '" + JString.ShorDqid(dqid) + "%' or gsd_dqid like '" + JString.ShorDqid(dqid) + "%')"); break;
                            case "and": dmtj.Append(" and hkdz_dqid like '" + JString.ShorDqid(dqid) + "%' and jtzz_dqid like '" + JString.ShorDqid(dqid) + "%' and gsd_dqid like '" + JString.ShorDqid(dqid) + "%'"); break;
                        }
                        // hjfl compares the first 6, 4 or 2 characters of hkdz_dqid with the same
                        // prefix of the padded dqid, as equal, unequal or a pair; e.g. "shinxianw"
                        // keeps rows whose first 4 characters match but whose first 6 differ.
                        switch (hjfl)
                        {
                            case "xiann": dmtj.Append(" and left(hkdz_dqid,6)='" + dqid.Substring(0, 6) + "'"); break;
                            case "xianw": dmtj.Append(" and left(hkdz_dqid,6)<>'" + dqid.Substring(0, 6) + "'"); break;
                            case "shin": dmtj.Append(" and left(hkdz_dqid,4)='" + dqid.Substring(0, 4) + "'"); break;
                            case "shiw": dmtj.Append(" and left(hkdz_dqid,4)<>'" + dqid.Substring(0, 4) + "'"); break;
                            case "shinxianw": dmtj.Append(" and left(hkdz_dqid,6)<>'" + dqid.Substring(0, 6) + "' and left(hkdz_dqid,4)='" + dqid.Substring(0, 4) + "'"); break;
                            case "shengnxianw": dmtj.Append(" and left(hkdz_dqid,6)<>'" + dqid.Substring(0, 6) + "' and left(hkdz_dqid,2)='" + dqid.Substring(0, 2) + "'"); break;
                            case "shengnshiw": dmtj.Append(" and left(hkdz_dqid,4)<>'" + dqid.Substring(0, 4) + "' and left(hkdz_dqid,2)='" + dqid.Substring(0, 2) + "'"); break;
                            case "shengw": dmtj.Append(" and left(hkdz_dqid,2)<>'" + dqid.Substring(0, 2) + "'"); break;
                        }
                    }
                    // gwpczt is kept apart from dmtj because the fourth query below takes dmtj but
                    // not gwpczt.
                    StringBuilder sb = new StringBuilder(); StringBuilder gwpczt = new StringBuilder();
                    if (!string.IsNullOrEmpty(gwycf)) { gwpczt.Append(" and gwycf='" + gwycf + "'"); }
                    // Table 0 ("dg"): rows with gl_zz=0 that either have no tzid or have some
                    // level flagged (gl_x=1) but not yet confirmed (gl_x_qr=0), numbered and
                    // ordered by gwjdrq ascending.
                    sb.Append("select ROW_NUMBER()over(order by gwjdrq asc) as xh,* from " + DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_gwycf_rsfx where 1=1 and gl_zz=0 and (tzid is null or (gl_shi=1 and gl_shi_qr=0) or (gl_xian=1 and gl_xian_qr=0) or (gl_xiang=1 and gl_xiang_qr=0) or (gl_cun=1 and gl_cun_qr=0)) " + dmtj + gwpczt + " order by gwjdrq asc;");
                    // Table 1 ("zg"): rows with gl_zz=0, a tzid and at least one level both
                    // flagged and confirmed, newest gwjdrq first.
                    sb.Append("select ROW_NUMBER()over(order by gwjdrq desc) as xh,* from " + DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_gwycf_rsfx where 1=1 and gl_zz=0 and (tzid is not null and gl_zz=0 and ((gl_shi=1 and gl_shi_qr=1) or (gl_xian=1 and gl_xian_qr=1) or (gl_xiang=1 and gl_xiang_qr=1) or (gl_cun=1 and gl_cun_qr=1))) " + dmtj + gwpczt + " order by gwjdrq desc;");
                    // Table 2 ("gq"): the same confirmed rows narrowed to sfcs=0, or sfcs>0 with
                    // no yyrq and sfrq more than one month before now, or a yyrq already past;
                    // earliest yyrq first. These rows also appear in table 1.
                    sb.Append("select ROW_NUMBER()over(order by yyrq asc) as xh,* from " + DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_gwycf_rsfx where 1=1 and gl_zz=0 and (tzid is not null and gl_zz=0 and ((gl_shi=1 and gl_shi_qr=1) or (gl_xian=1 and gl_xian_qr=1) or (gl_xiang=1 and gl_xiang_qr=1) or (gl_cun=1 and gl_cun_qr=1)) and (sfcs=0 or (sfcs>0 and yyrq is null and sfrq<dateadd(month,-1,getdate())) or (sfcs>0 and yyrq is not null and yyrq<getdate()))) " + dmtj + gwpczt + " order by yyrq asc;");
                    // Table 3 ("zz"): rows with a tzid and gl_zz=1, newest gl_zz_sj first; the
                    // gwycf parameter does not narrow this set.
                    sb.Append("select ROW_NUMBER()over(order by gl_zz_sj desc) as xh,* from " + DbHelper.FreeServiceDatabase + ".dbo.vw_ycf_gwycf_rsfx where 1=1 and (tzid is not null and gl_zz=1) " + dmtj + " order by gl_zz_sj desc;");
                    // The four statements run as one batch and come back as tables in statement
                    // order, which indexes 0 to 3 below rely on; Dispose does not clear the tables
                    // read afterwards.
                    DataSet ds = DbHelper.Query(sb.ToString()); ds.Dispose();
                    JArray daicl = new JArray(); JArray zhanx = new JArray(); JArray yishw = new JArray(); JArray zhongz = new JArray(); JObject obj = new JObject();
                    // An empty table leaves its bucket as an empty JArray, so all four keys are
                    // always present.
                    if (ds.Tables[0].Rows.Count > 0) { daicl = JArray.Parse(JsonHelper.SerializeObject(ds.Tables[0])); }
                    if (ds.Tables[1].Rows.Count > 0) { zhanx = JArray.Parse(JsonHelper.SerializeObject(ds.Tables[1])); }
                    if (ds.Tables[2].Rows.Count > 0) { yishw = JArray.Parse(JsonHelper.SerializeObject(ds.Tables[2])); }
                    if (ds.Tables[3].Rows.Count > 0) { zhongz = JArray.Parse(JsonHelper.SerializeObject(ds.Tables[3])); }
                    obj.Add("dg", daicl); obj.Add("zg", zhanx); obj.Add("gq", yishw); obj.Add("zz", zhongz);
                    _json.Append(JsonHelper.SerializeObject(obj));
                    strCode = StatusCode._200; strMsg = "数据获取成功";
                }
            }
            catch (Exception e) { strMsg = JString.ReplaceAll(e.Message.ToString()); }
            // TrimEnd(',') strips trailing commas from the buffer before CallBackCode wraps it
            // under the "data" key.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 高危因素列表
        /// </summary>
        public string gwysListLoad()
        {
            try
            {
                // keytype names the sj_ycf_gwycf column to match and keyvalue the value it must
                // equal.
                string tbname = requst["keytype"]; string tbvalue = requst["keyvalue"];
                // Joins each record to its risk-factor rows on gwycfid and keeps only rows with
                // zt=0 in both tables; the column is bracketed by SqlName and the value quoted by
                // SqlStr.
                DataTable dt = DbHelper.Query("select gwys.gwys,gwys.gwlb,gwys.fxsj,gwys.fxrq,gwys.zdyymc,gwys.zdys,gwys.gwzg,zg,zgsj,zgsm from " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_gwycf gwycf inner join " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_gwycf_gwys gwys on gwycf.gwycfid=gwys.gwycfid where gwycf.zt=0 and gwys.zt=0 and gwycf." + SqlName(tbname) + "='" + SqlStr(tbvalue) + "'").Tables[0]; dt.Dispose();
                // Serialised as a plain array of rows, empty when nothing matches.
                _json.Append(JsonConvert.SerializeObject(dt)); strCode = StatusCode._200; strMsg = "数据读取成功";
            }
            catch (Exception ee) { strMsg = JString.ReplaceAll(ee.Message.ToString()); }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 高危孕产妇打印
        /// </summary>
        public string gwycfPrint()
        {
            try
            {
                // Receives one object per id, in the order the ids appear in keys.
                JArray jsonArr = new JArray(); //主表数组
                // keys is comma-separated with trailing commas removed, e.g. "a,b," gives
                // ["a","b"]; a missing keys parameter throws and lands in the catch.
                string gl_zz = SqlStr(requst["type"]); string[] ids = requst["keys"].TrimEnd(',').Split(','); DataSet ds = new DataSet();
                foreach (string id in ids)
                {
                    // The procedure gets type, the operator's yhid and the id, and must return at
                    // least six result sets in the order read below; a shorter DataSet throws on
                    // the index.
                    ds = DbHelper.Query("exec " + DbHelper.FreeServiceDatabase + ".dbo.proc_ycf_gwycf_print '" + gl_zz + "','" + currentOperator.yhid + "','" + SqlStr(id) + "'");
                    JObject jsonObj = new JObject();
                    // grxx, fmxx and chxx keep only the first row through ArrToObj, or an empty
                    // object when there is none; sfxx, xse and chfs stay arrays of all rows.
                    jsonObj.Add("grxx", ArrToObj(JArray.Parse(JsonConvert.SerializeObject(ds.Tables[0]))));
                    jsonObj.Add("sfxx", JArray.Parse(JsonConvert.SerializeObject(ds.Tables[1])));
                    jsonObj.Add("fmxx", ArrToObj(JArray.Parse(JsonConvert.SerializeObject(ds.Tables[2]))));
                    jsonObj.Add("chxx", ArrToObj(JArray.Parse(JsonConvert.SerializeObject(ds.Tables[3]))));
                    jsonObj.Add("xse", JArray.Parse(JsonConvert.SerializeObject(ds.Tables[4])));
                    jsonObj.Add("chfs", JArray.Parse(JsonConvert.SerializeObject(ds.Tables[5])));
                    jsonArr.Add(jsonObj);
                }
                ds.Dispose();
                strCode = StatusCode._200; strMsg = "数据读取成功";
                _json.Append(JsonConvert.SerializeObject(jsonArr));
            }
            catch (Exception e) { strMsg = JString.ReplaceAll(e.Message.ToString()); }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 取数组中的第一个对象
        /// </summary>
        private JObject ArrToObj(JArray arr)
        {
            JObject obj = new JObject();
            // Returns the first element, or the new empty JObject when arr is empty; the cast
            // expects object elements, as a serialised DataTable yields.
            foreach (JObject item in arr) { obj = item; break; }
            return obj;
        }

        /// <summary>
        /// SQL字符串值转义
        /// </summary>
        private static string SqlStr(string value)
        {
            // Doubles each single quote so the value can sit inside '...' in SQL, e.g. a'b becomes
            // a''b; null stays null and concatenates as an empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// SQL列名转义
        /// </summary>
        private static string SqlName(string value)
        {
            // Wraps the name in brackets and doubles any closing bracket, e.g. a]b becomes [a]]b];
            // null becomes [].
            return "[" + (value ?? "").Replace("]", "]]") + "]";
        }
    }
}
