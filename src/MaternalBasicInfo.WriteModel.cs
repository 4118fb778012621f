/*
 * Fills a maternity basic record from a person JSON object and a pregnancy JSON object, validates
 * it, builds a daily serial number, and issues one stock item at first filing. jbzlWriteModel
 * overlays only the keys present in the JSON. It derives the ID type, birth date, age and integer
 * gestational week, and resolves hospital, doctor and address names through lookups keyed by the
 * record's yhid. jbzlSaveVal returns every failed rule as one concatenated message string, and
 * reads per-unit local settings for the card-number, region-level and duplicate checks. mzjkscSave
 * runs only when a local setting enables it, and hands the earliest-expiring stock row to the
 * issuing routine.
 */
using System;
using System.Text;
using Newtonsoft.Json.Linq;

using JGeneral;
using eroStandComm;
using AppInterFace;
using JDBGeneral;
using Data2;

namespace AppYcf
{
    public partial class MaternalBasicInfo : BzInterFace
    {
        /// <summary>
        /// A key missing from either JObject keeps the model's current value, and a present key
        /// overwrites it. The order of steps matters: the ID number precedes the ID-type default,
        /// birth and filing dates precede the age computation, and the hospital id precedes the
        /// fallback to dwid. model.yhid and dwid must already be set, because every lookup uses
        /// them.
        /// </summary>
        public static void jbzlWriteModel(JObject ObjPerson, JObject ObjPregnancy, Data2.MaternityBasicRecord model)
        {
            model.kh = ObjPerson["kh"] == null ? model.kh : Convert.ToString(ObjPerson["kh"]);
            // The name is trimmed of spaces in both branches, so an existing value is trimmed too,
            // and model.xm must be non-null when the key is absent.
            model.xm = ObjPerson["xm"] == null ? model.xm.Trim(' ') : Convert.ToString(ObjPerson["xm"]).Trim(' ');
            model.lxdh = ObjPerson["lxdh"] == null ? model.lxdh : Convert.ToString(ObjPerson["lxdh"]);

            model.sfz_lx = ObjPerson["sfz_lx"] == null ? model.sfz_lx : Convert.ToString(ObjPerson["sfz_lx"]);
            model.sfz_hm = ObjPerson["sfz_hm"] == null ? model.sfz_hm : Convert.ToString(ObjPerson["sfz_hm"]);

            // An ID number without a type defaults to the resident ID type, which later turns on
            // the checksum validation in jbzlSaveVal.
            if (string.IsNullOrEmpty(model.sfz_lx) && !string.IsNullOrEmpty(model.sfz_hm))
            {
                model.sfz_lx = "居民身份证";
            }

            // An empty date string keeps the existing birth date rather than failing conversion. A
            // non-empty string must parse as a date or Convert throws.
            model.csrq = ObjPerson["csrq"] == null ? model.csrq : (string.IsNullOrEmpty(ObjPerson["csrq"].ToString()) ? model.csrq : Convert.ToDateTime(ObjPerson["csrq"]));

            // If the birth date is still the null-date default, it is read from the ID number at
            // characters 6–13 as year, month and day. For example, "19900315" at index 6 gives
            // 1990-03-15. Any exception from short input or an unparseable date is swallowed, and
            // csrq keeps the default.
            if (model.csrq == DefaultValue.DefaultValueForNullDate && !string.IsNullOrEmpty(model.sfz_hm))
            {
                try
                {
                    string strNian = model.sfz_hm.Substring(6, 4);
                    string strYue = model.sfz_hm.Substring(10, 2);
                    string strRi = model.sfz_hm.Substring(12, 2);
                    model.csrq = Convert.ToDateTime(strNian + "-" + strYue + "-" + strRi);
                }
                catch (Exception) { }
            }

            model.jdrq = ObjPregnancy["jdrq"] == null ? model.jdrq : (string.IsNullOrEmpty(ObjPregnancy["jdrq"].ToString()) ? model.csrq : Convert.ToDateTime(ObjPregnancy["jdrq"]));

            model.nl = ObjPerson["nl"] == null ? model.nl : Convert.ToByte(ObjPerson["nl"]);

            // An age left at the default byte value is computed by JString.GetYzNlYl from the
            // birth and filing dates. The iDays output is stored, and Convert.ToByte throws if it
            // exceeds 255.
            if (model.nl == DefaultValue.DefaultValueForByte)
            {
                string strNl = string.Empty; int iDays = 0; string strYl = string.Empty;
                JString.GetYzNlYl("age", model.csrq, model.jdrq, out strNl, out iDays, out strYl);
                model.nl = Convert.ToByte(iDays);
            }

            model.dqfl = ObjPerson["dqfl"] == null ? model.dqfl : Convert.ToString(ObjPerson["dqfl"]);
            model.hkfl = ObjPerson["hkfl"] == null ? model.hkfl : Convert.ToString(ObjPerson["hkfl"]);
            model.hkfl_yf = ObjPerson["hkfl_yf"] == null ? model.hkfl_yf : Convert.ToByte(ObjPerson["hkfl_yf"]);

            model.cxfl = ObjPerson["cxfl"] == null ? model.cxfl : Convert.ToString(ObjPerson["cxfl"]);
            model.czfl = ObjPerson["czfl"] == null ? model.czfl : Convert.ToString(ObjPerson["czfl"]);
            model.hjfl = ObjPerson["hjfl"] == null ? model.hjfl : Convert.ToString(ObjPerson["hjfl"]);
            model.djny_n = ObjPerson["djny_n"] == null ? model.djny_n : Convert.ToString(ObjPerson["djny_n"]);
            model.djny_y = ObjPerson["djny_y"] == null ? model.djny_y : Convert.ToString(ObjPerson["djny_y"]);

            model.mz = ObjPerson["mz"] == null ? model.mz : Convert.ToString(ObjPerson["mz"]);
            model.whcd = ObjPerson["whcd"] == null ? model.whcd : Convert.ToString(ObjPerson["whcd"]);
            model.hyzk = ObjPerson["hyzk"] == null ? model.hyzk : Convert.ToString(ObjPerson["hyzk"]);
            model.hl = ObjPerson["hl"] == null ? model.hl : Convert.ToDouble(ObjPerson["hl"]);
            model.gj = ObjPerson["gj"] == null ? model.gj : Convert.ToString(ObjPerson["gj"]);
            model.zy = ObjPerson["zy"] == null ? model.zy : Convert.ToString(ObjPerson["zy"]);
            model.gz = ObjPerson["gz"] == null ? model.gz : Convert.ToString(ObjPerson["gz"]);
            model.gzdw = ObjPerson["gzdw"] == null ? model.gzdw : Convert.ToString(ObjPerson["gzdw"]);

            // Pregnancy and birth counts are bytes, so non-numeric or out-of-range JSON values
            // throw here.
            model.yc = ObjPregnancy["yc"] == null ? model.yc : Convert.ToByte(ObjPregnancy["yc"]);
            model.cc = ObjPregnancy["cc"] == null ? model.cc : Convert.ToByte(ObjPregnancy["cc"]);
            model.rsfs = ObjPregnancy["rsfs"] == null ? model.rsfs : Convert.ToString(ObjPregnancy["rsfs"]);
            model.mcyj = ObjPregnancy["mcyj"] == null ? model.mcyj : (string.IsNullOrEmpty(ObjPregnancy["mcyj"].ToString()) ? model.mcyj : Convert.ToDateTime(ObjPregnancy["mcyj"]));
            model.ycq = ObjPregnancy["ycq"] == null ? model.ycq : (string.IsNullOrEmpty(ObjPregnancy["ycq"].ToString()) ? model.ycq : Convert.ToDateTime(ObjPregnancy["ycq"]));
            model.jdyz = ObjPregnancy["jdyz"] == null ? model.jdyz : Convert.ToString(ObjPregnancy["jdyz"]);

            // The text before the first '+' becomes the integer week: "12+3" gives 12, and "12"
            // also gives 12. A non-integer prefix throws.
            if (!string.IsNullOrEmpty(model.jdyz))
            {
                model.jdyz2 = Convert.ToInt32(model.jdyz.Split('+')[0]);
            }

            model.jdyyid = ObjPregnancy["jdyyid"] == null ? model.jdyyid : Convert.ToString(ObjPregnancy["jdyyid"]);
            // The hospital name comes from the unit lookup, or is "-" when the id is not found.
            Data2.UnitCode modelDwdm = DataAccess.OrgUnitLogic.GetModel(model.yhid, model.jdyyid);
            if (modelDwdm != null) { model.jdyy = modelDwdm.mc; }
            else { model.jdyy = "-"; }
            // This runs after the lookup and overrides it: an empty hospital id falls back to the
            // record's own unit id with the name "-".
            if (string.IsNullOrEmpty(model.jdyyid)) { model.jdyyid = model.dwid; model.jdyy = "-"; }

            // The doctor is touched only when the key exists. The id is stored even if empty. An
            // empty id keeps the prior name, and an unknown id gives "-".
            if (ObjPregnancy["jdysid"] != null)
            {
                model.jdysid = ObjPregnancy["jdysid"].ToString();
                Data2.StaffCode modelRydm = DataAccess.StaffCodeLogic.GetModel(model.yhid, ObjPregnancy["jdysid"].ToString());
                string strXm = "-"; if (modelRydm != null) { strXm = modelRydm.xm; }
                model.jdys = string.IsNullOrEmpty(ObjPregnancy["jdysid"].ToString()) ? model.jdys : strXm;
            }

            // When the key is absent, the stored arrdqid is looked up again. A found region
            // replaces arrdqid, dqid and dqfhmc together. An unfound one leaves all three
            // unchanged, while the detail text is still taken from JSON.
            string strArrDqid = ObjPerson["hkdz_dqid"] == null ? model.hkdz_arrdqid : Convert.ToString(ObjPerson["hkdz_dqid"]);
            Data2.AdminRegion xzdq = DataAccess.AdminRegionLogic.GetModel(model.yhid, strArrDqid);
            if (xzdq != null) { model.hkdz_arrdqid = xzdq.arrdqid; model.hkdz_dqid = xzdq.dqid; model.hkdz_dqfhmc = xzdq.dqfhmc; }
            model.hkdz_mx = ObjPerson["hkdz_mx"] == null ? model.hkdz_mx : Convert.ToString(ObjPerson["hkdz_mx"]);

            strArrDqid = ObjPerson["jtzz_dqid"] == null ? model.jtzz_arrdqid : Convert.ToString(ObjPerson["jtzz_dqid"]);
            xzdq = DataAccess.AdminRegionLogic.GetModel(model.yhid, strArrDqid);
            if (xzdq != null) { model.jtzz_arrdqid = xzdq.arrdqid; model.jtzz_dqid = xzdq.dqid; model.jtzz_dqfhmc = xzdq.dqfhmc; }
            model.jtzz_mx = ObjPerson["jtzz_mx"] == null ? model.jtzz_mx : Convert.ToString(ObjPerson["jtzz_mx"]);

            // Called only after both addresses are resolved, so it receives the updated region
            // fields.
            DataAccess.CaseFileRepository.jbzlGsdWrite(model);

            // These seven flags are reset to false on every write, whatever the input, and the
            // timestamp is refreshed.
            model.zz = false;
            model.sbsc = false;
            model.gwycf = false;
            model.ckdj = false;
            model.zzrc = false;
            model.ycfsw = false;
            model.ja = false;
            model.bz = ObjPerson["bz"] == null ? model.bz : Convert.ToString(ObjPerson["bz"]);
            model.last_modified = DateTime.Now;
        }

