/*
 * Data access for the table TableAccess binds to PrenatalPrescriptionMode and its log; GetModelYw
 * forwards to the base key lookup.
 */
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
        /// <summary>
        /// 访视表单所显示的产妇访视记录
        /// </summary>
        public static PrenatalPrescriptionMode GetModelYw(string yhid, string fsid)
        {
            // yhid and fsid pass straight to the base GetModel, so its result and its behaviour
            // with no match are those of that method.
            return GetModel(yhid, fsid);
        }
    }

    /// <summary>
    /// 日志 rz_sj_ycf_chfs_cffs
    /// </summary>
    public class bRzsjycfchfscffs : LogAccess<PrenatalPrescriptionMode>
    {
    }
}
