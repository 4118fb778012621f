using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_gwycf_gltz
    /// </summary>
    public class bSjycfgwycfgltz : TableAccess<sj_ycf_gwycf_gltz>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_gwycf_gltz
    /// </summary>
    public class bRzsjycfgwycfgltz : LogAccess<sj_ycf_gwycf_gltz>
    {
    }
}
