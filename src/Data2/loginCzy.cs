namespace Data2
{
    /// <summary>
    /// 登录操作员
    /// </summary>
    public class loginCzy
    {
        public string czyid { get; set; }
        public string yhid { get; set; }
        public string dwid { get; set; }
        public string dwmc { get; set; }
        public string ksid { get; set; }
        public string ksmc { get; set; }
        public string ryid { get; set; }
        public string xm { get; set; }
        public string dqid { get; set; }
        public int czyjb { get; set; }
    }
}
