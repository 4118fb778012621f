using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_ck_pgb_dd
    /// </summary>
    public class bSjycfckpgbdd : TableAccess<PgbDdModel>
    {
        public static PgbDdModel GetInitModel(loginCzy Czy, PatientInfo grmodel, string p2) { throw new NotImplementedException(); }
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_pgb_dd
    /// </summary>
    public class bRzsjycfckpgbdd : LogAccess<PgbDdModel>
    {
    }
}
