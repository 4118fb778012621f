/*
 * Builds and soft-deletes one assessment record tied to an admission record, with every input read
 * from the HTTP request stored at construction. The constructor fixes the operator, either from
 * the object passed in or by loading it from the request's czyid and czy_ksid, and presets the
 * status code to 400. pgbBiSave loads the record by the operator's yhid and biid, or creates one
 * seeded from the admission record, then lets pbgBiWriteModel copy request fields onto it; nothing
 * is saved at that point. biDelete checks permission and three business rules, then marks the
 * record deleted, clears the admission record's zl_fxpg summary and hands four statements to
 * DbHelper.ExecuteSqlTran.
 */
using System; 
using System.Text;
using System.Web;
using JGeneral;
using JDBGeneral;
using System.Collections;
using DataAccess;
using Data2;
using eroStandComm;

namespace AppYcf 
{
    public class PgbBiHandler
    {
        #region Defined Var
        /// <summary>
        /// Operator whose yhid scopes every lookup here, whose dwid seeds new records and whose
        /// ryid is compared with the assessor on delete.
        /// </summary>
        private Data2.loginCzy Czy;
        //jsons
        private System.Text.StringBuilder _json = new System.Text.StringBuilder();
        //Request参数
        private System.Web.HttpRequest requst;
        //后台信息
        private string strCode = string.Empty;
        //前台信息
        private string strMsg = string.Empty;
        #endregion

        #region Construction Function

        /// <summary> 
        /// The functions of the constructor processor 
        /// </summary> 
        public PgbBiHandler(HttpRequest res, object _Czy)
        {
            requst = res;
            // Only the success branch of biDelete sets 200, so any other exit reports 400 unless
            // the permission check rewrites it.
            strCode = JGeneral.StatusCode._400;
            strMsg = string.Empty;

            if (_Czy != null)
            {
                // A non-null object of any other type makes this cast throw InvalidCastException.
                Czy = (Data2.loginCzy)_Czy;
            }
            else
            {
                Czy = DataAccess.bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }
        }
        #endregion

        #region 白通评估表
        /// <summary>
        /// b comes back true when no stored record matched biid and a new one was built, false when
        /// an existing one was loaded. In both cases the request values are applied before the
        /// model is returned.
        /// </summary>
        public Data2.PgbBiModel pgbBiSave(Data2.AdmissionRecord rydj, string biid, out bool b)
        {
            b = false;
            Data2.PgbBiModel model = DataAccess.bSjycfckpgbbi.GetModel(Czy.yhid, biid);
            if (model == null)
            {
                b = true;
                model = new Data2.PgbBiModel();
                model.yhid = Czy.yhid;
                // A new record gets a fresh id from GetTableid for the operator's unit; the biid
                // argument is not reused as its id.
                model.biid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                model.ckid = rydj.ckid;
                model.grid = rydj.grid;
                model.pgid = rydj.pgid;
                model.dwid = Czy.dwid;
                // zt 0 marks a live record; biDelete later sets it to 1.
                model.zt = 0;
            }
            pbgBiWriteModel(model);
            return model;
        }

