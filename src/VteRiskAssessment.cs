/*
 * Saves and soft-deletes one patient's VTE risk assessment record for the operator in `Czy`,
 * reading every input from the HTTP request passed to the constructor. `pgbVteSave` loads or
 * creates the record, then fills it through `pbgVteWriteModel`, and leaves persisting it to the
 * caller. `vteDelete` checks permission and several business rules, then writes log rows, the soft
 * delete and a reset of the admission record's VTE summary in one transaction. `strCode` and
 * `strMsg` are shared state: they start at 400 and empty, and `vteDelete` or the permission check
 * update them before `CallBackCode` builds the reply.
 */
using System;
using System.Collections;
using System.Web;
using System.Text;
using System.Text.RegularExpressions;
using JDBGeneral;
using JGeneral;
using eroStandComm;
using Data2;
using DataAccess;

namespace AppYcf
{
    //VTE评估表
    public class VteRiskAssessment
    {
        //客户端传入的参数
        private loginCzy Czy;
        /// <summary>
        /// All form fields and the ids used for lookups are read from this request on every call,
        /// so the instance serves a single request.
        /// </summary>
        private HttpRequest requst;
        /// <summary>
        /// Nothing is ever appended here, so the "data" part of every reply built by `vteDelete` is
        /// empty.
        /// </summary>
        StringBuilder _json = new StringBuilder();
        /// <summary>
        /// Starts at 400 so that any path that does not reach the success branch reports failure;
        /// `AppCheckOperator` can also overwrite it by ref.
        /// </summary>
        private string strCode = string.Empty;
        private string strMsg = string.Empty;


        //构造函数
        public VteRiskAssessment(HttpRequest res, Object _Czy)
        {
            // The request is stored before the `else` branch below reads `czyid` and `czy_ksid`
            // from it.
            requst = res;
            strCode = JGeneral.StatusCode._400;
            strMsg = string.Empty;
            if (_Czy != null)
            {
                // A non-null `_Czy` must be a `loginCzy`, or this cast throws
                // `InvalidCastException`.
                Czy = (loginCzy)_Czy;
            }
            else
            {
                Czy = DataAccess.bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }
        }

        public sj_ycf_ck_pgb_vte pgbVteSave(AdmissionRecord rydj, string vteid,out bool b)
        {
            b = false;
            // Looks up the record by the operator's `yhid` and the given `vteid`; `b` reports
            // whether a new record had to be made.
            sj_ycf_ck_pgb_vte model = bSjycfckpgbvte.GetModel(Czy.yhid, vteid);
            if (model == null)
            {
                b = true;
                model = new sj_ycf_ck_pgb_vte();
                model.yhid = Czy.yhid;
                // A new record gets a fresh id from `GetTableid` for the operator's `dwid`, not
                // the `vteid` argument.
                model.vteid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                // Links the new record to the admission, and to that admission's current `pgid`,
                // which `vteDelete` later compares against.
                model.ckid = rydj.ckid;
                model.grid = rydj.grid;
                model.pgid = rydj.pgid;
                model.dwid = Czy.dwid;
                model.zt = 0;
            }         
            // Both new and existing records get the request values written over them; nothing is
            // saved here.
            pbgVteWriteModel(model);
            return model;
        }

