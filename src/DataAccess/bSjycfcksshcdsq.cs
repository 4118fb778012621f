using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_ck_sshcd_sq
    /// </summary>
    public class bSjycfcksshcdsq : TableAccess<sj_ycf_ck_sshcd_sq>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_sshcd_sq
    /// </summary>
    public class bRzsjycfcksshcdsq : LogAccess<sj_ycf_ck_sshcd_sq>
    {
    }
}
