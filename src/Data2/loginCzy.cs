/*
 * Plain property bag with no Table attribute and no initializers. Every string starts null, and
 * xzjb, a byte limited to 0–255, and czyjb both start at 0.
 */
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
        public string dqfhmc { get; set; }
        /// <summary>所在县区</summary>
        public string dqid_xq { get; set; }
        public string dqfhmc_xq { get; set; }
        /// <summary>地区的行政级别</summary>
        public byte xzjb { get; set; }
        /// <summary>医院级别</summary>
        public string yyjb { get; set; }
        public string lxdh { get; set; }
        /// <summary>
        /// czyjb is an int, wider than the byte xzjb. Assigning it to xzjb needs an explicit cast,
        /// and values above 255 would not fit.
        /// </summary>
        public int czyjb { get; set; }
    }
}
