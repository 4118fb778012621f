using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_ck_hljl_dg
    /// </summary>
    public class DrainageRecordLogic : TableAccess<CatheterEntity>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_hljl_dg
    /// </summary>
    public class DrainageLogLogic : LogAccess<CatheterEntity>
    {
    }
}
