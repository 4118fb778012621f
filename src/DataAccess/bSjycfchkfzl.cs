using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_chkfzl
    /// </summary>
    public class bSjycfchkfzl : TableAccess<PrenatalExamRecord>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_chkfzl
    /// </summary>
    public class bRzsjycfchkfzl : LogAccess<PrenatalExamRecord>
    {
    }
}
