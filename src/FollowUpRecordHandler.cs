/*
 * Builds or updates a newborn follow-up record from posted form fields. chfsSave looks the record
 * up by fsid for the operator's yhid. If nothing comes back, it creates a new record linked to the
 * newborn (xsedj) and the mother's admission (rydj). Either way, chfsWriteModel then lays the
 * request values over the record. Form keys carry the child's etid as a suffix, so one request can
 * hold several children's follow-ups, and a few keys fall back to an unsuffixed shared value. The
 * record is returned to the caller; nothing here writes it to the database.
 */
using System;
using System.Text;
using System.Web;
using System.Data.OleDb;
using eroStandComm;
using JDBGeneral;
using Newtonsoft.Json.Linq;
using JGeneral;

namespace AppYcf
{
    public class FollowUpRecordHandler
    {
        /// <summary>
        /// Logged-in operator: its yhid scopes every lookup, and its dwid, dwmc, ryid and xm supply
        /// the defaults for new records.
        /// </summary>
        Data2.loginCzy Czy;
        HttpRequest requst;
        string strCode = string.Empty;
        string strMsg = string.Empty;
        System.Text.StringBuilder _json = new System.Text.StringBuilder();

        /// <summary>
        /// strCode starts at StatusCode._400. When _Czy is null, the operator is loaded from the
        /// czyid and czy_ksid request values. A non-null _Czy must be a Data2.loginCzy, or the cast
        /// throws.
        /// </summary>
        public FollowUpRecordHandler(HttpRequest res, Object _Czy)
        {
            requst = res;
            strCode = StatusCode._400;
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

        /// <summary>
        /// _b is set true only when GetModel returns null for fsid and a new record is created, so
        /// the caller can tell new records from existing ones. xsedj is read on every call; rydj is
        /// read only when a new record is created.
        /// </summary>
        public Data2.FollowUpRecord chfsSave(string fsid, Data2.NewbornRecord xsedj,Data2.AdmissionRecord rydj,string mq_fsid, out Boolean _b)
        {
            _b = false;
            Data2.FollowUpRecord model = DataAccess.bSjetxsechfs.GetModel(Czy.yhid, fsid);
            if (model == null)
            {
                model = new Data2.FollowUpRecord();
                _b = true;
                model.yhid = Czy.yhid;
                // A new record gets a fresh id from GetTableid for the operator's unit rather than
                // the passed fsid, so the returned model.fsid can differ from the argument.
                model.fsid = JImportData.GetTableid(Czy.dwid);
                model.etid = xsedj.etid;
                model.mq_grid = rydj.grid;
                model.mq_daid = rydj.daid;
                model.mq_ckid = rydj.ckid;
                model.mq_fsid = mq_fsid;
                model.dwid = Czy.dwid;
                model.zt = 0;
            }
            chfsWriteModel(model, xsedj.cssj, xsedj.etid);
            return model;
        }
        /// <summary>
        /// Each field follows one rule: if the request carries the key name plus etid, that value
        /// replaces the model's value; otherwise the stored value stays. Text fields take the value
        /// whenever the key exists, so an empty string clears them. Numeric and date fields also
        /// require a non-empty value, and Convert throws on non-numeric text, or on values above
        /// 255 for byte fields.
        /// </summary>
        public void chfsWriteModel(Data2.FollowUpRecord model, DateTime cssj, string etid)
        {
            model.sfrq = requst["sfrq" + etid] != null && !String.IsNullOrEmpty(requst["sfrq" + etid]) ? JString.GMTToLocal(requst["sfrq" + etid]) : model.sfrq;
            // When there is no suffixed date and no stored date (model.sfrq still equals the
            // null-date default), the unsuffixed sfrq shared by all children is used.
            if (model.sfrq == DefaultValue.DefaultValueForNullDate && !String.IsNullOrEmpty(requst["sfrq"]))
            {
                model.sfrq = requst["sfrq"] != null && !String.IsNullOrEmpty(requst["sfrq"]) ? JString.GMTToLocal(requst["sfrq"]) : DateTime.Now;
            }
            // csts is the whole number of days from cssj to the follow-up date, truncated. Born on
            // day 1 at 08:00 and visited on day 8 at 07:00 gives 6 days 23 hours, so csts = 6. A
            // visit before cssj gives a negative count.
            TimeSpan sp = model.sfrq - cssj;
            int i = sp.Days;
            model.csts = i;
            model.tz = requst["tz" + etid] != null && !String.IsNullOrEmpty(requst["tz" + etid]) ? Convert.ToDecimal(requst["tz" + etid]) : model.tz;
            model.sc = requst["sc" + etid] != null && !String.IsNullOrEmpty(requst["sc" + etid])? Convert.ToDecimal(requst["sc" + etid]) : model.sc;
            model.tw = requst["tw" + etid] != null && !String.IsNullOrEmpty(requst["tw" + etid])? Convert.ToDecimal(requst["tw" + etid]) : model.tw;
            model.xl = requst["xl" + etid] != null && !String.IsNullOrEmpty(requst["xl" + etid])? Convert.ToByte(requst["xl" + etid]) : model.xl;
            model.hx = requst["hx" + etid] != null && !String.IsNullOrEmpty(requst["hx" + etid])? Convert.ToByte(requst["hx" + etid]) : model.hx;
            model.hd = requst["hd" + etid] != null ? Convert.ToString(requst["hd" + etid]) : model.hd;
            model.qx = requst["qx" + etid] != null? Convert.ToString(requst["qx" + etid]) : model.qx;
            model.qx_dx = requst["qx_dx" + etid] != null? Convert.ToString(requst["qx_dx" + etid]) : model.qx_dx;
            model.ms = requst["ms" + etid] != null ? Convert.ToString(requst["ms" + etid]) : model.ms;
            model.ms_ycqk = requst["ms_ycqk" + etid] != null? Convert.ToString(requst["ms_ycqk" + etid]) : model.ms_ycqk;
            model.yan = requst["yan" + etid] != null ? Convert.ToString(requst["yan" + etid]) : model.yan;
            model.yan_ycqk = requst["yan_ycqk" + etid] != null ? Convert.ToString(requst["yan_ycqk" + etid]) : model.yan_ycqk;
            model.sz = requst["sz" + etid] != null ? Convert.ToString(requst["sz" + etid]) : model.sz;
            model.sz_ycqk = requst["sz_ycqk" + etid] != null ? Convert.ToString(requst["sz_ycqk" + etid]) : model.sz_ycqk;
            model.er = requst["er" + etid] != null ? Convert.ToString(requst["er" + etid]) : model.er;
            model.er_ycqk = requst["er_ycqk" + etid] != null ? Convert.ToString(requst["er_ycqk" + etid]) : model.er_ycqk;
            model.jbbk = requst["jbbk" + etid] != null ? Convert.ToString(requst["jbbk" + etid]) : model.jbbk;
            model.jbbk_ycqk = requst["jbbk_ycqk" + etid] != null ? Convert.ToString(requst["jbbk_ycqk" + etid]) : model.jbbk_ycqk;
            model.bi = requst["bi" + etid] != null ? Convert.ToString(requst["bi" + etid]) : model.bi;
            model.bi_ycqk = requst["bi_ycqk" + etid] != null ? Convert.ToString(requst["bi_ycqk" + etid]) : model.bi_ycqk;
            model.pf = requst["pf" + etid] != null ? Convert.ToString(requst["pf" + etid]) : model.pf;
            model.pf_ycqk = requst["pf_ycqk" + etid] != null ? Convert.ToString(requst["pf_ycqk" + etid]) : model.pf_ycqk;
            model.kq = requst["kq" + etid] != null ? Convert.ToString(requst["kq" + etid]) : model.kq;
            model.kq_ycqk = requst["kq_ycqk" + etid] != null ? Convert.ToString(requst["kq_ycqk" + etid]) : model.kq_ycqk;
            model.gm = requst["gm" + etid] != null ? Convert.ToString(requst["gm" + etid]) : model.gm;
            model.gm_ycqk = requst["gm_ycqk" + etid] != null ? Convert.ToString(requst["gm_ycqk" + etid]) : model.gm_ycqk;
            model.xftz = requst["xftz" + etid] != null ? Convert.ToString(requst["xftz" + etid]) : model.xftz;
            model.xftz_ycqk = requst["xftz_ycqk" + etid] != null ? Convert.ToString(requst["xftz_ycqk" + etid]) : model.xftz_ycqk;
            model.wszq = requst["wszq" + etid] != null ? Convert.ToString(requst["wszq" + etid]) : model.wszq;
            model.wszq_ycqk = requst["wszq_ycqk" + etid] != null ? Convert.ToString(requst["wszq_ycqk" + etid]) : model.wszq_ycqk;
            model.fbcz = requst["fbcz" + etid] != null ? Convert.ToString(requst["fbcz" + etid]) : model.fbcz;
            model.fbcz_ycqk = requst["fbcz_ycqk" + etid] != null ? Convert.ToString(requst["fbcz_ycqk" + etid]) : model.fbcz_ycqk;
            model.jz = requst["jz" + etid] != null ? Convert.ToString(requst["jz" + etid]) : model.jz;
            model.jz_ycqk = requst["jz_ycqk" + etid] != null ? Convert.ToString(requst["jz_ycqk" + etid]) : model.jz_ycqk;
            model.jd = requst["jd" + etid] != null ? Convert.ToString(requst["jd" + etid]) : model.jd;
            model.jd_ycqk = requst["jd_ycqk" + etid] != null ? Convert.ToString(requst["jd_ycqk" + etid]) : model.jd_ycqk;
            model.jb = requst["jb" + etid] != null ? Convert.ToString(requst["jb" + etid]) : model.jb;
            model.th = requst["th" + etid] != null ? Convert.ToString(requst["th" + etid]) : model.th;
            model.sm = requst["sm" + etid] != null ? Convert.ToString(requst["sm" + etid]) : model.sm;
            model.xb_cs = requst["xb_cs" + etid] != null && !string.IsNullOrEmpty(requst["xb_cs" + etid]) ? Convert.ToByte(requst["xb_cs" + etid]) : model.xb_cs;
            model.db_cs = requst["db_cs" + etid] != null && !string.IsNullOrEmpty(requst["db_cs" + etid]) ? Convert.ToByte(requst["db_cs" + etid]) : model.db_cs;
            model.db_s = requst["db_s" + etid] != null ? Convert.ToString(requst["db_s" + etid]) : model.db_s;
            model.db_xz = requst["db_xz" + etid] != null ? Convert.ToString(requst["db_xz" + etid]) : model.db_xz;
            model.ekc = requst["ekc" + etid] != null ? Convert.ToString(requst["ekc" + etid]) : model.ekc;
            model.ot = requst["ot" + etid] != null ? Convert.ToString(requst["ot" + etid]) : model.ot;
            model.tlsc = requst["tlsc" + etid] != null ? Convert.ToString(requst["tlsc" + etid]) : model.tlsc;
            model.wyfs = requst["wyfs" + etid] != null ? Convert.ToString(requst["wyfs" + etid]) : model.wyfs;
            model.wyfs_sm = requst["wyfs_sm" + etid] != null ? Convert.ToString(requst["wyfs_sm" + etid]) : model.wyfs_sm;
            model.cn_liang = requst["cn_liang" + etid] != null && !string.IsNullOrEmpty(requst["cn_liang" + etid]) ? Convert.ToInt32(requst["cn_liang" + etid]) : model.cn_liang;
            model.cl_cs = requst["cl_cs" + etid] != null && !string.IsNullOrEmpty(requst["cl_cs" + etid]) ? Convert.ToByte(requst["cl_cs" + etid]) : model.cl_cs;
            model.xsedn = requst["xsedn" + etid] != null ? Convert.ToString(requst["xsedn" + etid]) : model.xsedn;
            model.xsedn_sj = requst["xsedn_sj" + etid] != null && !String.IsNullOrEmpty(requst["xsedn_sj" + etid]) ? JString.GMTToLocal(requst["xsedn_sj" + etid]) : model.xsedn_sj;
            model.clyj = requst["clyj" + etid] != null ? Convert.ToString(requst["clyj" + etid]) : model.clyj;
            model.zdyj = requst["zdyj" + etid] != null ? Convert.ToString(requst["zdyj" + etid]) : model.zdyj;
            model.bzsm = requst["bzsm" + etid] != null ? Convert.ToString(requst["bzsm" + etid]) : model.bzsm;
            model.fsyyid = requst["fsyyid" + etid] != null ? Convert.ToString(requst["fsyyid" + etid]) : model.fsyyid;
            // The unit id falls back first to the unsuffixed fsyyid, then to the operator's unit.
            // If the unsuffixed key is present but empty, fsyyid stays empty.
            if (String.IsNullOrEmpty(model.fsyyid))
            {
                model.fsyyid = requst["fsyyid"] != null ? Convert.ToString(requst["fsyyid"]) : Czy.dwid;
            }
            // The unit name is looked up from the id rather than taken from the request. An
            // unknown id falls back to the operator's unit name, Czy.dwmc.
            Data2.UnitCode dwModel = DataAccess.OrgUnitLogic.GetModel(Czy.yhid, model.fsyyid);
            model.fsyy = dwModel != null ? dwModel.mc : Czy.dwmc;
            // The staff id uses the same fallback chain: suffixed key, then unsuffixed fsysid,
            // then the operator's ryid. The name comes from StaffCodeLogic, or from Czy.xm when
            // the id is unknown.
            model.fsysid = requst["fsysid" + etid] != null ? Convert.ToString(requst["fsysid" + etid]) : model.fsysid;
            if (String.IsNullOrEmpty(model.fsysid))
            {
                model.fsysid = requst["fsysid"] != null ? Convert.ToString(requst["fsysid"]) : Czy.ryid;
            }
            Data2.StaffCode ryModel = DataAccess.StaffCodeLogic.GetModel(Czy.yhid, model.fsysid);
            model.fsys = ryModel != null ? ryModel.xm : Czy.xm;
            model.yyrq = requst["yyrq" + etid] != null && !String.IsNullOrEmpty(requst["yyrq" + etid]) ? JString.GMTToLocal(requst["yyrq" + etid]) : model.yyrq;
            // yyrq_xqi is read, from the unsuffixed key only, while yyrq is still the null-date
            // default. Once yyrq holds a real date, the stored yyrq_xqi is left as it is.
            if (model.yyrq == DefaultValue.DefaultValueForNullDate)
            {
                model.yyrq_xqi = requst["yyrq_xqi"] != null && !String.IsNullOrEmpty(requst["yyrq_xqi"]) ? Convert.ToByte(requst["yyrq_xqi"]) : model.yyrq_xqi;
            }
            // Unlike the other fields, zz is always overwritten. It is true only for the exact
            // text "是", so a missing key or any other value sets it false.
            model.zz = requst["zz" + etid] == "是" ? true : false;
            model.zz_yy = requst["zz_yy" + etid] != null ? Convert.ToString(requst["zz_yy" + etid]): model.zz_yy;
            model.zz_jgmc = requst["zz_jgmc" + etid] != null ? Convert.ToString(requst["zz_jgmc" + etid]) : model.zz_jgmc;
            model.zz_jgid = requst["zz_jgid" + etid] != null ? Convert.ToString(requst["zz_jgid" + etid]) : model.zz_jgid;
            model.zz_ksmc = requst["zz_ksmc" + etid] != null ? Convert.ToString(requst["zz_ksmc" + etid]) : model.zz_ksmc;
            model.zz_ksid = requst["zz_ksid" + etid] != null ? Convert.ToString(requst["zz_ksid" + etid]) : model.zz_ksid;
            // Stamped on every call, even when no field changed.
            model.last_modified = DateTime.Now;
        }
    }
}
