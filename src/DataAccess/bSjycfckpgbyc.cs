using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_ck_pgb_yc
    /// </summary>
    public class bSjycfckpgbyc : TableAccess<sj_ycf_ck_pgb_yc>
    {
        public static sj_ycf_ck_pgb_yc GetInitModel(loginCzy Czy, string p1) { throw new NotImplementedException(); }
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_pgb_yc
    /// </summary>
    public class bRzsjycfckpgbyc : LogAccess<sj_ycf_ck_pgb_yc>
    {
    }
}
