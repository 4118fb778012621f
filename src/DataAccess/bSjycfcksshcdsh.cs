using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_ck_sshcd_sh
    /// </summary>
    public class bSjycfcksshcdsh : TableAccess<sj_ycf_ck_sshcd_sh>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_sshcd_sh
    /// </summary>
    public class bRzsjycfcksshcdsh : LogAccess<sj_ycf_ck_sshcd_sh>
    {
    }
}
