/*
 * Creates, updates and soft-deletes catheter assessment records (sj_ycf_ck_pgb_dg) tied to an
 * admission record, using values read from the current HttpRequest. pgbDgSave loads a record by
 * dgid or builds a new one from the admission record and the operator, then pbgDgWriteModel copies
 * the request fields onto it. Nothing in these two methods issues a save; the caller gets the
 * model back, and the out flag says whether it is new. dgpgDelete checks permission, discharge
 * state, assessor identity and the current assessment, then marks the record deleted and clears
 * the admission's catheter summary in a single ExecuteSqlTran call. All methods share the request,
 * the operator and the status code and message set up by the constructor.
 */
using System;
using System.Collections;
using System.Web;
using System.Text;
using JDBGeneral;
using JGeneral;
using eroStandComm;
using Data2;
using DataAccess;

namespace AppYcf
{
    /// <summary>
    /// 导管评估表
    /// </summary>
    public class CatheterAssessment
    {
        //客户端传入的参数
        private loginCzy Czy;
        /// <summary>
        /// Every field read by the write and delete methods comes through this request's indexer,
        /// which searches query string, form, cookies and server variables.
        /// </summary>
        private HttpRequest requst;
        private StringBuilder _json = new StringBuilder();
        private string strCode = string.Empty;
        private string strMsg = string.Empty;


