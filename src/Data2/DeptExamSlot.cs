/*
 * Maps dm_xtgl_dwdm_bmks_yy_mx keyed on xmid, with ksid matching the key name of DeptExamSchedule.
 */
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// dm_xtgl_dwdm_bmks_yy_mx
    /// </summary>
    [Table("dm_xtgl_dwdm_bmks_yy_mx", "xmid")]
    public class DeptExamSlot
    {
        public string yhid { get; set; }
        public string xmid { get; set; }
        /// <summary>
        /// am_rs and pm_rs are ints that start at DefaultValue.DefaultValueForInt rather than 0.
        /// </summary>
        public int am_rs { get; set; } = DefaultValue.DefaultValueForInt;
        public string jcsm { get; set; }
        public string jcxm { get; set; }
        public int pm_rs { get; set; } = DefaultValue.DefaultValueForInt;
        public string ksid { get; set; }
    }
}
