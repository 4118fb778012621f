using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_ck_sshcd_mz
    /// </summary>
    public class bSjycfcksshcdmz : TableAccess<sj_ycf_ck_sshcd_mz>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_sshcd_mz
    /// </summary>
    public class bRzsjycfcksshcdmz : LogAccess<sj_ycf_ck_sshcd_mz>
    {
    }
}
