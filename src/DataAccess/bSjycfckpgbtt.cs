using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_ck_pgb_tt
    /// </summary>
    public class bSjycfckpgbtt : TableAccess<sj_ycf_ck_pgb_tt>
    {
        public static sj_ycf_ck_pgb_tt GetInitModel(loginCzy Czy, string p1) { throw new NotImplementedException(); }
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_pgb_tt
    /// </summary>
    public class bRzsjycfckpgbtt : LogAccess<sj_ycf_ck_pgb_tt>
    {
    }
}
