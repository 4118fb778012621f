using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_fybj_gmsfw
    /// </summary>
    public class FreeServiceRecordLogic : TableAccess<FreeServiceRecord>
    {
        public static void GmsfwDelete(string p0, loginCzy Czy) { throw new NotImplementedException(); }
        public static void GmsfwSave(loginCzy Czy, string ycfid, string p2, string sjid, DateTime jcrq, string zdyyid, string zdysid, string p7, int jdyz2, string p9, ArrayList s) { throw new NotImplementedException(); }
    }

    /// <summary>
    /// 日志 rz_sj_fybj_gmsfw
    /// </summary>
    public class FreeServiceLogLogic : LogAccess<FreeServiceRecord>
    {
    }
}
