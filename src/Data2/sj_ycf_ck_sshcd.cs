/*
 * Holds one row of table sj_ycf_ck_sshcd, with hcid named in its Table attribute. The _mz, _sh and
 * _sq row classes each carry an hcid column of the same name next to their own key.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_ck_sshcd
    /// </summary>
    [Table("sj_ycf_ck_sshcd", "hcid")]
    public class sj_ycf_ck_sshcd
    {
        public string yhid { get; set; }
        public string hcid { get; set; }
        public string ckid { get; set; }
        public string dwid { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string mz_ys_id { get; set; }
        public string mz_ys_xm { get; set; }
        public string mzfs { get; set; }
        public string process { get; set; }
        public string ss_ys_id { get; set; }
        public string ss_ys_xm { get; set; }
        public string ssfs { get; set; }
        /// <summary>
        /// ssrq is the only date besides last_modified, and it starts at
        /// DefaultValue.DefaultValueForNullDate.
        /// </summary>
        public DateTime ssrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string xh_hs_id { get; set; }
        public string xh_hs_xm { get; set; }
        public int zt { get; set; }
    }
}
