using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_gwycf
    /// </summary>
    public class bSjycfgwycf : TableAccess<HighRiskMaternity>
    {
        public static void gwycfGwysSave(loginCzy currentOperator, string _list, string p2, string p3, ArrayList ListStr, ArrayList ListRz) { throw new NotImplementedException(); }
        public static HighRiskMaternity gwycfSave(MaternityBasicRecord _jbzl, ConsultationObject Obj, string p2, ref bool _bgwycf, ref HighRiskMaternity _ogwycf, ref List<RiskFactor> ListGwycfGwys, ref List<RiskFactor> ListGwycfGwysRz, ref List<RiskFactor> ListGwycfGwysRemove) { throw new NotImplementedException(); }
    }

    /// <summary>
    /// 日志 rz_sj_ycf_gwycf
    /// </summary>
    public class bRzsjycfgwycf : LogAccess<HighRiskMaternity>
    {
    }
}
