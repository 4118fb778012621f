/*
 * Creates or loads T assessment records (sj_ycf_ck_pgb_tt) tied to an admission record and fills
 * them from request fields, reducing the TT value to a single level from T1 to T10; it also
 * soft-deletes them. pgbTtSave finds the record by ttid or builds a new one, then pbgTtWriteModel
 * applies the request. Nothing here saves the model, and the out flag tells the caller whether it
 * is new. ttDelete checks permission, discharge state, the assessor and the current assessment,
 * then sends all its changes to one ExecuteSqlTran call.
 */
using System;
using System.Web;
using System.Text;
using System.Collections;
using JDBGeneral;
using JGeneral;
using eroStandComm;
using Data2;
using DataAccess;

namespace AppYcf
{
    //T管评估表
    public class TemperatureAssessment
    {
        //客户端传入的参数
        private loginCzy Czy;
        private HttpRequest requst;
        StringBuilder _json = new StringBuilder();
        private string strCode = string.Empty;
        private string strMsg = string.Empty;


        //构造函数
        public TemperatureAssessment(HttpRequest res, Object _Czy)
        {
            requst = res;
            // Only a successful delete replaces this failure code with 200, unless
            // AppCheckOperator rewrites it through its ref argument.
            strCode = JGeneral.StatusCode._400;
            strMsg = string.Empty;
            if (_Czy != null)
            {
                Czy = (loginCzy)_Czy;
            }
            else
            {
                Czy = DataAccess.bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }
        }

        public sj_ycf_ck_pgb_tt pgbTtSave(AdmissionRecord rydj, string ttid,out bool b)
        {
            b = false;
            // A null result means no record matches ttid for this yhid; b is then set so the
            // caller knows the model is new.
            sj_ycf_ck_pgb_tt model = bSjycfckpgbtt.GetModel(Czy.yhid, ttid);
            if (model == null)
            {
                b = true;
                model = new sj_ycf_ck_pgb_tt();
                model.yhid = Czy.yhid;
                // The new id comes from the operator's dwid; ckid, grid and pgid link the record
                // to the admission record, and ttDelete checks pgid against it.
                model.ttid = JImportData.GetTableid(Czy.dwid);
                model.ckid = rydj.ckid;
                model.grid = rydj.grid;
                model.pgid = rydj.pgid;
                model.dwid = Czy.dwid;
                model.zt = 0;
            }         
            // Request values are applied to new and existing models alike.
            pbgTtWriteModel(model);
            return model;
        }