        //构造函数
        public CatheterAssessment(HttpRequest res, Object _Czy)
        {
            requst = res;
            // Failure is the default: only the successful delete path sets 200, so other outcomes
            // return 400 unless AppCheckOperator rewrites the code through its ref argument.
            strCode = JGeneral.StatusCode._400;
            strMsg = string.Empty;
            // A caller that already holds the logged-in operator passes it in; otherwise the
            // operator is loaded from the czyid and czy_ksid request values.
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
        /// 导管表
        /// </summary>
        public sj_ycf_ck_pgb_dg pgbDgSave(AdmissionRecord rydj,string dgid,out bool b)
        {
            b = false;
            // A null result means no record matches dgid for this yhid, and a new one is built.
            sj_ycf_ck_pgb_dg model = bSjycfckpgbdg.GetModel(Czy.yhid, dgid);
            if (model == null)
            {
                // b lets the caller tell a newly built model from one loaded from storage.
                b = true;
                model = new sj_ycf_ck_pgb_dg();
                model.yhid = Czy.yhid;
                // The new id comes from the operator's dwid. ckid, pgid and grid link the record
                // to the admission record, and dgpgDelete later compares pgid against it.
                model.dgid = JImportData.GetTableid(Czy.dwid);
                model.ckid = rydj.ckid;
                model.pgid = rydj.pgid;
                model.grid = rydj.grid;
                model.dwid = Czy.dwid;
                // zt 0 marks a live record; dgpgDelete sets it to 1 instead of removing the row.
                model.zt = 0;
            }
            // Request values are applied to new and existing models alike, so any field the
            // request supplies overwrites the stored one.
            pbgDgWriteModel(model);
            return model;
        }

        /// <summary>
        /// 更新导管表
        /// </summary>
        public void pbgDgWriteModel(sj_ycf_ck_pgb_dg model)
        {
            // A field the request leaves out keeps its stored value. The dates and the score also
            // keep it on an empty string, while the text fields accept an empty string as the new
            // value. A non-numeric dg_pgzf makes Convert.ToInt32 throw.
            model.dg_pgrq = (requst["dg_pgrq"] != null && !string.IsNullOrEmpty(requst["dg_pgrq"])) ? JGeneral.JString.GMTToLocal(requst["dg_pgrq"]):model.dg_pgrq;
            model.dg_pgzf = (requst["dg_pgzf"] != null && !string.IsNullOrEmpty(requst["dg_pgzf"])) ? Convert.ToInt32(requst["dg_pgzf"]) : model.dg_pgzf;
            model.dg_pgdj = requst["dg_pgdj"] != null ? Convert.ToString(requst["dg_pgdj"]) : model.dg_pgdj;
            model.dg_pgysid = requst["dg_pgysid"] != null ? Convert.ToString(requst["dg_pgysid"]) : model.dg_pgysid;
            // The assessor name is looked up from the assessor id, which may be unchanged; when no
            // staff record matches, dg_pgys keeps its previous value.
            StaffCode rydm = StaffCodeLogic.GetModel(Czy.yhid, model.dg_pgysid);
            if (rydm != null)
            {
                model.dg_pgys = rydm.xm;
            }
            // Each group (IDG, IIDG, IIIDG, YS, QT) is touched only when its request value is
            // non-empty, so a group that is left out keeps its stored flags.
            if (!string.IsNullOrEmpty(requst["IDG"]))
            {
                // The exact value '无' sets the group flag to 0 and resets every item. Any other
                // value is searched by substring, and each item found scores 3. For example,
                // '气管插管,胸腔引流管' sets dg_I_qgcg and dg_I_xqylg to 3, and the other items and dg_I to
                // the default.
                switch (requst["IDG"])
                {
                    case "无":
                        model.dg_I = 0;
                        model.dg_I_qgcg = DefaultValue.DefaultValueForInt;
                        model.dg_I_qgqktg = DefaultValue.DefaultValueForInt;
                        model.dg_I_tg = DefaultValue.DefaultValueForInt;
                        model.dg_I_nsylg = DefaultValue.DefaultValueForInt;
                        model.dg_I_xqylg = DefaultValue.DefaultValueForInt;
                        model.dg_I_bdg = DefaultValue.DefaultValueForInt;
                        model.dg_I_txg = DefaultValue.DefaultValueForInt;
                        break;
                    default:
                        model.dg_I = DefaultValue.DefaultValueForInt;
                        model.dg_I_qgcg = requst["IDG"].IndexOf("气管插管") > -1 ? 3 : DefaultValue.DefaultValueForInt;
                        model.dg_I_qgqktg = requst["IDG"].IndexOf("气管切开套管") > -1 ? 3 : DefaultValue.DefaultValueForInt;
                        model.dg_I_nsylg = requst["IDG"].IndexOf("脑室引流管") > -1 ? 3 : DefaultValue.DefaultValueForInt;
                        model.dg_I_tg = requst["IDG"].IndexOf("T管") > -1 ? 3 : DefaultValue.DefaultValueForInt;
                        model.dg_I_bdg = requst["IDG"].IndexOf("鼻胆管") > -1 ? 3 : DefaultValue.DefaultValueForInt;
                        model.dg_I_xqylg = requst["IDG"].IndexOf("胸腔引流管") > -1 ? 3 : DefaultValue.DefaultValueForInt;
                        model.dg_I_txg = requst["IDG"].IndexOf("透析管") > -1 ? 3 : DefaultValue.DefaultValueForInt;
                        break;
                }
            }
            if (!string.IsNullOrEmpty(requst["IIDG"]))
            {
                // Same pattern as the IDG group, but each matched item scores 2.
                switch (requst["IIDG"])
                {
                    case "无":
                        model.dg_II = 0;
                        model.dg_II_sqelg = DefaultValue.DefaultValueForInt;
                        model.dg_II_zlg = DefaultValue.DefaultValueForInt;
                        model.dg_II_fqylg = DefaultValue.DefaultValueForInt;
                        model.dg_II_sjmg = DefaultValue.DefaultValueForInt;
                        break;
                    default:
                        model.dg_II = DefaultValue.DefaultValueForInt;
                        model.dg_II_sqelg = requst["IIDG"].IndexOf("三腔二囊管") > -1 ? 2 : DefaultValue.DefaultValueForInt;
                        model.dg_II_zlg = requst["IIDG"].IndexOf("造瘘管") > -1 ? 2 : DefaultValue.DefaultValueForInt;
                        model.dg_II_fqylg = requst["IIDG"].IndexOf("腹腔引流管") > -1 ? 2 : DefaultValue.DefaultValueForInt;
                        model.dg_II_sjmg = requst["IIDG"].IndexOf("深静脉管") > -1 ? 2 : DefaultValue.DefaultValueForInt;
                        break;
                }
            }
            if (!string.IsNullOrEmpty(requst["IIIDG"]))
            {
                // Same pattern again, with each matched item scoring 1.
                switch (requst["IIIDG"])
                {
                    case "无":
                        model.dg_III = 0;
                        model.dg_III_dng = DefaultValue.DefaultValueForInt;
                        model.dg_III_tgz = DefaultValue.DefaultValueForInt;
                        model.dg_III_wg = DefaultValue.DefaultValueForInt;
                        model.dg_III_yqg = DefaultValue.DefaultValueForInt;
                        break;
                    default:
                        model.dg_III = DefaultValue.DefaultValueForInt;
                        model.dg_III_dng = requst["IIIDG"].IndexOf("导尿管") > -1 ? 1 : DefaultValue.DefaultValueForInt;
                        model.dg_III_tgz = requst["IIIDG"].IndexOf("套管针") > -1 ? 1 : DefaultValue.DefaultValueForInt;
                        model.dg_III_wg = requst["IIIDG"].IndexOf("胃管") > -1 ? 1 : DefaultValue.DefaultValueForInt;
                        model.dg_III_yqg = requst["IIIDG"].IndexOf("氧气管") > -1 ? 1 : DefaultValue.DefaultValueForInt;
                        break;
                }
            }
            if (!string.IsNullOrEmpty(requst["YS"]))
            {
                // The exact value '正常' sets dg_ys to 0 and resets both items. Otherwise '烦躁'
                // scores 4 and '不清' scores 3, so a value containing both sets both fields.
                switch (requst["YS"])
                {
                    case "正常":
                        model.dg_ys = 0;
                        model.dg_ys_fz = DefaultValue.DefaultValueForInt;
                        model.dg_ys_bq = DefaultValue.DefaultValueForInt;
                        break;
                    default:
                        model.dg_ys = DefaultValue.DefaultValueForInt;
                        model.dg_ys_fz = requst["YS"].IndexOf("烦躁") > -1 ? 4 : DefaultValue.DefaultValueForInt;
                        model.dg_ys_bq = requst["YS"].IndexOf("不清") > -1 ? 3 : DefaultValue.DefaultValueForInt;
                        break;
                }

            }
            if (!string.IsNullOrEmpty(requst["QT"]))
            {
                // The exact value '无' resets the group. Otherwise each substring found scores 2.
                switch (requst["QT"])
                {
                    case "无":
                        model.dg_qt = 0;
                        model.dg_qt_ye = DefaultValue.DefaultValueForInt;
                        model.dg_qt_bph = DefaultValue.DefaultValueForInt;
                        model.dg_qt_zxbg = DefaultValue.DefaultValueForInt;
                        break;
                    default:
                        model.dg_qt = DefaultValue.DefaultValueForInt;
                        model.dg_qt_ye = requst["QT"].IndexOf("烦躁") > -1 ? 2 : DefaultValue.DefaultValueForInt;
                        model.dg_qt_bph = requst["QT"].IndexOf("不清") > -1 ? 2 : DefaultValue.DefaultValueForInt;
                        model.dg_qt_zxbg = requst["QT"].IndexOf("有自行拔管史") > -1 ? 2 : DefaultValue.DefaultValueForInt;
                        break;
                }

            }
            model.dg_pgrq_xc = (requst["dg_pgrq_xc"] != null && !string.IsNullOrEmpty(requst["dg_pgrq_xc"])) ? JGeneral.JString.GMTToLocal(requst["dg_pgrq_xc"]) : model.dg_pgrq_xc;
            model.dg_yfxg = requst["dg_yfxg"] != null ? Convert.ToString(requst["dg_yfxg"]) : model.dg_yfxg;
            // Stamped on every write, whether or not any field changed.
            model.last_modified = System.DateTime.Now;
        }

        /// <summary>
        /// 导管风险评估表删除
        /// </summary>
        public string dgpgDelete()
        {
            try
            {
                ArrayList cmdList = new ArrayList();
                // AppCheckOperator decides whether this operator may delete from sj_ycf_ck_fxpg.
                // When it returns false, the response carries whatever code and message it left in
                // the ref arguments.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_fxpg", "delete", ref strCode, ref strMsg))
                {
                    // The record id comes from the dgid request value; when nothing matches, the
                    // response is the not-found message with code 400.
                    sj_ycf_ck_pgb_dg model = bSjycfckpgbdg.GetModel(Czy.yhid, requst["dgid"]);
                    if (model != null)
                    {
                        AdmissionRecord rydjmodel = AdmissionRecordLogic.GetModel(Czy.yhid, model.ckid);
                        if (rydjmodel != null)
                        {
                            // Three guards run in order, and each returns 400 at once: the patient
                            // is discharged (cy); the operator's ryid is not the record's assessor
                            // id; or the record's pgid no longer equals the admission's pgid,
                            // meaning it belongs to an earlier assessment.
                            if (rydjmodel.cy == true)
                            {
                                strMsg = "病人已出院,不能删除数据";
                                return JGeneral.JString.CallBackCode(JGeneral.StatusCode._400, strMsg, "data", _json.ToString().TrimEnd(','));
                            }
                            else
                            {
                                if (model.dg_pgysid != Czy.ryid)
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
                                        // The log statement is built before zt and last_modified
                                        // change.
                                        cmdList.Add(bRzsjycfckpgbdg.WrieteRzSql(model, Czy, "delete", "导管风险评估记录删除"));
                                        // Soft delete: the row stays, with zt set to 1.
                                        model.zt = 1;
                                        model.last_modified = DateTime.Now;
                                        cmdList.Add(bSjycfckpgbdg.UpdateSql(model));
                                        // The admission record is logged and then its catheter
                                        // flag, total and level are cleared, so it no longer
                                        // reports a catheter assessment.
                                        cmdList.Add(bRzsjycfckrydj.WrieteRzSql(rydjmodel, Czy, "delete", "导管风险评估记录删除"));
                                        rydjmodel.dg_fxpg = false;
                                        rydjmodel.dg_fxpg_zf = DefaultValue.DefaultValueForInt;
                                        rydjmodel.dg_fxpg_dj = string.Empty;
                                        cmdList.Add(AdmissionRecordLogic.UpdateSql(rydjmodel));
                                        // All four statements go to ExecuteSqlTran together. If it
                                        // throws, the catch reports the exception and strCode
                                        // keeps its earlier value.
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
                // The exception message passes through ReplaceAll before it is returned to the
                // client.
                strMsg = JGeneral.JString.ReplaceAll(e.Message.ToString());
            }
            // Reached on success, on a failed permission check and on both not-found branches;
            // code and message come from the shared fields.
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
    }
}
