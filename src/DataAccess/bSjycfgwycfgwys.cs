using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_gwycf_gwys
    /// </summary>
    public class bSjycfgwycfgwys : TableAccess<RiskFactor>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_gwycf_gwys
    /// </summary>
    public class bRzsjycfgwycfgwys : LogAccess<RiskFactor>
    {
    }
}
