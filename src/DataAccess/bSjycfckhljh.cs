using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_ck_hljh
    /// </summary>
    public class bSjycfckhljh : TableAccess<NursingPlan>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_hljh
    /// </summary>
    public class bRzsjycfckhljh : LogAccess<NursingPlan>
    {
    }
}
