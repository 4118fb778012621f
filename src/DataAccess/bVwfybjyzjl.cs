using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// vw_fybj_yzjl
    /// </summary>
    public class bVwfybjyzjl : TableAccess<OrderView>
    {
    }
}
