using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_gwycf_gwzz
    /// </summary>
    public class bSjycfgwycfgwzz : TableAccess<ReferralRecord2>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_gwycf_gwzz
    /// </summary>
    public class bRzsjycfgwycfgwzz : LogAccess<ReferralRecord2>
    {
    }
}
