using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_tejh
    /// </summary>
    public class FetalMonitorBll : TableAccess<FetalMonitorEntity>
    {
    }
}
