using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_swbgk
    /// </summary>
    public class bSjycfswbgk : TableAccess<sj_ycf_swbgk>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_swbgk
    /// </summary>
    public class bRzsjycfswbgk : LogAccess<sj_ycf_swbgk>
    {
    }
}
