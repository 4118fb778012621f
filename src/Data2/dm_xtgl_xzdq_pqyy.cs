/*
 * Its Table attribute lists dqid. Every field is a string except zt, which has no initializer and
 * so starts at 0.
 */
namespace Data2
{
    /// <summary>
    /// dm_xtgl_xzdq_pqyy
    /// </summary>
    [Table("dm_xtgl_xzdq_pqyy", "dqid")]
    public class dm_xtgl_xzdq_pqyy
    {
        public string yhid { get; set; }
        public string dqid { get; set; }
        public string dwid { get; set; }
        public string pqyylb { get; set; }
        public string xzdqid { get; set; }
        public int zt { get; set; }
    }
}
