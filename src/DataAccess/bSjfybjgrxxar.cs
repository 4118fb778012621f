using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_fybj_grxx_ar
    /// </summary>
    public class bSjfybjgrxxar : TableAccess<PartnerPersonalInfo>
    {
    }

    /// <summary>
    /// 日志 rz_sj_fybj_grxx_ar
    /// </summary>
    public class bRzsjfybjgrxxar : LogAccess<PartnerPersonalInfo>
    {
    }
}
