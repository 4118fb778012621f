using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_ck_ccjl_jjjl
    /// </summary>
    public class bSjycfckccjljjjl : TableAccess<HandoverRecord>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_ccjl_jjjl
    /// </summary>
    public class bRzsjycfckccjljjjl : LogAccess<HandoverRecord>
    {
    }
}
