using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_ck_sshcd
    /// </summary>
    public class bSjycfcksshcd : TableAccess<sj_ycf_ck_sshcd>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_sshcd
    /// </summary>
    public class bRzsjycfcksshcd : LogAccess<sj_ycf_ck_sshcd>
    {
    }
}
