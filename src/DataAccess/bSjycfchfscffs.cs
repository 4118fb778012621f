using System;
using System.Collections;
using System.Collections.Generic;
using Data2;
using JDBGeneral;

namespace DataAccess
{
    /// <summary>
    /// sj_ycf_chfs_cffs
    /// </summary>
    public class bSjycfchfscffs : TableAccess<PrenatalPrescriptionMode>
    {
        public static PrenatalPrescriptionMode GetModelYw(string yhid, string fsid) { throw new NotImplementedException(); }
    }

    /// <summary>
    /// 日志 rz_sj_ycf_chfs_cffs
    /// </summary>
    public class bRzsjycfchfscffs : LogAccess<PrenatalPrescriptionMode>
    {
    }
}
