/*
 * Pairs key and label, both strings and null until set.
 */
namespace Data2
{
    /// <summary>
    /// JSON数据项
    /// </summary>
    public class selectJson
    {
        public string key { get; set; }
        public string label { get; set; }
    }
}
