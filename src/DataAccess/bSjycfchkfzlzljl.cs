using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_chkfzl_zljl
    /// </summary>
    public class bSjycfchkfzlzljl : TableAccess<sj_ycf_chkfzl_zljl>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_chkfzl_zljl
    /// </summary>
    public class bRzsjycfchkfzlzljl : LogAccess<sj_ycf_chkfzl_zljl>
    {
    }
}
