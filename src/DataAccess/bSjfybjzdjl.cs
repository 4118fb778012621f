using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_fybj_zdjl
    /// </summary>
    public class bSjfybjzdjl : TableAccess<sj_fybj_zdjl>
    {
    }

    /// <summary>
    /// 日志 rz_sj_fybj_zdjl
    /// </summary>
    public class bRzsjfybjzdjl : LogAccess<sj_fybj_zdjl>
    {
    }
}
