/*
 * Fills a body-condition record for a case, either from the current HTTP request or from a JSON
 * object. Each stqkSave loads the existing record for the case, or creates a new one with zt 0,
 * and reports which through the out flag b. It then hands the record to the matching
 * stqkWriteModel, which overwrites only the fields present in the input and stamps last_modified.
 * Neither path writes to the database; the caller receives the model and decides how to store it.
 * The static overloads need no request or operator and take their keys from the given basic
 * record.
 */
using Data2;
using eroStandComm;
using JDBGeneral;
using JGeneral;
using System;
using System.Collections.Generic;
using System.Text;
using System.Web;

namespace AppYcf
{
    /// <summary>
    /// Instances hold the request and operator used by the instance overloads; the static overloads
    /// use neither.
    /// </summary>
    public class MaternityStatusForm
    {
        loginCzy Czy;
        HttpRequest requst;
        string strCode = string.Empty;
        string strMsg = string.Empty;
        StringBuilder _json = new StringBuilder();
        /// <summary>
        /// The operator comes from the session object when one is given, else it is loaded from the
        /// czyid and czy_ksid request parameters; strCode starts at _400.
        /// </summary>
        public MaternityStatusForm(HttpRequest res, object _Czy)
        {
            requst = res;
            strCode = StatusCode._400; strMsg = string.Empty;

            if (_Czy != null) { Czy = (loginCzy)_Czy; }
            else { Czy = DataAccess.bLoginCzy.LoadCzy(requst["czyid"], requst["czy_ksid"]); }
        }