        public void pbgVteWriteModel(sj_ycf_ck_pgb_vte model)
        {
            // Date and score are only replaced when the request value is non-empty, while
            // `vte_pgdj` and `vte_pgysid` below accept an empty string. A non-numeric `vte_pgzf`
            // makes `Convert.ToInt32` throw `FormatException`.
            model.vte_pgrq = (requst["vte_pgrq"] != null && !string.IsNullOrEmpty(requst["vte_pgrq"])) ? JGeneral.JString.GMTToLocal(requst["vte_pgrq"]) : model.vte_pgrq;
            model.vte_pgzf = (requst["vte_pgzf"] != null && !string.IsNullOrEmpty(requst["vte_pgzf"])) ? Convert.ToInt32(requst["vte_pgzf"]) : model.vte_pgzf;
            model.vte_pgdj = requst["vte_pgdj"] != null ? Convert.ToString(requst["vte_pgdj"]) : model.vte_pgdj;
            model.vte_pgysid = requst["vte_pgysid"] != null ? Convert.ToString(requst["vte_pgysid"]) : model.vte_pgysid;
            // The evaluator name is refreshed from the staff lookup on the (possibly kept)
            // `vte_pgysid`; if no staff row is found, the old `vte_pgys` stays.
            StaffCode rydm = StaffCodeLogic.GetModel(Czy.yhid, model.vte_pgysid);
            if (rydm != null)
            {
                model.vte_pgys = rydm.xm;
            }
            // A missing or empty `WW` leaves every item field unchanged. If `WW` contains `w0`,
            // only `vte_w0` is set, and the other items keep their stored values.
            if (!string.IsNullOrEmpty(requst["WW"]))
            {
                if ((requst["WW"].IndexOf("w0") > -1))
                {
                    model.vte_w0 = 0;
                }
                else
                {
                    // Each item is found by substring search in `WW` and set to its weight (5, 3,
                    // 2 or 1) when present, or to `DefaultValueForInt` when absent. For example,
                    // "w51,w23" sets `vte_w51`=5, `vte_w23`=2 and all other items to the default.
                    model.vte_w51 = requst["WW"].IndexOf("w51") > -1 ? 5 : DefaultValue.DefaultValueForInt;
                    model.vte_w52 = requst["WW"].IndexOf("w52") > -1 ? 5 : DefaultValue.DefaultValueForInt;
                    model.vte_w53 = requst["WW"].IndexOf("w53") > -1 ? 5 : DefaultValue.DefaultValueForInt;
                    model.vte_w54 = requst["WW"].IndexOf("w54") > -1 ? 5 : DefaultValue.DefaultValueForInt;
                    model.vte_w55 = requst["WW"].IndexOf("w55") > -1 ? 5 : DefaultValue.DefaultValueForInt;
                    model.vte_w31 = requst["WW"].IndexOf("w31") > -1 ? 3 : DefaultValue.DefaultValueForInt;
                    model.vte_w32 = requst["WW"].IndexOf("w32") > -1 ? 3 : DefaultValue.DefaultValueForInt;
                    model.vte_w33 = requst["WW"].IndexOf("w33") > -1 ? 3 : DefaultValue.DefaultValueForInt;
                    model.vte_w34 = requst["WW"].IndexOf("w34") > -1 ? 3 : DefaultValue.DefaultValueForInt;
                    model.vte_w35 = requst["WW"].IndexOf("w35") > -1 ? 3 : DefaultValue.DefaultValueForInt;
                    model.vte_w36 = requst["WW"].IndexOf("w36") > -1 ? 3 : DefaultValue.DefaultValueForInt;
                    model.vte_w37 = requst["WW"].IndexOf("w37") > -1 ? 3 : DefaultValue.DefaultValueForInt;
                    model.vte_w38 = requst["WW"].IndexOf("w38") > -1 ? 3 : DefaultValue.DefaultValueForInt;
                    model.vte_w39 = requst["WW"].IndexOf("w39") > -1 ? 3 : DefaultValue.DefaultValueForInt;
                    model.vte_w21 = requst["WW"].IndexOf("w21") > -1 ? 2 : DefaultValue.DefaultValueForInt;
                    model.vte_w22 = requst["WW"].IndexOf("w22") > -1 ? 2 : DefaultValue.DefaultValueForInt;
                    model.vte_w23 = requst["WW"].IndexOf("w23") > -1 ? 2 : DefaultValue.DefaultValueForInt;
                    model.vte_w24 = requst["WW"].IndexOf("w24") > -1 ? 2 : DefaultValue.DefaultValueForInt;
                    model.vte_w25 = requst["WW"].IndexOf("w25") > -1 ? 2 : DefaultValue.DefaultValueForInt;
                    model.vte_w26 = requst["WW"].IndexOf("w26") > -1 ? 2 : DefaultValue.DefaultValueForInt;
                    model.vte_w27 = requst["WW"].IndexOf("w27") > -1 ? 2 : DefaultValue.DefaultValueForInt;
                    model.vte_w28 = requst["WW"].IndexOf("w28") > -1 ? 2 : DefaultValue.DefaultValueForInt;
                    // A plain `IndexOf("w11")` would also hit `w110` to `w117`, so the regex
                    // requires that no digit follows. For example, "w112" leaves `vte_w11` at the
                    // default but sets `vte_w112`=1.
                    model.vte_w11 = Regex.IsMatch(requst["WW"], "w11(?!\\d)") ? 1 : DefaultValue.DefaultValueForInt;
                    model.vte_w12 = requst["WW"].IndexOf("w12") > -1 ? 1 : DefaultValue.DefaultValueForInt;
                    model.vte_w13 = requst["WW"].IndexOf("w13") > -1 ? 1 : DefaultValue.DefaultValueForInt;
                    model.vte_w14 = requst["WW"].IndexOf("w14") > -1 ? 1 : DefaultValue.DefaultValueForInt;
                    model.vte_w15 = requst["WW"].IndexOf("w15") > -1 ? 1 : DefaultValue.DefaultValueForInt;
                    model.vte_w16 = requst["WW"].IndexOf("w16") > -1 ? 1 : DefaultValue.DefaultValueForInt;
                    model.vte_w17 = requst["WW"].IndexOf("w17") > -1 ? 1 : DefaultValue.DefaultValueForInt;
                    model.vte_w18 = requst["WW"].IndexOf("w18") > -1 ? 1 : DefaultValue.DefaultValueForInt;
                    model.vte_w19 = requst["WW"].IndexOf("w19") > -1 ? 1 : DefaultValue.DefaultValueForInt;
                    model.vte_w110 = requst["WW"].IndexOf("w110") > -1 ? 1 : DefaultValue.DefaultValueForInt;
                    model.vte_w111 = requst["WW"].IndexOf("w111") > -1 ? 1 : DefaultValue.DefaultValueForInt;
                    model.vte_w112 = requst["WW"].IndexOf("w112") > -1 ? 1 : DefaultValue.DefaultValueForInt;
                    model.vte_w113 = requst["WW"].IndexOf("w113") > -1 ? 1 : DefaultValue.DefaultValueForInt;
                    model.vte_w114 = requst["WW"].IndexOf("w114") > -1 ? 1 : DefaultValue.DefaultValueForInt;
                    model.vte_w115 = requst["WW"].IndexOf("w115") > -1 ? 1 : DefaultValue.DefaultValueForInt;
                    model.vte_w116 = requst["WW"].IndexOf("w116") > -1 ? 1 : DefaultValue.DefaultValueForInt;
                    model.vte_w117 = requst["WW"].IndexOf("w117") > -1 ? 1 : DefaultValue.DefaultValueForInt;
                }
            }
            // `bzsm`, like `vte_pgdj`, is overwritten whenever the key exists, including with an
            // empty string.
            model.bzsm = requst["bzsm"] != null ? Convert.ToString(requst["bzsm"]) : model.bzsm;
            model.vte_pgrq_xc = (requst["vte_pgrq_xc"] != null && !string.IsNullOrEmpty(requst["vte_pgrq_xc"])) ? JGeneral.JString.GMTToLocal(requst["vte_pgrq_xc"]) : model.vte_pgrq_xc;
            // The timestamp is updated on every write, even if the request changed no field.
            model.last_modified = System.DateTime.Now;
        }

