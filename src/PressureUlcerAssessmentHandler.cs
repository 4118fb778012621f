/*
 * Saves and deletes pressure-ulcer risk assessment records from the fields of one HTTP request.
 * The constructor settles the operator, either from the passed object or by loading it from the
 * request's czyid and czy_ksid. pgbYcSave finds the record for ycid or seeds a new one from the
 * admission record, then pbgYcWriteModel overlays the request values; nothing is saved there.
 * ycDelete checks permission and business rules, then soft-deletes in one transaction. strCode and
 * strMsg hold the result: they start as _400 and become _200 only after a successful delete.
 */
using Data2;
using System;
using System.Collections;
using System.Text;
using System.Web;
using JDBGeneral;
using JGeneral;
using eroStandComm;

namespace AppYcf
{
    public class PressureUlcerAssessmentHandler
    {
        private loginCzy Czy;
        private HttpRequest requst;
        private string strCode = string.Empty;
        private string strMsg = string.Empty;
        StringBuilder _json = new StringBuilder();
        // 构造函数
        public PressureUlcerAssessmentHandler(HttpRequest res, object _Czy)
        {
            requst = res;
            strCode = StatusCode._400;
            strMsg = string.Empty;
            // A non-null session object is cast directly; otherwise the operator is loaded from
            // request parameters, so one of the two must be present.
            if (_Czy != null)
            {
                Czy = (loginCzy)_Czy;
            }
            else
            {
                Czy = DataAccess.bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }



        }

        /// <summary>
        /// 压疮风险评估保存
        /// </summary>
        /// <param name="rydj"></param>
        /// <param name="ycid"></param>
        /// <returns></returns>
        public sj_ycf_ck_pgb_yc pgbYcSave(AdmissionRecord rydj, string ycid, out bool b)
        {
            // b tells the caller whether the returned model is new (true) or was loaded (false),
            // so the caller can choose between insert and update.
            b = false;
            sj_ycf_ck_pgb_yc model = DataAccess.bSjycfckpgbyc.GetModel(Czy.yhid, ycid);
            if (model == null)
            {
                b = true;  //新增
                model = new sj_ycf_ck_pgb_yc();
                model.yhid = Czy.yhid;
                // A fresh ycid is generated from the operator's dwid; the other keys are copied
                // from the admission record so the new assessment links to it.
                model.ycid = JImportData.GetTableid(Czy.dwid);
                model.ckid = rydj.ckid;
                model.grid = rydj.grid;
                model.pgid = rydj.pgid;
                model.dwid = Czy.dwid;
                model.zt = 0; //正常

            }
            // New and existing models both get the request values; this method returns the model
            // without persisting it.
            pbgYcWriteModel(model);
            return model;
        }


        public void pbgYcWriteModel(sj_ycf_ck_pgb_yc model)
        {
            // A field missing from the request (null) keeps its current value. String fields take
            // an empty string as a value, so yc_pgdj="" clears the grade. Numeric, boolean and
            // date fields skip empty strings too, so yc_pgzf="" keeps the old score.
            model.yc_type = (requst["yc_type"] == null) ? model.yc_type : Convert.ToString(requst["yc_type"]);
            if (string.IsNullOrEmpty(model.yc_type))
            {
                // A missing or empty type falls back to "评估", so yc_type is never left empty.
                model.yc_type = "评估";
            }
            model.yc_pgrq = (requst["yc_pgrq"] != null && !string.IsNullOrEmpty(requst["yc_pgrq"])) ? JString.GMTToLocal(requst["yc_pgrq"]) : model.yc_pgrq;  //日期用这样的办法取值
            // Convert.ToInt32 throws on non-numeric text such as "abc", and nothing in this method
            // catches it.
            model.yc_pgzf = (requst["yc_pgzf"] != null && !string.IsNullOrEmpty(requst["yc_pgzf"])) ? Convert.ToInt32(requst["yc_pgzf"]) : model.yc_pgzf;
            model.yc_pgdj = (requst["yc_pgdj"] == null) ? model.yc_pgdj : Convert.ToString(requst["yc_pgdj"]);
            model.yc_nmyc = (requst["yc_nmyc"] != null && !string.IsNullOrEmpty(requst["yc_nmyc"])) ? Convert.ToBoolean(requst["yc_nmyc"]) : model.yc_nmyc;
            model.yc_nmyc_sjid = (requst["yc_nmyc_sjid"] == null) ? model.yc_nmyc_sjid : Convert.ToString(requst["yc_nmyc_sjid"]);//内蒙压疮数据来源id
            // For a new record, pgid was already copied from the admission record. The
            // yc_nmyc_sjid fallback applies only when that left it empty, and it is never
            // overwritten once set.
            if (string.IsNullOrEmpty(model.pgid)) {
                model.pgid = model.yc_nmyc_sjid;  //首次，要进行赋值
            }
            model.yc_pgysid = (requst["yc_pgysid"] == null) ? model.yc_pgysid : Convert.ToString(requst["yc_pgysid"]);
            // If no staff record matches yc_pgysid, yc_pgys keeps its previous name even though
            // the id may have changed.
            Data2.StaffCode _dmxtgldwrydm = DataAccess.StaffCodeLogic.GetModel(Czy.yhid, model.yc_pgysid);
            if (_dmxtgldwrydm != null)
            {
                model.yc_pgys = _dmxtgldwrydm.xm; //评估医生
            }

          
            model.yc_gj = (requst["yc_gj"] != null && !string.IsNullOrEmpty(requst["yc_gj"])) ? Convert.ToInt32(requst["yc_gj"]) : model.yc_gj;
            model.yc_cs = (requst["yc_cs"] != null && !string.IsNullOrEmpty(requst["yc_cs"])) ? Convert.ToInt32(requst["yc_cs"]) : model.yc_cs;
            model.yc_hd = (requst["yc_hd"] != null && !string.IsNullOrEmpty(requst["yc_hd"])) ? Convert.ToInt32(requst["yc_hd"]) : model.yc_hd;
            model.yc_kz = (requst["yc_kz"] != null && !string.IsNullOrEmpty(requst["yc_kz"])) ? Convert.ToInt32(requst["yc_kz"]) : model.yc_kz;
            model.yc_yy = (requst["yc_yy"] != null && !string.IsNullOrEmpty(requst["yc_yy"])) ? Convert.ToInt32(requst["yc_yy"]) : model.yc_yy;
            model.yc_mc = (requst["yc_mc"] != null && !string.IsNullOrEmpty(requst["yc_mc"])) ? Convert.ToInt32(requst["yc_mc"]) : model.yc_mc;
            model.yc_yc_mj = (requst["yc_yc_mj"] == null) ? model.yc_yc_mj : Convert.ToString(requst["yc_yc_mj"]);
            model.yc_gyjh = (requst["yc_gyjh"] == null) ? model.yc_gyjh : Convert.ToString(requst["yc_gyjh"]);
            model.yc_hlcs = (requst["yc_hlcs"] == null) ? model.yc_hlcs : Convert.ToString(requst["yc_hlcs"]);
            model.yc_pgrq_xc = (requst["yc_pgrq_xc"] != null && !string.IsNullOrEmpty(requst["yc_pgrq_xc"])) ? JString.GMTToLocal(requst["yc_pgrq_xc"]) : model.yc_pgrq_xc;  //日期用这样的办法取值

            // The timestamp is refreshed on every write, including when no request field changed.
            model.last_modified = DateTime.Now;
        }



