/*
 * Plain holder of eleven strings with no initializers, so each starts as null. rl_liang and the
 * cl_ group are strings too, so nothing here converts or checks their values.
 */
namespace Data2
{
    /// <summary>
    /// JSON数据项
    /// </summary>
    public class crlJson
    {
        public string bzsm { get; set; }
        public string cl_db { get; set; }
        public string cl_ny { get; set; }
        public string cl_qt { get; set; }
        public string cl_wy { get; set; }
        public string cl_yl_y { get; set; }
        public string cl_yl_z { get; set; }
        public string key { get; set; }
        public string rl_dw { get; set; }
        public string rl_liang { get; set; }
        public string rl_mc { get; set; }
    }
}
