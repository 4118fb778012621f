namespace Data2
{
    /// <summary>
    /// sj_cszm_qf
    /// </summary>
    [Table("sj_cszm_qf", "qfid")]
    public class sj_cszm_qf
    {
        public string yhid { get; set; }
        public string qfid { get; set; }
    }
}
