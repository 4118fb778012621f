using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_ck_fmdj
    /// </summary>
    public class bSjycfckfmdj : TableAccess<DeliveryRecord>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_fmdj
    /// </summary>
    public class bRzsjycfckfmdj : LogAccess<DeliveryRecord>
    {
    }
}
