using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_ck_xsedj
    /// </summary>
    public class bSjycfckxsedj : TableAccess<NewbornRecord>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_xsedj
    /// </summary>
    public class bRzsjycfckxsedj : LogAccess<NewbornRecord>
    {
    }
}
