/*
 * Maps one row of dm_fybj_gmsfwxm keyed by dm; it has no date columns, so it needs only
 * eroStandComm for the DefaultValue initializers on nf, cs, bzje, kssd and jssd.
 */
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// dm_fybj_gmsfwxm
    /// </summary>
    [Table("dm_fybj_gmsfwxm", "dm")]
    public class ServiceItem
    {
        public string yhid { get; set; }
        public string dm { get; set; }
        public string fwdm { get; set; }
        public string mc { get; set; }
        public string dm_f { get; set; }
        public string dqid { get; set; }
        public int nf { get; set; } = DefaultValue.DefaultValueForInt;
        public string mkid { get; set; }
        public int cs { get; set; } = DefaultValue.DefaultValueForInt;
        public decimal bzje { get; set; } = DefaultValue.DefaultValueForDecimal;
        /// <summary>
        /// jcd and fzjc are bools that start false; jcd_keywords is a plain string.
        /// </summary>
        public bool jcd { get; set; }
        public string jcd_keywords { get; set; }
        public bool fzjc { get; set; }
        public string sddw { get; set; }
        public int kssd { get; set; } = DefaultValue.DefaultValueForInt;
        public int jssd { get; set; } = DefaultValue.DefaultValueForInt;
    }
}
