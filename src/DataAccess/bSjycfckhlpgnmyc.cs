using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_ck_hlpg_nmyc
    /// </summary>
    public class bSjycfckhlpgnmyc : TableAccess<sj_ycf_ck_hlpg_nmyc>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_hlpg_nmyc
    /// </summary>
    public class bRzsjycfckhlpgnmyc : LogAccess<sj_ycf_ck_hlpg_nmyc>
    {
    }
}
