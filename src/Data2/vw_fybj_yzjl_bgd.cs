/*
 * Holds one row of vw_fybj_yzjl_bgd, with sjid named in its Table attribute; all seven properties
 * are strings that start null.
 */
namespace Data2
{
    /// <summary>
    /// vw_fybj_yzjl_bgd
    /// </summary>
    [Table("vw_fybj_yzjl_bgd", "sjid")]
    public class vw_fybj_yzjl_bgd
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        public string jzid { get; set; }
        public string yzid { get; set; }
        public string yzfl { get; set; }
        public string yzmc { get; set; }
        public string process { get; set; }
    }
}
