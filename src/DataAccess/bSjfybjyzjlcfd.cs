using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_fybj_yzjl_cfd
    /// </summary>
    public class bSjfybjyzjlcfd : TableAccess<PrescriptionRecord>
    {
    }
}
