using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_ck_hlcf
    /// </summary>
    public class bSjycfckhlcf : TableAccess<NursingRound>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_hlcf
    /// </summary>
    public class bRzsjycfckhlcf : LogAccess<NursingRound>
    {
    }
}
