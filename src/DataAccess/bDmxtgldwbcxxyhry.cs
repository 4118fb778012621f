using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// 病床的医护人员 dm_xtgl_dw_bcxx_yhry (bcid 病床, ryid 人员, lb 医生/护士)
    /// </summary>
    public class bDmxtgldwbcxxyhry
    {
        /// <summary>
        /// 操作员单位中病床ry_bcid的床位医生
        /// </summary>
        public static List<StaffCode> bcysList(loginCzy Czy, string ry_bcid)
        {
            // Only assignments with lb equal to 医生 on the given bed are read, limited to staff
            // whose own dwid is the operator's unit.
            SqlItem item = new SqlItem("select ry.* from dm_xtgl_rydm ry"
                + " inner join dm_xtgl_dw_bcxx_yhry yhry on yhry.ryid=ry.ryid and yhry.yhid=ry.yhid"
                + " where yhry.yhid=@yhid and yhry.bcid=@bcid and yhry.lb=N'医生' and ry.dwid=@dwid");
            item.Parameters["@yhid"] = Czy.yhid;
            item.Parameters["@bcid"] = ry_bcid;
            item.Parameters["@dwid"] = Czy.dwid;
            // The rows are mapped through StaffCodeLogic's inherited Models, so they come back as
            // StaffCode objects.
            return StaffCodeLogic.Models(item);
        }
    }
}
