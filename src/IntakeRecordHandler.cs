/*
 * Builds intake and output records (IntakeOutputEntity) from a posted JSON array and soft-deletes
 * a single record, for one request and one operator. The constructor resolves the operator Czy,
 * which supplies the yhid scope, the new ids and the recorder fallback for both methods. crlSave
 * only prepares entities, returning them in two out lists for the caller to persist and log.
 * crlDelete checks permission, discharge state and ownership, then runs a log statement and the zt
 * update in one DbHelper.ExecuteSqlTran call and returns a CallBackCode response.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Text;
using JGeneral;
using JDBGeneral;
using Data2;
using DataAccess;
using System.Web;
namespace AppYcf
{
    public class IntakeRecordHandler
    {
        //操作员实体
        private loginCzy Czy;
        private HttpRequest requst;
        /// <summary>
        /// Set to StatusCode._400 in the constructor and changed to _200 only after a successful
        /// delete.
        /// </summary>
        string strCode = string.Empty;
        string strMsg = string.Empty;
        private StringBuilder _json = new StringBuilder();
        /// <summary>
        /// With a null _Czy, the operator comes from the request's czyid and czy_ksid parameters.
        /// </summary>
        public IntakeRecordHandler(HttpRequest res, object _Czy)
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
        /// Unlike the catheter save, no entry is skipped: an entry with an empty name still
        /// produces a record. Both out lists receive every entity, existing ones before editing and
        /// new ones after.
        /// </summary>
        public void crlSave(string hlid, string ckid, string crlJson, out List<IntakeOutputEntity> List, out List<IntakeOutputEntity> ListRz)
        {
            List = new List<IntakeOutputEntity>();
            ListRz = new List<IntakeOutputEntity>();
            List<crlJson> js = JsonHelper.DeserializeJsonToList<crlJson>(crlJson);
            foreach (crlJson j in js)
            {
                bool id_add = false;
                // j.key is looked up within Czy.yhid, and a miss creates a new record.
                IntakeOutputEntity sjt = IntakeRecordLogic.GetModel(Czy.yhid, j.key);
                if (sjt == null)
                {
                    sjt = new IntakeOutputEntity();
                    sjt.yhid = Czy.yhid;
                    // The new id comes from JImportData.GetTableid for the operator's dwid.
                    sjt.crid = JImportData.GetTableid(Czy.dwid);                    
                    sjt.ckid = ckid;
                    sjt.hlid = hlid;
                    sjt.dwid = Czy.dwid;
                    // zt 0 marks a live record, and crlDelete sets it to 1.
                    sjt.zt = 0;
                    id_add = true;
                }
                else
                {
                    ListRz.Add(sjt);
                }
                // All entries take the same crl_jlsj from the request. When it is empty, the
                // existing time (or the default for a new record) stays.
                sjt.jlsj = (requst["crl_jlsj"] != null && !string.IsNullOrEmpty(requst["crl_jlsj"])) ? JString.GMTToLocal(requst["crl_jlsj"]) : sjt.jlsj;
                sjt.jlhsid = requst["crl_jlhsid"];
                // When crl_jlhsid matches no staff record, the operator's ryid and xm are used,
                // and that recorder id later governs deletion.
                StaffCode xm = StaffCodeLogic.GetModel(Czy.yhid, sjt.jlhsid);
                if (xm != null)
                {
                    sjt.jlhs = xm.xm;
                }
                else
                {
                    sjt.jlhsid = Czy.ryid;
                    sjt.jlhs = Czy.xm;
                }
                // A field changes only when the JSON value is non-empty and not one of the listed
                // placeholder strings; otherwise the stored value is kept.
                sjt.rl_mc = !string.IsNullOrEmpty(j.rl_mc) && j.rl_mc != "null" && j.rl_mc != "undifiend" ? System.Convert.ToString(j.rl_mc) : sjt.rl_mc;
                // Convert.ToDecimal parses with the current culture and throws on non-numeric text
                // such as "abc", which aborts the whole save. For example, "12.5" sets 12.5.
                sjt.rl_liang = !string.IsNullOrEmpty(j.rl_liang) && j.rl_liang != "null" && j.rl_liang != "undefined" ? System.Convert.ToDecimal(j.rl_liang) : sjt.rl_liang;
                // rl_dw is tested for emptiness only, so any non-empty text, placeholders
                // included, is stored.
                sjt.rl_dw = !string.IsNullOrEmpty(j.rl_dw) ? System.Convert.ToString(j.rl_dw) : sjt.rl_dw;
                sjt.cl_ny = !string.IsNullOrEmpty(j.cl_ny) && j.cl_ny != "null" && j.cl_ny != "undefined" ? System.Convert.ToDecimal(j.cl_ny) : sjt.cl_ny;
                sjt.cl_db = !string.IsNullOrEmpty(j.cl_db) && j.cl_db != "null" && j.cl_db != "undefined" ? System.Convert.ToDecimal(j.cl_db) : sjt.cl_db;
                sjt.cl_wy = !string.IsNullOrEmpty(j.cl_wy) && j.cl_wy != "null" && j.cl_wy != "undefined" ? System.Convert.ToDecimal(j.cl_wy) : sjt.cl_wy;
                sjt.cl_yl_z = !string.IsNullOrEmpty(j.cl_yl_z) && j.cl_yl_z != "null" && j.cl_yl_z != "undefined" ? System.Convert.ToDecimal(j.cl_yl_z) : sjt.cl_yl_z;
                sjt.cl_yl_y = !string.IsNullOrEmpty(j.cl_yl_y) && j.cl_yl_y != "null" && j.cl_yl_y != "undefined" ? System.Convert.ToDecimal(j.cl_yl_y) : sjt.cl_yl_y;
                sjt.cl_qt = !string.IsNullOrEmpty(j.cl_qt) && j.cl_qt != "null" && j.cl_qt != "undifiend" ? System.Convert.ToString(j.cl_qt) : sjt.cl_qt;
                sjt.bzsm = !string.IsNullOrEmpty(j.bzsm) && j.bzsm != "null" && j.bzsm != "undifiend" ? System.Convert.ToString(j.bzsm) : sjt.bzsm;
                // last_modified is refreshed for every entry, changed or not.
                sjt.last_modified = DateTime.Now;
                List.Add(sjt);
                if (id_add)
                {
                    ListRz.Add(sjt);
                }
            }
        }
        public string crlDelete()
        {
            try
            {
                // A refusal returns the strCode and strMsg that AppCheckOperator set through ref.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_hljl_crl", "delete", ref strCode, ref strMsg))
                {
                    ArrayList _sj = new ArrayList();
                    // If no record matches crid, the response stays at code 400 with an empty
                    // message.
                    IntakeOutputEntity sjt = IntakeRecordLogic.GetModel(Czy.yhid, requst["crid"]);
                    if (sjt != null)
                    {
                        AdmissionRecord ck = AdmissionRecordLogic.GetModel(Czy.yhid, sjt.ckid);
                        // A discharged admission (cy) blocks deletion, and so does a recorder
                        // jlhsid that differs from the operator's ryid.
                        if (ck.cy)
                        {
                            strMsg = "已出院病人信息不能删除";
                        }
                        else if (sjt.jlhsid != Czy.ryid)
                        {
                            strMsg = "非本人记录数据不能删除";
                        }
                        else
                        {
                            // The log statement is built before zt changes, and it is committed
                            // together with the update.
                            _sj.Add(IntakeLogLogic.WrieteRzSql(sjt, Czy, "delete", "出入量记录删除"));
                            // Soft delete: the row is kept and only marked with zt 1.
                            sjt.zt = 1;
                            sjt.last_modified = DateTime.Now;
                            _sj.Add(IntakeRecordLogic.UpdateSql(sjt));
                            DbHelper.ExecuteSqlTran(_sj);
                            strMsg = "数据删除成功";
                            strCode = StatusCode._200;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exception text is passed through JString.ReplaceAll, and the code stays at its
                // current value.
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
    }
}
