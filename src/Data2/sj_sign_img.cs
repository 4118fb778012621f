namespace Data2
{
    /// <summary>
    /// sj_sign_img
    /// </summary>
    [Table("sj_sign_img", "sjid")]
    public class sj_sign_img
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        public string cjr { get; set; }
        public string fwrq { get; set; }
        public string txsm { get; set; }
    }
}
