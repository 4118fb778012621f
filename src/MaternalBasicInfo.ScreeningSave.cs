/*
 * Saves three-disease screening results (HIV, syphilis and hepatitis B markers), either from a
 * posted web request or from a JSON interface body. The request version picks the target table
 * from dyb and checks edit permission. It then updates a maternal base record or an admission
 * record with screening age, unit and results, optionally copying results into a husband extension
 * row, and queues log rows. The JSON version resolves the record, if needed through an external
 * key, and writes either the latest matching admission record or the base record via sbscSave.
 * Request state is shared through requst, currentOperator, strCode, strMsg and _json.
 */
using AppSocket;
using eroStandComm;
using JDBGeneral;
using JGeneral;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web;
using System.Web.SessionState;
using DataAccess;
using Data2;

namespace AppYcf
{
    public partial class MaternalBasicInfo : AppInterFace.BzInterFace
    {
        /// <summary>
        /// SQL字符串转义
        /// </summary>
        /// <param name="value">字符串值</param>
        private static string SqlEscape(string value)
        {
            // Behaves like EscapeSqlLiteral: null becomes empty and each single quote is doubled,
            // e.g. O'Neil becomes O''Neil.
            return (value ?? string.Empty).Replace("'", "''");
        }

        /// <summary>
        /// 三病筛查结果保存
        /// </summary>
        public string sbscSaveCallBack()
        {
            // Exceptions only set strMsg; strCode keeps whatever value it had, and the reply is
            // still built at the end.
            try
            {
                // dyb defaults to the maternal base table when not posted.
                string dyb = requst["dyb"] == null ? "sj_ycf_jbzl" : requst["dyb"];
                //操作权限
                if (DataAccess.bLoginCzy.AppCheckOperator(currentOperator, dyb, "edit", ref strCode, ref strMsg))
                {
                    // Reached only when AppCheckOperator grants edit on dyb; otherwise strCode and
                    // strMsg come from that check through its ref parameters.
                    ArrayList s = new ArrayList();
                    // A dyb other than the two cases writes nothing and replies with the current
                    // codes.
                    switch (dyb)
                    {
                        case "sj_ycf_jbzl":
                            {
                                // Looked up by requst["key"] under the operator's yhid; a null
                                // condition record only skips the husband branch.
                                Data2.MaternityBasicRecord model = DataAccess.CaseFileRepository.GetModel(currentOperator.yhid, requst["key"]);
                                if (model != null)
                                {
                                    Data2.BasicConditionRecord jbqk = DataAccess.bSjycfjbqk.GetModel(model.yhid, model.ycfid);
                                    // The log statement is queued before any field of model
                                    // changes, and it runs in the same transaction as the update.
                                    s.Add(DataAccess.bRzsjycfjbzl.WrieteRzSql(model, currentOperator, "edit",
                                        "三病数据变更"));

                                    // The defaults describe a pregnancy age in weeks (孕 … 周),
                                    // which frames the first out value of GetYzNlYl.
                                    string riskLevel = string.Empty;
                                    int yz2 = 0;
                                    string scsd = string.Empty;
                                    string prefix = "孕";
                                    string unitLevel = "周";
                                    string nlType = "yz";
                                    // Marked screened immediately, but the change is saved only if
                                    // the unit check below passes.
                                    model.sbsc = true;
                                    // A missing or empty date keeps the stored screening date;
                                    // posted text goes through GMTToLocal.
                                    model.sbsc_scrq = (requst["sbsc_scrq"] == null || string.IsNullOrEmpty(requst["sbsc_scrq"])) ? model.sbsc_scrq : JGeneral.JString.GMTToLocal(requst["sbsc_scrq"]);

                                    // The age at screening is computed only when the date is not
                                    // the null-date sentinel.
                                    if (model.sbsc_scrq != DefaultValue.DefaultValueForNullDate)
                                    {
                                        // Once delivery is registered (ckdj), the age counts days
                                        // after delivery. For example, a value of 5 gives 产后5天,
                                        // while before delivery a value of 12 gives 孕12周.
                                        if (model.ckdj)
                                        {
                                            nlType = "day";
                                            prefix = "产后";
                                            unitLevel = "天";
                                        }
                                        // Measured from the last menstrual period mcyj to the
                                        // screening date; yz2 receives the numeric age and scsd
                                        // the screening period.
                                        JString.GetYzNlYl(nlType, model.mcyj, model.sbsc_scrq, out riskLevel, out yz2, out scsd);

                                        model.sbsc_yz = prefix + riskLevel + unitLevel;
                                        model.sbsc_yz2 = yz2;
                                        model.sbsc_scsd = scsd;
                                    }

                                    // A posted unit id wins: its name comes from the unit table
                                    // and stays unchanged if the id is unknown. Only when there is
                                    // no unit id at all is a posted unit name used.
                                    model.sbsc_scdwid = (requst["sbsc_scdwid"] == null || string.IsNullOrEmpty(requst["sbsc_scdwid"])) ? model.sbsc_scdwid : Convert.ToString(requst["sbsc_scdwid"]); //检查单位ID
                                    if (!string.IsNullOrEmpty(model.sbsc_scdwid))
                                    {
                                        UnitCode dm = DataAccess.OrgUnitLogic.GetModel(currentOperator.yhid, model.sbsc_scdwid);
                                        if (dm != null)
                                            model.sbsc_scdwmc = dm.mc;
                                    }
                                    else
                                    {
                                        model.sbsc_scdwmc = (requst["sbsc_scdwmc"] == null || string.IsNullOrEmpty(requst["sbsc_scdwmc"])) ? model.sbsc_scdwmc : Convert.ToString(requst["sbsc_scdwmc"]); //检查单位名称
                                    }
                                    // Each result field keeps its stored value when the key is
                                    // missing or empty.
                                    model.sbsc_hiv_jg = (requst["sbsc_hiv_jg"] == null || string.IsNullOrEmpty(requst["sbsc_hiv_jg"])) ? model.sbsc_hiv_jg : Convert.ToString(requst["sbsc_hiv_jg"]); //检查结果//HIV检测结果
                                    model.sbsc_tp_jg = (requst["sbsc_tp_jg"] == null || string.IsNullOrEmpty(requst["sbsc_tp_jg"])) ? model.sbsc_tp_jg : Convert.ToString(requst["sbsc_tp_jg"]); //检查结果//梅毒检查结果
                                    model.sbsc_hbsag = (requst["sbsc_hbsag"] == null || string.IsNullOrEmpty(requst["sbsc_hbsag"])) ? model.sbsc_hbsag : Convert.ToString(requst["sbsc_hbsag"]);//乙型肝炎病毒表面抗原
                                    model.sbsc_hbsab = (requst["sbsc_hbsab"] == null || string.IsNullOrEmpty(requst["sbsc_hbsab"])) ? model.sbsc_hbsab : Convert.ToString(requst["sbsc_hbsab"]);//乙型肝炎病毒表面抗体
                                    model.sbsc_hbeag = (requst["sbsc_hbeag"] == null || string.IsNullOrEmpty(requst["sbsc_hbeag"])) ? model.sbsc_hbeag : Convert.ToString(requst["sbsc_hbeag"]);//乙型肝炎病毒e抗原
                                    model.sbsc_hbeab = (requst["sbsc_hbeab"] == null || string.IsNullOrEmpty(requst["sbsc_hbeab"])) ? model.sbsc_hbeab : Convert.ToString(requst["sbsc_hbeab"]);//乙型肝炎病毒e抗体
                                    model.sbsc_hbcab = (requst["sbsc_hbcab"] == null || string.IsNullOrEmpty(requst["sbsc_hbcab"])) ? model.sbsc_hbcab : Convert.ToString(requst["sbsc_hbcab"]);//乙型肝炎病毒核心抗体

                                    // sbsc_yxstatus is a combined string tested for the tokens
                                    // HIV, TP and YG. For example, "HIV,TP" sets the HIV and
                                    // syphilis flags and clears the hepatitis flag.
                                    var npHV_Tp = requst["sbsc_yxstatus"];
                                    if (!string.IsNullOrEmpty(npHV_Tp))
                                    {
                                        model.sbsc_hiv_yxqz = string.IsNullOrEmpty(npHV_Tp) ? false : npHV_Tp.IndexOf("HIV") > -1;
                                        model.sbsc_tp_yxqz = string.IsNullOrEmpty(npHV_Tp) ? false : npHV_Tp.IndexOf("TP") > -1;
                                        model.sbsc_yg_yxqz = string.IsNullOrEmpty(npHV_Tp) ? false : npHV_Tp.IndexOf("YG") > -1;

                                    }
                                    else
                                    {
                                        // Without the combined string, each flag is read from its
                                        // own key, and a missing key clears that flag.
                                        var hiv_status = requst["hiv_status"];   //HIV
                                        var tp_status = requst["tp_status"];   //TP
                                        var hbv_status = requst["hbv_status"]; //HBV
                                        model.sbsc_hiv_yxqz = string.IsNullOrEmpty(hiv_status) ? false : hiv_status.IndexOf("HIV") > -1;
                                        model.sbsc_tp_yxqz = string.IsNullOrEmpty(tp_status) ? false : tp_status.IndexOf("TP") > -1;
                                        model.sbsc_yg_yxqz = string.IsNullOrEmpty(hbv_status) ? false : hbv_status.IndexOf("YG") > -1;
                                    }
                                    // An empty unit name stops the save: nothing is executed and
                                    // strCode keeps its prior value.
                                    if (string.IsNullOrEmpty(model.sbsc_scdwmc))
                                    {
                                        strMsg = "筛查机构不能为空";
                                    }
                                    else
                                    {
                                        if (jbqk != null)
                                        {
                                            // The husband branch needs a condition record and
                                            // ar_sbsc equal to 是 (yes). The husband is found by
                                            // the wife's grid and the ID number stored in
                                            // jbqk.ar_sfzh, and the first match is used.
                                            if (requst["ar_sbsc"] == "是")
                                            {
                                                //丈夫的信息
                                                List<Data2.PartnerPersonalInfo> arModelList = DataAccess.bSjfybjgrxxar.GetModelFilter(model.yhid, " and fn_grid='" + SqlEscape(model.grid) + "' and sfz_hm='" + SqlEscape(jbqk.ar_sfzh) + "' ");
                                                if (arModelList.Count > 0)
                                                {
                                                    bool isAdd = false;

                                                    // There is one extension row per ycfid. When absent,
                                                    // it is created and tied to the husband's grid, and
                                                    // isAdd switches its later insert on.
                                                    Data2.sj_ycf_jbqk_extend arExtend = DataAccess.bSjycfjbqkextend.GetModel(model.yhid, model.ycfid);
                                                    if (arExtend == null)
                                                    {
                                                        arExtend = new sj_ycf_jbqk_extend();
                                                        arExtend.yhid = model.yhid;
                                                        arExtend.ycfid = model.ycfid;
                                                        arExtend.ar_grid = arModelList[0].grid;
                                                        arExtend.sbsc = true;
                                                        arExtend.bz = "围产期丈夫三病筛查";
                                                        arExtend.zt = 0;
                                                        // The new row's last_modified comes from the posted
                                                        // value, or else from the base record's own
                                                        // timestamp.
                                                        arExtend.last_modified = (requst["last_modified"] == null || string.IsNullOrEmpty(requst["last_modified"])) ? model.last_modified : JGeneral.JString.GMTToLocal(requst["last_modified"]);

                                                        isAdd = true;
                                                    }
                                                    else
                                                    {
                                                        // An existing row gets its log statement queued
                                                        // before its fields change.
                                                        s.Add(DataAccess.bRzsjycfjbqkextend.WrieteRzSql(arExtend, currentOperator, "edit", "丈夫三病信息变更"));
                                                    }

                                                    // Every husband field falls back to the wife's
                                                    // value. Text fields fall back only when the key is
                                                    // missing, so an empty posted string overwrites; the
                                                    // date and flag fields also fall back on empty.
                                                    arExtend.sbsc_scrq = (requst["ar_sbsc_scrq"] == null || string.IsNullOrEmpty(requst["ar_sbsc_scrq"])) ? model.sbsc_scrq : JGeneral.JString.GMTToLocal(requst["ar_sbsc_scrq"]);
                                                    arExtend.sbsc_scdwid = requst["ar_sbsc_scdwid"] == null ? model.sbsc_scdwid : Convert.ToString(requst["ar_sbsc_scdwid"]); //检查单位ID
                                                    arExtend.sbsc_scdwmc = requst["ar_sbsc_scdwmc"] == null ? model.sbsc_scdwmc : Convert.ToString(requst["ar_sbsc_scdwmc"]); //检查单位名称
                                                    // As for the wife, a known unit id replaces the name
                                                    // with the one from the unit table.
                                                    if (!string.IsNullOrEmpty(arExtend.sbsc_scdwid))
                                                    {
                                                        UnitCode dm = DataAccess.OrgUnitLogic.GetModel(currentOperator.yhid, arExtend.sbsc_scdwid);
                                                        if (dm != null)
                                                            arExtend.sbsc_scdwmc = dm.mc;
                                                    }
                                                    else
                                                    {
                                                        arExtend.sbsc_scdwmc = (requst["ar_sbsc_scdwmc"] == null || string.IsNullOrEmpty(requst["ar_sbsc_scdwmc"])) ? model.sbsc_scdwmc : Convert.ToString(requst["ar_sbsc_scdwmc"]); //检查单位名称
                                                    }
                                                    arExtend.sbsc_hiv_jg = requst["ar_sbsc_hiv_jg"] == null ? model.sbsc_hiv_jg : Convert.ToString(requst["ar_sbsc_hiv_jg"]); //HIV检测结果
                                                    arExtend.sbsc_hiv_yxqz = (requst["ar_sbsc_hiv_yxqz"] == null || string.IsNullOrEmpty(requst["ar_sbsc_hiv_yxqz"])) ? model.sbsc_hiv_yxqz : Convert.ToBoolean(requst["ar_sbsc_hiv_yxqz"]); //HIV检测结果
                                                    arExtend.sbsc_tp_jg = requst["ar_sbsc_tp_jg"] == null ? model.sbsc_tp_jg : Convert.ToString(requst["ar_sbsc_tp_jg"]); //梅毒检查结果
                                                    arExtend.sbsc_tp_yxqz = (requst["ar_sbsc_tp_yxqz"] == null || string.IsNullOrEmpty(requst["ar_sbsc_tp_yxqz"])) ? model.sbsc_tp_yxqz : Convert.ToBoolean(requst["ar_sbsc_tp_yxqz"]); //梅毒检查结果
                                                    arExtend.sbsc_hbsag = requst["ar_sbsc_hbsag"] == null ? model.sbsc_hbsag : Convert.ToString(requst["ar_sbsc_hbsag"]);//乙型肝炎病毒表面抗原
                                                    arExtend.sbsc_hbsab = requst["ar_sbsc_hbsab"] == null ? model.sbsc_hbsab : Convert.ToString(requst["ar_sbsc_hbsab"]);//乙型肝炎病毒表面抗体
                                                    arExtend.sbsc_hbeag = requst["ar_sbsc_hbeag"] == null ? model.sbsc_hbeag : Convert.ToString(requst["ar_sbsc_hbeag"]);//乙型肝炎病毒e抗原
                                                    arExtend.sbsc_hbeab = requst["ar_sbsc_hbeab"] == null ? model.sbsc_hbeab : Convert.ToString(requst["ar_sbsc_hbeab"]);//乙型肝炎病毒e抗体
                                                    arExtend.sbsc_hbcab = requst["ar_sbsc_hbcab"] == null ? model.sbsc_hbcab : Convert.ToString(requst["ar_sbsc_hbcab"]);//乙型肝炎病毒核心抗体

                                                    arExtend.sbsc_yg_yxqz = (requst["ar_sbsc_yg_yxqz"] == null || string.IsNullOrEmpty(requst["ar_sbsc_yg_yxqz"])) ? model.sbsc_yg_yxqz : Convert.ToBoolean(requst["ar_sbsc_yg_yxqz"]);
                                                    // New rows are inserted and then logged as added;
                                                    // existing rows are updated.
                                                    if (isAdd)
                                                    {
                                                        s.Add(DataAccess.bSjycfjbqkextend.AddSql(arExtend));
                                                        s.Add(DataAccess.bRzsjycfjbqkextend.WrieteRzSql(arExtend, currentOperator, "add", "丈夫三病信息新增"));
                                                    }
                                                    else
                                                    {
                                                        s.Add(DataAccess.bSjycfjbqkextend.UpdateSql(arExtend));
                                                    }
                                                }
                                            }
                                        }

                                        // The base record update is queued last, after the log and
                                        // husband statements.
                                        s.Add(DataAccess.CaseFileRepository.UpdateSql(model));
                                        // The whole list runs in one ExecuteSqlTran call; strCode
                                        // becomes StatusCode._200 only after it returns.
                                        DbHelper.ExecuteSqlTran(s);
                                        strCode = StatusCode._200;
                                        strMsg = "数据提交成功";

                                        // After the commit, a result text of 阳性 (positive) for
                                        // HIV, syphilis or HBsAg starts BaseInitJbqkOne in the
                                        // background.
                                        if (model.sbsc_hiv_jg == "阳性" || model.sbsc_tp_jg == "阳性" || model.sbsc_hbsag == "阳性")
                                        {
                                            Task thead1 = new Task(BaseInitJbqkOne);
                                            thead1.Start();
                                        }

                                        // Independently of the result texts, any positive flag
                                        // starts AddTheStatistics for this record in the
                                        // background.
                                        if (model.sbsc_hiv_yxqz == true || model.sbsc_tp_yxqz == true || model.sbsc_yg_yxqz == true)
                                        {
                                            Task thead2 = new Task(() => { AddTheStatistics(model); });
                                            thead2.Start();
                                        }



                                    }
                                }
                                else
                                {
                                    strMsg = "没有找到对应的围产档案";
                                }
                                break;
                            }

                        case "sj_ycf_ck_rydj":
                            {
                                // The record is loaded twice so that modelOld keeps the stored
                                // values for the log row queued after the update.
                                Data2.AdmissionRecord model = DataAccess.AdmissionRecordLogic.GetModel(currentOperator.yhid, requst["key"]);
                                Data2.AdmissionRecord modelOld = DataAccess.AdmissionRecordLogic.GetModel(currentOperator.yhid, requst["key"]);
                                if (model != null)
                                {
                                    model.sbsc = true;
                                    // As for the base record, a missing or empty date keeps the
                                    // stored one.
                                    model.sbsc_scrq = (requst["sbsc_scrq"] == null || string.IsNullOrEmpty(requst["sbsc_scrq"])) ? model.sbsc_scrq : JGeneral.JString.GMTToLocal(requst["sbsc_scrq"]);

                                    // Admission age counts days from the admission date ryrq, e.g.
                                    // a value of 3 gives 入院3天. After delivery registration (fmdj),
                                    // the prefix becomes 产后.
                                    if (model.sbsc_scrq != DefaultValue.DefaultValueForNullDate)
                                    {
                                        string nlType = "day";
                                        string nlQ = "入院";
                                        string nlH = "天";
                                        if (model.fmdj)
                                        {
                                            nlType = "day";
                                            nlQ = "产后";
                                            nlH = "天";
                                        }
                                        string yz = ""; int yz2 = 0; string scsd = "";
                                        JGeneral.JString.GetYzNlYl(nlType, model.ryrq, model.sbsc_scrq, out yz, out yz2, out scsd);
                                        model.sbsc_yz = nlQ + yz + nlH;
                                        model.sbsc_yz2 = yz2;
                                        model.sbsc_scsd = scsd;
                                    }

                                    model.sbsc_scdwid = (requst["sbsc_scdwid"] == null || string.IsNullOrEmpty(requst["sbsc_scdwid"])) ? model.sbsc_scdwid : Convert.ToString(requst["sbsc_scdwid"]); //检查单位ID
                                    if (!string.IsNullOrEmpty(model.sbsc_scdwid))
                                    {
                                        UnitCode dm = DataAccess.OrgUnitLogic.GetModel(currentOperator.yhid, model.sbsc_scdwid);
                                        if (dm != null)
                                            model.sbsc_scdwmc = dm.mc;
                                    }
                                    else
                                    {
                                        model.sbsc_scdwmc = (requst["sbsc_scdwmc"] == null || string.IsNullOrEmpty(requst["sbsc_scdwmc"])) ? model.sbsc_scdwmc : Convert.ToString(requst["sbsc_scdwmc"]); //检查单位名称
                                    }

                                    model.sbsc_hiv_jg = (requst["sbsc_hiv_jg"] == null || string.IsNullOrEmpty(requst["sbsc_hiv_jg"])) ? model.sbsc_hiv_jg : Convert.ToString(requst["sbsc_hiv_jg"]); //检查结果
                                    model.sbsc_tp_jg = (requst["sbsc_tp_jg"] == null || string.IsNullOrEmpty(requst["sbsc_tp_jg"])) ? model.sbsc_tp_jg : Convert.ToString(requst["sbsc_tp_jg"]); //检查结果
                                    model.sbsc_hbsag = (requst["sbsc_hbsag"] == null || string.IsNullOrEmpty(requst["sbsc_hbsag"])) ? model.sbsc_hbsag : Convert.ToString(requst["sbsc_hbsag"]);//乙型肝炎病毒表面抗原
                                    model.sbsc_hbsab = (requst["sbsc_hbsab"] == null || string.IsNullOrEmpty(requst["sbsc_hbsab"])) ? model.sbsc_hbsab : Convert.ToString(requst["sbsc_hbsab"]);//乙型肝炎病毒表面抗体
                                    model.sbsc_hbeag = (requst["sbsc_hbeag"] == null || string.IsNullOrEmpty(requst["sbsc_hbeag"])) ? model.sbsc_hbeag : Convert.ToString(requst["sbsc_hbeag"]);//乙型肝炎病毒e抗原
                                    model.sbsc_hbeab = (requst["sbsc_hbeab"] == null || string.IsNullOrEmpty(requst["sbsc_hbeab"])) ? model.sbsc_hbeab : Convert.ToString(requst["sbsc_hbeab"]);//乙型肝炎病毒e抗体
                                    model.sbsc_hbcab = (requst["sbsc_hbcab"] == null || string.IsNullOrEmpty(requst["sbsc_hbcab"])) ? model.sbsc_hbcab : Convert.ToString(requst["sbsc_hbcab"]);//乙型肝炎病毒核心抗体

                                    string hiv_status = string.Empty;

                                    // Missing separate statuses become empty strings, so the
                                    // IndexOf tests below never see null.
                                    string ycf_hivresult = string.IsNullOrEmpty(requst["hiv_status"]) ? "" : requst["hiv_status"];   //HIV
                                    string ycf_tpresult = string.IsNullOrEmpty(requst["tp_status"]) ? "" : requst["tp_status"];   //TP
                                    string ycf_hbvresult = string.IsNullOrEmpty(requst["hbv_status"]) ? "" : requst["hbv_status"]; //HBV

                                    if (!string.IsNullOrEmpty(requst["sbsc_yxstatus"]))
                                    {
                                        hiv_status = requst["sbsc_yxstatus"];
                                    }

                                    // For each disease the combined string is checked first and
                                    // the separate key is the fallback, so either source can set a
                                    // flag. For example, a combined "TP" plus hiv_status "HIV"
                                    // sets both the HIV and syphilis flags. In the base-record
                                    // case, by contrast, a non-empty combined string ignores the
                                    // separate keys.
                                    if (hiv_status.IndexOf("HIV") > -1)
                                    {
                                        model.sbsc_hiv_yxqz = true;
                                    }
                                    else if (ycf_hivresult.IndexOf("HIV") > -1)
                                    {
                                        model.sbsc_hiv_yxqz = true;
                                    }
                                    else
                                    {
                                        model.sbsc_hiv_yxqz = false;
                                    }
                                    if (hiv_status.IndexOf("TP") > -1)
                                    {
                                        model.sbsc_tp_yxqz = true;
                                    }
                                    else if (ycf_tpresult.IndexOf("TP") > -1)
                                    {
                                        model.sbsc_tp_yxqz = true;
                                    }
                                    else
                                    {
                                        model.sbsc_tp_yxqz = false;
                                    }
                                    if (hiv_status.IndexOf("YG") > -1)
                                    {
                                        model.sbsc_yg_yxqz = true;
                                    }
                                    else if (ycf_hbvresult.IndexOf("YG") > -1)
                                    {
                                        model.sbsc_yg_yxqz = true;
                                    }
                                    else
                                    {
                                        model.sbsc_yg_yxqz = false;
                                    }

                                    // Same unit-name rule as for the base record.
                                    if (string.IsNullOrEmpty(model.sbsc_scdwmc))
                                    {
                                        strMsg = "筛查机构不能为空";
                                    }
                                    else
                                    {
                                        // The update is queued before the log row built from
                                        // modelOld, and both run in one transaction.
                                        s.Add(DataAccess.AdmissionRecordLogic.UpdateSql(model));
                                        s.Add(DataAccess.bRzsjycfckrydj.WrieteRzSql(modelOld, currentOperator, "edit", "三病结果提交"));

                                        DbHelper.ExecuteSqlTran(s);
                                        strCode = StatusCode._200;
                                        strMsg = "数据提交成功";
                                    }
                                }
                                else
                                {
                                    // Reported when requst["key"] matches no admission record.
                                    strMsg = "没有找到对应的围产档案";
                                }



                                break;
                            }
                    }
                }
            }
            catch (Exception e)
            {

                strMsg = JGeneral.JString.ReplaceAll(e.Message.ToString());
            }

            // The reply combines strCode, strMsg and the _json buffer with its trailing comma
            // removed.
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }

        #region 新版方法

        #region 三病恈康到检保存
        /// <summary>
        /// 三病筛查数据写入
        /// </summary>
        /// <param name="ObjBody">请求内容</param>
        /// <returns>写入结果</returns>
        public static JObject sbscSaveCallBack(JObject ObjBody)
        {
            // Disease and User must both be present because their keys are read without a null
            // check; the husband block is optional.
            JObject ObjUser = ObjBody["User"] == null ? null : JObject.Parse(ObjBody["User"].ToString());
            JObject ObjSbsc = ObjBody["Disease"] == null ? null : JObject.Parse(ObjBody["Disease"].ToString());//三病
            JObject ObjSbscHusband = ObjBody["HusbandDisease"] == null ? null : JObject.Parse(ObjBody["HusbandDisease"].ToString());//丈夫三病
            ArrayList s = new ArrayList();
            string strYhid = (ObjUser["yhid"] == null ? string.Empty : ObjUser["yhid"].ToString());
            string strDwid = (ObjUser["dwid"] == null ? string.Empty : ObjUser["dwid"].ToString());
            string strDwmc = (ObjUser["dwmc"] == null ? string.Empty : ObjUser["dwmc"].ToString());
            string strRyid = (ObjUser["ryid"] == null ? string.Empty : ObjUser["ryid"].ToString());
            string strRyxm = (ObjUser["ryxm"] == null ? string.Empty : ObjUser["ryxm"].ToString());
            string strDaid = ObjSbsc["daid"] == null ? "" : ObjSbsc["daid"].ToString();
            string strBMCDYZH = ObjSbsc["outkey"] == null ? "" : ObjSbsc["outkey"].ToString(); //病历号/病案号
            string strZYH = ObjSbsc["outdatakey"] == null ? "" : ObjSbsc["outdatakey"].ToString();//住院号
            bool isHusband = ObjSbsc["ishusband"] == null ? false : Convert.ToBoolean(ObjSbsc["ishusband"]);//丈夫参加检测
            bool _isinhosp = ObjSbsc["inhospital"] == null ? false : Convert.ToBoolean(ObjSbsc["inhospital"]);//是在院登记记录
            // Without a daid, the record id is looked up in the link table by outkey (case number)
            // and outdatakey (admission number) under the table name sj_ycf_jbzl. These are the
            // same link rows that jbzlSaveCallBack writes for new records.
            if (string.IsNullOrEmpty(strDaid) && !string.IsNullOrEmpty(strBMCDYZH))
            {//没有找到对应的档案时
             //根据outKey 获取档案关键字
                strDaid = DataAccess.bSjlinkoutkey.GetDataKey(strYhid, "sj_ycf_jbzl", strBMCDYZH, strZYH);
            }
            // The base and condition records share the id daid. A missing base record, a closed
            // one (ja) or a missing condition record each throws before anything is written.
            Data2.MaternityBasicRecord modelJbzl = DataAccess.CaseFileRepository.GetModel(strYhid, strDaid);  //围产基本资料
            Data2.BasicConditionRecord modelJbqk = DataAccess.bSjycfjbqk.GetModel(strYhid, strDaid);  //围产基本扩展
            if (modelJbzl == null)
            {
                throw new Exception("未找到有效的个案信息");
            }
            if (modelJbzl.ja)
            {
                throw new Exception("已结案数据不能操作");
            }
            if (modelJbqk == null)
            {
                throw new Exception("无效的个案拓展数据");
            }
            // When inhospital is true, results go to an admission record instead of the base
            // record.
            if (_isinhosp)//在院登记记录
            {

                //读取在院登记记录
                List<Data2.AdmissionRecord> lstModel = DataAccess.AdmissionRecordLogic.GetModelFilter(modelJbzl.yhid, " and daid='" + SqlEscape(strDaid) + "' and ry_zyh='" + SqlEscape(strZYH) + "' and dwid='" + SqlEscape(strDwid) + "' order by ryrq desc");
                // The filter takes this record's admission rows for the given admission number and
                // the caller's unit, newest admission date first, so lstModel[0] is the latest.
                if (lstModel.Count == 0)
                {
                    throw new Exception("无效的入院登记信息");
                }
                // Age labels default to days since admission.
                Data2.AdmissionRecord model = lstModel[0];
                string yz = string.Empty; int yz2 = 0; string scsd = string.Empty;
                string nlType = "day";
                string nlQ = "入院";
                string nlH = "天";
                model.sbsc = true;
                // Here the date text is converted directly with Convert.ToDateTime rather than
                // through GMTToLocal.
                model.sbsc_scrq = (ObjSbsc["sbsc_scrq"] == null ? model.sbsc_scrq : string.IsNullOrEmpty(ObjSbsc["sbsc_scrq"].ToString()) ? model.sbsc_scrq : Convert.ToDateTime(ObjSbsc["sbsc_scrq"]));

                if (model.sbsc_scrq != DefaultValue.DefaultValueForNullDate)
                {
                    if (model.fmdj)
                    {
                        nlType = "day";
                        nlQ = "产后";
                        nlH = "天";
                    }
                    JGeneral.JString.GetYzNlYl(nlType, model.ryrq, model.sbsc_scrq, out yz, out yz2, out scsd);
                    model.sbsc_yz = nlQ + yz + nlH;
                    model.sbsc_yz2 = yz2;
                    model.sbsc_scsd = scsd;
                }

                model.sbsc_scdwid = (ObjSbsc["sbsc_scdwid"] == null ? model.sbsc_scdwid : string.IsNullOrEmpty(ObjSbsc["sbsc_scdwid"].ToString()) ? model.sbsc_scdwid : Convert.ToString(ObjSbsc["sbsc_scdwid"]));
                if (!string.IsNullOrEmpty(model.sbsc_scdwid))
                {
                    UnitCode dm = DataAccess.OrgUnitLogic.GetModel(modelJbzl.yhid, model.sbsc_scdwid);
                    if (dm != null)
                        model.sbsc_scdwmc = dm.mc;
                }
                else
                {
                    model.sbsc_scdwmc = (ObjSbsc["sbsc_scdwmc"] == null ? model.sbsc_scdwmc : string.IsNullOrEmpty(ObjSbsc["sbsc_scdwmc"].ToString()) ? model.sbsc_scdwmc : Convert.ToString(ObjSbsc["sbsc_scdwmc"])); //检查单位名称
                }
                //检查结果//HIV检测结果
                model.sbsc_hiv_jg = (ObjSbsc["sbsc_hiv_jg"] == null || string.IsNullOrEmpty(ObjSbsc["sbsc_hiv_jg"].ToString())) ? model.sbsc_hiv_jg : Convert.ToString(ObjSbsc["sbsc_hiv_jg"].ToString());
                model.sbsc_tp_jg = (ObjSbsc["sbsc_tp_jg"] == null || string.IsNullOrEmpty(ObjSbsc["sbsc_tp_jg"].ToString())) ? model.sbsc_tp_jg : Convert.ToString(ObjSbsc["sbsc_tp_jg"].ToString());//梅毒检查结果
                model.sbsc_hbsag = (ObjSbsc["sbsc_hbsag"] == null || string.IsNullOrEmpty(ObjSbsc["sbsc_hbsag"].ToString())) ? model.sbsc_hbsag : Convert.ToString(ObjSbsc["sbsc_hbsag"].ToString());//乙型肝炎病毒表面抗原
                model.sbsc_hbsab = (ObjSbsc["sbsc_hbsab"] == null || string.IsNullOrEmpty(ObjSbsc["sbsc_hbsab"].ToString())) ? model.sbsc_hbsab : Convert.ToString(ObjSbsc["sbsc_hbsab"].ToString());//乙型肝炎病毒表面抗体
                model.sbsc_hbeag = (ObjSbsc["sbsc_hbeag"] == null || string.IsNullOrEmpty(ObjSbsc["sbsc_hbeag"].ToString())) ? model.sbsc_hbeag : Convert.ToString(ObjSbsc["sbsc_hbeag"].ToString());//乙型肝炎病毒e抗原
                model.sbsc_hbeab = (ObjSbsc["sbsc_hbeab"] == null || string.IsNullOrEmpty(ObjSbsc["sbsc_hbeab"].ToString())) ? model.sbsc_hbeab : Convert.ToString(ObjSbsc["sbsc_hbeab"].ToString());//乙型肝炎病毒e抗体
                model.sbsc_hbcab = (ObjSbsc["sbsc_hbcab"] == null || string.IsNullOrEmpty(ObjSbsc["sbsc_hbcab"].ToString())) ? model.sbsc_hbcab : Convert.ToString(ObjSbsc["sbsc_hbcab"].ToString());//乙型肝炎病毒核心抗体
                // Unlike the result texts, each positive flag is set explicitly: a missing or
                // empty value clears it, and any other text must parse as a boolean.
                model.sbsc_hiv_yxqz = ObjSbsc["sbsc_hiv_yxqz"] != null && (string.IsNullOrEmpty(ObjSbsc["sbsc_hiv_yxqz"].ToString()) ? false : Convert.ToBoolean(ObjSbsc["sbsc_hiv_yxqz"].ToString()));
                model.sbsc_tp_yxqz = ObjSbsc["sbsc_tp_yxqz"] != null && (string.IsNullOrEmpty(ObjSbsc["sbsc_tp_yxqz"].ToString()) ? false : Convert.ToBoolean(ObjSbsc["sbsc_tp_yxqz"].ToString()));
                model.sbsc_yg_yxqz = ObjSbsc["sbsc_yg_yxqz"] != null && (string.IsNullOrEmpty(ObjSbsc["sbsc_yg_yxqz"].ToString()) ? false : Convert.ToBoolean(ObjSbsc["sbsc_yg_yxqz"].ToString()));
                // This branch writes immediately through Update, with no statement list, log row
                // or husband data.
                DataAccess.AdmissionRecordLogic.Update(model);
            }
            else
            {
                //丈夫的信息
                Data2.PartnerPersonalInfo arModel = null;
                // The partner is the record linked by fn_grid with relation 妻子 (wife), matching
                // how jbzlSaveCallBack writes husbands; with no match, arModel is passed on as
                // null.
                List<Data2.PartnerPersonalInfo> arModelList = DataAccess.bSjfybjgrxxar.GetModelFilter(modelJbzl.yhid, " and fn_grid='" + SqlEscape(modelJbzl.grid) + "' and fn_gx='妻子'");
                if (arModelList.Count > 0)
                {
                    arModel = arModelList[0];
                }

                // sbscSave queues the wife's and husband's screening statements into s; the base
                // record update follows, and all of them run in one transaction.
                sbscSave(ObjSbsc, ObjSbscHusband, modelJbzl, modelJbqk, arModel, s);
                s.Add(DataAccess.CaseFileRepository.UpdateSql(modelJbzl));
                DbHelper.ExecuteSqlTran(s);
            }

            // The reply has the same shape as jbzlSaveCallBack's: msg, personid holding grid, and
            // daid holding ycfid.
            JObject status = new JObject();
            status.Add("msg", "三病筛查数据写入完成");
            status.Add("personid", modelJbzl.grid);
            status.Add("daid", modelJbzl.ycfid);
            return status;
        }
        #endregion

        #endregion
    }
}
