using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_ck_ssfxpgb
    /// </summary>
    public class bSjycfckssfxpgb : TableAccess<sj_ycf_ck_ssfxpgb>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_ssfxpgb
    /// </summary>
    public class bRzsjycfckssfxpgb : LogAccess<sj_ycf_ck_ssfxpgb>
    {
    }
}
