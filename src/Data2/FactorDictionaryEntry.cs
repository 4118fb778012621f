/*
 * Maps dm_xtgl_ycf_gwys keyed on dm, as DictionaryItem is, but adds flags and a decimal pf.
 */
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// dm_xtgl_ycf_gwys
    /// </summary>
    [Table("dm_xtgl_ycf_gwys", "dm")]
    public class FactorDictionaryEntry
    {
        public string yhid { get; set; }
        public string dm { get; set; }
        public string dm_f { get; set; }
        public bool gd { get; set; }
        public bool hc { get; set; }
        public string jb { get; set; }
        public string mc { get; set; }
        /// <summary>
        /// pf starts at DefaultValue.DefaultValueForDecimal, while the bools gd, hc and zx and the
        /// int zt start at false and 0.
        /// </summary>
        public decimal pf { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string ys { get; set; }
        public string yshc { get; set; }
        public bool zx { get; set; }
        public int zt { get; set; }
    }
}