        /// <summary>
        /// 白通评估表写入
        /// </summary>
        /// <param name="model"></param>
        public void pbgBiWriteModel(Data2.PgbBiModel model)
        {
            // Numeric and date fields follow one rule: a missing or empty request value keeps the
            // model's current value. For example bi_js="3" stores 3, bi_js="" keeps the old score,
            // and bi_js="x" throws FormatException, which this method does not catch.
            model.bi_pgrq = requst["bi_pgrq"] != null && !string.IsNullOrEmpty(requst["bi_pgrq"]) ? JGeneral.JString.GMTToLocal(requst["bi_pgrq"]) : model.bi_pgrq;
            model.bi_pgzf = requst["bi_pgzf"] != null && !string.IsNullOrEmpty(requst["bi_pgzf"]) ? Convert.ToInt32(requst["bi_pgzf"]) : model.bi_pgzf;
            // Text fields are checked only for null, so an empty string in the request overwrites
            // the stored value with empty.
            model.bi_pgdj = requst["bi_pgdj"] != null ? Convert.ToString(requst["bi_pgdj"]) : model.bi_pgdj;
            model.bi_pgysid = requst["bi_pgysid"] != null ? Convert.ToString(requst["bi_pgysid"]) : model.bi_pgysid;
            // Runs after bi_pgysid is assigned, so the name is looked up for the new assessor id;
            // if no staff row matches, bi_pgys keeps its previous name.
            Data2.StaffCode modelry = DataAccess.StaffCodeLogic.GetModel(Czy.yhid, model.bi_pgysid);
            if (modelry != null)
            {
                model.bi_pgys = modelry.xm;
            }
            model.bi_js = requst["bi_js"] != null && !string.IsNullOrEmpty(requst["bi_js"]) ? Convert.ToInt32(requst["bi_js"]) : model.bi_js;
            model.bi_xz = requst["bi_xz"] != null && !string.IsNullOrEmpty(requst["bi_xz"]) ? Convert.ToInt32(requst["bi_xz"]) : model.bi_xz;
            model.bi_xs = requst["bi_xs"] != null && !string.IsNullOrEmpty(requst["bi_xs"]) ? Convert.ToInt32(requst["bi_xs"]) : model.bi_xs;
            model.bi_cy = requst["bi_cy"] != null && !string.IsNullOrEmpty(requst["bi_cy"]) ? Convert.ToInt32(requst["bi_cy"]) : model.bi_cy;
            model.bi_kzdb = requst["bi_kzdb"] != null && !string.IsNullOrEmpty(requst["bi_kzdb"]) ? Convert.ToInt32(requst["bi_kzdb"]) : model.bi_kzdb;
            model.bi_kzxb = requst["bi_kzxb"] != null && !string.IsNullOrEmpty(requst["bi_kzxb"]) ? Convert.ToInt32(requst["bi_kzxb"]) : model.bi_kzxb;
            model.bi_rc = requst["bi_rc"] != null && !string.IsNullOrEmpty(requst["bi_rc"]) ? Convert.ToInt32(requst["bi_rc"]) : model.bi_rc;
            model.bi_cyzy = requst["bi_cyzy"] != null && !string.IsNullOrEmpty(requst["bi_cyzy"]) ? Convert.ToInt32(requst["bi_cyzy"]) : model.bi_cyzy;
            model.bi_pdxz = requst["bi_pdxz"] != null && !string.IsNullOrEmpty(requst["bi_pdxz"]) ? Convert.ToInt32(requst["bi_pdxz"]) : model.bi_pdxz;
            model.bi_sxlt = requst["bi_sxlt"] != null && !string.IsNullOrEmpty(requst["bi_sxlt"]) ? Convert.ToInt32(requst["bi_sxlt"]) : model.bi_sxlt;
            model.bi_pgrq_xc = requst["bi_pgrq_xc"] != null && !string.IsNullOrEmpty(requst["bi_pgrq_xc"]) ? JGeneral.JString.GMTToLocal(requst["bi_pgrq_xc"]) : model.bi_pgrq_xc;
            model.bzsm = requst["bzsm"] != null ? Convert.ToString(requst["bzsm"]) : model.bzsm;
            // Stamped on every write, for new and loaded records alike.
            model.last_modified = DateTime.Now;
        }

        #endregion


        #region 白通评估-删除处理
        /// <summary>
        /// 白通评估-删除方法
        /// </summary>
        /// <returns></returns>
        public string biDelete()
        {
            try
            {
                ArrayList al = new ArrayList();
                // strCode and strMsg are passed by ref so the permission check can set the
                // response when the operator may not delete.
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_fxpg", "delete", ref strCode, ref strMsg))
                {
                    // The record to delete is taken from the biid request parameter, scoped to the
                    // operator's yhid.
                    Data2.PgbBiModel modelbi = DataAccess.bSjycfckpgbbi.GetModel(Czy.yhid, requst["biid"]);
                    if (modelbi != null)
                    {
                        Data2.AdmissionRecord modelrydj = DataAccess.AdmissionRecordLogic.GetModel(Czy.yhid, modelbi.ckid);
                        if (modelrydj != null)
                        {
                            // The checks run in order and the first failing one sets the message:
                            // a set cy flag on the admission record, an operator who is not the
                            // recorded assessor, then a record whose pgid differs from the
                            // admission's current pgid.
                            if (modelrydj.cy)
                            {
                                strMsg = "病人已出院,不能删除数据";
                            }
                            else if (modelbi.bi_pgysid != Czy.ryid)
                            {
                                strMsg = "非评估人不能删除";
                            }
                            else if (modelbi.pgid != modelrydj.pgid)
                            {
                                strMsg = "历史风险评估不能删除";
                            }
                            else
                            {
                                // The log statement is built while the record still holds its
                                // pre-delete values, before zt and last_modified change.
                                al.Add(DataAccess.bRzsjycfckpgbbi.WrieteRzSql(modelbi, Czy, "delete", "自理能力评估记录删除"));
                                // Deletion is soft: the row is updated with zt 1 rather than
                                // removed.
                                modelbi.zt = 1;
                                modelbi.last_modified = DateTime.Now;
                                al.Add(DataAccess.bSjycfckpgbbi.UpdateSql(modelbi));
                                al.Add(DataAccess.bRzsjycfckrydj.WrieteRzSql(modelrydj, Czy, "delete", "自理能力评估记录删除"));
                                // The admission record's zl_fxpg summary is reset: flag off, score
                                // to the default int, grade to empty.
                                modelrydj.zl_fxpg = false;
                                modelrydj.zl_fxpg_zf = DefaultValue.DefaultValueForInt;
                                modelrydj.zl_fxpg_dj = string.Empty;
                                al.Add(DataAccess.AdmissionRecordLogic.UpdateSql(modelrydj));
                                // All four statements, two log entries and two updates, go to
                                // ExecuteSqlTran as one list.
                                JDBGeneral.DbHelper.ExecuteSqlTran(al);
                                strCode = JGeneral.StatusCode._200;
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
            catch (Exception err)
            {
                // Any exception, such as a failed conversion or database error, becomes the
                // message, while strCode keeps whatever value it had.
                strMsg = JGeneral.JString.ReplaceAll(err.Message.ToString());
            }
            //返回数据
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        #endregion

    }
}
