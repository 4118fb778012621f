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
        /// 级联选择的地区编码串(arrdqid, 各级编码以逗号分隔)中最末一级的编码; 单个编码原样返回
        /// </summary>
        public static string GetDqid(string hkdq_bh)
        {
            if (string.IsNullOrEmpty(hkdq_bh))
            {
                return string.Empty;
            }
            string[] arr = hkdq_bh.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            return arr.Length == 0 ? string.Empty : arr[arr.Length - 1].Trim();
        }
    }
}
