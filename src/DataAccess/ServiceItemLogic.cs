using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// dm_fybj_gmsfwxm
    /// </summary>
    public class ServiceItemLogic : TableAccess<ServiceItem>
    {
        public static string GetRegionIdForLevel(int csjb, string dqid) { throw new NotImplementedException(); }
    }
}
