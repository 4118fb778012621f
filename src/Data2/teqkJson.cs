/*
 * Carries one JSON data item made only of string properties, each null until assigned, with key
 * and sjid first.
 */
namespace Data2
{
    /// <summary>
    /// JSON数据项
    /// </summary>
    public class teqkJson
    {
        public string key { get; set; }
        public string sjid { get; set; }
        public string td { get; set; }
        public string tejbtmd { get; set; }
        public string tfw { get; set; }
        public string tj { get; set; }
        public string tx { get; set; }
        public string xj { get; set; }
        public string xl { get; set; }
    }
}
