using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_fybj_jzjl
    /// </summary>
    public class bSjfybjjzjl : TableAccess<VisitRecord>
    {
    }

    /// <summary>
    /// 日志 rz_sj_fybj_jzjl
    /// </summary>
    public class bRzsjfybjjzjl : LogAccess<VisitRecord>
    {
    }
}