        public void pbgTtWriteModel(sj_ycf_ck_pgb_tt model)
        {
            // A field the request leaves out keeps its stored value; the dates and the score also
            // keep it on an empty string.
            model.tt_pgrq = (requst["tt_pgrq"] != null && !string.IsNullOrEmpty(requst["tt_pgrq"])) ? JGeneral.JString.GMTToLocal(requst["tt_pgrq"]) : model.tt_pgrq;
            model.tt_pgzf = (requst["tt_pgzf"] != null && !string.IsNullOrEmpty(requst["tt_pgzf"])) ? Convert.ToInt32(requst["tt_pgzf"]) : model.tt_pgzf;
            model.tt_pgdj = requst["tt_pgdj"] != null ? Convert.ToString(requst["tt_pgdj"]) : model.tt_pgdj;
            model.tt_pgysid = requst["tt_pgysid"] != null ? Convert.ToString(requst["tt_pgysid"]) : model.tt_pgysid;
            // When no staff record matches the assessor id, tt_pgys keeps its previous name.
            StaffCode rydm = StaffCodeLogic.GetModel(Czy.yhid, model.tt_pgysid);
            if (rydm != null)
            {
                model.tt_pgys = rydm.xm;
            }
            // All eleven level fields are reset on every write, so an empty or unmatched TT leaves
            // every level at the default instead of the stored one.
            model.tt_T0 = DefaultValue.DefaultValueForInt;
            model.tt_T1 = DefaultValue.DefaultValueForInt;
            model.tt_T2 = DefaultValue.DefaultValueForInt;
            model.tt_T3 = DefaultValue.DefaultValueForInt;
            model.tt_T4 = DefaultValue.DefaultValueForInt;
            model.tt_T5 = DefaultValue.DefaultValueForInt;
            model.tt_T6 = DefaultValue.DefaultValueForInt;
            model.tt_T7 = DefaultValue.DefaultValueForInt;
            model.tt_T8 = DefaultValue.DefaultValueForInt;
            model.tt_T9 = DefaultValue.DefaultValueForInt;
            model.tt_T10 = DefaultValue.DefaultValueForInt;

            if (!string.IsNullOrEmpty(requst["TT"]))
            {
                // Only one level is set. Checking from T10 downward stops 'T10' from matching
                // 'T1', and the highest level present wins. For example, 'T3,T7' sets only tt_T7,
                // to 7.
                if (requst["TT"].IndexOf("T10") > -1)
                {
                    model.tt_T10 = 10;
                }
                else if (requst["TT"].IndexOf("T9") > -1)
                {
                    model.tt_T9 = 9;
                }
                else if (requst["TT"].IndexOf("T8") > -1)
                {
                    model.tt_T8 = 8;
                }
                else if (requst["TT"].IndexOf("T7") > -1)
                {
                    model.tt_T7 = 7;
                }
                else if (requst["TT"].IndexOf("T6") > -1)
                {
                    model.tt_T6 = 6;
                }
                else if (requst["TT"].IndexOf("T5") > -1)
                {
                    model.tt_T5 = 5;
                }
                else if (requst["TT"].IndexOf("T4") > -1)
                {
                    model.tt_T4 = 4;
                }
                else if (requst["TT"].IndexOf("T3") > -1)
                {
                    model.tt_T3 = 3;
                }
                else if (requst["TT"].IndexOf("T2") > -1)
                {
                    model.tt_T2 = 2;
                }
                else if (requst["TT"].IndexOf("T1") > -1)
                {
                    model.tt_T1 = 1;
                }
            }
            // bzsm keeps its stored value when the request leaves it out, but accepts an empty
            // string.
            model.bzsm = requst["bzsm"] != null ? Convert.ToString(requst["bzsm"]) : model.bzsm;
            model.tt_pgrq_xc = (requst["tt_pgrq_xc"] != null && !string.IsNullOrEmpty(requst["tt_pgrq_xc"])) ? JGeneral.JString.GMTToLocal(requst["tt_pgrq_xc"]) : model.tt_pgrq_xc;
            model.last_modified = System.DateTime.Now;
        }

        /// <summary>
        /// T管风险评估表删除
        /// </summary>
        public string ttDelete()
        {
            try
            {
                ArrayList cmdList = new ArrayList();
                // When the permission check fails, the response carries the code and message it
                // set.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_fxpg", "delete", ref strCode, ref strMsg))
                {
                    sj_ycf_ck_pgb_tt model = bSjycfckpgbtt.GetModel(Czy.yhid, requst["ttid"]);
                    if (model != null)
                    {
                        AdmissionRecord rydjmodel = AdmissionRecordLogic.GetModel(Czy.yhid, model.ckid);
                        if (rydjmodel != null)
                        {
                            // Guards run in order, and each returns 400: discharged patient, an
                            // operator who is not the assessor, or a pgid that differs from the
                            // admission's current one.
                            if (rydjmodel.cy == true)
                            {
                                strMsg = "病人已出院,不能删除数据";
                                return JGeneral.JString.CallBackCode(JGeneral.StatusCode._400, strMsg, "data", _json.ToString().TrimEnd(','));
                            }
                            else
                            {
                                if (model.tt_pgysid != Czy.ryid)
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
                                        // The log entry is built first; then the record is
                                        // soft-deleted by setting zt to 1.
                                        cmdList.Add(bRzsjycfckpgbtt.WrieteRzSql(model, Czy, "delete", "评估记录删除"));
                                        model.zt = 1;
                                        model.last_modified = DateTime.Now;
                                        cmdList.Add(bSjycfckpgbtt.UpdateSql(model));                              
                                        // The admission's tt flag, total and level are cleared
                                        // after it is logged.
                                        cmdList.Add(bRzsjycfckrydj.WrieteRzSql(rydjmodel, Czy, "delete", "VTE风险评估记录删除"));
                                        rydjmodel.tt_fxpg = false;
                                        rydjmodel.tt_fxpg_zf = DefaultValue.DefaultValueForInt;
                                        rydjmodel.tt_fxpg_dj = string.Empty;
                                        cmdList.Add(AdmissionRecordLogic.UpdateSql(rydjmodel));
                                        // The record update, the admission update and both log
                                        // statements are sent in one ExecuteSqlTran call.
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
                strMsg = JGeneral.JString.ReplaceAll(e.Message.ToString());
            }
            // Also returned after a failed permission check, a not-found record or an exception,
            // using whatever code and message the shared fields hold.
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
    }
}
