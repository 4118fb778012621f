using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// dm_xtgl_icd
    /// </summary>
    public class bDmxtglicd : TableAccess<IcdCode>
    {
    }
}
