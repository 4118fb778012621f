using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_ck_pgb_dg
    /// </summary>
    public class bSjycfckpgbdg : TableAccess<sj_ycf_ck_pgb_dg>
    {
        public static sj_ycf_ck_pgb_dg GetInitModel(loginCzy Czy, string p1) { throw new NotImplementedException(); }
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_pgb_dg
    /// </summary>
    public class bRzsjycfckpgbdg : LogAccess<sj_ycf_ck_pgb_dg>
    {
    }
}
