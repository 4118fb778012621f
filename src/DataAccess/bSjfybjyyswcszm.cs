using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_fybj_yysw_cszm
    /// </summary>
    public class bSjfybjyyswcszm : TableAccess<sj_fybj_yysw_cszm>
    {
    }

    /// <summary>
    /// 日志 rz_sj_fybj_yysw_cszm
    /// </summary>
    public class bRzsjfybjyyswcszm : LogAccess<sj_fybj_yysw_cszm>
    {
    }
}
