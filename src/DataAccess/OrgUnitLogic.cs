using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// dm_xtgl_dwdm
    /// </summary>
    public class OrgUnitLogic : TableAccess<UnitCode>
    {
    }
}
