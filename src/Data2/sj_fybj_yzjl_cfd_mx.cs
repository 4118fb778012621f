namespace Data2
{
    /// <summary>
    /// sj_fybj_yzjl_cfd_mx
    /// </summary>
    [Table("sj_fybj_yzjl_cfd_mx", "sjid")]
    public class sj_fybj_yzjl_cfd_mx
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
    }
}
