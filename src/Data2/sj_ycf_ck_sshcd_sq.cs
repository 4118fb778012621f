/*
 * Holds one row of table sj_ycf_ck_sshcd_sq, with sqid named in its Table attribute. It has the
 * same hcid column and the same three bool _qr flags for mzys, ssys and xhhs as the _mz and _sh
 * classes.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_ck_sshcd_sq
    /// </summary>
    [Table("sj_ycf_ck_sshcd_sq", "sqid")]
    public class sj_ycf_ck_sshcd_sq
    {
        public string yhid { get; set; }
        public string sqid { get; set; }
        public string dwid { get; set; }
        public string hcid { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string sq_brxx_qr { get; set; }
        /// <summary>
        /// The three sq_fxyj strings differ only in their last part (hscs, mzcs and sscs), and each
        /// is stored separately.
        /// </summary>
        public string sq_fxyj_hscs { get; set; }
        public string sq_fxyj_mzcs { get; set; }
        public string sq_fxyj_sscs { get; set; }
        public bool sq_mzys_qr { get; set; }
        public string sq_qt { get; set; }
        public string sq_ssbw_qr { get; set; }
        public string sq_ssfs_qr { get; set; }
        public bool sq_ssys_qr { get; set; }
        public bool sq_xhhs_qr { get; set; }
        public string sq_yxzl_qr { get; set; }
        public int zt { get; set; }
    }
}
