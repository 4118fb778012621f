using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_fybj_jzjl_wybg
    /// </summary>
    public class bSjfybjjzjlwybg : TableAccess<ExternalReport>
    {
    }

    /// <summary>
    /// 日志 rz_sj_fybj_jzjl_wybg
    /// </summary>
    public class bRzsjfybjjzjlwybg : LogAccess<ExternalReport>
    {
    }
}
