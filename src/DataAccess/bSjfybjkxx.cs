using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_fybj_kxx
    /// </summary>
    public class bSjfybjkxx : TableAccess<MaternalBasicInfo>
    {
    }

    /// <summary>
    /// 日志 rz_sj_fybj_kxx
    /// </summary>
    public class bRzsjfybjkxx : LogAccess<MaternalBasicInfo>
    {
    }
}
