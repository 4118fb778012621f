using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_fybj_yzjl_hyjc_mx
    /// </summary>
    public class bSjfybjyzjlhyjcmx : TableAccess<LabOrderItem>
    {
    }

    /// <summary>
    /// 日志 rz_sj_fybj_yzjl_hyjc_mx
    /// </summary>
    public class bRzsjfybjyzjlhyjcmx : LogAccess<LabOrderItem>
    {
    }
}
