using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_gwycf_gltz_zd
    /// </summary>
    public class bSjycfgwycfgltzzd : TableAccess<sj_ycf_gwycf_gltz_zd>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_gwycf_gltz_zd
    /// </summary>
    public class bRzsjycfgwycfgltzzd : LogAccess<sj_ycf_gwycf_gltz_zd>
    {
    }
}
