/*
 * Assembles the JSON used to print a maternity case file's outpatient records for one request.
 * Both public entry points read ycfid and type from the request, load the case file under the
 * operator's yhid, and pass it to mzblLoadZz. mzblLoadZz builds one JObject from several sources:
 * header fields, OGTT results, one stored-procedure result per comma-separated section code, and
 * the newest signature for each code. The status code, message and _json builder are instance
 * fields that the entry points write and then read back, so each instance serves a single call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;
using JDBGeneral;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AppInterFace;
using JGeneral;
using eroStandComm;

namespace AppYcf
{
    public class OutpatientRecordPrinter
    {
        /// <summary>
        /// Logged-in operator. Its yhid scopes every lookup and query below, dwid gates
        /// mzblLoadPri, and dwmc and xm are printed in the header.
        /// </summary>
        private Data2.loginCzy Czy;
        /// <summary>
        /// Request that supplies ycfid, type, jzid and ckid, and also czyid and czy_ksid when no
        /// operator object is passed in.
        /// </summary>
        private HttpRequest requst;

        /// <summary>
        /// Starts at the 400 code set in the constructor. Only the success paths raise it to 200,
        /// so every early return and every caught exception reports failure.
        /// </summary>
        private string strCode = string.Empty;
        private string strMsg = string.Empty;
        /// <summary>
        /// Holds the serialized payload. Trailing commas are trimmed before it is handed to
        /// CallBackCode; when nothing was appended the data value is empty.
        /// </summary>
        private StringBuilder _json = new StringBuilder();

        public OutpatientRecordPrinter(HttpRequest res, object _Czy)
        {
            requst = res;

            // Failure is the default so that a path which never reaches a success branch still
            // returns a meaningful code.
            strCode = JGeneral.StatusCode._400;
            strMsg = string.Empty;

            // A supplied operator object is cast directly, so it must be a Data2.loginCzy.
            // Otherwise the operator is loaded from the czyid and czy_ksid request values.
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
        /// Gated variant of mzblLoadPrint. It builds the payload only when the operator's dwid
        /// contains "51"; for any other unit the code stays 400 and the message reports that no
        /// data was found.
        /// </summary>
        public string mzblLoadPri()
        {
            try
            {
                string ycfid = requst["ycfid"];
                string type = requst["type"];

                //获取档案基本信息
                Data2.MaternityBasicRecord Jbzl = DataAccess.CaseFileRepository.GetModel(Czy.yhid, ycfid);

                // A missing case file returns at once with code 400 and an empty data value. No
                // section data is queried.
                if (Jbzl == null)
                {
                    strMsg = "没有找到对应的档案信息";
                    return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
                }

                if (!string.IsNullOrEmpty(type))
                {

                    // 根据部门属性判断区分权限
                    if (Czy.dwid.IndexOf("51") > -1)
                    {
                        _json.Append(JGeneral.JsonHelper.SerializeObject(mzblLoadZz(Jbzl, type)));
                        strCode = JGeneral.StatusCode._200;
                        strMsg = "数据获取成功";
                    }

                    // The builder is empty only when the dwid test failed. On success both code
                    // and message are set a second time, and this message replaces the one set
                    // above.
                    if (string.IsNullOrEmpty(_json.ToString()))
                    {
                        strMsg = "没有找到相关数据";
                    }
                    else
                    {
                        strCode = JGeneral.StatusCode._200;
                        strMsg = "数据读取成功";
                    }

                }
                else
                {
                    strMsg = "病历打印分类不明确";
                }
            }
            catch (Exception ex)
            {
                // Any exception from the lookups or from mzblLoadZz ends up here. Its text is
                // passed through ReplaceAll into the message, and strCode keeps whatever value it
                // had, normally 400.
                strMsg = JGeneral.JString.ReplaceAll(ex.Message.ToString());
            }
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }

        /// <summary>
        /// Same flow as mzblLoadPri but without the unit check. Any operator whose yhid can load
        /// the case file gets the payload.
        /// </summary>
        public string mzblLoadPrint()
        {
            try
            {
                JArray _jargeneral = new JArray();

                string ycfid = requst["ycfid"];
                string type = requst["type"];

                //获取档案基本信息
                Data2.MaternityBasicRecord Jbzl = DataAccess.CaseFileRepository.GetModel(Czy.yhid, ycfid);

                if (Jbzl == null)
                {
                    strMsg = "没有找到对应的档案信息";
                    return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
                }


                // When type is null or empty, the result is code 400 with the "print category
                // unclear" message and no data.
                if (!string.IsNullOrEmpty(type))
                {
                    _json.Append(JGeneral.JsonHelper.SerializeObject(mzblLoadZz(Jbzl, type)));
                    strCode = JGeneral.StatusCode._200;
                    strMsg = "数据获取成功";
                }
                else
                {
                    strMsg = "病历打印分类不明确";
                }
            }
            catch (Exception ex)
            {
                // Exceptions are raised before strCode is set to 200, so a failed assembly still
                // reports 400, with the exception text as the message.
                strMsg = JGeneral.JString.ReplaceAll(ex.Message.ToString());
            }
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(new char[] { ',' }));
        }

        /// <summary>
        /// 门诊病历
        /// </summary>
        /// <param name="jbzl">孕产妇档案</param>
        /// <param name="type">type</param>
        /// <returns></returns>
        public JObject mzblLoadZz(Data2.MaternityBasicRecord jbzl, string type)
        {
            // Key order follows the order of Add calls. Section branches that Add a key already
            // present, or a key that Merge has already created, throw ArgumentException.
            JObject _item = new JObject();
            //中心机构
            Data2.UnitCode dwdm = DataAccess.OrgUnitLogic.GetModel(Czy.yhid, Czy.dwid);
            //区域
            Data2.AdminRegion dqxz = DataAccess.AdminRegionLogic.GetModel(Czy.yhid, dwdm.dqid);
            // The region is resolved from the operator's unit first, then from the operator's own
            // dqid. If neither resolves, xian is printed as "-".
            if (dqxz == null)
            {
                dqxz = DataAccess.AdminRegionLogic.GetModel(Czy.yhid, Czy.dqid);
            }
            _item.Add("xm", jbzl.xm);
            _item.Add("ycfbh", jbzl.ycfbh);
            _item.Add("nl", jbzl.nl);
            _item.Add("lxdh", jbzl.lxdh);
            _item.Add("ycq", jbzl.ycq);
            _item.Add("dwmc", Czy.dwmc);
            _item.Add("xian", dqxz == null ? "-" : dqxz.xian);
            _item.Add("jdys", jbzl.jdys);
            _item.Add("sfz_hm", jbzl.sfz_hm);

            // The print time is the server's local time in the default format for the current
            // culture.
            _item.Add("dyrq", DateTime.Now.ToString());
            // The unit's single phone number is copied into four separate phone keys. These keys
            // and dz are left out entirely when the unit is not found.
            if (dwdm != null)
            {
                _item.Add("dz", dwdm.dz);
                _item.Add("dwlxdh", dwdm.lxdh);
                _item.Add("jzlxdh", dwdm.lxdh);
                _item.Add("cclxdh", dwdm.lxdh);
                _item.Add("eblxdh", dwdm.lxdh);
            }
            _item.Add("dyr", Czy.xm);

            #region 空腹血糖、糖耐
            string ogtt_jg = string.Empty, ogtt1_jg = string.Empty, ogtt2_jg = string.Empty;
            // Reads OGTT results for the operator's yhid, limited to the fasting, 1-hour and
            // 2-hour items. Each row overwrites its item's variable, so the last row returned
            // wins. A DBNull result becomes an empty string.
            DataTable dtogtt = DbHelper.Query("select * from " + DbHelper.FreeServiceDatabase + ".dbo.vw_yzjl_hyjc where yhid='" + Czy.yhid + "' and yzmc='OGTT' and xmmc in ('空腹血糖','餐后1小时','餐后2小时')").Tables[0];
            dtogtt.Dispose();

            foreach (DataRow rogtt in dtogtt.Rows)
            {
                if (rogtt["xmmc"].ToString() == "空腹血糖")
                {
                    ogtt_jg = rogtt["jg"] is DBNull ? "" : rogtt["jg"].ToString();
                }
                else if (rogtt["xmmc"].ToString() == "餐后1小时")
                {
                    ogtt1_jg = rogtt["jg"] is DBNull ? "" : rogtt["jg"].ToString();
                }
                else if (rogtt["xmmc"].ToString() == "餐后2小时")
                {
                    ogtt2_jg = rogtt["jg"] is DBNull ? "" : rogtt["jg"].ToString();
                }
            }

            _item.Add("ogtt_jg", ogtt_jg);
            _item.Add("ogtt1_jg", ogtt1_jg);
            _item.Add("ogtt2_jg", ogtt2_jg);

            #endregion

            DataSet dt = new DataSet();
            DataTable dtjbxx = new DataTable();

            // printType keeps the request's section list unchanged so that signatures are looked
            // up under the codes that were asked for. type may be rewritten just below.
            string printType = type;
            // The gxygzs and ckmzgwysgzs codes are answered by the fxgz section and are renamed
            // only when fxgz is not already listed, so the fxgz key is added once. For example,
            // "mzbl_jbzl,mzbl_gxygzs" becomes "mzbl_jbzl,mzbl_fxgz". Because this is an else-if,
            // only the first rename applies when both codes appear.
            if (type.IndexOf("mzbl_gxygzs") > -1 && type.IndexOf("mzbl_fxgz") < 0)
            {
                type = type.Replace("mzbl_gxygzs", "mzbl_fxgz");
            }
            else if (type.IndexOf("mzbl_ckmzgwysgzs") > -1 && type.IndexOf("mzbl_fxgz") < 0)
            {
                type = type.Replace("mzbl_ckmzgwysgzs", "mzbl_fxgz");
            }

            string[] arrtype = type.Split(',');
            // The section loop runs only when at least one known code appears as a substring of
            // type. Once it runs, every listed code is queried, and codes without their own branch
            // fall through to the generic merge at the end.
            if (type.IndexOf("mzbl_dasy") > -1 || type.IndexOf("mzbl_jbzl") > -1 || type.IndexOf("mzbl_fzjl") > -1 || type.IndexOf("mzys_fzjl") > -1 || type.IndexOf("mzbl_fxpg") > -1 || type.IndexOf("mzbl_fxgz") > -1 || type.IndexOf("ckbl_fmdj") > -1 || type.IndexOf("jkda_ycf_") > -1)
            {
                foreach (String st in arrtype)
                {
                    // The procedure's id argument depends on the section: jzid for the doctor
                    // follow-up code, ckid for the delivery register, and the case file id for
                    // every other code. Single quotes are doubled before the values are placed
                    // inside the quoted arguments.
                    string id = st == "mzys_fzjl" ? requst["jzid"] : st == "ckbl_fmdj" ? requst["ckid"] : jbzl.ycfid;
                    dt = DbHelper.Query("exec " + DbHelper.FreeServiceDatabase + ".dbo.proc_print_mzbl_sc '" + Czy.yhid + "','" + SqlText(id) + "','" + SqlText(st) + "'");

                    // When the procedure returns no result set, the section adds nothing and the
                    // loop continues.
                    if (dt.Tables.Count > 0)
                    {
                        DataTable zzdt = dt.Tables[0];
                        // The basic-record section takes the first row as an object and attaches
                        // ycs. ycs lists the same person's other case files (same grid, different
                        // ycfid), oldest jdrq first. With no rows, an empty object is stored.
                        if (st == "mzbl_jbzl")
                        {
                            JObject jbdt = new JObject();

                            if (zzdt.Rows.Count > 0)
                            {

                                JArray jbdtjson = JArray.Parse(JGeneral.JsonHelper.SerializeObject(zzdt));

                                jbdt = JObject.Parse(JGeneral.JsonHelper.SerializeObject(jbdtjson[0]));

                                JArray ycsjsons = new JArray();
                                dtjbxx = DbHelper.Query("select * from " + DbHelper.FreeServiceDatabase + ".dbo.vw_mzbl_jbzl_ycs_sc where grid='" + jbzl.grid + "' and ycfid<>'" + jbzl.ycfid + "' order by jdrq asc").Tables[0];
                                if (dtjbxx.Rows.Count > 0)
                                {
                                    ycsjsons = JArray.Parse(JGeneral.JsonHelper.SerializeObject(dtjbxx));
                                }

                                // Each earlier pregnancy receives newborn summaries found by its
                                // ckid. Every value is appended with a trailing comma, and only
                                // for newborns that have that value, so the lists can differ in
                                // length. For example, two named newborns of whom one is recorded
                                // as 存活 give xse_xm "A,B," and xse_csjj "√,".
                                foreach (JObject jb in ycsjsons)
                                {
                                    string xse_xm = string.Empty;
                                    string xse_xb = string.Empty;
                                    string xse_tz = string.Empty;
                                    string xse_csjj = string.Empty;
                                    string xse_swyy = string.Empty;
                                    string xse_qxe = string.Empty;
                                    List<Data2.NewbornRecord> XsedjList = DataAccess.bSjycfckxsedj.GetModelFilter(Czy.yhid, " and ckid='" + jb["ckid"]?.ToString() + "'");
                                    if (XsedjList.Count > 0)
                                    {
                                        foreach (Data2.NewbornRecord vx in XsedjList)
                                        {
                                            //严谨判断所有新生儿字段都允许为空值
                                            if (!string.IsNullOrEmpty(vx.xm))
                                            {
                                                xse_xm += vx.xm + ",";
                                            }
                                            if (!string.IsNullOrEmpty(vx.xb))
                                            {
                                                xse_xb += vx.xb + ",";
                                            }
                                            // Weight is skipped when it equals the decimal default
                                            // sentinel. Otherwise it is formatted without
                                            // decimals, so 3250.6 prints as "3251".
                                            if (vx.tz != DefaultValue.DefaultValueForDecimal)
                                            {
                                                xse_tz += vx.tz.ToString("0") + ",";
                                            }
                                            if (vx.csjj == "存活")
                                            {
                                                xse_csjj += "√,";
                                            }
                                            if (!string.IsNullOrEmpty(vx.qxys))
                                            {
                                                xse_qxe += "√,";
                                            }
                                        }
                                    }

                                    jb.Add("xse_xm", xse_xm);
                                    jb.Add("xse_xb", xse_xb);
                                    jb.Add("xse_tz", xse_tz);
                                    jb.Add("xse_csjj", xse_csjj);
                                    jb.Add("xse_swyy", xse_swyy);
                                    jb.Add("xse_qxe", xse_qxe);
                                }

                                string gllxjson = "低";
                                List<Data2.AdmissionRecord> rydj = DataAccess.AdmissionRecordLogic.GetModelFilter(Czy.yhid, " ");

                                // chcx is always the constant "低". ycs is attached after the loop
                                // so that each entry already carries its newborn fields.
                                jbdt.Add("chcx", gllxjson);
                                jbdt.Add("ycs", ycsjsons);

                            }
                            _item.Add(st, jbdt);
                        }
                        else if (st == "mzbl_fzjl")
                        {
                            // All follow-up rows are kept as an array, in the order the procedure
                            // returned them.
                            JArray fzjl = new JArray();
                            if (zzdt.Rows.Count > 0)
                            {
                                fzjl = JArray.Parse(JGeneral.JsonHelper.SerializeObject(zzdt));
                            }
                            _item.Add(st, fzjl);
                        }
                        else if (st == "mzys_fzjl")
                        {
                            JArray fzjl = new JArray();
                            if (zzdt.Rows.Count > 0)
                            {
                                fzjl = JArray.Parse(JGeneral.JsonHelper.SerializeObject(zzdt));
                            }
                            // This branch needs at least one row, because indexing fzjl[0] on an
                            // empty array throws and the entry point then reports the exception
                            // message. The visit record loaded from jzid supplies dyb and dybid.
                            JObject fzjlObj = JObject.Parse(JsonConvert.SerializeObject(fzjl[0]));

                            Data2.VisitRecord jzjl = DataAccess.bSjfybjjzjl.GetModel(Czy.yhid, requst["jzid"]);
                            fzjlObj.Add("dyb", jzjl.dyb);
                            fzjlObj.Add("dybid", jzjl.dybid);


                            _item.Add(st, fzjlObj);
                        }
                        else if (st == "mzbl_fxpg")
                        {
                            // Builds one entry per assessment row. The first is labelled 初次 and
                            // later ones 第N次; for example, the third row becomes "第3次". For each
                            // row, the detail view is queried by case file and by the date
                            // formatted as yyyy-mm-dd (style 23), with the date passed as a
                            // parameter.
                            JArray fxpgs = new JArray();
                            int fxcl = 1;
                            foreach (DataRow drr in zzdt.Rows)
                            {
                                JObject fxpg = new JObject();
                                string fxrq = drr["fxrq"].ToString();
                                dtjbxx = DbHelper.Query(new SqlItem("select * from " + DbHelper.FreeServiceDatabase + ".dbo.vw_mzbl_fxpg_sc where ycfid='" + jbzl.ycfid + "' and convert(varchar(10), fxrq, 23)=@fxrq") { Parameters = { { "@fxrq", fxrq } } }).Tables[0];

                                string rq = fxcl == 1 ? "初次" : "第" + fxcl.ToString() + "次";
                                string fxyzs = string.Empty;
                                string fxpgs1 = string.Empty;
                                string fxpgjgs = string.Empty;
                                string zdys = string.Empty;
                                foreach (DataRow drx in dtjbxx.Rows)
                                {
                                    // fxyz, ys and zdys each keep the first non-empty value found
                                    // among the detail rows. xh values from every row are joined
                                    // with semicolons, and the last one is trimmed, so 3 and 7
                                    // give "3;7".
                                    if (string.IsNullOrEmpty(fxyzs))
                                    {
                                        fxyzs = drx["fxyz"].ToString();
                                    }
                                    if (string.IsNullOrEmpty(fxpgs1))
                                    {
                                        fxpgs1 = drx["ys"].ToString();
                                    }
                                    if (string.IsNullOrEmpty(zdys))
                                    {
                                        zdys = drx["zdys"].ToString();
                                    }
                                    fxpgjgs += drx["xh"].ToString() + ";";
                                }

                                fxpg.Add("xh", rq);
                                fxpg.Add("fxrq", fxrq);
                                fxpg.Add("fxyz", fxyzs);
                                fxpg.Add("color", fxpgs1);
                                fxpg.Add("xm", fxpgjgs.TrimEnd(';'));
                                fxpg.Add("zdys", zdys);
                                fxpgs.Add(fxpg);
                                fxcl++;
                            }

                            _item.Add(st, fxpgs);
                        }

                        else if (st == "mzbl_fxgz")
                        {
                            string gwysdhhs = string.Empty;
                            if (zzdt.Rows.Count > 0)
                            {
                                // Only the first row's gwys is used. An empty result stores an
                                // empty string, so the fxgz key is always present.
                                gwysdhhs = zzdt.Rows[0]["gwys"].ToString();
                            }

                            _item.Add(st, gwysdhhs);
                        }
                        else if (st == "ckbl_fmdj")
                        {
                            // The first delivery row becomes fmdj, and its ckid drives the
                            // labor-stage and newborn lookups. With no rows, ckid stays empty,
                            // fmdj stays an empty object, and the newborn query runs with ckid=''.
                            string ckid = string.Empty;
                            JObject fmdj = new JObject();
                            JArray xseinfo;
                            if (zzdt.Rows.Count > 0)
                            {
                                JArray fmdjson = JArray.Parse(JGeneral.JsonHelper.SerializeObject(zzdt));
                                fmdj = JObject.Parse(JGeneral.JsonHelper.SerializeObject(fmdjson[0]));
                                ckid = fmdj["ckid"].ToString();
                                // The earliest first-stage record supplies lcsj and the membrane
                                // fields. The earliest second-stage record supplies kqsj.
                                List<Data2.LaborProgressEntity> ccjllist = DataAccess.bSjycfckccjl.GetModelFilter(Czy.yhid, " and ckid='" + ckid + "' and ccmc='第一产程' order by kssj asc");
                                if (ccjllist.Count > 0)
                                {
                                    fmdj.Add("lcsj", ccjllist[0].kssj);
                                    fmdj.Add("tm", ccjllist[0].tm);
                                    fmdj.Add("tm_pmsj", ccjllist[0].tm_pmsj);
                                    fmdj.Add("tm_pmfs", ccjllist[0].tm_pmfs);
                                }

                                ccjllist = DataAccess.bSjycfckccjl.GetModelFilter(Czy.yhid, " and ckid='" + ckid + "' and ccmc='第二产程' order by kssj asc");
                                if (ccjllist.Count > 0)
                                {
                                    fmdj.Add("kqsj", ccjllist[0].kssj);
                                }

                                // Records are read in start-time order. Each of stages one to four
                                // keeps its earliest start. ccsj5 is set only when the final
                                // record overall is a stage-four record, and it takes that
                                // record's start time.
                                ccjllist = DataAccess.bSjycfckccjl.GetModelFilter(Czy.yhid, " and ckid='" + ckid + "' order by kssj asc");

                                DateTime ccsj1 = DefaultValue.DefaultValueForNullDate, ccsj2 = DefaultValue.DefaultValueForNullDate, ccsj3 = DefaultValue.DefaultValueForNullDate, ccsj4 = DefaultValue.DefaultValueForNullDate, ccsj5 = DefaultValue.DefaultValueForNullDate;
                                int i = 0;
                                foreach (Data2.LaborProgressEntity vx in ccjllist)
                                {
                                    if (vx.ccmc == "第一产程")
                                    {
                                        if (ccsj1 == DefaultValue.DefaultValueForNullDate)
                                        {
                                            ccsj1 = vx.kssj;
                                        }
                                    }
                                    else if (vx.ccmc == "第二产程")
                                    {
                                        if (ccsj2 == DefaultValue.DefaultValueForNullDate)
                                        {
                                            ccsj2 = vx.kssj;
                                        }
                                    }
                                    else if (vx.ccmc == "第三产程")
                                    {
                                        if (ccsj3 == DefaultValue.DefaultValueForNullDate)
                                        {
                                            ccsj3 = vx.kssj;
                                        }
                                    }
                                    else if (vx.ccmc == "第四产程")
                                    {
                                        if (ccsj4 == DefaultValue.DefaultValueForNullDate)
                                        {
                                            ccsj4 = vx.kssj;
                                        }
                                        if (i == ccjllist.Count - 1)
                                        {
                                            ccsj5 = vx.kssj;
                                        }
                                    }
                                    i++;
                                }

                                ///经过各个产程时间

                                int totalts = 0;
                                // Each duration is the difference between consecutive stage starts
                                // in whole minutes, with the fraction cut off, shown as hours plus
                                // minutes. For example, 08:00 to 14:45 is 405 minutes, giving
                                // "6时45分"; exactly 360 minutes gives "6时". Only pairs where both
                                // times exist add to totalts.
                                if (ccsj1 != DefaultValue.DefaultValueForNullDate && ccsj2 != DefaultValue.DefaultValueForNullDate)
                                {
                                    TimeSpan n = ccsj2.Subtract(ccsj1);
                                    int mm = (int)n.TotalMinutes;
                                    totalts += mm;
                                    int hh = mm / 60;
                                    int mm1 = mm % 60;
                                    if (mm % 60 == 0)
                                    {
                                        fmdj.Add("cc1", hh.ToString() + "时");
                                    }
                                    else
                                    {
                                        fmdj.Add("cc1", hh.ToString() + "时" + mm1.ToString("0") + "分");
                                    }
                                }

                                if (ccsj2 != DefaultValue.DefaultValueForNullDate && ccsj3 != DefaultValue.DefaultValueForNullDate)
                                {
                                    TimeSpan n = ccsj3.Subtract(ccsj2);
                                    int mm = (int)n.TotalMinutes;
                                    totalts += mm;
                                    int hh = mm / 60;
                                    int mm1 = mm % 60;
                                    if (mm % 60 == 0)
                                    {
                                        fmdj.Add("cc2", hh.ToString() + "时");
                                    }
                                    else
                                    {
                                        fmdj.Add("cc2", hh.ToString() + "时" + mm1.ToString("0") + "分");
                                    }
                                }

                                if (ccsj3 != DefaultValue.DefaultValueForNullDate && ccsj4 != DefaultValue.DefaultValueForNullDate)
                                {
                                    TimeSpan n = ccsj4.Subtract(ccsj3);
                                    int mm = (int)n.TotalMinutes;
                                    totalts += mm;
                                    int hh = mm / 60;
                                    int mm1 = mm % 60;
                                    if (mm % 60 == 0)
                                    {
                                        fmdj.Add("cc3", hh.ToString() + "时");
                                    }
                                    else
                                    {
                                        fmdj.Add("cc3", hh.ToString() + "时" + mm1.ToString("0") + "分");
                                    }
                                }

                                // With only one stage-four record, ccsj5 equals ccsj4 and cc4
                                // becomes "0时". cc4 is omitted when the last record is not in
                                // stage four.
                                if (ccsj4 != DefaultValue.DefaultValueForNullDate && ccsj5 != DefaultValue.DefaultValueForNullDate)
                                {
                                    TimeSpan n = ccsj5.Subtract(ccsj4);
                                    int mm = (int)n.TotalMinutes;
                                    totalts += mm;
                                    int hh = mm / 60;
                                    int mm1 = mm % 60;
                                    if (mm % 60 == 0)
                                    {
                                        fmdj.Add("cc4", hh.ToString() + "时");
                                    }
                                    else
                                    {
                                        fmdj.Add("cc4", hh.ToString() + "时" + mm1.ToString("0") + "分");
                                    }
                                }

                                // zcc is the sum of the available stage durations. When no pair of
                                // times exists it is "0时", but it is set only when a delivery row
                                // was found.
                                int h2 = totalts / 60;
                                int m2 = totalts % 60;
                                if (totalts % 60 == 0)
                                {
                                    fmdj.Add("zcc", h2.ToString() + "时");
                                }
                                else
                                {
                                    fmdj.Add("zcc", h2.ToString() + "时" + m2.ToString("0") + "分");
                                }
                            }

                            ///分娩记录里面包含了新生儿情况

                            xseinfo = new JArray();
                            // Newborns are ordered by tc. Each one receives its assessment
                            // records, oldest pfsj first, plus the mother and delivery fields
                            // copied from fmdj. The same array is attached inside fmdj and also at
                            // the top level as xsedj.
                            List<Data2.NewbornRecord> xsedjlist = DataAccess.bSjycfckxsedj.GetModelFilter(Czy.yhid, " and ckid='" + ckid + "' order by tc asc");
                            if (xsedjlist.Count > 0)
                            {
                                xseinfo = JArray.Parse(JGeneral.JsonHelper.SerializeObject(xsedjlist));
                                foreach (JObject xx in xseinfo)
                                {
                                    string etid = xx["etid"].ToString();
                                    JArray xsepflists = new JArray();
                                    List<Data2.NewbornAssessment> aspflist = DataAccess.bSjycfckxsedjaspf.GetModelFilter(Czy.yhid, " and etid='" + etid + "' order by pfsj asc");
                                    xsepflists = JArray.Parse(JGeneral.JsonHelper.SerializeObject(aspflist));
                                    xx.Add("aspflist", xsepflists);
                                    xx.Add("jsys", fmdj["jsys"]);
                                    xx.Add("zdys", fmdj["zdys"]);
                                    xx.Add("mq_xm", fmdj["xm"]);
                                    xx.Add("ry_zyh", fmdj["ry_zyh"]);
                                    xx.Add("ry_bch", fmdj["ry_bch"]);
                                    xx.Add("fmfs", fmdj["fmfs"]);
                                    xx.Add("ysqk_q", fmdj["ysqk_q"]);
                                    xx.Add("ysqk_q_liang", fmdj["ysqk_q_liang"]);
                                    xx.Add("ycs_yc", fmdj["ycs_yc"]);
                                    xx.Add("ycs_cc", fmdj["ycs_cc"]);
                                    xx.Add("gwys", fmdj["gwys"]);
                                    xx.Add("ts", fmdj["ts"]);

                                }

                            }

                            fmdj.Add("xselist", xseinfo);

                            _item.Add("fmdj", fmdj);
                            _item.Add("xsedj", xseinfo);
                        }
                        else if (st == "jkda_ycf_fzjl")
                        {
                            //产后42天检查
                            //当含有健康档案编号的时候，就不进行孕产档案的赋值
                            if (_item["jkdabh"] == null)
                            {
                                _item.Add("jkdabh", jbzl.bjscbh);

                            }
                            JArray jkdajbxx = JArray.Parse(JsonConvert.SerializeObject(dt.Tables[0]));
                            JArray jkdacq = JArray.Parse(JsonConvert.SerializeObject(dt.Tables[1]));
                            JArray jkdats = JArray.Parse(JsonConvert.SerializeObject(dt.Tables[2]));
                            JArray jkdastjc = JArray.Parse(JsonConvert.SerializeObject(dt.Tables[3]));
                            int key = 2;
                            JObject jbinfo = new JObject();
                            JObject cqinfo = new JObject();
                            JObject tsinfo = new JObject();
                            JObject stjcinfo = new JObject();

                            // Only the first row of each table is used. It is enriched by teqkLoad
                            // in place; an empty table leaves an empty object and teqkLoad is not
                            // called for it.
                            foreach (JObject jbx in jkdajbxx)
                            {
                                jbinfo = jbx;
                                teqkLoad(jbinfo);
                                break;
                            }
                            foreach (JObject cqx in jkdacq)
                            {
                                cqinfo = cqx;
                                teqkLoad(cqinfo);
                                break;
                            }
                            foreach (JObject tsx in jkdats)
                            {
                                tsinfo = tsx;
                                teqkLoad(tsinfo);
                                break;
                            }
                            foreach (JObject stjcx in jkdastjc)
                            {
                                stjcinfo = stjcx;
                                teqkLoad(stjcinfo);
                                break;
                            }

                            // Fields are flattened into _item with a number suffix for each table:
                            // 2 for the first table, 3, 4 and 5 for the rest. For example, column
                            // xm from the second table becomes xm3. Values are stored as strings.
                            foreach (KeyValuePair<string, JToken> kv in jbinfo)
                            {
                                _item.Add((kv.Key + key), kv.Value.ToString());
                            }
                            key++;
                            foreach (KeyValuePair<string, JToken> kv in cqinfo)
                            {
                                _item.Add((kv.Key + key), kv.Value.ToString());
                            }
                            key++;
                            foreach (KeyValuePair<string, JToken> kv in tsinfo)
                            {
                                _item.Add((kv.Key + key), kv.Value.ToString());
                            }
                            key++;
                            foreach (KeyValuePair<string, JToken> kv in stjcinfo)
                            {
                                _item.Add((kv.Key + key), kv.Value.ToString());
                            }

                        }
                        else
                        {
                            // Sections without a branch of their own merge their first row into
                            // _item, so their columns become top-level keys beside the header
                            // fields.
                            JArray _jargeneral = JArray.Parse(JsonConvert.SerializeObject(dt.Tables[0]));
                            foreach (JObject _jobj in _jargeneral)
                            {
                                _item.Merge(_jobj);
                                break;
                            }
                        }
                    }
                    // The DataSet is disposed after each section code. dtjbxx holds whichever
                    // detail table was queried last.
                    dt.Dispose();
                    dtjbxx.Dispose();
                }
            }

            JObject signjson = new JObject();
            // A request consisting only of the doctor follow-up code gets one signature object. It
            // comes from the newest signature for that visit's dyb and dybid. A list that contains
            // this code alongside others takes the per-code path below.
            if (printType == "mzys_fzjl")
            {
                Data2.VisitRecord jzjl = DataAccess.bSjfybjjzjl.GetModel(Czy.yhid, requst["jzid"]);
                List<Data2.sj_sign_img> signList = DataAccess.bSjsignimg.GetModelFilter(Czy.yhid, " and daid='" + jbzl.ycfid + "' and dyb='" + jzjl.dyb + "' and dybid='" + jzjl.dybid + "' order by last_modified desc");
                if (signList.Count > 0)
                {
                    signjson.Add("sign", signList[0].txsm);
                    signjson.Add("fwrq", signList[0].fwrq);
                    signjson.Add("cjr", signList[0].cjr);
                }
            }
            else
            {
                // Each code in the original request gets its own signature entry, from the newest
                // record for this case file and code. When none exists, a placeholder is used with
                // an empty sign, the current time and the operator's name.
                string[] str = printType.Split(',');
                foreach (string st in str)
                {
                    JObject onesignjson = new JObject();
                    List<Data2.sj_sign_img> signList = DataAccess.bSjsignimg.GetModelFilter(Czy.yhid, " and daid='" + jbzl.ycfid + "' and fwdm='" + SqlText(st) + "' order by last_modified desc");
                    if (signList.Count > 0)
                    {
                        onesignjson.Add("sign", signList[0].txsm);
                        onesignjson.Add("fwrq", signList[0].fwrq);
                        onesignjson.Add("cjr", signList[0].cjr);
                        signjson.Add(st, onesignjson);
                    }
                    else
                    {
                        onesignjson.Add("sign", "");
                        onesignjson.Add("fwrq", DateTime.Now);
                        onesignjson.Add("cjr", Czy.xm);
                        signjson.Add(st, onesignjson);
                    }
                }
            }

            _item.Add("signObj", signjson);

            return _item;
        }

        /// <summary>
        /// Doubles every single quote so that the value can sit inside a quoted SQL literal,
        /// turning O'Neil into O''Neil. A null value is returned as null.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// Adds fields to the given row in place. tfw and tx from the linked special-exam items are
        /// joined with slashes, so two items give "a/b". When a referral exists, zz is true and the
        /// newest referral by sq_rq supplies the reason and department. A row without sjid is
        /// looked up with an empty dybid.
        /// </summary>
        private void teqkLoad(JObject Obj)
        {
            string _sjid = Obj["sjid"] == null ? "" : Obj["sjid"].ToString();
            string _tfw = string.Empty, _txl = string.Empty;
            List<Data2.ExamSpecialItem> _teqkinfos = DataAccess.FetusConditionRepository.GetModelFilter(Czy.yhid, " and dyb='sj_ycf_cqjc' and dybid='" + _sjid + "'");
            foreach (Data2.ExamSpecialItem te in _teqkinfos)
            {
                _tfw += te.tfw + "/";
                _txl += te.tx + "/";
            }
            Obj.Add("tfw", _tfw.TrimEnd('/'));
            Obj.Add("txl", _txl.TrimEnd('/'));

            bool zz = false;
            string zz_yy = string.Empty, zz_ks = string.Empty;

            List<Data2.ReferralRecord> _zzjllist = DataAccess.bSjfybjzzjl.GetModelFilter(Czy.yhid, "  and dyb='sj_ycf_cqjc' and dybid='" + _sjid + "' order by sq_rq desc");
            if (_zzjllist.Count > 0)
            {
                zz = true;
                zz_yy = _zzjllist[0].sq_yszd;
                zz_ks = _zzjllist[0].js_ksmc;
            }

            Obj.Add("zz", zz);
            Obj.Add("zz_yy", zz_yy);
            Obj.Add("zz_ks", zz_ks);
        }
    }
}
