/*
 * Holds one row of table sj_ycf_ck_sshcd_sh, with shid named in its Table attribute, and is tied
 * to sj_ycf_ck_sshcd by its hcid column name. sh_mzys_qr, sh_ssys_qr and sh_xhhs_qr are bools that
 * start false; the other sh_ fields are strings that start null.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_ck_sshcd_sh
    /// </summary>
    [Table("sj_ycf_ck_sshcd_sh", "shid")]
    public class sj_ycf_ck_sshcd_sh
    {
        public string yhid { get; set; }
        public string shid { get; set; }
        public string dwid { get; set; }
        public string hcid { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string sh_brxx_qr { get; set; }
        public string sh_glqk { get; set; }
        public string sh_hzqx { get; set; }
        public bool sh_mzys_qr { get; set; }
        public string sh_pfwz_qr { get; set; }
        public string sh_ssbb_qr { get; set; }
        public string sh_ssfs_qr { get; set; }
        public bool sh_ssys_qr { get; set; }
        public string sh_ssyw_qr { get; set; }
        public string sh_sxyy_qr { get; set; }
        public bool sh_xhhs_qr { get; set; }
        /// <summary>
        /// zt has no initializer and starts at 0.
        /// </summary>
        public int zt { get; set; }
    }
}
