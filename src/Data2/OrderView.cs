namespace Data2
{
    /// <summary>
    /// vw_fybj_yzjl
    /// </summary>
    [Table("vw_fybj_yzjl", "sjid")]
    public class OrderView
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
    }
}
