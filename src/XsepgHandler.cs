/*
 * Builds or updates the newborn assessment record for one child, where every request field name
 * carries that child's etid as a suffix. The constructor stores the request, presets status 400
 * and resolves the operator from the passed object or from czyid and czy_ksid. xsepgSave looks the
 * record up by yhid, pgid and etid, or creates one for the given pgid and child, then
 * xsepgWriteModel copies suffixed request values onto it. Nothing is written to the database here;
 * the caller receives the model and a flag saying whether it is new.
 */
using System; 
using System.Text;
using System.Web;
using JGeneral;
using JDBGeneral;
using System.Data.SqlClient;
using DataAccess;
using Data2; 

namespace AppYcf 
{ 
    public class XsepgHandler 
    { 
        #region Defined Var
        /// <summary>
        /// Operator whose yhid and dwid scope the lookup and seed new records.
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
        public XsepgHandler(System.Web.HttpRequest res, object _Czy)
        {
            requst = res;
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
        #endregion
        /// <summary> 
        /// 新生儿评估单保存
        /// </summary>
        /// <returns></returns>
        public Data2.XsepgModel xsepgSave(Data2.NewbornRecord xsedj, string pgid, out bool b) 
        {
            b = false;
            // One record per operator yhid, pgid and child etid, so each child under the same pgid
            // has its own record.
            Data2.XsepgModel model = DataAccess.bSjycfckhlpgxsepg.GetModel(Czy.yhid,pgid,xsedj.etid);
            if (model == null) 
            {
                // b is set true only on this path, telling the caller the model was newly created.
                b = true;
                model = new Data2.XsepgModel();
                model.yhid = Czy.yhid;
                // Unlike the other handlers, the record id is the pgid passed in rather than a
                // generated one.
                model.pgid = pgid;
                model.etid = xsedj.etid;
                model.dwid = Czy.dwid;
                model.zt = 0;
                // last_modified is stamped only for new records; xsepgWriteModel does not set it.
                model.last_modified = DateTime.Now;
            }
            xsepgWriteModel(model,xsedj.etid);
            return model;
        }
        #region write method
        public void xsepgWriteModel(Data2.XsepgModel model,string etid)
        {
            // Keys are the field name plus etid, so for etid "E1" the temperature is read from
            // "twE1". Decimal fields keep their value when the parameter is missing or empty; a
            // non-numeric value throws FormatException.
            model.tw = requst["tw" + etid] != null && !string.IsNullOrEmpty(requst["tw" + etid]) ? Convert.ToDecimal(requst["tw" + etid]) : model.tw;
            model.mb = requst["mb" + etid] != null && !string.IsNullOrEmpty(requst["mb" + etid]) ? Convert.ToDecimal(requst["mb" + etid]) : model.mb;
            model.hx = requst["hx" + etid] != null && !string.IsNullOrEmpty(requst["hx" + etid]) ? Convert.ToDecimal(requst["hx" + etid]) : model.hx;
            // Text fields are checked only for null, so an empty suffixed parameter overwrites the
            // stored value with empty.
            model.kn = requst["kn" + etid] != null ? Convert.ToString(requst["kn" + etid]) : model.kn;
            // Dates go through GMTToLocal and, like the decimals, keep the old value on missing or
            // empty input.
            model.kn_sj = requst["kn_sj" + etid] != null && !string.IsNullOrEmpty(requst["kn_sj" + etid]) ? JGeneral.JString.GMTToLocal(requst["kn_sj" + etid]) : model.kn_sj;
            model.wyfs = requst["wyfs" + etid] != null ? Convert.ToString(requst["wyfs" + etid]) : model.wyfs;
            model.kn_liang = requst["kn_liang" + etid] != null && !string.IsNullOrEmpty(requst["kn_liang" + etid]) ? Convert.ToDecimal(requst["kn_liang" + etid]) : model.kn_liang;
            model.hx_qk = requst["hx_qk" + etid] != null ? Convert.ToString(requst["hx_qk" + etid]) : model.hx_qk;
            model.jzl = requst["jzl" + etid] != null ? Convert.ToString(requst["jzl" + etid]) : model.jzl;
            model.fy = requst["fy" + etid] != null ? Convert.ToString(requst["fy" + etid]) : model.fy;
            model.xsefs = requst["xsefs" + etid] != null ? Convert.ToString(requst["xsefs" + etid]) : model.xsefs;
            model.pf = requst["pf" + etid] != null ? Convert.ToString(requst["pf" + etid]) : model.pf;
            model.ekc = requst["ekc" + etid] != null ? Convert.ToString(requst["ekc" + etid]) : model.ekc;
            model.ot = requst["ot" + etid] != null ? Convert.ToString(requst["ot" + etid]) : model.ot;
            model.ks = requst["ks" + etid] != null ? Convert.ToString(requst["ks" + etid]) : model.ks;
            model.fz = requst["fz" + etid] != null ? Convert.ToString(requst["fz" + etid]) : model.fz;

            model.yz = requst["yz" + etid] != null ? Convert.ToString(requst["yz" + etid]) : model.yz;
            model.yz_bw = requst["yz_bw" + etid] != null ? Convert.ToString(requst["yz_bw" + etid]) : model.yz_bw;
            model.sz = requst["sz" + etid] != null ? Convert.ToString(requst["sz" + etid]) : model.sz;
            model.sz_bw = requst["sz_bw" + etid] != null ? Convert.ToString(requst["sz_bw" + etid]) : model.sz_bw;
            model.qdtl = requst["qdtl" + etid] != null ? Convert.ToString(requst["qdtl" + etid]) : model.qdtl;
            model.qdjz = requst["qdjz" + etid] != null ? Convert.ToString(requst["qdjz" + etid]) : model.qdjz;
            model.th = requst["th" + etid] != null ? Convert.ToString(requst["th" + etid]) : model.th;
            model.bzsm = requst["bzsm" + etid] != null ? Convert.ToString(requst["bzsm" + etid]) : model.bzsm;
           
        }
        #endregion
    }
}