        /// <summary>
        /// b is true only when no record existed and a new one was created here. A new record takes
        /// yhid and dwid from the operator and ycfid from the argument.
        /// </summary>
        public BodyConditionRecord stqkSave(string ycfid,out bool b)
        {
            b=false;
            BodyConditionRecord model = DataAccess.bSjycfstqk.GetModel(Czy.yhid, ycfid);
            if (model == null)
            {
                model = new BodyConditionRecord();
                model.yhid = Czy.yhid;
                model.ycfid = ycfid;
                model.dwid = Czy.dwid;
                model.zt = 0;
                b = true;
            }
            stqkWriteModel(model);
            return model;
        }
        /// <summary>
        /// Works like the instance overload but is scoped by the basic record. Its yhid and ycfid
        /// key the lookup, and together with dwid they seed a new record.
        /// </summary>
        public static BodyConditionRecord stqkSave(Newtonsoft.Json.Linq.JObject ObjBodyInfo, MaternityBasicRecord _jbzl, out bool b)
        {
            b = false;
            BodyConditionRecord model = DataAccess.bSjycfstqk.GetModel(_jbzl.yhid, _jbzl.ycfid);
            if (model == null)
            {
                model = new BodyConditionRecord();
                model.yhid = _jbzl.yhid;
                model.ycfid = _jbzl.ycfid;
                model.dwid = _jbzl.dwid;
                model.zt = 0;
                b = true;
            }
            stqkWriteModel(ObjBodyInfo, model);
            return model;
        }
        /// <summary>
        /// An absent (null) parameter keeps the field. Any present value, including an empty
        /// string, replaces a string field.
        /// </summary>
        public void stqkWriteModel(BodyConditionRecord model)
        {
            model.ybqk_ex = requst["ybqk_ex"] == null ? model.ybqk_ex : Convert.ToString(requst["ybqk_ex"]);
            model.ybqk_ot = requst["ybqk_ot"] == null ? model.ybqk_ot : Convert.ToString(requst["ybqk_ot"]);
            model.ybqk_ty = requst["ybqk_ty"] == null ? model.ybqk_ty : Convert.ToString(requst["ybqk_ty"]);
            model.ybqk_tt = requst["ybqk_tt"] == null ? model.ybqk_tt : Convert.ToString(requst["ybqk_tt"]);
            model.ybqk_xlei = requst["ybqk_xlei"] == null ? model.ybqk_xlei : Convert.ToString(requst["ybqk_xlei"]);
            model.ybqk_xji = requst["ybqk_xji"] == null ? model.ybqk_xji : Convert.ToString(requst["ybqk_xji"]);
            model.ybqk_ydcx = requst["ybqk_ydcx"] == null ? model.ybqk_ydcx : Convert.ToString(requst["ybqk_ydcx"]);
            model.ybqk_bd = requst["ybqk_bd"] == null ? model.ybqk_bd : Convert.ToString(requst["ybqk_bd"]);
            model.ybqk_zyfy = requst["ybqk_zyfy"] == null ? model.ybqk_zyfy : Convert.ToString(requst["ybqk_zyfy"]);
            // The two time fields are integers. An absent parameter keeps the value and an empty
            // string sets DefaultValueForInt. Anything else goes through Convert.ToInt32, which
            // throws FormatException on non-numeric text; for example 3 sets 3.
            model.ybqk_zyfy_sj = requst["ybqk_zyfy_sj"] == null ? model.ybqk_zyfy_sj :requst["ybqk_zyfy_sj"]=="" ? DefaultValue.DefaultValueForInt: Convert.ToInt32(requst["ybqk_zyfy_sj"]);
            model.ybqk_bdgr = requst["ybqk_bdgr"] == null ? model.ybqk_bdgr : Convert.ToString(requst["ybqk_bdgr"]);
            model.ybqk_bdgr_sj = requst["ybqk_bdgr_sj"] == null ? model.ybqk_bdgr_sj : requst["ybqk_bdgr_sj"]=="" ? DefaultValue.DefaultValueForInt: Convert.ToInt32(requst["ybqk_bdgr_sj"]);

            model.tgjc_xin = requst["tgjc_xin"] == null ? model.tgjc_xin : Convert.ToString(requst["tgjc_xin"]);
            model.tgjc_gan = requst["tgjc_gan"] == null ? model.tgjc_gan : Convert.ToString(requst["tgjc_gan"]);
            model.tgjc_pi = requst["tgjc_pi"] == null ? model.tgjc_pi : Convert.ToString(requst["tgjc_pi"]);
            model.tgjc_fei = requst["tgjc_fei"] == null ? model.tgjc_fei : Convert.ToString(requst["tgjc_fei"]);
            model.tgjc_xk = requst["tgjc_xk"] == null ? model.tgjc_xk : Convert.ToString(requst["tgjc_xk"]);
            model.tgjc_jz = requst["tgjc_jz"] == null ? model.tgjc_jz : Convert.ToString(requst["tgjc_jz"]);
            model.tgjc_jzx = requst["tgjc_jzx"] == null ? model.tgjc_jzx : Convert.ToString(requst["tgjc_jzx"]);
            model.tgjc_kq = requst["tgjc_kq"] == null ? model.tgjc_kq : Convert.ToString(requst["tgjc_kq"]);
            model.tgjc_pf = requst["tgjc_pf"] == null ? model.tgjc_pf : Convert.ToString(requst["tgjc_pf"]);
            model.tgjc_sz = requst["tgjc_sz"] == null ? model.tgjc_sz : Convert.ToString(requst["tgjc_sz"]);
            model.tgjc_rf = requst["tgjc_rf"] == null ? model.tgjc_rf : Convert.ToString(requst["tgjc_rf"]);
            model.tgjc_rt = requst["tgjc_rt"] == null ? model.tgjc_rt : Convert.ToString(requst["tgjc_rt"]);
            model.tgjc_yan = requst["tgjc_yan"] == null ? model.tgjc_yan : Convert.ToString(requst["tgjc_yan"]);
            model.tgjc_hx = requst["tgjc_hx"] == null ? model.tgjc_hx : Convert.ToString(requst["tgjc_hx"]);
            model.tgjc_fz = requst["tgjc_fz"] == null ? model.tgjc_fz : Convert.ToString(requst["tgjc_fz"]);
            model.tgjc_yyzk = requst["tgjc_yyzk"] == null ? model.tgjc_yyzk : Convert.ToString(requst["tgjc_yyzk"]);
            model.tgjc_fyzk = requst["tgjc_fyzk"] == null ? model.tgjc_fyzk : Convert.ToString(requst["tgjc_fyzk"]);

            // Read from the same request collection as the fields above, with the same rule that a
            // null value keeps the current content.
            model.tgjc_gmhr = requst["tgjc_gmhr"] == null ? model.tgjc_gmhr : Convert.ToString(requst["tgjc_gmhr"]);

            model.ckjc_wy = requst["ckjc_wy"] == null ? model.ckjc_wy : Convert.ToString(requst["ckjc_wy"]);
            model.ckjc_yd = requst["ckjc_yd"] == null ? model.ckjc_yd : Convert.ToString(requst["ckjc_yd"]);
            model.ckjc_gj = requst["ckjc_gj"] == null ? model.ckjc_gj : Convert.ToString(requst["ckjc_gj"]);
            model.ckjc_gt = requst["ckjc_gt"] == null ? model.ckjc_gt : Convert.ToString(requst["ckjc_gt"]);
            model.ckjc_fj = requst["ckjc_fj"] == null ? model.ckjc_fj : Convert.ToString(requst["ckjc_fj"]);
            model.ckjc_tct = requst["ckjc_tct"] == null ? model.ckjc_tct : Convert.ToString(requst["ckjc_tct"]);
            // last_modified is stamped even when no parameter was present at all.
            model.last_modified = DateTime.Now;
        }
        /// <summary>
        /// Each field is passed its JSON token and its current value, and JString.GetValueOrDefault
        /// decides which one is kept. The integer time fields use the same call with their int
        /// values, so no empty-string rule is applied here.
        /// </summary>
        public static void stqkWriteModel(Newtonsoft.Json.Linq.JObject ObjBodyInfo, BodyConditionRecord model)
        {
            model.ybqk_ex = JString.GetValueOrDefault(ObjBodyInfo["ybqk_ex"], model.ybqk_ex);
            model.ybqk_ot = JString.GetValueOrDefault(ObjBodyInfo["ybqk_ot"], model.ybqk_ot);
            model.ybqk_ty = JString.GetValueOrDefault(ObjBodyInfo["ybqk_ty"], model.ybqk_ty);
            model.ybqk_tt = JString.GetValueOrDefault(ObjBodyInfo["ybqk_tt"], model.ybqk_tt);
            model.ybqk_xlei = JString.GetValueOrDefault(ObjBodyInfo["ybqk_xlei"], model.ybqk_xlei);
            model.ybqk_xji = JString.GetValueOrDefault(ObjBodyInfo["ybqk_xji"], model.ybqk_xji);
            model.ybqk_ydcx = JString.GetValueOrDefault(ObjBodyInfo["ybqk_ydcx"], model.ybqk_ydcx);
            model.ybqk_bd = JString.GetValueOrDefault(ObjBodyInfo["ybqk_bd"], model.ybqk_bd);
            model.ybqk_zyfy = JString.GetValueOrDefault(ObjBodyInfo["ybqk_zyfy"], model.ybqk_zyfy);
            model.ybqk_zyfy_sj = JString.GetValueOrDefault(ObjBodyInfo["ybqk_zyfy_sj"],model.ybqk_zyfy_sj);
            model.ybqk_bdgr = JString.GetValueOrDefault(ObjBodyInfo["ybqk_bdgr"], model.ybqk_bdgr);
            model.ybqk_bdgr_sj = JString.GetValueOrDefault(ObjBodyInfo["ybqk_bdgr_sj"],model.ybqk_bdgr_sj);

            model.tgjc_xin = JString.GetValueOrDefault(ObjBodyInfo["tgjc_xin"], model.tgjc_xin);
            model.tgjc_gan = JString.GetValueOrDefault(ObjBodyInfo["tgjc_gan"], model.tgjc_gan);
            model.tgjc_pi = JString.GetValueOrDefault(ObjBodyInfo["tgjc_pi"], model.tgjc_pi);
            model.tgjc_fei = JString.GetValueOrDefault(ObjBodyInfo["tgjc_fei"], model.tgjc_fei);
            model.tgjc_xk = JString.GetValueOrDefault(ObjBodyInfo["tgjc_xk"], model.tgjc_xk);
            model.tgjc_jz = JString.GetValueOrDefault(ObjBodyInfo["tgjc_jz"], model.tgjc_jz);
            model.tgjc_jzx = JString.GetValueOrDefault(ObjBodyInfo["tgjc_jzx"], model.tgjc_jzx);
            model.tgjc_kq = JString.GetValueOrDefault(ObjBodyInfo["tgjc_kq"], model.tgjc_kq);
            model.tgjc_pf = JString.GetValueOrDefault(ObjBodyInfo["tgjc_pf"], model.tgjc_pf);
            model.tgjc_sz = JString.GetValueOrDefault(ObjBodyInfo["tgjc_sz"], model.tgjc_sz);
            model.tgjc_rf = JString.GetValueOrDefault(ObjBodyInfo["tgjc_rf"], model.tgjc_rf);
            model.tgjc_rt = JString.GetValueOrDefault(ObjBodyInfo["tgjc_rt"], model.tgjc_rt);
            model.tgjc_yan = JString.GetValueOrDefault(ObjBodyInfo["tgjc_yan"], model.tgjc_yan);
            model.tgjc_hx = JString.GetValueOrDefault(ObjBodyInfo["tgjc_hx"], model.tgjc_hx);
            model.tgjc_fz = JString.GetValueOrDefault(ObjBodyInfo["tgjc_fz"], model.tgjc_fz);
            model.tgjc_yyzk = JString.GetValueOrDefault(ObjBodyInfo["tgjc_yyzk"], model.tgjc_yyzk);
            model.tgjc_fyzk = JString.GetValueOrDefault(ObjBodyInfo["tgjc_fyzk"], model.tgjc_fyzk);

            model.tgjc_gmhr = JString.GetValueOrDefault(ObjBodyInfo["tgjc_gmhr"], model.tgjc_gmhr);

            model.ckjc_wy = JString.GetValueOrDefault(ObjBodyInfo["ckjc_wy"], model.ckjc_wy);
            model.ckjc_yd = JString.GetValueOrDefault(ObjBodyInfo["ckjc_yd"], model.ckjc_yd);
            model.ckjc_gj = JString.GetValueOrDefault(ObjBodyInfo["ckjc_gj"], model.ckjc_gj);
            model.ckjc_gt = JString.GetValueOrDefault(ObjBodyInfo["ckjc_gt"], model.ckjc_gt);
            model.ckjc_fj = JString.GetValueOrDefault(ObjBodyInfo["ckjc_fj"], model.ckjc_fj);
            model.ckjc_tct = JString.GetValueOrDefault(ObjBodyInfo["ckjc_tct"], model.ckjc_tct);
            // Stamped on every call, as in the request overload, whether or not any token was
            // present.
            model.last_modified = DateTime.Now;
        }
    }
}
