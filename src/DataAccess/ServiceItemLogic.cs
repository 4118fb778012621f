/*
 * Turns a region id into the id of its ancestor at a given level, for region-based service item
 * settings.
 */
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
        /// <summary>
        /// 服务项目按地区配置: 地区dqid所属的csjb级(109047, 一般为县级)地区编码
        /// </summary>
        public static string GetRegionIdForLevel(int csjb, string dqid)
        {
            // Delegates entirely to JGeneral.JString.GetRegionIdByLevel with the same arguments.
            return JGeneral.JString.GetRegionIdByLevel(csjb, dqid);
        }
    }
}
