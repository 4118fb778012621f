/*
 * Builds and soft-deletes the dd assessment record of an admission, with all input read from the
 * HTTP request kept since construction. The constructor resolves the operator from the passed
 * object or from the request's czyid and czy_ksid, and starts the status at 400. pgbDdSave finds
 * the record by the operator's yhid and ddid or creates one from the admission record's ckid, pgid
 * and grid, then pbgDdWriteModel overlays request values; the model is returned unsaved. ddDelete
 * applies a permission check and three rules, then flags the record as deleted, clears the
 * admission's dd_fxpg summary and submits four statements to DbHelper.ExecuteSqlTran together.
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
    public class PgbDdHandler
    {
        #region Defined Var
        /// <summary>
        /// Operator that scopes lookups by yhid, supplies dwid for new records and ryid for the
        /// assessor check in ddDelete.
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
        public PgbDdHandler(HttpRequest res, object _Czy)
        {
            requst = res;
            // Any path that does not reach the success branch of ddDelete leaves this 400, unless
            // the permission check changes it.
            strCode = JGeneral.StatusCode._400;
            strMsg = string.Empty;

            if (_Czy != null)
            {
                // Casting fails with InvalidCastException if the object is not a loginCzy.
                Czy = (Data2.loginCzy)_Czy;
            }
            else
            {
                Czy = DataAccess.bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }
        }
        #endregion

        #region 评估表
        /// <summary>
        /// b is true only when no record matched ddid and a new model was created; a loaded record
        /// returns false. The caller gets the model with request values applied but not yet stored.
        /// </summary>
        public Data2.PgbDdModel pgbDdSave(Data2.AdmissionRecord rydj, string ddid, out bool b)
        {
            b = false;
            Data2.PgbDdModel model = DataAccess.bSjycfckpgbdd.GetModel(Czy.yhid, ddid);
            if (model == null)
            {
                b = true;
                model = new Data2.PgbDdModel();
                model.yhid = Czy.yhid;
                // New records receive a generated id from the operator's dwid, not the ddid that
                // was searched for.
                model.ddid = JDBGeneral.JImportData.GetTableid(Czy.dwid);
                model.ckid = rydj.ckid;
                model.pgid = rydj.pgid;
                model.grid = rydj.grid;
                model.dwid = Czy.dwid;
                // zt 0 is the live state that ddDelete changes to 1.
                model.zt = 0;
            }
            pbgDdWriteModel(model);
            return model;
        }

        /// <summary>
        /// 评估表写入
        /// </summary>
        /// <param name="model"></param>
        public void pbgDdWriteModel(Data2.PgbDdModel model)
        {
            // For dates and integers, a null or empty parameter leaves the existing value;
            // dd_nl="2" stores 2, dd_nl="" keeps it, and a non-numeric value throws
            // FormatException out of this method.
            model.dd_pgrq = requst["dd_pgrq"] != null && !string.IsNullOrEmpty(requst["dd_pgrq"]) ? JGeneral.JString.GMTToLocal(requst["dd_pgrq"]) : model.dd_pgrq;
            model.dd_pgzf = requst["dd_pgzf"] != null && !string.IsNullOrEmpty(requst["dd_pgzf"]) ? Convert.ToInt32(requst["dd_pgzf"]) : model.dd_pgzf;
            // Only null is checked for these strings, so an empty parameter clears the stored
            // text.
            model.dd_pgdj = requst["dd_pgdj"] != null ? Convert.ToString(requst["dd_pgdj"]) : model.dd_pgdj;
            model.dd_pgysid = requst["dd_pgysid"] != null ? Convert.ToString(requst["dd_pgysid"]) : model.dd_pgysid;
            // Must follow the dd_pgysid assignment so the name matches the assessor id just set;
            // with no matching staff row, dd_pgys is left as it was.
            Data2.StaffCode modelry = DataAccess.StaffCodeLogic.GetModel(Czy.yhid, model.dd_pgysid);
            if (modelry != null)
            {
                model.dd_pgys = modelry.xm;
            }
            model.dd_nl = requst["dd_nl"] != null && !string.IsNullOrEmpty(requst["dd_nl"]) ? Convert.ToInt32(requst["dd_nl"]) : model.dd_nl;
            model.dd_dd = requst["dd_dd"] != null && !string.IsNullOrEmpty(requst["dd_dd"]) ? Convert.ToInt32(requst["dd_dd"]) : model.dd_dd;
            model.dd_ys = requst["dd_ys"] != null && !string.IsNullOrEmpty(requst["dd_ys"]) ? Convert.ToInt32(requst["dd_ys"]) : model.dd_ys;
            model.dd_gj = requst["dd_gj"] != null && !string.IsNullOrEmpty(requst["dd_gj"]) ? Convert.ToInt32(requst["dd_gj"]) : model.dd_gj;
            model.dd_px = requst["dd_px"] != null && !string.IsNullOrEmpty(requst["dd_px"]) ? Convert.ToInt32(requst["dd_px"]) : model.dd_px;
            model.dd_yw = requst["dd_yw"] != null && !string.IsNullOrEmpty(requst["dd_yw"]) ? Convert.ToInt32(requst["dd_yw"]) : model.dd_yw;
            model.dd_yd = requst["dd_yd"] != null && !string.IsNullOrEmpty(requst["dd_yd"]) ? Convert.ToInt32(requst["dd_yd"]) : model.dd_yd;
            model.dd_rc = requst["dd_rc"] != null && !string.IsNullOrEmpty(requst["dd_rc"]) ? Convert.ToInt32(requst["dd_rc"]) : model.dd_rc;
            model.dd_hd = requst["dd_hd"] != null && !string.IsNullOrEmpty(requst["dd_hd"]) ? Convert.ToInt32(requst["dd_hd"]) : model.dd_hd;
            model.dd_ph = requst["dd_ph"] != null && !string.IsNullOrEmpty(requst["dd_ph"]) ? Convert.ToInt32(requst["dd_ph"]) : model.dd_ph;
            model.dd_pgrq_xc = requst["dd_pgrq_xc"] != null && !string.IsNullOrEmpty(requst["dd_pgrq_xc"]) ? JGeneral.JString.GMTToLocal(requst["dd_pgrq_xc"]) : model.dd_pgrq_xc;
            // Updated on each write regardless of which fields the request carried.
            model.last_modified = DateTime.Now;
        }

        #endregion


        #region 评估-删除处理
        /// <summary>
        /// 评估-删除方法
        /// </summary>
        /// <returns></returns>
        public string ddDelete()
        {
            try
            {
                ArrayList al = new ArrayList();
                // The permission check receives strCode and strMsg by ref so it can fill the
                // response when deletion is not allowed.
                if (DataAccess.bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_fxpg", "delete", ref strCode, ref strMsg))
                {
                    // Target record comes from the ddid request parameter within the operator's
                    // yhid.
                    Data2.PgbDdModel modelbi = DataAccess.bSjycfckpgbdd.GetModel(Czy.yhid, requst["ddid"]);
                    if (modelbi != null)
                    {
                        Data2.AdmissionRecord modelrydj = DataAccess.AdmissionRecordLogic.GetModel(Czy.yhid, modelbi.ckid);
                        if (modelrydj != null)
                        {
                            // First failing rule wins: a set cy flag on the admission, an operator
                            // other than the recorded assessor, or a record whose pgid is not the
                            // admission's current pgid.
                            if (modelrydj.cy)
                            {
                                strMsg = "病人已出院,不能删除数据";
                            }
                            else if (modelbi.dd_pgysid != Czy.ryid)
                            {
                                strMsg = "非评估人不能删除";
                            }
                            else if (modelbi.pgid != modelrydj.pgid)
                            {
                                strMsg = "历史风险评估不能删除";
                            }
                            else
                            {
                                // The log statement is built before zt and last_modified are
                                // changed, while the model still holds its stored values.
                                al.Add(DataAccess.bRzsjycfckpgbdd.WrieteRzSql(modelbi, Czy, "delete", "评估记录删除"));
                                // The row stays in place; zt 1 marks it deleted.
                                modelbi.zt = 1;
                                modelbi.last_modified = DateTime.Now;
                                al.Add(DataAccess.bSjycfckpgbdd.UpdateSql(modelbi));
                                al.Add(DataAccess.bRzsjycfckrydj.WrieteRzSql(modelrydj, Czy, "delete", "自理能力评估记录删除"));
                                // Clears the admission's dd_fxpg flag, score and grade so it no
                                // longer shows this assessment.
                                modelrydj.dd_fxpg = false;
                                modelrydj.dd_fxpg_zf = DefaultValue.DefaultValueForInt;
                                modelrydj.dd_fxpg_dj = string.Empty;
                                al.Add(DataAccess.AdmissionRecordLogic.UpdateSql(modelrydj));
                                // Two log inserts and two updates are submitted together as one
                                // list.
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
                // Conversion, lookup or database errors are reported through strMsg, with strCode
                // left at its current value.
                strMsg = JGeneral.JString.ReplaceAll(err.Message.ToString());
            }
            //返回数据
            return JGeneral.JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
        #endregion

    }
}
