using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_gwycf_sfb
    /// </summary>
    public class bSjycfgwycfsfb : TableAccess<FollowUpVisit>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_gwycf_sfb
    /// </summary>
    public class bRzsjycfgwycfsfb : LogAccess<FollowUpVisit>
    {
    }
}
