/*
 * Row model for dm_xtgl_xzdq keyed by dqid, where the string columns start null and xzjb, a byte
 * holding 0 to 255, starts at DefaultValue.DefaultValueForByte.
 */
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// dm_xtgl_xzdq
    /// </summary>
    [Table("dm_xtgl_xzdq", "dqid")]
    public class AdminRegion
    {
        public string yhid { get; set; }
        public string dqid { get; set; }
        public string sjdqid { get; set; }
        public string arrdqid { get; set; }
        public string dqfhmc { get; set; }
        public string dqmc { get; set; }
        public string xian { get; set; }
        public byte xzjb { get; set; } = DefaultValue.DefaultValueForByte;
    }
}
