using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_fybj_yytz
    /// </summary>
    public class bSjfybjyytz : TableAccess<AppointmentNotice>
    {
    }

    /// <summary>
    /// 日志 rz_sj_fybj_yytz
    /// </summary>
    public class bRzsjfybjyytz : LogAccess<AppointmentNotice>
    {
    }
}
