namespace Data2
{
    /// <summary>
    /// sj_ycf_ck_xsedj_jbqk
    /// </summary>
    [Table("sj_ycf_ck_xsedj_jbqk", "etid")]
    public class sj_ycf_ck_xsedj_jbqk
    {
        public string yhid { get; set; }
        public string etid { get; set; }
    }
}
