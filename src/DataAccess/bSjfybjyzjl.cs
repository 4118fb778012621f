using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_fybj_yzjl
    /// </summary>
    public class bSjfybjyzjl : TableAccess<OrderRecord>
    {
    }

    /// <summary>
    /// 日志 rz_sj_fybj_yzjl
    /// </summary>
    public class bRzsjfybjyzjl : LogAccess<OrderRecord>
    {
    }
}
