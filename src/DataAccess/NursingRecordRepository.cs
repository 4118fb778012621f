using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_ck_hljl
    /// </summary>
    public class NursingRecordRepository : TableAccess<NursingRecordEntity>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_hljl
    /// </summary>
    public class bRzsjycfckhljl : LogAccess<NursingRecordEntity>
    {
    }
}
