using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_fybj_ddjl
    /// </summary>
    public class bSjfybjddjl : TableAccess<sj_fybj_ddjl>
    {
    }
}
