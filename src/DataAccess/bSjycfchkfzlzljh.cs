using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_chkfzl_zljh
    /// </summary>
    public class bSjycfchkfzlzljh : TableAccess<sj_ycf_chkfzl_zljh>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_chkfzl_zljh
    /// </summary>
    public class bRzsjycfchkfzlzljh : LogAccess<sj_ycf_chkfzl_zljh>
    {
    }
}
