using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_ck_pgb_vte
    /// </summary>
    public class bSjycfckpgbvte : TableAccess<sj_ycf_ck_pgb_vte>
    {
        public static sj_ycf_ck_pgb_vte GetInitModel(loginCzy Czy, string p1) { throw new NotImplementedException(); }
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_pgb_vte
    /// </summary>
    public class bRzsjycfckpgbvte : LogAccess<sj_ycf_ck_pgb_vte>
    {
    }
}
