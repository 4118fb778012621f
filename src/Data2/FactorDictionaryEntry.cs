using eroStandComm;

namespace Data2
{
    /// <summary>
    /// dm_xtgl_ycf_gwys
    /// </summary>
    [Table("dm_xtgl_ycf_gwys", "ysid")]
    public class FactorDictionaryEntry
    {
        public string yhid { get; set; }
        public string ysid { get; set; }
        public string dm { get; set; }
        public string dm_f { get; set; }
        public bool gd { get; set; }
        public string jb { get; set; }
        public string mc { get; set; }
        public decimal pf { get; set; } = DefaultValue.DefaultValueForDecimal;
        public string ys { get; set; }
        public bool zx { get; set; }
    }
}
