using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_stqk
    /// </summary>
    public class bSjycfstqk : TableAccess<BodyConditionRecord>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_stqk
    /// </summary>
    public class bRzsjycfstqk : LogAccess<BodyConditionRecord>
    {
    }
}
