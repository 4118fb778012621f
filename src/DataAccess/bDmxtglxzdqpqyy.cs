using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// dm_xtgl_xzdq_pqyy
    /// </summary>
    public class bDmxtglxzdqpqyy : TableAccess<dm_xtgl_xzdq_pqyy>
    {
    }
}
