using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_fybj_bsjl
    /// </summary>
    public class bSjfybjbsjl : TableAccess<MedicalHistoryRecord>
    {
    }

    /// <summary>
    /// 日志 rz_sj_fybj_bsjl
    /// </summary>
    public class bRzsjfybjbsjl : LogAccess<MedicalHistoryRecord>
    {
    }
}
