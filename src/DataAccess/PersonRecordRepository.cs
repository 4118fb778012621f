using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_fybj_grxx
    /// </summary>
    public class PersonRecordRepository : TableAccess<PatientInfo>
    {
    }

    /// <summary>
    /// 日志 rz_sj_fybj_grxx
    /// </summary>
    public class bRzsjfybjgrxx : LogAccess<PatientInfo>
    {
    }
}
