/*
 * Plain holder of five strings. kssj is one of them, so it stays text here and is never parsed.
 */
namespace Data2
{
    /// <summary>
    /// JSON数据项
    /// </summary>
    public class ccjlJson
    {
        public string ccid { get; set; }
        public string ccmc { get; set; }
        public string cxl { get; set; }
        public string ksbz { get; set; }
        public string kssj { get; set; }
    }
}
