namespace Data2
{
    /// <summary>
    /// sj_wz_kcb
    /// </summary>
    [Table("sj_wz_kcb", "kcid")]
    public class sj_wz_kcb
    {
        public string yhid { get; set; }
        public string kcid { get; set; }
    }
}
