namespace Data2
{
    /// <summary>
    /// vw_fybj_jzjl_hyjg
    /// </summary>
    [Table("vw_fybj_jzjl_hyjg", "sjid")]
    public class vw_fybj_jzjl_hyjg
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
    }
}
