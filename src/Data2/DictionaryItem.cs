/*
 * Maps dm_xtgl_zdxm keyed on dm; dm_f is a separate string that the class does not check against
 * any dm.
 */
namespace Data2
{
    /// <summary>
    /// dm_xtgl_zdxm
    /// </summary>
    [Table("dm_xtgl_zdxm", "dm")]
    public class DictionaryItem
    {
        public string yhid { get; set; }
        public string dm { get; set; }
        public string dm_f { get; set; }
        public string mc { get; set; }
        public string zysx { get; set; }
    }
}
