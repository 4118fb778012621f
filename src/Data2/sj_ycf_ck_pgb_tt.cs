/*
 * Its Table attribute lists ttid, alongside pgid, ckid and grid strings. The eleven ints tt_T0 to
 * tt_T10 and tt_pgzf start at DefaultValue.DefaultValueForInt. The four dates start at
 * DefaultValue.DefaultValueForNullDate, and zt, with no initializer, starts at 0.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_ck_pgb_tt
    /// </summary>
    [Table("sj_ycf_ck_pgb_tt", "ttid")]
    public class sj_ycf_ck_pgb_tt
    {
        public string yhid { get; set; }
        public string ttid { get; set; }
        public string bzsm { get; set; }
        public string ckid { get; set; }
        public string dwid { get; set; }
        public string grid { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string pgid { get; set; }
        public DateTime pgrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        /// <summary>
        /// tt_T10 is declared between tt_T1 and tt_T2, in ordinal string order, so position does
        /// not match the number. tt_pgzf is a separate int that nothing here sums from tt_T0 to
        /// tt_T10.
        /// </summary>
        public int tt_T0 { get; set; } = DefaultValue.DefaultValueForInt;
        public int tt_T1 { get; set; } = DefaultValue.DefaultValueForInt;
        public int tt_T10 { get; set; } = DefaultValue.DefaultValueForInt;
        public int tt_T2 { get; set; } = DefaultValue.DefaultValueForInt;
        public int tt_T3 { get; set; } = DefaultValue.DefaultValueForInt;
        public int tt_T4 { get; set; } = DefaultValue.DefaultValueForInt;
        public int tt_T5 { get; set; } = DefaultValue.DefaultValueForInt;
        public int tt_T6 { get; set; } = DefaultValue.DefaultValueForInt;
        public int tt_T7 { get; set; } = DefaultValue.DefaultValueForInt;
        public int tt_T8 { get; set; } = DefaultValue.DefaultValueForInt;
        public int tt_T9 { get; set; } = DefaultValue.DefaultValueForInt;
        /// <summary>
        /// tt_pgdj is a string and is not derived from tt_pgzf here.
        /// </summary>
        public string tt_pgdj { get; set; }
        public DateTime tt_pgrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public DateTime tt_pgrq_xc { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string tt_pgys { get; set; }
        public string tt_pgysid { get; set; }
        public int tt_pgzf { get; set; } = DefaultValue.DefaultValueForInt;
        public int zt { get; set; }
    }
}
