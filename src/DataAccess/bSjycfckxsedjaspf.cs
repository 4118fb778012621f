using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_ck_xsedj_aspf
    /// </summary>
    public class bSjycfckxsedjaspf : TableAccess<NewbornAssessment>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_xsedj_aspf
    /// </summary>
    public class bRzsjycfckxsedjaspf : LogAccess<NewbornAssessment>
    {
    }
}
