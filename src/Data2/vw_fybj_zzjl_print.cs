namespace Data2
{
    /// <summary>
    /// vw_fybj_zzjl_print
    /// </summary>
    [Table("vw_fybj_zzjl_print", "sjid")]
    public class vw_fybj_zzjl_print
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
    }
}
