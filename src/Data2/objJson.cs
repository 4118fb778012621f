/*
 * Pairs label and value, both strings and null until set.
 */
namespace Data2
{
    /// <summary>
    /// JSON数据项
    /// </summary>
    public class objJson
    {
        public string label { get; set; }
        public string value { get; set; }
    }
}
