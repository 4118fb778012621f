using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_jbqk
    /// </summary>
    public class bSjycfjbqk : TableAccess<BasicConditionRecord>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_jbqk
    /// </summary>
    public class bRzsjycfjbqk : LogAccess<BasicConditionRecord>
    {
    }
}
