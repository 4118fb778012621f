/*
 * Maps dm_xtgl_dwdm_bmks_yy keyed on ksid alone; Department pairs ksid with dwid, and DeptExamSlot
 * also carries ksid.
 */
namespace Data2
{
    /// <summary>
    /// dm_xtgl_dwdm_bmks_yy
    /// </summary>
    [Table("dm_xtgl_dwdm_bmks_yy", "ksid")]
    public class DeptExamSchedule
    {
        public string yhid { get; set; }
        public string ksid { get; set; }
        public string am { get; set; }
        /// <summary>
        /// am_kssj, am_zzsj, pm_kssj and pm_zzsj are strings, so the class parses or checks none of
        /// them.
        /// </summary>
        public string am_kssj { get; set; }
        public string am_zzsj { get; set; }
        public string pm { get; set; }
        public string pm_kssj { get; set; }
        public string pm_zzsj { get; set; }
        public string dwid { get; set; }
        public string jzsd { get; set; }
    }
}
