using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// dm_xtgl_dw_bcxx
    /// </summary>
    public class bDmxtgldwbcxx : TableAccess<dm_xtgl_dw_bcxx>
    {
    }

    /// <summary>
    /// 日志 rz_dm_xtgl_dw_bcxx
    /// </summary>
    public class bRzdmxtgldwbcxx : LogAccess<dm_xtgl_dw_bcxx>
    {
    }
}
