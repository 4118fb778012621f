/*
 * Handles HTTP requests for nursing round records tied to an admission. Each public method reads
 * parameters from the stored HttpRequest, works through the record, admission and staff
 * repositories, and returns the string that JString.CallBackCode builds from strCode, strMsg and
 * the _json buffer. hlcfInit assembles the edit-form JSON, prefilling a new round from the
 * admission, case file, nursing plans and doctor diagnoses. hlcfSaveCallBack merges request fields
 * into a loaded or new NursingRound through hlcfWriteModel, then writes the record and a log row
 * in one transaction. The two delete methods keep the row and set zt to 1, HlcfLoad returns one
 * record, and hlcfSearch runs a filtered three-table join. strCode, strMsg and _json live on the
 * instance, so every call made on one instance shares them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using System.Web;
using System.Data;
using System.Web.Security;
using System.Web.SessionState;
using System.Security.Cryptography;
using JGeneral;
using JDBGeneral;
using DataAccess;
using Data2;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using eroStandComm;

using AppYcf;

namespace AppYcf
{
    public class NursingRoundHandler
    {
        /// <summary>
        /// Operator for the request. Its yhid scopes every repository lookup, and its dwid and ryid
        /// are compared with a record's dwid and lrrid before a save or delete goes ahead.
        /// </summary>
        loginCzy Czy;
        HttpRequest requst;
        /// <summary>
        /// Starts as StatusCode._400 and becomes _200 only at the end of a completed path. It is
        /// also passed by ref to bLoginCzy.AppCheckOperator, which can write it.
        /// </summary>
        string strCode = string.Empty;
        /// <summary>
        /// The save path reads an empty value after its checks as meaning that no check failed.
        /// </summary>
        string strMsg = string.Empty;
        /// <summary>
        /// Methods append one JSON object followed by a trailing comma, and every return strips
        /// that comma with TrimEnd(',').
        /// </summary>
        private StringBuilder _json = new StringBuilder();

        /// <summary>
        /// Uses the operator object passed in when one is given; otherwise it loads one from the
        /// czyid and czy_ksid request parameters through bLoginCzy.LoadCzy.
        /// </summary>
        public NursingRoundHandler(HttpRequest res, Object _Czy)
        {
            requst = res;
            strCode = StatusCode._400;
            strMsg = string.Empty;

            if (_Czy != null)
            {
                Czy = (loginCzy)_Czy;
            }
            else
            {
                Czy = bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }
        }

        /// <summary>
        /// 护理查房编辑界面初始化
        /// </summary>
        /// <returns></returns>
        public string hlcfInit()
        {
            // Builds jinfo with the patient header, jbqk with the condition texts dqbq and zlgc,
            // and jhlqk with the round fields, then nests jbqk and jhlqk into jinfo as jbqk and
            // hlqk.
            string ckid = requst["ckid"];
            string cfid = requst["cfid"];
            JObject jinfo = new JObject();
            JObject jbqk = new JObject();
            JObject jhlqk = new JObject();
            try
            {
                // Everything that follows depends on the admission found by ckid. When there is
                // none, only the empty jbqk and hlqk objects are added, and the call still reports
                // success.
                AdmissionRecord rydj = AdmissionRecordLogic.GetModel(Czy.yhid, ckid);
                if (rydj != null)
                {
                    PatientInfo grxx = PersonRecordRepository.GetModel(Czy.yhid, rydj.grid);
                    // The displayed name comes from the case file when one exists and from the
                    // personal record otherwise.
                    MaternityBasicRecord jbzl = CaseFileRepository.GetModel(Czy.yhid, rydj.daid);
                    // Because of the order by last_modified desc, index 0 is the most recent
                    // referral, and only that entry supplies ryyy.
                    List<ReferralRecord> zzjllist = bSjfybjzzjl.GetModelFilter(Czy.yhid, $" and dyb='sj_ycf_ck_rydj' and dybid='{rydj.ckid}' order by last_modified desc");
                    //查房基本信息
                    if (jbzl != null)
                    {
                        jinfo.Add("xm", jbzl.xm);
                    }
                    else
                    {
                        jinfo.Add("xm", grxx.xm);
                    }
                    jinfo.Add("ckid", rydj.ckid);
                    jinfo.Add("cfid", cfid);
                    jinfo.Add("zyh", rydj.ry_zyh);
                    jinfo.Add("bfh", rydj.ry_bfh);
                    jinfo.Add("bch", rydj.ry_bch);
                    jinfo.Add("bqdj", rydj.bqdj);
                    jinfo.Add("hljb", rydj.hljb);
                    // With no referral, ryyy is left out of jinfo entirely rather than set to
                    // empty.
                    if (zzjllist.Count > 0)
                    {
                        jinfo.Add("ryyy", zzjllist[0].sq_yszd);
                    }
                    jinfo.Add("ryzd", rydj.ry_zd);
                    //查房数据
                    NursingRound model = bSjycfckhlcf.GetModel(Czy.yhid, cfid);
                    //护理计划内容
                    List<NursingPlan> hljhlist = bSjycfckhljh.GetModelFilter(Czy.yhid, $" and ckid='{rydj.ckid}' order by jhrq desc");
                    // Out targets shared by every JString.GetYzNlYl call below; each call
                    // overwrites all three.
                    string nl = string.Empty;
                    int yl = 0;
                    string ylnl = string.Empty;
                    // An existing round is shown as stored, except that its blank plan fields are
                    // filled in. A missing round gets a prefilled draft instead, and that draft is
                    // not saved by this method.
                    if (model != null)
                    {
                        if (hljhlist.Count > 0)
                        {
                            // Plans are ordered by jhrq desc, so index 0 is the latest plan. Only
                            // blank fields take its values, and hlxg is taken from the plan's
                            // hlpj. Example: a stored round with an empty hlwt and a filled hlcs
                            // shows the plan's hlwt beside its own hlcs.
                            model.hlwt = string.IsNullOrEmpty(model.hlwt) ? hljhlist[0].hlwt : model.hlwt;
                            model.hlmb = string.IsNullOrEmpty(model.hlmb) ? hljhlist[0].hlmb : model.hlmb;
                            model.hlcs = string.IsNullOrEmpty(model.hlcs) ? hljhlist[0].hlcs : model.hlcs;
                            model.hlxg = string.IsNullOrEmpty(model.hlxg) ? hljhlist[0].hlpj : model.hlxg;
                        }
                        // Serializing and reparsing the model puts every model property, including
                        // the plan values merged above, into hlqk. The merged values are only
                        // displayed here, not stored.
                        jhlqk = JObject.Parse(JsonHelper.SerializeObject(model));
                        // Age is computed at the round time cfsj, not at today's date, so an older
                        // round shows the age the patient had then.
                        JString.GetYzNlYl("nl", grxx.csrq, model.cfsj, out nl, out yl, out ylnl);
                        jinfo.Add("nl", nl);
                        jbqk.Add("zlgc", model.zlgc);
                        jbqk.Add("dqbq", model.dqbq);
                    }
                    else
                    {
                        //创建初始化首次护理查房数据                        
                        string dqbq = string.Empty;
                        // For a new draft the age is taken as of now. It is copied into dqbq
                        // before the stage calls below overwrite nl.
                        JString.GetYzNlYl("nl", grxx.csrq, DateTime.Now, out nl, out yl, out ylnl);
                        jinfo.Add("nl", nl);
                        dqbq = nl;
                        // The stage text is chosen in this order: days since ckdj_fmrq when ckdj
                        // is set, weeks from mcyj when a case file exists without ckdj, and days
                        // since ryrq when there is no case file. Example: with ckdj set and a
                        // day-mode nl of 3, ylnl becomes 产后3天.
                        if (jbzl != null)
                        {
                            if (jbzl.ckdj)
                            {
                                JString.GetYzNlYl("day", jbzl.ckdj_fmrq, DateTime.Now, out nl, out yl, out ylnl);
                                // The ylnl value returned by the call is replaced here, so only nl
                                // feeds the stage text.
                                ylnl = $"产后{nl}天";
                            }
                            else
                            {
                                JString.GetYzNlYl("yz", jbzl.mcyj, DateTime.Now, out nl, out yl, out ylnl);
                                ylnl = $"孕{nl}周";
                            }
                        }
                        else
                        {
                            JString.GetYzNlYl("day", rydj.ryrq, DateTime.Now, out nl, out yl, out ylnl);
                            ylnl = $"入院{nl}天";
                        }
                        // Draft defaults: the current time, the fixed category text, the stage
                        // text as cfsd, and the current operator as ldr and ldrid.
                        jhlqk.Add("cfsj", DateTime.Now);
                        jhlqk.Add("cflb", "临床护理查房");
                        jhlqk.Add("cfsd", ylnl);
                        jhlqk.Add("ldr", Czy.xm);
                        jhlqk.Add("ldrid", Czy.ryid);

                        // Same latest-plan prefill as for an existing round, with hlxg again taken
                        // from hlpj.
                        if (hljhlist.Count > 0)
                        {
                            jhlqk.Add("hlwt", hljhlist[0].hlwt);
                            jhlqk.Add("hlmb", hljhlist[0].hlmb);
                            jhlqk.Add("hlcs", hljhlist[0].hlcs);
                            jhlqk.Add("hlxg", hljhlist[0].hlpj);
                        }

                        // The summary combines the name, a fixed sex text, the age saved in dqbq,
                        // the admission date and the diagnosis, then appends the stage text.
                        string dqbqz = $"患者{grxx.xm},女,{dqbq},于{rydj.ryrq.ToString()}因{rydj.ry_zd}入院。";
                        dqbqz += $"当前{ylnl}";
                        jbqk.Add("dqbq", dqbqz);
                        //医生诊断
                        List<DoctorDiagnosis> yszdlist = bSjycfckyszd.GetModelFilter(Czy.yhid, $" and ckid='{rydj.ckid}' order by last_modified desc");
                        // For a draft, zlgc lists every doctor diagnosis with the newest by
                        // last_modified first. Each diagnosis gives a formatted zdrq line followed
                        // by its bqzd line. With no diagnoses, zlgc is an empty string.
                        StringBuilder sb = new StringBuilder();
                        foreach (DoctorDiagnosis yszd in yszdlist)
                        {
                            sb.AppendLine(yszd.zdrq.ToString("yyyy年MM月dd日 HH时mm分"));
                            sb.AppendLine(yszd.bqzd);
                        }
                        jbqk.Add("zlgc", sb.ToString());
                    }
                }

                jinfo.Add("jbqk", jbqk);
                jinfo.Add("hlqk", jhlqk);
                // strCode is set to success only after serialization, so an exception anywhere
                // above leaves the earlier code and returns the exception text as the message.
                _json.Append(JsonHelper.SerializeObject(jinfo));
                strCode = StatusCode._200;
                strMsg = "数据读取成功";
            }
            catch (Exception ex)
            {
                strMsg = ex.Message.ToString().ReplaceAll();
            }

            // TrimEnd(',') is a no-op here because this method appends no trailing comma, but the
            // return keeps the same shape as the other methods.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 护理查房数据提交
        /// </summary>
        /// <returns></returns>
        public string hlcfSaveCallBack()
        {
            try
            {
                // An empty cfid marks a new record, and the flag selects which operation kind
                // JString.boolToCzfs reports to the permission check.
                string cfid = requst["cfid"];
                string ckid = requst["ckid"];
                bool flag = string.IsNullOrEmpty(cfid) ? true : false;
                // Permission check on sj_ycf_ck_hlcf. When it fails, nothing else runs, and
                // strCode and strMsg keep whatever the check left in them.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_hlcf", JString.boolToCzfs(flag), ref strCode, ref strMsg))
                {
                    ArrayList arrSql = new ArrayList();
                    ArrayList arrSqlYj = new ArrayList();
                    AdmissionRecord rydj = AdmissionRecordLogic.GetModel(Czy.yhid, ckid);
                    if (rydj != null)
                    {
                        // No round can be saved for an admission whose cy flag is set.
                        if (rydj.cy)
                        {
                            strMsg = "病人已登记出院";
                        }
                        else
                        {
                            NursingRound model = bSjycfckhlcf.GetModel(Czy.yhid, cfid);
                            // modelBak is what the edit log row is written from, while model
                            // receives the request values.
                            NursingRound modelBak = bSjycfckhlcf.GetModel(Czy.yhid, cfid);
                            // A cfid that matches no stored record also creates a new one. The new
                            // record gets an id from JImportData.GetTableid, zt 0 and the operator
                            // as recorder, and flag is forced to true so it is inserted rather
                            // than updated.
                            if (model == null)
                            {
                                model = new NursingRound();
                                model.yhid = Czy.yhid;
                                model.cfid = JImportData.GetTableid(Czy.dwid);
                                model.ckid = rydj.ckid;
                                model.grid = rydj.grid;
                                model.dwid = Czy.dwid;
                                model.zt = 0;
                                model.lrr = Czy.xm;
                                model.lrrid = Czy.ryid;
                                flag = true;
                            }

                            // Request values are merged before the checks, so the time check sees
                            // the submitted cfsj rather than the stored one.
                            hlcfWriteModel(model, rydj);

                            // The checks run in order, and only the first failing one sets strMsg.
                            // A new record always passes the unit and recorder checks, because its
                            // dwid and lrrid were just copied from the operator.
                            if (DateTime.Compare(model.cfsj, DateTime.Now) > 0)
                            {
                                strMsg = "查房时间不能大于当前时间";
                            }
                            else if (model.dwid != Czy.dwid)
                            {
                                strMsg = "非本单位数据不能修改";
                            }
                            else if (model.lrrid != Czy.ryid)
                            {
                                strMsg = "非登记人不能修改";
                            }

                            if (string.IsNullOrEmpty(strMsg))
                            {
                                // The insert with its add log row, or the update with its edit log
                                // row, run together in DbHelper.ExecuteSqlTran.
                                if (flag)
                                {
                                    arrSql.Add(bSjycfckhlcf.AddSql(model));
                                    arrSql.Add(bRzsjycfckhlcf.WrieteRzSql(model, Czy, "add", $"新建{model.cflb}"));
                                }
                                else
                                {
                                    arrSql.Add(bSjycfckhlcf.UpdateSql(model));
                                    arrSql.Add(bRzsjycfckhlcf.WrieteRzSql(modelBak, Czy, "edit", $"更新{model.cflb}"));
                                }

                                DbHelper.ExecuteSqlTran(arrSql);
                                strCode = StatusCode._200;
                                strMsg = "数据提交成功";
                                // Returns ckid and cfid so the client can keep editing the same
                                // record; the trailing comma is removed on return.
                                _json.AppendFormat("{{\"ckid\":\"{0}\",\"cfid\":\"{1}\"}},", model.ckid, model.cfid);
                            }
                        }
                    }
                    else
                    {
                        strMsg = "没有对应的入院信息";
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = ex.Message.ToString().ReplaceAll();
            }

            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 护理查房数据模型插值
        /// </summary>
        /// <param name="model"></param>
        /// <param name="rydj"></param>
        private void hlcfWriteModel(NursingRound model, AdmissionRecord rydj)
        {
            // A parameter changes the model only when it is present in the request; an absent one
            // keeps the current value. For the times and numeric fields an empty value is ignored
            // as well, while an empty string does overwrite a text field. Example: a form without
            // tw keeps the old tw, but a form sending zlgc as empty clears zlgc.
            model.cfsj = (requst["cfsj"] != null && !string.IsNullOrEmpty(requst["cfsj"])) ? JString.GMTToLocal(requst["cfsj"]) : model.cfsj;
            model.cfsj_xc = (requst["cfsj_xc"] != null && !string.IsNullOrEmpty(requst["cfsj_xc"])) ? JString.GMTToLocal(requst["cfsj_xc"]) : model.cfsj_xc;
            model.cfsd = requst["cfsd"] == null ? model.cfsd : Convert.ToString(requst["cfsd"]);
            model.cflb = requst["cflb"] == null ? model.cflb : Convert.ToString(requst["cflb"]);
            model.cftm = requst["cftm"] == null ? model.cftm : Convert.ToString(requst["cftm"]);
            model.ldrid = requst["ldrid"] == null ? model.ldrid : Convert.ToString(requst["ldrid"]);
            // ldr is refreshed from the staff record of ldrid. When the lookup returns null, ldr
            // keeps its previous value.
            StaffCode rydm = new StaffCode();
            if (!string.IsNullOrEmpty(model.ldrid))
            {
                rydm = StaffCodeLogic.GetModel(Czy.yhid, model.ldrid);
                if (rydm != null)
                {
                    model.ldr = rydm.xm;
                }
            }
            model.zcr = requst["zcr"] == null ? model.zcr : Convert.ToString(requst["zcr"]);
            model.zcrid = requst["zcrid"] == null ? model.zcrid : Convert.ToString(requst["zcrid"]);
            model.cyrid = requst["cyrid"] == null ? model.cyrid : Convert.ToString(requst["cyrid"]);
            // cyrid is a comma-separated id list, and cyr is rebuilt on every save from the names
            // that are found. Example: for cyrid "a,b" where only b has a staff record, cyr
            // becomes b's name alone.
            string cyr = string.Empty;
            if (!string.IsNullOrEmpty(model.cyrid))
            {
                string[] ryidarr = model.cyrid.Split(',');
                for (int i = 0; i < ryidarr.Length; i++)
                {
                    rydm = StaffCodeLogic.GetModel(Czy.yhid, ryidarr[i]);
                    if (rydm != null)
                    {
                        cyr += rydm.xm + ",";
                    }
                }
            }
            // Removes the trailing comma. When cyrid is empty, cyr ends up as an empty string.
            model.cyr = cyr.TrimEnd(',');

            // The bed and admission numbers always come from the admission, never from the
            // request.
            model.zyh = rydj.ry_zyh;
            model.bfh = rydj.ry_bfh;
            model.bch = rydj.ry_bch;
            model.bqdj = requst["bqdj"] == null ? model.bqdj : Convert.ToString(requst["bqdj"]);
            model.hljb = requst["hljb"] == null ? model.hljb : Convert.ToString(requst["hljb"]);
            model.dqbq = requst["dqbq"] == null ? model.dqbq : Convert.ToString(requst["dqbq"]);
            model.zlgc = requst["zlgc"] == null ? model.zlgc : Convert.ToString(requst["zlgc"]);
            // Convert.ToDecimal throws on non-numeric text, and the caller's catch then returns
            // the exception text as the message.
            model.tw = (requst["tw"] != null && !string.IsNullOrEmpty(requst["tw"])) ? Convert.ToDecimal(requst["tw"]) : model.tw;
            model.hx = (requst["hx"] != null && !string.IsNullOrEmpty(requst["hx"])) ? Convert.ToDecimal(requst["hx"]) : model.hx;
            model.xy1 = (requst["xy1"] != null && !string.IsNullOrEmpty(requst["xy1"])) ? Convert.ToDecimal(requst["xy1"]) : model.xy1;
            model.xy2 = (requst["xy2"] != null && !string.IsNullOrEmpty(requst["xy2"])) ? Convert.ToDecimal(requst["xy2"]) : model.xy2;
            model.mb = (requst["mb"] != null && !string.IsNullOrEmpty(requst["mb"])) ? Convert.ToDecimal(requst["mb"]) : model.mb;
            model.hlwt = requst["hlwt"] == null ? model.hlwt : Convert.ToString(requst["hlwt"]);
            model.hlcs = requst["hlcs"] == null ? model.hlcs : Convert.ToString(requst["hlcs"]);
            model.hlmb = requst["hlmb"] == null ? model.hlmb : Convert.ToString(requst["hlmb"]);
            model.hlxg = requst["hlxg"] == null ? model.hlxg : Convert.ToString(requst["hlxg"]);
            model.bcsm = requst["bcsm"] == null ? model.bcsm : Convert.ToString(requst["bcsm"]);
            model.hszdp = requst["hszdp"] == null ? model.hszdp : Convert.ToString(requst["hszdp"]);
            model.bzsm = requst["bzsm"] == null ? model.bzsm : Convert.ToString(requst["bzsm"]);
            // last_modified is stamped on every merge, whether the record is new or existing.
            model.last_modified = DateTime.Now;
        }

        /// <summary>
        /// 护理查房数据删除
        /// </summary>
        /// <returns></returns>
        public string hlcfDeleteCallBack()
        {
            try
            {
                string cfid = requst["cfid"];
                string ckid = requst["ckid"];
                bool flag = string.IsNullOrEmpty(cfid) ? true : false;
                // Permission check for the delete operation on sj_ycf_ck_hlcf.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_hlcf", "delete", ref strCode, ref strMsg))
                {
                    ArrayList arrSql = new ArrayList();
                    AdmissionRecord rydj = AdmissionRecordLogic.GetModel(Czy.yhid, ckid);
                    if (rydj != null)
                    {
                        if (rydj.cy)
                        {
                            strMsg = "病人已登记出院";
                        }
                        else
                        {
                            NursingRound model = bSjycfckhlcf.GetModel(Czy.yhid, cfid);
                            if (model != null)
                            {
                                // The unit check runs first, then the recorder check; only the
                                // first failure is reported.
                                if (model.dwid != Czy.dwid)
                                {
                                    strMsg = "非本单位数据不能删除";
                                }
                                else if (model.lrrid != Czy.ryid)
                                {
                                    strMsg = "非登记人不能删除";
                                }
                                else
                                {
                                    // The log row is built before zt changes, so it records the
                                    // row as stored. The record itself is kept with zt 1, and that
                                    // update runs in the same transaction as the log row.
                                    arrSql.Add(bRzsjycfckhlcf.WrieteRzSql(model, Czy, "delete", $"删除{model.cflb}"));
                                    model.zt = 1;
                                    model.last_modified = DateTime.Now;
                                    arrSql.Add(bSjycfckhlcf.UpdateSql(model));
                                    DbHelper.ExecuteSqlTran(arrSql);
                                    strCode = StatusCode._200;
                                    strMsg = "护理查房删除成功";
                                }
                            }
                            else
                            {
                                strMsg = "没有找到对应的护理查房信息";
                            }
                        }
                    }
                    else
                    {
                        strMsg = "没有对应的入院信息";
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = ex.Message.ToString().ReplaceAll();
            }

            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 护理查房数据加载
        /// </summary>
        /// <returns></returns>
        public string HlcfLoad()
        {
            try
            {
                // A missing record still returns success, with an empty data payload.
                NursingRound model = bSjycfckhlcf.GetModel(Czy.yhid, requst["cfid"]);
                if (model != null)
                {
                    _json.Append(JsonHelper.SerializeObject(model));
                }
                strCode = StatusCode._200;
                strMsg = "数据读取成功";
            }
            catch (Exception ex)
            {
                strMsg = ex.Message.ToString().ReplaceAll();
            }

            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 护理查房数据查询
        /// </summary>
        /// <returns></returns>
        public string hlcfSearch()
        {
            try
            {
                StringBuilder sbe = new StringBuilder();
                // Every search starts by limiting results to the operator's dwid, and each
                // non-empty parameter adds one clause with its single quotes doubled by SqlText.
                sbe.Append($" and hlcf.dwid='{Czy.dwid}'");
                //入院信息
                if (!string.IsNullOrEmpty(requst["ckid"]))
                {
                    // ckid, bqdj, hljb and cflb match exactly, while jzkh, xm, sfz_hm and the bed
                    // numbers match anywhere in the column through like '%...%'.
                    sbe.Append($" and rydj.ckid ='{SqlText(requst["ckid"])}'");
                }
                if (!string.IsNullOrEmpty(requst["jzkh"]))
                {
                    sbe.Append($" and rydj.jzkh like '%{SqlText(requst["jzkh"])}%'");
                }
                if (!string.IsNullOrEmpty(requst["bqdj"]))
                {
                    sbe.Append($" and rydj.bqdj ='{SqlText(requst["bqdj"])}'");
                }
                if (!string.IsNullOrEmpty(requst["hljb"]))
                {
                    sbe.Append($" and rydj.hljb='{SqlText(requst["hljb"])}'");
                }

                //查房信息
                if (!string.IsNullOrEmpty(requst["cflb"]))
                {
                    sbe.Append($" and hlcf.cflb='{SqlText(requst["cflb"])}'");
                }
                //身份信息
                if (!string.IsNullOrEmpty(requst["xm"]))
                {
                    sbe.Append($" and grxx.xm like '%{SqlText(requst["xm"])}%'");
                }
                if (!string.IsNullOrEmpty(requst["sfz_hm"]))
                {
                    sbe.Append($" and grxx.sfz_hm like '%{SqlText(requst["sfz_hm"])}%'");
                }
                if (!string.IsNullOrEmpty(requst["zyh"]))
                {
                    sbe.Append($" and rydj.ry_zyh like '%{SqlText(requst["zyh"])}%'");
                }
                if (!string.IsNullOrEmpty(requst["bfh"]))
                {
                    sbe.Append($" and rydj.ry_bfh like '%{SqlText(requst["bfh"])}%'");
                }
                if (!string.IsNullOrEmpty(requst["bch"]))
                {
                    sbe.Append($" and rydj.ry_bch like '%{SqlText(requst["bch"])}%'");
                }
                if (!string.IsNullOrEmpty(requst["cfsj"]))
                {
                    // cfsj carries a start and an end separated by a comma, and either part may be
                    // empty. The end bound is exclusive at the day after the end date, so an end
                    // day D admits every round before midnight of D plus one.
                    string times = requst["cfsj"].Split(',').Length > 0 ? requst["cfsj"].Split(',')[0] : "";
                    string timee = requst["cfsj"].Split(',').Length > 1 ? requst["cfsj"].Split(',')[1] : "";
                    if (!string.IsNullOrEmpty(times))
                    {
                        sbe.Append($" and hlcf.cfsj>='{JString.GMTToLocal(times).ToString("yyyy-MM-dd")}'");
                    }
                    if (!string.IsNullOrEmpty(timee))
                    {
                        sbe.Append($" and hlcf.cfsj<'{JString.GMTToLocal(timee).AddDays(1).ToString("yyyy-MM-dd")}'");
                    }
                }
                // Only rows with zt 0 in all three tables are returned, newest round first, with
                // the patient name added alongside the round columns.
                string sql = $"select grxx.xm,hlcf.*  from {DbHelper.FreeServiceDatabase}.dbo.sj_fybj_grxx grxx inner join {DbHelper.FreeServiceDatabase}.dbo.sj_ycf_ck_rydj rydj on grxx.grid=rydj.grid and grxx.yhid=rydj.yhid  inner join {DbHelper.FreeServiceDatabase}.dbo.sj_ycf_ck_hlcf hlcf on rydj.ckid=hlcf.ckid and rydj.yhid=hlcf.yhid  where rydj.zt=0 and hlcf.zt=0 and grxx.zt=0 {sbe.ToString()} order by hlcf.cfsj desc";
                DataTable dt = DbHelper.Query(sql).Tables[0];
                dt.Dispose();
                JArray jContainer = new JArray();
                // With no rows, the response carries an empty array and a total of 0.
                if (dt.Rows.Count > 0)
                {
                    jContainer = JsonConvert.DeserializeObject(JsonHelper.SerializeObject(dt)) as JArray;
                }

                // total is the count of rows returned; the query has no paging.
                _json.AppendFormat("{{\"total\":{0},\"rows\":{1}}},", jContainer.Count, JsonHelper.SerializeObject(jContainer));

                strCode = StatusCode._200;
                strMsg = "数据获取成功";
            }
            catch (Exception ex)
            {
                strMsg = ex.Message.ToString().ReplaceAll();
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// 护理查房数据删除
        /// </summary>
        /// <returns></returns>
        public string hlcsDelete()
        {
            try
            {
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_hlcf", "delete", ref strCode, ref strMsg))
                {
                    // Looks the record up by cfid alone and then finds the admission from the
                    // record's ckid. The recorder check runs before the unit check, the reverse of
                    // hlcfDeleteCallBack's order.
                    NursingRound model = bSjycfckhlcf.GetModel(Czy.yhid, requst["cfid"]);
                    if (model != null)
                    {
                        ArrayList arrSql = new ArrayList();
                        AdmissionRecord rydj = AdmissionRecordLogic.GetModel(Czy.yhid, model.ckid);
                        if (rydj.cy)
                        {
                            strMsg = "病人已出院，不能删除";
                        }
                        else
                        {
                            if (model.lrrid != Czy.ryid)
                            {
                                strMsg = "非登记人不能删除";
                            }
                            else if (model.dwid != Czy.dwid)
                            {
                                strMsg = "非本单位数据不能删除";
                            }
                            else
                            {
                                // Same sequence as hlcfDeleteCallBack: the log row is taken from
                                // the stored record, then zt becomes 1 and both run in one
                                // transaction.
                                arrSql.Add(bRzsjycfckhlcf.WrieteRzSql(model, Czy, "delete", "护理查房删除"));
                                model.zt = 1;
                                model.last_modified = DateTime.Now;
                                arrSql.Add(bSjycfckhlcf.UpdateSql(model));
                                DbHelper.ExecuteSqlTran(arrSql);
                                strCode = StatusCode._200;
                                strMsg = "数据删除成功";
                            }
                        }
                    }
                    else
                    {
                        strMsg = "没有找到对应的查房信息";
                    }
                }
            }
            catch (Exception ex)
            {
                strMsg = ex.Message.ToString().ReplaceAll();
            }

            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        /// <summary>
        /// Doubles each single quote so the value stays within the quoted SQL literal it is placed
        /// in; a null value is returned unchanged.
        /// </summary>
        private static string SqlText(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }
    }
}
