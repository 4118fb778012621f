/*
 * Maps sj_ycf_ck_yszd keyed on zdid, and carries ckid and grid alongside, as DeliveryRecord does.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_ycf_ck_yszd
    /// </summary>
    [Table("sj_ycf_ck_yszd", "zdid")]
    public class DoctorDiagnosis
    {
        public string yhid { get; set; }
        public string zdid { get; set; }
        public string bqdj { get; set; }
        public string bqzd { get; set; }
        public string bs { get; set; }
        public string ckid { get; set; }
        public string dwid { get; set; }
        public string grid { get; set; }
        /// <summary>
        /// hljh and hljh_dybid are set independently; hljh_dybid ends like CustomFieldRecord's key
        /// dybid, but the class enforces no link between them.
        /// </summary>
        public bool hljh { get; set; }
        public string hljh_dybid { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        /// <summary>
        /// yz and yz_zx are two separate flags, and both are false on a new record.
        /// </summary>
        public bool yz { get; set; }
        public bool yz_zx { get; set; }
        public DateTime zdrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string zdys { get; set; }
        public string zdysid { get; set; }
        public string zs { get; set; }
        public int zt { get; set; }
    }
}
