using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// dm_xtgl_dwdm_bmks_yy_mx
    /// </summary>
    public class bDmxtgldwdmbmksyymx : TableAccess<DeptExamSlot>
    {
    }
}
