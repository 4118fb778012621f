using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_sfb
    /// </summary>
    public class bSjycfsfb : TableAccess<PrenatalVisitRecord>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_sfb
    /// </summary>
    public class bRzsjycfsfb : LogAccess<PrenatalVisitRecord>
    {
    }
}
