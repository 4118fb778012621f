/*
 * Its Table attribute lists sjid. Only xh has an initializer,
 * eroStandComm.DefaultValue.DefaultValueForInt. num is held as a string, mrx and yz start false,
 * and zt starts at 0.
 */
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
        public string num { get; set; }
        public int xh { get; set; } = eroStandComm.DefaultValue.DefaultValueForInt;
        public bool yz { get; set; }
        public string zdlr { get; set; }
        public int zt { get; set; }
    }
}