        /// <summary>
        /// VTE风险评估表删除
        /// </summary>
        public string vteDelete()
        {
            try
            {
                ArrayList cmdList = new ArrayList();
                // If the operator lacks delete permission, `AppCheckOperator` fills
                // `strCode`/`strMsg` and the method falls through to the final reply.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_pgb_vte", "delete", ref strCode, ref strMsg))
                {
                    sj_ycf_ck_pgb_vte model = bSjycfckpgbvte.GetModel(Czy.yhid, requst["vteid"]);
                    if (model != null)
                    {
                        AdmissionRecord rydjmodel = AdmissionRecordLogic.GetModel(Czy.yhid, model.ckid);
                        if (rydjmodel != null)
                        {
                            // A discharged admission, a different evaluator, or a record tied to
                            // an older `pgid` each stop the delete with code 400 before any SQL is
                            // built.
                            if (rydjmodel.cy == true)
                            {
                                strMsg = "病人已出院,不能删除数据";
                                return JGeneral.JString.CallBackCode(JGeneral.StatusCode._400, strMsg, "data", _json.ToString().TrimEnd(','));
                            }
                            else
                            {
                                if (model.vte_pgysid != Czy.ryid)
                                {
                                    strMsg = "非评估人不能删除";
                                    return JGeneral.JString.CallBackCode(JGeneral.StatusCode._400, strMsg, "data", _json.ToString().TrimEnd(','));
                                }
                                else
                                {
                                    if (model.pgid != rydjmodel.pgid)
                                    {
                                        strMsg = "历史风险评估不能删除";
                                        return JGeneral.JString.CallBackCode(JGeneral.StatusCode._400, strMsg, "data", _json.ToString().TrimEnd(','));
                                    }
                                    else
                                    {
                                        // The log SQL is built while the model still has its
                                        // pre-delete values, before `zt` and `last_modified` are
                                        // changed below.
                                        cmdList.Add(bRzsjycfckpgbvte.WrieteRzSql(model, Czy, "delete", "VTE风险评估记录删除"));
                                        // A delete only sets `zt` to 1; the row itself is kept.
                                        model.zt = 1;
                                        model.last_modified = DateTime.Now;
                                        cmdList.Add(bSjycfckpgbvte.UpdateSql(model));
                                        cmdList.Add(bRzsjycfckrydj.WrieteRzSql(rydjmodel, Czy, "delete", "VTE风险评估记录删除"));
                                        // Clears the admission's VTE summary flag, score and grade
                                        // so that it no longer shows a current assessment.
                                        rydjmodel.vte_fxpg = false;
                                        rydjmodel.vte_fxpg_zf = DefaultValue.DefaultValueForInt;
                                        rydjmodel.vte_fxpg_dj = string.Empty;
                                        cmdList.Add(AdmissionRecordLogic.UpdateSql(rydjmodel));
                                        // All four statements run in one transaction, and
                                        // `strCode` only becomes 200 after it returns without
                                        // throwing.
                                        DbHelper.ExecuteSqlTran(cmdList);
                                        strCode = JGeneral.StatusCode._200;
                                        strMsg = "数删除成功";
                                    }
                                }
                            }
                        }
                        else
                        {
                            strMsg = "没有找到对应的入院记录";
                        }
                    }
                    else
                    {
                        strMsg = "没有找到对应的压疮评估表";
                    }

                }
            }
            catch (Exception e)
            {
                // Any exception, including one from the transaction, leaves `strCode` at its
                // earlier value and puts the processed message in `strMsg`.
                strMsg = JGeneral.JString.ReplaceAll(e.Message.ToString());
            }
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
    }
}
