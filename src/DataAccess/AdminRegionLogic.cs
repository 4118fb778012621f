using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// dm_xtgl_xzdq
    /// </summary>
    public class AdminRegionLogic : TableAccess<AdminRegion>
    {
        public static string GetDqid(string hkdq_bh) { throw new NotImplementedException(); }
    }
}
