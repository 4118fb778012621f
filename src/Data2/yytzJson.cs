/*
 * Carries one JSON data item of three strings, bzsm, key and yzid, each null until assigned.
 */
namespace Data2
{
    /// <summary>
    /// JSON数据项
    /// </summary>
    public class yytzJson
    {
        public string bzsm { get; set; }
        public string key { get; set; }
        public string yzid { get; set; }
    }
}
