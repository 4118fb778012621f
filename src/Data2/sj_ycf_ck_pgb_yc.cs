/*
 * Holds one row of table sj_ycf_ck_pgb_yc, with ycid named in its Table attribute. It has only
 * auto-properties, so its starting values come from the initializers: DefaultValue constants for
 * dates and most integers, null for strings, false for bools and 0 for zt.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_ck_pgb_yc
    /// </summary>
    [Table("sj_ycf_ck_pgb_yc", "ycid")]
    public class sj_ycf_ck_pgb_yc
    {
        public string yhid { get; set; }
        public string ycid { get; set; }
        public string ckid { get; set; }
        public string dwid { get; set; }
        public string grid { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        /// <summary>
        /// nmyc and nmyc_sjid form one bool and string pair, and yc_nmyc and yc_nmyc_sjid below
        /// have the same shape; the class keeps the two pairs separate, so setting one pair leaves
        /// the other unchanged.
        /// </summary>
        public bool nmyc { get; set; }
        public string nmyc_sjid { get; set; }
        public string pgid { get; set; }
        public DateTime pgrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string type { get; set; }
        public int yc_cs { get; set; } = DefaultValue.DefaultValueForInt;
        public int yc_gj { get; set; } = DefaultValue.DefaultValueForInt;
        public string yc_gyjh { get; set; }
        public int yc_hd { get; set; } = DefaultValue.DefaultValueForInt;
        public string yc_hlcs { get; set; }
        public int yc_kz { get; set; } = DefaultValue.DefaultValueForInt;
        public int yc_mc { get; set; } = DefaultValue.DefaultValueForInt;
        public bool yc_nmyc { get; set; }
        public string yc_nmyc_sjid { get; set; }
        public string yc_pgdj { get; set; }
        public DateTime yc_pgrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public DateTime yc_pgrq_xc { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string yc_pgys { get; set; }
        public string yc_pgysid { get; set; }
        public int yc_pgzf { get; set; } = DefaultValue.DefaultValueForInt;
        public string yc_type { get; set; }
        public string yc_yc_mj { get; set; }
        public int yc_yy { get; set; } = DefaultValue.DefaultValueForInt;
        public int zt { get; set; }
    }
}
