using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_cqjc
    /// </summary>
    public class PrenatalCheckRepository : TableAccess<PrenatalCheckup>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_cqjc
    /// </summary>
    public class bRzsjycfcqjc : LogAccess<PrenatalCheckup>
    {
    }
}
