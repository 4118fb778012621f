/*
 * Builds unsaved card records of type Data2.MaternalBasicInfo. The static overload fills every
 * field from its arguments, stamps fkrq and last_modified with the current time, and takes kxxid
 * from JImportData.GetTableid for the unit. The instance overload forwards to it, taking yhid, the
 * unit, the unit name and the issuer name from the operator given at construction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using Newtonsoft.Json.Linq;
using Data2;
namespace AppEtbj
{
    /// <summary>
    /// 儿童保健部分的卡信息(卡表 sj_fybj_kxx): 各类人员(rylb: ycf 孕产妇…)在发卡单位的卡
    /// </summary>
    public class sj_fybj_kxx
    {
        private HttpRequest requst;
        private loginCzy Czy;

        public sj_fybj_kxx(HttpRequest res, loginCzy _Czy)
        {
            requst = res;
            Czy = _Czy;
        }
        /// <summary>
        /// This constructor leaves the request and operator null, so on such an instance only the
        /// static overload can be used.
        /// </summary>
        public sj_fybj_kxx() { }

        /// <summary>
        /// 新卡: 单位dwid(dwmc)的fkr给人员grid发的rylb类卡, 卡类型klx、卡号kh、HIS病人号patientid; kxxifadd为true(新增)
        /// </summary>
        public static Data2.MaternalBasicInfo kxxWriteModel(string yhid, string dwid, string dwmc, string grid, string rylb, string klx, string kh, string patientid, string fkr, ref bool kxxifadd)
        {
            Data2.MaternalBasicInfo model = new Data2.MaternalBasicInfo();
            model.yhid = yhid;
            model.kxxid = JDBGeneral.JImportData.GetTableid(dwid);
            model.dwid = dwid;
            model.fkdwid = dwid;
            model.fkdwmc = dwmc;
            model.fkr = fkr;
            model.fkrq = DateTime.Now;
            model.grid = grid;
            model.rylb = rylb;
            model.klx = klx;
            model.kh = kh;
            model.patientid = patientid;
            model.zxk = false;
            model.zt = 0;
            model.last_modified = DateTime.Now;
            // The flag is set true unconditionally; no existing card is looked up here.
            kxxifadd = true;
            return model;
        }

        /// <summary>
        /// 操作员所在单位给人员grid发的新卡(HIS病人号取请求的patientid); gdxgsf为true(新增)
        /// </summary>
        public Data2.MaternalBasicInfo kxxWriteModel(string grid, string rylb, string klx, string kh, ref bool gdxgsf)
        {
            // Czy.xm fills the fkr argument, and the request indexer yields null for a missing
            // patientid, which is stored as is.
            return kxxWriteModel(Czy.yhid, Czy.dwid, Czy.dwmc, grid, rylb, klx, kh, requst["patientid"], Czy.xm, ref gdxgsf);
        }
    }
}
