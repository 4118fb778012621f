/*
 * Gives table access to AdminRegion rows and adds one static helper that picks the last code from
 * a comma-separated list.
 */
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
        /// <summary>
        /// 地区编码串(由省到本级, 逗号分隔)中本级的地区编码
        /// </summary>
        public static string GetDqid(string arrdqid)
        {
            if (string.IsNullOrEmpty(arrdqid))
            {
                return arrdqid;
            }
            // Empty pieces are dropped, so "11,1101," yields "1101" and ",," yields string.Empty;
            // a last piece of only spaces trims to an empty string.
            string[] ids = arrdqid.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            return ids.Length == 0 ? string.Empty : ids[ids.Length - 1].Trim();
        }
    }
}
