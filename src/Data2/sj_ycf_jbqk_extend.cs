/*
 * Holds one row of table sj_ycf_jbqk_extend, with ycfid named in its Table attribute; sj_ycf_swbgk
 * and vw_ycf_jbqk name the same column in theirs.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_jbqk_extend
    /// </summary>
    [Table("sj_ycf_jbqk_extend", "ycfid")]
    public class sj_ycf_jbqk_extend
    {
        public string yhid { get; set; }
        public string ycfid { get; set; }
        public string ar_grid { get; set; }
        public string bz { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        /// <summary>
        /// sbsc is a bool beside the sbsc_ strings and the three sbsc_ bools ending in yxqz; the
        /// class does not tie any of them together, so any combination can be stored.
        /// </summary>
        public bool sbsc { get; set; }
        public string sbsc_hbcab { get; set; }
        public string sbsc_hbeab { get; set; }
        public string sbsc_hbeag { get; set; }
        public string sbsc_hbsab { get; set; }
        public string sbsc_hbsag { get; set; }
        public string sbsc_hiv_jg { get; set; }
        public bool sbsc_hiv_yxqz { get; set; }
        public string sbsc_scdwid { get; set; }
        public string sbsc_scdwmc { get; set; }
        public DateTime sbsc_scrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string sbsc_tp_jg { get; set; }
        public bool sbsc_tp_yxqz { get; set; }
        public bool sbsc_yg_yxqz { get; set; }
        public int zt { get; set; }
    }
}
