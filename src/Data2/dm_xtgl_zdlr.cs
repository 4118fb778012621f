using eroStandComm;

namespace Data2
{
    /// <summary>
    /// dm_xtgl_zdlr
    /// </summary>
    [Table("dm_xtgl_zdlr", "sjid")]
    public class dm_xtgl_zdlr
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        public string mc { get; set; }
        public string mkid { get; set; }
        public bool mrx { get; set; }
        public int num { get; set; } = DefaultValue.DefaultValueForInt;
        public int xh { get; set; } = DefaultValue.DefaultValueForInt;
        public bool yz { get; set; }
        public string zdlr { get; set; }
        public int zt { get; set; }
    }
}
