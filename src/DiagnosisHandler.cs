/*
 * Converts a JSON list of selected codes into new diagnosis records for one person, without saving
 * them. The constructor fixes the operator: either the one passed in, or one loaded from the
 * request's czyid and czy_ksid. jbsjSave uses that operator's yhid and dwid for every lookup and
 * for every record it builds. A record is built for a key only when the key resolves in the ICD
 * lookup and no active (zt=0) record with that code already exists for the grid.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using JGeneral;
using JDBGeneral;


using System.Data.SqlClient;

namespace AppYcf
{
    public class DiagnosisHandler
    {
        Data2.loginCzy Czy;
        HttpRequest requst;
        String strCode = String.Empty;
        String strMsg = String.Empty;
        private StringBuilder _json = new StringBuilder();

        /// <summary>
        /// DiagnosisHandler业务处理
        /// </summary>
        public DiagnosisHandler(HttpRequest res, Data2.loginCzy _Czy)
        {
            requst = res;
            strCode = StatusCode._400;
            strMsg = string.Empty;
            if (_Czy != null)
            {
                Czy = _Czy;
            }
            else
            {
                Czy = DataAccess.bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }
        }

        public List<Data2.DiagnosisRecord> jbsjSave(string jbJson,string grid, string lbmc)
        {
            List<Data2.DiagnosisRecord> Sqls = new List<Data2.DiagnosisRecord>();
            // Null or empty jbJson returns an empty list without deserializing anything.
            if (!String.IsNullOrEmpty(jbJson) && jbJson != null)
            {
                List<Data2.selectJson> retrieveClass = JsonHelper.DeserializeJsonToObject<List<Data2.selectJson>>(jbJson);
                foreach (Data2.selectJson selectJson in retrieveClass)
                {
                    Data2.IcdCode jbObj = DataAccess.bDmxtglicd.GetModel(Czy.yhid,selectJson.key);
                    if (jbObj != null)
                    {
                        // The existence check reads only stored rows, so a key repeated in jbJson
                        // yields one new record per repeat.
                        List<Data2.DiagnosisRecord> jbList = DataAccess.bSjfybjjbsj.GetModelFilter(Czy.yhid, " and zt=0 and grid='" + (grid ?? "").Replace("'", "''") + "' and yhid='" + Czy.yhid + "' and icd10_bm='" + jbObj.dm + "'");
                        if (jbList.Count == 0)
                        {
                            Data2.DiagnosisRecord jbsjModel = new Data2.DiagnosisRecord();
                            jbsjModel.yhid = Czy.yhid;
                            jbsjModel.grid = grid;
                            jbsjModel.sjid = JImportData.GetTableid(Czy.dwid);
                            // The category dl comes from the ICD entry, while lbmc is whatever the
                            // caller passed, so the two are not matched against each other.
                            jbsjModel.dl = jbObj.lb;
                            jbsjModel.lbmc= lbmc;
                            jbsjModel.icd10_bm = jbObj.dm;
                            jbsjModel.icd10_mc = jbObj.mc;
                            jbsjModel.zt = 0;
                            jbsjModel.dwid = Czy.dwid;
                            jbsjModel.last_modified = DateTime.Now;
                            Sqls.Add(jbsjModel);
                        }
                    }
                }
            }
            // The records come back unsaved, and the caller must persist them. An empty list means
            // either no key resolved or every resolved code already had an active record.
            return Sqls;
        }
    }
}
