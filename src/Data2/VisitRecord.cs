/*
 * Maps one row of sj_fybj_jzjl keyed by jzid, the column name that PrescriptionRecord and
 * PrenatalMeasurement also carry. Its dates jzrq, last_modified and zdsj start from
 * DefaultValue.DefaultValueForNullDate, the bools wxcf and wxyz start false, and zt starts at 0.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_fybj_jzjl
    /// </summary>
    [Table("sj_fybj_jzjl", "jzid")]
    public class VisitRecord
    {
        public string yhid { get; set; }
        /// <summary>
        /// jzid is the key listed on the Table attribute; daid, ghid, grid and patientid are
        /// ordinary columns.
        /// </summary>
        public string jzid { get; set; }
        public string bssm { get; set; }
        public string cbzd { get; set; }
        public string daid { get; set; }
        public string dwid { get; set; }
        public string dyb { get; set; }
        public string dybid { get; set; }
        public string ghid { get; set; }
        public string grid { get; set; }
        public string jzdh { get; set; }
        public string jzkh { get; set; }
        public string jzksid { get; set; }
        public string jzksmc { get; set; }
        public string jzlb { get; set; }
        public DateTime jzrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string jzys { get; set; }
        public string jzysid { get; set; }
        public string jzyy { get; set; }
        public string jzyyid { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string mkid { get; set; }
        public string patientid { get; set; }
        public string process { get; set; }
        /// <summary>
        /// wxcf and wxyz have no initializer, so both read false until set.
        /// </summary>
        public bool wxcf { get; set; }
        public bool wxyz { get; set; }
        public string zdjl { get; set; }
        public string zdksid { get; set; }
        public string zdksmc { get; set; }
        public DateTime zdsj { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string zdys { get; set; }
        public string zdysid { get; set; }
        public string zssm { get; set; }
        public int zt { get; set; }
    }
}
