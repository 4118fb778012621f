/*
 * Maps sj_myzd_jbzl keyed on dybid, a property name that ExamSpecialItem, HandoverRecord and
 * FreeServiceRecord also carry; DoctorDiagnosis has hljh_dybid.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_myzd_jbzl
    /// </summary>
    [Table("sj_myzd_jbzl", "dybid")]
    public class CustomFieldRecord
    {
        public string yhid { get; set; }
        public string dybid { get; set; }
        public string dyb { get; set; }
        public string grid { get; set; }
        public string xm { get; set; }
        public string sfz_hm { get; set; }
        /// <summary>
        /// The three sbsc_ flags are separate bools, and each is false on a new record.
        /// </summary>
        public bool sbsc_hiv_yxqz { get; set; }
        public bool sbsc_tp_yxqz { get; set; }
        public bool sbsc_yg_yxqz { get; set; }
        public string gldw { get; set; }
        public string gldwid { get; set; }
        public DateTime djrq { get; set; } = DefaultValue.DefaultValueForNullDate;
        public string djys { get; set; }
        /// <summary>
        /// ja and ja_yy are set independently; nothing here clears ja_yy when ja is false.
        /// </summary>
        public bool ja { get; set; }
        public string ja_yy { get; set; }
        public int zt { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
    }
}
