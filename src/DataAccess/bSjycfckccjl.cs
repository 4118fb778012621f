using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_ck_ccjl
    /// </summary>
    public class bSjycfckccjl : TableAccess<LaborProgressEntity>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_ccjl
    /// </summary>
    public class bRzsjycfckccjl : LogAccess<LaborProgressEntity>
    {
    }
}
