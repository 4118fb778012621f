/*
 * Shape of a row of sj_fybj_grxx_ar, listing grid in its Table attribute. Its personal and address
 * fields (csrq, the hkdz_ and jtzz_ groups, sfz_ and others) match PatientInfo by name, but it
 * adds fn_grid, fn_gx, xx_abo and xx_rh and has no bs_grs, ycs_ or yjs_ fields.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_fybj_grxx_ar
    /// </summary>
    [Table("sj_fybj_grxx_ar", "grid")]
    public class PartnerPersonalInfo
    {
        public string yhid { get; set; }
        public string grid { get; set; }
        public string bz { get; set; }
        /// <summary>
        /// csrq and last_modified start at DefaultValue.DefaultValueForNullDate, and zt at 0.
        /// </summary>
        public DateTime csrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string cxfl { get; set; }
        public string czfl { get; set; }
        public string dwid { get; set; }
        /// <summary>
        /// fn_grid is text separate from this row's own grid, and the class does not tie the two.
        /// </summary>
        public string fn_grid { get; set; }
        public string fn_gx { get; set; }
        public string gj { get; set; }
        public string hjfl { get; set; }
        public string hkdz_arrdqid { get; set; }
        public string hkdz_dqfhmc { get; set; }
        public string hkdz_dqid { get; set; }
        public string hkdz_mx { get; set; }
        public string jtzz_arrdqid { get; set; }
        public string jtzz_dqfhmc { get; set; }
        public string jtzz_dqid { get; set; }
        public string jtzz_mx { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string mz { get; set; }
        public string sfz_hm { get; set; }
        public string sfz_lx { get; set; }
        public string whcd { get; set; }
        public string xb { get; set; }
        public string xm { get; set; }
        public string xx_abo { get; set; }
        public string xx_rh { get; set; }
        public int zt { get; set; }
    }
}
