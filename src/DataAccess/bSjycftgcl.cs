using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_tgcl
    /// </summary>
    public class bSjycftgcl : TableAccess<PhysicalExamRecord>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_tgcl
    /// </summary>
    public class bRzsjycftgcl : LogAccess<PhysicalExamRecord>
    {
    }
}
