using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_fybj_yysw_yqdj
    /// </summary>
    public class bSjfybjyyswyqdj : TableAccess<sj_fybj_yysw_yqdj>
    {
    }

    /// <summary>
    /// 日志 rz_sj_fybj_yysw_yqdj
    /// </summary>
    public class bRzsjfybjyyswyqdj : LogAccess<sj_fybj_yysw_yqdj>
    {
    }
}
