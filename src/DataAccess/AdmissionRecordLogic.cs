using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_ck_rydj
    /// </summary>
    public class AdmissionRecordLogic : TableAccess<AdmissionRecord>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_rydj
    /// </summary>
    public class bRzsjycfckrydj : LogAccess<AdmissionRecord>
    {
    }
}
