using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_ck_xsedj_jbqk
    /// </summary>
    public class bSjycfckxsedjjbqk : TableAccess<sj_ycf_ck_xsedj_jbqk>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_xsedj_jbqk
    /// </summary>
    public class bRzsjycfckxsedjjbqk : LogAccess<sj_ycf_ck_xsedj_jbqk>
    {
    }
}
