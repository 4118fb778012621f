namespace Data2
{
    /// <summary>
    /// sj_myzd_jbzl
    /// </summary>
    [Table("sj_myzd_jbzl", "dybid")]
    public class CustomFieldRecord
    {
        public string yhid { get; set; }
        public string dybid { get; set; }
        public string gldw { get; set; }
        public string gldwid { get; set; }
        public bool ja { get; set; }
        public string ja_yy { get; set; }
    }
}
