/*
 * Holds one row of table sj_ycf_ck_sshcd_mz, with mzid named in its Table attribute, and carries
 * hcid, the name of the key column of sj_ycf_ck_sshcd. Most mz_ properties are strings, but
 * mz_mzys_qr, mz_ssys_qr and mz_xhhs_qr are bools that start false.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_ck_sshcd_mz
    /// </summary>
    [Table("sj_ycf_ck_sshcd_mz", "mzid")]
    public class sj_ycf_ck_sshcd_mz
    {
        public string yhid { get; set; }
        public string mzid { get; set; }
        public string dwid { get; set; }
        public string hcid { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string mz_brxx_qr { get; set; }
        public string mz_gms_qr { get; set; }
        public string mz_jmtd_qr { get; set; }
        public string mz_jt_qr { get; set; }
        public string mz_kjps_qr { get; set; }
        public string mz_knqd_qr { get; set; }
        public string mz_knqd_sb_zb { get; set; }
        public string mz_mzfs_qr { get; set; }
        public string mz_mzsb_qr { get; set; }
        /// <summary>
        /// mz_mzys_qr is a bool, unlike its string neighbours ending in _qr, so it only ever holds
        /// true or false and cannot be left unset the way a null string can.
        /// </summary>
        public bool mz_mzys_qr { get; set; }
        public string mz_mzzq_qr { get; set; }
        public string mz_pfwz_qr { get; set; }
        public string mz_qt { get; set; }
        public string mz_sqbx_qr { get; set; }
        public string mz_ssbw_qr { get; set; }
        public string mz_ssfs_qr { get; set; }
        public bool mz_ssys_qr { get; set; }
        public string mz_sszq_qr { get; set; }
        public string mz_sxty_qr { get; set; }
        public string mz_sypf_qr { get; set; }
        public string mz_tnzr_qr { get; set; }
        public string mz_wxfx_qr { get; set; }
        public string mz_wxfx_sb_zb { get; set; }
        public bool mz_xhhs_qr { get; set; }
        public string mz_yqsb_qr { get; set; }
        public string mz_yxzl_qr { get; set; }
        public int zt { get; set; }
    }
}
