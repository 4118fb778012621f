using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_jbqk_extend
    /// </summary>
    public class bSjycfjbqkextend : TableAccess<sj_ycf_jbqk_extend>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_jbqk_extend
    /// </summary>
    public class bRzsjycfjbqkextend : LogAccess<sj_ycf_jbqk_extend>
    {
    }
}
