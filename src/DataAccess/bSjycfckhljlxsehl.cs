using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_ck_hljl_xsehl
    /// </summary>
    public class bSjycfckhljlxsehl : TableAccess<NewbornNursingRecordEntity>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_hljl_xsehl
    /// </summary>
    public class bRzsjycfckhljlxsehl : LogAccess<NewbornNursingRecordEntity>
    {
    }
}
