using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_cscz
    /// </summary>
    public class bSjycfcscz : TableAccess<PrenatalMeasurement>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_cscz
    /// </summary>
    public class bRzsjycfcscz : LogAccess<PrenatalMeasurement>
    {
    }
}