        /// <summary>
        /// The result is the yyMMdd prefix followed by a sequence. If none exists today, the result
        /// is prefix+"00001". If today's maximum is prefix+"00007", the next is prefix+"00008",
        /// because max+1 is taken as a bigint.
        /// </summary>
        public static string jbzlYcfbh()
        {
            string strRes = DateTime.Now.ToString("yyMMdd") + "00001";
            object oNum = DbHelper.GetSingle("select max(CAST(ycfbh as bigint)) as num from " + DbHelper.FreeServiceDatabase + ".dbo.sj_ycf_jbzl where ycfbh like '" + DateTime.Now.ToString("yyMMdd") + "%'");
            if (Convert.ToInt64(oNum) > 0) { long bh = Convert.ToInt64(oNum); bh++; strRes = bh.ToString(); }

            return strRes;
        }

        /// <summary>
        /// An empty return means the record passed; otherwise the messages are appended with no
        /// separator. With b true, the card and ID duplicate checks run only if every earlier rule
        /// passed. With b false, only the ID duplicate check runs, and it runs always. kxx supplies
        /// the card type for the card check.
        /// </summary>
        private static string jbzlSaveVal(bool b, Data2.MaternityBasicRecord model, Data2.MaternalBasicInfo kxx)
        {
            StringBuilder sb = new StringBuilder();
            if (string.IsNullOrEmpty(model.xm))
            {
                sb.Append("姓名不能为空!");
            }

            // The card number is required only when either of two unit settings equals "True"
            // exactly. This comparison is case-sensitive, unlike mzjkscSave, which also accepts
            // "true".
            if (string.IsNullOrEmpty(model.kh) && (DataAccess.LocalSettingsLogic.getDqz(model.yhid, model.dwid, "204002") == "True" || DataAccess.LocalSettingsLogic.getDqz(model.yhid, model.dwid, "203002") == "True"))
            {
                sb.Append("卡号不能为空!");
            }

            if (string.IsNullOrEmpty(model.csrq.ToString()))
            {
                sb.Append("出生日期不能为空!");
            }

            if (string.IsNullOrEmpty(model.lxdh))
            {
                sb.Append("联系电话不能为空!");
            }

            if (string.IsNullOrEmpty(model.hkdz_dqid))
            {
                sb.Append("户口地址不能为空!");
            }

            if (string.IsNullOrEmpty(model.jtzz_dqid))
            {
                sb.Append("现住地址不能为空!");
            }

            // DefaultValueForByte marks an unset count, so a genuine value equal to it is also
            // rejected.
            if (model.yc == DefaultValue.DefaultValueForByte)
            {
                sb.Append("孕次不能为空!");
            }

            if (model.cc == DefaultValue.DefaultValueForByte)
            {
                sb.Append("产次不能为空!");
            }

            if (string.IsNullOrEmpty(model.mcyj.ToString()))
            {
                sb.Append("末次月经不能为空!");
            }

            if (model.ycq == DefaultValue.DefaultValueForNullDate)
            {
                sb.Append("预产期不能为空!");
            }

            if (model.jdrq == DefaultValue.DefaultValueForNullDate)
            {
                sb.Append("建档日期不能为空!");
            }

            if (string.IsNullOrEmpty(model.jdyz))
            {
                sb.Append("建档孕周不能为空!");
            }

            if (string.IsNullOrEmpty(model.whcd))
            {
                sb.Append("文化程度不能为空!");
            }

            if (string.IsNullOrEmpty(model.jdys))
            {
                sb.Append("建档医生不能呢为空!");
            }

            if (string.IsNullOrEmpty(model.mz))
            {
                sb.Append("孕妇民族为空!");
            }

            // The allowed age range is inclusive at both ends: 12 and 60 pass, and 11 and 61 fail.
            if (model.nl < 12 || model.nl > 60)
            {
                sb.Append("母亲年龄应当介于12-60岁之间");
            }

            // The date rules require filing ≤ now, last period < filing, birth < last period, and
            // last period ≤ now. Each failure adds its own message.
            if (DateTime.Compare(DateTime.Now, model.jdrq) < 0)
            {
                sb.Append("建档日期不能大于当前日期!");
            }

            if (DateTime.Compare(model.jdrq, model.mcyj) <= 0)
            {
                sb.Append("建档日期必须大于末次月经!");
            }

            if (DateTime.Compare(model.mcyj, model.csrq) <= 0)
            {
                sb.Append("末次月经必须大于出生日期!");
            }

            if (DateTime.Compare(DateTime.Now, model.mcyj) < 0)
            {
                sb.Append("末次月经必须小于当前日期!");
            }

            // An ID number longer than 15 characters gets the 18-digit checksum; any shorter one
            // gets the 15-digit check.
            if (model.sfz_lx == "居民身份证")
            {
                if (model.sfz_hm.Length > 15)
                {
                    if (!JString.CheckIDCard18(model.sfz_hm))
                    {
                        sb.Append("居民身份证号码校验未通过");
                    }
                }
                else
                {
                    if (!JString.CheckIDCard15(model.sfz_hm))
                    {
                        sb.Append("居民身份证号码校验未通过");
                    }
                }
            }

            // The region-level settings 203004/203005 are preferred. Only when 203004 is empty do
            // both switch to 204004/204005.
            string strJbzlXj = DataAccess.LocalSettingsLogic.getDqz(model.yhid, model.dwid, "203004");
            string strJbzlXjgz = DataAccess.LocalSettingsLogic.getDqz(model.yhid, model.dwid, "203005");
            if (string.IsNullOrEmpty(strJbzlXj))
            {
                strJbzlXj = DataAccess.LocalSettingsLogic.getDqz(model.yhid, model.dwid, "204004");
                strJbzlXjgz = DataAccess.LocalSettingsLogic.getDqz(model.yhid, model.dwid, "204005");
            }

            // A missing level defaults to 4, and a non-numeric setting throws.
            byte xzjb = string.IsNullOrEmpty(strJbzlXj) ? Convert.ToByte(4) : Convert.ToByte(strJbzlXj);
            byte xzjbgz = string.IsNullOrEmpty(strJbzlXjgz) ? Convert.ToByte(4) : Convert.ToByte(strJbzlXjgz);

            Data2.AdminRegion modelHkadq = DataAccess.AdminRegionLogic.GetModel(model.yhid, model.hkdz_dqid);
            Data2.AdminRegion modelJzadq = DataAccess.AdminRegionLogic.GetModel(model.yhid, model.jtzz_dqid);
            // A region whose level is below the required level adds a message. Regions that are
            // not found skip this check.
            if (modelHkadq != null)
            {
                if (modelHkadq.xzjb < xzjb) { sb.Append("户口地址至少要选择到" + JString.getXzjbMc(xzjb)); }
            }

            if (modelJzadq != null)
            {
                if (modelJzadq.xzjb < xzjbgz) { sb.Append("现住地址至少要选择到" + JString.getXzjbMc(xzjbgz)); }
            }

            if (b && string.IsNullOrEmpty(sb.ToString()))
            {
                // Duplicates are other records (a different ycfid) with the same ID number, ja=0
                // and jd=1, whose due date plus three months is still after now.
                var sbSql = new StringBuilder("and ja=0 and sfz_hm='" + SqlText(model.sfz_hm) + "' and jd=1 and ycfid<>'" + SqlText(model.ycfid) + "' and DATEADD(MONTH,3,ycq)>GETDATE()");
                var listJbzl = DataAccess.CaseFileRepository.GetModelFilter(model.yhid, sbSql.ToString());
                if (listJbzl.Count > 0) { sb.Append("已有居民身份证号相同的孕产妇存在!"); }

                // A card duplicate is any zxk=0 row with the same card number and card type.
                var sbSql2 = new StringBuilder("and zxk=0 and kh='" + SqlText(model.kh) + "' and klx='" + SqlText(kxx.klx) + "'");
                var listKxx = DataAccess.bSjfybjkxx.GetModelFilter(model.yhid, sbSql2.ToString());
                if (listKxx.Count > 0) { sb.Append("已有相同卡号存在!"); }
            }
            else
            {
                // This runs whenever the earlier branch did not, even if other errors exist, and
                // gives its own message.
                var sbSql = new StringBuilder("and ja=0 and sfz_hm='" + SqlText(model.sfz_hm) + "' and jd=1 and ycfid<>'" + SqlText(model.ycfid) + "' and DATEADD(MONTH,3,ycq)>GETDATE()");
                var listJbzl = DataAccess.CaseFileRepository.GetModelFilter(model.yhid, sbSql.ToString());
                if (listJbzl.Count > 0) { sb.Append("已有姓名居民身份证号相同的孕产妇存在!"); }
            }

            return sb.ToString();
        }

