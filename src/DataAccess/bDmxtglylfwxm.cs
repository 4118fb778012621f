using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// dm_xtgl_ylfwxm
    /// </summary>
    public class bDmxtglylfwxm : TableAccess<dm_xtgl_ylfwxm>
    {
    }
}
