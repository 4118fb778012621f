using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_fybj_myddc
    /// </summary>
    public class bSjfybjmyddc : TableAccess<SatisfactionSurvey>
    {
    }

    /// <summary>
    /// 日志 rz_sj_fybj_myddc
    /// </summary>
    public class bRzsjfybjmyddc : LogAccess<SatisfactionSurvey>
    {
    }
}
