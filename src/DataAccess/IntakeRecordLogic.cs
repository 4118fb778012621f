using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_ck_hljl_crl
    /// </summary>
    public class IntakeRecordLogic : TableAccess<IntakeOutputEntity>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_hljl_crl
    /// </summary>
    public class IntakeLogLogic : LogAccess<IntakeOutputEntity>
    {
    }
}
