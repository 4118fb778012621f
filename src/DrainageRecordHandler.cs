/*
 * Builds catheter records (CatheterEntity) from a posted JSON array and soft-deletes a single
 * record, for one request and one operator. The constructor fixes the operator Czy, which the save
 * and delete methods then use for the yhid scope, the new ids and the recorder fallback. dgSave
 * writes nothing itself: it returns the entities in two out lists for the caller to persist and
 * log. dgDelete checks permission, discharge state and ownership, then commits a log statement and
 * the zt update in one DbHelper.ExecuteSqlTran call and returns a CallBackCode response.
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
    public class DrainageRecordHandler
    {
        //操作员实体
        private loginCzy Czy;
        private HttpRequest requst;
        /// <summary>
        /// Starts at StatusCode._400 (set in the constructor) and becomes _200 only after a
        /// successful delete, so any early exit reports 400.
        /// </summary>
        string strCode = string.Empty;
        string strMsg = string.Empty;
        private StringBuilder _json = new StringBuilder();
        /// <summary>
        /// When _Czy is null, the operator is loaded from the request's czyid and czy_ksid
        /// parameters, so those must be present for a call without a session operator.
        /// </summary>
        public DrainageRecordHandler(HttpRequest res, object _Czy)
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
        /// Both out lists end up holding every processed entity: existing ones go into ListRz
        /// before they are edited, and new ones after. Entries are matched to stored rows by j.key,
        /// scoped by Czy.yhid.
        /// </summary>
        public void dgSave(string hlid, string ckid, string dgJson, out List<CatheterEntity> List, out List<CatheterEntity> ListRz)
        {
            List = new List<CatheterEntity>();
            ListRz = new List<CatheterEntity>();
            List<dgJson> js = JsonHelper.DeserializeJsonToList<dgJson>(dgJson);
            foreach (dgJson j in js)
            {
                // An entry with an empty dgmc is skipped entirely and appears in neither list.
                if (!string.IsNullOrEmpty(j.dgmc))
                {
                    bool id_add = false;
                    CatheterEntity sjt = DrainageRecordLogic.GetModel(Czy.yhid, j.key);
                    if (sjt == null)
                    {
                        sjt = new CatheterEntity();
                        sjt.yhid = Czy.yhid;
                        // New records get their sjid from JImportData.GetTableid for the
                        // operator's dwid, and keep the ckid and hlid passed in.
                        sjt.sjid = JImportData.GetTableid(Czy.dwid);
                        sjt.ckid = ckid;
                        sjt.hlid = hlid;
                        sjt.dwid = Czy.dwid;
                        // zt 0 marks a live record, and dgDelete sets it to 1.
                        sjt.zt = 0;
                        id_add = true;
                    }
                    else
                    {
                        ListRz.Add(sjt);
                    }
                    // Every entry shares the request's dg_jlsj. When it is empty, an existing
                    // record keeps its time and a new one keeps the entity's default.
                    sjt.jlsj = (requst["dg_jlsj"] != null && !string.IsNullOrEmpty(requst["dg_jlsj"])) ? JString.GMTToLocal(requst["dg_jlsj"]) : sjt.jlsj;
                    sjt.jlhsid = requst["dg_jlhsid"];
                    // If no staff record matches dg_jlhsid, the operator's own ryid and xm become
                    // the recorder, which later decides who may delete.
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
                    // Each field is overwritten only by a non-empty value that is not one of the
                    // listed placeholder strings; otherwise the stored value stays. For example,
                    // bzsm "" on an existing record leaves its old bzsm.
                    sjt.dgmc = !string.IsNullOrEmpty(j.dgmc) && j.dgmc != "null" && j.dgmc != "undifiend" ? System.Convert.ToString(j.dgmc) : sjt.dgmc;
                    sjt.dgqk = !string.IsNullOrEmpty(j.dgqk) && j.dgqk != "null" && j.dgqk != "undifiend" ? System.Convert.ToString(j.dgqk) : sjt.dgqk;
                    // Convert.ToBoolean accepts only "true" or "false" (any case), so any other
                    // text throws here and stops the whole save.
                    sjt.bg = !string.IsNullOrEmpty(j.bg) && j.bg != "null" && j.bg != "undefined" && j.bg != "null" && j.bg != "undefined" ? System.Convert.ToBoolean(j.bg) : sjt.bg;
                    sjt.bzsm = !string.IsNullOrEmpty(j.bzsm) && j.bzsm != "null" && j.bzsm != "undifiend" ? System.Convert.ToString(j.bzsm) : sjt.bzsm;
                    sjt.last_modified = DateTime.Now;
                    List.Add(sjt);
                    if (id_add)
                    {
                        ListRz.Add(sjt);
                    }
                }

            }
        }
        public string dgDelete()
        {
            try
            {
                // On refusal, AppCheckOperator may set strCode and strMsg through ref, and those
                // are returned unchanged.
                if (bLoginCzy.AppCheckOperator(Czy, "sj_ycf_ck_hljl_dg", "delete", ref strCode, ref strMsg))
                {
                    ArrayList _sj = new ArrayList();
                    // If no record matches dgid, nothing happens and the response keeps code 400
                    // with an empty message.
                    CatheterEntity sjt = DrainageRecordLogic.GetModel(Czy.yhid, requst["dgid"]);
                    if (sjt != null)
                    {
                        AdmissionRecord ck = AdmissionRecordLogic.GetModel(Czy.yhid, sjt.ckid);
                        // A discharged admission (cy) blocks deletion, and so does a recorder
                        // whose jlhsid differs from the operator's ryid.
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
                            // The log statement is built before zt changes, and both statements
                            // run together in DbHelper.ExecuteSqlTran.
                            _sj.Add(DrainageLogLogic.WrieteRzSql(sjt, Czy, "delete", "导管记录删除"));
                            // Soft delete: the row stays and is only marked with zt 1.
                            sjt.zt = 1;
                            sjt.last_modified = DateTime.Now;
                            _sj.Add(DrainageRecordLogic.UpdateSql(sjt));
                            DbHelper.ExecuteSqlTran(_sj);
                            strMsg = "数据删除成功";
                            strCode = StatusCode._200;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // On exception, the message passes through JString.ReplaceAll and strCode keeps
                // whatever value it had.
                strMsg = JString.ReplaceAll(ex.Message.ToString());
            }
            return JString.CallBackCode(strCode, strMsg, "data", _json.ToString().TrimEnd(','));
        }
    }
}
