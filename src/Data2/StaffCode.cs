/*
 * Maps one row of dm_xtgl_rydm keyed by ryid; all columns are strings except zt, which starts at
 * 0, so no DefaultValue initializers are used.
 */
namespace Data2
{
    /// <summary>
    /// 人员代码 dm_xtgl_rydm
    /// </summary>
    [Table("dm_xtgl_rydm", "ryid")]
    public class StaffCode
    {
        public string yhid { get; set; }
        public string ryid { get; set; }
        public string dwid { get; set; }
        public string ksid { get; set; }
        public string xm { get; set; }
        public string lxdh { get; set; }
        public string zw { get; set; }
        public int zt { get; set; }
    }
}
