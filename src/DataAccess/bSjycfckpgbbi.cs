using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_ck_pgb_bi
    /// </summary>
    public class bSjycfckpgbbi : TableAccess<PgbBiModel>
    {
        public static PgbBiModel GetInitModel(loginCzy Czy, string p1) { throw new NotImplementedException(); }
    }

    /// <summary>
    /// 日志 rz_sj_ycf_ck_pgb_bi
    /// </summary>
    public class bRzsjycfckpgbbi : LogAccess<PgbBiModel>
    {
    }
}
