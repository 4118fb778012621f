/*
 * Pairs two strings, gwycfid and sjid, both null until set.
 */
namespace Data2
{
    /// <summary>
    /// JSON数据项
    /// </summary>
    public class gwzzJson
    {
        public string gwycfid { get; set; }
        public string sjid { get; set; }
    }
}
