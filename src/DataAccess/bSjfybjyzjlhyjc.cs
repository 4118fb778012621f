using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_fybj_yzjl_hyjc
    /// </summary>
    public class bSjfybjyzjlhyjc : TableAccess<LabOrderRecord>
    {
    }

    /// <summary>
    /// 日志 rz_sj_fybj_yzjl_hyjc
    /// </summary>
    public class bRzsjfybjyzjlhyjc : LogAccess<LabOrderRecord>
    {
    }
}
