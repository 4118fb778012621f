using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_fybj_zzjl
    /// </summary>
    public class bSjfybjzzjl : TableAccess<ReferralRecord>
    {
    }

    /// <summary>
    /// 日志 rz_sj_fybj_zzjl
    /// </summary>
    public class bRzsjfybjzzjl : LogAccess<ReferralRecord>
    {
    }
}
