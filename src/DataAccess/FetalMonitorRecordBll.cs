using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_tejh_mx
    /// </summary>
    public class FetalMonitorRecordBll : TableAccess<FetalMonitorRecord>
    {
    }
}
