using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_fybj_yytz_yyqd
    /// </summary>
    public class bSjfybjyytzyyqd : TableAccess<sj_fybj_yytz_yyqd>
    {
    }

    /// <summary>
    /// 日志 rz_sj_fybj_yytz_yyqd
    /// </summary>
    public class bRzsjfybjyytzyyqd : LogAccess<sj_fybj_yytz_yyqd>
    {
    }
}
