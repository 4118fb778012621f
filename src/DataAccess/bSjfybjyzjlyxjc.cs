using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_fybj_yzjl_yxjc
    /// </summary>
    public class bSjfybjyzjlyxjc : TableAccess<ExamResultRecord>
    {
    }

    /// <summary>
    /// 日志 rz_sj_fybj_yzjl_yxjc
    /// </summary>
    public class bRzsjfybjyzjlyxjc : LogAccess<ExamResultRecord>
    {
    }
}
