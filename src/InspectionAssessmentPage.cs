/*
 * Builds or updates an inspection assessment record from an HTTP request for a logged-in operator.
 * The constructor fixes the request and the operator (Czy) that later calls read, so it must run
 * first. chpgSave finds the record for the operator's yhid and the given pgid. If there is none,
 * it creates one seeded from the delivery record. It then passes the record to chpgWriteModel,
 * which copies request fields onto it and keeps the current value of any field the request omits.
 */
using System;

namespace AppYcf
{
    public class InspectionAssessmentPage
    {
        private Data2.loginCzy Czy;
        System.Web.HttpRequest requst;
        string strCode = string.Empty;
        string strMsg = string.Empty;
        System.Text.StringBuilder _json = new System.Text.StringBuilder();
        /// <summary>
        /// Uses the passed operator object when one is given, and the cast throws unless it is a
        /// Data2.loginCzy. Otherwise it loads the operator from the request's czyid and czy_ksid
        /// values.
        /// </summary>
        public InspectionAssessmentPage(System.Web.HttpRequest res, object _Czy)
        {
            this.requst = res;
            strCode = JGeneral.StatusCode._400;
            strMsg = string.Empty;
            if (_Czy != null)
            {
                Czy = (Data2.loginCzy)_Czy;
            }
            else
            {
                Czy = DataAccess.bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]);
            }
        }

        public Data2.InspectionAssessmentModel chpgSave(Data2.DeliveryRecord fmdj, string pgid,out bool b)
        {
            // b is true only when no stored record matched, so the caller can tell a new record
            // from an existing one.
            b = false;
            Data2.InspectionAssessmentModel model = DataAccess.AssessmentService.GetModel(Czy.yhid, pgid);
            if (model==null)
            {
                b = true;
                model = new Data2.InspectionAssessmentModel();
                model.yhid = Czy.yhid;
                model.pgid = pgid;
                model.ckid = fmdj.ckid;
                model.grid = fmdj.grid;
                model.dwid = Czy.dwid;
                model.zt = 0;
                model.last_modified = DateTime.Now;
            }
            chpgWriteModel(model);
            return model;
        }
        public void chpgWriteModel(Data2.InspectionAssessmentModel model)
        {
            // Text fields take the request value even when it is empty, so zgss="" clears it. The
            // numeric fields gg, ydcx and pn_liang skip empty strings, and a value such as gg=abc
            // throws a FormatException.
            model.zgss = requst["zgss"] == null ? model.zgss : Convert.ToString(requst["zgss"]);
            model.gg = (requst["gg"] == null || string.IsNullOrEmpty(requst["gg"])) ? model.gg : Convert.ToInt32(requst["gg"]);
            model.ydcx = (requst["ydcx"] == null || string.IsNullOrEmpty(requst["ydcx"])) ? model.ydcx : Convert.ToDecimal(requst["ydcx"]);
            model.pq = requst["pq"] == null ? model.pq : Convert.ToString(requst["pq"]);
            model.fz = requst["fz"] == null ? model.fz : Convert.ToString(requst["fz"]);
            model.skqk = requst["skqk"] == null ? model.skqk : Convert.ToString(requst["skqk"]);
            model.pn = requst["pn"] == null ? model.pn : Convert.ToString(requst["pn"]);
            model.pn_liang = (requst["pn_liang"] == null || string.IsNullOrEmpty(requst["pn_liang"])) ? model.pn_liang : Convert.ToDecimal(requst["pn_liang"]);
            model.rf_rz = requst["rf_rz"] == null ? model.rf_rz : Convert.ToString(requst["rf_rz"]);
            model.rf_rfzt = requst["rf_rfzt"] == null ? model.rf_rfzt : Convert.ToString(requst["rf_rfzt"]);
            model.el = requst["el"] == null ? model.el : Convert.ToString(requst["el"]);
            model.el_liang = requst["el_liang"] == null ? model.el_liang : Convert.ToString(requst["el_liang"]);
            model.hdqk = requst["hdqk"] == null ? model.hdqk : Convert.ToString(requst["hdqk"]);
            model.jsqk = requst["jsqk"] == null ? model.jsqk : Convert.ToString(requst["jsqk"]);
            model.bzsm = requst["bzsm"] == null ? model.bzsm : Convert.ToString(requst["bzsm"]);
        }
    }
}