        /// <summary>
        /// The step does nothing unless one of two unit settings is "True" or "true", and does
        /// nothing when no stock row is found.
        /// </summary>
        private static void mzjkscSave(Data2.PatientInfo grxx, Data2.MaternityBasicRecord jbzl, System.Collections.ArrayList List, System.Collections.ArrayList ListRz)
        {
            string strYcfkfmzjksc = DataAccess.LocalSettingsLogic.getDqz(jbzl.yhid, jbzl.dwid, "204010");
            string strYcfkfmzjksc2 = DataAccess.LocalSettingsLogic.getDqz(jbzl.yhid, jbzl.dwid, "203010");
            if (strYcfkfmzjksc == "True" || strYcfkfmzjksc == "true" || strYcfkfmzjksc2 == "True" || strYcfkfmzjksc2 == "true")
            {
                // Stock for module 211 at the record's unit is filtered to kczt "存量" with positive
                // quantity and sorted by yxq ascending, so list[0] is the earliest to expire.
                var list = DataAccess.bSjwzkcb.GetModelFilter(jbzl.yhid, " and mkid='211' and kcdwid='" + SqlText(jbzl.dwid) + "' and kczt='存量' and kcsl>0 order by yxq asc");
                if (list.Count > 0)
                {
                    // A quantity of 1 is issued from list[0], and the caller's List and ListRz are
                    // passed through unchanged.
                    DataAccess.bSjwzff.wzffSave("211", "", "女", "sj_ycf_jbzl", jbzl.ycfid, "首次", "", "", jbzl.lxdh, jbzl, grxx, null, list[0], 1, List, ListRz);
                }
            }
        }
    }
}
