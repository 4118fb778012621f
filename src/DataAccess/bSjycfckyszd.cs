using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_ck_yszd
    /// </summary>
    public class bSjycfckyszd : TableAccess<DoctorDiagnosis>
    {
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_yszd
    /// </summary>
    public class bRzsjycfckyszd : LogAccess<DoctorDiagnosis>
    {
    }
}