        /// <summary>
        /// 压疮记录单删除
        /// </summary>
        /// <returns></returns>
        public string ycDelete()
        {
            try
            {
                ArrayList strSql = new ArrayList();
                // When permission is denied, the check fills strCode and strMsg itself, and the
                // 400 response is returned unchanged.
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_pgb_yc", "delete", ref strCode, ref strMsg))
                {
                    sj_ycf_ck_pgb_yc model = DataAccess.bSjycfckpgbyc.GetModel(Czy.yhid, requst["ycid"]);
                    if (model != null)
                    {
                        AdmissionRecord rydj = DataAccess.AdmissionRecordLogic.GetModel(Czy.yhid, model.ckid);
                        if (rydj != null)
                        {
                            // The checks run in order and stop at the first failure: discharged
                            // patient, then a different assessor (the record's yc_pgysid against
                            // the operator's ryid), then a historical assessment whose pgid no
                            // longer matches the admission's current pgid.
                            if (rydj.cy)
                            {
                                strMsg = "病人已出院,不能删除数据";  //评估的数据后需要检查评估人是否一致，否则就提示存在评估流程不能随便删除
                            }
                            else if (model.yc_pgysid != Czy.ryid)
                            {
                                strMsg = "非评估人不能删除";
                            }
                            else if (model.pgid != rydj.pgid)
                            {
                                strMsg = "历史风险评估不能删除";
                            }
                            else
                            {
                                //1.操作日志
                                strSql.Add(DataAccess.bRzsjycfckpgbyc.WrieteRzSql(model, Czy, "delete", "压疮风险评估记录删除"));
                                //2.修改压疮评估单---使用状态设置为已删除
                                model.zt = 1;
                                model.last_modified = DateTime.Now;
                                // zt=1 marks the record deleted while keeping the row.
                                strSql.Add(DataAccess.bSjycfckpgbyc.UpdateSql(model));
                                //3.修改入院登记的评估状态----
                                strSql.Add(DataAccess.bRzsjycfckrydj.WrieteRzSql(rydj, Czy, "delete", "压疮风险评估记录删除"));
                                // The admission's risk flag, score and grade are reset so it no
                                // longer shows an assessment.
                                rydj.yc_fxpg = false;
                                rydj.yc_fxpg_zf = DefaultValue.DefaultValueForInt;
                                rydj.yc_fxpg_dj = string.Empty;
                                strSql.Add(DataAccess.AdmissionRecordLogic.UpdateSql(rydj));

                                // The two log statements and two updates run in one transaction.
                                // If it throws, the catch puts the message in strMsg and the code
                                // stays _400.
                                DbHelper.ExecuteSqlTran(strSql);


                                strCode = StatusCode._200;
                                strMsg = "数删除成功";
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
                strMsg = JString.ReplaceAll(e.Message.ToString());
            }
            // Any trailing comma is stripped from the JSON fragment before it is wrapped under
            // "data" with the code and message.
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }









    }
}
