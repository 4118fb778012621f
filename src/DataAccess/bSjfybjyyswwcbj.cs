using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_fybj_yysw_wcbj
    /// </summary>
    public class bSjfybjyyswwcbj : TableAccess<AppointmentRecord>
    {
    }

    /// <summary>
    /// 日志 rz_sj_fybj_yysw_wcbj
    /// </summary>
    public class bRzsjfybjyyswwcbj : LogAccess<AppointmentRecord>
    {
    }
}
