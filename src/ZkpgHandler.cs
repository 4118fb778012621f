/*
 * Builds or updates the basic assessment record for one pgid from request fields. The constructor
 * stores the request, presets status 400 and resolves the operator from the passed object or from
 * czyid and czy_ksid. SaveZkpg loads the record by yhid and pgid, or creates one with the given
 * pgid, ckid and grid, then zkpgWriteModel overlays request values; the model is returned without
 * being saved, and _b reports whether it was new.
 */
using System; 
using System.Text;
using System.Web;
using JGeneral;
using JDBGeneral;
using DataAccess;
using Data2; 
using eroStandComm;

namespace AppYcf 
{
    public class ZkpgHandler
    {
        #region Defined Var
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
        public ZkpgHandler(HttpRequest res, object _Czy)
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

        #region HLPG基础评估表
        public Data2.ZkpgModel SaveZkpg(string pgid,string ckid,string grid, out bool _b) 
        {
            _b = false;
            // One record per pgid within the operator's yhid; ckid and grid are used only when
            // creating it.
            Data2.ZkpgModel model = DataAccess.bSjycfckhlpgzkpg.GetModel(Czy.yhid, pgid);
            if (model == null) 
            {
                // _b is true only when a new model was created on this path.
                _b = true;
                model = new Data2.ZkpgModel();
                model.yhid = Czy.yhid;
                model.pgid = pgid;
                model.ckid = ckid;
                model.grid = grid;
                model.dwid = Czy.dwid;
                model.zt = 0;
            }
            zkpgWriteModel(model);
            return model;
        }
        #endregion

        #region write method
        /// <summary>
        /// </summary>
        /// <param name="model"></param>
        public void zkpgWriteModel(Data2.ZkpgModel model)
        {
            // Convert.ToByte accepts only 0 to 255; larger or negative numbers throw
            // OverflowException and non-numeric text throws FormatException.
            model.yc = requst["yc"] != null && !string.IsNullOrEmpty(requst["yc"]) ? Convert.ToByte(requst["yc"]) : model.yc;
            model.cc = requst["cc"] != null && !string.IsNullOrEmpty(requst["cc"]) ? Convert.ToByte(requst["cc"]) : model.cc;
            model.jwfmfs= requst["jwfmfs"] != null ? Convert.ToString(requst["jwfmfs"]) : model.jwfmfs;
            // Maps the ts text to a number: "三胎及以上" gives 4, "三胎" 3, "双胎" 2, and any other
            // non-empty text 1. A missing or empty ts sets the default int rather than keeping the
            // old value, unlike the other fields here.
            model.ts = !string.IsNullOrEmpty(requst["ts"])?(requst["ts"] == "三胎及以上" ?4:(requst["ts"] == "三胎" ?3: (requst["ts"]== "双胎"?2:1))): DefaultValue.DefaultValueForInt;
            model.gkzk= requst["gkzk"] != null ? Convert.ToString(requst["gkzk"]) : model.gkzk;
            // Decimal and date fields keep their current value when the parameter is missing or
            // empty.
            model.gkzk_dx = requst["gkzk_dx"] != null && !string.IsNullOrEmpty(requst["gkzk_dx"]) ? Convert.ToDecimal(requst["gkzk_dx"]) : model.gkzk_dx;
            model.gs = requst["gs"] != null ? Convert.ToString(requst["gs"]) : model.gs;
            model.tm= requst["tm"] != null ? Convert.ToString(requst["tm"]) : model.tm;
            model.tm_pmsj = requst["tm_pmsj"] != null && !string.IsNullOrEmpty(requst["tm_pmsj"]) ? JGeneral.JString.GMTToLocal(requst["tm_pmsj"]) : model.tm_pmsj;
            model.ysxz= requst["ysxz"] != null ? Convert.ToString(requst["ysxz"]) : model.ysxz;
            model.ysl= requst["ysl"] != null ? Convert.ToString(requst["ysl"]) : model.ysl;
            model.ydlx= requst["ydlx"] != null ? Convert.ToString(requst["ydlx"]) : model.ydlx;
            model.ydfmw= requst["ydfmw"] != null ? Convert.ToString(requst["ydfmw"]) : model.ydfmw;
            model.ydfmw_l = requst["ydfmw_l"] != null && !string.IsNullOrEmpty(requst["ydfmw_l"]) ? Convert.ToDecimal(requst["ydfmw_l"]) : model.ydfmw_l;
            model.mrwy= requst["mrwy"] != null ? Convert.ToString(requst["mrwy"]) : model.mrwy;
            model.rffy= requst["rffy"] != null ? Convert.ToString(requst["rffy"]) : model.rffy;
            // Refreshed on every write, new or existing.
            model.last_modified = DateTime.Now;
        }
        #endregion
    }
}
