namespace Data2
{
    /// <summary>
    /// dm_fybj_gmsfwxm
    /// </summary>
    [Table("dm_fybj_gmsfwxm", "dm")]
    public class ServiceItem
    {
        public string yhid { get; set; }
        public string dm { get; set; }
        public string fwdm { get; set; }
        public string mc { get; set; }
    }
}
