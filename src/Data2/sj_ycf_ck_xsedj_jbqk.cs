/*
 * Maps one row of table sj_ycf_ck_xsedj_jbqk, keyed by etid per its Table attribute, holding four
 * boolean flags, an integer zt and a modification time.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_ck_xsedj_jbqk
    /// </summary>
    [Table("sj_ycf_ck_xsedj_jbqk", "etid")]
    public class sj_ycf_ck_xsedj_jbqk
    {
        public string yhid { get; set; }
        public string etid { get; set; }
        public bool pku { get; set; }
        public bool ch { get; set; }
        public bool g6pd { get; set; }
        public bool tlsc { get; set; }
        public int zt { get; set; }
        /// <summary>
        /// Starts at DefaultValue.DefaultValueForNullDate instead of default(DateTime), so an unset
        /// row carries that shared placeholder.
        /// </summary>
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
    }
}
