namespace Data2
{
    /// <summary>
    /// sj_fybj_yzjl_cfd
    /// </summary>
    [Table("sj_fybj_yzjl_cfd", "sjid")]
    public class PrescriptionRecord
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
    }
}
