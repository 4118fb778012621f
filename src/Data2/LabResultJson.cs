/*
 * Holds one JSON item: jg, key and pj as text and xh as an int that is 0 until set.
 */
namespace Data2
{
    /// <summary>
    /// JSON数据项
    /// </summary>
    public class LabResultJson
    {
        public string jg { get; set; }
        public string key { get; set; }
        public string pj { get; set; }
        public int xh { get; set; }
    }
}
