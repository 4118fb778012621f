/*
 * Carries one JSON data item; free starts false and sl starts at 0 because neither has an
 * initializer, and the strings start null.
 */
namespace Data2
{
    /// <summary>
    /// JSON数据项
    /// </summary>
    public class yzJson
    {
        public bool free { get; set; }
        public string key { get; set; }
        public int sl { get; set; }
        public string yz_zxsj { get; set; }
        public string yzid { get; set; }
    }
}
