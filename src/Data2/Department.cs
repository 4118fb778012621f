/*
 * Maps dm_xtgl_dwdm_bmks, with two key properties, ksid and dwid, named in its Table attribute
 * instead of one.
 */
namespace Data2
{
    /// <summary>
    /// dm_xtgl_dwdm_bmks
    /// </summary>
    [Table("dm_xtgl_dwdm_bmks", "ksid", "dwid")]
    public class Department
    {
        public string yhid { get; set; }
        public string ksid { get; set; }
        public string dwid { get; set; }
        public string mc { get; set; }
    }
}
