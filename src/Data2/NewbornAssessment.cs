namespace Data2
{
    /// <summary>
    /// sj_ycf_ck_xsedj_aspf
    /// </summary>
    [Table("sj_ycf_ck_xsedj_aspf", "sjid")]
    public class NewbornAssessment
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
    }
}
