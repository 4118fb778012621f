/*
 * Holds one row of vw_ycf_jbqk with only two strings, yhid and ycfid; ycfid is named in its Table
 * attribute.
 */
namespace Data2
{
    /// <summary>
    /// vw_ycf_jbqk
    /// </summary>
    [Table("vw_ycf_jbqk", "ycfid")]
    public class vw_ycf_jbqk
    {
        public string yhid { get; set; }
        public string ycfid { get; set; }
    }
}
